/*
 * Tests Facebook sign-in and the rankings against a real HTTP rankings server, which the
 * constructor starts on a free loopback port. xUnit builds a new instance for each test, so every
 * test gets its own server, and Dispose stops it. A test first seeds scores with Post, which sends
 * the same signed query the game sends. It then builds a game with Connected, which points the
 * rankings data at that port before the scene starts and signs in by clicking the start button.
 * Checks read the static rankings data, the save, UI objects and the log that TestGame captures.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Facebook;
using UnityEngine;
using Xunit;

/// <summary>Facebook sign-in, the rankings server, the rankings screens, invites and shares.</summary>
public class RankingsTests : IDisposable
{
    RankingsServer m_server;
    int m_port;

    public RankingsTests()
    {
        // Binding port 0 lets the system pick a free port. The probe is stopped at once so the
        // server can bind that same port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        m_port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        m_server = new RankingsServer(m_port);
        m_server.Start();
    }

    public void Dispose() { m_server.Stop(); }

    /// <summary>A player's score sent to the server as the game sends it.</summary>
    void Post(string ids, string me, int score)
    {
        // The hashed text joins the ids list, a fixed literal, the score and the player id, in
        // that order. For ids 1001, score 0 and player 1003 it is the four parts run together,
        // built the same way inline in the results test's final query.
        string hash = MD5Wrapper.Md5Sum(ids + ".lib" + score + me);
        using (HttpClient client = new HttpClient())
        {
            // Wait blocks until the server has answered, so the score is stored before any game
            // connects. Values are not URL-encoded, so the comma in an id list goes into the query
            // raw.
            client.GetStringAsync("http://127.0.0.1:" + m_port + "/rsd/syn.php?I=" + ids + "&M=" + me + "&S=" + score + "&H=" + hash).Wait();
        }
    }

    TestGame Connected(string account)
    {
        // TestGame runs this action before it builds the scene, so the server address and the
        // account are in place when the start code reads them.
        TestGame g = new TestGame(() =>
        {
            g_RankingsData.m_serverAddress = "127.0.0.1:" + m_port;
            FB.SetAccount(account);
        });
        g.Do("click buttonStartFacebook");
        // Waits at most 3 s, that is 180 frames at WaitFor's 60 per second. The result is ignored,
        // so each test asserts the state itself.
        g.WaitFor(() => g_RankingsData.m_state == RankingsState.RankingsReady, 3f);
        return g;
    }

    [Fact]
    public void ConnectingBringsFriendsScoresFromTheServerIntoTheRankings()
    {
        // The account string below makes 1001 the signed-in player, so its 120 becomes myself and
        // 1002's 300 a friend.
        Post("1001,1002", "1002", 300);
        Post("1001,1002", "1001", 120);
        using (TestGame g = Connected("1001:Ana,1002:Bruno"))
        {
            Assert.Equal(RankingsState.RankingsReady, g_RankingsData.m_state);
            Assert.Equal(5000, g.save.Stars);
            Assert.Equal(300, g_RankingsData.m_allFriends["1002"].Score);
            Assert.Equal(120, g_RankingsData.m_myself.Score);
            Assert.Contains("fb=on", g.Show());
            // The connect and rankings buttons swap only after some frames, so a short wait comes
            // before they are checked.
            g.Wait(0.1f);
            Assert.False(g.ui.m_buttonFBConnect.gameObject.activeSelf);
            Assert.True(g.ui.m_buttonFBRankings.gameObject.activeSelf);

            g.Do("click buttonStartRankings");
            g.Wait(0.1f);
            string show = g.Show();
            // The higher score lists first: the 300-point name must come before the 120-point
            // name, and the latter must be found past the start.
            Assert.True(show.IndexOf("FBName: Bruno") < show.IndexOf("FBName: Ana") && show.IndexOf("FBName: Ana") > 0, show);
            Assert.Contains("FBScore: [b][i]300\\pts", show);
            g.Do("click FBTabEnder/buttonInvite");
            Assert.Contains("facebook request: Play with me: Come and beat my score!", g.log.ToString());
            g.Do("click buttonRankingsBack");

            // In a run, the ranked player just above the run's score shows in the in-game tab.
            g.StartLevelRun();
            // A fresh run scores below 120, so the player just above it is the signed-in player at
            // 120, second behind the friend's 300.
            g.Wait(0.5f);
            Assert.True(g.ui.m_FBInGameTab.activeSelf);
            Assert.Equal("Ana", g.ui.m_FBNameLabel.text);
            Assert.Equal("[b]#2[/b]", g.ui.m_FBPlacementLabel.text);

            // Disconnecting and connecting again gives no second reward.
            g.Do("click buttonSettings", "click buttonPauseFacebook");
            Assert.Contains("fb=off", g.Show());
            g.Do("click buttonPauseFacebook");
            // The account set before the scene started is still in effect, so the second press
            // signs in again.
            g.WaitFor(() => g_RankingsData.m_state == RankingsState.RankingsReady, 3f);
            Assert.True(FB.IsLoggedIn);
            Assert.Equal(5000, g.save.Stars);
        }
    }

    [Fact]
    public void TrophyAndResultsShareAndTheResultsListTheRankings()
    {
        Post("1001,1002", "1002", 50000);
        // A single friend score gives the results list two rows, the friend and the player, which
        // the two AdjustTabWidth tabs below count.
        using (TestGame g = Connected("1001:Ana,1002:Bruno"))
        {
            g.StartLevelRun();
            g.gm.PlayNextLevel();
            g.gm.PlayNextLevel();
            g.Wait(2f);
            g.EndRun();
            // Declining the continue leads to the achievement screen, and its share writes a feed
            // line to the captured log.
            g.Do("click buttonContinueNo", "click buttonAchievementsShare");
            Assert.Contains("facebook feed: Football Runner | https://example.com/runner | I won the Bronze Cup! | https://example.com/runner/trophy1.png", g.log.ToString());
            g.Do("click buttonAchievementsNext");
            g.Wait(0.1f);
            // The run total is the distance points truncated to int plus the stars, e.g. 812.7
            // points and 40 stars give 852. The same sum must show in the rankings row, the share
            // text and the server.
            int total = (int)g.gm.m_distPoints + g.gm.m_stars;
            Assert.True(g.ui.m_panelResultsGrid.activeSelf);
            Assert.Contains("FBScore: [b][i]" + total + "\\pts", g.Show());
            AdjustTabWidth[] tabs = g.ui.m_panelResultsGrid.GetComponentsInChildren<AdjustTabWidth>();
            Assert.Equal(2, tabs.Length);
            Assert.Equal((int)g.ui.m_panelResultsGrid.GetComponent<UIPanel>().width, tabs[0].GetComponent<UISprite>().width);
            g.Do("click buttonResultsShare");
            Assert.Contains("facebook feed: Football Runner | https://example.com/runner | I scored " + total + " points!", g.log.ToString());
            // Once shared, the button is gone, so the command runner answers "no button".
            Assert.StartsWith("no button", g.Do("click buttonResultsShare"));
            // A query from another id with score 0 reads the stored scores back. A reply line for
            // 1001 with the run total shows that the game posted it.
            Assert.Contains("1001:" + total + "<br />", new HttpClient().GetStringAsync("http://127.0.0.1:" + m_port + "/rsd/syn.php?I=1001&M=1003&S=0&H=" + MD5Wrapper.Md5Sum("1001.lib01003")).Result);
        }
    }

    [Fact]
    public void ARefusedSignInOrAServerErrorLeavesTheGameDisconnected()
    {
        // A null account makes sign-in fail, so no first-connection stars are given.
        using (TestGame g = Connected(null))
        {
            Assert.False(FB.IsLoggedIn);
            Assert.Equal(RankingsState.AwatingFacebookConnection, g_RankingsData.m_state);
            Assert.Equal(0, g.save.Stars);
        }
        // With the server stopped, the sign-in that follows must end logged out again.
        m_server.Stop();
        using (TestGame g = Connected("1001:Ana"))
        {
            // Connected's own 3 s wait returns false here, and the extra half second lets the
            // failure path finish.
            g.Wait(0.5f);
            Assert.False(FB.IsLoggedIn);
            Assert.Equal(RankingsState.AwatingFacebookConnection, g_RankingsData.m_state);
        }
    }

    [Fact]
    public void SigningInWithAnotherAccountResetsTheSave()
    {
        string prefs;
        using (TestGame g = Connected("1001:Ana"))
        {
            g.save.Balls = 40;
            // The quit makes the game write its prefs, and the file text seeds the next game.
            Engine.SendApplicationQuit();
            prefs = System.IO.File.ReadAllText(g.prefsPath);
        }
        using (TestGame g = new TestGame(() =>
        {
            System.IO.File.WriteAllText(PlayerPrefs.path, prefs);
            PlayerPrefs.path = PlayerPrefs.path;
            g_RankingsData.m_serverAddress = "127.0.0.1:" + m_port;
            FB.SetAccount("2001:Carla");
        }))
        {
            Assert.Equal(40, g.save.Balls);
            Assert.Equal("Ana", g_RankingsData.m_myself.Name);
            g.Do("click buttonStartFacebook");
            g.WaitFor(() => g_RankingsData.m_state == RankingsState.RankingsReady, 3f);
            Assert.Equal("Carla", g_RankingsData.m_myself.Name);
            // Signing in with another id drops the old save: 40 balls go back to the new-save 5.
            Assert.Equal(5, g.save.Balls);
        }
    }
}
