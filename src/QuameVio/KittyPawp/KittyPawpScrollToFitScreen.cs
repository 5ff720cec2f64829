/*
 * PlayMaker action that scrolls the bubble container up by the board's scroll amount for
 * maxRowsOnScreen rows. It adds four more rows when the static catTrapSecondChance flag is set.
 * The container either jumps there at once or moves toward the target each update at a fixed
 * speed, and the action finishes when it arrives.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpScrollToFitScreen : KittyPawpAction
	{
		public float speed = 5;
		public int maxRowsOnScreen = 10;
		public bool instant = false;
		/// <summary>
		/// The target is set once in OnEnter, and OnUpdate only moves toward it.
		/// </summary>
		private Vector3 targetPosition;
		private Vector3 direction;

        // Special behavior if Cat Trap's Second chance was used
        public static bool catTrapSecondChance;

		public override void OnEnter()
		{
			base.OnEnter();

		    var rowsMoreOnScreen = catTrapSecondChance ? 4 : 0;

			float scrollAmount = kittyPawp.board.GetScrollAmount(rowsMoreOnScreen + maxRowsOnScreen, true);
            // The flag is cleared right after use, so the four extra rows apply to only one
            // scroll.
            catTrapSecondChance = false;

			targetPosition = kittyPawp.board.bubbleContainer.position + Vector3.up*scrollAmount;
			// The direction is normalized, so speed alone sets the step length. A zero scroll
			// amount leaves it at zero, and OnUpdate then finishes at once.
			direction = (targetPosition - kittyPawp.board.bubbleContainer.position).normalized;

			if(instant)
			{
				kittyPawp.board.bubbleContainer.position = targetPosition;
				Finish();
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			float distanceToTargetPosition = (targetPosition - kittyPawp.board.bubbleContainer.position).magnitude;

			// The speed is constant here and does not react to mouse input.
			Vector3 moveAmount = direction*speed*Time.deltaTime;
			if(moveAmount.magnitude <= float.Epsilon)
			{
				Finish();
				return;
			}

			// The last step is clamped to the remaining distance: with 0.2 left and a step of 0.4,
			// the container moves 0.2 and finishes.
			if(moveAmount.magnitude >= distanceToTargetPosition)
			{
				moveAmount = Vector3.ClampMagnitude(moveAmount, distanceToTargetPosition);
				kittyPawp.board.bubbleContainer.position += moveAmount;

				Finish();
			}
			else
			{
				kittyPawp.board.bubbleContainer.position += moveAmount;
			}
		}
	}
}
