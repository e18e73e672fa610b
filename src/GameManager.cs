/*
 * Runs a play session: play state, stars, the star multiplier, power-up timers, three looping
 * sounds, the main camera, and the switch between the running character and the ball. Start picks
 * the first scenery indices and a country at random. Restart, Continue and PlayNextLevel reset
 * state and call into the track, player and ball, and the parity of m_levelCount chooses between
 * the odd and even scenery lists. Update counts timers down only while Playing and rebuilds the
 * multiplier every frame. LateUpdate then eases the camera toward a target taken from whichever of
 * the player or the ball is active.
 */
using System;
using System.Collections;
using ChartboostSDK;
using UnityEngine;

public class GameManager : MyMonoBehaviour
{
    /// <summary>
    /// Upper bound for the scenery loop's fade-in in Update. The ball-mode and super-dash loops
    /// fade up to 1 instead.
    /// </summary>
    private const float m_sceneryLoopMaxVolume = 0.5f;

    public GameSeason m_testGameSeason = GameSeason.None;

    public string m_firstSceneryName = string.Empty;
    public string[] m_oddSceneryNames;
    public string[] m_evenSceneryNames;
    /// <summary>
    /// The First indices are drawn once in Start and restored by Restart. The Count indices are the
    /// current positions, which PlayNextLevel advances with wrap-around.
    /// </summary>
    private int m_oddSceneryFirst;
    private int m_evenSceneryFirst;
    private int m_oddSceneryCount;
    private int m_evenSceneryCount;
    public Country[] m_countries;
    private int m_selectedCountry;

    public Camera m_bgCam;
    public Renderer m_bgQuad;

    /// <summary>
    /// UpdateCamDist overwrites this with 125 on every frame, so the initial 150 lasts only until
    /// Start.
    /// </summary>
    [HideInInspector] public float m_cameraMaxDist = 150f;

    public ControlPlayerCharacter m_player;
    public ControlPlayerBall m_ball;

    public AudioClip[] m_sndCollectibleAwake;
    [HideInInspector] public int m_sndCollectibleIndex = 0;
    public AudioClip m_sndSceneryLoop;
    private AudioSource m_srcSceneryLoop;
    public AudioClip m_sndBallKick;
    public AudioClip m_sndBallModeLoop;
    private AudioSource m_srcBallModeLoop;
    public AudioClip m_sndSuperDash;
    public AudioClip m_sndSuperDashLoop;
    private AudioSource m_srcSuperDashLoop;
    public AudioClip m_sndGoal;

    [HideInInspector] public float m_magnetTimer;
    [HideInInspector] public float m_superKickTimer;
    /// <summary>
    /// A value of -1 means no kick countdown is running. LevelEndingBallKick and SuperKick set it
    /// to 1.2 seconds, and Update enters ball mode once it drops below zero.
    /// </summary>
    private float m_activateKickTimer = -1f;
    /// <summary>
    /// Holds the requested super-kick duration until the countdown ends, then is copied into
    /// m_superKickTimer. It is 0 for the level-ending kick, so that kick adds no multiplier or
    /// bonus.
    /// </summary>
    private float m_auxSuperKickTimer;
    [HideInInspector] public bool m_ballMode;
    [HideInInspector] public float m_superDashTimer;
    [HideInInspector] public float m_superDashCounter;
    [HideInInspector] public bool m_superDash;
    [HideInInspector] public Texture m_bgTex;
    [HideInInspector] public ControlTrack m_track;

    [HideInInspector] public PlayState m_playState;
    [HideInInspector] public int m_stars;
    private int _m_mult = 1;
    public delegate void OnMultiplyerChange(int multiplyer);
    public OnMultiplyerChange onMultiplyerChange;
    [HideInInspector]
    public int m_mult
    {
        get { return _m_mult; }
        // Listeners run on every assignment, even when the value is unchanged. Update assigns 1
        // and then doubles the value in steps, so listeners see each intermediate value on every
        // frame.
        set
        {
            _m_mult = value;
            if (onMultiplyerChange != null)
            {
                onMultiplyerChange(value);
            }
        }
    }
    /// <summary>
    /// Each entry is a MultTimer with a count and a remaining time. The multiplier is 2 raised to
    /// the sum of all the counts.
    /// </summary>
    [HideInInspector] public ArrayList m_multTimers = new ArrayList();
    [HideInInspector] public float m_multTotalTimer;
    [HideInInspector] public float m_distPoints;
    [HideInInspector] public float m_meters;
    [HideInInspector] public float m_gameOverTimer = -1f;
    /// <summary>
    /// Starts at 1 and grows by one on each Continue, up to a limit of 16.
    /// </summary>
    [HideInInspector] public int m_continueBallsCost = 1;

