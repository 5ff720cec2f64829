/*
 * PlayMaker action that calls KittyPawp's Lose and then finishes.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpLose : KittyPawpAction
	{
		public override void OnEnter()
		{
			base.OnEnter();

			kittyPawp.Lose();

			Finish();
		}
	}
}
