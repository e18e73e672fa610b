// Stand-in for the Unity engine (not rebuilt): objects, components, the hierarchy and messages.
// No rendering. Objects follow Unity's null rules; Destroy takes effect at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_name;
        internal bool m_destroyed;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Unity appends the type in parentheses to the name; this stub gives the bare name.
        /// </summary>
        public override string ToString() { return name; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static Object Instantiate(Object original)
        {
            // A null original fails here with a NullReferenceException from the cast, unlike
            // Unity, which throws an ArgumentException saying the object to instantiate is null.
            GameObject go = original as GameObject ?? ((Component)original).gameObject;
            GameObject copy = Engine.Clone(go, null);
            // The copy's first component of the same type is returned, not necessarily the one
            // matching the original, so an object holding two scripts of one type can hand back
            // the wrong one; Unity returns the copy of the component passed in.
            return original is GameObject ? (Object)copy : copy.GetComponent(original.GetType());
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject go = original as GameObject ?? ((Component)original).gameObject;
            GameObject copy = Engine.Clone(go, t => { t.position = position; t.rotation = rotation; });
            return original is GameObject ? (Object)copy : copy.GetComponent(original.GetType());
        }

        internal object CloneShallow() { return MemberwiseClone(); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_prefab;
        internal bool m_awoken;
        public int layer;
        /// <summary>
        /// Any string can be set here, unlike Unity, which throws when the tag is not defined in
        /// its tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Transform t = new Transform();
            t.m_gameObject = this;
            m_components.Add(t);
            Engine.Register(this);
        }

        public Transform transform { get { return (Transform)m_components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_parent)
                    if (!t.gameObject.m_activeSelf) return false;
                return true;
            }
        }
        internal bool isPrefab
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_parent)
                    if (t.gameObject.m_prefab) return true;
                return false;
            }
        }
        internal bool live { get { return !m_destroyed && !isPrefab && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool wasLive = live;
            List<GameObject> below = new List<GameObject>();
            if (wasLive) CollectLive(below);
            m_activeSelf = value;
            if (wasLive && !value)
                foreach (GameObject g in below) g.SendToAll("OnDisable", null);
            else if (!wasLive && live)
            {
                CollectLive(below);
                foreach (GameObject g in below) g.Activated();
            }
        }

        internal void CollectLive(List<GameObject> list)
        {
            if (!m_activeSelf) return;
            list.Add(this);
            foreach (Transform c in transform.m_children) c.gameObject.CollectLive(list);
        }

        // Awake once, then OnEnable, for every script of a newly live object.
        internal void Activated()
        {
            if (Engine.Loading) return;
            bool first = !m_awoken;
            m_awoken = true;
            foreach (Component c in m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                if (first) mb.Awaken();
                if (mb.enabled && mb.gameObject.live) Engine.Call(mb, "OnEnable", null);
            }
        }

        internal void SendToAll(string method, object arg)
        {
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour && !c.m_destroyed) Engine.Call((MonoBehaviour)c, method, arg);
            }
        }

        public T AddComponent<T>() where T : Component, new() { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.m_gameObject = this;
            m_components.Add(c);
            c.OnAdded();
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && live && !Engine.Loading)
            {
                mb.Awaken();
                if (mb.enabled) Engine.Call(mb, "OnEnable", null);
            }
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Gather(this, list, includeInactive);
            return list.ToArray();
        }
        static void Gather<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.m_activeSelf) return;
            foreach (Component c in go.m_components)
                if (!c.m_destroyed && c is T) list.Add((T)(object)c);
            foreach (Transform t in go.transform.m_children) Gather(t.gameObject, list, includeInactive);
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool got = false;
            for (Transform t = transform; t != null; t = t.m_parent) got |= t.gameObject.Deliver(methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            bool got = false;
            foreach (GameObject g in GetComponentsInChildrenObjects()) got |= g.Deliver(methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        List<GameObject> GetComponentsInChildrenObjects()
        {
            List<GameObject> list = new List<GameObject>();
            CollectLive(list);
            return list;
        }
        // Messages reach the scripts of active objects only.
        internal bool Deliver(string methodName, object value)
        {
            if (!activeInHierarchy || m_destroyed) return false;
            bool got = false;
            foreach (Component c in m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_destroyed) got |= Engine.Call(mb, methodName, value);
            }
            return got;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

        internal virtual void OnAdded() { }
        // Called on a copy made by Instantiate, to give it its own inner state.
        internal virtual void OnCloned(Component original) { }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_parent)
            {
                // Objects are searched whether active or not, unlike Unity, whose
                // GetComponentInParent by default passes over inactive objects.
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
        public void SendMessageUpwards(string methodName) { m_gameObject.SendMessageUpwards(methodName); }
        public void BroadcastMessage(string methodName) { m_gameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, options); }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && gameObject.live && mb.m_awoken) Engine.Call(mb, value ? "OnEnable" : "OnDisable", null);
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal bool m_done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;
        internal List<InvokeEntry> m_invokes = new List<InvokeEntry>();

        internal class InvokeEntry { public string name; public float time; public float repeat; }

        internal override void OnAdded() { Engine.RegisterBehaviour(this); }
        internal override void OnCloned(Component original)
        {
            m_awoken = false;
            m_started = false;
            m_invokes = new List<InvokeEntry>();
            Engine.RegisterBehaviour(this);
        }
        internal void Awaken()
        {
            if (m_awoken) return;
            m_awoken = true;
            Engine.Call(this, "Awake", null);
        }

        public void Invoke(string methodName, float time) { m_invokes.Add(new InvokeEntry { name = methodName, time = time, repeat = -1f }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { m_invokes.Add(new InvokeEntry { name = methodName, time = time, repeat = repeatRate }); }
        public void CancelInvoke() { m_invokes.Clear(); }
        public void CancelInvoke(string methodName) { m_invokes.RemoveAll(e => e.name == methodName); }
        public bool IsInvoking(string methodName) { return m_invokes.Exists(e => e.name == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class ExecuteInEditMode : Attribute { }
}