    [HideInInspector] public bool m_pausedGame;
    [HideInInspector] public bool m_startIAP;
    [HideInInspector] public bool m_itemPurchased;

    public EffectPlin plin;

    public int m_levelCount { get; private set; }

    public static GameManager instance { get; private set; }

    [SerializeField] private AnimationCurve slowdownCurve;
    /// <summary>
    /// Id of the running slowdown tween, or -1 when none is running.
    /// </summary>
    private int slowId = -1;

    #region ++++++++ Season patch

    public GameSeason GetGameSeason()
    {
        return m_testGameSeason;
    }

    /// <summary>
    /// With the tutorial on, the level count is forced to 0 and the fixed name "Tutorial" is
    /// returned. Otherwise an odd level count reads the odd list and an even count reads the even
    /// list. For example, level 1 uses m_oddSceneryNames[m_oddSceneryCount].
    /// </summary>
    public string GetSceneryName()
    {
        if (g_Savegame.m_playerSG.ShowTutorial)
        {
            m_levelCount = 0;
            return "Tutorial";
        }
        else
        {
            if ((m_levelCount & 1) == 1) return m_oddSceneryNames[m_oddSceneryCount];
            return m_evenSceneryNames[m_evenSceneryCount];
        }
    }

    #endregion

    [HideInInspector] public bool m_camGoalKeeper = false;

    private void Awake()
    {
        // Set in Awake so that other scripts can use the instance from their own Start.
        instance = this;
        m_mult = 1;

        g_Bootstrap.InitQualitySettings();
        // set curveFX global parameters
        Shader.SetGlobalVector("_CurveFX", new Vector4(-20, -20, 0, 0));

        // Awake needs Camera.main to exist and to carry a ControlTrack component.
        m_track = Camera.main.GetComponent<ControlTrack>();
    }

    protected override void Start()
    {
        base.Start();

        m_bgQuad.GetComponent<Renderer>().enabled = true;

        //initialize audio sound
        m_srcSceneryLoop = gameObject.AddComponent<AudioSource>();
        // The scenery loop has no clip yet. Restart and PlayNextLevel assign the clip of the
        // current scenery.
        m_srcSceneryLoop.clip = null;
        m_srcSceneryLoop.loop = true;
        m_srcSceneryLoop.volume = 0f;
        m_srcSceneryLoop.Stop();
        // The ball-mode and super-dash loops play from the start at volume 0. Update only fades
        // their volume up and down.
        m_srcBallModeLoop = gameObject.AddComponent<AudioSource>();
        m_srcBallModeLoop.clip = m_sndBallModeLoop;
        m_srcBallModeLoop.loop = true;
        m_srcBallModeLoop.volume = 0f;
        m_srcBallModeLoop.Play();
        m_srcSuperDashLoop = gameObject.AddComponent<AudioSource>();
        m_srcSuperDashLoop.clip = m_sndSuperDashLoop;
        m_srcSuperDashLoop.loop = true;
        m_srcSuperDashLoop.volume = 0f;
        m_srcSuperDashLoop.Play();

        m_pausedGame = false;

        //initialize scene
        m_selectedCountry = UnityEngine.Random.Range(0, m_countries.Length);

        // Random.Range with int arguments excludes the upper bound, so each index falls inside its
        // array.
        m_oddSceneryFirst = UnityEngine.Random.Range(0, m_oddSceneryNames.Length);
        // On the first run, while the stored flag is still 0, the flag is set and the odd sequence
        // starts at index 0. Later runs start at a random index.
        if (PlayerPrefs.GetInt("SETCARNIVALLEVEL", 0) == 0)
        {
            PlayerPrefs.SetInt("SETCARNIVALLEVEL", 1);
            m_oddSceneryFirst = 0;
        }
        m_evenSceneryFirst = UnityEngine.Random.Range(0, m_evenSceneryNames.Length);

        m_oddSceneryCount = m_oddSceneryFirst;
        m_evenSceneryCount = m_evenSceneryFirst;
        m_playState = PlayState.Waiting;

        UpdateCamDist();
    }

