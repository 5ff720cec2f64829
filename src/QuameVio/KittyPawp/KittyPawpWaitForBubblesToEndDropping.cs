/*
 * PlayMaker action that waits until KittyPawp reports that no bubbles are dropping, then ends
 * through finishEvent or Finish.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpWaitForBubblesToEndDropping : KittyPawpAction
	{
		public FsmEvent finishEvent;

		public override void OnEnter()
		{
			base.OnEnter();

			// Checking on entry means a board with nothing dropping ends the action in the same
			// frame.
			if(!kittyPawp.areBubblesDropping)
			{
				Fin();
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if(!kittyPawp.areBubblesDropping)
			{
				Fin();
			}
		}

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
