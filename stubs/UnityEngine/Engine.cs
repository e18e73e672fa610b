// Stand-in for the Unity engine (not rebuilt): the player loop that a host (play/ or a test) drives.
// Messages are found by name on the class and its bases, private ones too, most derived first.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static List<GameObject> g_objects = new List<GameObject>();
        static List<MonoBehaviour> g_behaviours = new List<MonoBehaviour>();
        static List<Coroutine> g_coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> g_pendingDestroy = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, MethodInfo> g_methods = new Dictionary<string, MethodInfo>();
        static float g_fixedAccum;
        static bool g_loading;

        public static bool Loading { get { return g_loading; } }

        internal static void Register(GameObject go) { g_objects.Add(go); }
        internal static void RegisterBehaviour(MonoBehaviour mb) { g_behaviours.Add(mb); }

        /// <summary>While loading, objects are built with no messages, as a scene is read.</summary>
        public static void BeginLoad() { g_loading = true; }
        /// <summary>Ends loading: Awake and OnEnable for every script of the live objects.</summary>
        public static void EndLoad()
        {
            g_loading = false;
            foreach (GameObject go in g_objects.ToArray())
            {
                if (go.live) go.Activated();
            }
        }

        /// <summary>Keeps an object (and its children) as an asset: it gets no messages, its copies do.</summary>
        public static void MarkPrefab(GameObject go) { go.m_prefab = true; }

        public static void Frame()
        {
            // Every frame lasts exactly 1/targetFrameRate seconds, or 1/60 when no rate is set, so
            // a host gets the same steps on each run; Unity's frame time follows the real clock.
            float dt = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.BeginFrame(dt);
            foreach (MonoBehaviour mb in Live()) Started(mb);
            g_fixedAccum += Time.deltaTime;
            while (g_fixedAccum >= Time.fixedDeltaTime && Time.timeScale > 0f)
            {
                g_fixedAccum -= Time.fixedDeltaTime;
                Time.m_inFixed = true;
                foreach (MonoBehaviour mb in Live()) Call(Started(mb), "FixedUpdate", null);
                Physics.Step();
                Time.m_inFixed = false;
            }
            foreach (MonoBehaviour mb in Live()) Call(Started(mb), "Update", null);
            RunInvokes();
            RunCoroutines();
            Animation.StepAll(Time.deltaTime);
            foreach (MonoBehaviour mb in Live()) Call(Started(mb), "LateUpdate", null);
            LeanTween.Step(Time.unscaledDeltaTime);
            EndOfFrame();
            Input.EndFrame();
        }

        // Start runs once, before the script's first update, whenever the script was made.
        static MonoBehaviour Started(MonoBehaviour mb)
        {
            if (!mb.m_started)
            {
                mb.m_started = true;
                Call(mb, "Start", null);
            }
            return mb;
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds * (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60));
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void SendApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }
        public static void SendApplicationQuit() { Broadcast("OnApplicationQuit", null); }
        static void Broadcast(string method, object arg)
        {
            foreach (MonoBehaviour mb in Live()) Call(mb, method, arg);
        }

        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>(g_behaviours.Count);
            foreach (MonoBehaviour mb in g_behaviours)
            {
                if (!mb.m_destroyed && mb.enabled && mb.m_awoken && mb.gameObject.live) list.Add(mb);
            }
            return list;
        }

        internal static bool Call(MonoBehaviour mb, string method, object arg)
        {
            MethodInfo mi = Find(mb.GetType(), method);
            if (mi == null) return false;
            ParameterInfo[] ps = mi.GetParameters();
            try
            {
                mi.Invoke(mb, ps.Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(mb.GetType().Name + "." + method + ": " + e.InnerException);
                if (ThrowErrors) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }

        /// <summary>When set, an exception in a script stops the frame (tests); else it is logged, as Unity does.</summary>
        public static bool ThrowErrors;

        static MethodInfo Find(Type type, string method)
        {
            string key = type.FullName + ":" + method;
            MethodInfo mi;
            if (g_methods.TryGetValue(key, out mi)) return mi;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == method && m.GetParameters().Length <= 1)
                    {
                        mi = m;
                        break;
                    }
                }
                if (mi != null) break;
            }
            g_methods[key] = mi;
            return mi;
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour mb in g_behaviours.ToArray())
            {
                if (mb.m_destroyed || mb.m_invokes.Count == 0) continue;
                foreach (MonoBehaviour.InvokeEntry e in mb.m_invokes.ToArray())
                {
                    e.time -= Time.deltaTime;
                    if (e.time > 0f || !mb.m_invokes.Contains(e)) continue;
                    if (e.repeat > 0f) e.time += e.repeat;
                    else mb.m_invokes.Remove(e);
                    Call(mb, e.name, null);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { m_owner = owner, m_routine = routine };
            g_coroutines.Add(c);
            Advance(c);
            return c;
        }
        static void Advance(Coroutine c)
        {
            if (c.m_owner == null || !c.m_owner.gameObject.activeInHierarchy)
            {
                c.m_done = true;
                return;
            }
            // Only a WWW that is not done holds a coroutine back; any other yielded value resumes
            // it on the next frame, whereas Unity waits out WaitForSeconds, nested coroutines and
            // the end of the frame.
            WWW www = c.m_routine.Current as WWW;
            if (www != null && !www.isDone) return;
            if (!c.m_routine.MoveNext()) c.m_done = true;
        }
        static void RunCoroutines()
        {
            foreach (Coroutine c in g_coroutines.ToArray())
            {
                if (!c.m_done) Advance(c);
            }
            g_coroutines.RemoveAll(c => c.m_done);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            g_pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void EndOfFrame()
        {
            List<KeyValuePair<Object, float>> keep = new List<KeyValuePair<Object, float>>();
            foreach (KeyValuePair<Object, float> p in g_pendingDestroy.ToArray())
            {
                if (p.Value > Time.time) keep.Add(p);
                else DestroyNow(p.Key);
            }
            g_pendingDestroy = keep;
            g_behaviours.RemoveAll(b => b.m_destroyed);
            g_objects.RemoveAll(g => g.m_destroyed);
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> all = new List<GameObject>();
                Collect(go, all);
                foreach (GameObject g in all)
                {
                    if (g.live) g.SendToAll("OnDisable", null);
                }
                foreach (GameObject g in all)
                {
                    if (g.m_awoken && !g.isPrefab) g.SendToAll("OnDestroy", null);
                }
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.m_components) c.m_destroyed = true;
                    g.m_destroyed = true;
                }
                return;
            }
            Component comp = (Component)obj;
            MonoBehaviour mb = comp as MonoBehaviour;
            if (mb != null && mb.m_awoken)
            {
                if (mb.enabled && mb.gameObject.live) Call(mb, "OnDisable", null);
                Call(mb, "OnDestroy", null);
            }
            comp.gameObject.m_components.Remove(comp);
            comp.m_destroyed = true;
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform t in go.transform.m_children) Collect(t.gameObject, list);
        }

        /// <summary>
        /// Copies a hierarchy with its scripts' fields; references that point inside it are
        /// remapped to the copies. The copy is named "NAME(Clone)".
        /// </summary>
        internal static GameObject Clone(GameObject original, Action<Transform> place)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            bool loading = g_loading;
            g_loading = true;
            GameObject copy = CopyTree(original, null, map, pairs);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in pairs) Remap(p.Value, map);
            foreach (KeyValuePair<Component, Component> p in pairs) p.Value.OnCloned(p.Key);
            if (place != null) place(copy.transform);
            g_loading = loading;
            if (copy.live)
            {
                List<GameObject> list = new List<GameObject>();
                copy.CollectLive(list);
                foreach (GameObject g in list) g.Activated();
            }
            return copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name);
            go.m_activeSelf = src.m_activeSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            Transform t = go.transform;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            map[src.transform] = t;
            if (parent != null)
            {
                t.m_parent = parent;
                parent.m_children.Add(t);
            }
            foreach (Component c in src.m_components)
            {
                if (c is Transform) continue;
                Component cc = (Component)c.CloneShallow();
                cc.m_gameObject = go;
                go.m_components.Add(cc);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in src.transform.m_children) CopyTree(child.gameObject, t, map, pairs);
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type type = c.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
            {
                if (type.Assembly == typeof(Engine).Assembly && type.Namespace == "UnityEngine") continue;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    object nv = RemapValue(v, map);
                    if (!ReferenceEquals(v, nv)) f.SetValue(c, nv);
                }
            }
        }

        /// <summary>
        /// Only a field that holds an engine Object, or an array of them, is remapped; a List of
        /// objects or an instance of a serializable class stays shared with the original. Unity's
        /// copy serializes those too, so it rebuilds them and remaps the references inside them.
        /// </summary>
        static object RemapValue(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object;
            if (o != null)
            {
                Object m;
                return map.TryGetValue(o, out m) ? m : v;
            }
            Array arr = v as Array;
            if (arr != null && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
            {
                Array copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(RemapValue(copy.GetValue(i), map), i);
                return copy;
            }
            return v;
        }

        /// <summary>Drops every object and the engine's state, for a fresh scene.</summary>
        public static void Reset()
        {
            g_objects.Clear();
            g_behaviours.Clear();
            g_coroutines.Clear();
            g_pendingDestroy.Clear();
            g_fixedAccum = 0f;
            g_loading = false;
        }

        internal static IEnumerable<GameObject> Objects { get { return g_objects; } }
    }
}
