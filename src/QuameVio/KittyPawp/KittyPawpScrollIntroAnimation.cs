/*
 * PlayMaker action that snaps the bubble container to the world y of the screen's bottom-left
 * corner, then scrolls it up by the board's scroll amount for maxRowsOnScreen rows. Bubble
 * colliders stay disabled during the scroll and are enabled again when the state exits. With
 * instant set, the container jumps to the target and the action finishes. Otherwise each update
 * moves it toward the target at speed, doubled while the left mouse button is held, and finishes
 * on arrival.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpScrollIntroAnimation : KittyPawpAction
	{
		public float speed = 10;
		public int maxRowsOnScreen = 10;
		public bool instant = false;
		/// <summary>
		/// The target is set once in OnEnter, and OnUpdate only moves toward it.
		/// </summary>
		private Vector3 targetPosition;
		private Vector3 direction;

		public override void OnEnter()
		{
			base.OnEnter();

			// Move board container to the bottom of the current viewport
			float topOfScreenWorld = Camera.main.ScreenToWorldPoint(Vector2.zero).y;
			Vector3 boardPosition = kittyPawp.board.bubbleContainer.position;
			boardPosition.y = topOfScreenWorld;
			kittyPawp.board.bubbleContainer.position = boardPosition;

			float scrollAmount = kittyPawp.board.GetScrollAmount(maxRowsOnScreen, true);
			targetPosition = kittyPawp.board.bubbleContainer.position + Vector3.up*scrollAmount;
			// The direction is normalized, so speed alone sets the step length. A zero scroll
			// amount gives a zero vector, which makes the first OnUpdate finish at once.
			direction = (targetPosition - kittyPawp.board.bubbleContainer.position).normalized;
			
			DisableColliders();

			if(instant)
			{
				kittyPawp.board.bubbleContainer.position = targetPosition;
				Finish();
			}
		}

		/// <summary>
		/// This runs however the state is left, so colliders come back even if the scroll is cut
		/// short.
		/// </summary>
		public override void OnExit()
		{
			EnableColliders();

			base.OnExit();
		}

		/// <summary>
		/// Empty cells hold null and are skipped.
		/// </summary>
		private void DisableColliders()
		{
			foreach(IBubble bubble in kittyPawp.board.cells)
			{
				if(bubble != null)
				    bubble.collider2d.enabled = false;
			}
		}
		
		private void EnableColliders()
		{
			foreach(IBubble bubble in kittyPawp.board.cells)
			{
				if(bubble != null)
				bubble.collider2d.enabled = true;
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
            
			float actualSpeed = this.speed;
			
			// Speed up the animation while the mouse button is held
			if(Input.GetMouseButton(0))
			{
				actualSpeed *= 2;
			}
			
			float distanceToTargetPosition = (targetPosition - kittyPawp.board.bubbleContainer.position).magnitude;

			Vector3 moveAmount = direction*actualSpeed*Time.deltaTime;
			// This is true when direction is zero or Time.deltaTime is zero.
			if(moveAmount.magnitude <= float.Epsilon)
			{
				Finish();
				return;
			}

			// The last step is clamped so the container lands exactly on the target: with 0.3 left
			// and a step of 0.5, it moves 0.3 and finishes.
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
