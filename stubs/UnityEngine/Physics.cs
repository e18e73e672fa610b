// Stand-in for the Unity engine (not rebuilt): box triggers and kinematic bodies, no rigid-body
// simulation. Each fixed step, enabled boxes of live objects that begin or stop overlapping send
// OnTriggerEnter/OnTriggerExit(other) to the scripts of each one's object, unless their layers
// are kept apart.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual bool Bounds(out Vector3 min, out Vector3 max)
        {
            min = max = Vector3.zero;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        // The world box, axis-aligned: rotation is not taken into account.
        internal override bool Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            Vector3 half = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
            Vector3 c = transform.TransformPoint(center);
            min = c - half;
            max = c + half;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public float mass = 1f;
        public Vector3 velocity;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public void MovePosition(Vector3 p) { transform.position = p; }
        /// <summary>
        /// The force goes into velocity whole, as an impulse, and on kinematic bodies too; Unity's
        /// default mode scales it by the fixed time step and ignores forces on kinematic bodies.
        /// </summary>
        public void AddForce(Vector3 force) { velocity = velocity + force / mass; }
    }

    public static class Physics
    {
        static bool[,] g_ignore = new bool[32, 32];
        static HashSet<long> g_touching = new HashSet<long>();
        static Dictionary<long, KeyValuePair<Collider, Collider>> g_pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();
        static Dictionary<Collider, int> g_ids = new Dictionary<Collider, int>();
        static int g_nextId;

        public static void IgnoreLayerCollision(int a, int b) { IgnoreLayerCollision(a, b, true); }
        public static void IgnoreLayerCollision(int a, int b, bool ignore)
        {
            g_ignore[a, b] = ignore;
            g_ignore[b, a] = ignore;
        }

        static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.Objects)
            {
                if (!go.live) continue;
                foreach (Component c in go.m_components)
                {
                    Collider col = c as Collider;
                    if (col != null && col.enabled && !col.m_destroyed) list.Add(col);
                }
            }
            return list;
        }

        static int Id(Collider c)
        {
            int id;
            if (!g_ids.TryGetValue(c, out id))
            {
                id = ++g_nextId;
                g_ids[c] = id;
            }
            return id;
        }

        static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
        {
            return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
        }

        internal static void Step()
        {
            List<Collider> cols = LiveColliders();
            int n = cols.Count;
            Vector3[] mins = new Vector3[n], maxs = new Vector3[n];
            bool[] ok = new bool[n];
            for (int i = 0; i < n; i++) ok[i] = cols[i].Bounds(out mins[i], out maxs[i]);
            HashSet<long> now = new HashSet<long>();
            List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < n; i++)
            {
                if (!ok[i]) continue;
                for (int j = i + 1; j < n; j++)
                {
                    // isTrigger is never checked and no Rigidbody is needed, so any two
                    // overlapping boxes send trigger messages here; Unity sends them only when one
                    // collider is a trigger and one of the pair has a Rigidbody.
                    if (!ok[j] || g_ignore[cols[i].gameObject.layer, cols[j].gameObject.layer]) continue;
                    if (cols[i].gameObject == cols[j].gameObject) continue;
                    if (!Overlap(mins[i], maxs[i], mins[j], maxs[j])) continue;
                    int a = Id(cols[i]), b = Id(cols[j]);
                    long key = a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
                    now.Add(key);
                    if (!g_touching.Contains(key))
                    {
                        g_pairs[key] = new KeyValuePair<Collider, Collider>(cols[i], cols[j]);
                        entered.Add(g_pairs[key]);
                    }
                }
            }
            List<KeyValuePair<Collider, Collider>> exited = new List<KeyValuePair<Collider, Collider>>();
            foreach (long key in g_touching)
            {
                if (!now.Contains(key))
                {
                    exited.Add(g_pairs[key]);
                    g_pairs.Remove(key);
                }
            }
            g_touching = now;
            foreach (KeyValuePair<Collider, Collider> p in exited)
            {
                p.Key.gameObject.Deliver("OnTriggerExit", p.Value);
                p.Value.gameObject.Deliver("OnTriggerExit", p.Key);
            }
            foreach (KeyValuePair<Collider, Collider> p in entered)
            {
                p.Key.gameObject.Deliver("OnTriggerEnter", p.Value);
                p.Value.gameObject.Deliver("OnTriggerEnter", p.Key);
            }
        }

        public static Collider[] OverlapSphere(Vector3 center, float radius, int layerMask)
        {
            List<Collider> hits = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                Vector3 min, max;
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.Bounds(out min, out max)) continue;
                Vector3 p = new Vector3(Mathf.Clamp(center.x, min.x, max.x), Mathf.Clamp(center.y, min.y, max.y), Mathf.Clamp(center.z, min.z, max.z));
                if (Vector3.Distance(p, center) <= radius) hits.Add(c);
            }
            return hits.ToArray();
        }
    }
}
