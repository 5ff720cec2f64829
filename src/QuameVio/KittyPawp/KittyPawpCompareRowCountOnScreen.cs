/*
 * PlayMaker action that estimates how many board rows fit between the top of the screen and the
 * last occupied row, then fires an event that compares that count with rowCount.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpCompareRowCountOnScreen : KittyPawpAction
	{
		public int rowCount;

		public FsmEvent equalEvent;
		public FsmEvent lessThanEvent;
		public FsmEvent greaterThanEvent;

		public override void OnEnter()
		{
			base.OnEnter();

		    // The screen point (0, Screen.height, 0) is the top edge of the screen in world y.
		    float topOfScreenWorld = Camera.main.ScreenToWorldPoint(Vector3.up*Screen.height).y + kittyPawp.board.topOfScreenOffset;
            float bubbleRow0Y = kittyPawp.board.bubbleContainer.position.y + kittyPawp.board.GetPositionOnBoard(0, kittyPawp.board.lastOccupiedRow).y;
            float distanceInScreenWorld = topOfScreenWorld - bubbleRow0Y;
		    // The cast truncates: a distance of 3.9 row heights gives 3, so numRows is 4.
		    int rowsOnScreen = (int) (distanceInScreenWorld / kittyPawp.board.verticalDistanceBetweenBubbles);
            int numRows = rowsOnScreen + 1;

            if (rowCount == numRows)
			{
				Fsm.Event(equalEvent);
			} else if(rowCount < numRows)
			{
				// This branch runs when the screen shows more rows than rowCount.
				Fsm.Event(greaterThanEvent);
			}
			else
			{
				Fsm.Event(lessThanEvent);
			}
		}
	}
}
