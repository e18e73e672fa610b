/*
 * Moves the ball's target position from arrow keys and touch drags, and lets physics take over
 * once the goalkeeper saves it. Update adds the input to two axis values. LateUpdate uses them
 * once to move the clamped target, zeroes them, and then calls the base class. The extra height
 * eases up toward m_maxSuperKickHeight while the manager's super kick timer runs, and back to 1
 * otherwise.
 */
using UnityEngine;

public class ControlPlayerBall : ControlPlayer {
	public static float m_maxSuperKickHeight = 8.0f;

	/// <summary>
	/// Value returned by GetExtraHeight. It is eased toward 8 or 1 each frame.
	/// </summary>
	private float m_currSuperKickHeight = 0;
	/// <summary>
	/// Set while no finger is down, so the first frame of a new touch adds no drag.
	/// </summary>
	private bool m_firstTouch;

	[HideInInspector]
	public float m_invulnerableTimer = 0;
	private bool m_ballDefended = false;

	/// <summary>
	/// Input summed during Update and cleared by LateUpdate after use.
	/// </summary>
	private float m_axisHor = 0;
	private float m_axisVer = 0;

	// Use this for initialization
	public override void Restart() {		
		m_firstTouch = false;

		base.Restart ();
		
		m_currSuperKickHeight = 0;
		
		m_ballDefended = false;
		
		// The ball stays kinematic until GoalKeeperDefended turns physics on.
		GetComponent<Rigidbody> ().isKinematic = true;
	}
	
	public void GoalKeeperDefended() {
		// Guard, so repeated saves push the ball only once.
		if (!m_ballDefended) {
			m_ballDefended = true;
			m_disableCollision = true;
			GetComponent<Rigidbody> ().isKinematic = false;
			// Knocks the ball back along -z with a random sideways force between -75 and 75.
			GetComponent<Rigidbody> ().AddForce (new Vector3 (Random.Range (-75f, 75f), 15, -350));
			
			if (m_sndHit)
				AudioSource.PlayClipAtPoint (m_sndHit, Vector3.zero);
		
		}
	}

	// Update is called once per frame
	public override void Update () {

		// After a save, input and movement stop and the ball is left to physics.
		if (m_manager.m_playState != PlayState.Playing || m_ballDefended)
			return;
	
		float deltaTime = Time.deltaTime;
		
		// Counts down each playing frame and may go negative. Only a value above 0 blocks hits.
		m_invulnerableTimer -= deltaTime;
		
		// Each held key adds 1 per frame, so opposite keys cancel.
		m_axisHor += (Input.GetKey(KeyCode.RightArrow)?1:0) + (Input.GetKey(KeyCode.LeftArrow)?-1:0);
		m_axisVer += (Input.GetKey(KeyCode.UpArrow)?1:0) + (Input.GetKey(KeyCode.DownArrow)?-1:0);
		
		if (Input.touches.Length==0) {
			m_firstTouch = true;
		}else {
			foreach (Touch touch in Input.touches) {
				if (m_firstTouch) {
					m_firstTouch = false;
				} else {
					// A drag of 40 px in a 0.02 s frame adds 40*0.02*5 = 4.
					Vector2 val = touch.deltaPosition;
					float deltaSpeed = 5;
					
					m_axisHor += val.x * Time.deltaTime * deltaSpeed;
					m_axisVer += val.y * Time.deltaTime * deltaSpeed;
				}
				
			}
			
		}
		
		base.Update ();
	}

	

	public override float GetExtraHeight() {
		return m_currSuperKickHeight;
	}

	public override bool IsHitEnabled() {
		return !(m_invulnerableTimer > 0 || m_ballDefended);
	}

	public override void LateUpdate () {
		
		if (m_manager.m_playState != PlayState.Playing || m_ballDefended)
			return;
		
		float deltaTime = Time.deltaTime;
		
		// With 3 lanes the target stays within -1..1.
		m_playerTgtPos.x = Mathf.Clamp(m_playerTgtPos.x + m_axisHor * deltaTime * 4, -(m_manager.m_track.m_totalLanes-1)/2, (m_manager.m_track.m_totalLanes-1)/2);
		m_playerTgtPos.y = Mathf.Clamp(m_playerTgtPos.y + m_axisVer * deltaTime * 4, -1.5f, 0.5f);
		m_axisHor = 0;
		m_axisVer = 0;
		
		// Rate 8 for both easing directions.
		if (m_manager.m_superKickTimer > 0) m_currSuperKickHeight = g_Misc.InterpolReal(m_currSuperKickHeight, m_maxSuperKickHeight, 8, deltaTime);
		else m_currSuperKickHeight = g_Misc.InterpolReal(m_currSuperKickHeight, 1, 8, deltaTime);
		
		base.LateUpdate();
	}

	public void ResetBallHeight() {
		// Snaps to the resting height without easing.
		m_currSuperKickHeight = 1;
	}
}