    /// <summary>
    /// Called from Update on every frame, so the far clip plane stays at 125 whatever else changes
    /// it.
    /// </summary>
    private void UpdateCamDist()
    {
        m_cameraMaxDist = 125;
        Camera.main.farClipPlane = m_cameraMaxDist;
    }

    public Country getSelectedCountry()
    {
        return m_countries[m_selectedCountry];
    }

    public float SkillMagnetTime
    {
        // Skill levels from the save are divided by the maximum level, 5, and clamped to 0..1. For
        // example, level 3 gives 0.6 and level 7 gives 1. The empty setter ignores writes.
        get { return Mathf.Clamp(g_Savegame.m_playerSG.MagnetTime / (float)SaveGamePlayer.m_maxSkillLevels, 0, 1); }
        set { }
    }
    public float SkillMagnetRange
    {
        get { return Mathf.Clamp(g_Savegame.m_playerSG.MagnetRange / (float)SaveGamePlayer.m_maxSkillLevels, 0, 1); }
        set { }
    }
    public float SkillMultiplierTime
    {
        get { return Mathf.Clamp(g_Savegame.m_playerSG.MultiplierTime / (float)SaveGamePlayer.m_maxSkillLevels, 0, 1); }
        set { }
    }
    public float SkillSuperKickTime
    {
        get { return Mathf.Clamp(g_Savegame.m_playerSG.SuperKickTime / (float)SaveGamePlayer.m_maxSkillLevels, 0, 1); }
        set { }
    }
    public float SkillSuperDashTime
    {
        get { return Mathf.Clamp(g_Savegame.m_playerSG.SuperDashTime / (float)SaveGamePlayer.m_maxSkillLevels, 0, 1); }
        set { }
    }

    public void Restart()
    {
        const bool setball = true;

        // The first real level is 1, which is odd, so it uses the odd list. A tutorial session
        // starts at 0.
        m_levelCount = g_Savegame.m_playerSG.ShowTutorial ? 0 : 1;
        m_continueBallsCost = 1;
        
        m_selectedCountry = UnityEngine.Random.Range(0, m_countries.Length);
        
        m_oddSceneryCount = m_oddSceneryFirst;
        m_evenSceneryCount = m_evenSceneryFirst;

		// The track restarts before its current scenery's loop clip is read on the next lines.
		m_track.Restart();

        //setup scene
        m_srcSceneryLoop.Stop();
        m_srcSceneryLoop.clip = m_track.m_currScenery.m_sndLoop;
        if (m_srcSceneryLoop.clip != null)
        {
            m_srcSceneryLoop.Play();
        }

        m_playState = PlayState.Playing;
        m_stars = 0;
        m_distPoints = 0f;
        m_meters = 0;
        m_superDash = false;
        m_superDashCounter = 0;
        m_superDashTimer = 0;
        m_ballMode = false;
        m_magnetTimer = 0;
        m_mult = 1;
        m_multTimers.Clear();
        m_multTotalTimer = 0f;
        // m_ballMode has just been set to false, so the player is shown and the ball is hidden.
        NGUITools.SetActive(m_player.gameObject, !m_ballMode);
        NGUITools.SetActive(m_ball.gameObject, m_ballMode == setball);
        m_player.Restart();
        m_ball.Restart();
        m_pausedGame = false;

        // Makes the next LateUpdate place the camera on its target at once instead of easing
        // toward it.
        m_camRestart = true;

        m_camGoalKeeper = false;
    }

    public void Finish()
    {
        m_track.Finish();
        m_srcSceneryLoop.Stop();
    }

