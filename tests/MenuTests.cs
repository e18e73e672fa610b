/*
 * Tests of the results screen, upgrades, store packs, trophies, the shirt customizer and
 * interstitial ads. Each test plays or clicks through a TestGame in a using block. Market
 * purchases are raised by calling StoreEvents.OnMarketPurchase directly. The tests check the
 * screens, the saved values, the prefs and the log that follow.
 */
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>Results, upgrades, store packs, trophies, customizing and ads.</summary>
public class MenuTests
{
    [Fact]
    public void ResultsMultiplyTheScoreByTheMissionLevelAndKeepTheBest()
    {
        // At mission level 2 the shown score is tripled, while the rankings keep the plain total.
        using (TestGame g = new TestGame(() => PlayerPrefs.SetInt("MissionLevel", 2)))
        {
            g.StartLevelRun();
            g.Wait(3f);
            g.EndRun();
            g.Do("click buttonContinueNo");
            Assert.Equal(GameState.Results, g.ui.m_state);
            int total = (int)g.gm.m_distPoints + g.gm.m_stars;
            Assert.Contains("LabelScore: [b][i]" + (total * 3) + "\\pts", g.Show());
            Assert.Equal(total, g_RankingsData.m_myself.Score);
            Assert.True(g.Find("Screen_Results/PanelFBConnect/buttonResultsFacebook/LabelStars").gameObject.activeInHierarchy);
            Assert.False(g.ui.m_panelResultsGrid.activeSelf);

            // The next run beats that best: the new-record badge shows.
            g.Do("click buttonResultsRestart");
            Assert.Equal(GameState.InGameHUD, g.ui.m_state);
            // The second run beats the best just stored, so the new-record badge appears within 10
            // s.
            Assert.True(g.WaitFor(() => g.ui.m_inGameNewRecord.activeSelf, 10f));
            g.EndRun();
            // Continue on the results screen leads to Upgrade with a restart button; Home then
            // returns to the menu with play waiting.
            g.Do("click buttonContinueNo", "click buttonResultsContinue");
            Assert.Equal(GameState.Upgrade, g.ui.m_state);
            Assert.True(g.Find("Screen_Upgrade/buttonRestart").gameObject.activeSelf);
            g.Do("click buttonUpgradeHome");
            Assert.Equal(GameState.MainMenu, g.ui.m_state);
            Assert.Equal(PlayState.Waiting, g.gm.m_playState);
        }
    }

    [Fact]
    public void UpgradesAreBoughtWithStarsUpToLevelFive()
    {
        using (TestGame g = new TestGame())
        {
            // With 600 stars the first dash level costs 500 and leaves 100, which is too few for
            // the next level at 2500.
            g.save.Stars = 600;
            g.Do("click buttonStartUpgrade");
            Assert.True(g.Find("Screen_Upgrade/buttonBackToMain").gameObject.activeSelf);
            Assert.Contains("labelPrice: [i][b]500\\star", g.Show());
            g.Do("click PowerupTab_Dash/buttonPurchase");
            Assert.Equal(1, g.save.SuperDashTime);
            Assert.Equal(100, g.save.Stars);
            Assert.True(g.Find("Screen_Upgrade/PowerupTab_Dash/Container/On1").gameObject.activeSelf);
            Assert.Equal("[i][b]2500\\star[/i][/b]", g.Find("Screen_Upgrade/PowerupTab_Dash/labelPrice").GetComponent<UILabel>().text);

            // Too few stars: the star shop opens.
            g.Do("click PowerupTab_Dash/buttonPurchase");
            Assert.Equal(1, g.save.SuperDashTime);
            Assert.Equal(GameState.PurchaseStars, g.ui.m_state);

            // At level 5 there is nothing left to buy.
            g.Do("click buttonPurchaseStarsBack");
            g.save.Stars = 1000000;
            g.save.MagnetTime = 4;
            // Level 4 to 5 costs 250000 stars. At level 5 the price reads MAX and the purchase
            // button is gone, so g.Do reports no button.
            g.Do("click PowerupTab_MagnetismTime/buttonPurchase");
            Assert.Equal(5, g.save.MagnetTime);
            Assert.Equal(1000000 - 250000, g.save.Stars);
            Assert.Equal("[i][b]MAX[/i][/b]", g.Find("Screen_Upgrade/PowerupTab_MagnetismTime/labelPrice").GetComponent<UILabel>().text);
            Assert.StartsWith("no button", g.Do("click PowerupTab_MagnetismTime/buttonPurchase"));
            g.Do("click buttonUpgradeHome");
            Assert.Equal(GameState.MainMenu, g.ui.m_state);
        }
    }

