/*
 * PlayMaker action that counts the rows the board occupies and fires the equal, greater-than or
 * less-than event against the configured rowCount.
 */
using HutongGames.PlayMaker;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpCompareRowCount : KittyPawpAction
	{
		public int rowCount;

		public FsmEvent equalEvent;
		public FsmEvent lessThanEvent;
		public FsmEvent greaterThanEvent;

		public override void OnEnter()
		{
			base.OnEnter();

			// The range is inclusive: firstOccupiedRow 2 and lastOccupiedRow 7 give 6 rows.
			int ourRows = kittyPawp.board.lastOccupiedRow - kittyPawp.board.firstOccupiedRow + 1;

			if(ourRows == rowCount)
			{
				Fsm.Event(equalEvent);
			} else if(ourRows > rowCount)
			{
				Fsm.Event(greaterThanEvent);
			}
			else
			{
				Fsm.Event(lessThanEvent);
			}
		}
	}
}
