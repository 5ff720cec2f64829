/*
 * A level-editor brush. A click removes every bubble the board returns for the cell and destroys
 * their objects; unless the brush's type is undefined, it then places a new bubble from the
 * database, coloured with the brush's mask when it is a colored bubble. Hovering moves the preview
 * to the cell, and leaving the cell hides it.
 */
using UnityEngine;

namespace QuameVio.KittyPawp.LevelEditor
{
    /// <summary>
    /// Paints a bubble of its type and colour at the cell, replacing whatever sits there; with no
    /// type it erases the cell. Its preview follows the hovered cell.
    /// </summary>
    public class BubblePaintable : BasePaintable
    {
        [SerializeField]
        BubbleType bubbleType;
        [SerializeField]
        BubbleColorMask color;

        public override void OnClick(LevelEditor levelEditor, GridPosition gridPosition)
        {
            Board board = levelEditor.board;
            // The cells are read before RemoveCells, so their objects can still be destroyed after
            // the board has let them go.
            IBubble[] oldBubbles = board.GetCells(gridPosition);
            board.RemoveCells(gridPosition);
            foreach (IBubble oldBubble in oldBubbles)
            {
                Destroy(oldBubble.gameObject);
            }

            // An undefined type makes the brush an eraser: the cell stays empty.
            if (bubbleType == BubbleType.undefined)
            {
                return;
            }

            // Created with Instantiate, to match the Destroy used when the bubble is later
            // replaced.
            IBubble bubble = Instantiate(levelEditor.bubbleDatabase.GetBubblePrefab(bubbleType)).GetComponent<IBubble>();
            ColoredBubble coloredBubble = bubble as ColoredBubble;
            if (coloredBubble != null)
            {
                coloredBubble.bubbleColorMask = color;
            }
            // The bubble goes on its own prefab's layer at the clicked cell.
            board.SetCell(gridPosition.col, gridPosition.row, bubble, bubble.layer);
        }

        public override void OnHoverEnter(LevelEditor levelEditor, GridPosition gridPosition)
        {
            base.OnHoverEnter(levelEditor, gridPosition);
            // Entering a cell also places the preview at once, without waiting for a stay call.
            OnHoverStay(levelEditor, gridPosition);
        }

        public override void OnHoverStay(LevelEditor levelEditor, GridPosition gridPosition)
        {
            if (preview != null)
            {
                preview.SetActive(true);
                // The preview goes to the container position plus the cell's offset on the board.
                preview.transform.position = levelEditor.board.bubbleContainer.position + (Vector3)levelEditor.board.GetPositionOnBoard(gridPosition.col, gridPosition.row);
            }
        }

        public override void OnHoverExit(LevelEditor levelEditor)
        {
            base.OnHoverExit(levelEditor);
            if (preview != null)
            {
                preview.SetActive(false);
            }
        }
    }
}
