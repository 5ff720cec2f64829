/*
 * PlayMaker action that fires the "enter" trigger on the bumper and launcher animators, dispatches
 * scroll done, and finishes without waiting for the animations.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpSlideInGameElements : KittyPawpAction
	{
		public override void OnEnter()
		{
			base.OnEnter();

			kittyPawp.bumpersAnimator.SetTrigger("enter");
			kittyPawp.bubbleLauncherAnimator.SetTrigger("enter");

			kittyPawp.DispatchScrollDone();

			Finish();
		}
	}
}
