/*
 * Tests pause, settings, the back key, going to the background and the save round trip. State is
 * read through Show's printed lines, Time.timeScale, UI objects and PlayerPrefs. Waits are
 * frame-stepped, so the resume countdown and the credits fade are checked at set times. The save
 * test writes every kept value, resets them through the rankings data and loads them back.
 */
using UnityEngine;
using Xunit;

/// <summary>Pause and settings, the back button, the app in the background, save and load.</summary>
public class SettingsTests
{
    [Fact]
    public void PauseStopsTimeAndResumeCountsDownThreeTwoOne()
    {
        using (TestGame g = new TestGame())
        {
            g.StartLevelRun();
            g.Do("click buttonSettings");
            Assert.Contains("pause=Pause", g.Show());
            Assert.Equal(0f, Time.timeScale);
            float meters = g.gm.m_meters;
            g.Wait(1f);
            // With time scale 0, a second of waiting adds no distance.
            Assert.Equal(meters, g.gm.m_meters);
            Assert.True(g.Find("Screen_Pause").gameObject.activeSelf);

            g.Do("click buttonPauseResume");
            // Resume starts a 3 s countdown: it reads 2 after 1.1 s, and the pause ends after 3.1
            // s in all.
            Assert.Contains("labelPauseTimer: 3", g.Show());
            g.Wait(1.1f);
            Assert.Contains("labelPauseTimer: 2", g.Show());
            g.Wait(2f);
            Assert.Contains("pause=Null", g.Show());
            Assert.Equal(1f, Time.timeScale);
            Assert.False(g.ui.m_pauseTimerLabel.gameObject.activeSelf);
            g.Wait(0.5f);
            Assert.True(g.gm.m_meters > meters);

            // The back button pauses a run; home from the pause ends it.
            g.Do("key Escape");
            Assert.Contains("pause=Pause", g.Show());
            g.Do("click buttonPauseHome");
            Assert.Contains("state game=MainMenu pause=Null play=Waiting", g.Show());
            Assert.Equal(1f, Time.timeScale);
            // On the main menu, the back key quits the app.
            g.Do("key Escape");
            Assert.True(Application.isQuitting);
        }
    }

    [Fact]
    public void SettingsCycleTheLanguageToggleSoundAndShowTheCredits()
    {
        using (TestGame g = new TestGame())
        {
            g.Do("click buttonSettings");
            Assert.Contains("pause=Settings", g.Show());
            Assert.Contains("Label: Connect to Facebook", g.Show());
            g.Do("click buttonPauseLanguage");
            // One press goes to Spanish, and two more return to English, so the button cycles
            // three languages; English is stored as 1.
            Assert.Equal("Spanish", Localization.language);
            Assert.Contains("Label: Conectar a Facebook", g.Show());
            g.Do("click buttonPauseLanguage", "click buttonPauseLanguage");
            Assert.Equal("English", Localization.language);
            Assert.Equal(1, g.save.Language);

            g.Do("click buttonMusicToggle");
            Assert.True(g.save.MusicMute);
            // Muting music stops the first song, and unmuting starts it again.
            Assert.False(g.ui.m_songs[0].m_src.isPlaying);
            g.Do("click buttonMusicToggle");
            Assert.True(g.ui.m_songs[0].m_src.isPlaying);
            g.Do("click buttonSoundToggle");
            Assert.True(g.save.SoundMute);
            // Muting sound sets the listener volume to 0 and swaps the button glyph.
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal("emoticon_SFX_off", g.Find("Screen_Pause/buttonSoundToggle/Glyph").GetComponent<UISprite>().spriteName);

            // The credits slide in, and out before they are hidden.
            g.Do("click buttonPauseCredits");
            g.Wait(0.1f);
            Assert.Contains("screen Screen_Credits", g.Show());
            // Next starts the exit fade: the state returns to Settings at once, while the credits
            // screen stays shown until the fade ends within 2 s.
            g.Do("click buttonCreditsNext");
            Assert.Contains("pause=Settings", g.Show());
            Assert.Equal(FadeMode.Exit, g.Find("Screen_Credits").GetComponent<FadeUI>().m_mode);
            Assert.Contains("screen Screen_Credits", g.Show());
            g.Wait(2f);
            Assert.DoesNotContain("screen Screen_Credits", g.Show());
            g.Do("click buttonSettings");
            Assert.Contains("pause=Null", g.Show());
        }
    }

