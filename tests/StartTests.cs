/*
 * Tests the first start from an empty prefs file with the system language set to Portuguese before
 * the scene is built. The new save takes that language up as 3 and opens the main menu with the
 * sign-in button, the tutorial on and 5 balls.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewSaveShowsTheMainMenuWithFacebookConnectAndTheSystemLanguage()
    {
        using (TestGame g = new TestGame(() => Application.systemLanguage = SystemLanguage.Portuguese))
        {
            string show = g.Show();
            Assert.Contains("screen Screen_Start", show);
            Assert.Contains("state game=MainMenu pause=Null play=Waiting", show);
            Assert.True(g.ui.m_buttonFBConnect.gameObject.activeInHierarchy);
            Assert.Equal(3, g.save.Language);
            Assert.Equal("Portuguese", Localization.language);
            Assert.True(g.save.ShowTutorial);
            Assert.Equal(5, g.save.Balls);
        }
    }
}
