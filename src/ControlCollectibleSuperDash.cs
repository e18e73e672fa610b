/*
 * On collection, adds 10 stars to both the session count and the savegame and reports them to
 * missions. It then starts a super dash lasting 8 to 16 seconds, scaled by skill.
 */
using UnityEngine;

public class ControlCollectibleSuperDash : ControlCollectible 
{
    public static float m_superDashTimeMin=8f;
    public static float m_superDashTimeMax=16f;

    public override void Collected(ControlPlayer player)
    {
        base.Collected(player);
        m_manager.m_stars += 10;
        g_Savegame.m_playerSG.Stars += 10;
        Missions.instance.OnChangeState(10, MissionType.CollectStars, true);
        m_manager.SuperDash(Mathf.Lerp(m_superDashTimeMin, m_superDashTimeMax, m_manager.SkillSuperDashTime));
        Missions.instance.OnChangeState(1, MissionType.GetPowerUp, true);
    }
}