    /// <summary>
    /// Resumes after a game over. Stars, distance, level, sceneries and multiplier timers are kept,
    /// and only the dash, kick and ball mode are cleared.
    /// </summary>
    public void Continue()
    {
        const bool setball = true;

        m_track.Continue();

        m_playState = PlayState.Playing;
        m_superDash = false;
        m_ballMode = false;
        m_superDashTimer = 0;
        m_superKickTimer = 0;

        NGUITools.SetActive(m_player.gameObject, !m_ballMode);
        NGUITools.SetActive(m_ball.gameObject, m_ballMode == setball);
        m_player.Continue();
        m_ball.Continue();
        m_pausedGame = false;

        m_camRestart = true;

        m_camGoalKeeper = false;

        // With the limit of 16, the cost goes 1, 2, 3 and so on, and stays at 16 from the
        // sixteenth Continue onward.
        m_continueBallsCost++;
        if (m_continueBallsCost > 16)
            m_continueBallsCost = 16;
    }

    /// <summary>
    /// Advances the list of the level just finished before the count is incremented. From count 1,
    /// the odd index moves and count becomes 2, which reads the even list at its current index. The
    /// next time an odd level comes, it uses the next odd name. When the count is 0 (tutorial or
    /// LevelJump), both indices go back to their first values and the next level is 1.
    /// </summary>
    public void PlayNextLevel()
    {
        const bool setball = true;

        //next country
        if (m_levelCount == 0)
        {
            m_oddSceneryCount = m_oddSceneryFirst;
            m_evenSceneryCount= m_evenSceneryFirst;
        }
        else if ( (m_levelCount & 1) != 0 )
        {
            m_oddSceneryCount = (m_oddSceneryCount + 1) % m_oddSceneryNames.Length;
        }
        else
        {
            m_evenSceneryCount = (m_evenSceneryCount + 1) % m_evenSceneryNames.Length;
        }

        m_levelCount++;
        m_selectedCountry = (m_selectedCountry + 1) % m_countries.Length;
        m_playState = PlayState.Playing;
        m_superDash = false;
        m_ballMode = false;
        m_superDashTimer = 0;
        m_superKickTimer = 0;
        // The track must move to the next scenery before m_currScenery's loop clip is read below.
        m_track.NextScenery();

        m_srcSceneryLoop.Stop();
        m_srcSceneryLoop.clip = m_track.m_currScenery.m_sndLoop;
        if (m_srcSceneryLoop.clip != null)
        {
            m_srcSceneryLoop.Play();
        }
        NGUITools.SetActive(m_player.gameObject, !m_ballMode);
        NGUITools.SetActive(m_ball.gameObject, m_ballMode == setball);
        m_player.Restart();
        m_ball.Restart();

        m_camRestart = true;

        m_camGoalKeeper = false;
    }

    /// <summary>
    /// Tweens a value from 0 to 1 over slowdowntime. Each step sets Time.timeScale from the curve
    /// and sepia to 2 - 2 × timeScale, so a timeScale of 1 gives 0 and 0.5 gives 1. When the tween
    /// completes, both are reset to normal.
    /// </summary>
    public void Slowdown(float slowdowntime)
    {
        // A slowdown that is still running is cancelled, so that two tweens do not both write
        // timeScale.
        if (slowId > 0)
        {
            LeanTween.cancel(slowId);
        }

        var tweenDescr = LeanTween.value(gameObject, 
            (val) =>
            {
                GameTone.sepia = 2f - (Time.timeScale = slowdownCurve.Evaluate(val)) * 2f;
            }, 
            0f, 1f, slowdowntime).setEase(LeanTweenType.easeInOutQuad).setOnComplete(() =>
            {
                GameTone.sepia = 0f;
                slowId = -1;
                Time.timeScale = 1f;
            });

        slowId = tweenDescr.id;
    }

    /// <summary>
    /// The slowdown tween is paused, because its update would otherwise write a new timeScale over
    /// the 0 set here.
    /// </summary>
    public void PauseGame()
    {
        if (slowId > 0)
        {
            LeanTween.pause(slowId);
        }

        m_pausedGame = true;
        Time.timeScale = 0f;
        // While paused, deltaTime is 0, so Update's fades keep these volumes at 0. After resuming,
        // they rise again at 3 per second.
        m_srcSceneryLoop.volume = 0f;
        m_srcBallModeLoop.volume = 0f;
        m_srcSuperDashLoop.volume = 0f;
    }

    public void ResumeGame()
    {
        m_pausedGame = false;
        Time.timeScale = 1f;

        // The resumed tween sets timeScale back to its curve value on its next step, replacing the
        // 1 set above.
        if (slowId > 0)
        {
            LeanTween.resume(slowId);
        }
    }