    [Fact]
    public void TheAppSentToTheBackgroundSavesAndComesBackPaused()
    {
        using (TestGame g = new TestGame())
        {
            g.StartLevelRun();
            g.save.Stars = 1234;
            float points = g.gm.m_distPoints;
            // Going to the background writes the prefs at once, and the 5 s spent there must add
            // no distance.
            g.Do("background", "wait 5");
            Assert.Equal(1234, PlayerPrefs.GetInt("PlayerStars", 0));
            g.Do("foreground");
            Assert.Equal(points, g.gm.m_distPoints);
            // The pause comes one frame after the app returns to the foreground.
            Engine.Frame();
            Assert.Contains("pause=Pause", g.Show());
            Assert.Equal(0f, Time.timeScale);
        }
    }

    [Fact]
    public void EveryKeptValueComesBackFromTheSave()
    {
        using (TestGame g = new TestGame())
        {
            SaveGamePlayer s = g.save;
            // Each value differs from its default, so a load can be told apart from a reset.
            s.Stars = 777; s.Balls = 12; s.Language = 2;
            s.MagnetTime = 1; s.MagnetRange = 2; s.MultiplierTime = 3; s.SuperKickTime = 4; s.SuperDashTime = 5;
            s.MusicMute = true; s.SoundMute = true; s.AlreadyConnectOnFB = true; s.ShowTutorial = false;
            s.ColorShirt = new Color(0.1f, 0.2f, 0.3f); s.ShirtDetails = 3;
            s.AddAchievement(AchievementType.GOLDEN_BOOTS);
            ResourcersMarket.FireBalls = 2; ResourcersMarket.GoldenBalls = 1; ResourcersMarket.Armors = 4;
            g_RankingsData.m_allFriends["1002"] = new RankedPlayer("1002", "Bruno", false) { Score = 90 };
            // One SaveGame call writes the save, the market counts and the friends list.
            g_RankingsData.SaveGame();

            g_RankingsData.ResetSaveGame();
            // Zero stars and fireballs after the reset show the values in memory are gone before
            // the load.
            Assert.Equal(0, g_Savegame.m_playerSG.Stars);
            Assert.Equal(0, ResourcersMarket.FireBalls);
            Assert.True(g_RankingsData.LoadGame());
            s = g_Savegame.m_playerSG;
            Assert.Equal(new[] { 777, 12, 2, 1, 2, 3, 4, 5, 3 }, new[] { s.Stars, s.Balls, s.Language, s.MagnetTime, s.MagnetRange, s.MultiplierTime, s.SuperKickTime, s.SuperDashTime, s.ShirtDetails });
            Assert.True(s.MusicMute && s.SoundMute && s.AlreadyConnectOnFB && !s.ShowTutorial);
            Assert.True(s.ColorShirt == new Color(0.1f, 0.2f, 0.3f));
            Assert.Equal(1, s.m_achievements[(int)AchievementType.GOLDEN_BOOTS]);
            // Adding an achievement also records it as the newest one.
            Assert.Equal((int)AchievementType.GOLDEN_BOOTS, s.m_newAchievement);
            Assert.Equal(new[] { 2, 1, 4 }, new[] { ResourcersMarket.FireBalls, ResourcersMarket.GoldenBalls, ResourcersMarket.Armors });
            Assert.Equal(90, g_RankingsData.m_allFriends["1002"].Score);
        }
    }
}
