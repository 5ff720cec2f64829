/*
 * Draws an aim path as pooled circles that slide along a polyline. Assigning points rebuilds a
 * cache of segments holding their cumulative start distances, plus the total length. Each
 * LateUpdate first adds circles at both ends and removes those past the end, keeping them spaced
 * by distanceBetweenCircles. It then advances every circle by circleSpeed and maps its distance to
 * a position with GetPoint. All circles share one material copy, so setting color tints them
 * together.
 */
using UnityEngine;
using System.Collections.Generic;

namespace QuameVio.KittyPawp
{
	/// <summary>
	/// Cached segment. For points (0,0), (3,0), (3,4) there are two: length 3 starting at 0, and
	/// length 4 starting at 3, for a total of 7.
	/// </summary>
	class LineSegment
	{
		public float startDistance;
		public float length;
		public Vector2 startPoint;
		public Vector2 endPoint;
		public Vector2 normalizedDirection;
	}
	public class NormalAimLine : MonoBehaviour
	{
		public GameObject circlePrefab;

		public float distanceBetweenCircles = 0.5f;

		public float circleSpeed = 1f;

		public Material circleMaterial;
		Material m_circleMaterialInstance;
		/// <summary>
		/// Made lazily from circleMaterial and given to every circle by GetCircle, so colour
		/// changes never touch the asset.
		/// </summary>
		Material circleMaterialInstance
		{
			get
			{
				if(m_circleMaterialInstance == null)
				{
					m_circleMaterialInstance = new Material(circleMaterial);
				}
				return m_circleMaterialInstance;
			}
		}
		public Color color
		{
			get{ return circleMaterialInstance.color; }
			set{ circleMaterialInstance.color = value; }
		}

		bool m_isOn = true;
		public bool isOn
		{
			get{ return m_isOn; }
			// Acts only on a real change. Switching off drops the points and pools the circles
			// right away, because LateUpdate skips while off.
			set{
				
				bool oldValue = m_isOn;
				m_isOn = value;
				if(oldValue != m_isOn)
				{
					if(!m_isOn)
					{
						points = null;

						AddRemoveCircles();
					}

				}
			}
		}

		[SerializeField]
		float m_length;
		public float length
		{
			get{ return m_length;}
			private set{m_length = value;}
		}

		[SerializeField]
		Vector3[] m_points;
		public Vector3[] points
		{
			get{ return m_points; }
			set
			{
				// Fewer than two points means no line; the cache is rebuilt only if there was a
				// line before.
				if(value == null || value.Length < 2)
				{
					if(m_points != null)
					{
						m_points = null;
						UpdateCaches();
					}

					return;
				}

				if(m_points != null && m_points.Length == value.Length)
				{
					// With the same count, only the first point's x and the second point's y are
					// compared. For example, (1,5) changing to (1,6) as the second point triggers
					// a rebuild.
					if(Mathf.Abs(m_points[0].x - value[0].x) > float.Epsilon || Mathf.Abs(m_points[1].y - value[1].y) > float.Epsilon)
					{
						m_points = value;
						UpdateCaches();
					}
				}
				else
				{
					m_points = value;
					UpdateCaches();
				}
			}
		}

		/// <summary>
		/// Caches of every points
		/// </summary>
		[SerializeField]
		List<LineSegment> m_lineSegments;
		List<LineSegment> lineSegments
		{
			get
			{
				if(m_lineSegments == null)
					m_lineSegments = new List<LineSegment>();
				return m_lineSegments;
			}
		}
		
		[SerializeField]
		List<AimLineCircle> m_aimLineCircles;
		List<AimLineCircle> aimLineCircles
		{
			get{
				if(m_aimLineCircles == null)
					m_aimLineCircles = new List<AimLineCircle>();
				return m_aimLineCircles;
			}
		}

		AimLineCircle firstCircle
		{
			get{
				if(aimLineCircles.Count <= 0)
					return null;
				else
					return aimLineCircles[0];
			}
		}

		AimLineCircle lastCircle
		{
			get{
				if(aimLineCircles.Count <= 0)
					return null;
				else
					return aimLineCircles[aimLineCircles.Count - 1];
			}
		}
		
		/// <summary>
		/// Points are read as Vector2, so z is ignored. The total length ends up equal to the last
		/// segment's start plus its length.
		/// </summary>
		void UpdateCaches()
		{
			if(points != null)
			{
				lineSegments.Clear();
				float segmentStartDis = 0f;
				for(int i = 0; i  < points.Length-1; ++ i)
				{
					LineSegment lineSegment = new LineSegment();
					lineSegment.startPoint = points[i];
					lineSegment.endPoint = points[i+1];
					lineSegment.normalizedDirection = (lineSegment.endPoint-lineSegment.startPoint).normalized;
					lineSegment.length = Vector2.Distance(lineSegment.startPoint, lineSegment.endPoint);
					lineSegment.startDistance = segmentStartDis;

					lineSegments.Add(lineSegment);
					segmentStartDis += lineSegment.length;
				}
			}
			else
			{
				lineSegments.Clear();
			}

			float newLength = 0f;
			for(int i = 0; i < lineSegments.Count; ++ i)
			{
				newLength += lineSegments[i].length;
			}
			length = newLength;
		}

