/*
 * PlayMaker action that listens for the launcher's bubble-landed event while its state is active
 * and ends on the first landing.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpListenToBubbleLandedEvent : KittyPawpAction
	{
		public FsmEvent finishEvent;

		public override void OnEnter()
		{
			base.OnEnter();

			kittyPawp.bubbleLauncher.BubbleLandedEvent += OnBubbleLanded;
		}

		public override void OnExit()
		{
			// Unsubscribing on exit keeps later landings from reaching this action after its state
			// is left.
			kittyPawp.bubbleLauncher.BubbleLandedEvent -= OnBubbleLanded;

			base.OnExit();
		}

		private void OnBubbleLanded(IBubble bubble)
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
