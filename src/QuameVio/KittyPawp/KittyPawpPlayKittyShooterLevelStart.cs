/*
 * PlayMaker action that plays the kitty shooter's level-start animation and finishes right away.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpPlayKittyShooterLevelStart : KittyPawpAction
	{
		public override void OnEnter()
		{
			base.OnEnter();

			kittyPawp.kittyShooter.PlayLevelStart();

			Finish();
		}
	}
}
