using UnityEngine;
using System.Collections.Generic;

namespace QuameVio.KittyPawp
{
    public class BaseGrid<T> : MonoBehaviour, IGrid<T> where T: class, IGridCell
    {

        #region Grid Data

		/// <summary>
		/// <para>For now assume only one layer so grid position is [col, row].</para>
		/// <para>This structure for grids allows me to convert multiple layers into a two-dimensional grid of cells. </para>
		/// <para>By doing so, I don't have to worry about collisions later because I can rely on the fact gridPosition1 == gridPosition2 if col1 == col2 and row1 == row2.</para>
		/// </summary>
		protected Dictionary<int, Dictionary<int, T> > m_grids;
		private int m_firstOccupiedRow;
		private int m_lastOccupiedRow;

		/// <summary>
		/// Gets the cells that have content, regardless of the layer they are in.
		/// </summary>
        /// <value>The cells by position.</value>
		public T[] cells 
		{
			get{
				int totalCellCount = 0;
				foreach (KeyValuePair<int, Dictionary<int, T> > kvp in m_grids) {
					totalCellCount += kvp.Value.Count;
				}
				// The array is sized from every layer first, then filled layer by layer in
				// dictionary enumeration order.
				T[] cells = new T[totalCellCount];
				
				int count = 0;
				foreach (KeyValuePair<int, Dictionary<int, T> > kvp in m_grids) {
					kvp.Value.Values.CopyTo(cells, count);
					count += kvp.Value.Values.Count;
				}
				
				return cells;
			}
		}

		/// <summary>
		/// The number of rows in the grid. We're assuming a rectangle (or a square) right now.
		/// </summary>
		[SerializeField]	// Make this visible in the inspector anyway, but don't make it public because you shouldn't set this at runtime.
		private int m_rowCount = 10;
		public int rowCount
		{
			get{ return m_rowCount; }
			protected set{ m_rowCount = value; }
		}
		
		/// <summary>
		/// The number of columns in the grid. We're assuming a rectangle (or a square) right now.
		/// </summary>
		[SerializeField]	// Make this visible in the inspector anyway, but don't make it public because you shouldn't set this at runtime.
		private int m_colCount = 11;
		public int colCount
		{
			get{ return m_colCount; }
			protected set{ m_colCount = value; }
		}
		
		/// <summary>
		/// Returns the first row in the grid that contains an object IGridCell. If there is nothing in the grid yet -1 will be returned.
		/// </summary>
		/// <value>The first occupied row.</value>
		public int firstOccupiedRow 
		{
			get{
				// An empty grid reports -1 whatever the stored field holds.
				if (GetSize() <= 0) {
					return -1;
				}
				return m_firstOccupiedRow;
			}
		}

		/// <summary>
		/// Returns the last row in the grid that contains an object IGridCell. If there is nothing in the grid -1 will be returned.
		/// </summary>
		/// <value>The last occupied row.</value>
		public int lastOccupiedRow 
		{
			get{
				if (GetSize() <= 0) {
					return -1;
				}
				return m_lastOccupiedRow;
			}
		}

		#endregion

		public virtual void SetCell(int col, int row, T cell, int layer = 0)
		{
			// Out-of-range positions grow the grid instead of being rejected, and the new count is
			// the index plus one.
			if (col >= colCount || row >= rowCount)
			{
				int newColCount = (col >= colCount) ? col + 1 : colCount;
				int newRowCount = (row >= rowCount) ? row + 1 : rowCount;
				Resize(newColCount, newRowCount);
			}

			// Emptying the slot through RemoveCell lets the first and last row tracking see the
			// removal before the new row is folded in.
			T oldCell = GetCell(col, row, layer);
			if (oldCell != null)
			{
				RemoveCell(col, row, layer);
			}

			int oneDimensionalIndex = GetOneDimensionalIndex(col, row);

			if (!m_grids.ContainsKey(layer))
			{
				m_grids.Add(layer, new Dictionary<int, T>() );
			}

			if (m_grids[layer].ContainsKey(oneDimensionalIndex))
			{
				m_grids[layer][oneDimensionalIndex] = cell;
			}
			else
			{
				m_grids[layer].Add(oneDimensionalIndex, cell);
			}

			// The cell must not be null. Its col and row are written back so later re-keying can
			// find its position.
			cell.col = col;
			cell.row = row;

			// -1 means no row is occupied, so the first placed cell sets both bounds.
			m_firstOccupiedRow = (m_firstOccupiedRow == -1) ? row : Mathf.Min(m_firstOccupiedRow, row);
			m_lastOccupiedRow = (m_lastOccupiedRow == -1) ? row : Mathf.Max(m_lastOccupiedRow, row);
		}
		
