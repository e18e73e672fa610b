/*
 * Tests of obstacle hits, the continue offer and its cost, the tutorial's end with the goal and
 * the count-up, and the goalkeeper's dives. Each test drives a TestGame through UI commands,
 * swipes and simulated waits. The Hit and Keeper helpers place a hurdle on the runner and find the
 * goalkeeper in the track. The asserts check the UI state, the play state, animations and saved
 * values at set times.
 */
using UnityEngine;
using Xunit;

/// <summary>Hits, the continue offer, the level end with its count-up, and the goalkeeper.</summary>
public class LevelTests
{
    /// <summary>
    /// Puts a hurdle on the runner's own position; two frames let the collision register and the
    /// run end.
    /// </summary>
    static void Hit(TestGame g)
    {
        g.Hurdle(g.gm.m_player.transform.position);
        Engine.Frame();
        Engine.Frame();
    }

    [Fact]
    public void AnObstacleHitEndsTheRunThenTheContinueScreenComesAfterTwoSeconds()
    {
        using (TestGame g = new TestGame())
        {
            g.StartLevelRun();
            Hit(g);
            Assert.Equal(PlayState.GameOver, g.gm.m_playState);
            Assert.True(g.gm.m_player.m_ronaldoAnim.IsPlaying("Fall_down"));
            // The continue screen comes between 1.8 and 2.1 s after the hit.
            g.Wait(1.8f);
            Assert.Equal(GameState.InGameHUD, g.ui.m_state);
            g.Wait(0.3f);
            Assert.Equal(GameState.Continue, g.ui.m_state);
            // The first continue costs 1 ball.
            Assert.Contains("labelContinueBalls: [b][i]1\\ball", g.Show());
        }
    }

    [Fact]
    public void AHitInTheTutorialGoesBackToTheMainMenu()
    {
        using (TestGame g = new TestGame())
        {
            // A new game still has the tutorial on, so these clicks start it.
            g.Do("click buttonStartPlay", "click buttonStartGame");
            g.WaitFor(() => !g.gm.m_player.m_startAnim, 2f);
            Hit(g);
            g.Wait(2.1f);
            Assert.Equal(GameState.MainMenu, g.ui.m_state);
        }
    }

    [Fact]
    public void TheTutorialEndsWithAKickAGoalACountUpAndANextLevel()
    {
        using (TestGame g = new TestGame())
        {
            g.Do("click buttonStartPlay", "click buttonStartGame");
            Assert.True(g.WaitFor(() => g.gm.m_ballMode, 40f));
            // The ball reaches the Jump_detector a lane to the right, so the keeper dives there;
            // steered back to the centre after it, the ball scores.
            g.Do("swipe 180 0");
            Assert.True(g.WaitFor(() => Keeper(g).m_goalKeeperAnim.IsPlaying("Goal_left"), 5f));
            g.Do("swipe -180 0");
            Assert.True(g.WaitFor(() => g.gm.m_camGoalKeeper || g.ui.m_state == GameState.LevelTransition, 10f));
            Assert.Equal(GameState.LevelTransition, g.ui.m_state);
            // The continue test starts with 5 balls (one continue leaves 4), so the tutorial goal
            // adds 1 to reach 6.
            Assert.Equal(6, g.save.Balls);
            Assert.False(g.save.ShowTutorial);
            Assert.Equal("0", PlayerPrefs.GetInt("PlayerShowTutorial", 1).ToString());

            UILabel count = g.Find("Screen_LevelComplete/LabelDistance").GetComponent<UILabel>();
            // The count-up shows distance, then stars, then their sum, each within 10 s; the extra
            // second checks that the sum stays.
            Assert.True(g.WaitFor(() => count.text == "[b][i]" + (int)g.gm.m_distPoints + "m[/i][/b]", 10f));
            Assert.True(g.WaitFor(() => count.text == "[b][i]" + g.gm.m_stars + "\\star[/i][/b]", 10f));
            int total = (int)g.gm.m_distPoints + g.gm.m_stars;
            Assert.True(g.WaitFor(() => count.text == "[b][i]" + total + "\\pts[/i][/b]", 10f));
            g.Wait(1f);
            Assert.Equal("[b][i]" + total + "\\pts[/i][/b]", count.text);
            Assert.Contains("LabelTitle: Tutorial complete!", g.Show());

            // Next goes straight into play at level 1, with no menu in between.
            g.Do("click buttonLevelCompleteNext");
            Assert.Equal(GameState.InGameHUD, g.ui.m_state);
            Assert.Equal(1, g.gm.m_levelCount);
            Assert.Equal(PlayState.Playing, g.gm.m_playState);
        }
    }

