/*
 * Picks bubble colours by six per-colour weights. In once mode the first pick is cached and
 * returned for every later call; in each mode every call picks anew. Complement picks exclude the
 * colour from GetRandomColor, and the Once variant also caches its first result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// Picks colours for random bubbles by weight. With RandomMethod.once every bubble of this
    /// randomizer gets the colour of the first pick; with each, every bubble picks anew.
    /// </summary>
    [Serializable]
    public class ColorRandomizer
    {
        public RandomType randomType { get; set; }
        public RandomMethod randomMethod { get; set; }
        public float redRandomWeight { get; set; }
        public float yellowRandomWeight { get; set; }
        public float greenRandomWeight { get; set; }
        public float blueRandomWeight { get; set; }
        public float purpleRandomWeight { get; set; }
        public float tealRandomWeight { get; set; }

        /// <summary>
        /// Empty until the first call that needs it, then never reset within this class.
        /// </summary>
        BubbleColorMask? m_onceColor;
        BubbleColorMask? m_onceComplement;

        public ColorRandomizer()
        {
        }

        public ColorRandomizer(RandomType randomType, RandomMethod randomMethod, float red, float yellow, float green, float blue, float purple, float teal)
        {
            this.randomType = randomType;
            this.randomMethod = randomMethod;
            redRandomWeight = red;
            yellowRandomWeight = yellow;
            greenRandomWeight = green;
            blueRandomWeight = blue;
            purpleRandomWeight = purple;
            tealRandomWeight = teal;
        }

        /// <summary>
        /// A new dictionary is built on every access, so weight changes apply from the next pick
        /// on.
        /// </summary>
        Dictionary<BubbleColorMask, float> weights
        {
            get
            {
                return new Dictionary<BubbleColorMask, float>
                {
                    { BubbleColorMask.red, redRandomWeight },
                    { BubbleColorMask.yellow, yellowRandomWeight },
                    { BubbleColorMask.green, greenRandomWeight },
                    { BubbleColorMask.blue, blueRandomWeight },
                    { BubbleColorMask.purple, purpleRandomWeight },
                    { BubbleColorMask.teal, tealRandomWeight }
                };
            }
        }

        /// <summary>
        /// A weighted pick among the colours other than except; none when no weight is left.
        /// </summary>
        BubbleColorMask Pick(BubbleColorMask except)
        {
            // Negative weights count as zero in the total and are skipped in the walk below, so
            // they can never be picked.
            float total = 0f;
            foreach (KeyValuePair<BubbleColorMask, float> pair in weights)
            {
                if (pair.Key != except)
                {
                    total += Mathf.Max(0f, pair.Value);
                }
            }
            // When every remaining weight is zero, the roll is 0, no colour is visited and none is
            // returned.
            float roll = UnityEngine.Random.Range(0f, total);
            BubbleColorMask picked = BubbleColorMask.none;
            foreach (KeyValuePair<BubbleColorMask, float> pair in weights)
            {
                if (pair.Key == except || pair.Value <= 0f)
                {
                    continue;
                }
                // Tracks the last positive colour visited, so a roll equal to total, which the
                // float range can return, still yields a colour.
                picked = pair.Key;
                // With red 2 and blue 1, a roll of 2.4 leaves 0.4 after red and ends on blue, when
                // red is enumerated first.
                roll -= pair.Value;
                if (roll < 0f)
                {
                    break;
                }
            }
            return picked;
        }

        public BubbleColorMask GetRandomColor()
        {
            if (randomMethod == RandomMethod.once)
            {
                if (!m_onceColor.HasValue)
                {
                    // Later calls return this stored colour even if the weights change afterwards.
                    m_onceColor = Pick(BubbleColorMask.none);
                }
                return m_onceColor.Value;
            }
            return Pick(BubbleColorMask.none);
        }

        /// <summary>
        /// A colour other than this randomizer's own colour, kept after the first pick.
        /// </summary>
        public BubbleColorMask GetRandomComplementOnce()
        {
            if (!m_onceComplement.HasValue)
            {
                // In each mode the excluded colour is a fresh pick, so it need not match the
                // colour given to other bubbles.
                m_onceComplement = Pick(GetRandomColor());
            }
            return m_onceComplement.Value;
        }

        /// <summary>
        /// A fresh colour other than this randomizer's own colour.
        /// </summary>
        public BubbleColorMask GetRandomComplementEach()
        {
            // Makes two picks per call; in once mode the excluded colour is always the cached
            // colour.
            return Pick(GetRandomColor());
        }
    }
}
