/*
 * Tests of bonus pickups. Each test builds its own TestGame in a using block and starts a level
 * run. It then spawns bonus prefabs from the object pool on the runner's bonus sensor and steps
 * single frames or waits simulated seconds. Finally it checks the game manager's counters and
 * timers, the saved totals, the pool's reuse of objects and the HUD's power-up bars and labels.
 */
using UnityEngine;
using Xunit;

/// <summary>Bonuses picked up through the runner's bonus sensor, and the HUD that shows them.</summary>
public class BonusTests
{
    /// <summary>Puts a bonus on the runner's bonus sensor and waits out its flight.</summary>
    static void PickUp(TestGame g, GameObject prefab)
    {
        // Spawning at the sensor's own position lets the pickup trigger without the runner
        // reaching the bonus.
        ObjectPool.instance.CreateObject(prefab, g.gm.m_player.m_sensorBonus.transform.position, Quaternion.identity);
        g.Wait(0.5f);
    }

    [Fact]
    public void AStarOnTheBonusSensorIsCollectedOnceThroughTheMultiplier()
    {
        using (TestGame g = new TestGame())
        {
            g.StartLevelRun();
            // With the multiplier raised here, one star adds 2 to both the run's count and the
            // saved bank, as the asserts below expect.
            g.gm.AddMult(1, 5f);
            int stars = g.gm.m_stars, bank = g.save.Stars;
            GameObject star = ObjectPool.instance.CreateObject(g.scene.track.m_bonusStar, g.gm.m_player.m_sensorBonus.transform.position, Quaternion.identity);
            // Two frames let the sensor register the overlap, and the star's collider is then off,
            // so the same star cannot be collected a second time.
            Engine.Frame();
            Engine.Frame();
            Assert.False(star.GetComponent<Collider>().enabled);
            g.Wait(0.5f);
            Assert.Equal(stars + 2, g.gm.m_stars);
            Assert.Equal(bank + 2, g.save.Stars);
            Assert.False(star.activeSelf);
            // The pool hands the collected star out again rather than a new copy.
            Assert.Same(star, ObjectPool.instance.CreateObject(g.scene.track.m_bonusStar, Vector3.zero, Quaternion.identity));
        }
    }

    [Fact]
    public void MagnetAndMultiplierRunTheirTimersAndShowTheirBars()
    {
        using (TestGame g = new TestGame())
        {
            g.StartLevelRun();
            PickUp(g, g.scene.track.m_bonusMagnet);
            Assert.True(g.gm.m_magnetTimer > 3f);
            // The magnet widens the bonus sensor to 6, and it returns to 1.5 once the timer runs
            // out.
            Assert.Equal(6f, g.gm.m_player.m_sensorBonus.size.x);
            Assert.True(g.ui.m_powerupMagnetBar.gameObject.activeSelf);
            PickUp(g, g.scene.track.m_bonusMult2X);
            Assert.Equal(2, g.gm.m_mult);
            Assert.Contains("x2", g.ui.m_powerupMultLabel.text);
            // Eight seconds outlast both the magnet and the 2X timers, so every value shown in the
            // HUD goes back to its idle state.
            g.Wait(8f);
            Assert.Equal(0f, g.gm.m_magnetTimer);
            Assert.Equal(1, g.gm.m_mult);
            Assert.Equal(1.5f, g.gm.m_player.m_sensorBonus.size.x);
            Assert.False(g.ui.m_powerupMagnetBar.gameObject.activeSelf);
        }
    }

    [Fact]
    public void EveryFifthSuperDashPickupDashesAndGivesAHundredStars()
    {
        using (TestGame g = new TestGame())
        {
            g.StartLevelRun();
            // Four pickups only build up the counter; the fifth one below triggers the dash.
            for (int i = 0; i < 4; i++) PickUp(g, g.scene.track.m_bonusSuperDash);
            Assert.False(g.gm.m_superDash);
            int stars = g.gm.m_stars;
            PickUp(g, g.scene.track.m_bonusSuperDash);
            Assert.True(g.gm.m_superDash);
            // The range leaves room above the hundred stars of the test's name.
            Assert.InRange(g.gm.m_stars - stars, 110, 130);
            float timer = g.gm.m_superDashTimer;
            g.Wait(1f);
            // The timer counts down in simulated time: after 1 s it is the earlier value minus 1,
            // within ±0.1.
            Assert.InRange(g.gm.m_superDashTimer, timer - 1.1f, timer - 0.9f);
            // Setting the timer near zero ends the dash after two tenths of a second instead of
            // waiting out its full length.
            g.gm.m_superDashTimer = 0.1f;
            g.Wait(0.2f);
            Assert.False(g.gm.m_superDash);
            // The end of the dash also resets the pickup counter, so five more pickups are needed
            // for the next dash.
            Assert.Equal(0f, g.gm.m_superDashCounter);
        }
    }

    [Fact]
    public void SuperKickTurnsTheRunnerIntoTheBallWithAHighBonusRow()
    {
        using (TestGame g = new TestGame())
        {
            g.StartLevelRun();
            PickUp(g, g.scene.track.m_bonusSuperKick);
            // Right after the pickup the play state is Waiting; the switch to ball mode follows
            // within 1.2 s.
            Assert.Equal(PlayState.Waiting, g.gm.m_playState);
            g.Wait(1.2f);
            Assert.True(g.gm.m_ballMode);
            Assert.True(g.gm.m_ball.gameObject.activeSelf);
            Assert.False(g.gm.m_player.gameObject.activeSelf);
            Assert.True(g.gm.m_superKickTimer > 6f);
            Assert.True(g.ui.m_powerupSuperKickBar.gameObject.activeSelf);
            bool high = false;
            // TestGame.Get reads the track's m_track list by field name; a collectible above y 5
            // marks the high bonus row.
            foreach (ControlBlock b in TestGame.Get<System.Collections.Generic.List<ControlBlock>>(g.scene.track, "m_track"))
                foreach (ControlCollectible c in b.GetComponentsInChildren<ControlCollectible>())
                    high |= c.transform.position.y > 5f;
            Assert.True(high);
            // Ball mode ends within 9 s; one more frame brings the runner back, and g.Show() is
            // the failure message.
            Assert.True(g.WaitFor(() => !g.gm.m_ballMode, 9f));
            Engine.Frame();
            Assert.True(g.gm.m_player.gameObject.activeSelf, g.Show());
        }
    }
}
