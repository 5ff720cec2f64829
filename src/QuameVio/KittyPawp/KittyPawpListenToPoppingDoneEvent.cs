/*
 * PlayMaker action that waits until KittyPawp reports that no bubbles are popping, checking on
 * entry and then on every update.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpListenToPoppingDoneEvent : KittyPawpAction
	{
		public FsmEvent finishEvent;

		public override void OnEnter()
		{
			base.OnEnter();

			// If nothing is popping on entry, the action ends in the same frame.
			if(!kittyPawp.areBubblesPopping)
			{
				Fin();
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if(!kittyPawp.areBubblesPopping)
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
