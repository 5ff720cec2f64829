/*
 * PlayMaker action that plays the kitty shooter's win animation and finishes right away.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpPlayKittyShooterLevelWin : KittyPawpAction
	{
		public override void OnEnter()
		{
			base.OnEnter();

			kittyPawp.kittyShooter.PlayWin();

			Finish();
		}
	}
}