		public void SetCell(GridPosition gridPosition, T cell, int layer = 0)
		{
			SetCell(gridPosition.col, gridPosition.row, cell, layer);
		}

		public virtual T GetCell(int col, int row, int layer = 0)
		{
			// Reads never grow the grid; negative or out-of-range positions give null.
			if (col < 0 || row < 0 || col >= colCount || row >= rowCount)
				return null;

			int oneDimensionalIndex = GetOneDimensionalIndex(col, row);
			T cell;

			if (m_grids.ContainsKey(layer) && m_grids[layer].TryGetValue(oneDimensionalIndex, out cell))
			{
				return cell;
			}
			return null;
		}

		public virtual T GetCell(GridPosition gridPosition, int layer = 0)
		{
			return GetCell(gridPosition.col, gridPosition.row, layer);
		}

		public virtual T[] GetCells(int col, int row)
		{
			// Negative positions and columns past the last give null, and a position with nothing
			// in any layer gives an empty array.
			if (row < 0 || col < 0 || col >= colCount)
				return null;

			System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>();

			foreach (KeyValuePair<int, Dictionary<int, T>> kvp in m_grids)
			{
				Dictionary<int, T> grid = kvp.Value;
				int oneDimensionalIndex = GetOneDimensionalIndex(col, row);

				if (grid.ContainsKey(oneDimensionalIndex))
				{
					list.Add(grid[oneDimensionalIndex]);
				}
			}
			return list.ToArray();
		}

		public virtual T[] GetCells(GridPosition gridPosition)
		{
			return GetCells(gridPosition.col, gridPosition.row);
		}

		public virtual T[] GetCells(int layer = 0)
		{
			// A layer that was never used gives an empty array, not null.
			int count = m_grids.ContainsKey(layer) ? m_grids[layer].Count : 0;
			T[] cells = new T[count];
			
			if (count > 0) {
				m_grids[layer].Values.CopyTo(cells, 0);
			}

			return cells;
		}

		public virtual void RemoveCell(int col, int row, int layer = 0)
		{

			int oneDimensionalIndex = GetOneDimensionalIndex(col, row);

			if (m_grids.ContainsKey(layer) && m_grids[layer].ContainsKey(oneDimensionalIndex))
			{
				m_grids[layer].Remove(oneDimensionalIndex);
				
				// If we are removing the cell in the first occupied row or the last occupied row, we have to scan the grid again to find the new first or last occupied row.
				if (row == m_firstOccupiedRow || row == m_lastOccupiedRow) {
					UpdateFirstAndLastOccupiedRows();
				}
			}
		}

		public virtual void RemoveCell(GridPosition gridPosition, int layer = 0)
		{
			RemoveCell(gridPosition.col, gridPosition.row, layer);
		}

		public virtual void RemoveCells(int col, int row)
		{
			foreach (KeyValuePair<int, Dictionary<int, T>> kvp in m_grids)
			{
				int layer = kvp.Key;
				if (m_grids[layer].ContainsKey(GetOneDimensionalIndex(col, row)))
				{
					RemoveCell(col, row, layer);
				}
			}
		}

		public virtual void RemoveCells(GridPosition gridPosition)
		{
			RemoveCells(gridPosition.col, gridPosition.row);
		}

