// Stand-in for the Facebook SDK (a sign-in service, not rebuilt): signs in with the account the
// start was given, else answers {"is_logged_in":false}; /me and /me/friends answer from that
// account; Feed and AppRequest log what they would post and call back.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate(FBResult result);
    public enum HttpMethod { GET, POST, DELETE }

    public class FBResult
    {
        public FBResult(string text, string error)
        {
            Text = text;
            Error = error;
        }
        public string Text { get; private set; }
        public string Error { get; private set; }
    }

    public static class FB
    {
        static string[] g_account;
        static List<string[]> g_friends = new List<string[]>();

        /// <summary>The start: the account signed in with, `ID:NAME,ID:NAME,...`, itself first, then its friends.</summary>
        public static void SetAccount(string spec)
        {
            g_account = null;
            g_friends.Clear();
            if (string.IsNullOrEmpty(spec)) return;
            foreach (string entry in spec.Split(','))
            {
                string[] idName = entry.Split(new[] { ':' }, 2);
                if (g_account == null) g_account = idName;
                else g_friends.Add(idName);
            }
        }

        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            // In this stub, onHideUnity is never called; the real SDK calls it when it hides or
            // shows the game.
            onInitComplete();
        }
        /// <summary>
        /// Does nothing in this stub; the real SDK logs an app activation with Facebook.
        /// </summary>
        public static void ActivateApp() { }

        public static void Login(string scope, FacebookDelegate callback)
        {
            IsLoggedIn = g_account != null;
            string text = IsLoggedIn ? "{\"is_logged_in\":true,\"user_id\":\"" + g_account[0] + "\"}" : "{\"is_logged_in\":false}";
            if (callback != null) callback(new FBResult(text, null));
        }
        public static void Logout() { IsLoggedIn = false; }

        static string Person(string[] p)
        {
            return "{\"id\":" + MiniJSON.Json.Quote(p[0]) + ",\"name\":" + MiniJSON.Json.Quote(p.Length > 1 ? p[1] : p[0]) + "}";
        }

        public static void API(string query, HttpMethod method, FacebookDelegate callback)
        {
            if (!IsLoggedIn)
            {
                callback(new FBResult(string.Empty, "not logged in"));
                return;
            }
            if (query == "/me")
            {
                callback(new FBResult(Person(g_account), null));
            }
            else if (query == "/me/friends")
            {
                List<string> data = new List<string>();
                foreach (string[] f in g_friends) data.Add(Person(f));
                callback(new FBResult("{\"data\":[" + string.Join(",", data) + "]}", null));
            }
            else
            {
                // Only /me and /me/friends are answered here, and method is ignored; the real SDK
                // sends any Graph API path with the given method.
                callback(new FBResult(string.Empty, "unknown query " + query));
            }
        }

        public static void AppRequest(string message, string[] to, string filters, string[] excludeIds, int? maxRecipients, string title, FacebookDelegate callback)
        {
            Debug.Log("facebook request: " + title + ": " + message);
            if (callback != null) callback(new FBResult("{}", null));
        }

        public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture,
            string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
        {
            Debug.Log("facebook feed: " + linkName + " | " + link + " | " + linkDescription + " | " + picture);
            if (callback != null) callback(new FBResult("{}", null));
        }

        public static class AppEvents
        {
            /// <summary>
            /// Does nothing in this stub; the real SDK sends the event to Facebook's app event
            /// logging.
            /// </summary>
            public static void LogEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters) { }
        }
    }
}

namespace Facebook.MiniJSON
{
    /// <summary>Hands on to System.Text.Json: objects as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;.</summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            // A null string throws here, where MiniJSON returns null.
            using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(json))
            {
                return Convert(doc.RootElement);
            }
        }

        internal static string Quote(string s) { return System.Text.Json.JsonSerializer.Serialize(s); }

        static object Convert(System.Text.Json.JsonElement e)
        {
            switch (e.ValueKind)
            {
                case System.Text.Json.JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (System.Text.Json.JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
                    return dict;
                case System.Text.Json.JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (System.Text.Json.JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
                    return list;
                case System.Text.Json.JsonValueKind.String: return e.GetString();
                case System.Text.Json.JsonValueKind.Number:
                    long l;
                    return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case System.Text.Json.JsonValueKind.True: return true;
                case System.Text.Json.JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
