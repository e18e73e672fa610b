/*
 * On collection, calls AddMult with 1 and a duration of 4 to 8 seconds, scaled by multiplier
 * skill, then reports a power-up to missions.
 */
using UnityEngine;

public class ControlCollectibleMult : ControlCollectible 
{
    public static float m_giveMultTimeMin = 4f;
    public static float m_giveMultTimeMax = 8f;

    public override void Collected(ControlPlayer player)
    {
        base.Collected(player);
        m_manager.AddMult(1, Mathf.Lerp(m_giveMultTimeMin, m_giveMultTimeMax, m_manager.SkillMultiplierTime));
        Missions.instance.OnChangeState(1, MissionType.GetPowerUp, true);
    }
}