    public void LevelCompleted()
    {
        m_playState = PlayState.LevelCompleted;
        if (m_sndGoal != null) AudioSource.PlayClipAtPoint(m_sndGoal, Vector3.zero);
    }

    public void LevelJump()
    {
        m_playState = PlayState.LevelCompleted;
        if (m_sndGoal != null) AudioSource.PlayClipAtPoint(m_sndGoal, Vector3.zero);
		// A count of 0 makes the next PlayNextLevel reset both scenery indices to their first
		// values.
		m_levelCount = 0;
    }

    public void PlayerHit()
    {
        SnapPlayerToTrack();
        // In ball mode the game-over timer is 0, otherwise 2.
        m_gameOverTimer = m_ballMode ? 0f : 2f;
        m_superDash = false;
        m_superDashTimer = 0f;
        m_superKickTimer = 0f;
        m_playState = PlayState.GameOver;
    }

    public void GoalKeeperCam()
    {
        m_camGoalKeeper = true;
        m_ball.GoalKeeperDefended();
        m_gameOverTimer = 2;
        m_playState = PlayState.GameOver;
    }

    /// <summary>
    /// Entering ball mode plays the kick sound and restarts the ball from the player's positions.
    /// Leaving it restarts the player with x rounded to a whole value, so a ball at 1.6 puts the
    /// player at 2. Nothing happens if the mode is unchanged.
    /// </summary>
    public void SetBallMode(bool ballMode)
    {
        if (m_ballMode != ballMode)
        {
            if (!m_ballMode && ballMode) AudioSource.PlayClipAtPoint(m_sndBallKick, Vector3.zero);
            if (!m_ballMode)
            {
                m_ball.Restart();
                m_ball.m_playerCurPos = m_player.m_playerCurPos;
                m_ball.m_playerTgtPos = m_player.m_playerTgtPos;
            }
            else
            {
                m_player.Restart();
                m_player.m_playerCurPos.x = Mathf.Round(m_ball.m_playerCurPos.x);
                m_player.m_playerTgtPos.x = Mathf.Round(m_ball.m_playerTgtPos.x);
            }
            m_ballMode = ballMode;
        }
    }

    public void SetSpecialMode(bool specialMode)
    {
        if (m_superDash != specialMode)
        {
            m_superDash = specialMode;
        }
    }

    private void SnapPlayerToTrack()
    {
        // Turns the current x into a lane index and the current x into that lane's exact position.
        // For example, with lane width 2 and x 2.7, the lane is round(1.35) = 1 and x becomes 2.
        // The ball then copies both positions.
        m_player.m_playerTgtPos.x = Mathf.Round(m_player.m_playerCurPos.x / m_track.m_laneWidth);
        m_player.m_playerCurPos.x = m_player.m_playerTgtPos.x * m_track.m_laneWidth;
        m_ball.m_playerCurPos = m_player.m_playerCurPos;
        m_ball.m_playerTgtPos = m_player.m_playerTgtPos;
        m_player.ApplyPosition();
        m_ball.ApplyPosition();
    }

    /// <summary>
    /// Starts the automatic kick at the end of a level. State goes to Waiting for 1.2 seconds, and
    /// then Update enters ball mode with a kick timer of 0. Update only counts down timers above 0,
    /// so this ball mode does not time out on its own.
    /// </summary>
    public void LevelEndingBallKick()
    {
        m_superKickTimer = 0f;
        m_superDash = false;

        // Already in ball mode, only the super kick and dash are cleared.
        if (m_ballMode) return;

        m_track.m_speedAmount = 1f;
        m_track.m_trackSpeedMul = 0.6f;
        SnapPlayerToTrack();
        m_playState = PlayState.Waiting;
        m_auxSuperKickTimer = 0;
        m_activateKickTimer = 1.2f;
    }

    /// <summary>
    /// Starts a timed kick only when no kick timer is running and the game is not in a super dash.
    /// A timer of 0 in ball mode, as after the level-ending kick, also blocks it. A second call
    /// during the 1.2-second countdown restarts the countdown and replaces the duration.
    /// </summary>
    public void SuperKick(float timer)
    {
        if (m_superDash) return;

        if (m_ballMode && m_superKickTimer <= 0f) return;
        if (m_superKickTimer == 0)
        {
            m_ball.Restart();
            SnapPlayerToTrack();
            m_playState = PlayState.Waiting;
            m_auxSuperKickTimer = timer;
            m_activateKickTimer = 1.2f;
        }
    }

