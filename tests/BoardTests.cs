using System.Linq;
using QuameVio.KittyPawp;
using UnityEngine;
using Xunit;

public class BoardTests
{
    readonly Scene scene = new Scene();

    [Fact]
    public void HexGeometryShiftsOddRowsAndRoundTripsWorldPoints()
    {
        Board board = scene.board;
        // Neighbours come in this order: top-left, top-right, bottom-left, bottom-right, left,
        // right. On even row 4 the cells above are columns 3 and 4, and on odd row 3 they are
        // columns 4 and 5, so odd rows sit half a cell further right.
        Assert.Equal(new[] { P(3, 3), P(4, 3), P(3, 5), P(4, 5), P(3, 4), P(5, 4) }, Board.GetNeighborIndices(4, 4));
        Assert.Equal(new[] { P(4, 2), P(5, 2), P(4, 4), P(5, 4), P(3, 3), P(5, 3) }, Board.GetNeighborIndices(4, 3));
        // Two steps to the top-left: from (4,3) to (4,2), then (3,1). With zero steps the start
        // cell comes back.
        Assert.Equal(P(3, 1), Board.GetNeighborIndex(4, 3, HexDirection.topLeft, 2));
        Assert.Equal(P(4, 3), Board.GetNeighborIndex(4, 3, HexDirection.right, 0));
        // Column 10 exists on even row 2 but not on odd row 3.
        Assert.True(board.IsValidGridPosition(10, 2));
        Assert.False(board.IsValidGridPosition(10, 3));

        // A point 0.2 units off a cell's centre still maps back to that cell.
        Vector3 world = board.bubbleContainer.position + (Vector3)board.GetPositionOnBoard(7, 5) + new Vector3(0.2f, -0.2f, 0f);
        Assert.Equal(P(7, 5), board.GetIndexFromWorldPoint(world));
    }

    [Fact]
    public void ScrollAmountShowsTheLastRowsAndClampsRowZeroToTheTop()
    {
        Board board = scene.board;
        scene.Place(0, 0, BubbleColorMask.red);
        scene.Place(0, 2, BubbleColorMask.red);
        float top = Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height).y;

        float unclamped = board.GetScrollAmount(10, false);
        float lastRowAfter = board.bubbleContainer.position.y + unclamped + board.GetPositionOnBoard(0, 2).y;
        // Unclamped, the last row (row 2) sits 9 rows below the top row slot, so 10 rows show, and
        // that top slot is 0.5 units below the screen top.
        Assert.Equal(top - 0.5f - 9 * board.verticalDistanceBetweenBubbles, lastRowAfter, 3);
        // Clamped, the container stops at maxY, which keeps row 0 at the top slot.
        Assert.Equal(board.maxY - board.bubbleContainer.position.y, board.GetScrollAmount(10, true), 3);
        Assert.Equal(top - 0.5f, board.maxY + board.GetPositionOnBoard(0, 0).y, 3);

