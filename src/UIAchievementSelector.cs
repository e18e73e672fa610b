/*
 * Centres a carousel of achievement entries on the newest achievement and enlarges whichever entry
 * is centred. Awake subscribes UpdateSel to the savegame's trophy-selection event, OnDestroy
 * removes it, and Start runs it once. Update resizes every child each frame.
 */
using UnityEngine;

public class UIAchievementSelector : MyMonoBehaviour
{
    public UICenterOnChild m_centerOnChild;

    /// <summary>
    /// These are indexed by m_newAchievement, so that value must lie from 0 to 4.
    /// </summary>
    private static string[] m_achName = { "01_Bronze", "02_Silver", "03_Gold", "04_Shoe", "05_Ball"};

    void Awake()
    {
        g_Savegame.updateTrophySel += new g_Savegame.UpdateTrophySel(UpdateSel);
    }

    protected override void Start()
    {
        UpdateSel();
    }

    void OnDestroy()
    {
        // A new delegate for the same method and target compares equal, so this detaches the one
        // added in Awake.
        g_Savegame.updateTrophySel -= new g_Savegame.UpdateTrophySel(UpdateSel);
    }

    void UpdateSel()
    {
        if (g_Savegame.m_playerSG.HaveAchievements())
        {
            gameObject.SetActive(true);
            // If no child has the newest achievement's name, the carousel's centring stays
            // unchanged.
            Transform trans = FindTransform(m_achName[g_Savegame.m_playerSG.m_newAchievement], transform);
            if (trans)
            {
                m_centerOnChild.CenterOn(trans);
            }
        }
        else {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        int max = transform.childCount;

        for (int i = 0; i < max; i++)
        {
            Transform tr = transform.GetChild(i);
            UIAchievement ua = tr.GetComponent<UIAchievement>();

            if (ua != null)
            {
                // centeredObject is null before centring finishes; every entry is then shown small.
                if (m_centerOnChild.centeredObject && m_centerOnChild.centeredObject.transform == tr)
                {
                    ua.label.fontSize = 96;
                    ua.interrogation.fontSize = 256;
                    ua.model.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    ua.label.fontSize = 72;
                    ua.interrogation.fontSize = 192;
                    ua.model.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                }
            }
        }
    }
}
