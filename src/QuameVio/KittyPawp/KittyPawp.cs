/*
 * Plays one level. GameStart loads the level file for the current level index onto the board,
 * randomizes colours and subscribes to every bubble's pop and drop events and to the launcher's
 * throws. Throws spend shots; pops add score and super charge and are passed to board cells that
 * handle them; when the last popping bubble finishes, floating bubbles drop. Callers then drive
 * turns, the win and loss checks, Win or Lose, fireworks and the second chance, and the dispatch
 * methods play animators and raise the events they wait on. GameStart must run before anything
 * reads levelSettings or gameMode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// One level being played: the board, launcher, queue, super and shooter, turns, score and the
    /// win and loss rules that the PlayMaker actions drive.
    /// </summary>
    public class KittyPawp : MonoBehaviour
    {
        public event Action IntroBannerEndedEvent;
        public event Action PregameBoosterAnimationEndedEvent;
        public event Action ScrollDoneEvent;
        public event Action SecondChanceEvent;

        public Board board;
        public BubbleLauncher bubbleLauncher;
        public BubbleQueue bubbleQueue;
        public SuperManager superManager;
        public KittyShooter kittyShooter;
        public Animator bumpersAnimator;
        public Animator bubbleLauncherAnimator;

        [SerializeField]
        BubbleDatabase bubbleDatabase;
        [SerializeField]
        SaveService saveService;
        [SerializeField]
        AnalyticsManager analyticsManager;
        [SerializeField]
        Animator introBannerAnimator;
        [SerializeField]
        Animator pregameBoosterAnimator;
        [SerializeField]
        ScoreTextEffect scoreTextEffectPrefab;
        [SerializeField]
        int secondChanceBubbles = 5;
        [SerializeField]
        int fireworkScore = 100;
        [SerializeField]
        float fireworkInterval = 0.2f;

        /// <summary>
        /// A bubble is added both when its pop is scheduled and when it pops, and is removed only
        /// when the pop ends; the HashSet makes the double add count once.
        /// </summary>
        readonly HashSet<IBubble> m_poppingBubbles = new HashSet<IBubble>();
        /// <summary>
        /// Holds bubbles between their drop and drop-end events.
        /// </summary>
        readonly HashSet<IBubble> m_droppingBubbles = new HashSet<IBubble>();
        /// <summary>
        /// Time only counts down while this is set and the mode is time attack; StartTurn sets it,
        /// and Win, Lose and the fireworks clear it.
        /// </summary>
        bool m_isClockRunning;
        /// <summary>
        /// Reported to analytics as secondChancePurchased; GameStart resets it for each level.
        /// </summary>
        bool m_secondChanceUsed;

        public LevelSettings levelSettings { get; private set; }
        public bool inputEnabled { get; set; }
        public int score { get; private set; }
        public int shotsLeft { get; private set; }
        public float timeLeft { get; private set; }
        public int bubblesFired { get; private set; }
        public bool areBubbleFireworksLaunching { get; private set; }

        public GameMode gameMode
        {
            get { return levelSettings.gameMode; }
        }

        public bool areBubblesPopping
        {
            // True from a bubble's scheduled pop until its pop ends.
            get { return m_poppingBubbles.Count > 0; }
        }

        public bool areBubblesDropping
        {
            get { return m_droppingBubbles.Count > 0; }
        }

        /// <summary>
        /// Stars earned by the score: one per star score reached.
        /// </summary>
        public int stars
        {
            get
            {
                int earned = 0;
                // Each threshold counts on its own, so with star scores 100, 200 and 300 a score
                // of 250 earns 2.
                foreach (int starScore in new[] { levelSettings.starScore1, levelSettings.starScore2, levelSettings.starScore3 })
                {
                    earned += score >= starScore ? 1 : 0;
                }
                return earned;
            }
        }

        void Update()
        {
            if (m_isClockRunning && gameMode == GameMode.timeAttack)
            {
                // Clamped at zero, so IsGameLost's timeLeft <= 0 check holds once the time has run
                // out.
                timeLeft = Mathf.Max(0f, timeLeft - Time.deltaTime);
            }
        }

        /// <summary>
        /// Loads the level chosen for the Game scene onto the board and resets shots, time and score.
        /// </summary>
        public void GameStart()
        {
            // Level files are numbered from 1 while CurrentLevelIndex counts from 0, so index 0
            // loads "level_1".
            LevelData levelData = new LocalLevelLoader().LoadFromResources("level_" + (BaseGame.CurrentLevelIndex() + 1));
            levelSettings = levelData.levelSettings;

            Dictionary<RandomType, ColorRandomizer> randomizers = new Dictionary<RandomType, ColorRandomizer>();
            // A null randomizer array gives an empty map; for a repeated randomType, the later
            // randomizer replaces the earlier one.
            foreach (ColorRandomizer randomizer in levelData.colorRandomizers ?? new ColorRandomizer[0])
            {
                randomizers[randomizer.randomType] = randomizer;
            }

            foreach (BubbleTypeBubbleDataPair bubbleSpec in levelData.bubbles)
            {
                IBubble bubble = PoolManager.GetInstance(bubbleDatabase.GetBubblePrefab(bubbleSpec.bubbleType)).GetComponent<IBubble>();
                bubble.Load(bubbleSpec.bubbleData);
                ColoredBubble coloredBubble = bubble as ColoredBubble;
                // A new colour is given only to randomizable colored bubbles whose randomType has
                // a randomizer in this level; every other bubble keeps the colour it loaded with.
                if (coloredBubble != null && coloredBubble.isRandomizable && randomizers.ContainsKey(coloredBubble.randomType))
                {
                    coloredBubble.colorRandomizer = randomizers[coloredBubble.randomType];
                    coloredBubble.Randomize();
                }
                // The bubble is placed at the col, row and layer it loaded from its data.
                board.SetCell(bubble.col, bubble.row, bubble, bubble.layer);
                Watch(bubble);
            }
            // Read after every bubble is placed, so the stored colours include the randomized
            // ones.
            board.levelBubbleColors = board.GetBubbleColorsOnBoard();

            shotsLeft = levelSettings.bubbleCount;
            timeLeft = levelSettings.time;
            score = 0;
            bubblesFired = 0;
            m_secondChanceUsed = false;

            bubbleLauncher.BubbleThrownEvent += OnBubbleThrown;
        }

        /// <summary>
        /// Follows a bubble's pop and drop, for the score, the super, the other bubbles and the
        /// popping and dropping states.
        /// </summary>
        void Watch(IBubble bubble)
        {
            // A scheduled pop already counts as popping, so areBubblesPopping turns true before
            // the pop itself.
            bubble.PopScheduledEvent += b => m_poppingBubbles.Add(b);
            bubble.PopEvent += OnBubblePopped;
            bubble.PopEndEvent += OnBubblePopEnded;
            bubble.DropEvent += b => m_droppingBubbles.Add(b);
            bubble.DropEndEvent += b => m_droppingBubbles.Remove(b);
        }

        void OnBubbleThrown(IBubble bubble)
        {
            // Thrown bubbles are watched like the level's own, so their pops score and their drops
            // are tracked.
            shotsLeft--;
            bubblesFired++;
            Watch(bubble);
            // board.cells is filtered on every throw, so only cells that implement the handler
            // hear about it.
            foreach (IHandleBubbleThrown handler in board.cells.OfType<IHandleBubbleThrown>())
            {
                handler.OnBubbleThrown(bubble);
            }
        }

        void OnBubblePopped(IBubble bubble)
        {
            m_poppingBubbles.Add(bubble);
            // Each pop scores that bubble's popScore at its position and adds one super charge.
            AddScore(bubble.popScore, bubble.gameObject.transform.position);
            superManager.AddCharge(1);
            foreach (IHandleBubblePop handler in board.cells.OfType<IHandleBubblePop>())
            {
                handler.OnBubblePopped(bubble);
            }
        }

        /// <summary>
        /// Once the last pop has ended, what hangs free drops.
        /// </summary>
        void OnBubblePopEnded(IBubble bubble)
        {
            foreach (IHandleBubblePop handler in board.cells.OfType<IHandleBubblePop>())
            {
                handler.OnBubblePopEnded(bubble);
            }
            // Handlers see the pop end before the bubble leaves the set. Drops wait for an empty
            // set, so a chain of pops drops the floating bubbles once, after the last pop ends.
            m_poppingBubbles.Remove(bubble);
            if (m_poppingBubbles.Count == 0)
            {
                foreach (IBubble floating in board.GetFloatingBubbles())
                {
                    floating.Drop();
                }
            }
        }

        void AddScore(int points, Vector3 position)
        {
            score += points;
            // The score counts even without a prefab; only the floating text is skipped. Each text
            // returns to the pool when its animation ends.
            if (scoreTextEffectPrefab != null)
            {
                ScoreTextEffect effect = PoolManager.GetInstance(scoreTextEffectPrefab.gameObject).GetComponent<ScoreTextEffect>();
                effect.transform.position = position;
                effect.score = points;
                effect.AnimationEndEvent += e => PoolManager.PoolObject(e);
                effect.Play();
            }
        }

        public void StartTurn()
        {
            // Starts the clock before cells run their turn-start handlers.
            m_isClockRunning = true;
            foreach (IHandleTurnStart handler in board.cells.OfType<IHandleTurnStart>())
            {
                handler.OnTurnStart();
            }
        }

        public void EndTurn()
        {
            foreach (IHandleTurnEnd handler in board.cells.OfType<IHandleTurnEnd>())
            {
                handler.OnTurnEnd();
            }
        }

        public bool IsGameWon()
        {
            // A win depends only on the board being empty, not on shots or time.
            return board.GetSize() == 0;
        }

        /// <summary>
        /// Out of shots, or out of time in time attack, or in falling ceiling the last row has come
        /// down to the launcher.
        /// </summary>
        public bool IsGameLost()
        {
            // The win is checked first, so clearing the board with the last shot, or as time runs
            // out, does not count as a loss.
            if (IsGameWon())
            {
                return false;
            }
            if (shotsLeft <= 0 || (gameMode == GameMode.timeAttack && timeLeft <= 0f))
            {
                return true;
            }
            if (gameMode == GameMode.fallingCeiling)
            {
                // Gives the last occupied row's world y as the container position plus that row's
                // board offset. The level is lost once the row's lower edge comes within one cell
                // radius of the launcher: with cellRadius 0.5 and the launcher at y 0, that
                // happens once the row's y is 1 or less.
                float lastRowY = board.bubbleContainer.position.y + board.GetPositionOnBoard(0, board.lastOccupiedRow).y;
                return lastRowY - board.cellRadius <= bubbleLauncher.transform.position.y + board.cellRadius;
            }
            return false;
        }

        /// <summary>
        /// Saves the result and gives the level's prizes on its first win.
        /// </summary>
        public void Win()
        {
            m_isClockRunning = false;
            PlayerData playerData = saveService.playerData;
            // Checked before SaveLevelResult records this level, so prizes come only with the
            // level's first saved result and a replayed level gives none.
            if (!playerData.levelResults.ContainsKey(BaseGame.CurrentLevelIndex()))
            {
                foreach (ItemTypeQuantityPair prize in levelSettings.prizes)
                {
                    playerData.inventory.Add(prize.itemType, prize.quantity);
                }
            }
            playerData.SaveLevelResult(new LevelResult { levelIndex = BaseGame.CurrentLevelIndex(), score = score, stars = stars });
            // Mathf.Max keeps the highest completed index from ever moving down when an earlier
            // level is replayed.
            playerData.highestLevelCompletedIndex = Mathf.Max(playerData.highestLevelCompletedIndex, BaseGame.CurrentLevelIndex());
            saveService.Save();
            LogLevelEvent(true);
        }

        public void Lose()
        {
            m_isClockRunning = false;
            // A loss costs one life, which is saved right away.
            saveService.playerData.life--;
            saveService.Save();
            LogLevelEvent(false);
        }

        void LogLevelEvent(bool won)
        {
            // A lost level is logged with zero stars. bubblesRemaining is the shot count at
            // logging time, so it reads 0 if the fireworks have already used up the shots.
            analyticsManager.LogLevelEvent(new LevelEvent
            {
                level = BaseGame.CurrentLevelIndex() + 1,
                score = score,
                stars = won ? stars : 0,
                bubblesFired = bubblesFired,
                bubblesRemaining = shotsLeft,
                secondChancePurchased = m_secondChanceUsed,
                isLevelWon = won,
                isLevelLost = !won,
                gameMode = gameMode,
                playerLevel = saveService.playerData.highestLevelCompletedIndex + 1,
                livesEnd = saveService.playerData.life
            });
        }

        public void DropAllBubbles()
        {
            // Drops every item in board.cells, not just the floating ones.
            foreach (IBubble bubble in board.cells)
            {
                bubble.Drop();
            }
        }

        public void StartBubbleFireworks()
        {
            m_isClockRunning = false;
            // Stays true until every remaining shot has been spent, so callers can wait on it.
            areBubbleFireworksLaunching = true;
            StartCoroutine(BubbleFireworks());
        }

        /// <summary>
        /// Each shot left goes up as a firework worth fireworkScore.
        /// </summary>
        IEnumerator BubbleFireworks()
        {
            while (shotsLeft > 0)
            {
                // With 3 shots left and fireworkScore 100, this adds 300 over three intervals, 0.6
                // s at the default spacing.
                shotsLeft--;
                AddScore(fireworkScore, bubbleLauncher.transform.position);
                yield return new WaitForSeconds(fireworkInterval);
            }
            areBubbleFireworksLaunching = false;
        }

        public void DispatchIntroBannerStarted()
        {
            // Passes the event through a getter rather than its current value, so handlers added
            // while the animation plays are still called when it ends.
            StartCoroutine(PlayAndRaise(introBannerAnimator, () => IntroBannerEndedEvent));
        }

        public void DispatchPregameBoosterAnimationStarted()
        {
            StartCoroutine(PlayAndRaise(pregameBoosterAnimator, () => PregameBoosterAnimationEndedEvent));
        }

        /// <summary>
        /// Plays the animator's "play" trigger and raises the end event once its state has played.
        /// </summary>
        IEnumerator PlayAndRaise(Animator animator, Func<Action> endEvent)
        {
            if (animator != null)
            {
                animator.SetTrigger("play");
                // Records layer 0's current state hash and waits frame by frame until that layer
                // is in a different state. With no animator, the event is raised at once.
                int playing = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
                while (animator.GetCurrentAnimatorStateInfo(0).fullPathHash == playing)
                {
                    yield return null;
                }
            }
            if (endEvent() != null)
            {
                endEvent()();
            }
        }

        public void DispatchScrollDone()
        {
            if (ScrollDoneEvent != null)
            {
                ScrollDoneEvent();
            }
        }

        /// <summary>
        /// More shots, or in falling ceiling with shots left, more rows on screen.
        /// </summary>
        public void SecondChance()
        {
            m_secondChanceUsed = true;
            // In falling ceiling with shots still left, the second chance sets the static flag on
            // KittyPawpScrollToFitScreen instead of adding shots; in every other case it adds
            // secondChanceBubbles, 5 by default.
            if (gameMode == GameMode.fallingCeiling && shotsLeft > 0)
            {
                KittyPawpScrollToFitScreen.catTrapSecondChance = true;
            }
            else
            {
                shotsLeft += secondChanceBubbles;
            }
            if (SecondChanceEvent != null)
            {
                SecondChanceEvent();
            }
        }
    }
}
