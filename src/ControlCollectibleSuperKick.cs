/*
 * On collection, adds 10 stars to the session and the savegame, starts a super kick and plays the
 * character's kick animation at normal speed.
 */
using UnityEngine;

public class ControlCollectibleSuperKick : ControlCollectible 
{
    public static float m_superKickTimeMin = 8f;
    public static float m_superKickTimeMax = 16f;

    public override void Collected(ControlPlayer player)
    {
        base.Collected(player);
        m_manager.m_stars += 10;
        g_Savegame.m_playerSG.Stars += 10;
        Missions.instance.OnChangeState(10, MissionType.CollectStars, true);
        // When the level count is 0 or less the kick gets the 8-second minimum. Otherwise skill
        // sets it between 8 and 16 seconds.
        if (m_manager.m_levelCount > 0)
        {
            m_manager.SuperKick(Mathf.Lerp(m_superKickTimeMin, m_superKickTimeMax, m_manager.SkillSuperKickTime));
        }
        else
        {
            m_manager.SuperKick(m_superKickTimeMin);
        }
        player.m_ronaldoAnim.GetComponent<Animation>()["Kick"].speed = 1.0f;
        player.m_ronaldoAnim.GetComponent<Animation>().Play("Kick");
        Missions.instance.OnChangeState(1, MissionType.SuperKick, true);
    }
}
