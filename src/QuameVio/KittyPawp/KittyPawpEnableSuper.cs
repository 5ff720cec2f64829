/*
 * PlayMaker action that sets from an FsmBool whether the super can be activated, then finishes.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpEnableSuper : KittyPawpAction
	{
		public FsmBool enable = true;

		public override void OnEnter()
		{
			base.OnEnter();

			kittyPawp.superManager.isActivatable = enable.Value;

			Finish();
		}
	}
}
