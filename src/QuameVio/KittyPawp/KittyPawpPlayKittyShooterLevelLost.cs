/*
 * PlayMaker action that plays the kitty shooter's lose animation and finishes right away.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpPlayKittyShooterLevelLost : KittyPawpAction
	{
		public override void OnEnter()
		{
			base.OnEnter();

			kittyPawp.kittyShooter.PlayLose();

			Finish();
		}
	}
}
