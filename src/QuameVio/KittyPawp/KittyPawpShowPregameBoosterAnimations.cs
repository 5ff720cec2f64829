/*
 * PlayMaker action that dispatches the pregame booster animation start and finishes when KittyPawp
 * raises the matching ended event.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	public class KittyPawpShowPregameBoosterAnimations : KittyPawpAction
	{
		public override void OnEnter()
		{
			base.OnEnter();

			// Subscribing before the dispatch also catches an end event raised during the dispatch
			// call.
			kittyPawp.PregameBoosterAnimationEndedEvent += OnAnimationEnded;
			kittyPawp.DispatchPregameBoosterAnimationStarted();
		}

		private void OnAnimationEnded()
		{
			Finish();
		}
	}
}
