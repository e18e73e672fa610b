/*
 * Tests the run itself through TestGame: menu clicks, key and swipe commands, frame-stepped waits,
 * and obstacles dropped at the runner's position. Most tests start with StartLevelRun, which skips
 * the tutorial and waits out the start animation. They then read the player's target lane,
 * animation clips, side block counters and play state. Private track fields are read by reflection
 * through TestGame.Get. Passes is the shared helper that times a move against a freshly placed
 * obstacle and reports whether the run survived.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Starting a run, the runner's controls, the track, bonuses, hits, the level end and continues.</summary>
public class RunTests
{
    [Fact]
    public void PlayOpensMissionsAndStartRunsTheTutorialThenLevelOne()
    {
        using (TestGame g = new TestGame())
        {
            // Play only opens the missions screen; the second click starts the run.
            g.Do("click buttonStartPlay");
            Assert.Equal(GameState.Missions, g.ui.m_state);
            g.Do("click buttonStartGame");
            Assert.Equal(GameState.InGameHUD, g.ui.m_state);
            // A new save has ShowTutorial set, so the first run is the tutorial, at level count 0.
            Assert.Equal("Tutorial", g.scene.track.m_currScenery.m_name);
            Assert.Equal(0, g.gm.m_levelCount);
            // One of the three tutorial hints must appear within 15 s, that is 900 frames.
            Assert.True(g.WaitFor(() => g.ui.m_tutLeft.activeSelf || g.ui.m_tutUp.activeSelf || g.ui.m_tutDown.activeSelf, 15f));

            g.Do("click buttonSettings", "click buttonPauseHome");
            Assert.Equal(GameState.MainMenu, g.ui.m_state);
            // StartLevelRun clears ShowTutorial, so this run goes to the first real level, Street,
            // with level count 1.
            g.StartLevelRun();
            Assert.Equal("Street", g.scene.track.m_currScenery.m_name);
            Assert.Equal(1, g.gm.m_levelCount);
        }
    }

    [Fact]
    public void ArrowsAndSwipesMoveOneLaneJumpAndSlide()
    {
        using (TestGame g = new TestGame())
        {
            g.StartLevelRun();
            ControlPlayerCharacter p = g.gm.m_player;
            g.Do("key RightArrow");
            // The target x counts lanes from the middle lane 0: one press right gives 1, and a
            // left swipe of 100 brings it back to 0.
            Assert.Equal(1f, p.m_playerTgtPos.x);
            // The wait lets the lane change finish before the next move.
            g.Wait(0.5f);
            g.Do("swipe -100 0");
            Assert.Equal(0f, p.m_playerTgtPos.x);
            g.Do("key UpArrow");
            Assert.True(p.m_characterAnim.IsPlaying("PlayerJump"));
            // 0.7 s lets the jump end so that the downward swipe starts a slide.
            g.Wait(0.7f);
            g.Do("swipe 0 -100");
            Assert.True(p.m_characterAnim.IsPlaying("PlayerSlide"));
            Assert.Contains("lane=0", g.Show());
        }
    }

    // Presses the key, then puts the obstacle where the runner is while the clip plays; true when
    // the run goes on.
    static bool Passes(TestGame g, string key, bool bar)
    {
        Transform p = g.gm.m_player.transform;
        // The half-second wait lets any earlier clip finish, so each call starts from a plain run.
        g.Wait(0.5f);
        g.Do(key);
        // The obstacle goes in 0.2 s into the clip, while the body is raised by a jump or lowered
        // by a slide.
        g.Wait(0.2f);
        GameObject obstacle = bar ? g.Bar(p.position) : g.Hurdle(p.position);
        g.Wait(0.1f);
        // Returning the obstacle to the pool keeps it from hitting the runner in later checks.
        ObjectPool.instance.DisposeObject(obstacle);
        return g.gm.m_playState == PlayState.Playing;
    }

    // The jump and slide clips move the runner's body: a hurdle is cleared by a jump only, a bar
    // passed under by a slide only.
    [Fact]
    public void AJumpClearsAHurdleAndASlidePassesUnderABarButNotTheOtherWayRound()
    {
        using (TestGame g = new TestGame())
        {
            g.StartLevelRun();
            Assert.True(Passes(g, "key UpArrow", false));
            Assert.True(Passes(g, "key DownArrow", true));
            // Sliding into a hurdle ends the run.
            Assert.False(Passes(g, "key DownArrow", false));
            // 2.1 s covers the fall up to the continue screen, where yes resumes play.
            g.Wait(2.1f);
            g.Do("click buttonContinueYes");
            Assert.Equal(PlayState.Playing, g.gm.m_playState);
            Assert.False(Passes(g, "key UpArrow", true));
        }
    }

    [Fact]
    public void ABlockedSideHoldsThePressForAQuarterSecond()
    {
        using (TestGame g = new TestGame())
        {
            g.StartLevelRun();
            ControlPlayerCharacter p = g.gm.m_player;
            // Setting the counter by hand blocks the left side with no obstacle there.
            p.m_blockLeft = 1;
            g.Do("key LeftArrow");
            // The press is held while the side is blocked, so the target stays at 0.
            Assert.Equal(0f, p.m_playerTgtPos.x);
            g.Wait(0.1f);
            // The unblock comes 0.1 s later, inside the quarter second, so the held move is
            // carried out.
            p.m_blockLeft = 0;
            g.Wait(0.05f);
            Assert.Equal(-1f, p.m_playerTgtPos.x);

            g.Wait(0.5f);
            p.m_blockRight = 1;
            g.Do("key RightArrow");
            // 0.35 s is past the quarter-second hold, so the press has lapsed and the later
            // unblock leaves the target at -1.
            g.Wait(0.35f);
            p.m_blockRight = 0;
            g.Wait(0.1f);
            Assert.Equal(-1f, p.m_playerTgtPos.x);
        }
    }

    [Fact]
    public void ASideSensorTouchingAnObstacleBlocksThatSideAndStumblesAMovingRunner()
    {
        using (TestGame g = new TestGame())
        {
            g.StartLevelRun();
            ControlPlayerCharacter p = g.gm.m_player;
            g.Wait(2f);
            // The track speed is read from a private field so the stumble's slowdown can be
            // measured.
            float speed = TestGame.Get<float>(g.scene.track, "m_speedAmountAlongTime");
            g.Do("key RightArrow");
            // The hurdle goes 2.5 to the right after the move has begun, so the right side sensor
            // runs into it.
            GameObject wall = g.Hurdle(p.transform.position + new Vector3(2.5f, 0f, 0f));
            // Two frames let the collision register.
            Engine.Frame();
            Engine.Frame();
            Assert.Equal(1, p.m_blockRight);
            Assert.True(p.m_ronaldoAnim.IsPlaying("Stumble_right"));
            Assert.True(TestGame.Get<float>(g.scene.track, "m_speedAmountAlongTime") < speed);
            ObjectPool.instance.DisposeObject(wall);
            // With the hurdle gone, the right block clears within 0.1 s.
            g.Wait(0.1f);
            Assert.Equal(0, p.m_blockRight);
            Assert.Equal(PlayState.Playing, g.gm.m_playState);

            // Standing beside an obstacle: the move to that side is refused, with no stumble.
            g.Wait(1f);
            // This time the hurdle is in place before the press.
            g.Hurdle(p.transform.position + new Vector3(2.5f, 0f, 0f));
            g.Wait(0.1f);
            g.Do("key RightArrow");
            // The runner is already in lane 1 from the first part, so the refused move leaves the
            // target at 1 rather than 2.
            Assert.Equal(1f, p.m_playerTgtPos.x);
            Assert.False(p.m_ronaldoAnim.IsPlaying("Stumble_right"));
        }
    }

    [Fact]
    public void TheTrackIsLaidAheadAndSpeedAndPointsRiseWithTime()
    {
        using (TestGame g = new TestGame())
        {
            g.StartLevelRun();
            List<ControlBlock> blocks = TestGame.Get<List<ControlBlock>>(g.scene.track, "m_track");
            // The last laid block must start more than 100 ahead of the origin.
            Assert.True(blocks[blocks.Count - 1].transform.position.z > 100f);
            foreach (ControlBlock b in blocks)
                foreach (ControlObstacle o in b.GetComponentsInChildren<ControlObstacle>())
                    Assert.True(Mathf.Abs(o.transform.position.x) > 1f || o is ControlObstacleGoalKeeper, o.name);
            // An obstacle aligned to an edge stands on that edge's lane.
            ControlObstacle edge = g.Hurdle(Vector3.zero).GetComponent<ControlObstacle>();
            // An edge alignment puts the obstacle on the outer lane: x is -5 for left and 5 for
            // right with this track's lanes and width.
            edge.m_laneAlignment = LaneAlignment.Left;
            edge.InitLanePositioning(g.scene.track.m_minLane, g.scene.track.m_maxLane, g.scene.track.m_laneWidth);
            Assert.Equal(-5f, edge.transform.position.x);
            edge.m_laneAlignment = LaneAlignment.Right;
            edge.InitLanePositioning(g.scene.track.m_minLane, g.scene.track.m_maxLane, g.scene.track.m_laneWidth);
            Assert.Equal(5f, edge.transform.position.x);
            ObjectPool.instance.DisposeObject(edge.gameObject);
            float speed = g.scene.track.GetSpeedMetersPerSec();
            g.Wait(3f);
            Assert.True(g.scene.track.GetSpeedMetersPerSec() > speed);
            Assert.True(g.gm.m_meters > 30f);
            // The printed score is the distance points truncated to int plus the stars.
            Assert.Equal((int)g.gm.m_distPoints + g.gm.m_stars, int.Parse(System.Text.RegularExpressions.Regex.Match(g.Show(), "score=(\\d+)").Groups[1].Value));

            float difficulty = g.scene.track.GetDifficultyLevel();
            g.gm.PlayNextLevel();
            g.gm.PlayNextLevel();
            Assert.Equal(3, g.gm.m_levelCount);
            // From level 1, two jumps reach level 3 and raise the difficulty by at least 0.2 in
            // all; the 0.01 leaves room for float rounding.
            Assert.True(g.scene.track.GetDifficultyLevel() >= difficulty + 0.2f - 0.01f);
        }
    }
}
