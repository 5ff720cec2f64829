/*
 * Drives the bubble-shooter game scene through its PlayMaker state machine to check scoring and
 * saving, second chances, dropping bubbles, the time and ceiling modes, the super charge, the aim
 * line and the row-comparison actions. Each test calls Start first, which resets the shared scene,
 * sets the level index, builds the game and steps frames until the machine reaches "Aim". The
 * helpers then feed simulated mouse input and advance fixed 1/30 s frames. RunUntil polls the
 * active state name and fails if none of the wanted states comes within 3000 frames. Start sets
 * the game and fsm fields, and every helper reads them.
 */
using System.Linq;
using KittyPawp.Example;
using QuameVio.KittyPawp;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    QuameVio.KittyPawp.KittyPawp game;
    PlayMakerFSM fsm;

    /// <summary>
    /// The reset must come before the level index is set, or the build would not see that index; a
    /// test only begins once the game waits for a shot.
    /// </summary>
    void Start(int levelIndex)
    {
        Scene.Reset();
        BaseGame.SetCurrentLevelIndex(levelIndex);
        game = GameScene.Build();
        fsm = game.GetComponent<PlayMakerFSM>();
        RunUntil("Aim");
    }

    string state
    {
        get { return fsm.Fsm.ActiveStateName; }
    }

    /// <summary>
    /// Runs at most 3000 frames of 1/30 s, about 100 simulated seconds, and stops as soon as the
    /// active state is one of the given names. On a timeout the final assertion fails and reports
    /// the state that was reached.
    /// </summary>
    void RunUntil(params string[] states)
    {
        for (int frame = 0; frame < 3000 && !states.Contains(state); frame++)
        {
            PlayerLoop.Frame(1f / 30f);
        }
        Assert.Contains(state, states);
    }

    /// <summary>
    /// A shot is a press in one frame and a release in the next, with the cursor over the target's
    /// screen point. One more frame runs after the release so the shot is under way before the
    /// caller waits.
    /// </summary>
    void Shoot(Vector3 target)
    {
        Input.mousePosition = Camera.main.WorldToScreenPoint(target);
        Input.SetMouseButton(0, true);
        PlayerLoop.Frame(1f / 30f);
        Input.SetMouseButton(0, false);
        PlayerLoop.Frame(1f / 30f);
    }

    /// <summary>
    /// Aims at the lowest bubble of the shot's colour and waits for the next turn or the end.
    /// </summary>
    void ShootAtMatchingBubble()
    {
        BubbleColorMask color = game.bubbleQueue.currentBubble.bubbleColorMask;
        // Picks the matching bubble with the largest row value, or any bubble with the largest row
        // when none has the colour; First throws if the board is empty.
        IBubble target = game.board.cells.Where(b => b.bubbleColorMask.IsColor(color)).OrderByDescending(b => b.row).FirstOrDefault()
            ?? game.board.cells.OrderByDescending(b => b.row).First();
        Shoot(target.gameObject.transform.position);
        // "SecondChance" is included so that a lost level ends the wait instead of timing out.
        RunUntil("Aim", "End", "SecondChance");
    }

    static void Click(string name)
    {
        // Single throws unless exactly one button has this name, so a missing or duplicated button
        // fails the test.
        Object.FindObjectsOfType<Button>().Single(b => b.name == name).onClick.Invoke();
        PlayerLoop.Frame(1f / 30f);
    }

    [Fact]
    public void LevelOnePlayedToAWinSavesItsResultAndPrizes()
    {
        Start(0);
        ShootAtMatchingBubble();
        Assert.Contains(Object.FindObjectsOfType<TMPro.TextMeshPro>(), t => t.name == "ScoreText" && t.text == "10");
        while (state == "Aim")
        {
            ShootAtMatchingBubble();
        }

        Assert.Equal("End", state);
        Assert.Equal(0, game.board.GetSize());
        Assert.Equal(0, game.shotsLeft);
        // The board is empty, no shots remain, and the score must be 100 + 1700 = 1800; the save
        // then holds that score with three stars, index 0 as highest completed, 2 coins and 1
        // life.
        Assert.Equal(10 * 10 + 17 * 100, game.score);
        PlayerData player = Object.FindObjectOfType<SaveService>().playerData;
        Assert.Equal(game.score, player.levelResults[0].score);
        Assert.Equal(3, player.levelResults[0].stars);
        Assert.Equal(0, player.highestLevelCompletedIndex);
        Assert.Equal(2, player.inventory.GetQuantity(ItemType.coin));
        Assert.Equal(1, player.inventory.GetQuantity(ItemType.life));
    }

    [Fact]
    public void OutOfShotsOffersASecondChanceThenGivingUpLosesALife()
    {
        Start(0);
        while (game.shotsLeft > 0)
        {
            // Shooting at (-5, 8) every turn uses up the shots without clearing the board, so the
            // loop ends in SecondChance.
            Shoot(new Vector3(-5f, 8f, 0f));
            RunUntil("Aim", "SecondChance", "End");
        }
        Assert.Equal("SecondChance", state);

        // Watching and then accepting gives 5 shots and returns to Aim.
        Click("Watch");
        Click("Yes");
        RunUntil("Aim");
        Assert.Equal(5, game.shotsLeft);
        int lives = Object.FindObjectOfType<SaveService>().playerData.life;

        while (state == "Aim")
        {
            Shoot(new Vector3(5f, 8f, 0f));
            RunUntil("Aim", "SecondChance", "End");
        }
        // After the second run of shots ends, this wait takes the game through to End, and the
        // lost level costs exactly one life.
        RunUntil("End");
        Assert.Equal(lives - 1, Object.FindObjectOfType<SaveService>().playerData.life);
        Assert.True(game.board.GetSize() == 0 || game.areBubblesDropping);
    }

    [Fact]
    public void BubblesLeftHangingDropOncePopsEnd()
    {
        Start(0);
        // Takes a fresh pooled bubble from the prefab of the bubble at (3, 0), makes it green and
        // places it at (6, 1), under the row-0 bubbles at (6, 0) and (7, 0).
        ColoredBubble hanging = PoolManager.GetInstance(game.board.GetCell(3, 0).gameObject.GetComponent<BaseBubble>().prefab).GetComponent<ColoredBubble>();
        hanging.bubbleColorMask = BubbleColorMask.green;
        game.board.SetCell(6, 1, hanging);
        ColoredBubble holder = (ColoredBubble)game.board.GetCell(6, 0);
        ColoredBubble other = (ColoredBubble)game.board.GetCell(7, 0);
        // With only (7, 0) popped, (6, 0) still holds the bubble, so it hasn't dropped after half
        // a second; once (6, 0) pops it drops and its cell is emptied.
        other.Pop();
        Scene.Run(0.5f);
        Assert.False(hanging.isDropped);

        holder.Pop();
        Scene.Run(0.5f);
        Assert.True(hanging.isDropped);
        Assert.Null(game.board.GetCell(6, 1));
    }

    [Fact]
    public void TimeAttackIsLostWhenTheClockRunsOut()
    {
        // Level index 1 sets a background sprite and looping "world1" music; with no shots taken
        // the clock runs to 0 and the game reaches SecondChance with shots left.
        Start(1);
        Assert.NotNull(Object.FindObjectOfType<BackgroundMusicSetup>().m_textureToSet.sprite);
        Assert.Contains(AudioManager.instance.GetComponents<AudioSource>(), a => a.isPlaying && a.loop && a.clip.name == "world1");
        RunUntil("SecondChance");
        Assert.Equal(0f, game.timeLeft);
        Assert.True(game.shotsLeft > 0);
    }

    [Fact]
    public void FallingCeilingIsLostWhenTheRowsReachTheLauncher()
    {
        // On level index 2 the container drops more than 5 units before SecondChance; accepting
        // the second chance puts it back at its starting height to 3 decimal places.
        Start(2);
        float top = game.board.bubbleContainer.position.y;
        RunUntil("SecondChance");
        Assert.True(game.board.bubbleContainer.position.y < top - 5f);

        Click("Watch");
        Click("Yes");
        RunUntil("Aim");
        Assert.Equal(top, game.board.bubbleContainer.position.y, 3);
    }

    [Fact]
    public void SuperChargesAnimatesAndTurnsTheNextShotIntoAFireball()
    {
        Start(0);
        // With no charge the super button leaves the state at Aim; after AddCharge(5) it enters
        // Super, which returns to Aim with a fireball loaded.
        Click("SuperButton");
        Assert.Equal("Aim", state);

        game.superManager.AddCharge(5);
        Click("SuperButton");
        Assert.Equal("Super", state);
        RunUntil("Aim");
        Assert.IsType<FireballBubble>(game.bubbleQueue.currentBubble);

        int bubbles = game.board.GetSize();
        // The shot reaches Flight within Shoot's two frames; after it lands the board has fewer
        // bubbles and holds no fireball.
        Shoot(new Vector3(0f, 8f, 0f));
        Assert.Equal("Flight", state);
        RunUntil("Aim", "End");
        Assert.True(game.board.GetSize() < bubbles);
        Assert.Null(game.board.cells.OfType<FireballBubble>().FirstOrDefault());
    }

    [Fact]
    public void AimLineDrawsDotsAlongTheBouncingPathOrALaser()
    {
        Start(0);
        AimLine aimLine = Object.FindObjectOfType<AimLine>();
        // Holding the button while aiming low and to the left for two frames draws the normal aim
        // line; the path must go left and then turn right, a wall bounce, and the message prints
        // the points if it doesn't.
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(-5.5f, -4f, 0f));
        Input.SetMouseButton(0, true);
        PlayerLoop.Frame(1f / 30f);
        PlayerLoop.Frame(1f / 30f);

        Vector3[] path = aimLine.normalAimLine.points;
        Assert.True(path.Length >= 3 && path[1].x < path[0].x && path[2].x > path[1].x, string.Join(" ", path));
        Assert.True(Object.FindObjectsOfType<AimLineCircle>().Length > 5);
        // Moving the cursor away and back makes the circles redraw, and every circle must then
        // have a distinct distance from the origin, so none were left over from the earlier path.
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(0f, 2f, 0f));
        PlayerLoop.Frame(1f / 30f);
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(-5.5f, -4f, 0f));
        PlayerLoop.Frame(1f / 30f);
        float[] distances = Object.FindObjectsOfType<AimLineCircle>().Select(c => c.distanceFromOrigin).ToArray();
        Assert.Equal(distances.Length, distances.Distinct().Count());

        // With the normal line off, all circles go away and the laser, read from the private
        // rectLine field by reflection, draws the same points as the dotted path.
        aimLine.isNormal = false;
        PlayerLoop.Frame(1f / 30f);
        Assert.Empty(Object.FindObjectsOfType<AimLineCircle>());
        var laser = (Vectrosity.VectorLine)typeof(AimLine).GetField("rectLine", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(aimLine);
        Assert.Equal(path, laser.drawnPoints.ToArray());
        Assert.Equal("Aim", state);
    }

    /// <summary>
    /// Runs one action in a state of its own on the game's object and gives the state it went to.
    /// </summary>
    string Fire(HutongGames.PlayMaker.FsmStateAction action)
    {
        // A second PlayMakerFSM on the game's object holds the action in its Probe state. Each
        // event name is both a transition and an empty state of the same name, so after one frame
        // the active state name is the event the action sent.
        PlayMakerFSM probe = game.gameObject.AddComponent<PlayMakerFSM>();
        probe.Fsm.StartState = "Probe";
        HutongGames.PlayMaker.FsmState probeState = probe.Fsm.AddState("Probe", action).AddTransition("FINISHED", "FINISHED");
        foreach (string name in new[] { "EQUAL", "LESS", "GREATER", "FINISHED" })
        {
            probe.Fsm.AddState(name);
            probeState.AddTransition(name, name);
        }
        PlayerLoop.Frame(1f / 30f);
        // The probe is destroyed so it can't run in later frames or later calls.
        Object.Destroy(probe);
        return probe.Fsm.ActiveStateName;
    }

    [Fact]
    public void RowComparisonsAndScrollToFitFireTheRightEvents()
    {
        Start(0);
        IBubble bubble = game.board.cells[0];
        // Moving one bubble to row 14 gives 15 rows (0 to 14): comparing with 15 sends EQUAL and
        // with 16 sends LESS. More than 10 rows are on screen, so 10 gives GREATER until the
        // instant scroll leaves exactly 10 on screen.
        game.board.RemoveCell(bubble.col, bubble.row);
        game.board.SetCell(0, 14, bubble);

        Assert.Equal("EQUAL", Fire(GameScene.Compare(new KittyPawpCompareRowCount { rowCount = 15 }, "EQUAL", "LESS", "GREATER")));
        Assert.Equal("LESS", Fire(GameScene.Compare(new KittyPawpCompareRowCount { rowCount = 16 }, "EQUAL", "LESS", "GREATER")));
        Assert.Equal("GREATER", Fire(GameScene.Compare(new KittyPawpCompareRowCountOnScreen { rowCount = 10 }, "EQUAL", "LESS", "GREATER")));

        Assert.Equal("FINISHED", Fire(new KittyPawpScrollToFitScreen { instant = true }));
        Assert.Equal("EQUAL", Fire(GameScene.Compare(new KittyPawpCompareRowCountOnScreen { rowCount = 10 }, "EQUAL", "LESS", "GREATER")));
        Assert.Equal("LESS", Fire(GameScene.Compare(new KittyPawpCompareRowCountOnScreen { rowCount = 11 }, "EQUAL", "LESS", "GREATER")));
    }
}
