// Stand-in for Unity's UI and event-system modules (UnityEngine.UI, UnityEngine.EventSystems): the
// components keep their values; a button's listeners run when the host clicks it (onClick.Invoke).
using System;
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
        public Font font;
        public int fontSize = 14;
        public VerticalWrapMode verticalOverflow;

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            Action m_listeners;

            public void AddListener(Action listener) { m_listeners += listener; }
            public void RemoveListener(Action listener) { m_listeners -= listener; }

            public void Invoke()
            {
                if (m_listeners != null)
                {
                    m_listeners();
                }
            }
        }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class RawImage : MonoBehaviour
    {
        public Texture2D texture;
    }

    public static class LayoutUtility
    {
        /// <summary>
        /// The width a Text on that object wants: half its font size per character.
        /// </summary>
        public static float GetPreferredWidth(RectTransform rect)
        {
            Text text = rect.GetComponent<Text>();
            return text == null ? 0f : text.text.Split('\n').Max(line => line.Length) * text.fontSize * 0.5f;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public InputButton button;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class EventTrigger : MonoBehaviour
    {
    }
}
