// Stand-in for the Unity engine (not rebuilt): time, input, application, logging, saved prefs,
// resources and web requests. Input is set by the host each frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    public static class Time
    {
        static float g_deltaTime;
        internal static bool m_inFixed;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        // Inside FixedUpdate the delta is the fixed step, as Unity gives it.
        public static float deltaTime { get { return m_inFixed ? fixedDeltaTime : g_deltaTime; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        internal static void BeginFrame(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            g_deltaTime = dt * timeScale;
            time += g_deltaTime;
        }
    }

    public enum KeyCode { None, Escape, UpArrow, DownArrow, RightArrow, LeftArrow }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        static HashSet<KeyCode> g_down = new HashSet<KeyCode>();
        static Touch[] g_touches = new Touch[0];
        public static bool GetKey(KeyCode key) { return g_down.Contains(key); }
        /// <summary>
        /// GetKeyDown reads the same set as GetKey, so both are true only for the frame after
        /// PressKey; in Unity GetKey stays true while a key is held and GetKeyDown only on the
        /// frame it goes down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return g_down.Contains(key); }
        public static Touch[] touches { get { return g_touches; } }

        /// <summary>Host: the key is pressed for the next frame only.</summary>
        public static void PressKey(KeyCode key) { g_down.Add(key); }
        /// <summary>Host: the touches of the next frames, until set again.</summary>
        public static void SetTouches(params Touch[] touches) { g_touches = touches; }
        internal static void EndFrame() { g_down.Clear(); }
    }

    public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer }
    public enum SystemLanguage { English, Spanish, Portuguese, French, German, Italian, Unknown }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static int targetFrameRate = -1;
        public static bool isQuitting { get; private set; }
        /// <summary>
        /// Quit only sets isQuitting here, while Unity's Application.Quit ends the player.
        /// </summary>
        public static void Quit() { isQuitting = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("log: " + message); }
        /// <summary>
        /// Errors print through Log with the same prefix, unlike Unity, which logs them as errors.
        /// </summary>
        public static void LogError(object message) { Log(message); }
    }

    /// <summary>Typed prefs kept in a text file: `int|float|string TAB KEY TAB VALUE`, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, KeyValuePair<string, string>> g_prefs = new Dictionary<string, KeyValuePair<string, string>>();
        static string g_path;

        public static string path
        {
            get { return g_path; }
            set
            {
                g_path = value;
                g_prefs.Clear();
                if (!File.Exists(value)) return;
                foreach (string line in File.ReadAllLines(value))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length == 3) g_prefs[parts[1]] = new KeyValuePair<string, string>(parts[0], parts[2]);
                }
            }
        }

        static void Set(string type, string key, string value)
        {
            g_prefs[key] = new KeyValuePair<string, string>(type, value);
            if (g_path == null) return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, KeyValuePair<string, string>> p in g_prefs) lines.Add(p.Value.Key + "\t" + p.Key + "\t" + p.Value.Value);
            File.WriteAllLines(g_path, lines);
        }
        static string Get(string type, string key)
        {
            KeyValuePair<string, string> v;
            return g_prefs.TryGetValue(key, out v) && v.Key == type ? v.Value : null;
        }

        public static void SetInt(string key, int value) { Set("int", key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set("float", key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set("string", key, value); }
        public static int GetInt(string key, int defaultValue)
        {
            string v = Get("int", key);
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }
        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get("float", key);
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }
        public static string GetString(string key, string defaultValue) { return Get("string", key) ?? defaultValue; }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    /// <summary>Reads the game's Resources folder, copied beside the program.</summary>
    public static class Resources
    {
        public static Object Load(string name)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir))
            {
                if (Path.GetFileNameWithoutExtension(file) == name || Path.GetFileName(file) == name)
                    return new TextAsset { name = name, text = File.ReadAllText(file) };
            }
            return null;
        }
        /// <summary>
        /// Does nothing here, while Unity's UnloadUnusedAssets frees assets that nothing
        /// references.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    /// <summary>
    /// An HTTP GET, done when made. Only loopback hosts are reached; any other host answers an
    /// error, as there is no network here.
    /// </summary>
    public class WWW
    {
        static HttpClient g_client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        public string url { get; private set; }
        public string error { get; private set; }
        public string text { get; private set; }
        /// <summary>
        /// Fixed to true because the constructor blocks until the request ends, while Unity's WWW
        /// downloads in the background and isDone turns true later.
        /// </summary>
        public bool isDone { get { return true; } }
        /// <summary>
        /// Gives a new empty texture on each read and ignores the downloaded bytes, unlike Unity,
        /// which decodes the response into the texture.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(0, 0); } }

        public WWW(string url)
        {
            this.url = url;
            text = string.Empty;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !uri.IsLoopback)
            {
                error = "Could not resolve host: " + (uri != null ? uri.Host : url);
                return;
            }
            try
            {
                HttpResponseMessage response = g_client.GetAsync(uri).GetAwaiter().GetResult();
                text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}
