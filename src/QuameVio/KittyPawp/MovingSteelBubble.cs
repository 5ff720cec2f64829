/*
 * Runs steel bubbles that sit on layer 1 over a normal bubble and slide one cell left or right
 * along their row at turn end. At turn start each one locks the layer-0 bubble under it, and it
 * pops itself when that bubble pops. At turn end the first instance to run moves the whole group
 * in one static pass. That pass snapshots every steel bubble into shared caches, decides each move
 * from the board as it stood, lifts them all off the board, then places each at its new or old
 * cell and starts its animation and sound. OnSpawn must fill the animator before direction,
 * MoveRight, MoveLeft, Turn or Bounce is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    public class MovingSteelBubble : BaseBubble,
        IHandleTurnEnd, IHandleTurnStart
    {
        /// <summary>
        /// Steel bubbles live on layer 1; the bubble they ride on, and every cell the movement
        /// checks, is read from layer 0.
        /// </summary>
        private const int LAYER = 1;

        public override BubbleType bubbleType
        {
            get
            {
                return BubbleType.movingSteel;
            }
        }

        public override int layer
        {
            get
            {
                return LAYER;
            }
        }

        public enum Direction
        {
            left = 0,
            right = 1,
        }

        [SerializeField]
        private GameObject artPrefab;

        [SerializeField]
        private Transform arrow;

        [SerializeField]
        private AudioClip moveSfx;

        [SerializeField]
        private AudioClip collideSfx;

        public Animator movingSteelAnimator;

        /// <summary>
        /// Static, so all steel bubbles share one move clip and one collide clip; a new one starts
        /// only when none has started yet or the last one has stopped.
        /// </summary>
        private static int? moveSfxId;
        private static int? collideSfxId;

        private Direction m_direction = Direction.right;
        /// <summary>
        /// Backing field for affectedBubble; assign through the property so the lock and the
        /// PopEvent handler stay paired.
        /// </summary>
        private IBubble m_affectedBubble;
        /// <summary>
        /// Counts OnTurnEnd calls since this bubble spawned; compared with the static lastUpdated
        /// so the group update runs once per turn.
        /// </summary>
        private int turnCount = 0;

        /// <summary>
        /// Shared across instances so the whole group is updated once per turn, by whichever
        /// instance's OnTurnEnd runs first. Each spawn clears it and the spawned turnCount, so the
        /// bubbles of a level count their turns together.
        /// </summary>
        private static int lastUpdated = -1;
        /// <summary>
        /// Non-null only while UpdateAllMovingSteelBubble runs; both static helpers read them and
        /// would throw a null reference at any other time.
        /// </summary>
        private static Board cachedBoard;
        /// <summary>
        /// Snapshot of the group keyed by one-dimensional cell index, taken before any bubble
        /// moves.
        /// </summary>
        private static Dictionary<int, MovingSteelBubble> cachedMovingSteelBubbles;
        
        public override void OnSpawn()
        {
            base.OnSpawn();

            SetArt(artPrefab, artPlacement);
            // Goes through the setter, so a lock and pop handler left on a bubble from an earlier
            // life are released.
            affectedBubble = null;
            m_direction = Direction.right;
            turnCount = 0;
            // Resetting the shared lastUpdated along with turnCount keeps the once-per-turn check
            // in step: the first OnTurnEnd raises turnCount to 1, which differs from -1, so the
            // update runs.
            lastUpdated = -1;

            // Must be found before the direction setter or any move method runs, since they all
            // drive this animator.
            movingSteelAnimator = GetComponentInChildren<Animator>();
            movingSteelAnimator.SetBool("IsFacingRight", direction == Direction.right);
            movingSteelAnimator.ResetTrigger("TurnAround");
            movingSteelAnimator.ResetTrigger("Move");
            movingSteelAnimator.SetTrigger("Reset");
        }
        
        public override void OnDespawn()
        {
			// Releases the lock on the covered bubble and unsubscribes from it before the base
			// despawn.
			affectedBubble = null;
            disableAnimatorOnHide = false;

            base.OnDespawn();
        }

        protected override Dictionary<string, string> KeyAndPropertyNameMapping()
        {
            // Extends the base key map with direction; Dictionary.Add throws if the base map
            // already holds that key.
            var dict = base.KeyAndPropertyNameMapping();

            dict.Add("direction", PropertyHelper<MovingSteelBubble>.GetProperty(x => x.direction).Name);

            return dict;
        }

        private IBubble affectedBubble
        {
            get
            {
                return m_affectedBubble;
            }

            set
            {
                // The old bubble is unhooked and unlocked before the new one is locked, so each
                // AddLock is matched by one RemoveLock and no bubble gets a second handler.
                if(m_affectedBubble != null)
                {
                    m_affectedBubble.PopEvent -= OnAffectedBubblePopped;
                    m_affectedBubble.RemoveLock();
                }

                m_affectedBubble = value;

                if(m_affectedBubble != null)
                {
                    m_affectedBubble.AddLock();
                    m_affectedBubble.PopEvent += OnAffectedBubblePopped;
                }
            }
        }

        public override void Drop()
        {
            base.Drop();
        }

        /// <summary>
        /// Pops this steel bubble when the one beneath it pops, then clears the reference, which
        /// removes the lock and handler from the popped bubble.
        /// </summary>
        private void OnAffectedBubblePopped(IBubble bubble)
        {
            Pop();
            affectedBubble = null;
        }

        public Direction direction
        {
            get
            {
                return m_direction;
            }

            set
            {
                m_direction = value;

                movingSteelAnimator.SetBool("IsFacingRight", direction == Direction.right);
            }
        }

        public void OnTurnStart()
        {
            // Locks whatever is in the same cell on layer 0 for this turn; the setter releases the
            // bubble held last turn, which matters after the steel bubble has moved.
            affectedBubble = board.GetCell(col, row, 0);
        }

        public void OnTurnEnd()
        {
            ++turnCount;

            // Every instance advances turnCount, but only the first to reach a new value runs the
            // shared update. With three bubbles at 2 and lastUpdated 2, the first to end the turn
            // goes to 3, updates all and sets lastUpdated to 3; the other two reach 3 and skip.
            if(turnCount != lastUpdated)
            {
                UpdateAllMovingSteelBubble(board);
                lastUpdated = turnCount;
            }
        }

        private static void UpdateAllMovingSteelBubble(Board board)
        {
            cachedBoard = board;

            var allBubbles = board.GetCells(LAYER);

            cachedMovingSteelBubbles = new Dictionary<int, MovingSteelBubble>();
            foreach(var bubble in allBubbles)
            {
                if(bubble.bubbleType == BubbleType.movingSteel)
                {
                    cachedMovingSteelBubbles.Add(Board.GetOneDimensionalIndex(bubble.col, bubble.row, board.colCount), bubble as MovingSteelBubble);
                }
            }

            // Move code per bubble: 0 is blocked and turns, 1 steps right, 2 steps left, 3
            // bounces. All codes are decided before anything moves, so one bubble's move cannot
            // change another's decision.
            var moveFlags = new Dictionary<MovingSteelBubble, int>();

            foreach(var kvp in cachedMovingSteelBubbles)
            {
                var steelBubble = kvp.Value;

                if(steelBubble.direction == Direction.right)
                {
                    if(HasEmptySpot(steelBubble.col + 1, steelBubble.row))
                    {
                        // A bubble at column 3 facing right and a left-facing one at column 5 both
                        // target column 4, so each gets 3 and bounces instead of moving.
                        if(HasMovingSteelAtThisGridWithDirection(steelBubble.col + 2, steelBubble.row, Direction.left))
                            moveFlags.Add(steelBubble, 3);
                        else
                            moveFlags.Add(steelBubble, 1);
                    }
                    else
                        moveFlags.Add(steelBubble, 0);
                }
                else
                {
                    if(HasEmptySpot(steelBubble.col - 1, steelBubble.row))
                    {

                        if(HasMovingSteelAtThisGridWithDirection(steelBubble.col - 2, steelBubble.row, Direction.right))
                            moveFlags.Add(steelBubble, 3);
                        else
                            moveFlags.Add(steelBubble, 2);
                    }
                    else
                        moveFlags.Add(steelBubble, 0);
                }
            }

            // All are lifted off the board first, so each SetCell below writes into a cell that no
            // steel bubble still holds from before.
            foreach(var kvp in cachedMovingSteelBubbles)
            {
                var steelBubble = kvp.Value;
                board.RemoveCell(steelBubble.col, steelBubble.row, steelBubble.layer);
            }

            foreach(var kvp in cachedMovingSteelBubbles)
            {
                var steelBubble = kvp.Value;
                var index = kvp.Key;
                // Decodes the pre-move cell from the key: with colCount 10, key 23 gives column 3,
                // row 2.
                var startCol = index % board.colCount;
                var startRow = index / board.colCount;
                var hasToMove = moveFlags[steelBubble] == 1;
                var hasToMoveLeft = moveFlags[steelBubble] == 2;
                var shouldBounceBack = moveFlags[steelBubble] == 3;
                if(hasToMove)
                {
                    steelBubble.direction = Direction.right;
                    // The board now holds the bubble one cell to the right, while its transform is
                    // put back at the start cell so the Move coroutine can slide it across.
                    board.SetCell(steelBubble.col + 1, steelBubble.row, steelBubble, steelBubble.layer);
                    steelBubble.gameObject.transform.localPosition = board.GetPositionOnBoard(startCol, startRow);
                    steelBubble.MoveRight();
                }
                else if(hasToMoveLeft)
                {
                    steelBubble.direction = Direction.left;
                    board.SetCell(steelBubble.col - 1, steelBubble.row, steelBubble, steelBubble.layer);
                    steelBubble.gameObject.transform.localPosition = board.GetPositionOnBoard(startCol, startRow);
                    steelBubble.MoveLeft();
                }
                else
                {
                    // Codes 0 and 3 both reverse the bubble and put it back in its own cell; only
                    // the animation differs.
                    steelBubble.direction = steelBubble.direction == Direction.right ? Direction.left : Direction.right;
                    board.SetCell(steelBubble.col, steelBubble.row, steelBubble, steelBubble.layer);
                    if(shouldBounceBack)
                        steelBubble.Bounce();
                    else
                        steelBubble.Turn();
                }
            }

            // Cleared so the helpers cannot read a stale snapshot outside this pass.
            cachedBoard = null;
            cachedMovingSteelBubbles = null;
        }

        private static bool HasEmptySpot(int col, int row)
        {
            // A target counts as free only when layer 0 holds a live normal bubble to ride on and
            // no steel bubble from the snapshot sits there.
            var bubble = cachedBoard.GetCell(col, row, 0);
            IBubble movingSteelBubble = null;

            var key = Board.GetOneDimensionalIndex(col, row, cachedBoard.colCount);
            if(cachedMovingSteelBubbles.ContainsKey(key))
                movingSteelBubble = cachedMovingSteelBubbles[key];

            return bubble != null
                && bubble.bubbleType == BubbleType.normal
                && !bubble.isDropped
                && !bubble.isPopped
                && !bubble.isScheduledToPop
                && movingSteelBubble == null;
        }

        private static bool HasMovingSteelAtThisGridWithDirection(int col, int row, Direction direction)
        {
            MovingSteelBubble movingSteelBubble = null;

            // A column off the board would give the key of a cell in the next or previous row.
            var key = Board.GetOneDimensionalIndex(col, row, cachedBoard.colCount);
            if(cachedBoard.IsValidGridPosition(col, row) && cachedMovingSteelBubbles.ContainsKey(key))
                movingSteelBubble = cachedMovingSteelBubbles[key];

            return movingSteelBubble != null
                && movingSteelBubble.direction == direction;
        }

        public void MoveRight()
        {
            movingSteelAnimator.SetBool("IsFacingRight", true);
            movingSteelAnimator.SetTrigger("Move");

            StartCoroutine(Move(true));

            // Started only if no move clip has played yet or the last one has ended, so several
            // bubbles moving together play it once.
            if(!moveSfxId.HasValue)
                moveSfxId = AudioManager.instance.PlaySoundEffect(moveSfx);
            else if(!AudioManager.instance.IsSoundEffectPlaying(moveSfxId.Value))
                moveSfxId = AudioManager.instance.PlaySoundEffect(moveSfx);
        }

        public void MoveLeft()
        {
            movingSteelAnimator.SetBool("IsFacingRight", false);
            movingSteelAnimator.SetTrigger("Move");

            StartCoroutine(Move(false));

            if(!moveSfxId.HasValue)
                moveSfxId = AudioManager.instance.PlaySoundEffect(moveSfx);
            else if(!AudioManager.instance.IsSoundEffectPlaying(moveSfxId.Value))
                moveSfxId = AudioManager.instance.PlaySoundEffect(moveSfx);
        }

        /// <summary>
        /// Slides the transform one cell width over the length of the animator state entered after
        /// the Move trigger, then snaps to the board position of col and row.
        /// </summary>
        IEnumerator Move(bool moveRight)
        {
            int? stateHash = null;
            float? speed = null;
            AnimatorStateInfo currentState;
            do
            {
                // Waits a frame before reading, so the animator has processed the Move trigger and
                // reports the move state.
                yield return null;
                currentState = movingSteelAnimator.GetCurrentAnimatorStateInfo(0);
                if(!stateHash.HasValue)
                    stateHash = currentState.fullPathHash;
                if(!speed.HasValue)
                    speed = board.cellRadius * 2 / currentState.length * (moveRight ? 1 : -1);

                gameObject.transform.position += Vector3.right * speed.Value * Time.deltaTime;

            } while(currentState.fullPathHash == stateHash.Value);

            // Snapping ends the slide exactly on the cell, removing drift from uneven frame times
            // and from the frame on which the state changed.
            gameObject.transform.localPosition = board.GetPositionOnBoard(col, row);
        }

        /// <summary>
        /// Plays the turn-around in place and follows the same once-at-a-time rule for the move
        /// clip.
        /// </summary>
        public void Turn()
        {
            movingSteelAnimator.SetBool("IsFacingRight", direction == Direction.right ? true : false);
            movingSteelAnimator.SetTrigger("TurnAround");

            if(!moveSfxId.HasValue)
                moveSfxId = AudioManager.instance.PlaySoundEffect(moveSfx);
            else if(!AudioManager.instance.IsSoundEffectPlaying(moveSfxId.Value))
                moveSfxId = AudioManager.instance.PlaySoundEffect(moveSfx);
        }

        /// <summary>
        /// Plays the bounce in place with the collide clip, which starts only when no earlier
        /// collide clip is still playing.
        /// </summary>
        public void Bounce()
        {
            movingSteelAnimator.SetBool("IsFacingRight", direction == Direction.right ? true : false);
            movingSteelAnimator.SetTrigger("Bounce");

            if(!collideSfxId.HasValue)
                collideSfxId = AudioManager.instance.PlaySoundEffect(collideSfx);
            else if(!AudioManager.instance.IsSoundEffectPlaying(collideSfxId.Value))
                collideSfxId = AudioManager.instance.PlaySoundEffect(collideSfx);
        }
    }
}