    [Fact]
    public void StorePacksAreUnpaidHereAndAPaidOneCreditsThePackSavesAndGoesBack()
    {
        using (TestGame g = new TestGame())
        {
            g.Do("click buttonStartUpgrade", "click PowerupTab_Dash/buttonPurchase");
            Assert.Equal(GameState.PurchaseStars, g.ui.m_state);
            // Clicking a pack charges nothing here: stars stay 0, no purchase starts, and the shop
            // stays open.
            g.Do("click buttonPurchaseStarsPack1");
            Assert.Equal(0, g.save.Stars);
            Assert.False(g.gm.m_startIAP);
            Assert.Equal(GameState.PurchaseStars, g.ui.m_state);

            // A purchase the market completed: only this test's own call can raise it.
            StoreEvents.OnMarketPurchase(SoomlaIStore.STAR_PACK_1, string.Empty, new Dictionary<string, string>());
            // Star pack 1 credits 2000 stars, saves them to prefs at once and stores 50 under rba.
            Assert.Equal(2000, g.save.Stars);
            Assert.Equal(2000, PlayerPrefs.GetInt("PlayerStars", 0));
            Assert.Equal(50, PlayerPrefs.GetInt("rba", 0));
            // One frame later the shop returns to the Upgrade screen it was opened from.
            Engine.Frame();
            Assert.Equal(GameState.Upgrade, g.ui.m_state);

            g.Do("click buttonUpgradeHome", "click buttonStartShop");
            // Ball pack 2 takes the 5 starting balls to 205, and the shop returns to the main
            // menu.
            StoreEvents.OnMarketPurchase(SoomlaIStore.BALL_PACK_2, string.Empty, new Dictionary<string, string>());
            Engine.Frame();
            Assert.Equal(205, g.save.Balls);
            Assert.Equal(GameState.MainMenu, g.ui.m_state);
        }
    }

    [Fact]
    public void TrophiesAreAwardedByLevelAndCountedOnTheMainMenu()
    {
        using (TestGame g = new TestGame())
        {
            g.StartLevelRun();
            // Two more levels make the level count 3, which earns the bronze cup shown after the
            // run.
            g.gm.PlayNextLevel();
            g.gm.PlayNextLevel();
            Assert.Equal(3, g.gm.m_levelCount);
            g.EndRun();
            g.Do("click buttonContinueNo");
            Assert.Equal(GameState.AchievementView, g.ui.m_state);
            Assert.Equal(1, g.save.m_achievements[(int)AchievementType.CUP_BRONZE]);
            Assert.Contains("LabelName: Bronze Cup", g.Show());
            Assert.True(g.ui.m_AchievementsModels[0].gameObject.activeSelf);
            // The trophy model turns: its rotation's y changes within 0.2 s.
            Quaternion turn = g.ui.m_AchievementsModels[0].localRotation;
            g.Wait(0.2f);
            Assert.NotEqual(turn.y, g.ui.m_AchievementsModels[0].localRotation.y);

            g.Do("click buttonAchievementsNext");
            Assert.Equal(GameState.Results, g.ui.m_state);
            g.Do("click buttonResultsHome");
            g.Wait(0.1f);
            // Back on the start screen, bronze shows without its question mark, silver keeps its
            // mark, and the carousel is centred on bronze.
            Assert.True(g.Find("Screen_Start/Panel_Achievements").gameObject.activeInHierarchy);
            Assert.False(g.Find("Screen_Start/Panel_Achievements/01_Bronze/Interrogation").gameObject.activeSelf);
            Assert.True(g.Find("Screen_Start/Panel_Achievements/02_Silver/Interrogation").gameObject.activeSelf);
            Assert.Equal("01_Bronze", g.Find("Screen_Start/Panel_Achievements").GetComponent<UICenterOnChild>().centeredObject.name);

            // Later levels give better trophies.
            g.StartLevelRun();
            // Four more levels reach level 5, which earns silver and stores its index as the
            // newest trophy.
            for (int i = 1; i < 5; i++) g.gm.PlayNextLevel();
            g.EndRun();
            g.Do("click buttonContinueNo");
            Assert.Equal(1, g.save.m_achievements[(int)AchievementType.CUP_SILVER]);
            Assert.Equal((int)AchievementType.CUP_SILVER, PlayerPrefs.GetInt("PlayerNewAchievement", -1));
        }
    }

    [Fact]
    public void TheShirtDetailCarouselSavesTheCentredOption()
    {
        using (TestGame g = new TestGame())
        {
            g.Do("click buttonStartCustomize");
            Assert.Equal(GameState.Customize, g.ui.m_state);
            g.Wait(0.1f);
            // Centring the third option saves detail 2 and widens its sprite to 164, while the
            // others stay at 120.
            g.Do("center Option03");
            Assert.Equal(2, g.save.ShirtDetails);
            Assert.Equal(164, g.Find("Screen_Customize/DetailCarousel/Option03").GetComponent<UISprite>().width);
            Assert.Equal(120, g.Find("Screen_Customize/DetailCarousel/Option01").GetComponent<UISprite>().width);
            g.Do("click buttonCustomizeAccept");
            Assert.Equal(GameState.MainMenu, g.ui.m_state);
            // The pref is written by the quit handling, so it is checked after the quit event.
            Engine.SendApplicationQuit();
            Assert.Equal(2, PlayerPrefs.GetInt("PlayerShirtDetails", 0));
        }
    }

    [Fact]
    public void TheResultsScreenShowsAnAdUnlessAnAdFreeAllowanceIsLeft()
    {
        using (TestGame g = new TestGame())
        {
            // With an allowance of 3, the first two results screens show no ad and the third shows
            // one.
            g.gm.PreventAds(3);
            g.StartLevelRun();
            for (int i = 0; i < 3; i++)
            {
                g.EndRun();
                g.Do("click buttonContinueNo");
                Assert.Equal(GameState.Results, g.ui.m_state);
                Engine.Frame();
                // The count covers the whole log, so it stays 0 for the first two passes and is 1
                // after the third.
                Assert.Equal(i == 2 ? 1 : 0, System.Text.RegularExpressions.Regex.Matches(g.log.ToString(), "interstitial shown").Count);
                g.Do("click buttonResultsRestart");
                g.Wait(1.5f);
            }
        }
    }
}
