using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using QuameVio.KittyPawp;
using SmoothMoves;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static KittyPawp.Example.Prefabs;

namespace KittyPawp.Example
{
    /// <summary>
    /// The host's part of the Game scene: its objects, prefabs and the PlayMaker graph of a level.
    /// </summary>
    public static class GameScene
    {
        public static QuameVio.KittyPawp.KittyPawp Build()
        {
            Camera();
            AudioManager();
            Localization();
            SaveService saveService = new GameObject("SaveService").AddComponent<SaveService>();
            AnalyticsManager analyticsManager = new GameObject("AnalyticsManager").AddComponent<AnalyticsManager>();
            new GameObject("Game").AddComponent<BaseGame>();
            KittySkinManager();
            BubbleDatabase database = BubbleDatabase();
            Board board = Object.Instantiate(Board());
            board.Init();

            GameObject background = new GameObject("Background");
            LocalLevelDatabase levels = background.AddComponent<LocalLevelDatabase>();
            levels.worlds = new[] { new WorldSettings { background = new Texture2D(640, 1136), music = Clip("world1", 60f) } };
            SetInactive(background, b =>
            {
                BackgroundMusicSetup setup = b.AddComponent<BackgroundMusicSetup>();
                setup.m_levelDatabase = levels;
                setup.m_textureToSet = b.AddComponent<SpriteRenderer>();
            });

            GameObject game = new GameObject("KittyPawp");
            game.SetActive(false);
            QuameVio.KittyPawp.KittyPawp kittyPawp = game.AddComponent<QuameVio.KittyPawp.KittyPawp>();
            kittyPawp.board = board;
            kittyPawp.bumpersAnimator = Child(game, "Bumpers").AddComponent<Animator>();
            kittyPawp.bubbleLauncherAnimator = Child(game, "LauncherFrame").AddComponent<Animator>();
            Set(kittyPawp, "bubbleDatabase", database);
            Set(kittyPawp, "saveService", saveService);
            Set(kittyPawp, "analyticsManager", analyticsManager);
            Set(kittyPawp, "introBannerAnimator", Child(game, "IntroBanner").AddComponent<Animator>());
            Set(kittyPawp, "pregameBoosterAnimator", Child(game, "PregameBoosters").AddComponent<Animator>());
            Set(kittyPawp, "scoreTextEffectPrefab", ScoreTextEffect());

            GameObject launcher = Child(game, "BubbleLauncher");
            launcher.transform.position = new Vector3(0f, -8f, 0f);
            kittyPawp.bubbleLauncher = launcher.AddComponent<BubbleLauncher>();
            Set(kittyPawp.bubbleLauncher, "kittyPawp", kittyPawp);
            Set(kittyPawp.bubbleLauncher, "aimLine", AimLine(game));

            kittyPawp.bubbleQueue = Child(game, "BubbleQueue").AddComponent<BubbleQueue>();
            Set(kittyPawp.bubbleQueue, "kittyPawp", kittyPawp);
            Set(kittyPawp.bubbleQueue, "bubbleDatabase", database);
            Set(kittyPawp.bubbleQueue, "currentPlacement", launcher.transform);
            GameObject next = Child(game, "NextBubble");
            next.transform.position = new Vector3(-2f, -8.5f, 0f);
            Set(kittyPawp.bubbleQueue, "nextPlacement", next.transform);

            kittyPawp.superManager = Child(game, "Super").AddComponent<SuperManager>();
            Set(kittyPawp.superManager, "kittyPawp", kittyPawp);
            Set(kittyPawp.superManager, "bubbleDatabase", database);
            Set(kittyPawp.superManager, "superButton", Child(game, "SuperButton").AddComponent<Button>());
            Set(kittyPawp.superManager, "animator", kittyPawp.superManager.gameObject.AddComponent<Animator>());

            kittyPawp.kittyShooter = Child(game, "KittyShooter").AddComponent<KittyShooter>();
            Set(kittyPawp.kittyShooter, "boneAnimation", kittyPawp.kittyShooter.gameObject.AddComponent<BoneAnimation>());

            PlayMakerFSM fsm = game.AddComponent<PlayMakerFSM>();
            Graph(fsm.Fsm, kittyPawp, GameUI(kittyPawp, fsm));
            game.SetActive(true);
            return kittyPawp;
        }

        delegate void Builder(GameObject gameObject);

        /// <summary>
        /// Adds components to an object that wakes only once all are set, as a scene load does.
        /// </summary>
        static void SetInactive(GameObject gameObject, Builder build)
        {
            gameObject.SetActive(false);
            build(gameObject);
            gameObject.SetActive(true);
        }