        scene.Place(0, 20, BubbleColorMask.red);
        // With 21 rows, showing the last ten never pulls row 0 below the top, so the clamp changes
        // nothing.
        Assert.Equal(board.GetScrollAmount(10, false), board.GetScrollAmount(10, true), 3);
    }

    [Fact]
    public void AnchorSearchDropsOnlyWhatHangsFree()
    {
        scene.Place(4, 0, BubbleColorMask.red);
        scene.Place(4, 1, BubbleColorMask.red);
        ColoredBubble free = scene.Place(8, 3, BubbleColorMask.blue);
        ColoredBubble anchor = scene.Place(1, 5, BubbleColorMask.green);
        anchor.isAnchor = true;
        scene.Place(1, 6, BubbleColorMask.green);
        ColoredBubble hanging = scene.Place(4, 2, BubbleColorMask.yellow);

        // Row 0 holds its column up, and an anchor holds its own group, so only the unconnected
        // bubble floats.
        Assert.Equal(new IBubble[] { free }, scene.board.GetFloatingBubbles());

        scene.board.GetCell(4, 1).Pop();
        // The floating bubbles come in no fixed order, so the test compares sorted ids.
        Assert.Equal(new[] { free.id, hanging.id }, scene.board.GetFloatingBubbles().Select(b => b.id).OrderBy(i => i));
    }

    [Fact]
    public void SaveStringRoundTripsColouredAndMovingSteelBubbles()
    {
        ColoredBubble colored = scene.Place(3, 2, BubbleColorMask.purple);
        colored.isRandomizable = true;
        colored.randomType = RandomType.r7;
        colored.isRandomComplement = true;
        colored.randomComplementMethod = RandomComplementMethod.notEach;
        scene.Place(5, 0, BubbleColorMask.red);
        // The steel goes on layer 1 above the red bubble in the same cell.
        MovingSteelBubble steel = scene.Place<MovingSteelBubble>(BubbleType.movingSteel, 5, 0);
        steel.direction = MovingSteelBubble.Direction.left;

        ColoredBubble coloredCopy = Object.Instantiate(scene.database.GetBubblePrefab(BubbleType.normal)).GetComponent<ColoredBubble>();
        coloredCopy.Load(colored.ToSaveString());
        MovingSteelBubble steelCopy = Object.Instantiate(scene.database.GetBubblePrefab(BubbleType.movingSteel)).GetComponent<MovingSteelBubble>();
        steelCopy.Load(steel.ToSaveString());

        Assert.Equal(colored.ToSaveString(), coloredCopy.ToSaveString());
        Assert.Equal(BubbleColorMask.purple, coloredCopy.bubbleColorMask);
        Assert.Equal(RandomComplementMethod.notEach, coloredCopy.randomComplementMethod);
        Assert.Equal(new[] { 5, 0, 1 }, new[] { steelCopy.col, steelCopy.row, steelCopy.layer });
        Assert.Equal(MovingSteelBubble.Direction.left, steelCopy.direction);
    }

    [Fact]
    public void ColorRandomizerKeepsOnceAndPicksComplementsAmongOtherColours()
    {
        ColorRandomizer once = new ColorRandomizer(RandomType.r1, RandomMethod.once, 1, 0, 0, 1, 0, 0);
        BubbleColorMask first = once.GetRandomColor();
        BubbleColorMask other = first == BubbleColorMask.red ? BubbleColorMask.blue : BubbleColorMask.red;
        // Only red and blue are weighted. A "once" randomizer keeps its first pick, and its
        // complement is then always the other colour.
        Assert.All(Enumerable.Range(0, 20), i => Assert.Equal(first, once.GetRandomColor()));
        Assert.All(Enumerable.Range(0, 20), i => Assert.Equal(other, once.GetRandomComplementOnce()));
        Assert.All(Enumerable.Range(0, 20), i => Assert.Equal(other, once.GetRandomComplementEach()));

        ColorRandomizer each = new ColorRandomizer(RandomType.r2, RandomMethod.each, 0, 1, 1, 0, 0, 3);
        var picks = Enumerable.Range(0, 200).Select(i => each.GetRandomColor()).ToList();
        Assert.Equal(new[] { BubbleColorMask.yellow, BubbleColorMask.green, BubbleColorMask.teal }, picks.Distinct().OrderBy(c => c).ToArray());
        // Teal is weighted 3 against green's 1.
        Assert.True(picks.Count(c => c == BubbleColorMask.teal) > picks.Count(c => c == BubbleColorMask.green));
        var complements = Enumerable.Range(0, 100).Select(i => each.GetRandomComplementOnce()).Distinct().ToList();
        // The "once" complement is picked once and then stays fixed across calls.
        Assert.Single(complements);
    }

    [Fact]
    public void PoolReusesACopyAndSpawnsItAgain()
    {
        ColoredBubble bubble = scene.Place(2, 0, BubbleColorMask.red);
        bubble.Pop();
        // One second is enough for the pop to finish and for the bubble to go back to the pool,
        // inactive.
        Scene.Run(1f);
        Assert.False(bubble.gameObject.activeSelf);

        ColoredBubble again = scene.Place(3, 0, BubbleColorMask.blue);

        // Place takes the pooled instance, so it must clear isPopped and show the art again.
        Assert.Same(bubble, again);
        Assert.True(again.gameObject.activeSelf);
        Assert.False(again.isPopped);
        Assert.True(again.bubbleArt.activeSelf);
        Assert.Same(again, scene.board.GetCell(3, 0));
    }

    [Fact]
    public void LevelFileLoadsWithItsSettingsAndBubbles()
    {
        LevelData level = new LocalLevelLoader().LoadFromResources("level_3");

        Assert.Equal(GameMode.fallingCeiling, level.levelSettings.gameMode);
        Assert.Equal(30, level.levelSettings.bubbleCount);
        Assert.Equal(3, level.levelSettings.startingBubbles.Count);
        Assert.Equal(3, level.levelSettings.prizes.Count);
        Assert.Contains(level.bubbles, b => b.bubbleType == BubbleType.movingSteel);
        Assert.Equal(RandomType.r2, level.colorRandomizers[0].randomType);
        // A level that does not exist loads as null rather than throwing.
        Assert.Null(new LocalLevelLoader().LoadFromResources("level_missing"));
    }

    static GridPosition P(int col, int row)
    {
        return new GridPosition(col, row);
    }
}
