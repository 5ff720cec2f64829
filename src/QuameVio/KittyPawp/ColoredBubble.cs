/*
 * Represents a board bubble with one color mask. Its art is picked from a per-color prefab table,
 * and it decides matches when it is activated. Setting bubbleColorMask swaps the art only when the
 * color changes or no art exists yet. Random bubbles have two states: Normalize shows a neutral
 * random art and label, and Randomize later asks the assigned colorRandomizer for a real color.
 * Activate runs a breadth-first search over same-colored neighbors and, when three or more
 * connect, schedules each to pop with a delay that grows with its search distance.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;

namespace QuameVio.KittyPawp
{
    //
    // Bubble that has color
    //
    public class ColoredBubble : BaseBubble, IRandomizable
    {
        #region Art prefabs - prefabs that hold the different colors visual
        /// <summary>
        /// Each entry's color must be unique, because the lookup built from this array uses
        /// Dictionary.Add, which throws on a repeated key.
        /// </summary>
        [SerializeField]
        ColorGameObjectPlacement[] artPrefabPairs;
        /// <summary>
        /// Built lazily from artPrefabPairs on first read and then kept, so later changes to the
        /// array are not seen.
        /// </summary>
        Dictionary<BubbleColorMask, ColorGameObjectPlacement> m_artPrefabs;
        Dictionary<BubbleColorMask, ColorGameObjectPlacement> artPrefabs
        {
            get
            {
                if (m_artPrefabs == null)
                {
                    m_artPrefabs = new Dictionary<BubbleColorMask, ColorGameObjectPlacement>();
                    foreach(ColorGameObjectPlacement pair in artPrefabPairs)
                    {
                        m_artPrefabs.Add(pair.color, pair);
                    }
                }

                return m_artPrefabs;
            }
        }
        #endregion


        public ColorRandomizer colorRandomizer { get; set; }

        #region Random bubble
        [Header("For random bubble")]
        [SerializeField]
        bool m_isRandomizable;
        [SerializeField]
        GameObject randomBubbleArtPrefab;
        [SerializeField]
        TextMeshPro randomBubbleText;
        #endregion


        //
        // BaseBubble implementations
        //

        #region implement BaseBubble

        public override BubbleType bubbleType
        {
            get { return BubbleType.normal; }
        }
        public virtual bool isLayer
        {
            get { return false; }
        }

        /// <summary>
        /// Any write first clears the random label, so a bubble that gets a real color stops
        /// showing the random text.
        /// </summary>
        public override BubbleColorMask bubbleColorMask
        {
            set
            {
                if(randomBubbleText)
                {
                    randomBubbleText.text = string.Empty;
                }

                // Set art only if there is no art yet or the color changed
                BubbleColorMask prev = m_bubbleColorMask;
                m_bubbleColorMask = value;
                if (bubbleArt == null || prev != m_bubbleColorMask)
                {
                    // A color with no table entry gets SetArt(null, null) instead of a failed
                    // lookup.
                    if(artPrefabs.ContainsKey(m_bubbleColorMask))
                    {
                        SetArt(artPrefabs[m_bubbleColorMask].gameObject, artPrefabs[m_bubbleColorMask].placement);
                    }
                    else
                    {
                        SetArt(null, null);
                    }
                }
            }
            get { return m_bubbleColorMask; }
        }

        #endregion










        #region IRandomizable
        public bool isRandomizable
        {
            set
            {
                m_isRandomizable = value;
            }
            get
            {
                return m_isRandomizable;
            }
        }

        public RandomType randomType { get; set; }
        public bool isRandomComplement { get; set; }
        public RandomComplementMethod randomComplementMethod { get; set; }

        /// <summary>
        /// Needs colorRandomizer to be assigned, since OnSpawn clears it; non-randomizable bubbles
        /// return before touching it. The complement flag and method choose which randomizer call
        /// supplies the color.
        /// </summary>
        public virtual void Randomize()
        {
            if (!isRandomizable)
            {
                return;
            }

            if(!isRandomComplement)
            {
                bubbleColorMask = colorRandomizer.GetRandomColor();
            }
            else
            {
                if(randomComplementMethod == RandomComplementMethod.notOnce)
                {
                    bubbleColorMask = colorRandomizer.GetRandomComplementOnce();
                }
                else
                {
                    // each
                    bubbleColorMask = colorRandomizer.GetRandomComplementEach();
                }
            }

            randomBubbleText.text = string.Empty;
        }

        /// <summary>
        /// Puts the bubble into its unrevealed random state: color none, the random art at the
        /// usual placement, and a label built from the randomizer's type. This SetArt runs after
        /// the color setter, so the random art replaces whatever the setter chose.
        /// </summary>
        public virtual void Normalize()
        {
            if(!isRandomizable)
            {
                return;
            }

            bubbleColorMask = BubbleColorMask.none;
            SetArt(randomBubbleArtPrefab, artPlacement);

            string t = colorRandomizer.randomType.ToString().ToUpper();

            // For complement randomization the first character of the upper-case type name is
            // replaced: a name reading XYZ becomes OYZ for notOnce and EYZ otherwise.
            if (isRandomComplement)
            {
                string s0, s1;
                s0 = randomComplementMethod == RandomComplementMethod.notOnce ? "O" : "E";
                s1 = t.Substring(1, t.Length - 1);
                t = s0 + s1;
            }

            Localization.SetText(randomBubbleText, t);
        }
        #endregion







        /// <summary>
        /// The cluster includes this bubble at distance 0, so three means itself plus two more. At
        /// 0.1 s per step, a bubble two steps away pops 0.2 s after the start. base.Activate runs
        /// whether or not a match was found.
        /// </summary>
        public override void Activate()
        {
            List<BubbleDistance> connectedBubblesWithSameColor = GetConnectedBubblesWithSameColor(this);
            if(connectedBubblesWithSameColor.Count >= 3)
            {
                const float ebbTime = 0f;
                const float ebbDelayPerRow = 0.1f;

                foreach(BubbleDistance bubbleDist in connectedBubblesWithSameColor)
                {
                    bubbleDist.bubble.SchedulePop(ebbTime + ebbDelayPerRow * bubbleDist.distance);
                }
            }

            base.Activate();
        }


        


        // breadth-first search that checks all adjacent bubbles if they are same color and stores them in bubbleCluster
        List<BubbleDistance> GetConnectedBubblesWithSameColor(IBubble firstBubble)
        {
            // Returns the start bubble and every poppable, same-colored bubble reachable through
            // such neighbors, each with its step count. The list is empty when the start has no
            // color or cannot be popped.
            List<BubbleDistance> bubbleCluster = new List<BubbleDistance>();
            HashSet<IBubble> checkedBubbles = new HashSet<IBubble>();
            // Used first-in first-out through RemoveAt(0), which keeps the search breadth-first,
            // so each distance is the fewest steps.
            List<BubbleDistance> queue = new List<BubbleDistance>();

            // Bubbles waiting in the queue
            List<IBubble> queueNoDist = new List<IBubble>();

            if (!firstBubble.bubbleColorMask.HasColor())
            {
                return bubbleCluster;
            }

            if (!firstBubble.isPoppable)
            {
                return bubbleCluster;
            }

            queue.Add(new BubbleDistance(firstBubble, 0));
            // queueNoDist mirrors queue entry for entry, and both lose index 0 together. It lets
            // the duplicate check compare bubbles without their distance.
            queueNoDist.Add(firstBubble);

            while (queue.Count > 0)
            {
                BubbleDistance bubble = queue[0];
                bubbleCluster.Add(bubble);
                checkedBubbles.Add(bubble.bubble);
                queue.RemoveAt(0);
                queueNoDist.RemoveAt(0);

                GridPosition[] neighborIndices = Board.GetNeighborIndices(bubble.bubble.col, bubble.bubble.row);

                foreach (GridPosition gridPosition in neighborIndices)
                {
                    if (!board.IsValidGridPosition(gridPosition))
                    {
                        continue;
                    }

                    IBubble neighborBubble = board.GetCell(gridPosition.col, gridPosition.row);

                    if (neighborBubble == null)
                    {
                        continue;
                    }

                    // Do not include non-poppable bubble
                    if (!neighborBubble.isPoppable)
                    {
                        continue;
                    }

                    // A bubble that was already expanded or is already waiting is skipped, so each
                    // bubble enters the cluster at most once.
                    if (checkedBubbles.Contains(neighborBubble) || queueNoDist.Contains(neighborBubble))
                    {
                        continue;
                    }

                    // Bubbles already scheduled by an earlier match are left out, so they are not
                    // scheduled twice.
                    if (neighborBubble.isScheduledToPop)
                    {
                        continue;
                    }

                    // The neighbor is compared with the bubble being expanded, not with the start
                    // bubble.
                    if (!neighborBubble.bubbleColorMask.IsColor(bubble.bubble.bubbleColorMask))
                    {
                        continue;
                    }

                    // validated
                    queue.Add(new BubbleDistance(neighborBubble, bubble.distance + 1));
                    queueNoDist.Add(neighborBubble);
                }
            }

            return bubbleCluster;
        }


        // set art, then play idle animation from random position
        protected override void SetArt(GameObject artPrefab, Transform artPlacement)
        {
            base.SetArt(artPrefab, artPlacement);

            // Do it only if ColoredBubble is the real type since QueuedBubble inherits ColoredBubble
            if (bubbleArt && this.GetType() == typeof(ColoredBubble))
            {
                // Starting Idle at a random normalized time between 0 and 1 keeps neighboring
                // bubbles from animating in step.
                var animator = bubbleArt.GetComponentInChildren<Animator>();
                if(animator)
                {
                    animator.Play("Idle", -1, UnityEngine.Random.Range(0f, 1f));
                }
            }
        }


        protected override Dictionary<string, string> KeyAndPropertyNameMapping()
        {
            // Keys added here must not already be in the base dictionary, since Add throws on
            // duplicates.
            var dict = base.KeyAndPropertyNameMapping();
            dict.Add("colorMask", PropertyHelper<BaseBubble>.GetProperty(x => x.bubbleColorMask).Name);
            dict.Add("isRandomizable", PropertyHelper<ColoredBubble>.GetProperty(x => x.isRandomizable).Name);
            dict.Add("randomType", PropertyHelper<ColoredBubble>.GetProperty(x => x.randomType).Name);
            dict.Add("isRandomComplement", PropertyHelper<ColoredBubble>.GetProperty(x => x.isRandomComplement).Name);
            dict.Add("randomComplementMethod", PropertyHelper<ColoredBubble>.GetProperty(x => x.randomComplementMethod).Name);
        
            return dict;
        }

        #region PoolLib

        public override void OnSpawn()
        {
            // A pooled instance drops the randomizer from its previous use. It must be set again
            // before Randomize or Normalize runs on a randomizable bubble.
            colorRandomizer = null;
            base.OnSpawn();
        }

        #endregion
    }


    // Additional struct containing bubble and its distance
    public struct BubbleDistance
    {
        public IBubble bubble;
        /// <summary>
        /// Breadth-first steps from the start bubble; Activate multiplies it into the pop delay.
        /// </summary>
        public int distance;

        public BubbleDistance(IBubble bubble, int distance)
        {
            this.bubble = bubble;
            this.distance = distance;
        }
    }
}
