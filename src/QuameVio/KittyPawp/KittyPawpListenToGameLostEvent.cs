/*
 * PlayMaker action that checks KittyPawp's loss state on entry and then on every update, and ends
 * once the game is lost.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpListenToGameLostEvent : KittyPawpAction
	{
		public FsmEvent finishEvent;

		public override void OnEnter()
		{
			base.OnEnter();

			// Checking on entry catches a loss that already happened before the state was entered.
			if(kittyPawp.IsGameLost())
			{
				Fin();
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if(kittyPawp.IsGameLost())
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
