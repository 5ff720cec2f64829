/*
 * PlayMaker action that checks KittyPawp's win state on entry and then on every update, and ends
 * once the game is won.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpListenToGameWonEvent : KittyPawpAction
	{
		public FsmEvent finishEvent;

		public override void OnEnter()
		{
			base.OnEnter();

			// Checking on entry catches a win that already happened before the state was entered.
			if(kittyPawp.IsGameWon())
			{
				Fin();
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if(kittyPawp.IsGameWon())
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
