using UnityEngine;

namespace QuameVio.KittyPawp
{
    //
    // Bubble which is revealed as the same color when a bubble is popped at its adjacent location
    //
    public class KittyLitterBubble : ColoredBubble, IHandleBubblePop, IHandleBubbleThrown
    {
        public bool isRevealed
        {
            get; private set;
        }

        public override BubbleType bubbleType
        {
            get { return BubbleType.kittyLitter; }
        }

        public ParticleEffectPoolable transformPaticleEffectPrefab;

        public AudioClip transformSfx;

        public virtual void OnBubblePopped(IBubble bubble)
        {
            // Reacts only to pops of its direct grid neighbours, never to its own, and only while
            // poppable.
            if (bubble == (IBubble)this)
                return;

            if (!isPoppable)
            {
                return;
            }

            GridPosition[] neighbors = Board.GetNeighborIndices(col, row);

            foreach (var neighbor in neighbors)
            {
                if (bubble.col == neighbor.col && bubble.row == neighbor.row)
                {
                    OnAdjacentBubblePopped(bubble);
                    break;
                }
            }
        }

        public virtual void OnBubblePopEnded(IBubble bubble)
        {
        }

        void OnAdjacentBubblePopped(IBubble bubble)
        {
            // do not reveal second time
            if (isRevealed)
                return;

            // only reveal for a bubble with exactly one color
            if (bubble.bubbleColorMask.HasMultipleColors() ||
                !bubble.bubbleColorMask.HasColor())
            {
                return;
            }

            // Do not reveal when no bubble was removed from the board since the turn started
            var bubbleCount = GetBubbleCountOnBoard();
            // Requires that OnBubbleThrown has run at least once, because .Value throws while the
            // count is null.
            if (bubbleCountAtTurnStart.Value == bubbleCount)
            {
                return;
            }

            // Assigning color same as bubble
            bubbleColorMask = bubble.bubbleColorMask;

            isRevealed = true;

            // pop effect
            var popEffect = PoolManager.GetInstance(popEffectPrefab);
            popEffect.transform.parent = this.gameObject.transform;
            popEffect.transform.localPosition = Vector3.zero;
            popEffect.transform.localScale = Vector3.one;
            popEffect.transform.localRotation = Quaternion.identity;


            // pop effect sound
            AudioManager.instance.PlaySoundEffect(transformSfx);

        }

        #region implement IHandleBubbleThrown
        /// <summary>
        /// Static, so every kitty-litter bubble shares one count per turn.
        /// </summary>
        static int? bubbleCountAtTurnStart;
        
        /// Incremented when a bubble is thrown. This is used to update bubbleCountAtTurnStart.
        static int turnCounter;

        /// The value of turnCounter when bubbleCountAtTurnStart was last updated.
        static int lastBubbleCountUpdate;

        public void OnBubbleThrown(IBubble ignore)
        {
            // Every thrown bubble bumps turnCounter first, so lastBubbleCountUpdate never equals
            // it here and the count is taken again on each call.
            turnCounter += 1;

            if (bubbleCountAtTurnStart == null || lastBubbleCountUpdate != turnCounter)
            {
                int bubbleCount = 0;
                IBubble[] bubbles = board.cells;
                // Every cell is dereferenced, so board.cells must hold no null entries.
                foreach (var bubble in bubbles)
                {
                    if (!bubble.isPopped && !bubble.isScheduledToPop)
                    {
                        bubbleCount += 1;
                    }
                }

                bubbleCountAtTurnStart = bubbleCount;
                lastBubbleCountUpdate = turnCounter;
            }
        }

        int GetBubbleCountOnBoard()
        {
            int bubbleCount = 0;

            {
                IBubble[] bubbles = board.cells;

                foreach (var bubble in bubbles)
                {
                    if (!bubble.isPopped && !bubble.isScheduledToPop)
                    {
                        bubbleCount += 1;
                    }
                }
            }

            return bubbleCount;
        }
        #endregion

        #region PoolLib
        public override void OnSpawn()
        {
            // Set before base.OnSpawn so a reused bubble starts hidden and unrevealed.
            bubbleColorMask = BubbleColorMask.none;
            isRevealed = false;

            base.OnSpawn();
        }
        #endregion
    }
}
