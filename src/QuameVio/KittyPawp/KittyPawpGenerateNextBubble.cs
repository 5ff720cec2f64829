/*
 * PlayMaker action that has the bubble queue generate its next bubble, with or without animation,
 * then finishes.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpGenerateNextBubble : KittyPawpAction
	{
		public bool playAnimation = true;

		public override void OnEnter()
		{
			base.OnEnter();

			kittyPawp.bubbleQueue.GenerateNextBubble(playAnimation);

			Finish();
		}
	}
}
