/*
 * PlayMaker action that calls KittyPawp's EndTurn and then finishes.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpTurnEnd : KittyPawpAction
	{
		public override void OnEnter()
		{
			base.OnEnter();

			kittyPawp.EndTurn();

			Finish();
		}
	}
}
