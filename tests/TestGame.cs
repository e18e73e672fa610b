using System;
using System.IO;
using System.Reflection;
using Facebook;
using UnityEngine;
using Xunit;

// The scripts keep statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh game for one test: statics back to their first values, a new prefs file, the scene
/// built as the start builds it, and its first frame run.
/// </summary>
public class TestGame : IDisposable
{
    public SceneBuilder.Scene scene;
    public string prefsPath;
    public StringWriter log = new StringWriter();
    TextWriter m_out;

    public TestGame() : this(null) { }

    public TestGame(Action beforeStart)
    {
        ResetStatics();
        Engine.ThrowErrors = true;
        prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
        PlayerPrefs.path = prefsPath;
        UnityEngine.Random.InitState(7);
        if (beforeStart != null) beforeStart();
        m_out = Console.Out;
        Console.SetOut(log);
        scene = SceneBuilder.Build();
        Engine.Frame();
    }

    public GameManager gm { get { return scene.manager; } }
    public UIManager ui { get { return scene.ui; } }
    public SaveGamePlayer save { get { return g_Savegame.m_playerSG; } }

    /// <summary>Runs commands as the start takes them; returns what they print.</summary>
    public string Do(params string[] lines)
    {
        string output = string.Empty;
        foreach (string line in lines) output += Program.Run(scene, line);
        return output;
    }

    public string Show() { return Program.Show(scene); }

    public void Wait(float seconds) { Engine.RunSeconds(seconds); }

    /// <summary>Waits until the condition holds, frame by frame, for at most the given seconds.</summary>
    public bool WaitFor(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds * 60; i++)
        {
            if (condition()) return true;
            Engine.Frame();
        }
        return condition();
    }

    public Transform Find(string path) { return scene.uiRoot.Find(path); }

    public static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    /// <summary>Starts a run past the tutorial (its save says so) and waits out the start animation.</summary>
    public void StartLevelRun()
    {
        save.ShowTutorial = false;
        Do("click buttonStartPlay", "click buttonStartGame");
        WaitFor(() => !gm.m_player.m_startAnim, 2f);
    }

    /// <summary>Places a hurdle (low) or a bar (high) from the track's prefabs at a point, as the track would.</summary>
    public GameObject Hurdle(Vector3 at) { return Obstacle(0, at); }
    public GameObject Bar(Vector3 at) { return Obstacle(1, at); }
    GameObject Obstacle(int index, Vector3 at)
    {
        GameObject prefab = scene.track.m_sceneries[1].m_midBlocks[0].GetComponent<ControlBlock>().m_validObstacles[index];
        return ObjectPool.instance.CreateObject(prefab, at, Quaternion.identity);
    }

    /// <summary>Ends the run on a hurdle and waits for the screen after the fall.</summary>
    public void EndRun()
    {
        Hurdle(gm.m_player.transform.position);
        Wait(2.2f);
    }

    static System.Collections.Generic.List<Tuple<FieldInfo, object>> g_initial;

    /// <summary>
    /// Puts every static of the game and the stand-ins back to its first value: arrays as copies,
    /// containers and other objects made anew.
    /// </summary>
    static void ResetStatics()
    {
        if (g_initial == null)
        {
            g_initial = new System.Collections.Generic.List<Tuple<FieldInfo, object>>();
            foreach (Assembly assembly in new Assembly[] { typeof(GameManager).Assembly, typeof(Engine).Assembly, typeof(Program).Assembly })
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.ContainsGenericParameters || type.IsEnum || type.IsInterface) continue;
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsLiteral && !f.IsInitOnly) g_initial.Add(Tuple.Create(f, f.GetValue(null)));
                    }
                }
            }
        }
        foreach (Tuple<FieldInfo, object> p in g_initial)
        {
            object v = p.Item2;
            if (v is Array) v = ((Array)v).Clone();
            else if (v != null && !(v is string) && !(v is Delegate) && !v.GetType().IsValueType)
            {
                ConstructorInfo c = v.GetType().GetConstructor(Type.EmptyTypes);
                if (c != null) v = c.Invoke(null);
            }
            p.Item1.SetValue(null, v);
        }
    }

    public void Dispose()
    {
        Console.SetOut(m_out);
        Engine.Reset();
        File.Delete(prefsPath);
    }
}
