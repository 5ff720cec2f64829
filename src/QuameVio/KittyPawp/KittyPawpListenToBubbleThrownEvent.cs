/*
 * PlayMaker action that listens for the launcher's bubble-thrown event while its state is active
 * and ends on the first throw.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpListenToBubbleThrownEvent : KittyPawpAction
	{
		public FsmEvent finishEvent;

		public override void OnEnter()
		{
			base.OnEnter();

			kittyPawp.bubbleLauncher.BubbleThrownEvent += OnBubbleThrown;
		}

		public override void OnExit()
		{
			// Unsubscribing on exit keeps later throws from reaching this action after its state
			// is left.
			kittyPawp.bubbleLauncher.BubbleThrownEvent -= OnBubbleThrown;

			base.OnExit();
		}

		private void OnBubbleThrown(IBubble bubble)
		{
			Fin();
		}

		/// <summary>
		/// Sends finishEvent if one is set, and otherwise just finishes the action.
		/// </summary>
		private void Fin()
		{
			if(finishEvent != null)
			{
				Fsm.Event(finishEvent);
				return;
			}

			Finish();
		}
	}
}
