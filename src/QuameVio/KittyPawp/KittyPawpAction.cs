/*
 * Base PlayMaker action that looks up the owner's KittyPawp component in Awake so that subclasses
 * can use it.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	public class KittyPawpAction : FsmStateAction
    {
	    protected KittyPawp kittyPawp;

        public override void Awake()
        {
            base.Awake();

	        kittyPawp = Owner.GetComponent<KittyPawp>();
        }
    }
}