    public void SuperKickOff()
    {
        m_superKickTimer = 0f;
        m_ball.ResetBallHeight();
        SetBallMode(false);
    }

    public void SuperDash(float timer)
    {
        if (m_superDash || m_ballMode) return;

        // Each call adds 0.2, so the fifth call reaches 1. The 0.999 threshold allows for the
        // float sum landing just under 1.
        MyMonoBehaviour.m_manager.m_superDashCounter += 0.2f;
        if (MyMonoBehaviour.m_manager.m_superDashCounter < 0.999f) return;

        // The 100-star reward is added directly, without the current multiplier.
        MyMonoBehaviour.m_manager.m_stars += 100;
        g_Savegame.m_playerSG.Stars += 100;
        Missions.instance.OnChangeState(100, MissionType.CollectStars, true);

        MyMonoBehaviour.m_manager.m_superDashCounter = 1f;
        if (m_sndSuperDash != null) AudioSource.PlayClipAtPoint(m_sndSuperDash, Vector3.zero);
        m_superDashTimer = timer;
        SetSpecialMode(true);
        // The dash doubles the multiplier for as long as it lasts. Update resets the counter to 0
        // when the dash timer runs out.
        AddMult(1, timer);
        Missions.instance.OnChangeState(1, MissionType.Superdash, true);
    }

    public void AddStar(int count)
    {
        // For example, 3 stars with m_mult at 4 add 12 to the session, the missions and the save.
        count *= m_mult;
        m_stars += count;
        Missions.instance.OnChangeState(count, MissionType.CollectStars, true);
        g_Savegame.m_playerSG.Stars += count;
    }
    /// <summary>
    /// The new entry is appended, then the multiplier is recomputed at once. Two entries with a
    /// count of 1 each give 1 × 2 × 2 = 4. m_multTotalTimer becomes the longest remaining time.
    /// </summary>
    public void AddMult(int count, float timer)
    {
        m_multTimers.Add(new MultTimer(count, timer));
        m_mult = 1;
        m_multTotalTimer = 0f;
        for (int iCount = 0; iCount < m_multTimers.Count; iCount++)
        {
            MultTimer multTimer = ((MultTimer)m_multTimers[iCount]);
            m_multTotalTimer = Mathf.Max(m_multTotalTimer, multTimer.m_timer);
            for (int i = 0; i < multTimer.m_count; i++)
            {
                m_mult *= 2;
            }
        }
    }

