/*
 * A defender obstacle that either sidesteps between lanes on a random timer or charges down the
 * track and then slides. Update picks the target lane and the motion in z. LateUpdate eases
 * m_curPos toward the target lane, and the next Update writes it into the position. The standing
 * and crouching colliders swap according to whether the defender has slid. The player's hit code
 * reads that state through IsAttack.
 */
using UnityEngine;

public class ControlObstacleDefender : ControlObstacle
{
	public Animation m_defenderAnim;
    public float m_moveTimerMin = 1f;
    public float m_moveTimerMax = 1f;
	[HideInInspector]
	public float m_curPos;
	[HideInInspector]
	public int m_tgtPos;
	private int m_moveDir;
    private float m_startTimer = 0f;
    private bool m_running;
    private bool m_slided;
    public GameObject m_collisionStand;
    public GameObject m_collisionCrouch;

    private int m_minLane = -2;
    private int m_maxLane = 2;
    private float m_laneWidth = 2.5f;
    private float m_moveTimer;
    private bool m_firstRun = true;

    public bool IsAttack()
    {
        return m_slided;
    }

    public override void InitLanePositioning(int minLane, int maxLane, float laneWidth)
    {
        // An integer Random.Range excludes its top bound, so the direction comes out as -1 or 1.
        m_moveDir = Random.Range(0, 2) == 0 ? -1 : 1;
        m_minLane = minLane;
        m_maxLane = maxLane;
        m_laneWidth = laneWidth;

        int lane = Random.Range(m_minLane, m_maxLane + 1);
        m_tgtPos = lane;
        m_curPos = m_tgtPos * laneWidth;
        transform.position = new Vector3(m_curPos, transform.position.y, transform.position.z);
        m_startTimer = 0f;
        // One defender in three starts out running, since only 0 of the values 0 to 2 counts.
        m_running = Random.Range(0, 3) == 0;
        m_firstRun = true;
        m_slided = false;
    }

	protected override void Start()
	{
		base.Start();
		m_minLane = m_manager.m_track.m_minLane;
		m_maxLane = m_manager.m_track.m_maxLane;
		// Moves each edge of the lane range inward past barred lanes. For example, with lanes -2
		// to 2 and lanes -2 and -1 barred, the minimum becomes 0. Only the edges move, so a barred
		// lane in the middle can still be reached.
		for (int i = -2; i <= 2; i++)
		{
			if (IsInvalidLane(i) && m_minLane == i)
			{
				m_minLane++;
			}
		}
        for (int i = 2; i >= -2; i--)
		{
			if (IsInvalidLane(i) && m_maxLane == i)
			{
				m_maxLane--;
			}
		}
        InitLanePositioning(m_minLane, m_maxLane, m_manager.m_track.m_laneWidth);
	}
	
	public override void Update()
	{
		bool makeLeft = false;
		bool makeRight = false;
        bool makeSlide = true;

        // Outside play, or while the player's start animation runs, the defender stands idle and
        // nothing else runs this frame, not even the position write.
        if ((m_manager.m_playState != PlayState.Playing) || m_manager.m_player.m_startAnim)
        {
            if (m_defenderAnim.IsPlaying("Run"))
            {
                m_defenderAnim.Play("Idle");
            }
            return;
        }
        if (m_collisionStand.activeSelf != !m_slided)
        {
            NGUITools.SetActive(m_collisionStand, !m_slided);
        }
        // makeSlide stays true in this method, so the crouch collider is on exactly when the
        // defender has slid.
        if (m_collisionCrouch.activeSelf != (m_slided == makeSlide))
        {
            NGUITools.SetActive(m_collisionCrouch, m_slided == makeSlide);
        }

        float dt = Time.deltaTime;
        // The activation distance shrinks with the level. Levels 0 to 2 give 100, level 3 gives
        // 95, and from level 9 on the clamp holds it at 80. The division is by whole numbers.
        float zMax = Mathf.Clamp(100f - ((m_manager.m_levelCount - 1) / 2) * 5f, 80f, 100f);

        m_startTimer -= dt;
        // InitLanePositioning sets this timer to 0 and it only counts down, so the check passes
        // from the first frame of play.
        if (m_startTimer < 0f) 
        {
            if (transform.position.z < zMax) 
            {
                if (m_running) 
                {
                    if (m_firstRun)
                    {
                        m_firstRun = false;
                        m_defenderAnim.Stop();
                        m_defenderAnim.Play("Run");
                    }
                    // Within 35 units the run turns into a slide. m_slided stays true until
                    // InitLanePositioning runs again, so the defender keeps moving and stops
                    // stepping sideways.
                    if (transform.position.z < 35f)
                    {
                        m_defenderAnim.Stop();
                        m_defenderAnim.Play("Slide");
                        m_running = false;
                        m_slided = true;
                    }
                }
                else if (!m_slided)
                {
                    m_moveTimer -= dt;
                    if (m_moveTimer <= 0f)
                    {
                        m_moveTimer = Mathf.Lerp(m_moveTimerMin, m_moveTimerMax, Random.Range(0f, 1f));
                        // When the defender stands in the player's target lane, is within 50 units
                        // and the level is past 2, it starts a run instead of stepping.
                        if (Mathf.Abs(m_tgtPos - m_manager.m_player.m_playerTgtPos.x) < 0.01f
                            && transform.position.z < 50f && m_manager.m_levelCount > 2)
                        {
                            m_running = true;
                        }
                        else if ((m_tgtPos > m_minLane) && (m_tgtPos < m_maxLane))
                        {
                            if (m_moveDir == 1)
                            {
                                makeLeft = true;
                            }
                            else
                            {
                                makeRight = true;
                            }
                        }
                        else
                        {
                            // At an edge the defender flips m_moveDir and steps back inward. A
                            // range of one lane leaves it in place, because the clamp below holds
                            // the target.
                            if (m_tgtPos <= m_minLane)
                            {
                                m_moveDir *= -1;
                                makeLeft = true;
                            }
                            else
                            {
                                m_moveDir *= -1;
                                makeRight = true;
                            }
                        }
                    }
                }
                // Running and sliding both move the defender toward negative z at 20 units per
                // second.
                if (m_running || m_slided)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - dt * 20f);
                }
            }
        }
        if (makeLeft)
        {
            // A "left" step raises the lane index by one, held to m_maxLane. A "right" step lowers
            // it, held to m_minLane. Both step animations play at 1.5 times speed.
            m_tgtPos = Mathf.Min(m_maxLane, m_tgtPos + 1);
            if (m_defenderAnim)
            {
                m_defenderAnim.Stop();
                m_defenderAnim["Step_left"].speed = 1.5f;
                m_defenderAnim.Play("Step_left");
            }
        }
        if (makeRight)
        {
            m_tgtPos = Mathf.Max(m_minLane, m_tgtPos - 1);
            if (m_defenderAnim)
            {
                m_defenderAnim.Stop();
                m_defenderAnim["Step_right"].speed = 1.5f;
                m_defenderAnim.Play("Step_right");
            }
        }
		transform.position = new Vector3(m_curPos, transform.position.y, transform.position.z);
	}

	void LateUpdate()
	{
		float dt = Time.deltaTime;
		// Eases the x position toward the target lane at rate 5. Update applies the result on the
		// next frame.
		m_curPos = g_Misc.InterpolReal(m_curPos, m_tgtPos * m_laneWidth, 5f, dt);
	}
}
