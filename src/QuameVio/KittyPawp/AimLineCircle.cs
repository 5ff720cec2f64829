/*
 * A pooled dot that NormalAimLine places along its path using the stored distance from the start;
 * the spawn and despawn hooks do nothing.
 */
using UnityEngine;

namespace QuameVio.KittyPawp
{
	public class AimLineCircle : MonoBehaviour, IPoolable
	{
		float m_distanceFromOrigin;
		public float distanceFromOrigin
		{
			get
			{
				return m_distanceFromOrigin;
			}
			set
			{
				m_distanceFromOrigin = value;
			}
		}
		public SpriteRenderer spriteRenderer;

		public GameObject prefab { get; set; }
		public void OnSpawn() { }
		public void OnDespawn() { }
		GameObject IPoolable.gameObject {
			get {
				return gameObject;
			}
		}
	}
}
