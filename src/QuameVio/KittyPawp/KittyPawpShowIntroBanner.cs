/*
 * PlayMaker action that dispatches the intro banner start and finishes when KittyPawp raises
 * IntroBannerEndedEvent.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	public class KittyPawpShowIntroBanner : KittyPawpAction
	{
		public override void OnEnter()
		{
			base.OnEnter();

			// Subscribing before the dispatch also catches an end event raised during the dispatch
			// call.
			kittyPawp.IntroBannerEndedEvent += OnAnimationEnded;
			kittyPawp.DispatchIntroBannerStarted();
		}

		private void OnAnimationEnded()
		{
			Finish();
		}
	}
}
