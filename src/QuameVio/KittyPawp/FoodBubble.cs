/*
 * Defines a colored bubble that counts as a layer and pops with a particle effect chosen by its
 * color. The pop coroutine spawns the pooled effect at the bubble, hides the bubble's art and
 * collider, waits for the particles to stop and then returns the effect to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    public class FoodBubble : ColoredBubble
    {
        #region PopEffect
        [SerializeField]
        ColorGameObjectPair[] popEffectPrefabPairs;
        Dictionary<BubbleColorMask, GameObject> m_popEffectPrefabs;
        /// <summary>
        /// Built once from popEffectPrefabPairs. Colors must be unique, and the bubble's color must
        /// have an entry, or the lookup in PopAnimationSequence throws.
        /// </summary>
        Dictionary<BubbleColorMask, GameObject> popEffectPrefabs
        {
            get
            {
                if (m_popEffectPrefabs == null)
                {
                    m_popEffectPrefabs = new Dictionary<BubbleColorMask, GameObject>();
                    foreach (ColorGameObjectPair pair in popEffectPrefabPairs)
                    {
                        m_popEffectPrefabs.Add(pair.color, pair.gameObject);
                    }
                }

                return m_popEffectPrefabs;
            }
        }
        #endregion

        public override BubbleType bubbleType
        {
            get { return BubbleType.food; }
        }
        public override bool isLayer
        {
            get { return true; }
        }

        protected override IEnumerator PopAnimationSequence()
        {
            // Only the base popEffectPrefab is checked here; the effect actually used comes from
            // the per-color table.
            if (popEffectPrefab == null)
            {
                yield break;
            }

            // pop effect
            var popEffect = PoolManager.GetInstance(popEffectPrefabs[bubbleColorMask]);
            popEffect.transform.parent = this.gameObject.transform;
            popEffect.transform.localPosition = Vector3.zero;
            popEffect.transform.localScale = Vector3.one;
            popEffect.transform.localRotation = Quaternion.identity;

            // parent it to board if this bubble has not yet been attached to board
            if (row != -1 && col != -1 && !isDropped)
            {
                // Setting Transform.parent keeps the world position taken from the bubble, so the
                // effect stays in place under the board container.
                popEffect.transform.parent = board.bubbleContainer;
            }

            var effectToPlay = popEffect.GetComponentInChildren<ParticleSystem>();
            effectToPlay.Play();

            // disable the collider
            collider2d.enabled = false;

            // hide this bubble's own art
            bubbleArt.SetActive(false);

            // Checks once per frame; the effect goes back to the pool only after its particle
            // system stops playing.
            while (effectToPlay.isPlaying)
            {
                yield return null;
            }

            PoolManager.PoolObject(popEffect);
        }
    }
}
