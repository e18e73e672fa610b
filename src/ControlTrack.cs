/*
 * Builds the playfield as a chain of pooled block prefabs laid along +z for the current scenery,
 * scrolls that chain toward -z every physics step, and fills it with obstacles and collectible
 * bonuses. Restart, NextScenery and Continue each call StartScenery first, because it sets
 * m_currScenery and resets the block counter that NewBlock, PreAllocBlocksAndObstacles and
 * ReconstructTrack read. Each scenery emits its ini blocks, then a random number of weighted mid
 * blocks, then its end blocks. After that NewBlock returns 0, and once the last block scrolls away
 * FixedUpdate reports LevelCompleted. LateUpdate ramps speed and difficulty over play time, and
 * timers feed pending special bonuses to the bonus spawner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ControlTrack : MyMonoBehaviour
{
    /// <summary>
    /// Signature of the onStartScenery callback, which StartScenery invokes with the scenery name.
    /// </summary>
    public delegate void OnString(string name);

    /// <summary>
    /// StartScenery matches these by m_name and toggles each one's background.
    /// </summary>
    public Scenery[] m_sceneries;
    /// <summary>
    /// Used in parallel with m_skiesRenderer: the renderer at the chosen sky's index supplies the
    /// background texture, so that array needs at least as many entries.
    /// </summary>
    public GameObject[] m_skies;
    public Renderer[] m_skiesRenderer;
    [HideInInspector]
    public Scenery m_currScenery;
    /// <summary>
    /// Blocks emitted for the current scenery; its value picks the phase in NewBlock. StartScenery
    /// resets it to 0.
    /// </summary>
    int m_blockCount;
    /// <summary>
    /// Number of mid blocks for the current scenery, redrawn in StartScenery.
    /// </summary>
    int m_midBlocksRep = 10;
    /// <summary>
    /// Sweeping lane cursor for the first obstacle placement try. m_dirLane of 0 means not started
    /// yet, otherwise it is the step direction, +1 or -1.
    /// </summary>
    int m_curLane;
    int m_dirLane;
    public GameObject m_bonusStar;
    public GameObject m_bonusMagnet;
    public GameObject m_bonusMult2X;
    public GameObject m_bonusSuperKick;
    public GameObject m_bonusSuperDash;
    /// <summary>
    /// Given a random start in Restart and advanced in FixedUpdate, faster at higher speed.
    /// </summary>
    float m_curveT;
    [HideInInspector]
    public TutorialLegends m_curTutorialLegends;
    [HideInInspector]
    public int m_totalLanes = 5;
    [HideInInspector]
    public int m_minLane = -2;
    [HideInInspector]
    public int m_maxLane = 2;
    /// <summary>
    /// Lane of the current bonus row, its value for the previous block, and an extra one-lane
    /// offset used for a second row. PopulateBlock keeps these up to date.
    /// </summary>
    int m_bonusLane;
    int m_prevBonusLane;
    int m_deltaBonusLane;
    /// <summary>
    /// Incremented for every collectible spawned. The super kick rows use it as the phase of their
    /// height wave.
    /// </summary>
    int m_collectibleCounter;
    public float m_laneWidth = 2.5f;
    public float m_laneHeight = 0.75f;
    /// <summary>
    /// Spacing along z between consecutive bonuses in a row.
    /// </summary>
    public float m_bonusDist = 4;
    [HideInInspector]
    public Vector2 m_bgFX = new Vector2(0, 0);
    [HideInInspector]
    public Vector4 m_curveFX = new Vector4(0, 0, 0, 0);
    /// <summary>
    /// Blocks in spawn order, so the last entry is the farthest one and becomes prevBlock for the
    /// next spawn.
    /// </summary>
    List<ControlBlock> m_track = new List<ControlBlock>(200);
    protected GameObject m_rootObj;
    /// <summary>
    /// z where the next block's origin goes. It rises by each new block's length and falls by the
    /// scroll distance, so new blocks stay flush with the last one.
    /// </summary>
    Vector3 m_currPos = new Vector3(0, 0, -10);
    /// <summary>
    /// Treated as km/h: GetSpeedMetersPerSec converts by 1000/3600.
    /// </summary>
    public float m_minSpeed = 60;
    public float m_maxSpeedEasy = 120;
    public float m_maxSpeedHard = 160;
    public float m_maxSpeedPlaySecondsEasy = 40;
    public float m_maxSpeedPlaySecondsHard = 25;
    [HideInInspector]
    public float m_speedAmount = 1;
    /// <summary>
    /// Time-driven target for m_speedAmount, 0..1. StumbleSpeedDown cuts it.
    /// </summary>
    float m_speedAmountAlongTime = 0;
    /// <summary>
    /// Time-driven difficulty term, 0..1, reaching 1 after m_maxDifficultyPlaySeconds of play
    /// outside the tutorial.
    /// </summary>
    float m_difficultyAmountAlongTime = 0;
    public float m_maxDifficultyPlaySeconds = 45;
    [HideInInspector]
    public float m_trackSpeedMul = 1;
    public OnString onStartScenery;
    /// <summary>
    /// Countdown timers and pending counts for the special bonuses. Restart sets them all to -1, so
    /// the first UpdateBonusTimers call fires each timer and lifts its count only to 0. A special
    /// bonus is handed out only after a second expiry.
    /// </summary>
    float m_bonusMagnetTimer;
    float m_bonusMult2XTimer;
    float m_bonusSuperKickTimer;
    float m_bonusSuperDashTimer;
    int m_bonusMagnetCount;
    int m_bonusMult2XCount;
    int m_bonusSuperKickCount;
    int m_bonusSuperDashCount;
    public float GetMaxSpeed()
    {
        // Example: difficulty 0.5 gives Lerp(120, 160, 0.5) = 140 with the default speeds.
        return Mathf.Lerp(m_maxSpeedEasy, m_maxSpeedHard, GetDifficultyLevel());
    }
    public float GetSpeedMetersPerSec()
    {
        // Example: m_speedAmount 0 gives 60 km/h, about 16.67 m/s. At m_speedAmount 1 with a max
        // speed of 120 it gives about 33.33 m/s.
        return Mathf.Lerp(m_minSpeed, GetMaxSpeed(), m_speedAmount) * 1000.0f / 3600.0f;
    }
    public float GetDifficultyLevel()
    {
        // The time term alone contributes at most 0.5, and each level past the first adds 0.1.
        // Example: level 3 with a full time term gives 0.5 + 0.2 = 0.7. Level 6 with a full time
        // term reaches the cap of 1.
        return Mathf.Min(1, 0.5f * m_difficultyAmountAlongTime + ((Mathf.Max(0, m_manager.m_levelCount - 1)) * 0.1f));
    }
    /// <summary>
    /// Reset to 10 in Restart and decremented in FixedUpdate while the player's start animation is
    /// not running.
    /// </summary>
    float m_superBonusTimer = 10;
    protected override void Start()
    {
        base.Start();
        // Parent for every spawned block, so NewBlock needs Start to have run first.
        m_rootObj = new GameObject("Track");
    }
    public void Restart()
    {
        m_curveT = UnityEngine.Random.Range(0f, 1000f);
        m_bonusMagnetTimer = -1;
        m_bonusMult2XTimer = -1;
        m_bonusSuperKickTimer = -1;
        m_bonusSuperDashTimer = -1;
        m_bonusMagnetCount = -1;
        m_bonusMult2XCount = -1;
        m_bonusSuperKickCount = -1;
        m_bonusSuperDashCount = -1;
        // Only one super kick bonus is allowed per run. GetBonusPrefab decrements this, and
        // UpdateBonusTimers stops the super kick timer once it reaches 0. Only Restart refills it,
        // so NextScenery does not.
        m_bonusSuperKickMax = 1;
        m_speedAmount = 0;
        m_speedAmountAlongTime = 0;
        m_difficultyAmountAlongTime = 0;
        m_trackSpeedMul = 1;
        m_superBonusTimer = 10;
        // Must run before the preallocation and rebuild, which both read m_currScenery.
        StartScenery(m_manager.GetSceneryName(), true);
        PreAllocBlocksAndObstacles();
        ReconstructTrack();
    }
    public void Finish()
    {
        // Return the track blocks to the pool first, then empty the pool completely.
        ClearTrack();
        if (ObjectPool.instance)
        {
            ObjectPool.instance.ClearObjectPool();
        }
        for (int i = 0; i < m_skies.Length; ++i)
        {
            m_skies[i].SetActive(false);
        }
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }
    public void Continue()
    {
        // Keeps the current sky and skips preallocation. Because StartScenery resets m_blockCount,
        // the rebuilt track restarts this scenery from its first ini block.
        StartScenery(m_currScenery.m_name, false);
        ReconstructTrack();
        m_trackSpeedMul = 1;
    }
    public void NextScenery()
    {
        StartScenery(m_manager.GetSceneryName(), true);
        PreAllocBlocksAndObstacles();
        ReconstructTrack();
        m_trackSpeedMul = 1;
    }
    public string currentLevelName { get; private set; }

    /// <summary>
    /// Fills the object pool for every block prefab of the current scenery, five instances per
    /// valid obstacle prefab, and a fixed number of each bonus prefab.
    /// </summary>
    void PreAllocBlocksAndObstacles()
    {
        //pre alloc blocks
        if (ObjectPool.instance)
        {
            ObjectPool.instance.ClearObjectPool();
        }
        GC.Collect();
        Resources.UnloadUnusedAssets();
        // An ini block prefab gets one instance per entry that shares its name. Example: two
        // entries named alike each request 2.
        for (int i = 0; i < m_currScenery.m_iniBlocks.Length; ++i)
        {
            ControlBlock block = m_currScenery.m_iniBlocks[i].GetComponent<ControlBlock>();
            foreach (var obstacle in block.m_validObstacles)
            {
                if (obstacle != null)
                {
                    ObjectPool.instance.PreAllocObjects(obstacle, 5);
                }
            }
            int count = 1;
            for (int j = 0; j < m_currScenery.m_iniBlocks.Length; ++j)
            {
                if (j != i && m_currScenery.m_iniBlocks[i].name == m_currScenery.m_iniBlocks[j].name)
                {
                    ++count;
                }
            }
            ObjectPool.instance.PreAllocObjects(m_currScenery.m_iniBlocks[i], count);
        }
        for (int i = 0; i < m_currScenery.m_midBlocks.Length; ++i)
        {
            ControlBlock block = m_currScenery.m_midBlocks[i].GetComponent<ControlBlock>();
            foreach (var obstacle in block.m_validObstacles)
            {
                if (obstacle != null)
                {
                    ObjectPool.instance.PreAllocObjects(obstacle, 5);
                }
            }
            // Enough mid blocks to cover the camera's view distance plus one. Example: far clip
            // 300 and block length 35 give round(8.57) = 9, plus 1 = 10.
            int count = (int)Mathf.Round(Camera.main.farClipPlane / block.m_blockLength) + 1;
            ObjectPool.instance.PreAllocObjects(m_currScenery.m_midBlocks[i], count);
        }
        for (int i = 0; i < m_currScenery.m_endBlocks.Length; ++i)
        {
            ControlBlock block = m_currScenery.m_endBlocks[i].GetComponent<ControlBlock>();
            foreach (var obstacle in block.m_validObstacles)
            {
                if (obstacle != null)
                {
                    ObjectPool.instance.PreAllocObjects(obstacle, 5);
                }
            }
            int count = 1;
            for (int j = 0; j < m_currScenery.m_endBlocks.Length; ++j)
            {
                if (j != i && m_currScenery.m_endBlocks[i].name == m_currScenery.m_endBlocks[j].name)
                {
                    ++count;
                }
            }
            ObjectPool.instance.PreAllocObjects(m_currScenery.m_endBlocks[i], count);
        }
        //pre alloc bonuses
        ObjectPool.instance.PreAllocObjects(m_bonusStar, 80);
        ObjectPool.instance.PreAllocObjects(m_bonusMagnet, 10);
        ObjectPool.instance.PreAllocObjects(m_bonusMult2X, 10);
        ObjectPool.instance.PreAllocObjects(m_bonusSuperKick, 4);
        ObjectPool.instance.PreAllocObjects(m_bonusSuperDash, 4);
    }
    /// <summary>
    /// Returns every track block to the pool and moves the spawn position back to z -10, so a
    /// rebuild starts from the same spot.
    /// </summary>
    void ClearTrack()
    {
        for (int i = 0; i < m_track.Count; ++i)
        {
            DestroyBlock(m_track[i].gameObject);
        }
        m_track.Clear();
        m_currPos = new Vector3(0, 0, -10);
    }
    void ReconstructTrack()
    {
        ClearTrack();
        CreateNewBlocks();
    }
    void CreateNewBlocks()
    {
        // Spawns until the spawn point reaches the camera's far clip plane. A zero return stops
        // the loop: it happens when the scenery's block sequence is used up, and would also happen
        // for a zero-length block.
        while (m_currPos.z < Camera.main.farClipPlane)
        {
            float zOffset = NewBlock();
            if (zOffset == 0)
            {
                break;
            }
        }
    }
    /// <summary>
    /// Publishes the scenery name, optionally picks a random sky, activates the matching scenery's
    /// background, and resets the block sequence.
    /// </summary>
    void StartScenery(string name, bool randomizeSky)
    {
        currentLevelName = name;
        if (onStartScenery != null)
        {
            onStartScenery.Invoke(name);
        }
        m_currScenery = null;
        if (randomizeSky)
        {
            // The chosen sky's material texture is stored on the manager and exposed to every
            // shader as the global _BgTex.
            int index = UnityEngine.Random.Range(0, m_skies.Length);
            for (int i = 0; i < m_skies.Length; ++i)
            {
                if (i == index)
                {
                    m_skies[i].SetActive(true);
                    m_manager.m_bgTex = m_skiesRenderer[i].material.mainTexture;
                    Shader.SetGlobalTexture("_BgTex", m_manager.m_bgTex);
                }
                else
                {
                    m_skies[i].SetActive(false);
                }
            }
        }
        for (int i = 0; i < m_sceneries.Length; ++i)
        {
            // If several sceneries share a name, the last match becomes m_currScenery.
            if (m_sceneries[i].m_name == name)
            {
                m_currScenery = m_sceneries[i];
                m_currScenery.m_background.SetActive(true);
            }
            else
            {
                m_sceneries[i].m_background.SetActive(false);
            }
        }
        for (int i = 0; i < m_sceneries.Length; ++i)
        {
            if (m_sceneries[i].m_name != name)
            {
                m_sceneries[i].m_background.SetActive(false);
            }
        }
        for (int i = 0; i < m_sceneries.Length; ++i)
        {
            if (m_sceneries[i].m_name == name)
            {
                m_sceneries[i].m_background.SetActive(true);
                break;
            }
        }
        m_blockCount = 0;
        // The integer Random.Range excludes its upper bound, so the +1 makes m_midBlocksRepMax
        // reachable.
        m_midBlocksRep = UnityEngine.Random.Range(m_currScenery.m_midBlocksRepMin, m_currScenery.m_midBlocksRepMax + 1);
    }
    /// <summary>
    /// With a pool, each direct child under BlockObjectsRoot (obstacles and bonuses) is disposed
    /// separately before the block itself. Without a pool, Destroy removes the whole hierarchy.
    /// </summary>
    void DestroyBlock(GameObject go)
    {
        if (ObjectPool.instance)
        {
            Transform obstaclesRoot = FindTransform("BlockObjectsRoot", go.transform);
            if (obstaclesRoot)
            {
                // Walking backward keeps the remaining indexes valid if disposing detaches a
                // child.
                for (int i = obstaclesRoot.childCount - 1; i >= 0; --i)
                {
                    ObjectPool.instance.DisposeObject(obstaclesRoot.GetChild(i).gameObject);
                }
            }
            ObjectPool.instance.DisposeObject(go);
        }
        else
        {
            Destroy(go);
        }
    }
    /// <summary>
    /// Removes only direct children of BlockObjectsRoot that carry a ControlCollectible, and leaves
    /// obstacles in place. A collectible parented to an obstacle is not a direct child and is not
    /// visited.
    /// </summary>
    void DestroyBonuses(GameObject go)
    {
        Transform bonusRoot = FindTransform("BlockObjectsRoot", go.transform);
        if (bonusRoot)
        {
            for (int i = bonusRoot.childCount - 1; i >= 0; --i)
            {
                var child = bonusRoot.GetChild(i).gameObject;
                if (child.GetComponent<ControlCollectible>())
                {
                    if (ObjectPool.instance)
                    {
                        ObjectPool.instance.DisposeObject(child);
                    }
                    else
                    {
                        Destroy(child);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Pins skies and backgrounds at a fixed z relative to the camera's max distance, then advances
    /// the speed and difficulty ramps.
    /// </summary>
    void LateUpdate()
    {
        if (m_manager.m_playState != PlayState.Playing)
        {
            return;
        }
        for (int i = 0; i < m_skies.Length; ++i)
        {
            m_skies[i].transform.position = new Vector3(0, 0, m_manager.m_cameraMaxDist - 150);
        }
        for (int i = 0; i < m_sceneries.Length; ++i)
        {
            m_sceneries[i].m_background.transform.position = new Vector3(0, 0, m_manager.m_cameraMaxDist - 150);
        }
        if (!m_manager.m_player.m_startAnim)
        {
            float dt = Time.deltaTime;
            // Both ramps freeze while the tutorial is shown.
            if (!g_Savegame.m_playerSG.ShowTutorial)
            {
                m_difficultyAmountAlongTime += dt * (1.0f / m_maxDifficultyPlaySeconds);
                if (m_difficultyAmountAlongTime > 1)
                {
                    m_difficultyAmountAlongTime = 1;
                }
                // The time to reach full target speed shrinks from 40 s to 25 s as difficulty
                // rises. Example: at difficulty 0, each second adds 1/40.
                m_speedAmountAlongTime += dt * (1.0f / Mathf.Lerp(m_maxSpeedPlaySecondsEasy, m_maxSpeedPlaySecondsHard, GetDifficultyLevel()));
                if (m_speedAmountAlongTime > 1)
                {
                    m_speedAmountAlongTime = 1;
                }
            }
            // During a super kick or super dash the speed blend heads for 1 instead of the
            // time-based target.
            if (m_manager.m_superKickTimer > 0 || m_manager.m_superDashTimer > 0)
            {
                m_speedAmount = g_Misc.InterpolReal(m_speedAmount, 1.0f, 8, dt);
            }
            else
            {
                m_speedAmount = g_Misc.InterpolReal(m_speedAmount, m_speedAmountAlongTime, 8, dt);
            }
        }
    }
    /// <summary>
    /// Example: a target of 0.8 drops to 0.6. The actual m_speedAmount then eases down in
    /// LateUpdate.
    /// </summary>
    public void StumbleSpeedDown()
    {
        m_speedAmountAlongTime *= 0.75f;
    }
    /// <summary>
    /// Each timer counts down. On expiry it reloads with a random interval and adds one pending
    /// bonus, which GetBonusPrefab later consumes. The super kick timer runs only while
    /// m_bonusSuperKickMax is positive.
    /// </summary>
    void UpdateBonusTimers(float dt)
    {
        m_bonusMagnetTimer -= dt;
        if (m_bonusMagnetTimer <= 0)
        {
            m_bonusMagnetTimer = UnityEngine.Random.Range(10f, 20f);
            ++m_bonusMagnetCount;
        }
        m_bonusMult2XTimer -= dt;
        if (m_bonusMult2XTimer <= 0)
        {
            m_bonusMult2XTimer = UnityEngine.Random.Range(5f, 15f);
            ++m_bonusMult2XCount;
        }
        if (m_bonusSuperKickMax > 0)
        {
            m_bonusSuperKickTimer -= dt;
            if (m_bonusSuperKickTimer <= 0)
            {
                m_bonusSuperKickTimer = UnityEngine.Random.Range(30f, 45f);
                ++m_bonusSuperKickCount;
            }
        }
        m_bonusSuperDashTimer -= dt;
        if (m_bonusSuperDashTimer <= 0)
        {
            m_bonusSuperDashTimer = UnityEngine.Random.Range(10f, 20f);
            ++m_bonusSuperDashCount;
        }
    }
    /// <summary>
    /// Per physics step: advance the curve phase and bonus timers, top up blocks, drop passed
    /// blocks, then scroll everything toward -z.
    /// </summary>
    void FixedUpdate()
    {
        if (m_manager.m_playState != PlayState.Playing)
        {
            return;
        }
        float dt = Time.fixedDeltaTime;
        if (!m_manager.m_player.m_startAnim)
        {
            // Example: with speed blend 1, min 60 and max 120, the rate is 0.05 × 1.5 = 0.075 per
            // second.
            m_curveT += dt * 0.05f * (1 + m_speedAmount * (1 - m_minSpeed / GetMaxSpeed()));
            UpdateBonusTimers(dt);
        }
        CreateNewBlocks();
        // Runs backward so RemoveAt does not skip entries. A block is dropped once its origin is
        // more than one block length behind z 0, meaning its far end has passed z 0.
        for (int i = m_track.Count - 1; i >= 0; --i)
        {
            var go = m_track[i].gameObject;
            float blockLength = go.GetComponent<ControlBlock>().m_blockLength;
            if (go.transform.position.z < -blockLength)
            {
                m_track.RemoveAt(i);
                DestroyBlock(go.gameObject);
            }
        }
        // The track empties only after NewBlock has stopped producing blocks and the last end
        // block has scrolled out.
        if (m_track.Count == 0)
        {
            m_manager.LevelCompleted();
        }
        m_curTutorialLegends = TutorialLegends.None;
        // No scrolling during the start animation or while the goalkeeper camera is on. Inside
        // FixedUpdate, Unity's Time.deltaTime returns the fixed step.
        float dzpos = (m_manager.m_player.m_startAnim || m_manager.m_camGoalKeeper) ? 0 : m_trackSpeedMul * GetSpeedMetersPerSec() * Time.deltaTime;
        m_manager.m_distPoints += dzpos * m_manager.m_mult;
        m_manager.m_meters += dzpos;
        // Keeps the spawn point moving with the blocks.
        m_currPos.z -= dzpos;
        Vector3 deltaPos = new Vector3(0, 0, dzpos);
        for (int i = 0; i < m_track.Count; ++i)
        {
            Rigidbody rigid = m_track[i].rigid;
            // Blocks are moved through their rigidbodies rather than their transforms.
            rigid.MovePosition(rigid.position - deltaPos);
            if (m_curTutorialLegends == TutorialLegends.None)
            {
                if (rigid.position.z > -20)
                {
                    m_curTutorialLegends = m_track[i].m_tutorialLegends;
                }
            }
        }
        if (!m_manager.m_player.m_startAnim)
        {
            m_superBonusTimer -= dt;
        }
    }
    /// <summary>
    /// Picks the next prefab by phase and spawns it at m_currPos, populating mid and end blocks.
    /// Returns the block length, or 0 when the sequence is finished. Example with 2 ini, 10 mid and
    /// 3 end blocks: counts 0-1 give ini blocks, 2-11 mid blocks, 12-14 end blocks, and 15 returns
    /// 0.
    /// </summary>
    float NewBlock()
    {
        GameObject inst = null;
        bool populate = false;
        if (m_blockCount < m_currScenery.m_iniBlocks.Length)
        {
            inst = m_currScenery.m_iniBlocks[m_blockCount];
            ++m_blockCount;
        }
        else if (m_blockCount - m_currScenery.m_iniBlocks.Length < m_midBlocksRep)
        {
            // Weighted pick among mid blocks, skipping blocks marked to avoid super kick while its
            // timer is above 2, and blocks tied to another season. Example: chances 1 and 3 give a
            // sum of 4, and r = 2.5 selects the second.
            float sumChance = 0;
            for (int i = 0; i < m_currScenery.m_midBlocks.Length; ++i)
            {
                ControlBlock block = m_currScenery.m_midBlocks[i].GetComponent<ControlBlock>();
                if (m_manager.m_superKickTimer > 2 && block.m_avoidInSuperKick)
                {
                    continue;
                }
                if (block.m_gameSeasonOnly != GameSeason.None && block.m_gameSeasonOnly != m_manager.GetGameSeason())
                {
                    continue;
                }
                sumChance += block.m_blockChance;
            }
            float r = UnityEngine.Random.Range(0, sumChance);
            float curSum = 0;
            for (int i = 0; i < m_currScenery.m_midBlocks.Length; ++i)
            {
                ControlBlock block = m_currScenery.m_midBlocks[i].GetComponent<ControlBlock>();
                if (m_manager.m_superKickTimer > 2 && block.m_avoidInSuperKick)
                {
                    continue;
                }
                if (block.m_gameSeasonOnly != GameSeason.None && block.m_gameSeasonOnly != m_manager.GetGameSeason())
                {
                    continue;
                }
                curSum += block.m_blockChance;
                if (r <= curSum)
                {
                    inst = m_currScenery.m_midBlocks[i];
                    break;
                }
            }
            populate = true;
            // The mid counter holds still while a super kick is running, which lengthens the mid
            // section.
            if (m_manager.m_superKickTimer == 0)
            {
                ++m_blockCount;
            }
        }
        else if (m_blockCount < m_currScenery.m_iniBlocks.Length + m_midBlocksRep + m_currScenery.m_endBlocks.Length)
        {
            inst = m_currScenery.m_endBlocks[m_blockCount - m_currScenery.m_iniBlocks.Length - m_midBlocksRep];
            populate = true;
            ++m_blockCount;
        }
        else
        {
            return 0;
        }
        GameObject newBlock = ObjectPool.instance ? ObjectPool.instance.CreateObject(inst, m_currPos, Quaternion.identity) : (GameObject)Instantiate(inst, m_currPos, Quaternion.identity);
        AnimCrowd[] crowds = newBlock.GetComponentsInChildren<AnimCrowd>();
        // Deactivates every other AnimCrowd, at indexes 0, 2, 4 and so on.
        for (int i = 0; i < crowds.Length; i += 2)
        {
            crowds[i].gameObject.SetActive(false);
        }
        newBlock.transform.parent = m_rootObj.transform;
        // Captured before the add, so it is the block in front of the new one.
        GameObject prevBlock = m_track.Count > 0 ? m_track[m_track.Count - 1].gameObject : null;
        m_track.Add(newBlock.GetComponent<ControlBlock>());
        ControlBlock ctrlBlock = newBlock.GetComponent<ControlBlock>();
        // Pooled blocks are reused, so their state is reset before populating.
        ctrlBlock.Reset();
        ctrlBlock.m_curveFX = m_currScenery.m_curveFX;
        float zOffset = ctrlBlock.m_blockLength;
        if (populate)
        {
            PopulateBlock(newBlock, ctrlBlock, prevBlock);
        }
        m_currPos.z += zOffset;
        return zOffset;
    }
    /// <summary>
    /// Adds obstacles, except on early blocks and during the first part of a super kick. Then lays
    /// a bonus row along a lane that random-walks from block to block.
    /// </summary>
    void PopulateBlock(GameObject newBlock, ControlBlock ctrlBlock, GameObject prevBlock)
    {
        // m_blockCount has already been incremented for this block.
        if (m_blockCount > 2)
        {
            if (m_manager.m_superKickTimer <= 0 || m_manager.m_superKickTimer > 5)
            {
                AddBlockObstacles(newBlock, ctrlBlock, prevBlock);
            }
        }
        if (ctrlBlock.m_bonusDistribution != BonusDistribution.None)
        {
            // Up to 100 random draws move the row off a lane the block marks invalid. If all draws
            // fail, the lane stays as it was.
            for (int i = 0; i < 100; ++i)
            {
                if (!ctrlBlock.IsInvalidLane(m_bonusLane))
                {
                    break;
                }
                m_bonusLane = UnityEngine.Random.Range(m_minLane, m_maxLane + 1);
            }
            m_deltaBonusLane = 0;

            ctrlBlock.m_bonusLane = m_bonusLane;
            ctrlBlock.m_prevBonusLane = m_prevBonusLane;

            // Example: max speed 120 gives 6.5 × 0.75 = 4.875 seconds, and max speed 90 gives 6.5.
            float superKickTriggerTime = 6.5f * (90.0f / GetMaxSpeed());
            if (m_manager.m_superKickTimer < superKickTriggerTime)
            {
                AddBlockBonuses(newBlock, ctrlBlock);
            }
            if (m_manager.m_superKickTimer >= superKickTriggerTime)
            {
                AddBlockBonusesSuperKick(newBlock, ctrlBlock);
            }
            // One time in three, a second row is laid one lane toward the center, or to a random
            // side from lane 0, if that lane is valid.
            if (m_manager.m_superKickTimer < superKickTriggerTime && UnityEngine.Random.Range(0, 3) == 0)
            {
                if (m_bonusLane == 0)
                {
                    m_deltaBonusLane = (UnityEngine.Random.Range(0, 2) == 0) ? 1 : -1;
                }
                else if (m_bonusLane < 0)
                {
                    m_deltaBonusLane = 1;
                }
                else
                {
                    m_deltaBonusLane = -1;
                }
                if (!ctrlBlock.IsInvalidLane(m_bonusLane + m_deltaBonusLane))
                {
                    AddBlockBonuses(newBlock, ctrlBlock);
                    if (m_manager.m_superKickTimer >= superKickTriggerTime)
                    {
                        AddBlockBonusesSuperKick(newBlock, ctrlBlock);
                    }
                }
            }
            // Steps the lane by ±1 for the next block, bouncing off the outer lanes, so it stays
            // within -2..2.
            m_prevBonusLane = m_bonusLane;
            if (m_bonusLane > m_minLane && m_bonusLane < m_maxLane)
            {
                m_bonusLane += (UnityEngine.Random.Range(0, 2) == 0) ? 1 : -1;
            }
            else if (m_bonusLane <= m_minLane)
            {
                ++m_bonusLane;
            }
            else
            {
                --m_bonusLane;
            }
        }
    }
    /// <summary>
    /// Finds the child named BlockObjectsRoot, inactive ones included, or creates it at the block
    /// origin, so spawned objects always have a parent.
    /// </summary>
    Transform GetBlockRoot(GameObject block)
    {
        Transform[] transforms = block.GetComponentsInChildren<Transform>(true);
        Transform blockRoot = null;
        foreach (var t in transforms)
        {
            if (t != block && t.name == "BlockObjectsRoot")
            {
                blockRoot = t;
                break;
            }
        }
        if (blockRoot == null)
        {
            blockRoot = new GameObject("BlockObjectsRoot").transform;
            blockRoot.position = block.transform.position;
            blockRoot.parent = block.transform;
        }
        return blockRoot;
    }

    /// <summary>
    /// Places a level-scaled number of obstacles at even z intervals, choosing for each a prefab
    /// and a lane span wide enough for it.
    /// </summary>
    void AddBlockObstacles(GameObject block, ControlBlock ctrlBlock, GameObject prevBlock)
    {
        Transform blockRoot = GetBlockRoot(block);

        // Example: level 1 gives 0.33, and level 4 or more gives 1.
        float amountAlongTime = Mathf.Min(1, Mathf.Max(0, m_manager.m_levelCount) * 0.33f);
        // The integer Random.Range excludes its upper bound, so the draw is in [m_minObstacles +
        // 1, m_maxObstacles]. It is then pulled toward the max by level. Example: min 1, max 4,
        // level 1, draw 2: Lerp gives 2.66, round gives 3, and ×1.2 truncates to 3.
        int numObs = (int)Mathf.Round(Mathf.Lerp(UnityEngine.Random.Range(ctrlBlock.m_minObstacles + 1, ctrlBlock.m_maxObstacles + 1), ctrlBlock.m_maxObstacles, amountAlongTime));
        numObs = (int)(numObs * 1.2f);
        if (numObs > 0 && ctrlBlock.m_validObstacles.Length > 0)
        {
            // Example: length 40 with 3 obstacles places them at z 10, 20 and 30. A slot that
            // fails all 100 tries stays empty but the z still advances.
            float delta = ctrlBlock.m_blockLength / (numObs + 1);
            float zonesPos = delta;
            for (int i = 0; i < numObs; ++i)
            {
                //try spawn obstacle
                for (int j = 0; j < 100; ++j)
                {
                    GameObject prefab = ctrlBlock.m_validObstacles[UnityEngine.Random.Range(0, ctrlBlock.m_validObstacles.Length)];
                    if (prefab == null)
                    {
                        continue;
                    }
                    var obs = prefab.GetComponent<ControlObstacle>();
                    if (obs == null)
                    {
                        continue;
                    }
                    if (obs.m_gameSeasonOnly != GameSeason.None && obs.m_gameSeasonOnly != m_manager.GetGameSeason())
                    {
                        continue;
                    }
                    // Once-per-block prefabs are rejected if a child whose name contains the
                    // prefab name is already under this block's or the previous block's root.
                    if (obs.m_oncePerBlock)
                    {
                        bool found = false;
                        //same block
                        for (int k = 0; k < blockRoot.childCount; ++k)
                        {
                            if (blockRoot.GetChild(k).name.Contains(prefab.name))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (found)
                        {
                            continue;
                        }
                        //previous block
                        if (prevBlock)
                        {
                            Transform prevBlockRoot = GetBlockRoot(prevBlock);
                            for (int k = 0; k < prevBlockRoot.childCount; ++k)
                            {
                                if (prevBlockRoot.GetChild(k).name.Contains(prefab.name))
                                {
                                    found = true;
                                    break;
                                }
                            }
                            if (found)
                            {
                                continue;
                            }
                        }
                    }
                    // Longest run of adjacent lanes that both the block and the obstacle allow. An
                    // obstacle wider than that is rejected at once.
                    int maxOccupy = 0;
                    int curOccupy = 0;
                    for (int k = m_minLane; k <= m_maxLane; ++k)
                    {
                        if (!ctrlBlock.IsInvalidLane(k) && !obs.IsInvalidLane(k))
                        {
                            ++curOccupy;
                            maxOccupy = Mathf.Max(maxOccupy, curOccupy);
                        }
                        else
                        {
                            curOccupy = 0;
                        }
                    }
                    if (obs.m_occupyLanes > maxOccupy)
                    {
                        continue;
                    }
                    int lane = -666;
                    int minFreeLane = 0;
                    int maxFreeLane = 0;
                    for (int k = 0; k < 100; ++k)
                    {
                        int tryLane;
                        // The first try uses the sweeping cursor, which steps one lane per
                        // obstacle and reverses at -2 and 2. Later tries are random lanes.
                        if (k == 0)
                        {
                            if (m_dirLane == 0)
                            {
                                m_dirLane = UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
                                m_curLane = UnityEngine.Random.Range(m_minLane, m_maxLane + 1);
                            }
                            else if (m_dirLane > 0)
                            {
                                if (m_curLane == m_maxLane)
                                {
                                    m_dirLane = -1;
                                    --m_curLane;
                                }
                                else
                                {
                                    ++m_curLane;
                                }
                            }
                            else
                            {
                                if (m_curLane == m_minLane)
                                {
                                    m_dirLane = 1;
                                    ++m_curLane;
                                }
                                else
                                {
                                    --m_curLane;
                                }
                            }
                            tryLane = m_curLane;
                        }
                        else
                        {
                            tryLane = UnityEngine.Random.Range(m_minLane, m_maxLane + 1);
                        }
                        if (!ctrlBlock.IsInvalidLane(tryLane) && !obs.IsInvalidLane(tryLane))
                        {
                            // Widens from the tried lane to the full contiguous free span, then
                            // checks that the obstacle's width fits.
                            minFreeLane = tryLane;
                            while (minFreeLane > m_minLane)
                            {
                                if (!ctrlBlock.IsInvalidLane(minFreeLane - 1) && !obs.IsInvalidLane(minFreeLane - 1))
                                {
                                    --minFreeLane;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            maxFreeLane = tryLane;
                            while (maxFreeLane < m_maxLane)
                            {
                                if (!ctrlBlock.IsInvalidLane(maxFreeLane + 1) && !obs.IsInvalidLane(maxFreeLane + 1))
                                {
                                    ++maxFreeLane;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            maxOccupy = maxFreeLane - minFreeLane + 1;
                            if (obs.m_occupyLanes <= maxOccupy)
                            {
                                lane = tryLane;
                                break;
                            }
                        }
                    }
                    // -666 marks that no lane fit, so another prefab is tried.
                    if (lane == -666)
                    {
                        continue;
                    }
                    Vector3 pos = block.transform.position + new Vector3(lane * m_laneWidth, 0, zonesPos);
                    GameObject inst = ObjectPool.instance ? ObjectPool.instance.CreateObject(prefab, pos, prefab.transform.rotation) : (GameObject)Instantiate(prefab, pos, prefab.transform.rotation);
                    inst.transform.parent = blockRoot;
                    ControlObstacle ctrlObs = inst.GetComponent<ControlObstacle>();
                    if (ctrlObs != null)
                    {
                        // Gives the obstacle its free lane span.
                        ctrlObs.InitLanePositioning(minFreeLane, maxFreeLane, m_laneWidth);
                    }
                    break;
                }
                zonesPos += delta;
            }
        }
    }

    /// <summary>
    /// Lays collectibles every m_bonusDist along the block. t goes from 0 toward 1 in steps of
    /// m_bonusDist / length.
    /// </summary>
    void AddBlockBonuses(GameObject block, ControlBlock ctrlBlock)
    {
        Transform blockRoot = GetBlockRoot(block);

        float t = 0;
        float st = 1.0f / (ctrlBlock.m_blockLength / m_bonusDist);
        for (float pos = 0; pos < ctrlBlock.m_blockLength; pos += m_bonusDist, t += st)
        {
            Vector3 bonusPos = block.transform.position;
            if (ctrlBlock.m_bonusDistribution == BonusDistribution.MultiHeight)
            {
                // MultiHeight rows slide from the previous lane to the current one across the
                // block. The height is m_laneHeight × (1 + sin), so it ranges from 0 to 2 ×
                // m_laneHeight, with an 80 m period tied to the distance travelled.
                bonusPos += new Vector3(Mathf.Lerp(m_prevBonusLane + m_deltaBonusLane, m_bonusLane + m_deltaBonusLane, t) * m_laneWidth, 0, pos);
                bonusPos.y += m_laneHeight + m_laneHeight * Mathf.Sin((m_manager.m_meters + pos) * 0.025f * Mathf.PI);
            }
            else
            {
                bonusPos += new Vector3((m_bonusLane + m_deltaBonusLane) * m_laneWidth, 0, pos);
            }
            // Two spheres just ahead of and behind the spot look for colliders in layer mask 512.
            // The first hit's ControlObstacle decides: None or no ControlObstacle skips this
            // bonus, Top lifts it by 1 and parents it to the obstacle, and Bottom or Unchanged
            // keep it in place.
            Collider[] nearObstacles0 = Physics.OverlapSphere(bonusPos + new Vector3(0, 0, m_laneWidth * 0.5f), m_laneWidth * 0.5f - 0.1f, 512);
            Collider[] nearObstacles1 = Physics.OverlapSphere(bonusPos - new Vector3(0, 0, m_laneWidth * 0.5f), m_laneWidth * 0.5f - 0.1f, 512);
            Collider[] nearObstacles = new Collider[nearObstacles0.Length + nearObstacles1.Length];
            nearObstacles0.CopyTo(nearObstacles, 0);
            nearObstacles1.CopyTo(nearObstacles, nearObstacles0.Length);
            Transform newParent = blockRoot;
            if (nearObstacles.Length > 0)
            {
                ControlObstacle ctrlObs = nearObstacles[0].GetComponent<ControlObstacle>();
                if (ctrlObs)
                {
                    switch (ctrlObs.m_bonusPosition)
                    {
                        case BonusPosition.None: continue;
                        case BonusPosition.Top:
                            bonusPos.y += 1;
                            newParent = nearObstacles[0].transform;
                            break;
                        case BonusPosition.Bottom: break;
                        case BonusPosition.Unchanged: break;
                    }
                }
                else
                {
                    continue;
                }
            }
            // A super kick bonus is allowed only if the block permits it and no super kick is
            // running.
            GameObject pref = GetBonusPrefab(true, true, !ctrlBlock.m_noSuperKickBonus && m_manager.m_superKickTimer <= 0, true);
            GameObject bonus = ObjectPool.instance ? ObjectPool.instance.CreateObject(pref, bonusPos, pref.transform.rotation) : (GameObject)Instantiate(pref, bonusPos, pref.transform.rotation);
            bonus.transform.parent = newParent;
            ControlCollectible collectible = bonus.GetComponent<ControlCollectible>();
            collectible.Reset();
            collectible.m_collectibleCounter = m_collectibleCounter++;
        }
    }
    /// <summary>
    /// Hands out at most one pending special bonus in fixed priority (magnet, 2X, super kick, super
    /// dash) and consumes its count. It falls back to a star.
    /// </summary>
    GameObject GetBonusPrefab(bool canMagnet, bool canMult2X, bool canSuperKick, bool canSuperDash)
    {
        if (canMagnet && m_bonusMagnetCount > 0)
        {
            --m_bonusMagnetCount;
            return m_bonusMagnet;
        }
        if (canMult2X && m_bonusMult2XCount > 0)
        {
            --m_bonusMult2XCount;
            return m_bonusMult2X;
        }
        if (canSuperKick && m_bonusSuperKickCount > 0)
        {
            --m_bonusSuperKickCount;
            --m_bonusSuperKickMax;
            return m_bonusSuperKick;
        }
        if (canSuperDash && m_bonusSuperDashCount > 0)
        {
            --m_bonusSuperDashCount;
            return m_bonusSuperDash;
        }
        return m_bonusStar;
    }
    /// <summary>
    /// Lays one row per block at super kick height, following the lanes stored on the block. The
    /// wave offset of -1.5..0.5 repeats every 20 collectibles. Only magnets or stars are used.
    /// </summary>
    void AddBlockBonusesSuperKick(GameObject block, ControlBlock ctrlBlock)
    {
        if (ctrlBlock.m_hasSuperKickBonuses)
        {
            return;
        }
        Transform blockRoot = GetBlockRoot(block);

        float t = 0;
        float st = 1.0f / (ctrlBlock.m_blockLength / m_bonusDist);
        for (float pos = 0; pos < ctrlBlock.m_blockLength; pos += m_bonusDist, t += st)
        {
            Vector3 bonusPos = block.transform.position;
            bonusPos += new Vector3(Mathf.Lerp(ctrlBlock.m_prevBonusLane, ctrlBlock.m_bonusLane, t) * m_laneWidth, 0, pos);
            bonusPos.y += ControlPlayerBall.m_maxSuperKickHeight + Mathf.Lerp(-1.5f, 0.5f, Mathf.Sin(m_collectibleCounter * 0.1f * Mathf.PI) * 0.5f + 0.5f);
            GameObject pref = GetBonusPrefab(true, false, false, false);
            GameObject bonus = ObjectPool.instance ? ObjectPool.instance.CreateObject(pref, bonusPos, pref.transform.rotation) : (GameObject)Instantiate(pref, bonusPos, pref.transform.rotation);
            bonus.transform.parent = blockRoot;
            ControlCollectible collectible = bonus.GetComponent<ControlCollectible>();
            collectible.Reset();
            collectible.m_collectibleCounter = m_collectibleCounter++;
        }
        ctrlBlock.m_hasSuperKickBonuses = true;
    }

    int m_bonusSuperKickMax;
    /// <summary>
    /// Replaces the collectibles on every current block with super kick rows. Obstacles are kept.
    /// </summary>
    public void CreateBonusSuperKick()
    {
        for (int i = 0; i < m_track.Count; ++i)
        {
            var go = m_track[i].gameObject;
            var ctrlBlock = go.GetComponent<ControlBlock>();
            if (go && ctrlBlock)
            {
                DestroyBonuses(go);
                AddBlockBonusesSuperKick(go, ctrlBlock);
            }
        }
    }

    /// <summary>
    /// Sends GoalKeeperJump to every track block's hierarchy. A block with no receiver is not an
    /// error.
    /// </summary>
    public void GoalKeeperJump()
    {
        for (int i = 0; i < m_track.Count; ++i)
        {
            var go = m_track[i].gameObject;
            go.BroadcastMessage("GoalKeeperJump", SendMessageOptions.DontRequireReceiver);
        }
    }
}