    /// <summary>
    /// Returns the first goalkeeper found in any block of the track, or null when no block has one
    /// yet.
    /// </summary>
    static ControlObstacleGoalKeeper Keeper(TestGame g)
    {
        foreach (ControlBlock b in TestGame.Get<System.Collections.Generic.List<ControlBlock>>(g.scene.track, "m_track"))
            foreach (ControlObstacleGoalKeeper k in b.GetComponentsInChildren<ControlObstacleGoalKeeper>()) return k;
        return null;
    }

    [Fact]
    public void TheGoalkeeperDivesWhereTheBallIsAndSavesABallThatKeepsItsLane()
    {
        using (TestGame g = new TestGame())
        {
            g.StartLevelRun();
            Assert.True(g.WaitFor(() => g.gm.m_ballMode, 60f));
            g.Do("swipe 180 0");
            // The null check is needed because the block with the keeper may not be on the track
            // yet.
            Assert.True(g.WaitFor(() => Keeper(g) != null && Keeper(g).m_goalKeeperAnim.IsPlaying("Goal_left"), 5f));
            Assert.True(g.WaitFor(() => g.gm.m_camGoalKeeper, 3f));
            // A saved shot ends the run, and the continue offer follows about 2 s later.
            g.Wait(2.1f);
            Assert.Equal(GameState.Continue, g.ui.m_state);

            // A ball left of him at the detector, or a low one, makes him dive there.
            ControlObstacleGoalKeeper keeper = Keeper(g);
            g.gm.m_ball.m_playerTgtPos = new Vector2(-1f, 0f);
            // GoalKeeperJump is called directly here, and one frame starts the dive animation.
            keeper.GoalKeeperJump();
            Engine.Frame();
            Assert.True(keeper.m_goalKeeperAnim.IsPlaying("Goal_right"));
            g.gm.m_ball.m_playerTgtPos = new Vector2(0f, -1f);
            keeper.GoalKeeperJump();
            Engine.Frame();
            Assert.True(keeper.m_goalKeeperAnim.IsPlaying("Goal_low"));
        }
    }

    [Fact]
    public void ContinuesCostMoreBallsEachTimeAndTooFewOpenTheBallShop()
    {
        using (TestGame g = new TestGame())
        {
            g.StartLevelRun();
            Hit(g);
            g.Wait(2.1f);
            g.Do("click buttonContinueYes");
            // 5 balls minus the cost of 1 leave 4, and the next continue costs 2.
            Assert.Equal(4, g.save.Balls);
            Assert.Equal(2, g.gm.m_continueBallsCost);
            Assert.Equal(GameState.InGameHUD, g.ui.m_state);
            Assert.Equal(PlayState.Playing, g.gm.m_playState);

            g.Wait(2f);
            Hit(g);
            g.Wait(2.1f);
            // One ball is less than the cost of 2, so Yes opens the ball shop instead of
            // continuing.
            g.save.Balls = 1;
            g.Wait(3f);
            g.Do("click buttonContinueYes");
            Assert.Equal(GameState.PurchaseBalls, g.ui.m_state);
            g.Wait(3f);
            g.Do("click buttonPurchaseBallsBack");
            Assert.Equal(GameState.Continue, g.ui.m_state);
            // The decision window left before the shop is kept: about 2 s, then it declines.
            g.Wait(1.7f);
            Assert.Equal(GameState.Continue, g.ui.m_state);
            g.Wait(0.4f);
            Assert.Equal(GameState.Results, g.ui.m_state);

            // After twenty more continues the cost is still 16, so it does not grow past that
            // value.
            for (int i = 0; i < 20; i++) g.gm.Continue();
            Assert.Equal(16, g.gm.m_continueBallsCost);
        }
    }
}
