// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): an in-memory object tree with message methods, Instantiate copies and
// coroutines, driven frame by frame by PlayerLoop. Not the engine: nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_name = string.Empty;
        internal bool m_destroyed;
        internal bool m_destroyScheduled;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.m_destroyed;
            bool bNull = (object)b == null || b.m_destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static Object Instantiate(Object original)
        {
            return ObjectCopier.Copy(original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original);
            Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
            t.position = position;
            t.localRotation = rotation;
            return copy;
        }

        /// <summary>
        /// The object goes at the end of the frame: OnDisable and OnDestroy run then, and from then on it
        /// compares equal to null.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if ((object)obj == null || obj.m_destroyed)
            {
                return;
            }
            obj.m_destroyScheduled = true;
            PlayerLoop.ScheduleDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
            if (go != null)
            {
                // Unity's DontDestroyOnLoad acts only on a root GameObject or a component on one,
                // and warns otherwise. This stub instead marks the root of whatever hierarchy the
                // object sits in, so calling it on a child keeps that child's whole tree alive
                // across loads.
                go.transform.root.gameObject.m_dontDestroyOnLoad = true;
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in PlayerLoop.AllGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T)
                {
                    found.Add(go as T);
                }
                foreach (Component c in go.m_components)
                {
                    if (c is T && !c.m_destroyed)
                    {
                        found.Add(c as T);
                    }
                }
            }
            return found.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_dontDestroyOnLoad;
        Transform m_transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            PlayerLoop.Register(this);
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_activeSelf && !m_destroyed && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == m_activeSelf)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            Lifecycle.HierarchyActiveChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (!(m_transform is RectTransform) && type == typeof(RectTransform))
                {
                    RectTransform rect = new RectTransform();
                    m_transform.MoveTo(rect);
                    m_components[m_components.IndexOf(m_transform)] = rect;
                    m_transform = rect;
                }
                return m_transform;
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.m_gameObject = this;
            m_components.Add(component);
            if (activeInHierarchy)
            {
                Lifecycle.Wake(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T && !c.m_destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return m_components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_destroyed);
        }

        public T[] GetComponents<T>()
        {
            return m_components.Where(c => c is T && !c.m_destroyed).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                CollectInChildren(child.gameObject, includeInactive, found);
            }
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return PlayerLoop.AllGameObjects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }

        public static GameObject Find(string name)
        {
            // Unity's GameObject.Find also accepts a slash-separated path through the hierarchy.
            // This stub only compares each object's own name, so a path such as a parent name, a
            // slash and a child name matches nothing.
            return PlayerLoop.AllGameObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public override string name
        {
            get { return m_gameObject.name; }
            set { m_gameObject.name = value; }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                if (m_gameObject != null && m_gameObject.activeInHierarchy && Lifecycle.IsAwake(this))
                {
                    Lifecycle.Send(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && m_gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        /// <summary>
        /// The first step runs at once; the rest run frame by frame from PlayerLoop.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Unity refuses to start a coroutine on a behaviour whose GameObject is inactive and
            // logs an error. This stub has no such check: it adds the coroutine and runs its first
            // step regardless.
            Coroutine coroutine = new Coroutine(this, routine);
            m_coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null)
            {
                coroutine.Stop();
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine coroutine in m_coroutines.ToArray())
            {
                if (coroutine.m_root == routine)
                {
                    coroutine.Stop();
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in m_coroutines.ToArray())
            {
                coroutine.Stop();
            }
        }

        public void Invoke(string methodName, float time)
        {
            // The delay runs as a coroutine here, so StopAllCoroutines cancels a pending Invoke.
            // In Unity, StopAllCoroutines leaves Invoke calls pending, and only CancelInvoke
            // removes them.
            StartCoroutine(InvokeLater(methodName, time));
        }

        IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Lifecycle.Send(this, methodName);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> m_children = new List<Transform>();
        Transform m_parent;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = newParent;
            if (newParent != null)
            {
                newParent.m_children.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            Lifecycle.HierarchyActiveChanged(gameObject, wasActive);
        }

        /// <summary>
        /// World position: the parent chain's positions plus this local position (no rotation or scale).
        /// </summary>
        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
            set { localPosition = m_parent == null ? value : value - m_parent.position; }
        }

        public Quaternion rotation
        {
            // Here the world rotation is just the local rotation, and the parent chain is ignored.
            // Unity composes each parent's rotation into the world rotation.
            get { return localRotation; }
            set { localRotation = value; }
        }

        public Transform root
        {
            get { return m_parent == null ? this : m_parent.root; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        public Transform Find(string childName)
        {
            // Unity's Transform.Find accepts a slash-separated path to a deeper descendant. This
            // stub only matches direct children by exact name.
            return m_children.FirstOrDefault(c => c.name == childName);
        }

        public IEnumerator GetEnumerator()
        {
            return m_children.ToList().GetEnumerator();
        }

        internal void MoveTo(Transform other)
        {
            other.m_gameObject = m_gameObject;
            other.localPosition = localPosition;
            other.localScale = localScale;
            other.localRotation = localRotation;
            other.m_parent = m_parent;
            if (m_parent != null)
            {
                m_parent.m_children[m_parent.m_children.IndexOf(this)] = other;
            }
            foreach (Transform child in m_children)
            {
                child.m_parent = other;
                other.m_children.Add(child);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Rect rect = new Rect(0f, 0f, 100f, 100f);
    }

    /// <summary>
    /// Calls the message methods of components: found by name, private ones too, most-derived first.
    /// </summary>
    internal static class Lifecycle
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static readonly HashSet<Component> s_awake = new HashSet<Component>();
        internal static readonly HashSet<Component> s_started = new HashSet<Component>();

        internal static void Reset()
        {
            s_awake.Clear();
            s_started.Clear();
        }

        internal static MethodInfo FindMessage(Type type, string name)
        {
            Dictionary<string, MethodInfo> methods;
            if (!s_messages.TryGetValue(type, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                s_messages[type] = methods;
            }
            MethodInfo found;
            if (!methods.TryGetValue(name, out found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                methods[name] = found;
            }
            return found;
        }

        internal static void Send(Component component, string message, object argument = null)
        {
            MethodInfo method = FindMessage(component.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(component, method.GetParameters().Length == 1 ? new[] { argument } : null);
                if (result is IEnumerator && component is MonoBehaviour)
                {
                    ((MonoBehaviour)component).StartCoroutine((IEnumerator)result);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static bool IsAwake(Component component)
        {
            return s_awake.Contains(component);
        }

        internal static bool IsEnabled(Component component)
        {
            Behaviour behaviour = component as Behaviour;
            return behaviour == null || behaviour.enabled;
        }

        internal static void Wake(Component component)
        {
            if (component.m_destroyed)
            {
                return;
            }
            if (s_awake.Add(component))
            {
                Send(component, "Awake");
            }
            if (IsEnabled(component) && component.gameObject.activeInHierarchy)
            {
                Send(component, "OnEnable");
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (isActive == wasActive)
            {
                return;
            }
            foreach (GameObject child in Subtree(go))
            {
                foreach (Component component in child.m_components.ToArray())
                {
                    if (isActive)
                    {
                        if (child.activeInHierarchy)
                        {
                            Wake(component);
                        }
                    }
                    else if (s_awake.Contains(component))
                    {
                        MonoBehaviour mono = component as MonoBehaviour;
                        if (mono != null)
                        {
                            mono.StopAllCoroutines();
                        }
                        if (IsEnabled(component))
                        {
                            Send(component, "OnDisable");
                        }
                    }
                }
            }
        }

        internal static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> all = new List<GameObject> { go };
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                all.AddRange(Subtree(child.gameObject));
            }
            return all;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> subtree = Subtree(go);
                subtree.Reverse();
                foreach (GameObject child in subtree)
                {
                    foreach (Component component in child.m_components.ToArray())
                    {
                        DestroyComponent(component, child.activeInHierarchy);
                    }
                }
                foreach (GameObject child in subtree)
                {
                    child.m_destroyed = true;
                    PlayerLoop.Unregister(child);
                }
                if (go.transform.parent != null)
                {
                    go.transform.parent.m_children.Remove(go.transform);
                }
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.m_components.Remove(c);
                return;
            }
            obj.m_destroyed = true;
        }

        static void DestroyComponent(Component component, bool active)
        {
            if (component.m_destroyed)
            {
                return;
            }
            MonoBehaviour mono = component as MonoBehaviour;
            if (mono != null)
            {
                mono.StopAllCoroutines();
            }
            if (s_awake.Contains(component))
            {
                if (active && IsEnabled(component))
                {
                    Send(component, "OnDisable");
                }
                Send(component, "OnDestroy");
            }
            component.m_destroyed = true;
            s_awake.Remove(component);
            s_started.Remove(component);
        }
    }
}
