/*
 * PlayMaker action that has the bubble queue replace its invalid bubbles, then finishes.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpReplaceInvalidBubblesOnQueue : KittyPawpAction
	{
		public override void OnEnter()
		{
			base.OnEnter();

			kittyPawp.bubbleQueue.ReplaceInvalidBubblesOnQueue();

			Finish();
		}
	}
}
