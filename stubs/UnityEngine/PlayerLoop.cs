// Stand-in for the Unity engine's main loop, Instantiate's copying and coroutines. PlayerLoop is the
// host's side (not a Unity name): the program or a test runs frames, quits and clears the world with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        static readonly List<Object> s_toDestroy = new List<Object>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static string s_levelToLoad;

        internal static void Register(GameObject go)
        {
            s_gameObjects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            s_gameObjects.Remove(go);
        }

        internal static GameObject[] AllGameObjects()
        {
            return s_gameObjects.Where(go => !go.m_destroyed).ToArray();
        }

        internal static void ScheduleDestroy(Object obj)
        {
            s_toDestroy.Add(obj);
        }

        static IEnumerable<Component> LiveComponents()
        {
            foreach (GameObject go in AllGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.m_components.ToArray())
                {
                    if (!component.m_destroyed && Lifecycle.IsEnabled(component) && Lifecycle.IsAwake(component))
                    {
                        yield return component;
                    }
                }
            }
        }

        /// <summary>
        /// One frame: Start where it has not run, Update, coroutines, animators and timed players,
        /// LateUpdate, then the destroys and a scene load asked for during the frame.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;

            foreach (Component component in LiveComponents().ToArray())
            {
                if (!component.m_destroyed && Lifecycle.s_started.Add(component))
                {
                    Lifecycle.Send(component, "Start");
                }
            }
            foreach (Component component in LiveComponents().ToArray())
            {
                if (!component.m_destroyed && component.gameObject.activeInHierarchy && Lifecycle.IsEnabled(component))
                {
                    Lifecycle.Send(component, "Update");
                    Animator animator = component as Animator;
                    if (animator != null)
                    {
                        animator.Advance();
                    }
                }
            }
            foreach (GameObject go in AllGameObjects())
            {
                foreach (MonoBehaviour mono in go.m_components.OfType<MonoBehaviour>().ToArray())
                {
                    foreach (Coroutine coroutine in mono.m_coroutines.ToArray())
                    {
                        coroutine.Resume();
                    }
                }
            }
            foreach (Component component in LiveComponents().ToArray())
            {
                if (!component.m_destroyed && component.gameObject.activeInHierarchy && Lifecycle.IsEnabled(component))
                {
                    Lifecycle.Send(component, "LateUpdate");
                }
            }
            EndOfFrame();
            Input.EndFrame();
        }

        static void EndOfFrame()
        {
            while (s_toDestroy.Count > 0)
            {
                Object[] toDestroy = s_toDestroy.ToArray();
                s_toDestroy.Clear();
                foreach (Object obj in toDestroy)
                {
                    Lifecycle.DestroyNow(obj);
                }
            }
            if (s_levelToLoad != null)
            {
                string level = s_levelToLoad;
                s_levelToLoad = null;
                LoadLevelNow(level);
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            s_scenes[name] = build;
        }

        internal static void LoadLevel(string name)
        {
            s_levelToLoad = name;
        }

        /// <summary>
        /// Destroys what is not kept with DontDestroyOnLoad and builds the named scene.
        /// </summary>
        public static void LoadLevelNow(string name)
        {
            foreach (GameObject go in AllGameObjects())
            {
                if (go.transform.parent == null && !go.m_dontDestroyOnLoad)
                {
                    Lifecycle.DestroyNow(go);
                }
            }
            Application.loadedLevelName = name;
            // Unity also sends OnLevelWasLoaded to the objects after a level load; this stub only
            // runs the registered builder. A name that was never registered throws
            // KeyNotFoundException from the dictionary.
            s_scenes[name]();
        }

        /// <summary>
        /// Sends OnApplicationQuit, then writes PlayerPrefs, as Unity does on quit.
        /// </summary>
        public static void Quit()
        {
            foreach (Component component in LiveComponents().ToArray())
            {
                Lifecycle.Send(component, "OnApplicationQuit");
            }
            // On quit Unity also disables and destroys every object, sending OnDisable and
            // OnDestroy. This stub sends only OnApplicationQuit and saves PlayerPrefs, and leaves
            // the world as it is.
            PlayerPrefs.Save();
        }

        public static void Pause(bool paused)
        {
            foreach (Component component in LiveComponents().ToArray())
            {
                Lifecycle.Send(component, "OnApplicationPause", paused);
            }
        }

        /// <summary>
        /// Empties the world without calling any message, and resets the clock and input (for tests).
        /// </summary>
        public static void Clear()
        {
            foreach (GameObject go in s_gameObjects)
            {
                go.m_destroyed = true;
                foreach (Component component in go.m_components)
                {
                    component.m_destroyed = true;
                }
            }
            s_gameObjects.Clear();
            s_toDestroy.Clear();
            s_levelToLoad = null;
            Lifecycle.Reset();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
            Input.Reset();
        }
    }

    public sealed class Coroutine
    {
        readonly MonoBehaviour m_owner;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal readonly IEnumerator m_root;
        object m_waitFor;
        float m_resumeTime;
        bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_root = routine;
            m_stack.Push(routine);
        }

        public bool isDone
        {
            get { return m_done; }
        }

        internal void Stop()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
        }

        internal void Resume()
        {
            if (m_done)
            {
                return;
            }
            if (m_waitFor is WaitForSeconds && Time.time < m_resumeTime)
            {
                return;
            }
            if (m_waitFor is Coroutine && !((Coroutine)m_waitFor).m_done)
            {
                return;
            }
            Step();
        }

        /// <summary>
        /// Runs the routine to its next yield; a yielded IEnumerator runs nested, at once.
        /// </summary>
        internal void Step()
        {
            m_waitFor = null;
            while (!m_done && m_stack.Count > 0)
            {
                IEnumerator current = m_stack.Peek();
                bool more;
                try
                {
                    more = current.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_done)
                {
                    return;
                }
                if (!more)
                {
                    m_stack.Pop();
                    continue;
                }
                object yielded = current.Current;
                if (yielded is IEnumerator)
                {
                    m_stack.Push((IEnumerator)yielded);
                    continue;
                }
                if (yielded is WaitForSeconds)
                {
                    m_resumeTime = Time.time + ((WaitForSeconds)yielded).m_seconds;
                }
                m_waitFor = yielded;
                return;
            }
            Stop();
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    /// <summary>
    /// Instantiate: copies a GameObject tree; each component is made new and gets the original's
    /// serialized fields, with references into the copied tree pointing to the copies.
    /// </summary>
    internal static class ObjectCopier
    {
        internal static Object Copy(Object original)
        {
            GameObject sourceRoot = original is Component ? ((Component)original).gameObject : original as GameObject;
            if (sourceRoot == null)
            {
                // Unity's Instantiate clones any Object, such as a ScriptableObject or a material.
                // Here anything that is neither a GameObject nor a Component comes back as the
                // very same instance, not a copy.
                return original;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceComparer.Instance);
            GameObject copyRoot = CopyTree(sourceRoot, null, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            // The root copy is always activated here. Unity keeps the original's active state, so
            // an inactive original gives an inactive clone in Unity but an active one in this
            // stub.
            copyRoot.SetActive(true);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            // Unity names the clone after the original with "(Clone)" appended. This stub keeps
            // the original name unchanged, so a lookup by that name may return the copy.
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.m_activeSelf = parent != null && source.m_activeSelf;
            map[source] = copy;
            if (source.transform is RectTransform)
            {
                copy.AddComponent<RectTransform>().rect = ((RectTransform)source.transform).rect;
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.localRotation = source.transform.localRotation;
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            map[source.transform] = copy.transform;
            foreach (Component component in source.m_components)
            {
                if (component is Transform || component.m_destroyed)
                {
                    continue;
                }
                Component made = (Component)Activator.CreateInstance(component.GetType(), true);
                made.m_gameObject = copy;
                copy.m_components.Add(made);
                map[component] = made;
            }
            foreach (Transform child in source.transform.m_children.ToArray())
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsNotSerialized || typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        continue;
                    }
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField), true))
                    {
                        yield return field;
                    }
                }
            }
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
            {
                object value;
                if (TryCopyValue(field.GetValue(source), field.FieldType, map, depth, out value))
                {
                    field.SetValue(target, value);
                }
            }
        }

        static bool TryCopyValue(object value, Type declared, Dictionary<object, object> map, int depth, out object copy)
        {
            copy = null;
            if (value == null)
            {
                // A null reference field stays null in the copy. Unity's serializer does not keep
                // null for serializable classes, arrays or lists, and gives such a field a new
                // empty value instead.
                return typeof(Object).IsAssignableFrom(declared) || !declared.IsValueType;
            }
            Type type = value.GetType();
            if (value is Object)
            {
                object mapped;
                copy = map.TryGetValue(value, out mapped) ? mapped : value;
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
            {
                copy = value;
                return true;
            }
            if (depth > 10)
            {
                return false;
            }
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    object element;
                    if (TryCopyValue(source.GetValue(i), type.GetElementType(), map, depth + 1, out element))
                    {
                        array.SetValue(element, i);
                    }
                }
                copy = array;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList source = (IList)value;
                IList list = (IList)Activator.CreateInstance(type);
                Type elementType = type.GetGenericArguments()[0];
                foreach (object item in source)
                {
                    object element;
                    TryCopyValue(item, elementType, map, depth + 1, out element);
                    list.Add(element);
                }
                copy = list;
                return true;
            }
            // Values are copied by their runtime type, so a subclass instance stays a subclass in
            // the copy. Unity serializes a plain serializable class by the field's declared type,
            // which drops the subclass's own fields.
            if (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false))
            {
                if (type.IsGenericType || typeof(IDictionary).IsAssignableFrom(type) || type.IsAbstract)
                {
                    return false;
                }
                copy = type.IsValueType ? Activator.CreateInstance(type) : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
                if (!type.IsValueType)
                {
                    ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    if (constructor != null)
                    {
                        constructor.Invoke(copy, null);
                    }
                }
                CopyFields(value, copy, map, depth + 1);
                return true;
            }
            return false;
        }

        sealed class ReferenceComparer : IEqualityComparer<object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object a, object b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(object o)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
            }
        }
    }
}
