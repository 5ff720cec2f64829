using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// The hex grid of bubbles. Row 0 is the top row; odd rows are shifted right by one radius and
    /// are one cell shorter. Positions are local to bubbleContainer.
    /// </summary>
    public class Board : BaseGrid<IBubble>
    {
        public event Action<int, int> BoardSizeChanged;

        [SerializeField]
        Transform m_bubbleContainer;
        [SerializeField]
        float m_cellRadius = 0.5f;
        [SerializeField]
        float m_topOfScreenOffset;

        public Transform bubbleContainer
        {
            get { return m_bubbleContainer; }
        }

        public float cellRadius
        {
            get { return m_cellRadius; }
        }

        public float verticalDistanceBetweenBubbles
        {
            get { return m_cellRadius * Mathf.Sqrt(3f); }
        }

        public float topOfScreenOffset
        {
            get { return m_topOfScreenOffset; }
        }

        /// <summary>
        /// The colours the level was loaded with.
        /// </summary>
        public BubbleColorMask[] levelBubbleColors { get; set; }

        float topOfScreen
        {
            get { return Camera.main.ScreenToWorldPoint(Vector3.up * Screen.height).y + topOfScreenOffset; }
        }

        /// <summary>
        /// The container's y when row 0 touches the top of the screen.
        /// </summary>
        public float maxY
        {
            get { return topOfScreen - cellRadius - GetPositionOnBoard(0, 0).y; }
        }

        public void Init()
        {
            if (m_bubbleContainer == null)
            {
                m_bubbleContainer = new GameObject("BubbleContainer").transform;
                m_bubbleContainer.SetParent(transform, false);
            }
            levelBubbleColors = new BubbleColorMask[0];
        }

        /// <summary>
        /// Also puts the bubble on this board, in the container at its cell.
        /// </summary>
        public override void SetCell(int col, int row, IBubble cell, int layer = 0)
        {
            base.SetCell(col, row, cell, layer);
            cell.board = this;
            cell.gameObject.transform.parent = bubbleContainer;
            cell.gameObject.transform.localPosition = GetPositionOnBoard(col, row);
        }

        public override void Resize(int newColCount, int newRowCount)
        {
            bool changed = newColCount != colCount || newRowCount != rowCount;
            base.Resize(newColCount, newRowCount);
            if (changed && BoardSizeChanged != null)
            {
                BoardSizeChanged(newColCount, newRowCount);
            }
        }

        /// <summary>
        /// Also moves the bubbles below up to their new cells.
        /// </summary>
        public override void RemoveRows(int rowIndex, int noOfRowsToRemove)
        {
            base.RemoveRows(rowIndex, noOfRowsToRemove);
            foreach (IBubble bubble in cells)
            {
                bubble.gameObject.transform.localPosition = GetPositionOnBoard(bubble.col, bubble.row);
            }
            if (noOfRowsToRemove > 0 && BoardSizeChanged != null)
            {
                BoardSizeChanged(colCount, rowCount);
            }
        }

        public Vector2 GetPositionOnBoard(int col, int row)
        {
            float x = col * 2f * cellRadius + (row % 2 != 0 ? cellRadius : 0f);
            return new Vector2(x, -row * verticalDistanceBetweenBubbles);
        }

        public bool IsValidGridPosition(int col, int row)
        {
            return row >= 0 && col >= 0 && col < (row % 2 != 0 ? colCount - 1 : colCount);
        }

        public bool IsValidGridPosition(GridPosition gridPosition)
        {
            return IsValidGridPosition(gridPosition.col, gridPosition.row);
        }

        /// <summary>
        /// The six neighbours in HexDirection order.
        /// </summary>
        public static GridPosition[] GetNeighborIndices(int col, int row)
        {
            GridPosition[] neighbors = new GridPosition[6];
            for (int i = 0; i < 6; i++)
            {
                neighbors[i] = GetNeighborIndex(col, row, (HexDirection)i, 1);
            }
            return neighbors;
        }

        /// <summary>
        /// The cell reached by going steps cells in the direction; 0 steps is the cell itself.
        /// </summary>
        public static GridPosition GetNeighborIndex(int col, int row, HexDirection direction, int steps = 1)
        {
            for (int i = 0; i < steps; i++)
            {
                int shift = row % 2 != 0 ? 1 : 0;
                switch (direction)
                {
                    case HexDirection.topLeft: col += shift - 1; row -= 1; break;
                    case HexDirection.topRight: col += shift; row -= 1; break;
                    case HexDirection.bottomLeft: col += shift - 1; row += 1; break;
                    case HexDirection.bottomRight: col += shift; row += 1; break;
                    case HexDirection.left: col -= 1; break;
                    case HexDirection.right: col += 1; break;
                }
            }
            return new GridPosition(col, row);
        }

        /// <summary>
        /// The cell whose centre is nearest to the world point.
        /// </summary>
        public GridPosition GetIndexFromWorldPoint(Vector3 worldPoint)
        {
            Vector3 local = worldPoint - bubbleContainer.position;
            int row = Mathf.RoundToInt(-local.y / verticalDistanceBetweenBubbles);
            int col = Mathf.RoundToInt((local.x - (row % 2 != 0 ? cellRadius : 0f)) / (2f * cellRadius));
            return new GridPosition(col, row);
        }

        /// <summary>
        /// How far to move the container up so the last occupied row is rows rows below the top of
        /// the screen. When clamping, row 0 never comes below the top.
        /// </summary>
        public float GetScrollAmount(int rows, bool clampToTop)
        {
            float containerY = bubbleContainer.position.y;
            float scroll = 0f;
            if (lastOccupiedRow >= 0)
            {
                float lastRowY = containerY + GetPositionOnBoard(0, lastOccupiedRow).y;
                scroll = topOfScreen - cellRadius - (rows - 1) * verticalDistanceBetweenBubbles - lastRowY;
            }
            if (clampToTop)
            {
                scroll = Mathf.Max(scroll, maxY - containerY);
            }
            return scroll;
        }

        /// <summary>
        /// The single colours of the bubbles still on the board.
        /// </summary>
        public BubbleColorMask[] GetBubbleColorsOnBoard()
        {
            HashSet<BubbleColorMask> colors = new HashSet<BubbleColorMask>();
            foreach (IBubble bubble in cells)
            {
                BubbleColorMask mask = bubble.bubbleColorMask;
                if (!bubble.isPopped && !bubble.isScheduledToPop && mask.HasColor() && !mask.HasMultipleColors())
                {
                    colors.Add(mask);
                }
            }
            return new List<BubbleColorMask>(colors).ToArray();
        }

        /// <summary>
        /// The bubbles that hang free: not connected through neighbours to row 0 or to an anchor
        /// bubble.
        /// </summary>
        public IBubble[] GetFloatingBubbles()
        {
            Dictionary<int, BubbleAnchor> nodes = new Dictionary<int, BubbleAnchor>();
            Queue<BubbleAnchor> queue = new Queue<BubbleAnchor>();
            foreach (IBubble bubble in GetCells(0))
            {
                if (bubble.isPopped || bubble.isScheduledToPop || bubble.isDropped)
                {
                    continue;
                }
                BubbleAnchor node = new BubbleAnchor(bubble, bubble.row == 0 || bubble.isAnchor);
                nodes[GetOneDimensionalIndex(bubble.col, bubble.row, colCount)] = node;
                if (node.isAnchored)
                {
                    node.isVisited = true;
                    queue.Enqueue(node);
                }
            }
            while (queue.Count > 0)
            {
                BubbleAnchor node = queue.Dequeue();
                foreach (GridPosition position in GetNeighborIndices(node.bubble.col, node.bubble.row))
                {
                    BubbleAnchor neighbor;
                    if (IsValidGridPosition(position) && nodes.TryGetValue(GetOneDimensionalIndex(position.col, position.row, colCount), out neighbor) && !neighbor.isVisited)
                    {
                        neighbor.isVisited = true;
                        neighbor.isAnchored = true;
                        queue.Enqueue(neighbor);
                    }
                }
            }
            List<IBubble> floating = new List<IBubble>();
            foreach (BubbleAnchor node in nodes.Values)
            {
                if (!node.isAnchored)
                {
                    floating.Add(node.bubble);
                }
            }
            return floating.ToArray();
        }
    }
}
