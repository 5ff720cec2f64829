/*
 * PlayMaker action that calls KittyPawp's GameStart and finishes in the same frame.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpGameStart : KittyPawpAction
	{
		public override void OnEnter()
		{
			base.OnEnter();

			kittyPawp.GameStart();

			Finish();
		}
	}
}
