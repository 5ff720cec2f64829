/*
 * A board cell as a column and row pair, with the interfaces for board items (position plus a
 * layer), grids and objects saved to and loaded from strings.
 */
namespace QuameVio.KittyPawp
{
    /// <summary>
    /// A cell of the board: column and row.
    /// </summary>
    public struct GridPosition
    {
        public int col;
        public int row;

        public GridPosition(int col, int row)
        {
            this.col = col;
            this.row = row;
        }
    }

    public interface IGridCell
    {
        int col { get; set; }
        int row { get; set; }
        int layer { get; }
    }

    public interface IGrid<T> where T : class, IGridCell
    {
    }

    public interface ISaveable
    {
        string ToSaveString();
        void Load(string saveString);
    }
}
