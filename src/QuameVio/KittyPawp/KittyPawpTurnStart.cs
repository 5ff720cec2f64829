/*
 * PlayMaker action that calls KittyPawp's StartTurn and then finishes immediately.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpTurnStart : KittyPawpAction
	{
		public override void OnEnter()
		{
			base.OnEnter();
			
			kittyPawp.StartTurn();

			Finish();
		}
	}
}
