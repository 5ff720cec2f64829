/*
 * PlayMaker action that tells KittyPawp to drop all bubbles and then finishes at once.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpDropAllBubbles : KittyPawpAction
	{
		public override void OnEnter()
		{
			base.OnEnter();
			
			kittyPawp.DropAllBubbles();

			Finish();
		}
	}
}
