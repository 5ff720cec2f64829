/*
 * Runs a bubble that changes color each turn. It steps through a shuffled copy of the level's
 * colors and skips any color not currently on the board. OnTurnStart refreshes a static cache of
 * board colors shared by all morph bubbles. NextColor reads that cache and is called on the first
 * turn start and on each turn end. The color setter drives an Animator integer and plays a morph
 * sound when the color actually changes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    public class MorphBubble : BaseBubble, IHandleTurnEnd, IHandleTurnStart
    {
        #region Morph
        [SerializeField]
        GameObject artPrefab;
        [SerializeField]
        AudioClip morphSfx;
        /// <summary>
        /// Shared by every morph bubble, so a sound started by one keeps the others from starting
        /// another while it plays.
        /// </summary>
        static int? morphSfxId;
        #endregion

        int currentColorIndex;
        List<BubbleColorMask> colorSequence;

        public override BubbleType bubbleType
        {
            get { return BubbleType.morph; }
        }

        public override BubbleColorMask bubbleColorMask
        {
            set
            {
                BubbleColorMask prev = base.bubbleColorMask;
                base.bubbleColorMask = value;

                //
                // Handle animator states
                //

                if (bubbleArt)
                {
                    var bubbleAnimator = bubbleArt.GetComponent<Animator>();

                    // Any color other than the six listed maps to state 0.
                    int stateIndex = 0;
                    if (base.bubbleColorMask == BubbleColorMask.red)
                    {
                        stateIndex = 1;
                    }
                    else if (base.bubbleColorMask == BubbleColorMask.yellow)
                    {
                        stateIndex = 2;
                    }
                    else if (base.bubbleColorMask == BubbleColorMask.green)
                    {
                        stateIndex = 3;
                    }
                    else if (base.bubbleColorMask == BubbleColorMask.teal)
                    {
                        stateIndex = 4;
                    }
                    else if (base.bubbleColorMask == BubbleColorMask.blue)
                    {
                        stateIndex = 5;
                    }
                    else if (base.bubbleColorMask == BubbleColorMask.purple)
                    {
                        stateIndex = 6;
                    }

                    bubbleAnimator.SetInteger("Color", stateIndex);

                    /// Play morph sfx
                    if (base.bubbleColorMask != prev)
                    {
                        if (morphSfxId != null)
                        {
                            /// just in case multiple morph bubbles got touched at the same time
                            if (!AudioManager.instance.IsSoundEffectPlaying(morphSfxId.Value))
                            {
                                morphSfxId = AudioManager.instance.PlaySoundEffect(morphSfx);
                            }
                        }
                        else
                        {
                            morphSfxId = AudioManager.instance.PlaySoundEffect(morphSfx);
                        }
                    }
                }
            }

            get
            {
                return base.bubbleColorMask;
            }
        }

        public override void OnSpawn()
        {
            // Art is set before base.OnSpawn and before any color is assigned. colorSequence is
            // not reset, so a reused bubble keeps its earlier shuffle. The shared colour cache is
            // marked stale, so a bubble of a new level reads its own board on its first turn.
            SetArt(artPrefab, artPlacement);
            currentColorIndex = 0;
            turnCount = 0;
            lastUpdated = -1;

            base.OnSpawn();
        }

        public virtual void OnTurnEnd()
        {
            // Dropped, popping, popped or unpoppable bubbles keep their current color.
            if (isDropped || isScheduledToPop || isPopped || !isPoppable)
            {
                return;
            }

            NextColor();
        }

        void SetSequence()
        {
            // Built on first use from board.levelBubbleColors and then shuffled in place. Integer
            // Random.Range excludes its maximum, so each swap partner is at index i or later.
            colorSequence = new List<BubbleColorMask>(board.levelBubbleColors);

            // Shuffle
            for (int i = 0; i < colorSequence.Count; ++i)
            {
                BubbleColorMask temp = colorSequence[i];
                int randomIndex = Random.Range(i, colorSequence.Count);
                colorSequence[i] = colorSequence[randomIndex];
                colorSequence[randomIndex] = temp;
            }
        }

        BubbleColorMask GetNextColor()
        {
            // Reads the static cache that OnTurnStart fills, so a turn start must come before the
            // first call. When the board has no colors, the current color is kept.
            HashSet<BubbleColorMask> bubbleColorsSet = new HashSet<BubbleColorMask>(cachedBubbleColorsOnBoard);
            if (bubbleColorsSet.Count == 0)
            {
                return bubbleColorMask;
            }

            do
            {
                // The index moves before the check, so a fresh bubble starts reading at position
                // 1. With sequence A, B, C, index 0 and only A and C on the board, the loop steps
                // to 1 (B is absent) and stops at 2, returning C.
                currentColorIndex = (currentColorIndex + 1) % colorSequence.Count;
            } while (!bubbleColorsSet.Contains(colorSequence[currentColorIndex]));

            return colorSequence[currentColorIndex];
        }

        void NextColor()
        {
            if (colorSequence == null)
            {
                SetSequence();
            }

            bubbleColorMask = GetNextColor();
        }

        #region ITurnChangeHandler

        int turnCount;
        static BubbleColorMask[] cachedBubbleColorsOnBoard;
        static int lastUpdated = -1;

        public void OnTurnStart()
        {
            // turnCount belongs to each bubble while lastUpdated is static. The first bubble to
            // reach a new count refreshes the cache, and other bubbles at that count reuse it.
            turnCount += 1;

            if (turnCount != lastUpdated)
            {
                cachedBubbleColorsOnBoard = board.GetBubbleColorsOnBoard();
                lastUpdated = turnCount;
            }

            // when morph bubble gets thrown at the first turn, set a different color
            if (turnCount == 1)
            {
                // Unlike OnTurnEnd, this first-turn change does not check whether the bubble is
                // dropped or popped.
                NextColor();
            }
        }

        #endregion
    }
}
