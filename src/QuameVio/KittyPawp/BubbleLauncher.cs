/*
 * Turns mouse input into shots. While the button is held at a high enough angle, a stepped
 * simulation draws the expected path on the aim line; releasing takes the queue's current bubble
 * and flies it each frame with the same Move steps, so the drawn path and the real flight bounce
 * and stop alike. A landing bubble is snapped into a free cell near where it stopped and then
 * activated. A bubble that does not land ignores other bubbles, flies to the top and stops being
 * tracked once it reports done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// Aims while the mouse is held, throws the queue's bubble on release and flies it over the
    /// frames, bouncing off the walls, to the nearest free cell. A bubble that does not land is
    /// activated on the throw and flies to the top.
    /// </summary>
    public class BubbleLauncher : MonoBehaviour
    {
        /// <summary>
        /// Raised from Throw after the bubble has been placed at the launcher and, for a
        /// non-landing bubble, activated.
        /// </summary>
        public event Action<IBubble> BubbleThrownEvent;
        /// <summary>
        /// Raised from Land after the bubble sits in its cell and has been activated.
        /// </summary>
        public event Action<IBubble> BubbleLandedEvent;

        [SerializeField]
        KittyPawp kittyPawp;
        [SerializeField]
        AimLine aimLine;
        [SerializeField]
        float speed = 20f;
        [SerializeField]
        float maxPathLength = 40f;
        /// <summary>
        /// The lowest aim allowed, as the sine of the angle above the horizon.
        /// </summary>
        [SerializeField]
        float minAimHeight = 0.1f;

        /// <summary>
        /// World distance of each simulated step, shared by the aim preview and the real flight; a
        /// 40-unit path takes at most 800 steps.
        /// </summary>
        const float step = 0.05f;

        /// <summary>
        /// Set by Throw and cleared when the flight stops or a non-landing bubble reports done;
        /// while it is set, Update only flies and no aiming happens.
        /// </summary>
        IBubble m_flyingBubble;
        /// <summary>
        /// Kept between frames and passed to Move by reference, so a bounce made in one frame
        /// carries on into the next.
        /// </summary>
        Vector2 m_direction;
        /// <summary>
        /// True only while the button is held at a valid angle; a release throws only when this is
        /// true, so letting go at too low an aim fires nothing.
        /// </summary>
        bool m_isAiming;

        public IBubble lastBubbleShot { get; private set; }

        Board board
        {
            get { return kittyPawp.board; }
        }

        void Update()
        {
            // A non-landing bubble may report done before it reaches the top; tracking is dropped
            // so that aiming can resume.
            IDontLandOnBoard nonLanding = m_flyingBubble as IDontLandOnBoard;
            if (nonLanding != null && nonLanding.isDone)
            {
                m_flyingBubble = null;
            }
            if (m_flyingBubble != null)
            {
                Fly(speed * Time.deltaTime);
                return;
            }
            IBubble bubble = kittyPawp.bubbleQueue.currentBubble;
            if (!kittyPawp.inputEnabled || bubble == null)
            {
                StopAiming();
                return;
            }
            if (Input.GetMouseButton(0))
            {
                Vector2 target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                m_direction = (target - (Vector2)transform.position).normalized;
                // The direction is normalized, so y is the sine of the angle above the horizon;
                // with 0.1, aims flatter than about 5.7 degrees are refused.
                m_isAiming = m_direction.y >= minAimHeight;
                if (m_isAiming)
                {
                    // Bubbles that do not land get a preview that passes through bubbles all the
                    // way to the top, as their flight does.
                    aimLine.SetWorldSpacePoints(GetPath(transform.position, m_direction, !(bubble is IDontLandOnBoard)));
                    aimLine.SetColorMask(bubble.bubbleColorMask);
                }
                else
                {
                    aimLine.Clear();
                }
            }
            else if (m_isAiming)
            {
                // Resetting m_isAiming first means the following frames, with the button still up,
                // do not fire again.
                StopAiming();
                Throw(kittyPawp.bubbleQueue.TakeCurrentBubble());
            }
        }

        void StopAiming()
        {
            m_isAiming = false;
            aimLine.Clear();
        }

        void Throw(IBubble bubble)
        {
            lastBubbleShot = bubble;
            m_flyingBubble = bubble;
            bubble.gameObject.transform.position = transform.position;
            if (bubble is IDontLandOnBoard)
            {
                // Non-landing bubbles never go through Board.SetCell, so the board is given to
                // them here before they activate.
                bubble.board = board;
                bubble.Activate();
            }
            if (BubbleThrownEvent != null)
            {
                BubbleThrownEvent(bubble);
            }
        }

        /// <summary>
        /// The points where the path starts, bounces and ends.
        /// </summary>
        Vector2[] GetPath(Vector2 position, Vector2 direction, bool stopAtBubbles)
        {
            List<Vector2> points = new List<Vector2> { position };
            // Points are kept only where the direction flips or the simulation stops, so a
            // straight shot gives just two points.
            for (float length = 0f; length < maxPathLength; length += step)
            {
                Vector2 previousDirection = direction;
                bool stopped = Move(ref position, ref direction, step, stopAtBubbles);
                if (stopped || direction != previousDirection)
                {
                    points.Add(position);
                }
                if (stopped)
                {
                    break;
                }
            }
            return points.ToArray();
        }

        /// <summary>
        /// Moves by distance, bouncing off the walls; true when the top or a bubble stops it.
        /// </summary>
        bool Move(ref Vector2 position, ref Vector2 direction, float distance, bool stopAtBubbles)
        {
            // Left and right are the centres of the first and last cells of an even row: with 11
            // columns and radius 0.5, right is left + 10.
            float left = board.bubbleContainer.position.x;
            float right = left + (board.colCount - 1) * 2f * board.cellRadius;
            // Row 0 sits at local y 0, so the container's y is the centre line of the top row.
            float top = board.bubbleContainer.position.y;
            position += direction * distance;
            // The flip happens only while moving outward, so a point still past the wall right
            // after a bounce is not flipped back.
            if ((position.x < left && direction.x < 0f) || (position.x > right && direction.x > 0f))
            {
                position.x = Mathf.Clamp(position.x, left, right);
                direction.x = -direction.x;
            }
            if (position.y >= top)
            {
                position.y = top;
                return true;
            }
            if (stopAtBubbles)
            {
                foreach (IBubble cell in board.cells)
                {
                    // 1.8 radii is a little under one diameter: with radius 0.5, the bubble stops
                    // within 0.9 units of any cell's centre.
                    if (Vector2.Distance(cell.gameObject.transform.position, position) < 1.8f * board.cellRadius)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        void Fly(float distance)
        {
            Vector2 position = m_flyingBubble.gameObject.transform.position;
            bool landing = !(m_flyingBubble is IDontLandOnBoard);
            bool stopped = false;
            // Movement is split into pieces of at most step so a fast frame cannot pass through a
            // bubble; 0.33 units moves as six 0.05 steps and one of about 0.03.
            for (float moved = 0f; moved < distance && !stopped; moved += step)
            {
                stopped = Move(ref position, ref m_direction, Mathf.Min(step, distance - moved), landing);
            }
            m_flyingBubble.gameObject.transform.position = position;
            if (!stopped)
            {
                return;
            }
            IBubble bubble = m_flyingBubble;
            // Tracking is cleared before Land; a non-landing bubble that reaches the top is only
            // released here and left to its own logic.
            m_flyingBubble = null;
            if (landing)
            {
                Land(bubble, position);
            }
        }

        /// <summary>
        /// Puts the bubble in the free cell nearest to where it stopped, activates it and tells of
        /// the landing.
        /// </summary>
        void Land(IBubble bubble, Vector2 position)
        {
            GridPosition nearest = board.GetIndexFromWorldPoint(position);
            // Rounding can hit an occupied or invalid cell, so the rounded cell and its six
            // neighbours are all candidates, the rounded cell first.
            List<GridPosition> candidates = new List<GridPosition>(Board.GetNeighborIndices(nearest.col, nearest.row));
            candidates.Insert(0, nearest);
            float best = float.MaxValue;
            foreach (GridPosition candidate in candidates)
            {
                Vector2 cellPosition = (Vector2)board.bubbleContainer.position + board.GetPositionOnBoard(candidate.col, candidate.row);
                float cellDistance = Vector2.Distance(cellPosition, position);
                // Keeps the valid, empty candidate nearest the stop point; if none qualifies,
                // nearest stays the rounded cell.
                if (board.IsValidGridPosition(candidate) && board.GetCell(candidate) == null && cellDistance < best)
                {
                    best = cellDistance;
                    nearest = candidate;
                }
            }
            board.SetCell(nearest, bubble);
            // The queue turns colliders off on bubbles it creates; the collider is turned back on
            // once the bubble is part of the board.
            bubble.collider2d.enabled = true;
            bubble.Activate();
            if (BubbleLandedEvent != null)
            {
                BubbleLandedEvent(bubble);
            }
        }
    }
}