		public virtual void Resize(int newColCount, int newRowCount)
		{
			// This runs before the early return, so calling Resize with the current size still
			// refreshes the first and last occupied rows.
			UpdateFirstAndLastOccupiedRows();

			if (newRowCount == rowCount && newColCount == colCount) return;

			// Clean up cells over the limits of the new column count.
			for (int colIter = colCount -1; colIter >= newColCount; colIter--)
			{
				for (int rowIter = 0; rowIter < rowCount; rowIter++)
				{
					RemoveCells(colIter, rowIter);
				}
			}
			
			// Clean up cells over the limits of the new row count.
			for (int rowIter = rowCount -1; rowIter >= newRowCount; rowIter--)
			{
				for (int colIter = 0; colIter < colCount; colIter++)
				{
					RemoveCells(colIter, rowIter);
				}
			}
			
			// After removing any cells outside of the new bounds, re-arrange the cells with the new mapping.
			foreach (KeyValuePair<int, Dictionary<int, T> > kvp in  m_grids)
			{
				Dictionary<int, T> cells = kvp.Value;
				Dictionary<int, T> updatedCells = new Dictionary<int, T>();
				
				// Build a new map of cells, using the new mapping function.
				foreach (KeyValuePair<int, T> cellKvp in cells)
				{
					T cell = cellKvp.Value;
					// The key is rebuilt from the cell's own col and row, not from its old key, so
					// those fields must match where the cell sits. With 11 columns, col 3 row 2
					// has key 25; with 12 columns it becomes key 27.
					int newIndex = BaseGrid<T>.GetOneDimensionalIndex(cell.col, cell.row, newColCount);
					
					updatedCells.Add(newIndex, cell);
				}
				
				// Remove the old mapping.
				cells.Clear();
				
				// Transfer the new mapping to the original container to create continuity in references.
				foreach (KeyValuePair<int, T> cellKvp in updatedCells)
				{
					cells.Add(cellKvp.Key, cellKvp.Value);
				}


			}

            // The counts change only after re-keying, because the RemoveCells calls above compute
            // keys with the old colCount.
            this.colCount = newColCount;
            this.rowCount = newRowCount;
		}
		
		public virtual void InsertRows(int rowIndex, int noOfRowsToAdd)
		{
			if (rowIndex < 0)
			{
				throw (new System.IndexOutOfRangeException("Index of out range."));
			}
			
			int newColCount = colCount;
			int newRowCount = rowCount + noOfRowsToAdd;
			
			// Arrange the cells with the new mapping.
			foreach (KeyValuePair<int, Dictionary<int, T> > kvp in  m_grids)
			{
				Dictionary<int, T> cells = kvp.Value;
				Dictionary<int, T> updatedCells = new Dictionary<int, T>();
				
				// Build a new map of cells, using the new mapping function.
				foreach (KeyValuePair<int, T> cellKvp in cells)
				{
					T cell = cellKvp.Value;
					// Cells at or below rowIndex shift by the inserted count. With rowIndex 3 and
					// 2 rows added, row 3 becomes row 5 and row 2 stays.
					if (cell.row >= rowIndex)
					{
						cell.row += noOfRowsToAdd;
					}
					
					int newIndex = BaseGrid<T>.GetOneDimensionalIndex(cell.col, cell.row, newColCount);
					
					updatedCells.Add(newIndex, cell);
				}
				
				// Remove the old mapping.
				cells.Clear();
				
				// Transfer the new mapping to the original container to create continuity in references.
				foreach (KeyValuePair<int, T> cellKvp in updatedCells)
				{
					cells.Add(cellKvp.Key, cellKvp.Value);
				}
				
				
			}
			
			// The row count is already updated, so Resize returns early here after recomputing the
			// first and last occupied rows.
			rowCount = newRowCount;
			Resize(colCount, rowCount);
		}