		/// <summary>
		/// On the 7-long example path, distance 5 falls in segment 1, giving (3,0) + (0,1) * 2 =
		/// (3,2). Distance 8 uses the last segment and extrapolates to (3,5). A negative distance
		/// logs an error and extends backwards from the first point.
		/// </summary>
		Vector2 GetPoint(float distanceFromOrigin)
		{

			if(points == null || points.Length == 1)
			{
				Debug.LogError("points empty");
			}
			if(distanceFromOrigin < 0f)
			{
				Debug.LogError("(distanceFromOrigin < 0f)");
			}

			if(distanceFromOrigin >= 0f)
			{
				int segmentIndex = -1;
				if(distanceFromOrigin > length)
				{
					segmentIndex = lineSegments.Count-1;
				}
				else 
				{	
					for(int i = 0; i < lineSegments.Count; ++ i)
					{
						// Both ends are inclusive, so a distance on a shared corner resolves to
						// the earlier segment.
						if(lineSegments[i].startDistance <= distanceFromOrigin
							&& lineSegments[i].startDistance+lineSegments[i].length >= distanceFromOrigin)
						{
							segmentIndex = i;
							break;
						}
					}
				}

				return lineSegments[segmentIndex].startPoint + lineSegments[segmentIndex].normalizedDirection * (distanceFromOrigin - lineSegments[segmentIndex].startDistance);
			}
			else	//distanceFromOrigin < 0f
			{
				return lineSegments[0].startPoint - lineSegments[0].normalizedDirection * Mathf.Abs(distanceFromOrigin - lineSegments[0].startDistance);
			}
		}

		void LateUpdate() 
		{
			if(!isOn)
			{
				return;
			}

			// Circles are added or removed before moving, so new ones also advance this frame.
			AddRemoveCircles();

			MoveCircles();
		}

		void MoveCircles()
		{
			foreach(AimLineCircle circle in aimLineCircles)
			{
				// At speed 3 and a 0.02 s frame, a circle advances 0.06 units.
				circle.distanceFromOrigin = circle.distanceFromOrigin + circleSpeed * Time.deltaTime;
				Vector2 tempPoint = GetPoint(circle.distanceFromOrigin);
				circle.transform.position = tempPoint;
			}


		}

		void AddRemoveCircles()
		{
			if(points == null || points.Length == 0)
			{
				//Clear all
				foreach(AimLineCircle circle in aimLineCircles)
				{
					PoolManager.PoolObject(circle);
				}

				aimLineCircles.Clear();

				return;
			}

			if(aimLineCircles.Count == 0)
			{
				// Length 7 with spacing 0.5 gives 15 circles, at 0, 0.5, ... 7.
				int segment = (int)(length / distanceBetweenCircles) + 1;

				for(int i = 0; i < segment; ++ i)
				{
					AimLineCircle aimLineCircle = GetCircle();
					aimLineCircle.distanceFromOrigin = distanceBetweenCircles * i;
					aimLineCircles.Add(aimLineCircle);
					Vector2 tempPoint = GetPoint(aimLineCircle.distanceFromOrigin);
					aimLineCircle.transform.position = tempPoint;
				}
				
				return;
			}



			//Add End
			if(lastCircle.distanceFromOrigin + distanceBetweenCircles <= length)
			{
				float startAddDistance = lastCircle.distanceFromOrigin;
				int count = ((int)((length - lastCircle.distanceFromOrigin) / distanceBetweenCircles)) + 1;
				for(int i = 0; i < count; ++ i)
				{
					AimLineCircle aimLineCircle = GetCircle();
					aimLineCircle.distanceFromOrigin = startAddDistance + distanceBetweenCircles * (i + 1);
					aimLineCircles.Add(aimLineCircle);
					Vector2 tempPoint = GetPoint(aimLineCircle.distanceFromOrigin);
					aimLineCircle.transform.position = tempPoint;
				}
			}

			//Remove end
			for(int i = aimLineCircles.Count-1; i >= 0; -- i)
			{
				AimLineCircle aimLineCircle = aimLineCircles[i];
				if(aimLineCircle.distanceFromOrigin > length)
				{
					aimLineCircles.RemoveAt(i);
					PoolManager.PoolObject(aimLineCircle);
				}
				else
				{
					break;
				}
			}

			//Add start
			while(firstCircle.distanceFromOrigin - distanceBetweenCircles >= 0)
			{
				AimLineCircle aimLineCircle = GetCircle();
				aimLineCircle.distanceFromOrigin = firstCircle.distanceFromOrigin - distanceBetweenCircles;
				aimLineCircles.Insert(0, aimLineCircle);
				Vector2 tempPoint = GetPoint(aimLineCircle.distanceFromOrigin);
				aimLineCircle.transform.position = tempPoint;

				
			}
		}

		AimLineCircle GetCircle()
		{

			// A pooled circle is re-randomised on every reuse, with a scale of 0.45–0.65 and any z
			// rotation.
			GameObject circleRaw = PoolManager.GetInstance(circlePrefab);
			AimLineCircle circle = circleRaw.GetComponent<AimLineCircle>();
			circle.spriteRenderer.material = circleMaterialInstance;
			circle.transform.localScale = Vector3.one * Random.Range(0.45f, 0.65f);
			circle.transform.localRotation = Quaternion.Euler(0f,0f,Random.Range(0f, 360f));
			return circle;
		}
	}
}
