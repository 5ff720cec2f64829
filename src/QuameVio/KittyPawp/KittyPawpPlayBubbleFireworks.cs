/*
 * PlayMaker action that starts the bubble fireworks and finishes without waiting for them.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpPlayBubbleFireworks : KittyPawpAction
	{
		public override void OnEnter()
		{
			base.OnEnter();

			kittyPawp.StartBubbleFireworks();

			Finish();
		}
	}
}
