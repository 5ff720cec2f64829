using System.Collections.Generic;
using System.Linq;
using QuameVio.KittyPawp;
using UnityEngine;
using Xunit;

public class BubbleTests
{
    readonly Scene scene = new Scene();
    readonly List<string> pops = new List<string>();

    void Record(IBubble bubble)
    {
        // Pop times are rounded to 0.1 s, so the test can check the outward steps.
        bubble.PopEvent += b => pops.Add(b.col + "," + b.row + "@" + Time.time.ToString("F1"));
    }

    static int SoundsPlaying()
    {
        return AudioManager.instance.GetComponents<AudioSource>().Count(s => s.isPlaying);
    }

    [Fact]
    public void ColouredGroupOfThreePopsOutwardAndSmallerGroupStays()
    {
        ColoredBubble first = scene.Place(2, 0, BubbleColorMask.red);
        scene.Place(3, 0, BubbleColorMask.red);
        scene.Place(2, 1, BubbleColorMask.red);
        scene.Place(6, 0, BubbleColorMask.blue);
        ColoredBubble pair = scene.Place(7, 0, BubbleColorMask.blue);
        foreach (IBubble bubble in scene.board.cells)
        {
            Record(bubble);
        }

        first.Activate();
        pair.Activate();
        Scene.Run(1f);

        Assert.Equal(3, pops.Count);
        Assert.StartsWith("2,0@", pops[0]);
        // Both neighbours of (2,0) pop one 0.1 s step after it.
        Assert.True(pops[1].EndsWith("@0.1") && pops[2].EndsWith("@0.1"), string.Join(" ", pops));
        // The blue pair is too small to pop, so only those two bubbles stay.
        Assert.Equal(2, scene.board.GetSize());
    }

    [Fact]
    public void RandomBubbleShowsItsLabelAndTakesAColour()
    {
        ColoredBubble bubble = scene.Place(2, 0, BubbleColorMask.red);
        bubble.isRandomizable = true;
        bubble.colorRandomizer = new ColorRandomizer(RandomType.r4, RandomMethod.each, 0, 0, 0, 0, 1, 0);
        var label = bubble.GetComponentInChildren<TMPro.TextMeshPro>();

        // A random bubble shows R and its type, and has no colour until it is randomized.
        bubble.Normalize();
        Assert.Equal("R4", label.text);
        Assert.Equal(BubbleColorMask.none, bubble.bubbleColorMask);

        bubble.isRandomComplement = true;
        bubble.randomComplementMethod = RandomComplementMethod.notOnce;
        bubble.Normalize();
        // A notOnce complement shows O in place of R.
        Assert.Equal("O4", label.text);

        bubble.isRandomComplement = false;
        bubble.Randomize();
        // Purple is the only weighted colour, so it is always picked, and the label is cleared.
        Assert.Equal(BubbleColorMask.purple, bubble.bubbleColorMask);
        Assert.Equal(string.Empty, label.text);
    }

    [Fact]
    public void FoodBubblePlaysItsColoursEffect()
    {
        FoodBubble food = scene.Place<FoodBubble>(BubbleType.food, 4, 0, BubbleColorMask.green);
        bool ended = false;
        food.PopEndEvent += b => ended = true;

        food.Pop();
        // After 0.1 s the effect is named after the bubble's colour and is playing. The art is
        // hidden, and PopEnd has not fired yet.
        Scene.Run(0.1f);
        ParticleSystem effect = scene.board.bubbleContainer.GetComponentsInChildren<ParticleSystem>().Single();
        Assert.Equal("FoodEffect" + BubbleColorMask.green, effect.name);
        Assert.True(effect.isPlaying);
        Assert.False(food.bubbleArt.activeSelf);
        Assert.False(ended);

        Scene.Run(0.5f);
        Assert.True(ended);
        // Once PopEnd fires, the effect object has been turned off.
        Assert.False(effect.gameObject.activeSelf);
    }

    [Fact]
    public void RacoonPopsItsDiagonalLines()
    {
        RacoonBubble racoon = scene.Place<RacoonBubble>(BubbleType.racoon, 5, 6);
        ColoredBubble onLine = scene.Place(4, 4, BubbleColorMask.red);
        ColoredBubble beside = scene.Place(3, 4, BubbleColorMask.red);
        ColoredBubble parallel = scene.Place(6, 5, BubbleColorMask.blue);
        ColoredBubble far = scene.Place(6, 3, BubbleColorMask.blue);
        ColoredBubble off = scene.Place(9, 6, BubbleColorMask.blue);

        racoon.Activate();

        // The diagonals from (5,6) reach the bubbles next to and parallel to the line. (9,6) lies
        // on the same row, so it is left alone.
        Assert.True(onLine.isScheduledToPop && beside.isScheduledToPop && parallel.isScheduledToPop && far.isScheduledToPop);
        Assert.False(off.isScheduledToPop);
        Scene.Run(0.25f);
        Assert.True(onLine.isPopped);
        // Pops are staggered: after 0.25 s the nearer bubble has popped but the farther one has
        // not.
        Assert.False(far.isPopped);
    }

