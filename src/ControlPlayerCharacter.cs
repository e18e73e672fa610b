/*
 * Turns arrow keys and touch flicks into lane changes, jumps and slides, and plays the matching
 * animations and sounds. It also switches the bonus particle effects on or off from manager
 * timers. Side sensor triggers count blockers. A lane change that is denied while blocked stays
 * queued for a short time and is retried each frame. Input waits until the intro animation ends,
 * and Update always finishes by calling base.Update once playing.
 */
using UnityEngine;
using System.Collections;

public class ControlPlayerCharacter : ControlPlayer {

	/// <summary>
	/// Used twice: as seconds a denied lane change stays queued, and as the fraction of lane width
	/// the player must be within to change lane.
	/// </summary>
	private const float m_forceDirOnDeniedTime = 0.25f;
	
	public AudioClip m_sndJump;
	public AudioClip m_sndSlide;
	public AudioClip m_sndMove;
	public Transform[] m_fxBonusMult2X;
	public Transform m_fxBonusMagnet;
	public Transform m_fxBonusSuperDash;
	
	/// <summary>
	/// Armed when all fingers lift and cleared after one flick is recognised, so each touch gives
	/// at most one move.
	/// </summary>
	private bool m_detectFlick;
	/// <summary>
	/// Position at the start of the current touch, compared with later positions.
	/// </summary>
	private Vector2 m_lastTouchPos = new Vector2(0, 0);

	private System.Collections.ArrayList m_touchFingers = new System.Collections.ArrayList();
	private bool m_firstTouch;

	

	/// <summary>
	/// Counters rather than flags, so overlapping blockers keep a side blocked until every one has
	/// left. Moving to that side is allowed only at 0 or below.
	/// </summary>
	public int m_blockRight;
	public int m_blockLeft;
	/// <summary>
	/// Time left for a queued lane change. It decreases every playing frame.
	/// </summary>
	private float m_forceLeft;
	private float m_forceRight;

	[HideInInspector]
	public bool m_startAnim = false;
	
	// Use this for initialization
	protected override void Start () {
		base.Start();

		m_startAnim = false;
		m_blockRight = 0;
		m_blockLeft = 0;
		
		m_touchFingers.Clear();
	}

	

	public override void Restart() {
		m_detectFlick = false;
		m_firstTouch = false;
		m_blockRight = 0;
		m_blockLeft = 0;
		// The intro replays, so input stays off again until it finishes.
		m_startAnim = true;
		
		m_ronaldoAnim.Stop();
		m_ronaldoAnim.Play("Start_game");
		
		m_touchFingers.Clear();
		
		base.Restart();
	}
	
	public void TriggerOn_Sensor_Right() {
		m_blockRight++;
	}

	public void TriggerOff_Sensor_Right() {
		m_blockRight--;
	}

	public void TriggerOn_Sensor_Left() {
		m_blockLeft++;
	}

	public void TriggerOff_Sensor_Left() {
		m_blockLeft--;
	}