    /// <summary>
    /// The three loops fade at 3 volume units per second. The ball and dash loops go from 0 to 1 in
    /// about a third of a second, and the scenery loop reaches 0.5 in about a sixth.
    /// </summary>
    private void Update()
    {
        UpdateCamDist();

        float dt = Time.deltaTime;
    
        //Handling audio!!
        if (m_playState == PlayState.Playing && m_superDash)
        {
            if (m_srcSuperDashLoop.volume < 1)
            {
                m_srcSuperDashLoop.volume += 3 * dt;
                if (m_srcSuperDashLoop.volume > 1) m_srcSuperDashLoop.volume = 1;
            }
        }
        else
        {
            if (m_srcSuperDashLoop.volume > 0f)
            {
                m_srcSuperDashLoop.volume -= 3 * dt;
                if (m_srcSuperDashLoop.volume < 0f) m_srcSuperDashLoop.volume = 0f;
            }
        }
        if (m_playState == PlayState.Playing && m_ballMode)
        {
            if (m_srcBallModeLoop.volume < 1)
            {
                m_srcBallModeLoop.volume += 3 * dt;
                if (m_srcBallModeLoop.volume > 1) m_srcBallModeLoop.volume = 1;
            }
        }
        else
        {
            if (m_srcBallModeLoop.volume > 0f)
            {
                m_srcBallModeLoop.volume -= 3 * dt;
                if (m_srcBallModeLoop.volume < 0f) m_srcBallModeLoop.volume = 0f;
            }
        }
        // The scenery loop keeps playing during LevelCompleted and fades out in any other
        // non-Playing state.
        if (m_playState == PlayState.Playing || m_playState == PlayState.LevelCompleted)
        {
            if (m_srcSceneryLoop.volume < m_sceneryLoopMaxVolume)
            {
                m_srcSceneryLoop.volume += 3 * dt;
                if (m_srcSceneryLoop.volume > m_sceneryLoopMaxVolume) m_srcSceneryLoop.volume = m_sceneryLoopMaxVolume;
            }
        }
        else
        {
            if (m_srcSceneryLoop.volume > 0f)
            {
                m_srcSceneryLoop.volume -= 3 * dt;
                if (m_srcSceneryLoop.volume < 0f) m_srcSceneryLoop.volume = 0f;
            }
        }

        // This countdown runs before the Playing check below, because the state is Waiting during
        // it.
        if (m_activateKickTimer >= 0f)
        {
            m_activateKickTimer -= dt;
            if (m_activateKickTimer < 0)
            {
                m_playState = PlayState.Playing;

                if (m_auxSuperKickTimer > 0)
                {
                    AddMult(1, m_auxSuperKickTimer);
                    m_ball.m_invulnerableTimer = 2f;
                    m_track.CreateBonusSuperKick();
                }

                m_superKickTimer = m_auxSuperKickTimer;
                SetBallMode(true);
            }
        }

        // Rankings data may refresh only while the game is not Playing.
        g_RankingsData.m_refreshInfoEnabled = m_playState != PlayState.Playing;

        // Timers below only run while Playing. They freeze during Waiting, LevelCompleted and
        // GameOver.
        if (m_playState != PlayState.Playing) return;
        
        if (m_magnetTimer > 0f)
        {
            m_magnetTimer -= dt;
            if (m_magnetTimer < 0)
                m_magnetTimer = 0;
        }
        if (m_superKickTimer > 0f)
        {
            m_superKickTimer -= dt;
            if (m_superKickTimer < 0)
            {
                SuperKickOff();
            }            
        }
        if (m_superDashTimer > 0f)
        {
            m_superDashTimer -= dt;
            if (m_superDashTimer < 0)
            {
                m_superDashTimer = 0;
                m_superDashCounter = 0;
                SetSpecialMode(false);
            }
        }

        // Rebuilt from every timer on each frame, starting from 1.
        m_mult = 1;
        m_multTotalTimer = 0f;
        // Iterating backward lets RemoveAt drop an expired entry without skipping the next one. An
        // entry still counts on the frame it expires: a timer at 0.01 with dt 0.02 adds its
        // doubling, and then it is removed.
        for (int iCount = m_multTimers.Count - 1; iCount >= 0; iCount--)
        {
            MultTimer multTimer = m_multTimers[iCount] as MultTimer;
            m_multTotalTimer = Mathf.Max(m_multTotalTimer, multTimer.m_timer);
            for (int i = 0; i < multTimer.m_count; i++)
            {
                m_mult *= 2;
            }
            multTimer.m_timer -= dt;
            if (multTimer.m_timer <= 0)
            {
                m_multTimers.RemoveAt(iCount);
            }
        }


        //bg cam update
        m_bgCam.fieldOfView = Camera.main.fieldOfView;

        //player switch
        if (m_ballMode)
        {
            // Object activation is brought in line with m_ballMode on every frame, so changes to
            // the mode elsewhere take effect here.
            if (m_player.gameObject.activeSelf)
                NGUITools.SetActive(m_player.gameObject, false);
            if (!m_ball.gameObject.activeSelf)
                NGUITools.SetActive(m_ball.gameObject, true);
        }
        else
        {
            if (!m_player.gameObject.activeSelf)
                NGUITools.SetActive(m_player.gameObject, true);
            if (m_ball.gameObject.activeSelf)
                NGUITools.SetActive(m_ball.gameObject, false);
        }
    }

    /// <summary>
    /// True whenever a session starts or resumes, so the camera jumps to its target on the first
    /// LateUpdate.
    /// </summary>
    private bool m_camRestart = true;
    private Vector3 m_camTgtPos = Vector3.zero;
    private Quaternion m_camTgtRot = Quaternion.identity;
    private float m_camTgtFOV = 45f;

