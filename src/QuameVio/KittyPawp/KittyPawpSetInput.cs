/*
 * PlayMaker action that turns KittyPawp's input on or off from an FsmBool, then finishes.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpSetInput : KittyPawpAction
	{
		public FsmBool enable = true;

		public override void OnEnter()
		{
			base.OnEnter();

			kittyPawp.inputEnabled = enable.Value;

			Finish();
		}
	}
}
