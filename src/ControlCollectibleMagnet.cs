/*
 * On collection, sets the magnet timer to between 4 and 8 seconds, scaled by magnet skill, and
 * reports a power-up to missions.
 */
using UnityEngine;

public class ControlCollectibleMagnet : ControlCollectible 
{
    public static float m_giveMagnetTimeMin = 4f;
    public static float m_giveMagnetTimeMax = 8f;

    public override void Collected(ControlPlayer player)
    {
        base.Collected(player);
        m_manager.m_magnetTimer = Mathf.Lerp(m_giveMagnetTimeMin, m_giveMagnetTimeMax, m_manager.SkillMagnetTime);
        Missions.instance.OnChangeState(1, MissionType.GetPowerUp, true);
    }

}
