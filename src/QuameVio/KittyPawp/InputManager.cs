using System.Collections.Generic;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// Lets only one listener handle each key press.
    /// </summary>
    public class InputManager
    {
        static InputManager s_instance;
        readonly Dictionary<KeyCode, int> m_handledFrame = new Dictionary<KeyCode, int>();

        public static InputManager Instance
        {
            get { return s_instance ?? (s_instance = new InputManager()); }
        }

        /// <summary>
        /// True for the first caller in the frame the key went down, false for the others.
        /// </summary>
        public bool KeyDownCanBeenHandled(KeyCode key)
        {
            int frame;
            if (!Input.GetKeyDown(key) || (m_handledFrame.TryGetValue(key, out frame) && frame == Time.frameCount))
            {
                return false;
            }
            m_handledFrame[key] = Time.frameCount;
            return true;
        }
    }
}
