/*
 * PlayMaker action that subscribes to KittyPawp's SecondChanceEvent while its state is active and
 * ends the first time it fires.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpListenToSecondChanceEvent : KittyPawpAction
	{
		public FsmEvent finishEvent;

		public override void OnEnter()
		{
			base.OnEnter();

			kittyPawp.SecondChanceEvent += HandleSecondChanceEvent;
		}

		private void HandleSecondChanceEvent()
		{
			Fin();
		}

		public override void OnExit()
		{
			// Unsubscribing on exit stops a later second chance from ending this action after its
			// state is left.
			kittyPawp.SecondChanceEvent -= HandleSecondChanceEvent;

			base.OnExit();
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
