using QuameVio.KittyPawp;
using UnityEngine;
using Xunit;

public class BaseGridTests
{
    readonly Board board;

    public BaseGridTests()
    {
        PlayerLoop.Clear();
        board = new GameObject("Board").AddComponent<Board>();
        board.Init();
    }

    IBubble Bubble()
    {
        return new GameObject("Bubble").AddComponent<ColoredBubble>();
    }

    [Fact]
    public void SetCellGrowsTheGridAndPositionsOffTheGridReadAsNull()
    {
        IBubble bubble = Bubble();
        // Grows the grid to index + 1 on each axis: 13 columns by 15 rows.
        board.SetCell(12, 14, bubble);
        board.SetCell(0, 14, Bubble());

        Assert.Equal(13, board.colCount);
        Assert.Equal(15, board.rowCount);
        Assert.Same(bubble, board.GetCell(12, 14));
        Assert.Equal(12, bubble.col);
        Assert.Equal(14, bubble.row);
        Assert.Null(board.GetCell(-1, 14));
        Assert.Null(board.GetCells(12, -1));
        // Column 13 is one past the last column, so it reads as null just like a negative index.
        Assert.Null(board.GetCells(13, 13));
    }

    [Fact]
    public void ResizeKeepsCellsUnderTheirColumnAndRow()
    {
        IBubble kept = Bubble();
        IBubble cut = Bubble();
        board.SetCell(3, 2, kept);
        board.SetCell(10, 4, cut);

        // Resize keeps cells at their column and row. The bubble at column 10 is dropped rather
        // than moved into a column that is left.
        board.Resize(5, 8);

        Assert.Same(kept, board.GetCell(3, 2));
        Assert.Null(board.GetCell(4, 4));
        Assert.Equal(1, board.GetSize());
        // Growing the grid again does not bring back the dropped cell.
        board.Resize(12, 8);
        Assert.Same(kept, board.GetCell(3, 2));
    }

    [Fact]
    public void InsertAndRemoveRowsShiftRowsAndKeepOccupiedRows()
    {
        IBubble top = Bubble();
        IBubble bottom = Bubble();
        board.SetCell(1, 1, top);
        board.SetCell(2, 5, bottom);

        // Rows from 3 down move 2 rows lower, so row 5 becomes 7, and rowCount goes up by 2.
        board.InsertRows(3, 2);

        Assert.Same(top, board.GetCell(1, 1));
        Assert.Same(bottom, board.GetCell(2, 7));
        Assert.Equal(12, board.rowCount);
        Assert.Equal(1, board.firstOccupiedRow);
        Assert.Equal(7, board.lastOccupiedRow);

        // Removes rows 0 and 1, which drops the top bubble. Row 7 shifts up to 5.
        board.RemoveRows(0, 2);

        Assert.Null(board.GetCell(1, 1));
        Assert.Same(bottom, board.GetCell(2, 5));
        Assert.Equal(10, board.rowCount);
        Assert.Equal(5, board.firstOccupiedRow);
        Assert.Equal(5, board.lastOccupiedRow);
    }

    [Fact]
    public void RemoveRowsKeepsACellShiftedIntoARemovedRowOfAnotherLayer()
    {
        IBubble shifted = Bubble();
        board.SetCell(2, 3, shifted);
        board.SetCell(2, 1, Bubble(), 1);

        // Row 1 of layer 1 is removed, and the layer-0 bubble from row 3 moves into it. GetSize
        // counts every layer, so it gives 1.
        board.RemoveRows(1, 2);

        Assert.Same(shifted, board.GetCell(2, 1));
        Assert.Null(board.GetCell(2, 1, 1));
        Assert.Equal(1, board.GetSize());
    }
}
