/*
 * Tests of missions, the score multiplier that missions earn, and the fire and golden balls.
 * Missions are driven either through the UI with g.Do and timed waits, or by calling
 * Missions.OnChangeState and the game manager directly. The results are read back from labels,
 * from PlayerPrefs and from the active flags of the ball's child objects. Each test runs in its
 * own TestGame in a using block.
 */
using UnityEngine;
using Xunit;

/// <summary>Missions, the special balls and their explosions.</summary>
public class GameplayTests
{
    [Fact]
    public void FinishingALevelsMissionsRaisesTheMissionLevelAndTheScoreMultiplier()
    {
        using (TestGame g = new TestGame())
        {
            // Turning the tutorial off makes the start button open a normal level, with the
            // level-0 missions listed below.
            g.save.ShowTutorial = false;
            g.Do("click buttonStartPlay");
            Assert.Contains("  labelMission0: Jump 3 times: 0/3\n  labelMission1: Slide 3 times: 0/3\n  labelMission2: Collect 20 stars: 0/20\n", g.Show());
            g.Do("click buttonStartGame");
            // Input is only checked after the runner's start animation ends.
            g.WaitFor(() => !g.gm.m_player.m_startAnim, 2f);
            UILabel first = g.Find("Screen_Missions/labelMission0").GetComponent<UILabel>();
            for (int i = 0; i < 3; i++)
            {
                // Two loops have passed at this point, so the jump label reads 2/3 before the
                // third jump.
                if (i == 2) Assert.Equal("Jump 3 times: 2/3", first.text);
                // Each loop gives one jump and one slide 0.7 s apart, so three loops finish both
                // the jump and the slide missions.
                g.Do("key UpArrow");
                g.Wait(0.7f);
                g.Do("key DownArrow");
                g.Wait(0.7f);
            }
            Assert.Equal(0, Missions.instance.level);
            // Twenty stars complete the last level-0 mission. The level becomes 1, the first label
            // switches to the level-1 goal of 150 stars, and the jump counter in prefs is reset to
            // 0.
            g.gm.AddStar(20);
            Assert.Equal(1, Missions.instance.level);
            Assert.Equal("Collect 150 stars: 0/150", first.text);
            Assert.Equal(1, PlayerPrefs.GetInt("MissionLevel", 0));
            Assert.Equal(0, PlayerPrefs.GetInt("Mission" + (int)MissionType.Jump, -1));
            Assert.Contains("missions=1", g.Show());

            g.EndRun();
            g.Do("click buttonContinueNo");
            int total = (int)g.gm.m_distPoints + g.gm.m_stars;
            // At mission level 1 the results score is doubled: for example, 300 m and 50 stars
            // give 350, shown as 700.
            Assert.Contains("LabelScore: [b][i]" + (total * 2) + "\\pts", g.Show());
        }
    }

    [Fact]
    public void MissionProgressAddsOrKeepsTheHighestAndIgnoresOtherEvents()
    {
        // The callback stores mission level 1 in prefs for the game to read as it starts.
        using (TestGame g = new TestGame(() => PlayerPrefs.SetInt("MissionLevel", 1)))
        {
            Missions m = Missions.instance;
            // Score keeps the highest value reported: 1500 and then 900 leave 1500.
            m.OnChangeState(1500, MissionType.Score, false);
            m.OnChangeState(900, MissionType.Score, false);
            Assert.Equal(1500, PlayerPrefs.GetInt("Mission" + (int)MissionType.Score, 0));
            // Jump is not a level-1 goal, so it is ignored and its pref stays 0.
            m.OnChangeState(5, MissionType.Jump, true);
            Assert.Equal(0, PlayerPrefs.GetInt("Mission" + (int)MissionType.Jump, 0));
            // Collected stars add up, so 100 + 50 reach the 150 goal; the level still waits for
            // the score goal, which 2000 then meets.
            m.OnChangeState(100, MissionType.CollectStars, true);
            m.OnChangeState(50, MissionType.CollectStars, true);
            m.OnChangeState(1, MissionType.Stumble, true);
            Assert.Equal(1, m.level);
            m.OnChangeState(2000, MissionType.Score, false);
            Assert.Equal(2, m.level);

            // A fresh Missions reads its level back from prefs in Init.
            Missions reloaded = new Missions();
            reloaded.Init();
            Assert.Equal(2, reloaded.level);

            // Every goal of the table is an event the game reports in play: reporting them all
            // passes every mission level.
            MissionType[] reported = { MissionType.CollectStars, MissionType.CollectStarsMagnet, MissionType.Slide, MissionType.Jump,
                MissionType.Stumble, MissionType.GetBronze, MissionType.GetSilver, MissionType.GetGold, MissionType.GetGoldenBall,
                MissionType.GetGoldenBoots, MissionType.SpendStars, MissionType.Score, MissionType.GetPowerUp, MissionType.Superdash,
                MissionType.MagnetTimeLevel, MissionType.SuperKick };
            // Levels 2 to 5 take four passes, so the level ends at 6.
            for (int level = 2; level < 6; level++)
                foreach (MissionType type in reported) reloaded.OnChangeState(100000, type, true);
            Assert.Equal(6, reloaded.level);
        }
    }

    [Fact]
    public void AFireBallFromItsButtonHidesTheBallAndItsExplosionClearsObstacles()
    {
        using (TestGame g = new TestGame())
        {
            // One fire ball in stock makes its button show, while the golden-ball button stays
            // hidden.
            ResourcersMarket.FireBalls = 1;
            g.StartLevelRun();
            Assert.True(g.Find("Screen_InGame/buttonFireBall").gameObject.activeSelf);
            Assert.False(g.Find("Screen_InGame/buttonGoldenBall").gameObject.activeSelf);
            Transform normal = g.gm.m_ball.transform.Find("NormalBall");
            // The hurdle is put 2 units to the side of the ball and 1 unit ahead of it, close
            // enough for the blast to reach.
            GameObject near = g.Hurdle(normal.position + new Vector3(2f, 0f, 1f));

            g.Do("click buttonFireBall");
            Assert.Equal(0, ResourcersMarket.FireBalls);
            Assert.False(g.Find("Screen_InGame/buttonFireBall").gameObject.activeSelf);
            Assert.False(normal.gameObject.activeSelf);
            // Within 0.4 s the explosion has removed the hurdle.
            g.Wait(0.4f);
            Assert.False(near.activeSelf);
            // The normal ball stays hidden for between 9.4 and 10.4 s after the click, and shows
            // again after that.
            g.Wait(9f);
            Assert.False(normal.gameObject.activeSelf);
            g.Wait(1f);
            Assert.True(normal.gameObject.activeSelf);
        }
    }

    [Fact]
    public void AGoldenBallShowsItsLookUntilTheDelayEnds()
    {
        using (TestGame g = new TestGame())
        {
            Transform ball = g.gm.m_ball.transform;
            // A 2 s golden ball shows its look at 1.9 s and is gone by 2.1 s, when the normal ball
            // returns.
            ResourcersMarket.onUseGoldenBall(2f);
            Assert.True(ball.Find("GoldenBall").gameObject.activeSelf);
            Assert.False(ball.Find("NormalBall").gameObject.activeSelf);
            g.Wait(1.9f);
            Assert.True(ball.Find("GoldenBall").gameObject.activeSelf);
            g.Wait(0.2f);
            Assert.False(ball.Find("GoldenBall").gameObject.activeSelf);
            Assert.True(ball.Find("NormalBall").gameObject.activeSelf);
        }
    }
}
