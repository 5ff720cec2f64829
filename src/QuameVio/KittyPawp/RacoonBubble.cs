/*
 * Clears diagonal lanes above a racoon bubble when it is activated: four lanes, two starting from
 * its own cell and two from the cells to its left and right, running up-left and up-right. Each
 * bubble found is scheduled to pop after a delay that grows with distance, so the clearing ripples
 * outward.
 */
using UnityEngine;

namespace QuameVio.KittyPawp
{
    public class RacoonBubble : BaseBubble
    {
        public override BubbleType bubbleType
        {
            get
            {
                return BubbleType.racoon;
            }
        }

        public override BubbleColorMask bubbleColorMask
        {
            get
            {
                return m_bubbleColorMask;
            }
        }

        [SerializeField]
        private GameObject artPrefab;

        /// <summary>
        /// Steps along each lane beyond the start; the loop runs length + 1 times, covering
        /// distances 0 through length.
        /// </summary>
        [SerializeField]
        private int length = 4;

        public override void Activate()
        {
            base.Activate();

            // The delay at step i is gravityUpdateFrequency + i * gravityTime: at i = 3 it is 0.3
            // s, and distance 0 is scheduled with no delay.
            var gravityUpdateFrequency = 0.0f;
            var gravityTime = 0.1f;

            for(int i = 0; i < length + 1; i++)
            {
                var p1 = Board.GetNeighborIndex(col, row, HexDirection.topLeft, i);
                var bubbleTopLeft = board.GetCell(p1);
                // Skips empty cells and bubbles already popped, dropped or scheduled to pop.
                if(bubbleTopLeft != null && !bubbleTopLeft.isPopped && !bubbleTopLeft.isScheduledToPop && !bubbleTopLeft.isDropped)
                    bubbleTopLeft.SchedulePop(gravityUpdateFrequency + i * gravityTime);
                
                // Second up-left lane, starting one column left of this bubble.
                var p2 = Board.GetNeighborIndex(col - 1, row, HexDirection.topLeft, i);
                var bubbleTopLeft1 = board.GetCell(p2);
                if(bubbleTopLeft1 != null && !bubbleTopLeft1.isPopped && !bubbleTopLeft1.isScheduledToPop && !bubbleTopLeft1.isDropped)
                    bubbleTopLeft1.SchedulePop(gravityUpdateFrequency + i * gravityTime);

                var p3 = Board.GetNeighborIndex(col, row, HexDirection.topRight, i);
                var bubbleTopRight = board.GetCell(p3);
                if(bubbleTopRight != null && !bubbleTopRight.isPopped && !bubbleTopRight.isScheduledToPop && !bubbleTopRight.isDropped)
                    bubbleTopRight.SchedulePop(gravityUpdateFrequency + i * gravityTime);
                
                // Second up-right lane, starting one column right of this bubble.
                var p4 = Board.GetNeighborIndex(col + 1, row, HexDirection.topRight, i);
                var bubbleTopRight1 = board.GetCell(p4);
                if(bubbleTopRight1 != null && !bubbleTopRight1.isPopped && !bubbleTopRight1.isScheduledToPop && !bubbleTopRight1.isDropped)
                    bubbleTopRight1.SchedulePop(gravityUpdateFrequency + i * gravityTime);
            }
        }

        public override void OnSpawn()
        {
            SetArt(artPrefab, artPlacement);

            base.OnSpawn();
        }
    }
}
