/*
 * PlayMaker action that waits until the super manager starts animating, checking on entry and then
 * on every update.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpListenToSuperAnimationStartEvent : KittyPawpAction
	{
		public FsmEvent finishEvent;

		public override void OnEnter()
		{
			base.OnEnter();

			// If the super is already animating on entry, the action ends at once.
			if(kittyPawp.superManager.isAnimating)
			{
				Fin();
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if(kittyPawp.superManager.isAnimating)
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
