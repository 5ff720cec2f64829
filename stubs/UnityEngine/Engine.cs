// Stand-in for the Unity engine's services: Time, Input, Screen, Camera, Debug, PlayerPrefs, Resources,
// Application and the inspector attributes. Input and Screen are set by the host (the program or a test).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static int frameCount;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        Return = 13
    }

    /// <summary>
    /// Mouse and keys as the host sets them before a frame; the down/up flags last one frame.
    /// </summary>
    public static class Input
    {
        static readonly bool[] s_held = new bool[3];
        static readonly bool[] s_down = new bool[3];
        static readonly bool[] s_up = new bool[3];
        static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition;

        public static bool GetMouseButton(int button) { return s_held[button]; }
        public static bool GetMouseButtonDown(int button) { return s_down[button]; }
        public static bool GetMouseButtonUp(int button) { return s_up[button]; }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }

        public static void SetMouseButton(int button, bool held)
        {
            if (held != s_held[button])
            {
                (held ? s_down : s_up)[button] = true;
            }
            s_held[button] = held;
        }

        public static void PressKey(KeyCode key)
        {
            s_keysDown.Add(key);
        }

        internal static void EndFrame()
        {
            Array.Clear(s_down, 0, 3);
            Array.Clear(s_up, 0, 3);
            s_keysDown.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            Array.Clear(s_held, 0, 3);
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width = 640;
        public static int height = 1136;
    }

    /// <summary>
    /// An orthographic camera: the screen spans 2 × orthographicSize world units vertically around
    /// the camera's position.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            // Enabled state is not checked here, so a disabled camera tagged MainCamera can be
            // returned; Unity's Camera.main gives only an enabled camera with that tag.
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); }
        }

        float unitsPerPixel
        {
            get { return 2f * orthographicSize / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 center = transform.position;
            return new Vector3(center.x + (screen.x - Screen.width * 0.5f) * unitsPerPixel, center.y + (screen.y - Screen.height * 0.5f) * unitsPerPixel, center.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 center = transform.position;
            return new Vector3((world.x - center.x) / unitsPerPixel + Screen.width * 0.5f, (world.y - center.y) / unitsPerPixel + Screen.height * 0.5f, world.z - center.z);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Where the log goes; the host may silence it.
        /// </summary>
        public static TextWriter output = Console.Error;

        public static void Log(object message) { output.WriteLine(message); }
        public static void LogWarning(object message) { output.WriteLine("Warning: " + message); }
        public static void LogError(object message) { output.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { output.WriteLine("Exception: " + exception); }
    }

    /// <summary>
    /// Kept in memory; Save writes them to a file under Application.persistentDataPath, read back on
    /// first use.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;

        static string filePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, object> values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = File.Exists(filePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(filePath))
                        : new Dictionary<string, object>();
                }
                return s_values;
            }
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void SetInt(string key, int value) { values[key] = (long)value; }
        public static void SetFloat(string key, float value) { values[key] = (double)value; }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return values.TryGetValue(key, out value) && value is long ? (int)(long)value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object value;
            return values.TryGetValue(key, out value) && value is double ? (float)(double)value : defaultValue;
        }

        /// <summary>
        /// Only this call writes the values to disk here, while Unity also writes PlayerPrefs to
        /// disk when the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(filePath, JsonConvert.SerializeObject(values));
        }

        /// <summary>
        /// Forgets what is in memory, so the next use reads the file again (the host's side).
        /// </summary>
        public static void Reload()
        {
            s_values = null;
        }
    }

    public class TextAsset : Object
    {
        readonly string m_text;

        public TextAsset(string text)
        {
            m_text = text;
        }

        public string text
        {
            get { return m_text; }
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Finds path (without extension) under any folder named Resources below Application.dataPath.
        /// Only text assets are files here; other assets are not found.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            if (type != typeof(TextAsset) && type != typeof(Object))
            {
                return null;
            }
            foreach (string folder in Directory.GetDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories))
            {
                string directory = Path.Combine(folder, Path.GetDirectoryName(path));
                if (!Directory.Exists(directory))
                {
                    continue;
                }
                string file = Directory.GetFiles(directory, Path.GetFileName(path) + ".*").FirstOrDefault();
                if (file != null)
                {
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }
    }

    public static class Application
    {
        public static string loadedLevelName;

        /// <summary>
        /// The program's folder.
        /// </summary>
        public static string dataPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); }
        }

        /// <summary>
        /// A folder beside the program here, rather than the per-user, per-platform location that
        /// Unity reports.
        /// </summary>
        public static string persistentDataPath = Path.Combine(dataPath, "PersistentData");

        /// <summary>
        /// At the end of the frame the scene that the host registered under that name replaces this one.
        /// </summary>
        public static void LoadLevel(string name)
        {
            PlayerLoop.LoadLevel(name);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class PropertyAttribute : Attribute
    {
    }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so adding a component with this attribute adds nothing else here;
        /// in Unity it also adds the required component to the object.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SelectionBaseAttribute : Attribute
    {
    }
}
