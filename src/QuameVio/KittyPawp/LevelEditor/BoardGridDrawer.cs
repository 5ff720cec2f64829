/*
 * Draws a marker circle at every valid board cell, alternating two prefabs by row. It keeps the
 * drawing in step with the board by redrawing when the board size changes and by following the
 * bubble container each frame. Init must run first, because it subscribes to the board and creates
 * the list that Redraw and Clear use.
 */
using UnityEngine;
using System.Collections.Generic;

namespace QuameVio.KittyPawp.LevelEditor
{
	public class BoardGridDrawer : MonoBehaviour
	{
		public Board board;

		public GameObject circle1Prefab;
		public GameObject circle2Prefab;

		List<GameObject> circles;

		bool m_isVisible;
		public bool isVisible
		{
			get { return m_isVisible; }
			// Redraw or Clear runs only on a real change, and either one needs the circles list
			// that Init creates.
			set {
				var temp = m_isVisible;
				m_isVisible = value;
				if (temp != m_isVisible) {
					if (m_isVisible) {
						Redraw ();
					} else {
						Clear();
					}
				}
			}
		}

		void OnDestroy () {
			if (board) {
				board.BoardSizeChanged -= OnBoardSizeChanged;
			}
		}

		public void Init() {
			board.BoardSizeChanged += OnBoardSizeChanged;

			circles = new List<GameObject>();

			isVisible = true;
			Redraw();
		}

		/// <summary>
		/// LateUpdate runs after every Update, so container moves made this frame are picked up
		/// before rendering.
		/// </summary>
		void LateUpdate() {
			// Set the parent position
			transform.position = 
				board.bubbleContainer.transform.position;
		}

		public void Redraw() {
			if (!isVisible) {
				return;
			}

			Clear();

			for (int col = 0; col < board.colCount; col++) {
				for (int row = 0; row < board.rowCount; row++) {
					if (!board.IsValidGridPosition(col, row))
						continue;

					GameObject circle;
					// Even rows (0, 2, ...) use circle1Prefab and odd rows use circle2Prefab; row
					// 3, for example, gets circle2Prefab.
					if (row % 2 == 0) {
						circle = Instantiate(circle1Prefab);
					} else {
						circle = Instantiate(circle2Prefab);
					}

					Vector2 pos = board.GetPositionOnBoard(col, row);
					circle.transform.parent = transform;
					// The drawer follows the container (LateUpdate), so cell positions are local
					// to it.
					circle.transform.localPosition = pos;
					circles.Add(circle);
				}
			}
		}

		public void Clear() {
			foreach (GameObject circle in circles) {
				// Destroy takes effect at the end of the frame, but the list is emptied at once,
				// so the next Redraw starts from an empty list.
				Destroy(circle);
			}
			circles.Clear();
		}

		#region Event handlers
		void OnBoardSizeChanged (int col, int row) {
			Redraw();
        }
        #endregion
    }
}
