/*
 * Maps each bubble type to its prefab through an inspector-set array of pairs, searched in order
 * on every lookup.
 */
using System;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    [Serializable]
    public class BubbleTypePrefabPair
    {
        public BubbleType bubbleType;
        public GameObject prefab;
    }

    /// <summary>
    /// The prefab of each bubble kind.
    /// </summary>
    public class BubbleDatabase : MonoBehaviour
    {
        public BubbleTypePrefabPair[] bubblePrefabs;

        /// <summary>
        /// Returns the prefab of the first pair whose type matches, or null when no pair has that
        /// type.
        /// </summary>
        public GameObject GetBubblePrefab(BubbleType bubbleType)
        {
            foreach (BubbleTypePrefabPair pair in bubblePrefabs)
            {
                if (pair.bubbleType == bubbleType)
                {
                    return pair.prefab;
                }
            }
            return null;
        }
    }
}