    [Fact]
    public void FireballPopsWhatItOverlapsAndStopsRowLengthRowsAboveTheFirstHit()
    {
        Board board = scene.board;
        board.bubbleContainer.position = new Vector3(-5f, 6f, 0f);
        // Seven bubbles in column 5, at rows 0, 2, up to 12.
        List<ColoredBubble> column = Enumerable.Range(0, 7).Select(i => scene.Place(5, i * 2, BubbleColorMask.red)).ToList();
        FireballBubble fireball = PoolManager.GetInstance(scene.database.GetBubblePrefab(BubbleType.fireball)).GetComponent<FireballBubble>();
        fireball.board = board;
        fireball.transform.position = new Vector3(0f, -12f, 0f);

        fireball.Activate();
        Assert.True(SoundsPlaying() > 0);
        // The frame cap ends the loop if the fireball never finishes. It moves 0.2 units per
        // frame.
        for (int frame = 0; frame < 200 && !fireball.isDone; frame++)
        {
            fireball.transform.position += Vector3.up * 0.2f;
            PlayerLoop.Frame(1f / 30f);
        }

        Assert.True(fireball.isDone);
        // The first bubble hit is the lowest one (row 12). The fireball stops 5 row heights above
        // it, so the bubbles on rows 8 to 12 pop and those on rows 0 to 4 do not.
        float cap = column[6].transform.position.y + 5 * board.verticalDistanceBetweenBubbles;
        Assert.Equal(cap, fireball.transform.position.y, 3);
        Assert.True(column.Skip(4).All(b => b.isScheduledToPop));
        Assert.True(column.Take(3).All(b => !b.isScheduledToPop));
        Assert.True(fireball.isScheduledToPop);
    }

    [Fact]
    public void KittyLitterTakesAPoppedNeighboursColourOnceTheBoardLostABubble()
    {
        KittyLitterBubble litter = scene.Place<KittyLitterBubble>(BubbleType.kittyLitter, 3, 1);
        ColoredBubble neighbour = scene.Place(3, 0, BubbleColorMask.yellow);
        ColoredBubble farAway = scene.Place(8, 0, BubbleColorMask.blue);

        // The neighbour is still on the board here, so this notice alone reveals nothing.
        litter.OnBubbleThrown(null);
        litter.OnBubblePopped(neighbour);
        Assert.Equal(BubbleColorMask.none, litter.bubbleColorMask);

        farAway.Pop();
        // A popped bubble that is not a neighbour does not reveal the litter.
        litter.OnBubblePopped(farAway);
        Assert.False(litter.isRevealed);

        neighbour.Pop();
        litter.OnBubblePopped(neighbour);
        Assert.True(litter.isRevealed);
        Assert.Equal(BubbleColorMask.yellow, litter.bubbleColorMask);
    }

    [Fact]
    public void MorphWalksItsLevelColoursToOneStillOnTheBoard()
    {
        // Yellow is a level colour with no bubble on the board, so the morph must never take it.
        scene.board.levelBubbleColors = new[] { BubbleColorMask.red, BubbleColorMask.yellow, BubbleColorMask.blue };
        scene.Place(0, 0, BubbleColorMask.red);
        ColoredBubble blue = scene.Place(1, 0, BubbleColorMask.blue);
        MorphBubble morph = scene.Place<MorphBubble>(BubbleType.morph, 5, 0);

        morph.OnTurnStart();
        Assert.Contains(morph.bubbleColorMask, new[] { BubbleColorMask.red, BubbleColorMask.blue });
        morph.OnTurnEnd();
        Assert.Contains(morph.bubbleColorMask, new[] { BubbleColorMask.red, BubbleColorMask.blue });

        blue.Pop();
        morph.OnTurnStart();
        morph.OnTurnEnd();
        // Once blue is gone, red is the only level colour left on the board.
        Assert.Equal(BubbleColorMask.red, morph.bubbleColorMask);
        Assert.Equal(1, morph.bubbleArt.GetComponent<Animator>().GetInteger("Color"));
    }

