// Stand-in for the Unity engine's animation, audio, particles, rendering and 2D physics components.
// Nothing is drawn or heard: each keeps the state and timing the game reads back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int fullPathHash;
        public float normalizedTime;
        public float length;
        internal string m_name;

        public bool IsName(string name)
        {
            return m_name == name;
        }
    }

    /// <summary>
    /// SetTrigger(name) enters the state of that name; it plays for its length (0.5 s unless set with
    /// SetStateLength), then the default state plays on.
    /// </summary>
    public class Animator : Behaviour
    {
        public const string defaultState = "Idle";
        const float defaultLength = 0.5f;

        readonly Dictionary<string, float> m_lengths = new Dictionary<string, float>();
        readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();
        string m_state = defaultState;
        float m_stateTime;
        bool m_stateEnded;

        public static int StringToHash(string name)
        {
            int hash = 17;
            foreach (char c in name)
            {
                // The arithmetic wraps on overflow, and the result only needs to agree with other
                // hashes made here, not with the hash values Unity produces.
                hash = hash * 31 + c;
            }
            return hash;
        }

        /// <summary>
        /// The host's side: how long a state plays.
        /// </summary>
        public void SetStateLength(string state, float seconds)
        {
            m_lengths[state] = seconds;
        }

        float StateLength(string state)
        {
            float length;
            return m_lengths.TryGetValue(state, out length) ? length : defaultLength;
        }

        public void SetTrigger(string name)
        {
            Play(name, 0, 0f);
        }

        /// <summary>
        /// This does nothing, because SetTrigger switches state at once and no trigger is left
        /// pending; in Unity it clears a trigger that has been set but not yet used.
        /// </summary>
        public void ResetTrigger(string name)
        {
        }

        public void SetBool(string name, bool value) { m_parameters[name] = value; }
        public void SetInteger(string name, int value) { m_parameters[name] = value; }
        public bool GetBool(string name) { object v; return m_parameters.TryGetValue(name, out v) && (bool)v; }
        public int GetInteger(string name) { object v; return m_parameters.TryGetValue(name, out v) ? (int)v : 0; }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            m_state = stateName;
            m_stateTime = normalizedTime * StateLength(stateName);
            m_stateEnded = false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            float length = StateLength(m_state);
            return new AnimatorStateInfo { fullPathHash = StringToHash(m_state), length = length, normalizedTime = m_stateTime / length, m_name = m_state };
        }

        /// <summary>
        /// A state that ended stays readable (normalizedTime at 1 or more) for one frame, then the
        /// default state takes over.
        /// </summary>
        internal void Advance()
        {
            if (m_stateEnded)
            {
                Play(defaultState, 0, 0f);
            }
            m_stateTime += Time.deltaTime;
            m_stateEnded = m_state != defaultState && m_stateTime >= StateLength(m_state);
        }
    }

    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Plays for its clip's length, or until Stop when looping.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        float m_startTime;
        bool m_playing;

        public bool isPlaying
        {
            get { return m_playing && clip != null && (loop || Time.time - m_startTime < clip.length); }
        }

        public void Play()
        {
            m_playing = true;
            m_startTime = Time.time;
        }

        public void Stop()
        {
            m_playing = false;
        }
    }

    /// <summary>
    /// Plays for its duration.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        float m_startTime;
        bool m_playing;

        public bool isPlaying
        {
            get { return m_playing && Time.time - m_startTime < duration; }
        }

        public void Play()
        {
            m_playing = true;
            m_startTime = Time.time;
        }

        public void Stop()
        {
            m_playing = false;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        /// <summary>
        /// This is kept apart from the named colours, so SetColor("_Color", c) leaves it unchanged.
        /// In Unity, color reads and writes that same property.
        /// </summary>
        public Color color = Color.white;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            m_colors = new Dictionary<string, Color>(source.m_colors);
        }

        public void SetColor(string property, Color color) { m_colors[property] = color; }
        public Color GetColor(string property) { Color c; return m_colors.TryGetValue(property, out c) ? c : Color.black; }
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        /// <summary>
        /// This is a plain field that gives the same Material on every read, whereas Unity gives a
        /// renderer its own copy the first time material is read.
        /// </summary>
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Font : Object
    {
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Font font;
        public int fontSize;
    }

    public class Canvas : Behaviour
    {
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }

    public enum VerticalWrapMode
    {
        Truncate = 0,
        Overflow = 1
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal virtual bool Overlaps(Vector2 point, float radius)
        {
            return false;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool Overlaps(Vector2 point, float otherRadius)
        {
            Vector2 center = (Vector2)transform.position + offset;
            return Vector2.Distance(center, point) <= radius * transform.localScale.x + otherRadius;
        }
    }

    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public Bounds bounds
        {
            get { return new Bounds(transform.position + center, size); }
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Enabled colliders on the layers of layerMask that touch the circle.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = ~0)
        {
            return Object.FindObjectsOfType<Collider2D>()
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Overlaps(point, radius))
                .ToArray();
        }
    }
}
