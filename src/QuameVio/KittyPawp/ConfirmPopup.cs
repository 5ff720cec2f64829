using System;
using UnityEngine;
using UnityEngine.UI;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// A popup that answers yes or no. Both buttons are optional; a subclass may close it its own
    /// way.
    /// </summary>
    public class ConfirmPopup : AnimatorPopup
    {
        [SerializeField] private Button confirmButton;
        [SerializeField] private Button cancelButton;

        Action<bool> m_callback;

        protected virtual void OnEnable()
        {
            if (confirmButton != null)
            {
                confirmButton.onClick.AddListener(OnConfirmClicked);
            }
            if (cancelButton != null)
            {
                cancelButton.onClick.AddListener(OnCancelClicked);
            }
        }

        protected virtual void OnDisable()
        {
            if (confirmButton != null)
            {
                confirmButton.onClick.RemoveListener(OnConfirmClicked);
            }
            if (cancelButton != null)
            {
                cancelButton.onClick.RemoveListener(OnCancelClicked);
            }
        }

        /// <summary>
        /// Opens the popup; the callback gets the answer once, when a button closes it.
        /// </summary>
        public void Open(Action<bool> callback)
        {
            m_callback = callback;
            isOn = true;
        }

        void OnConfirmClicked()
        {
            Close(true);
        }

        void OnCancelClicked()
        {
            Close(false);
        }

        void Close(bool confirmed)
        {
            Action<bool> callback = m_callback;
            m_callback = null;
            isOn = false;
            if (callback != null)
            {
                callback(confirmed);
            }
        }
    }
}
