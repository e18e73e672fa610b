/*
 * Once GoalKeeperJump sets the timer to 0, the next Update pushes it below 0 and the keeper dives
 * a single time, and -1 means idle. The dive goes sideways when the ball's target x is more than
 * 0.5 from centre. Otherwise it picks the mid save for a target height above 0 and the low save
 * for the rest.
 */
using UnityEngine;

public class ControlObstacleGoalKeeper : ControlObstacle
{
    public Animation m_goalKeeperAnim;
    private float m_jumpTimer = -1f;

    public void GoalKeeperJump()
    {
        m_jumpTimer = 0f;
    }

	public override void Update()
	{
		base.Update();
        if (m_jumpTimer >= 0f)
        {
            m_jumpTimer -= Time.deltaTime;
            if (m_jumpTimer < 0f)
            {
                if (m_manager.m_ball.m_playerTgtPos.x < -.5f)
                {
                    m_goalKeeperAnim["Goal_right"].speed = 0.5f;
                    m_goalKeeperAnim.Play("Goal_right");
                }
                else if (m_manager.m_ball.m_playerTgtPos.x > .5f)
                {
                    m_goalKeeperAnim["Goal_left"].speed = 0.5f;
                    m_goalKeeperAnim.Play("Goal_left");
                }
                else if (m_manager.m_ball.m_playerTgtPos.y > 0f)
                {
                    m_goalKeeperAnim["Goal_mid"].speed = 0.75f;
                    m_goalKeeperAnim.Play("Goal_mid");
                }
                else 
                {
                    m_goalKeeperAnim["Goal_low"].speed = 0.75f;
                    m_goalKeeperAnim.Play("Goal_low");
                }
            }
        }
	}
}
