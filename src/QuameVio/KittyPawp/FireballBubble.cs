/*
 * Runs a launched fireball that, once activated, pops every bubble its small overlap circle
 * touches. It stops when it no longer moves or when it has gone a set number of rows past the
 * first bubble it met. LateUpdate does the work each frame after Activate sets the flag, and it
 * ends by scheduling the fireball's own pop. OnSpawn clears the per-flight state so a pooled
 * instance starts fresh.
 */
using UnityEngine;

namespace QuameVio.KittyPawp
{
    //
    // Bubble that pops every bubble it passes through
    //
    public class FireballBubble : BaseBubble, IDontLandOnBoard
    {
        #region Fireball
        [SerializeField]
        // the number of rows the fire reaches
        int rowLength = 6;
        #endregion

        [SerializeField]
        GameObject artPrefab;
        [SerializeField]
        AudioClip swooshSfx;

        bool m_isDone;
        public bool isDone
        {
            get { return m_isDone; }
            private set { m_isDone = value; }
        }

        bool isActivated;
        /// <summary>
        /// Lowest y among the bubbles overlapped in the first frame that hits any; null until then.
        /// The reach cap is measured from it.
        /// </summary>
        float? firstBubblePosition;
        Vector3? previousPosition;


        public override BubbleType bubbleType
        {
            get { return BubbleType.fireball; }
        }


        public override void Activate()
        {
            isActivated = true;

            // Play fireball activation sound
            AudioManager.instance.PlaySoundEffect(swooshSfx);
        }


        void LateUpdate()
        {
            if (!isActivated || isDone)
                return;

            bool shouldTerminate = false;

            // there's a cap in vertical length of rowLength rows from the first bubble hit
            if (firstBubblePosition != null && gameObject.transform.position.y >= firstBubblePosition + (rowLength - 1) * board.verticalDistanceBetweenBubbles)
            {
                // Clamps to the cap. For example, with rowLength 6, a row spacing of 0.5 and a
                // first hit at y 2, the limit is 2 + 5 * 0.5 = 4.5.
                Vector3 position = gameObject.transform.position;
                position.y = firstBubblePosition.Value + (rowLength - 1) * board.verticalDistanceBetweenBubbles;
                gameObject.transform.position = position;

                shouldTerminate = true;
            }

            if (previousPosition != null)
            {
                // A position unchanged since the last frame means the fireball has stopped moving,
                // so it ends.
                Vector3 diff = gameObject.transform.position - previousPosition.Value;

                if (diff.magnitude <= float.Epsilon)
                {
                    shouldTerminate = true;
                }
            }

            // Pop last
            if (shouldTerminate)
            {
                // isDone makes later frames return at the top. This frame still runs the overlap
                // pass below, so bubbles at the final position are popped too.
                isDone = true;
                SchedulePop(0f);
            }

            // Only colliders on physics layer 8 are tested.
            int layermask = 1 << 8;
            Collider2D[] colliders = Physics2D.OverlapCircleAll(gameObject.transform.position, board.cellRadius * 0.5f, layermask);
            if (colliders != null)
            {
                // Obtaining first bubble position - only if it isn't already set
                if (firstBubblePosition == null)
                {
                    foreach (Collider2D collider in colliders)
                    {
                        IBubble col = collider.GetComponent<IBubble>();
                        if (col != null)
                        {
                            firstBubblePosition = firstBubblePosition == null ? col.gameObject.transform.position.y : Mathf.Min(firstBubblePosition.Value, col.gameObject.transform.position.y);
                        }
                    }
                }


                foreach (Collider2D collider in colliders)
                {
                    IBubble col = collider.GetComponent<IBubble>();
                    if (col != null && !col.isDropped && !col.isPopped && !col.isScheduledToPop)
                    {
                        // Bubbles above the cap row are skipped even when the circle touches them.
                        if (firstBubblePosition != null && col.gameObject.transform.position.y > firstBubblePosition + (rowLength - 1) * board.verticalDistanceBetweenBubbles)
                        {
                            continue;
                        }
                        else
                        {
                            col.SchedulePop(0f);
                        }
                    }
                }
            }

            // Take note previous position
            previousPosition = gameObject.transform.position;
        }

        
        #region PoolLib
        public override void OnSpawn()
        {
            base.OnSpawn();

            isDone = false;

            isActivated = false;
            // Clearing these lets a reused fireball measure its reach and its stall check from the
            // new flight.
            firstBubblePosition = null;
            previousPosition = null;

            SetArt(artPrefab, artPlacement);
        }
        #endregion
    }
}