    private void LateUpdate()
    {
        //update camera
        bool ballActive = m_ballMode || m_activateKickTimer > 0f;
        // During the kick countdown the camera already follows the ball, before ball mode begins.
        ControlPlayer player = ballActive ? (ControlPlayer)m_ball : (ControlPlayer)m_player;
        if (!m_camGoalKeeper)
        {
            // The lane index times the lane width gives x. Height combines the lane height, the
            // extra height of the player or ball, and fixed offsets: -1 for the ball, -1.25 during
            // the start animation and +0.5 during the kick countdown.
            m_camTgtPos = player.m_camPos
                + new Vector3(    player.m_playerTgtPos.x * m_track.m_laneWidth,
                                player.m_playerTgtPos.y * m_track.m_laneHeight * -0.25f + player.GetExtraHeight() + (ballActive ? -1f : 0f) + (m_player.m_startAnim ? -1.25f:0f) + (m_activateKickTimer > 0f ? 0.5f : 0f),
                0);
            m_camTgtRot = Quaternion.Euler(player.m_camRot);
            // The view widens to 60 during a super dash, except at game over.
            m_camTgtFOV = m_superDashTimer > 0f && m_playState != PlayState.GameOver ? 60f : player.m_camFOV;

            // At game over the camera pitches a further 25 degrees, and during the start animation
            // 5 degrees.
            if (m_playState == PlayState.GameOver)
                m_camTgtRot *= Quaternion.Euler(25, 0, 0);
			else if (m_player.m_startAnim)
				m_camTgtRot *= Quaternion.Euler(5, 0, 0);
        }
        else
        {
            // The goal-keeper view uses a fixed position, angle and field of view.
            m_camTgtPos = new Vector3(0f, 7.5f, -15f);
            m_camTgtRot = Quaternion.Euler(19, 0, 0);
            m_camTgtFOV = 60f;
        }
        float deltaTime = Time.deltaTime;
        // Position, rotation and field of view are eased by g_Misc at rates of 8, 1 and 4.
        if (!m_camRestart)
        {
            Camera.main.transform.position = g_Misc.InterpolVector3(Camera.main.transform.position, m_camTgtPos, 8f, deltaTime);
            Camera.main.transform.rotation = g_Misc.InterpolQuaternion(Camera.main.transform.rotation, m_camTgtRot, 1f, deltaTime);
            Camera.main.fieldOfView = g_Misc.InterpolReal(Camera.main.fieldOfView, m_camTgtFOV, 4f, deltaTime);
        }
        else
        {
            m_camRestart = false;
            Camera.main.transform.position = m_camTgtPos;
            Camera.main.transform.rotation = m_camTgtRot;
            Camera.main.fieldOfView = m_camTgtFOV;
        }
        // The background camera copies the field of view after the main camera is updated, so both
        // match on the same frame.
        m_bgCam.fieldOfView = Camera.main.fieldOfView;
    }

    private bool m_showAds = false;

    /// <summary>
    /// A stored counter, 6 by default, drops by one on each call. The call that brings it to 0, and
    /// every call after that, shows an interstitial. By default the first ad comes on the sixth
    /// call.
    /// </summary>
    public void ShowAds()
    {
        int noads = PlayerPrefs.GetInt("rba", 6);
        if (noads > 0)
        {
            noads--;
            PlayerPrefs.SetInt("rba", noads);
        }
        if (noads == 0)
        {
            noads = 0;
            Chartboost.showInterstitial(CBLocation.Default);
            m_showAds = true;
        }
    }
    public void HideAds()
    {
        m_showAds = false;
    }
    /// <summary>
    /// Setting the counter to times makes the times-th following call the next one that shows an
    /// ad. A value of 0 shows an ad on every call.
    /// </summary>
    public void PreventAds(int times)
    {
        PlayerPrefs.SetInt("rba", times);
    }

    /// <summary>
    /// Chartboost calls this before it shows an interstitial. ShowAds's flag allows the display,
    /// and HideAds clears the flag again.
    /// </summary>
    private bool shouldDisplayInterstitial(CBLocation location)
    {
        return m_showAds;
    }

    /// <summary>
    /// The handler is registered only while the component is enabled, and OnDisable removes it.
    /// </summary>
    private void OnEnable()
    {
        Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
    }

    private void OnDisable()
    {
        Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
    }
}