        static ScoreTextEffect ScoreTextEffect()
        {
            GameObject prefab = Prefab("ScoreText");
            prefab.AddComponent<TextMeshPro>().font = new TextMeshProFont();
            prefab.AddComponent<MeshRenderer>();
            // The text draws above the bubbles.
            prefab.AddComponent<SortingLayer>().sortingOrder = 10;
            prefab.AddComponent<Animator>();
            ScoreTextEffect effect = prefab.AddComponent<ScoreTextEffect>();
            Set(effect, "playParameter", "play");
            Set(effect, "sfx", Clip("score"));
            return effect;
        }

        static AimLine AimLine(GameObject game)
        {
            GameObject aim = Child(game, "AimLine");
            aim.SetActive(false);
            AimLine aimLine = aim.AddComponent<AimLine>();
            aimLine.lazerMaterial = new Material();
            aimLine.boxWidthReference = Child(aim, "WidthReference").AddComponent<BoxCollider>();
            aimLine.boxWidthReference.size = new Vector3(0.2f, 0.2f, 0f);
            ColorUnityColorPair[] pairs = new ColorUnityColorPair[colors.Length + 1];
            pairs[0] = new ColorUnityColorPair(BubbleColorMask.none, Color.white);
            for (int i = 0; i < colors.Length; i++)
            {
                pairs[i + 1] = new ColorUnityColorPair(colors[i], Color.white);
            }
            Set(aimLine, "m_colorPairsArray", pairs);

            aimLine.normalAimLine = aim.AddComponent<NormalAimLine>();
            aimLine.normalAimLine.circleMaterial = new Material();
            GameObject circle = Prefab("AimCircle");
            circle.AddComponent<AimLineCircle>().spriteRenderer = circle.AddComponent<SpriteRenderer>();
            aimLine.normalAimLine.circlePrefab = circle;
            aimLine.m_isNormal = true;
            aim.SetActive(true);
            return aimLine;
        }

        static GameObject GameUI(QuameVio.KittyPawp.KittyPawp kittyPawp, PlayMakerFSM fsm)
        {
            GameObject ui = new GameObject("GameUI");
            ui.SetActive(false);
            GameUI gameUI = ui.AddComponent<GameUI>();
            Set(gameUI, "kittyPawp", kittyPawp);
            Set(gameUI, "gameFsm", fsm);
            Set(gameUI, "videoAd", VideoAd(ui));
            Set(gameUI, "giveUpButton", NamedButton(ui, "GiveUp"));
            Set(gameUI, "ageGatePopup", AgeGate(ui));
            ui.SetActive(true);
            return ui;
        }

        static T Event<T>(T action, string eventName) where T : FsmStateAction
        {
            return Set(action, "finishEvent", new FsmEvent(eventName));
        }

