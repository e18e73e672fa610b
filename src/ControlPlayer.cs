/*
 * Runs the player character's lane movement, trigger handling and stumble reaction. LateUpdate
 * eases the lane and height targets in m_playerTgtPos into m_playerCurPos, and the next Update
 * writes them to the transform at a fixed z of 5.5. Triggers are sorted by collider name into
 * level end, ball kick, goalkeeper cues and hits. A hit picks a fall animation based on the
 * obstacle struck. While a magnet is active, the bonus sensor grows so pickups are reached from
 * further away.
 */
using UnityEngine;

public class ControlPlayer : MyMonoBehaviour
{
    public Animation m_characterAnim;
    public Animation m_ronaldoAnim;
    public BoxCollider m_sensorBonus;
    public Vector3 m_camPos = new Vector3(0f, 3.78f, -1.5f);
    public Vector3 m_camRot = new Vector3(11f, 0f, 0f);
    public float m_camFOV = 45f;
    public Vector2 m_speedMove = new Vector2(8f, 8f);
    public Transform m_shadow;
    [HideInInspector]
    public Vector2 m_playerCurPos = Vector2.zero;
    [HideInInspector]
    public Vector2 m_playerTgtPos = new Vector2(0f, 0f);
    protected int m_lastDirection = 0;
    public AudioClip m_sndHit;
    public AudioClip m_sndStumble;
    [HideInInspector]
    public bool m_disableCollision = false;
	protected override void Start()
	{
		base.Start();
        Restart();
	}
    public virtual void Restart()
    {
        m_playerCurPos = Vector2.zero;
        m_playerTgtPos = Vector2.zero;
        m_lastDirection = 0;
        // Keeps the current z. Only ApplyPosition pins z to 5.5.
        transform.position = new Vector3(m_playerCurPos.x, m_playerCurPos.y, transform.position.z);
        m_disableCollision = false;
    }
    public void Continue()
    {
        Restart();
    }
    public virtual bool IsHitEnabled()
    {
        return true;
    }
    void OnTriggerEnter(Collider other)
    {
        // This flag blocks every kind of trigger, the level end included, not only hits.
        if (m_disableCollision)
        {
            return;
        }
        if (other.name == "Level_End")
        {
            m_manager.LevelCompleted();
        }
        else if (other.name == "Ball_Kick")
        {
            m_manager.LevelEndingBallKick();
            m_ronaldoAnim.Stop();
            m_ronaldoAnim["Kick"].speed = 1.0f;
            m_ronaldoAnim.Play("Kick");
        }
        else if (other.name == "Jump_detector")
        {
            m_manager.m_track.GoalKeeperJump();
        }
        else if (other.name == "Ball_collider")
        {
            m_manager.GoalKeeperCam();
        }
        else // All the other stuff
        {
            // Subclasses can return false to ignore hits. The base class returns true.
            if (IsHitEnabled())
            {
                if (m_sndHit)
                {
                    AudioSource.PlayClipAtPoint(m_sndHit, Vector3.zero);
                }
                m_manager.PlayerHit();
                ControlObstacle co = null;
                // Walks up from the touched collider, itself included, to the first transform that
                // has a ControlObstacle, so a collider on a child object still finds its obstacle.
                for (Transform t = other.transform; (co == null) && t; t = t.parent)
                {
                    co = t.GetComponent<ControlObstacle>();
                }
                if (co != null)
                {
                    // The order of checks matters: defenders first, then names containing "_Car",
                    // then the bonus position. A car with a Top bonus therefore still plays the
                    // plain fall.
                    if (co is ControlObstacleDefender)
                    {
                        if (((ControlObstacleDefender)co).IsAttack())
                        {
                            m_ronaldoAnim.Play("Fall_up");
                        }
                        else
                        {
                            m_ronaldoAnim.Play("Fall");
                        }
                    }
                    else if (co.name.Contains("_Car"))
                    {
                        m_ronaldoAnim.Play("Fall");
                    }
                    else if (co.m_bonusPosition == BonusPosition.Top)
                    {
                        m_ronaldoAnim.Play("Fall_up");
                    }
                    else if (co.m_bonusPosition == BonusPosition.Bottom)
                    {
                        m_ronaldoAnim.Play("Fall_down");
                    }
                    else
                    {
                        m_ronaldoAnim.Play("Fall");
                    }
                }
                else
                {
                    m_ronaldoAnim.Play("Fall");
                }
            }
        }
    }
    public void ApplyPosition()
    {
        transform.position = new Vector3(m_playerCurPos.x, m_playerCurPos.y, 5.5f);
    }
	public virtual void Update()
	{
        if (m_manager.m_playState != PlayState.Playing)
        {
            return;
        }
        ApplyPosition();
        if (m_manager.m_magnetTimer <= 0f)
        {
            // Without a magnet the sensor is 1.5 by 1.5. With one, magnet range skill sets the
            // width and height from 6 to 15, so skill 0.5 gives 10.5. The depth stays at 3.
            m_sensorBonus.size = new Vector3(1.5f, 1.5f, 3f);
        }
        else
        {
            float range = Mathf.Lerp(6f, 15f, m_manager.SkillMagnetRange);
            m_sensorBonus.size = new Vector3(range, range, 3f);
        }
	}
    public virtual void LateUpdate()
    {
        // Pins the shadow to a world height of 0.25 every frame, even outside play, and leaves its
        // x and z unchanged.
        m_shadow.position = new Vector3(m_shadow.position.x, 0.25f, m_shadow.position.z);

        if (m_manager.m_playState != PlayState.Playing)
        {
            return;
        }
        float dt = Time.deltaTime;
        // The x target is a lane index times the lane width, so lane -1 with width 2.5 eases
        // toward -2.5. The y target adds any extra height a subclass reports.
        m_playerCurPos.x = g_Misc.InterpolReal(m_playerCurPos.x, m_playerTgtPos.x * m_manager.m_track.m_laneWidth, m_speedMove.x, dt);
        m_playerCurPos.y = g_Misc.InterpolReal(m_playerCurPos.y, m_playerTgtPos.y + GetExtraHeight(), m_speedMove.y, dt);        
    }
    public virtual float GetExtraHeight()
    {
        return 0f;
    }
    public void PlayerStumble()
    {
        // A stumble needs a non-zero m_lastDirection, and its sign picks the right or left
        // animation. Setting it back to 0 afterwards means a repeat call does nothing until
        // m_lastDirection is set again.
        if ((m_manager.m_playState != PlayState.GameOver) && (m_lastDirection != 0))
        {
            if (m_lastDirection > 0)
            {
                m_ronaldoAnim.Play("Stumble_right");
                Missions.instance.OnChangeState(1, MissionType.Stumble, true);
            }
            else if (m_lastDirection < 0)
            {
                m_ronaldoAnim.Play("Stumble_left");
                Missions.instance.OnChangeState(1, MissionType.Stumble, true);
            }
            m_lastDirection = 0;
            m_manager.m_track.StumbleSpeedDown();
            AudioSource.PlayClipAtPoint(m_sndStumble, Vector3.zero);
        }
    }
}
