/*
 * PlayMaker action that moves the bubble container down by speed world units per second on each
 * update; it never finishes on its own.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace QuameVio.KittyPawp
{
	[ActionCategory("Kitty Pawp")]
	public class KittyPawpScrollDown : KittyPawpAction
	{
		public float speed = 0.5f;

		public override void OnUpdate()
		{
			base.OnUpdate();

			Vector3 moveAmount = -Vector2.up * speed * Time.deltaTime;

			kittyPawp.board.bubbleContainer.position += moveAmount;
		}
	}
}
