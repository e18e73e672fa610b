// Stand-in for NGUI's localization (not to be had here): reads the game's own table
// Resources/Localization.csv, `KEY,English,Spanish,Portuguese`. A missing key returns the key.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    static string[] g_languages;
    static Dictionary<string, string[]> g_table;
    static string g_language = "English";

    public delegate void OnLocalizeNotification();
    /// <summary>Called when the language changes.</summary>
    public static OnLocalizeNotification onLocalize;

    public static string language
    {
        get { return g_language; }
        set
        {
            g_language = value;
            UILocalize.RefreshAll();
            if (onLocalize != null) onLocalize();
        }
    }

    static void Load()
    {
        g_table = new Dictionary<string, string[]>();
        TextAsset asset = Resources.Load("Localization") as TextAsset;
        if (asset == null) return;
        string[] lines = asset.text.Replace("\r", string.Empty).Split('\n');
        g_languages = lines[0].Split(',');
        for (int i = 1; i < lines.Length; i++)
        {
            // Each row is cut at every comma, so no cell can hold a comma; NGUI's CSV reader
            // honours quoted cells.
            string[] cells = lines[i].Split(',');
            if (cells.Length > 1) g_table[cells[0]] = cells;
        }
    }

    public static string Get(string key)
    {
        if (g_table == null) Load();
        string[] cells;
        if (key == null || !g_table.TryGetValue(key, out cells)) return key;
        int column = System.Array.IndexOf(g_languages, g_language);
        return column > 0 && column < cells.Length ? cells[column] : key;
    }
}

/// <summary>Puts Localization.Get(key) into its label when the key or the language changes.</summary>
public class UILocalize : MonoBehaviour
{
    static List<UILocalize> g_enabled = new List<UILocalize>();
    string m_key;

    public string key
    {
        get { return m_key; }
        set
        {
            m_key = value;
            Refresh();
        }
    }

    void OnEnable()
    {
        g_enabled.Add(this);
        Refresh();
    }

    void OnDisable() { g_enabled.Remove(this); }

    void Refresh()
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null && m_key != null) label.text = Localization.Get(m_key);
    }

    internal static void RefreshAll()
    {
        foreach (UILocalize l in g_enabled.ToArray()) l.Refresh();
    }
}
