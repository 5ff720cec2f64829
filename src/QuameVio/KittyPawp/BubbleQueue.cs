/*
 * Keeps two slots, current and next, filled with pooled normal bubbles parented to their placement
 * transforms. GenerateNextBubble moves next up to current and refills empty slots, limited by
 * shots left; the launcher empties the current slot with TakeCurrentBubble. Colours come from the
 * level's starting list first, then from a weighted pick among the single colours still on the
 * board, and queued bubbles are recoloured when their colour leaves the board.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// The bubble ready at the launcher and the one after it: the level's starting bubbles first,
    /// then colours still on the board, weighted by the level's colour weights; never more bubbles
    /// than shots left.
    /// </summary>
    public class BubbleQueue : MonoBehaviour
    {
        [SerializeField]
        KittyPawp kittyPawp;
        [SerializeField]
        BubbleDatabase bubbleDatabase;
        [SerializeField]
        Transform currentPlacement;
        [SerializeField]
        Transform nextPlacement;
        [SerializeField]
        Animator animator;

        /// <summary>
        /// Counts every bubble created, random ones included, so each starting-list entry is used
        /// once and in order.
        /// </summary>
        int m_generatedCount;

        public IBubble currentBubble { get; private set; }
        public IBubble nextBubble { get; private set; }

        public void GenerateNextBubble(bool playAnimation)
        {
            // With one shot left only the current slot is filled, and with none neither is, so the
            // queue never holds more bubbles than shots.
            int bubbleCount = kittyPawp.shotsLeft;
            if (currentBubble == null && bubbleCount > 0)
            {
                // The waiting next bubble moves up, so the bubble shown as next is the one played
                // next.
                currentBubble = nextBubble ?? Create();
                nextBubble = null;
            }
            if (nextBubble == null && bubbleCount > 1)
            {
                nextBubble = Create();
            }
            Place(currentBubble, currentPlacement);
            Place(nextBubble, nextPlacement);
            if (playAnimation && animator != null)
            {
                animator.SetTrigger("next");
            }
        }

        /// <summary>
        /// Gives the current bubble to the launcher.
        /// </summary>
        public IBubble TakeCurrentBubble()
        {
            IBubble bubble = currentBubble;
            currentBubble = null;
            return bubble;
        }

        /// <summary>
        /// Puts another bubble at the launcher, the current one going back to the pool.
        /// </summary>
        public void ReplaceCurrentBubble(IBubble bubble)
        {
            if (currentBubble != null)
            {
                PoolManager.PoolObject(currentBubble.gameObject);
            }
            currentBubble = bubble;
            Place(bubble, currentPlacement);
        }

        /// <summary>
        /// Queued bubbles whose colour has left the board take one still on it.
        /// </summary>
        public void ReplaceInvalidBubblesOnQueue()
        {
            List<BubbleColorMask> colorsOnBoard = new List<BubbleColorMask>(kittyPawp.board.GetBubbleColorsOnBoard());
            // A null slot fails the type test and is skipped; nothing changes when the board holds
            // no single colour.
            foreach (IBubble bubble in new[] { currentBubble, nextBubble })
            {
                if (bubble is ColoredBubble && colorsOnBoard.Count > 0 && !colorsOnBoard.Contains(bubble.bubbleColorMask))
                {
                    bubble.bubbleColorMask = PickColor(colorsOnBoard);
                }
            }
        }

        IBubble Create()
        {
            ObservedList<BubbleColorMask> startingBubbles = kittyPawp.levelSettings.startingBubbles;
            // A none entry, or running past the end of the starting list, falls through to a
            // random colour.
            BubbleColorMask color = m_generatedCount < startingBubbles.Count ? startingBubbles[m_generatedCount] : BubbleColorMask.none;
            m_generatedCount++;
            if (!color.HasColor())
            {
                List<BubbleColorMask> colors = new List<BubbleColorMask>(kittyPawp.board.GetBubbleColorsOnBoard());
                if (colors.Count == 0)
                {
                    // When no single colour is left on the board, the level's loaded colours are
                    // used instead.
                    colors.AddRange(kittyPawp.board.levelBubbleColors);
                }
                color = PickColor(colors);
            }
            IBubble bubble = PoolManager.GetInstance(bubbleDatabase.GetBubblePrefab(BubbleType.normal)).GetComponent<IBubble>();
            bubble.bubbleColorMask = color;
            // Land in the launcher turns the collider back on once the bubble reaches the board.
            bubble.collider2d.enabled = false;
            return bubble;
        }

        /// <summary>
        /// A pick among the colours weighted by the level's colour weights.
        /// </summary>
        BubbleColorMask PickColor(List<BubbleColorMask> colors)
        {
            List<float> weights = new List<float>();
            float total = 0f;
            foreach (BubbleColorMask color in colors)
            {
                // A colour missing from the level's weights counts with weight 1.
                ColorWeightPair pair = kittyPawp.levelSettings.colorWeights.Find(p => p.color == color);
                weights.Add(pair != null ? pair.weight : 1f);
                total += weights[weights.Count - 1];
            }
            // With red at weight 3 and blue unlisted, total is 4: a roll of 2.5 gives red and a
            // roll of 3.5 gives blue.
            float roll = Random.Range(0f, total);
            for (int i = 0; i < colors.Count; i++)
            {
                roll -= weights[i];
                if (roll < 0f)
                {
                    return colors[i];
                }
            }
            // The float Random.Range can return total itself; then no subtraction goes below zero
            // and the last colour is returned.
            return colors[colors.Count - 1];
        }

        static void Place(IBubble bubble, Transform placement)
        {
            if (bubble != null)
            {
                // SetParent with false keeps the local values, which are then zeroed so the bubble
                // sits exactly on the placement.
                bubble.gameObject.transform.SetParent(placement, false);
                bubble.gameObject.transform.localPosition = Vector3.zero;
            }
        }
    }
}