        /// <summary>
        /// The level's PlayMaker graph; time attack and falling ceiling add their listeners and the
        /// falling board.
        /// </summary>
        static void Graph(Fsm fsm, QuameVio.KittyPawp.KittyPawp kittyPawp, GameObject gameUI)
        {
            LevelData level = new LocalLevelLoader().LoadFromResources("level_" + (BaseGame.CurrentLevelIndex() + 1));
            GameMode mode = level.levelSettings.gameMode;

            fsm.StartState = "Start";
            fsm.AddState("Start", new KittyPawpGameStart()).AddTransition("FINISHED", "ScrollIntro");
            fsm.AddState("ScrollIntro", new KittyPawpScrollIntroAnimation()).AddTransition("FINISHED", "SlideIn");
            fsm.AddState("SlideIn", new KittyPawpSlideInGameElements()).AddTransition("FINISHED", "IntroBanner");
            fsm.AddState("IntroBanner", new KittyPawpShowIntroBanner()).AddTransition("FINISHED", "PregameBoosters");
            fsm.AddState("PregameBoosters", new KittyPawpShowPregameBoosterAnimations()).AddTransition("FINISHED", "LevelStart");
            fsm.AddState("LevelStart", new KittyPawpPlayKittyShooterLevelStart(), new KittyPawpGenerateNextBubble { playAnimation = false }).AddTransition("FINISHED", "TurnStart");
            fsm.AddState("TurnStart", new KittyPawpTurnStart(), new KittyPawpSetInput { enable = true }, new KittyPawpEnableSuper { enable = true }).AddTransition("FINISHED", "Aim");

            var aim = new System.Collections.Generic.List<FsmStateAction>
            {
                Event(new KittyPawpListenToBubbleThrownEvent(), "THROWN"),
                Event(new KittyPawpListenToSuperAnimationStartEvent(), "SUPER"),
                Event(new KittyPawpListenToGameWonEvent(), "OVER")
            };
            if (mode != GameMode.regular)
            {
                aim.Add(Event(new KittyPawpListenToGameLostEvent(), "OVER"));
            }
            if (mode == GameMode.fallingCeiling)
            {
                aim.Add(new KittyPawpScrollDown());
            }
            fsm.AddState("Aim", aim.ToArray()).AddTransition("THROWN", "Flight").AddTransition("SUPER", "Super").AddTransition("OVER", "IsGameWon");
            fsm.AddState("Super", new KittyPawpSetInput { enable = false }, new KittyPawpEnableSuper { enable = false }, new KittyPawpListenToSuperAnimationEndEvent()).AddTransition("FINISHED", "ResumeAim");
            fsm.AddState("ResumeAim", new KittyPawpSetInput { enable = true }).AddTransition("FINISHED", "Aim");

            fsm.AddState("Flight", new KittyPawpSetInput { enable = false }, new KittyPawpEnableSuper { enable = false },
                Event(new KittyPawpListenToBubbleLandedEvent(), "LANDED"), Event(new KittyPawpListenToNonLandingBubbleDoneEvent(), "LANDED")).AddTransition("LANDED", "Popping");
            fsm.AddState("Popping", new KittyPawpListenToPoppingDoneEvent()).AddTransition("FINISHED", "Dropping");
            fsm.AddState("Dropping", new KittyPawpWaitForBubblesToEndDropping()).AddTransition("FINISHED", "TurnEnd");
            fsm.AddState("TurnEnd", new KittyPawpTurnEnd(), new KittyPawpReplaceInvalidBubblesOnQueue()).AddTransition("FINISHED", mode == GameMode.fallingCeiling ? "IsGameOver" : "CompareRows");

            fsm.AddState("CompareRows", Compare(new KittyPawpCompareRowCount { rowCount = 10 }, "SCROLL", "SCROLL", "ON SCREEN"))
                .AddTransition("SCROLL", "ScrollToFit").AddTransition("ON SCREEN", "CompareRowsOnScreen");
            fsm.AddState("CompareRowsOnScreen", Compare(new KittyPawpCompareRowCountOnScreen { rowCount = 10 }, "FITS", "SCROLL", "SCROLL"))
                .AddTransition("SCROLL", "ScrollToFit").AddTransition("FITS", "IsGameOver");
            fsm.AddState("ScrollToFit", new KittyPawpScrollToFitScreen()).AddTransition("FINISHED", "IsGameOver");
            fsm.AddState("IsGameOver", Set(Set(new KittyPawpIsGameOver(), "yesEvent", new FsmEvent("YES")), "noEvent", new FsmEvent("NO")))
                .AddTransition("YES", "IsGameWon").AddTransition("NO", "NextBubble");
            fsm.AddState("NextBubble", new KittyPawpGenerateNextBubble()).AddTransition("FINISHED", "TurnStart");

            fsm.AddState("IsGameWon", Set(Set(new KittyPawpIsGameWon(), "yesEvent", new FsmEvent("YES")), "noEvent", new FsmEvent("NO")))
                .AddTransition("YES", "Won").AddTransition("NO", "Lost");
            fsm.AddState("Won", new KittyPawpPlayKittyShooterLevelWin(), new KittyPawpPlayBubbleFireworks()).AddTransition("FINISHED", "Fireworks");
            fsm.AddState("Fireworks", new KittyPawpWaitForBubbleFireworksToEnd()).AddTransition("FINISHED", "Win");
            fsm.AddState("Win", new KittyPawpWin()).AddTransition("FINISHED", "End");
            fsm.AddState("Lost", new KittyPawpPlayKittyShooterLevelLost(), new SendMessage { gameObject = gameUI, methodName = "OfferSecondChance" })
                .AddTransition("FINISHED", "SecondChance").AddTransition("GIVE UP", "GiveUp");
            fsm.AddState("SecondChance", Event(new KittyPawpListenToSecondChanceEvent(), "SECOND CHANCE"))
                .AddTransition("SECOND CHANCE", "ScrollToFit").AddTransition("GIVE UP", "GiveUp");
            fsm.AddState("GiveUp", new KittyPawpDropAllBubbles(), new KittyPawpLose()).AddTransition("FINISHED", "End");
            fsm.AddState("End");
        }

        /// <summary>
        /// A row comparison sending the given events.
        /// </summary>
        public static T Compare<T>(T action, string equal, string less, string greater) where T : FsmStateAction
        {
            Set(action, "equalEvent", new FsmEvent(equal));
            Set(action, "lessThanEvent", new FsmEvent(less));
            return Set(action, "greaterThanEvent", new FsmEvent(greater));
        }
    }
}
