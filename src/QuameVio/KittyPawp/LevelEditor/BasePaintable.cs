/*
 * Base for level editor objects that can be painted onto the board. The EventSystem delivers
 * clicks to OnPointerClick, which routes left and right buttons to overridable handlers that raise
 * LeftClickEvent and RightClickEvent, while the editor drives hover state through the IPaintable
 * methods. Subclasses supply OnClick and OnHoverStay and can use a lazily created preview object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

namespace QuameVio.KittyPawp.LevelEditor
{
	[RequireComponent(typeof(EventTrigger))]
	[SelectionBase]
    public abstract class BasePaintable : MonoBehaviour, IPaintable, IPointerClickHandler
	{
		[SerializeField]
		protected GameObject previewPrefab;

		[SerializeField]
		protected GameObject m_iconPrefab;
		public GameObject iconPrefab {
			get { return m_iconPrefab; }
		}
		[SerializeField]
		protected bool m_clickOnly;
		public bool clickOnly {
			get { return m_clickOnly; }
		}

		public event Action<BasePaintable> LeftClickEvent;
		public event Action<BasePaintable> RightClickEvent;

		GameObject m_preview;
		/// <summary>
		/// Created on first access from previewPrefab and stays null when no prefab is set. Unity's
		/// null check treats a destroyed object as null, so reading this after the preview was
		/// destroyed instantiates a new one.
		/// </summary>
		protected GameObject preview
		{
			get {
				if (m_preview == null && previewPrefab != null) {
					m_preview = Instantiate(previewPrefab);
				}
				return m_preview;
			}
		}

		/// <summary>
		/// Reading preview here creates the instance early and hides it until a subclass shows it.
		/// </summary>
		protected virtual void Awake() {
			if (preview) {
				preview.SetActive(false);
			}
		}

		#region IPointerClickHandler implementation

		protected virtual void OnRightClick(PointerEventData eventData) {
			if (RightClickEvent != null) {
				RightClickEvent(this);
			}
		}

		protected virtual void OnLeftClick(PointerEventData eventData) {
			if (LeftClickEvent != null) {
				LeftClickEvent(this);
			}
		}

		/// <summary>
		/// Middle and other buttons fall through both checks and are ignored.
		/// </summary>
		public virtual void OnPointerClick (PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left) {
				OnLeftClick(eventData);
			} else if (eventData.button == PointerEventData.InputButton.Right) {
				OnRightClick(eventData);
			}
		}

		#endregion

		#region IPaintable implementation
        public bool isHovering { get; protected set; }

        public virtual void OnHoverEnter(LevelEditor levelEditor, GridPosition gridPosition) {
			isHovering = true;
		}

        public virtual void OnHoverExit (LevelEditor levelEditor) {
			isHovering = false;
        }

        public abstract void OnClick(LevelEditor levelEditor, GridPosition gridPosition);

        public abstract void OnHoverStay(LevelEditor levelEditor, GridPosition gridPosition);
        #endregion
    }
}