		public virtual void RemoveRows(int rowIndex, int noOfRowsToRemove)
		{
			if (rowIndex < 0)
			{
				throw (new System.IndexOutOfRangeException("Index of out range."));
			}
			if (rowIndex + noOfRowsToRemove > rowCount)
			{
				throw (new System.IndexOutOfRangeException("Index of out range. rowIndex: " + rowIndex + " noOfRowsToRemove: " + noOfRowsToRemove + " rowCount: " + rowCount));
			}

			foreach (KeyValuePair<int, Dictionary<int, T> > kvp in m_grids)
			{
				Dictionary<int,T> grid = kvp.Value;

				// Find the cells that are in the rows we are deleting, and delete them.
				List<IGridCell> cellsToBeDeleted = new List<IGridCell>();
				foreach(KeyValuePair<int, T> cellKvp in grid)
				{
					T cell = cellKvp.Value;
					// Rows from rowIndex up to but not including rowIndex + noOfRowsToRemove are
					// deleted. With rowIndex 2 and 3 rows removed, rows 2 to 4 go and row 5
					// becomes row 2.
					if (cell.row >= rowIndex && cell.row < rowIndex + noOfRowsToRemove)
					{
						cellsToBeDeleted.Add(cell);
					}
				}
				foreach(IGridCell cell in cellsToBeDeleted)
				{
					// Only the layer being scanned is cleared: a layer already re-keyed may hold
					// a shifted cell at that position.
					RemoveCell(cell.col, cell.row, kvp.Key);
				}
				
				// Re-arrange the cells
				int updatedColCount = colCount;
				Dictionary<int, T> updatedCells = new Dictionary<int, T>();
				
				// Build a new map of cells, using the new mapping function.
				foreach (KeyValuePair<int, T> cellKvp in  grid)
				{
					T cell = cellKvp.Value;
					if (cell.row >= rowIndex + noOfRowsToRemove)
					{
						cell.row -= noOfRowsToRemove;
					}
					
					int newIndex = BaseGrid<T>.GetOneDimensionalIndex(cell.col, cell.row, updatedColCount);
					
					updatedCells.Add(newIndex, cell);
				}
				
				// Remove the old mapping.
				grid.Clear();
				
				// Transfer the new mapping to the original container to create continuity in references.
				foreach (KeyValuePair<int, T> cellKvp in updatedCells)
				{
					grid.Add(cellKvp.Key, cellKvp.Value);
				}
			}
			
			// As in InsertRows, Resize only recomputes the first and last occupied rows here,
			// since the size already matches.
			rowCount = rowCount - noOfRowsToRemove;
			Resize(colCount, rowCount);
		}

		public virtual void Clear()
		{
            // Only positions inside the current column and row counts are visited. Layer
            // dictionaries stay, but they end up empty.
            for (int colIter = 0; colIter < colCount; ++colIter)
            {
                for (int rowIter = 0; rowIter < rowCount; ++rowIter)
                {
                    RemoveCells(colIter, rowIter);
                }
            }
		}
		
		public virtual int GetSize()
		{
			int size = 0;
			foreach (KeyValuePair<int, Dictionary<int,T> > kvp in m_grids)
			{
				size += kvp.Value.Count;
			}
			return size;
		}

		protected virtual void Awake()
		{
			// Storage exists only once Awake has run.
			m_grids = new Dictionary<int, Dictionary<int, T> >();
			m_firstOccupiedRow = -1;
            m_lastOccupiedRow  = -1;
        }
		
		private int GetOneDimensionalIndex(int col, int row)
		{
			// With colCount 11, col 3 row 2 maps to 3 + 2 * 11 = 25.
			return col + (row * colCount);
		}

		public static int GetOneDimensionalIndex(int col, int row, int colCount)
		{
			return col + (row * colCount);
		}

		public static int GetOneDimensionalIndex(int col, int row, int layer, int colCount, int rowCount)
		{
			int colMultiplier = 1;
			// Strides use colCount + 1 and rowCount + 1. With 3 columns and 4 rows, col 2 row 1
			// layer 1 gives 2 + 4 + 20 = 26.
			int rowMultiplier = colCount + 1;
			int layerMultiplier = (colCount + 1) * (rowCount + 1);
			int startingIndex = 0;

			return colMultiplier * col + rowMultiplier * row + layerMultiplier * layer + startingIndex;
		}

		private void UpdateFirstAndLastOccupiedRows()
		{
			List<int> occupiedIndices = new List<int>();
			foreach (KeyValuePair<int, Dictionary<int, T> > kvp in m_grids)
			{
				occupiedIndices.AddRange(kvp.Value.Keys);
			}
			
			if (occupiedIndices.Count > 0) {
				occupiedIndices.Sort();
				// Keys are col + row * colCount with col below colCount, so integer division gives
				// the row. For example, with 11 columns key 25 is row 2. After sorting, the
				// smallest key across all layers lies in the first occupied row.
				m_firstOccupiedRow = occupiedIndices[0] / colCount;
                m_lastOccupiedRow = occupiedIndices[occupiedIndices.Count - 1] / colCount;
            } else {
				m_firstOccupiedRow = -1;
                m_lastOccupiedRow = -1;
            }
		}

    }
}