	// Update is called once per frame
	public override void Update() {
		
		float deltaTime = Time.deltaTime;
		
		if (m_fxBonusMult2X!=null) {
			foreach (Transform fx in m_fxBonusMult2X) {
				ParticleSystem ps = fx.GetComponent<ParticleSystem>();
				// Loops and emits only while playing, after the manager's player intro, with no
				// goalkeeper camera, no super kick, and the multiplier timer running. Otherwise it
				// is stopped.
				ps.loop = (!m_manager.m_player.m_startAnim && !m_manager.m_camGoalKeeper && m_manager.m_superKickTimer<=0 && m_manager.m_playState==PlayState.Playing) && m_manager.m_multTotalTimer>0;
				ParticleSystem.EmissionModule em = ps.emission;
				em.enabled = ps.loop;
				if (!ps.loop && ps.isPlaying) ps.Stop();
				if (ps.loop && !ps.isPlaying) ps.Play();
			}
		}
		
		if (m_fxBonusMagnet != null) {
			ParticleSystem ps = m_fxBonusMagnet.GetComponent<ParticleSystem>();
			// Same rule, gated by the magnet timer.
			ps.loop = (!m_manager.m_player.m_startAnim && !m_manager.m_camGoalKeeper && m_manager.m_superKickTimer<=0 && m_manager.m_playState==PlayState.Playing) && m_manager.m_magnetTimer>0;
			ParticleSystem.EmissionModule em = ps.emission;
			em.enabled = ps.loop;
			if (!ps.loop && ps.isPlaying) ps.Stop();
			if (ps.loop && !ps.isPlaying) ps.Play();
		}
		
		if (m_fxBonusSuperDash != null) {
			ParticleSystem ps = m_fxBonusSuperDash.GetComponent<ParticleSystem>();
			// Same rule, gated by the super dash timer.
			ps.loop = (!m_manager.m_player.m_startAnim && !m_manager.m_camGoalKeeper && m_manager.m_superKickTimer<=0 && m_manager.m_playState==PlayState.Playing) && m_manager.m_superDashTimer>0;
			ParticleSystem.EmissionModule em = ps.emission;
			em.enabled = ps.loop;
			if (!ps.loop && ps.isPlaying) ps.Stop();
			if (ps.loop && !ps.isPlaying) ps.Play();
		}
		
		// The effects above run first, so they still switch off when play stops.
		if (m_manager.m_playState != PlayState.Playing)
			return;
		
		if (m_startAnim) {
			if (m_ronaldoAnim.IsPlaying("Start_game")) {
				return;
			} else {
				m_startAnim = false;
			}
		}
			
		// GetKeyDown, so a held key gives one move.
		bool inputRight = Input.GetKeyDown(KeyCode.RightArrow);
		bool inputLeft = Input.GetKeyDown(KeyCode.LeftArrow);
		bool inputJump = Input.GetKeyDown(KeyCode.UpArrow);
		bool inputSlide = Input.GetKeyDown(KeyCode.DownArrow);
		
		if (Input.touches.Length == 0) {
			m_detectFlick = true;
			m_firstTouch = true;
		}else if (m_detectFlick) {
			foreach (Touch touch in Input.touches) {
				if (m_firstTouch) {
					m_lastTouchPos = touch.position;
					m_firstTouch = false;
				} else {

					// Vertical flicks need more than 20 px and horizontal ones more than 10. For
					// example, (15, -25) has a larger |y| and is below -20, so it slides.
					Vector2 val = touch.position - m_lastTouchPos;

					if (Mathf.Abs(val.y) > Mathf.Abs(val.x)) {
						if (val.y < -20) {
							inputSlide = true;
							m_detectFlick = false;
						}
						else if (val.y > 20) {
							inputJump = true;
							m_detectFlick = false;
						}
					} else {
						if (val.x > 10) {
							inputRight = true;
							m_detectFlick = false;
						}
						else if (val.x < -10) {
							inputLeft = true;
							m_detectFlick = false;
						}
					}
				}
			}
			
		}
		
		//mira si puede cambiar de pista
		
		if (Mathf.Abs(m_playerCurPos.x - m_playerTgtPos.x * m_manager.m_track.m_laneWidth) < m_manager.m_track.m_laneWidth * m_forceDirOnDeniedTime) {
		
			// Either a new press or a queued retry.
			if (inputRight || m_forceRight > 0) {
				m_lastDirection = 1;
				// Turning right drops any queued left move.
				m_forceLeft = 0;
				if (m_blockRight <= 0) {
					m_forceLeft = 0;
					m_forceRight = 0;
					// One lane right, capped at the outermost lane.
					m_playerTgtPos.x = Mathf.Min((m_manager.m_track.m_totalLanes-1) / 2, m_playerTgtPos.x + 1);
					
					// Step sound and animation only when no jump, slide, stumble or dribble
					// jump/slide is playing, so those are not cut off.
					if (!m_ronaldoAnim.IsPlaying("Jump") && !m_ronaldoAnim.IsPlaying("Slide") && !m_ronaldoAnim.IsPlaying("Stumble_right") && !m_ronaldoAnim.IsPlaying("Stumble_left") && 
					!m_ronaldoAnim.IsPlaying("Dribble_jump01") && !m_ronaldoAnim.IsPlaying("Dribble_jump02") && !m_ronaldoAnim.IsPlaying("Dribble_slide01")) {
						if (m_sndMove)
							AudioSource.PlayClipAtPoint(m_sndMove, Vector3.zero);

						if (!m_manager.m_superDash)
							m_ronaldoAnim.Play("Step_right");
						else
							m_ronaldoAnim.Play("Dribble_right");
					}
				} else {
					// Only a fresh press queues a retry, so a retry does not renew itself.
					if (inputRight)
						m_forceRight = m_forceDirOnDeniedTime;
				}
			}
			
			if (inputLeft || m_forceLeft > 0) {
				m_lastDirection = -1;
				m_forceRight = 0;
				if (m_blockLeft <= 0) {
					m_forceLeft = 0;
					m_forceRight = 0;
					m_playerTgtPos.x = Mathf.Max(-(m_manager.m_track.m_totalLanes-1) / 2, m_playerTgtPos.x - 1);
					
					if (!m_ronaldoAnim.IsPlaying("Jump") && !m_ronaldoAnim.IsPlaying("Slide") && !m_ronaldoAnim.IsPlaying("Stumble_right") && !m_ronaldoAnim.IsPlaying("Stumble_left") && 
					!m_ronaldoAnim.IsPlaying("Dribble_jump01") && !m_ronaldoAnim.IsPlaying("Dribble_jump02") && !m_ronaldoAnim.IsPlaying("Dribble_slide01")) {
						if (m_sndMove)
							AudioSource.PlayClipAtPoint(m_sndMove, Vector3.zero);
							
						if (!m_manager.m_superDash)
							m_ronaldoAnim.Play("Step_left");
						else
							m_ronaldoAnim.Play("Dribble_left");
					}
					
				} else {
					if (inputLeft)
						m_forceLeft = m_forceDirOnDeniedTime;
				}
			}
			
		}
		
		// Ignored while the character is already in PlayerJump.
		if (inputJump && !m_characterAnim.IsPlaying("PlayerJump")) {
			m_lastDirection = 0;
			
			
			
			if (m_sndJump)
				AudioSource.PlayClipAtPoint(m_sndJump, Vector3.zero);
			
			m_characterAnim.Play("PlayerJump");
			
			m_ronaldoAnim.Stop();
			
			if (!m_manager.m_superDash)
				m_ronaldoAnim.Play("Jump");
			else
				m_ronaldoAnim.Play("Dribble_jump01");
			
			// Reports the jump to Missions.
			Missions.instance.OnChangeState(1, MissionType.Jump, true);
		}
		
		// Ignored while the character is already in PlayerSlide.
		if (inputSlide && !m_characterAnim.IsPlaying("PlayerSlide")) {
			m_lastDirection = 0;
			
			
			if (m_sndSlide)
				AudioSource.PlayClipAtPoint(m_sndSlide, Vector3.zero);
			
			m_characterAnim.Play("PlayerSlide");
			
			m_ronaldoAnim.Stop();
			
			if (!m_manager.m_superDash)
				m_ronaldoAnim.Play("Slide");
			else
				m_ronaldoAnim.Play("Dribble_slide01");
			
			Missions.instance.OnChangeState(1, MissionType.Slide, true);
			
		}
		
		// Run speed grows with track speed: 0 gives 1 and 0.5 gives 2.
		if (m_characterAnim.GetComponent<Animation>()["Run"]) 
			m_characterAnim.GetComponent<Animation>()["Run"].speed = 1 + 2 * m_manager.m_track.m_speedAmount;
			
		// Once no action animation is playing, go back to Run and clear the last direction.
		if (!m_ronaldoAnim.IsPlaying("Jump") && !m_ronaldoAnim.IsPlaying("Slide") && 
			!m_ronaldoAnim.IsPlaying("Step_right") && !m_ronaldoAnim.IsPlaying("Step_left") && !m_ronaldoAnim.IsPlaying("Stumble_right") && !m_ronaldoAnim.IsPlaying("Stumble_left") && 
			!m_ronaldoAnim.IsPlaying("Dribble_jump01") && !m_ronaldoAnim.IsPlaying("Dribble_jump02") && !m_ronaldoAnim.IsPlaying("Dribble_slide01") && 
			!m_ronaldoAnim.IsPlaying("Dribble_left") && !m_ronaldoAnim.IsPlaying("Dribble_left") && !m_ronaldoAnim.IsPlaying("Dribble_right")) {
			if (!m_ronaldoAnim.IsPlaying("Run"))
				m_ronaldoAnim.Play("Run");
			if (m_lastDirection != 0)
				m_lastDirection = 0;
		}
		
		// Once below zero, the queued retry stops.
		m_forceLeft -= deltaTime;
		m_forceRight -= deltaTime;
		
		base.Update();
	}
}
