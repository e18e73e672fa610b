using System;
using UnityEngine;

/// <summary>
/// The mission levels: each level sets a few goals, and game events report progress toward them.
/// When every goal of the level is met the level rises, which multiplies the results score.
/// Level and progress are saved in PlayerPrefs, keyed by the MissionType number. The missions
/// screen's labels show the current goals and their progress.
/// </summary>
[Serializable]
public class Missions
{
    [Serializable]
    public class Mission
    {
        public MissionType m_type;
        public int m_goal;
        public Mission(MissionType type, int goal) { m_type = type; m_goal = goal; }
    }

    /// <summary>
    /// The goals of each level, each an event the game reports in play; after the last one the
    /// level stays where it is.
    /// </summary>
    private static Mission[][] m_table = new Mission[][]
    {
        new Mission[] { new Mission(MissionType.Jump, 3), new Mission(MissionType.Slide, 3), new Mission(MissionType.CollectStars, 20) },
        new Mission[] { new Mission(MissionType.CollectStars, 150), new Mission(MissionType.Stumble, 1), new Mission(MissionType.Score, 2000) },
        new Mission[] { new Mission(MissionType.GetPowerUp, 3), new Mission(MissionType.SpendStars, 500), new Mission(MissionType.Jump, 10) },
        new Mission[] { new Mission(MissionType.CollectStarsMagnet, 50), new Mission(MissionType.GetBronze, 1), new Mission(MissionType.Superdash, 1) },
        new Mission[] { new Mission(MissionType.SuperKick, 1), new Mission(MissionType.MagnetTimeLevel, 2), new Mission(MissionType.Score, 20000) },
        new Mission[] { new Mission(MissionType.GetSilver, 1), new Mission(MissionType.Slide, 20), new Mission(MissionType.CollectStars, 2000) },
    };

    public static Missions instance { get; private set; }

    public int level;
    /// <summary>The missions screen's labels, one per goal of a level.</summary>
    public UILabel[] m_labels = new UILabel[0];
    private int[] m_progress = new int[Enum.GetValues(typeof(MissionType)).Length];

    public void Init()
    {
        instance = this;
        level = PlayerPrefs.GetInt("MissionLevel", 0);
        for (int i = 0; i < m_progress.Length; i++)
        {
            m_progress[i] = PlayerPrefs.GetInt("Mission" + i, 0);
        }
        ShowGoals();
        Localization.onLocalize += ShowGoals;
    }

    /// <summary>
    /// Writes each current goal's text (the Missions_ key of its type, the goal in its
    /// placeholder) and progress into the labels, such as "Jump 3 times: 1/3".
    /// </summary>
    void ShowGoals()
    {
        for (int i = 0; i < m_labels.Length; i++)
        {
            Mission m = level < m_table.Length && i < m_table[level].Length ? m_table[level][i] : null;
            m_labels[i].text = m == null ? string.Empty :
                string.Format(Localization.Get("Missions_" + m.m_type), m.m_goal) + ": " + Mathf.Min(m_progress[(int)m.m_type], m.m_goal) + "/" + m.m_goal;
        }
    }

    /// <summary>
    /// add adds value to the progress; otherwise the highest value seen is kept (scores, levels).
    /// Events the current level does not ask for are ignored.
    /// </summary>
    public void OnChangeState(int value, MissionType type, bool add)
    {
        if (level >= m_table.Length || Array.FindIndex(m_table[level], m => m.m_type == type) < 0)
        {
            return;
        }
        int old = m_progress[(int)type];
        m_progress[(int)type] = add ? old + value : Mathf.Max(old, value);
        if (m_progress[(int)type] == old)
        {
            return;
        }
        PlayerPrefs.SetInt("Mission" + (int)type, m_progress[(int)type]);
        if (Array.TrueForAll(m_table[level], m => m_progress[(int)m.m_type] >= m.m_goal))
        {
            // Every goal is met: the next level starts its goals from zero.
            level++;
            PlayerPrefs.SetInt("MissionLevel", level);
            for (int i = 0; i < m_progress.Length; i++)
            {
                if (m_progress[i] != 0)
                {
                    m_progress[i] = 0;
                    PlayerPrefs.SetInt("Mission" + i, 0);
                }
            }
        }
        ShowGoals();
    }
}
