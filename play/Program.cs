using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Facebook;
using UnityEngine;

/// <summary>
/// The start: builds the scene, runs its frames on the engine stand-in and takes typed commands
/// on standard input, one a line.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string prefs = "playerprefs.txt";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--prefs": prefs = args[i + 1]; break;
                case "--server": g_RankingsData.m_serverAddress = args[i + 1]; break;
                case "--fb": FB.SetAccount(args[i + 1]); break;
                case "--language": Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[i + 1], true); break;
                case "--seed": UnityEngine.Random.InitState(int.Parse(args[i + 1])); break;
                default:
                    Console.Error.WriteLine("unknown option " + args[i]);
                    return 2;
            }
        }
        PlayerPrefs.path = prefs;
        SceneBuilder.Scene scene = SceneBuilder.Build();
        Engine.Frame();

        string line;
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (line == "quit") break;
            Console.Write(Run(scene, line));
        }
        Engine.SendApplicationQuit();
        return 0;
    }

    static bool g_background;

    /// <summary>Carries out one command; returns what it prints.</summary>
    public static string Run(SceneBuilder.Scene scene, string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "wait":
                // A phone runs no frames while the app is in the background.
                if (!g_background) Engine.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                Engine.Frame();
                break;
            case "swipe":
                Swipe(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "click":
                if (!Click(scene, words[1])) return "no button " + words[1] + "\n";
                Engine.Frame();
                break;
            case "center":
                Center(scene, words[1]);
                Engine.Frame();
                break;
            case "show":
                return Show(scene);
            case "background":
                g_background = true;
                Engine.SendApplicationPause(true);
                break;
            case "foreground":
                g_background = false;
                Engine.SendApplicationPause(false);
                break;
            default:
                return "unknown command " + words[0] + "\n";
        }
        return string.Empty;
    }

    /// <summary>One finger moved by (dx, dy) pixels over 5 frames, then lifted.</summary>
    public static void Swipe(float dx, float dy)
    {
        Vector2 start = new Vector2(500f, 500f);
        Vector2 step = new Vector2(dx / 4f, dy / 4f);
        for (int i = 0; i < 5; i++)
        {
            Input.SetTouches(new Touch { position = start + step * i, deltaPosition = i == 0 ? Vector2.zero : step });
            Engine.Frame();
        }
        Input.SetTouches();
        Engine.Frame();
    }

    static IEnumerable<GameObject> All(Transform t)
    {
        yield return t.gameObject;
        for (int i = 0; i < t.childCount; i++)
            foreach (GameObject g in All(t.GetChild(i))) yield return g;
    }

    static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

    /// <summary>
    /// Clicks the active, enabled button or toggle with that object name, or whose path ends with
    /// it: NGUI sends OnClick to its object.
    /// </summary>
    public static bool Click(SceneBuilder.Scene scene, string name)
    {
        foreach (GameObject g in All(scene.uiRoot))
        {
            if (!g.activeInHierarchy || (g.name != name && !Path(g.transform).EndsWith("/" + name))) continue;
            UIButton b = g.GetComponent<UIButton>();
            UIToggle t = g.GetComponent<UIToggle>();
            if ((b != null && b.isEnabled) || (t != null && t.enabled))
            {
                g.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                return true;
            }
        }
        return false;
    }

    /// <summary>Centres the carousel that holds the child of that name.</summary>
    public static void Center(SceneBuilder.Scene scene, string name)
    {
        foreach (GameObject g in All(scene.uiRoot))
        {
            UICenterOnChild c = g.transform.parent != null ? g.transform.parent.GetComponent<UICenterOnChild>() : null;
            if (g.name == name && c != null) c.CenterOn(g.transform);
        }
    }

    public static string Show(SceneBuilder.Scene scene)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        Transform root = scene.uiRoot;
        for (int i = 0; i < root.childCount; i++)
        {
            Transform screen = root.GetChild(i);
            if (!screen.gameObject.activeSelf) continue;
            sb.Append("screen " + screen.name + "\n");
            foreach (UILabel l in screen.GetComponentsInChildren<UILabel>())
            {
                if (!string.IsNullOrEmpty(l.text)) sb.Append("  " + l.name + ": " + l.text + "\n");
            }
        }
        GameManager gm = scene.manager;
        object pause = typeof(UIManager).GetField("m_pauseState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scene.ui);
        ControlPlayer player = gm.m_ballMode ? (ControlPlayer)gm.m_ball : gm.m_player;
        sb.Append(string.Format(CultureInfo.InvariantCulture,
            "state game={0} pause={1} play={2} level={3} lane={4:0.##} stars={5} score={6} mult={7} bank={8} balls={9} missions={10} fb={11}\n",
            scene.ui.m_state, pause, gm.m_playState, gm.m_levelCount, player.m_playerTgtPos.x, gm.m_stars, (int)gm.m_distPoints + gm.m_stars,
            gm.m_mult, g_Savegame.m_playerSG.Stars, g_Savegame.m_playerSG.Balls, Missions.instance.level, FB.IsLoggedIn ? "on" : "off"));
        return sb.ToString();
    }
}
