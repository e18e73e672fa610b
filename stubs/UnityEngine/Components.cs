// Stand-in for the Unity engine (not rebuilt): cameras, audio, renderers, particles and animation
// keep their state only; nothing is drawn or heard. Animation clips run for their length; a clip
// may carry a curve that moves the box collider on the Animation's own object while it plays.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects)
                {
                    if (go.tag == "MainCamera" && go.live)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                }
                return null;
            }
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        /// <summary>
        /// Stays true until Stop or Pause, even when loop is false; Unity's source stops by itself
        /// at the end of a clip that does not loop.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        /// <summary>
        /// Does nothing; Unity's version makes a temporary object at the position, plays the clip
        /// there, and then removes that object.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        Dictionary<string, object> m_values = new Dictionary<string, object>();
        public Material(string name) { this.name = name; }
        /// <summary>An instance of another material: its values copied, its name marked as Unity marks it.</summary>
        public Material(Material source)
        {
            name = source.name + " (Instance)";
            m_values = new Dictionary<string, object>(source.m_values);
        }
        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }
        public void SetColor(string property, Color value) { m_values[property] = value; }
        public Color GetColor(string property) { object v; return m_values.TryGetValue(property, out v) ? (Color)v : Color.white; }
        public void SetTexture(string property, Texture value) { m_values[property] = value; }
        public Texture GetTexture(string property) { object v; return m_values.TryGetValue(property, out v) ? (Texture)v : null; }
        public void SetTextureOffset(string property, Vector2 value) { m_values[property + "_ST"] = value; }
        public Vector2 GetTextureOffset(string property) { object v; return m_values.TryGetValue(property + "_ST", out v) ? (Vector2)v : Vector2.zero; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = new Material[] { new Material("Default") };
        /// <summary>
        /// Hands back the first material itself; Unity's material getter first gives the renderer
        /// its own instance, so changes made through it never reach other renderers.
        /// </summary>
        public Material material { get { return materials[0]; } set { materials[0] = value; } }
        // A copy's renderer owns instances of its materials, as Unity's copies do.
        internal override void OnCloned(Component original)
        {
            materials = System.Array.ConvertAll(materials, m => new Material(m));
        }
    }

    public static class Shader
    {
        static Dictionary<string, object> g_globals = new Dictionary<string, object>();
        public static void SetGlobalVector(string name, Vector4 value) { g_globals[name] = value; }
        public static void SetGlobalTexture(string name, Texture value) { g_globals[name] = value; }
    }

    public class ParticleSystem : Component
    {
        public bool loop;
        /// <summary>
        /// Stays true until Stop, even when loop is false; Unity's non-looping system stops by
        /// itself once its duration and its particles' lifetimes have run out.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Emit(int count) { }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        internal bool m_emissionEnabled = true;
        public struct EmissionModule
        {
            ParticleSystem m_system;
            internal EmissionModule(ParticleSystem system) { m_system = system; }
            public bool enabled
            {
                get { return m_system.m_emissionEnabled; }
                set { m_system.m_emissionEnabled = value; }
            }
        }
    }

    public class AnimationState
    {
        public string name;
        public float length;
        public float speed = 1f;
        public bool loop;
        internal float m_time;
        internal bool m_playing;
        internal Vector3 m_offset;
        internal AnimationCurve m_weight;
        public static implicit operator bool(AnimationState s) { return s != null; }
    }

    public class Animation : Behaviour
    {
        static List<Animation> g_all = new List<Animation>();
        Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        Vector3 m_applied;
        public string clip;

        internal override void OnAdded() { g_all.Add(this); }
        internal override void OnCloned(Component original)
        {
            Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
            foreach (KeyValuePair<string, AnimationState> p in m_states)
                states[p.Key] = new AnimationState { name = p.Value.name, length = p.Value.length, speed = p.Value.speed, loop = p.Value.loop, m_offset = p.Value.m_offset, m_weight = p.Value.m_weight };
            m_states = states;
            g_all.Add(this);
        }

        /// <summary>Scene set-up: a named clip of a given length in seconds; the first added is the default.</summary>
        public void AddClip(string name, float length, bool loop)
        {
            m_states[name] = new AnimationState { name = name, length = length, loop = loop };
            if (clip == null) clip = name;
        }

        /// <summary>
        /// Scene set-up: while the clip plays, the box collider on this object is moved by offset
        /// times the curve at the clip's time (Unity's clips can animate a collider's centre).
        /// </summary>
        public void AddCurve(string name, Vector3 offset, AnimationCurve weight)
        {
            m_states[name].m_offset = offset;
            m_states[name].m_weight = weight;
        }

        // Moves the box by what the playing clips give now, less what they gave before.
        void Apply()
        {
            Vector3 offset = Vector3.zero;
            foreach (AnimationState s in m_states.Values)
            {
                if (s.m_playing && s.m_weight != null) offset = offset + s.m_offset * s.m_weight.Evaluate(s.m_time);
            }
            BoxCollider box = GetComponent<BoxCollider>();
            if (box != null) box.center = box.center - m_applied + offset;
            m_applied = offset;
        }

        public AnimationState this[string name]
        {
            get { AnimationState s; return m_states.TryGetValue(name, out s) ? s : null; }
        }
        public bool Play() { return clip != null && Play(clip); }
        // Playing a clip stops the others, as Unity's default play mode does.
        public bool Play(string name)
        {
            AnimationState s = this[name];
            if (s == null) return false;
            foreach (AnimationState o in m_states.Values) if (o != s) o.m_playing = false;
            if (!s.m_playing) s.m_time = 0f;
            s.m_playing = true;
            Apply();
            return true;
        }
        public void Stop()
        {
            foreach (AnimationState s in m_states.Values)
            {
                s.m_playing = false;
                s.m_time = 0f;
            }
            Apply();
        }
        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.m_playing;
        }

        internal static void StepAll(float dt)
        {
            g_all.RemoveAll(a => a.m_destroyed);
            foreach (Animation a in g_all.ToArray())
            {
                if (!a.enabled || !a.gameObject.live) continue;
                foreach (AnimationState s in a.m_states.Values)
                {
                    // A looping clip's time never moves here, so its curve keeps the value at the
                    // time where Play left it; Unity keeps advancing a looping clip and wraps its
                    // time.
                    if (!s.m_playing || s.loop) continue;
                    s.m_time += dt * s.speed;
                    if (s.m_time >= s.length) s.m_playing = false;
                }
                a.Apply();
            }
        }
    }
}
