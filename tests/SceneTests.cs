/*
 * Tests scene scripts through their objects' transforms, materials and textures after
 * frame-stepped waits, along with GameManager's slowdown and level jump. Each test builds a fresh
 * TestGame. The decoration test looks at the menu ball first, then plays into the second level and
 * goes back to the menu, checking each effect while it is running.
 */
using UnityEngine;
using Xunit;

/// <summary>The scripts that do their part in the scene, and GameManager's slowdown and level jump.</summary>
public class SceneTests
{
    [Fact]
    public void DecorationScriptsMoveColourAndTurnTheirObjects()
    {
        using (TestGame g = new TestGame())
        {
            // The ball turns once a second.
            g.Wait(0.25f);
            // At 360 degrees per second, 0.25 s gives about 90; the equality is checked to one
            // decimal place.
            Assert.Equal((Time.time * 360f) % 360f, g.gm.m_ball.transform.Find("NormalBall").localEulerAngles.y, 1);
            // The clock must really be near 0.25 s for the angle check to mean that rate.
            Assert.InRange(Time.time, 0.2f, 0.3f);

            // The stadium's crowd, flags and defenders come with the second level.
            g.StartLevelRun();
            g.gm.PlayNextLevel();
            // Four seconds into the second level is enough to lay stadium blocks.
            g.Wait(4f);

            Renderer flags = g.scene.track.m_sceneries[2].m_background.transform.Find("Flags").GetComponent<Renderer>();
            // The flags use the selected country's flag texture, the very same object.
            Assert.Same(g.gm.getSelectedCountry().m_flag, flags.material.GetTexture("_MainTex"));
            Assert.Null(g.scene.track.m_sceneries[1].m_background.transform.Find("ChristmasTree"));
            Renderer horizon = g.scene.track.m_sceneries[2].m_background.transform.Find("Horizon").GetComponent<Renderer>();
            // The horizon texture scrolls, so its x offset has moved off zero.
            Assert.True(horizon.material.GetTextureOffset("_MainTex").x > 0f);

            // Every crowd piece and bonus laid during the level stands at its place, and each
            // defender owns his materials.
            int crowds = 0, bonuses = 0;
            System.Collections.Generic.HashSet<float> skins = new System.Collections.Generic.HashSet<float>();
            foreach (ControlBlock b in TestGame.Get<System.Collections.Generic.List<ControlBlock>>(g.scene.track, "m_track"))
            {
                foreach (AnimCrowd c in b.GetComponentsInChildren<AnimCrowd>())
                {
                    // Crowd pieces sit 9 to either side of the centre, at a height between 1 and
                    // 1.25.
                    Assert.InRange(c.transform.localPosition.y, 1f, 1.25f);
                    Assert.Equal(9f, Mathf.Abs(c.transform.localPosition.x));
                    crowds++;
                }
                foreach (DefendersColors d in b.GetComponentsInChildren<DefendersColors>())
                {
                    Assert.True(d.m_modelsBody.materials[0].GetColor("_Color") == g.gm.getSelectedCountry().m_colorShirt);
                    // Material 3's red channel is collected per defender; more than one distinct
                    // value shows that their skin colours differ.
                    skins.Add(d.m_modelsBody.materials[3].GetColor("_Color").r);
                }
                foreach (ControlCollectible c in b.GetComponentsInChildren<ControlCollectible>())
                {
                    Assert.Equal(Vector3.one, c.m_visual.localScale);
                    bonuses++;
                }
            }
            Assert.True(crowds > 0 && bonuses > 0);
            Assert.True(skins.Count > 1);

            UITexture pattern = g.Find("CommonBackground/Pattern").GetComponent<UITexture>();
            g.Do("click buttonSettings", "click buttonPauseHome");
            Rect uv = pattern.uvRect;
            g.Wait(0.2f);
            // Back on the menu, the background pattern's uv x moves within 0.2 s.
            Assert.NotEqual(uv.x, pattern.uvRect.x);
        }
    }

    [Fact]
    public void AnExplosionGrowsToItsFinalScaleThenDestroysItself()
    {
        using (TestGame g = new TestGame())
        {
            // The ice ball prefab is read from a private field of the ball switcher.
            GameObject prefab = TestGame.Get<GameObject>(g.gm.m_ball.GetComponent<BallSwitcher>(), "iceballPrefab");
            GameObject explosion = (GameObject)Object.Instantiate(prefab);
            g.Wait(0.15f);
            // At 0.15 s the scale lies between 1.01 and 7.9, so it is still growing.
            Assert.InRange(explosion.transform.localScale.x, 1.01f, 7.9f);
            g.Wait(0.17f);
            // Unity's == null is true for a destroyed object, so by 0.32 s the explosion is gone.
            Assert.True(explosion == null);
        }
    }

    [Fact]
    public void SlowdownEasesTimeAndSepiaBackAndHoldsWhilePaused()
    {
        using (TestGame g = new TestGame())
        {
            g.StartLevelRun();
            g.gm.Slowdown(1f);
            g.Wait(0.5f);
            // Within 0.5 s of a 1 s slowdown, time scale is below half and sepia is above 1.
            Assert.True(Time.timeScale < 0.5f);
            Assert.True(GameTone.sepia > 1f);
            g.Do("click buttonSettings");
            g.Wait(1f);
            // The pause holds time scale at 0 for the whole second.
            Assert.Equal(0f, Time.timeScale);
            g.Do("click buttonPauseResume");
            // 3.1 s covers the resume countdown, and the ease back is still under way then; 0.6 s
            // later time scale is back to 1 and sepia to 0.
            g.Wait(3.1f);
            Assert.True(Time.timeScale < 1f);
            g.Wait(0.6f);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0f, GameTone.sepia);

            g.gm.LevelJump();
            Assert.Equal(0, g.gm.m_levelCount);
            Assert.Equal(PlayState.LevelCompleted, g.gm.m_playState);
        }
    }
}
