/*
 * Syncs a centered option list with the saved shirt-detail index: the saved option is centered at
 * start and on the first active frame, then each frame the centered child is widened and its
 * number saved back.
 */
using UnityEngine;

public class R10DetailSelector : MyMonoBehaviour {
    public UICenterOnChild m_centerOnChild;
    bool m_updateSel=true;
    protected override void Start()
    {
        UpdateSel();
    }
    void UpdateSel()
    {
        // Index 0 looks up "Option01"; D2 pads to two digits, so index 9 gives "Option10".
        Transform T=FindTransform("Option" + (g_Savegame.m_playerSG.ShirtDetails + 1).ToString("D2"), transform);
        if(T)
        m_centerOnChild.CenterOn(T);
    }
    void Update()
    {
        if (!gameObject.activeSelf) return;
        if(m_updateSel){
            m_updateSel = false;
            UpdateSel();
        }
        int numChildren = transform.childCount;
        for (int childNr = 0; childNr < numChildren; childNr++) {
            Transform childObject = transform.GetChild(childNr);
            if (m_centerOnChild.centeredObject && m_centerOnChild.centeredObject.transform == childObject)
            {
                childObject.GetComponent<UISprite>().width = 164;
            }
            else
            {
                childObject.GetComponent<UISprite>().width = 120;
            }
        }
        if (m_centerOnChild.centeredObject)
        {
            // Substring(6) drops "Option", so "Option03" saves index 2; other name formats make
            // int.Parse throw.
            g_Savegame.m_playerSG.ShirtDetails = int.Parse(m_centerOnChild.centeredObject.name.Substring(6)) - 1;
        }
    }
}
