/*
 * PlayMaker action that waits for the launcher's last shot bubble to report isDone when that
 * bubble is an IDontLandOnBoard, then ends through finishEvent or Finish.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpListenToNonLandingBubbleDoneEvent : KittyPawpAction
	{
		public FsmEvent finishEvent;

		public override void OnEnter()
		{
			base.OnEnter();

			// The as cast yields null when the last shot is not an IDontLandOnBoard.
			IDontLandOnBoard bubble = kittyPawp.bubbleLauncher.lastBubbleShot as IDontLandOnBoard;

	        if (kittyPawp.bubbleLauncher.lastBubbleShot == null)
	        {
	            Debug.LogError("what!");
	        }
	        // Shots that land on the board need no waiting, so the action finishes right away.
	        if (bubble == null)
			{
				Finish();
			}
		}

		public override void OnExit()
		{
			base.OnExit();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			IDontLandOnBoard bubble = kittyPawp.bubbleLauncher.lastBubbleShot as IDontLandOnBoard;

			if(bubble.isDone)
			{
				Fin();
			}
		}

		/// <summary>
		/// Sends finishEvent if one is set, and otherwise just finishes the action.
		/// </summary>
		private void Fin()
		{
			if(finishEvent != null)
			{
				Fsm.Event(finishEvent);
				return;
			}

			Finish();
		}
	}
}
