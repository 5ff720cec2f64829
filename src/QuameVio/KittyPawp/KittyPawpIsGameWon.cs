/*
 * PlayMaker action that fires yesEvent when KittyPawp reports a win and noEvent otherwise.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpIsGameWon : KittyPawpAction
	{
		public FsmEvent yesEvent;
		public FsmEvent noEvent;

		public override void OnEnter()
		{
			base.OnEnter();

			bool isGameWon = kittyPawp.IsGameWon();

			if(isGameWon)
			{
				Fsm.Event(yesEvent);
				// Returning here keeps noEvent from also firing.
				return;
			}

			Fsm.Event(noEvent);
		}
	}
}
