/*
 * PlayMaker action that fires yesEvent if the game is lost or won, and noEvent otherwise.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpIsGameOver: KittyPawpAction
	{
		public FsmEvent yesEvent;
		public FsmEvent noEvent;

		public override void OnEnter()
		{
			base.OnEnter();

			// If the loss check is true, the win check is never called.
			bool gameOver = kittyPawp.IsGameLost() || kittyPawp.IsGameWon();

			if(gameOver)
			{
				Fsm.Event(yesEvent);
				return;
			}

			Fsm.Event(noEvent);
		}
	}
}
