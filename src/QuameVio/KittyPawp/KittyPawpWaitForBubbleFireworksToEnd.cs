/*
 * PlayMaker action that finishes once KittyPawp reports that no bubble fireworks are launching,
 * checking on entry and then on every update. It sends no event.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpWaitForBubbleFireworksToEnd : KittyPawpAction
	{
		public override void OnEnter()
		{
			base.OnEnter();

			// If nothing is launching on entry, the action ends in the same frame.
			if(IsFireworksDone())
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if(IsFireworksDone())
			{
				Finish();
			}
		}

		private bool IsFireworksDone()
		{
			return !kittyPawp.areBubbleFireworksLaunching;
		}
	}
}