    [Fact]
    public void MorphOfANewLevelTakesItsFirstColourFromThatBoard()
    {
        scene.board.levelBubbleColors = new[] { BubbleColorMask.red, BubbleColorMask.yellow, BubbleColorMask.blue };
        scene.Place(0, 0, BubbleColorMask.red);
        scene.Place<MorphBubble>(BubbleType.morph, 5, 0).OnTurnStart();

        // The morph in the first scene already picked a colour, yet the new board's morph must
        // choose from its own bubbles: yellow only.
        Scene next = new Scene();
        next.board.levelBubbleColors = scene.board.levelBubbleColors;
        next.Place(0, 0, BubbleColorMask.yellow);
        MorphBubble morph = next.Place<MorphBubble>(BubbleType.morph, 5, 0);
        morph.OnTurnStart();

        Assert.Equal(BubbleColorMask.yellow, morph.bubbleColorMask);
    }

    [Fact]
    public void MovingSteelMovesTurnsBouncesLocksAndPopsWithItsBubble()
    {
        Board board = scene.board;
        for (int col = 0; col <= 6; col++)
        {
            scene.Place(col, 0, BubbleColorMask.red);
        }
        MovingSteelBubble mover = scene.Place<MovingSteelBubble>(BubbleType.movingSteel, 5, 0);
        MovingSteelBubble left = scene.Place<MovingSteelBubble>(BubbleType.movingSteel, 0, 0);
        // The steels at columns 0 and 2 face each other across column 1.
        MovingSteelBubble right = scene.Place<MovingSteelBubble>(BubbleType.movingSteel, 2, 0);
        right.direction = MovingSteelBubble.Direction.left;
        MovingSteelBubble[] steels = { mover, left, right };

        foreach (MovingSteelBubble steel in steels) steel.OnTurnStart();
        // A steel makes its cell unpoppable from turn start.
        Assert.False(board.GetCell(5, 0).isPoppable);
        foreach (MovingSteelBubble steel in steels) steel.OnTurnEnd();
        Scene.Run(1f);

        Assert.Equal(6, mover.col);
        Assert.Equal((Vector3)board.GetPositionOnBoard(6, 0), mover.transform.localPosition);
        // Both steels aim for column 1, so each one turns around and keeps its column.
        Assert.Equal(MovingSteelBubble.Direction.left, left.direction);
        Assert.Equal(MovingSteelBubble.Direction.right, right.direction);
        Assert.Equal(new[] { 0, 2 }, new[] { left.col, right.col });

        foreach (MovingSteelBubble steel in steels) steel.OnTurnStart();
        Assert.True(board.GetCell(5, 0).isPoppable);
        foreach (MovingSteelBubble steel in steels) steel.OnTurnEnd();
        // Column 7 is empty, so the mover stays at 6 and turns left.
        Assert.Equal(6, mover.col);
        Assert.Equal(MovingSteelBubble.Direction.left, mover.direction);

        board.GetCell(6, 0).Pop();
        // Popping the bubble under a steel pops the steel too.
        Assert.True(mover.isPopped);
    }

    [Fact]
    public void PooledAndNewMovingSteelOfTheNextLevelFaceRightAndMoveOnceATurnButNotOffTheEdge()
    {
        for (int col = 0; col <= 8; col++)
        {
            scene.Place(col, 0, BubbleColorMask.red);
        }
        MovingSteelBubble old = scene.Place<MovingSteelBubble>(BubbleType.movingSteel, 8, 0);
        // Column 9 is empty at this point, so the steel turns left without moving.
        old.OnTurnEnd();
        Assert.Equal(MovingSteelBubble.Direction.left, old.direction);
        scene.board.RemoveCell(8, 0, old.layer);
        PoolManager.PoolObject(old);

        scene.Place(9, 0, BubbleColorMask.red);
        scene.Place(10, 0, BubbleColorMask.red);
        scene.Place(0, 1, BubbleColorMask.red);
        MovingSteelBubble reused = scene.Place<MovingSteelBubble>(BubbleType.movingSteel, 2, 0);
        MovingSteelBubble atEdge = scene.Place<MovingSteelBubble>(BubbleType.movingSteel, 9, 0);
        MovingSteelBubble nextRow = scene.Place<MovingSteelBubble>(BubbleType.movingSteel, 0, 1);
        nextRow.direction = MovingSteelBubble.Direction.left;
        Assert.Same(old, reused);
        // A steel taken from the pool faces right again, like a new one.
        Assert.Equal(MovingSteelBubble.Direction.right, reused.direction);

        foreach (MovingSteelBubble steel in new[] { reused, atEdge, nextRow }) steel.OnTurnEnd();

        // The pooled steel goes from 2 to 3 and the one at the edge from 9 to 10. The steel facing
        // left at column 0 cannot leave the grid, so it stays.
        Assert.Equal(new[] { 3, 10, 0 }, new[] { reused.col, atEdge.col, nextRow.col });
    }
}
