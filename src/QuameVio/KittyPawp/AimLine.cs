/*
 * Draws the aim path in one of two modes from the points last given to SetWorldSpacePoints. In
 * normal mode, each Update forwards those points, a colour and a scroll speed to NormalAimLine,
 * which draws scrolling circles. Otherwise the points are drawn as a Vectrosity continuous line
 * whose texture offset scrolls and whose emissive colour follows the current bubble colour. The
 * line width is measured once in Start from a reference box, which is then destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

namespace QuameVio.KittyPawp
{
	public class AimLine : MonoBehaviour
	{
		public BoxCollider boxWidthReference;

		[SerializeField]
		ColorUnityColorPair[] m_colorPairsArray;

		Dictionary<BubbleColorMask, ColorUnityColorPair> m_colorPairsDict;

		/// <summary>
		/// Built once, on first use, from the serialized array; a repeated m_colorMask makes Add
		/// throw.
		/// </summary>
		Dictionary<BubbleColorMask, ColorUnityColorPair> colorPairsDict
		{
			get
			{
				if(m_colorPairsDict == null)
				{
					m_colorPairsDict = new Dictionary<BubbleColorMask, ColorUnityColorPair>();

					foreach(ColorUnityColorPair pair in m_colorPairsArray)
					{
						m_colorPairsDict.Add(pair.m_colorMask, pair);
					}
				}

				return m_colorPairsDict;
			}
		}

		public float lineWidthMultiplier = 2f;

		public Material lazerMaterial;
		public NormalAimLine normalAimLine;

		public bool m_isNormal;
		public bool isNormal
		{
			get{return m_isNormal;}
			set{
				m_isNormal = value;
				// Turning normal mode on empties and redraws the Vectrosity line so the laser
				// disappears; rectLine is only created in Start.
				if(m_isNormal)
				{
					rectLine.points3.Clear();
					rectLine.Draw3D();
					normalAimLine.isOn = true;
				}
				else
				{
					normalAimLine.isOn = false;
				}
			}
		}


		Vector3[] points;
		float lineWidth;


		public float normalAimLineSpeed = 3f;
		public float lazerAimLineSpeed = 8f;

		public float textureOffset;
		private VectorLine rectLine;
		


		BubbleColorMask m_currBubbleColorMask;
		public void SetColorMask(BubbleColorMask targetColor)
		{
			m_currBubbleColorMask = targetColor;
		}

		void Awake()
		{
			VectorLine.SetCanvasCamera (Camera.main);
			VectorLine.SetCamera3D(Camera.main);

			VectorLine.canvas3D.gameObject.layer = 0;
			VectorLine.canvas.gameObject.layer = 0;

			points = new Vector3[]{};
		}

		
		void Start()
		{
			Vector3 p1 = Camera.main.WorldToScreenPoint(boxWidthReference.bounds.min);
			Vector3 p2 = Camera.main.WorldToScreenPoint(boxWidthReference.bounds.max);
			// Width in screen pixels between the box's corners, e.g. min at x=100 and max at x=140
			// gives 40.
			lineWidth = Mathf.Abs(p1.x - p2.x);

			Destroy(boxWidthReference.gameObject);

			// A copy of the material, so the per-frame SetColor on _EmisColor leaves the shared
			// lazerMaterial untouched.
			rectLine = new VectorLine("AimLine", points, new Material(lazerMaterial), lineWidth, LineType.Continuous, Joins.Weld);
			rectLine.textureScale = 1f;

			rectLine.Draw3D();
		}

		void Update()
		{
			if(!Camera.main)
				return;

			float scrollSpeed = (isNormal) ? normalAimLineSpeed : lazerAimLineSpeed;

			if(isNormal)
			{
				normalAimLine.circleSpeed = scrollSpeed;
				// Unlike the laser branch, this lookup is unguarded, so the current mask must have
				// an entry.
				ColorUnityColorPair pair = colorPairsDict[m_currBubbleColorMask];
				normalAimLine.color = pair.m_unityColor;
				normalAimLine.points = this.points;
			}
			else
			{
				// At the default laser speed of 8 and a 0.016 s frame, the offset falls by 0.128.
				textureOffset -= scrollSpeed * Time.deltaTime;
				// Reapplied every frame, so changes to lineWidthMultiplier show at once, e.g. 40 *
				// 2 = 80.
				rectLine.lineWidth = lineWidth * lineWidthMultiplier;
				if(colorPairsDict.ContainsKey(m_currBubbleColorMask))
				{
					ColorUnityColorPair pair = colorPairsDict[m_currBubbleColorMask];
					rectLine.material.SetColor("_EmisColor", pair.m_unityColor);
				}


				rectLine.points3.Clear();
				rectLine.points3.AddRange(this.points);
				rectLine.textureOffset = textureOffset;
				rectLine.Draw3D();
			}
		}


		/// <summary>
		/// Each Vector2 becomes a Vector3 with z = 0, and the stored array is replaced rather than
		/// edited.
		/// </summary>
		public void SetWorldSpacePoints(Vector2[] points)
		{
			List<Vector3> tempPoints = new List<Vector3>();

			foreach(Vector2 point in points)
			{
				tempPoints.Add(point);
			}

			this.points = tempPoints.ToArray();
		}

		public void Clear()
		{
			// In normal mode, an empty array reaches NormalAimLine as fewer than two points, which
			// clears its circles.
			points = new Vector3[]{};
		}
	}

}
