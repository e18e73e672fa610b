/*
 * Runs the game's NGUI front end as two state machines: GameState picks the main screen and
 * PauseState the pause overlay, and each has its own Enter, Leave and per-frame Update method.
 * Each Enter method returns early on the current state, calls Leave with the target, stores the
 * new state, logs it to analytics, and shows the new screen through SetVisibility. SetVisibility
 * only changes per-object reference counts. LateUpdate applies those counts through
 * UpdateVisibility, and fades decide when objects actually deactivate. Update drives the
 * score-count sound and both updaters, and the public button handlers mostly just choose the next
 * state. Start sets up the store, the song sources and the language, then enters m_startState.
 */
using System;
using System.Collections.Generic;
using Facebook;
using Soomla;
using Soomla.Store;
using UnityEngine;

public class UIManager : MyMonoBehaviour
{
	/// <summary>
	/// Returns early when newState is already current, so a second click cannot add another
	/// visibility count that no Leave would remove. Entering PauseState.Null has no case of its
	/// own: it only runs LeavePauseState for the old state.
	/// </summary>
	private void EnterPauseState(PauseState newState)
	{
		if (this.m_pauseState == newState)
		{
			return;
		}
		// LeavePauseState switches on m_pauseState, so it must run before the field is
		// overwritten. It also gets the target, so leaving FreezeTime can tell whether to resume
		// the game.
		this.LeavePauseState(newState);
		this.m_pauseState = newState;
		if (GoogleAnalytics.instance)
		{
			GoogleAnalytics.instance.LogScreen(this.m_pauseState.ToString());
		}
		switch (this.m_pauseState)
		{
		// The Pause case shows the pause screen and the shared background, shows the "paused"
		// label, syncs both toggles from the save data, and pauses the current song and the game.
		case PauseState.Pause:
			this.SetVisibility(UIManager.screenpauseCommonBackground, true);
			// Transforms and components are looked up by name on first use and kept in fields, so
			// later entries skip the tree search.
			if (this.currScreenPause == null)
			{
				this.currScreenPause = this.FindTransform("Screen_Pause", this.m_rootTransform);
			}
			UIManager.SetEnabledButtons(this.currScreenPause, true);
			if (this.PausedLabel == null)
			{
				this.PausedLabel = this.FindTransform("PausedLabel", this.currScreenPause).gameObject;
			}
			if (!this.PausedLabel.activeSelf)
			{
				NGUITools.SetActive(this.PausedLabel, true);
			}
			if (this.buttonMusicUIToggle == null)
			{
				this.buttonMusicUIToggle = this.FindTransform("buttonMusicToggle", this.currScreenPause).GetComponent<UIToggle>();
			}
			// The toggle shows "on" when the channel is not muted, so its value is the inverse of
			// the saved mute flag.
			this.buttonMusicUIToggle.value = !g_Savegame.m_playerSG.MusicMute;
			if (this.buttonSoundUIToggle == null)
			{
				this.buttonSoundUIToggle = this.FindTransform("buttonSoundToggle", this.currScreenPause).GetComponent<UIToggle>();
			}
			this.buttonSoundUIToggle.value = !g_Savegame.m_playerSG.SoundMute;
			// The song is paused only when neither channel is muted. The name chosen ("MatchDay"
			// for the scenery named "Stadium", otherwise "InGame") matches the song that InGameHUD
			// started, so the song that is actually playing is the one paused.
			if (!g_Savegame.m_playerSG.MusicMute && !g_Savegame.m_playerSG.SoundMute)
			{
				if (MyMonoBehaviour.m_manager.m_track.m_currScenery.m_name != "Stadium")
				{
					this.PauseSong("InGame");
				}
				else
				{
					this.PauseSong("MatchDay");
				}
			}
			MyMonoBehaviour.m_manager.PauseGame();
			break;
		// Settings uses the same Screen_Pause object but hides the paused label. It pauses neither
		// the game nor the music, because buttonSettings picks this state outside gameplay.
		case PauseState.Settings:
			this.SetVisibility(UIManager.screenpauseCommonBackground, true);
			if (this.currScreenPause == null)
			{
				this.currScreenPause = this.FindTransform("Screen_Pause", this.m_rootTransform);
			}
			UIManager.SetEnabledButtons(this.currScreenPause, true);
			if (this.PausedLabel == null)
			{
				this.PausedLabel = this.FindTransform("PausedLabel", this.currScreenPause).gameObject;
			}
			if (this.PausedLabel.activeSelf)
			{
				NGUITools.SetActive(this.PausedLabel, false);
			}
			if (this.buttonMusicUIToggle == null)
			{
				this.buttonMusicUIToggle = this.FindTransform("buttonMusicToggle", this.currScreenPause).GetComponent<UIToggle>();
			}
			this.buttonMusicUIToggle.value = !g_Savegame.m_playerSG.MusicMute;
			if (this.buttonSoundUIToggle == null)
			{
				this.buttonSoundUIToggle = this.FindTransform("buttonSoundToggle", this.currScreenPause).GetComponent<UIToggle>();
			}
			this.buttonSoundUIToggle.value = !g_Savegame.m_playerSG.SoundMute;
			break;
		case PauseState.Credits:
			this.SetVisibility(UIManager.screencreditsCommonBackground, true);
			if (this.currScreenCredits == null)
			{
				this.currScreenCredits = this.FindTransform("Screen_Credits", this.m_rootTransform);
			}
			UIManager.SetEnabledButtons(this.currScreenCredits, true);
			break;
		// FreezeTime is the countdown before play resumes. The game stays paused meanwhile,
		// because ResumeGame is only called when FreezeTime is left for Null. UpdatePauseState
		// counts m_pauseTimer down from m_pauseBackToGameTime.
		case PauseState.FreezeTime:
			this.m_pauseTimer = m_pauseBackToGameTime;
			if (!this.m_pauseTimerLabel.gameObject.activeSelf)
			{
				NGUITools.SetActive(this.m_pauseTimerLabel.gameObject, true);
			}
			break;
		}
	}

	/// <summary>
	/// Undoes what the matching Enter case did. Each SetVisibility(false) removes the count added
	/// on entry. If the two calls do not pair up, the screen's count stays positive and it stays
	/// up.
	/// </summary>
	private void LeavePauseState(PauseState newState)
	{
		switch (this.m_pauseState)
		{
		case PauseState.Pause:
			this.SetVisibility(UIManager.screenpauseCommonBackground, false);
			if (this.currScreenPause == null)
			{
				this.currScreenPause = this.FindTransform("Screen_Pause", this.m_rootTransform);
			}
			UIManager.SetEnabledButtons(this.currScreenPause, false);
			break;
		case PauseState.Settings:
			this.SetVisibility(UIManager.screenpauseCommonBackground, false);
			if (this.currScreenPause == null)
			{
				this.currScreenPause = this.FindTransform("Screen_Pause", this.m_rootTransform);
			}
			// Leaving Settings calls the trophy-selection delegate if one is set, as entering
			// MainMenu also does, so settings changes reach that selection.
			if (g_Savegame.updateTrophySel != null)
			{
				g_Savegame.updateTrophySel();
			}
			UIManager.SetEnabledButtons(this.currScreenPause, false);
			break;
		case PauseState.Credits:
			this.SetVisibility(UIManager.screencreditsCommonBackground, false);
			if (this.currScreenCredits == null)
			{
				this.currScreenCredits = this.FindTransform("Screen_Credits", this.m_rootTransform);
			}
			UIManager.SetEnabledButtons(this.currScreenCredits, false);
			break;
		// Leaving the countdown hides its label and restarts the level song unless either channel
		// is muted. The game resumes only if the target is Null. For example, pressing settings
		// during the countdown leaves FreezeTime for Pause, and the game stays paused.
		case PauseState.FreezeTime:
			if (this.m_pauseTimerLabel.gameObject.activeSelf)
			{
				NGUITools.SetActive(this.m_pauseTimerLabel.gameObject, false);
			}
			if (!g_Savegame.m_playerSG.MusicMute && !g_Savegame.m_playerSG.SoundMute)
			{
				if (MyMonoBehaviour.m_manager.m_track.m_currScenery.m_name != "Stadium")
				{
					this.PlaySong("InGame");
				}
				else
				{
					this.PlaySong("MatchDay");
				}
			}
			if (newState == PauseState.Null)
			{
				MyMonoBehaviour.m_manager.ResumeGame();
			}
			break;
		}
	}

	/// <summary>
	/// In Pause and Settings the connect/disconnect label is rewritten every frame, so it follows a
	/// connection change that finishes while the dialog is open.
	/// </summary>
	private void UpdatePauseState(float dt)
	{
		switch (this.m_pauseState)
		{
		case PauseState.Pause:
			if (g_RankingsData.IsConnectedToFacebook())
			{
				this.m_buttonFBDisconnect.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.Get("Paused_DisconnectFB");
			}
			else
			{
				this.m_buttonFBDisconnect.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.Get("Paused_FBConnect");
			}
			break;
		case PauseState.Settings:
			if (g_RankingsData.IsConnectedToFacebook())
			{
				this.m_buttonFBDisconnect.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.Get("Paused_DisconnectFB");
			}
			else
			{
				this.m_buttonFBDisconnect.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.Get("Paused_FBConnect");
			}
			break;
		case PauseState.FreezeTime:
			// The countdown uses unscaled time, so it runs whatever Time.timeScale is. The >= 0
			// guard makes it fire once: m_pauseTimer starts at -1 and is set to 3 only on entry.
			if (this.m_pauseTimer >= 0f)
			{
				this.m_pauseTimer -= Time.unscaledDeltaTime;
				// The delta is subtracted before the label is written, so a start of 3 shows "3"
				// at once (2.98 truncates to 2, plus 1). The label shows "1" until the timer goes
				// negative.
				this.m_pauseTimerLabel.text = ((int)this.m_pauseTimer + 1).ToString();
				if (this.m_pauseTimer < 0f)
				{
					this.EnterPauseState(PauseState.Null);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Publishes the static instance in Awake, so other components can reach it from their Start,
	/// and initialises the missions object this manager holds.
	/// </summary>
	private void Awake()
	{
		UIManager.instance = this;
		this.missions.Init();
	}

	/// <summary>
	/// Same-state calls return early. The previous state is also copied into a local because the
	/// Continue and Upgrade cases branch on where the player came from.
	/// </summary>
	public void EnterGameState(GameState newState)
	{
		if (this.m_state == newState)
		{
			return;
		}
		GameState state = this.m_state;
		this.m_lastState = this.m_state;
		// Leave runs before Enter in the same frame. A shared element such as CommonBackground
		// therefore goes from 1 to 0 and back to 1 before LateUpdate applies the counts, so it
		// never fades between two screens.
		this.LeaveGameState(newState);
		this.m_state = newState;
		if (GoogleAnalytics.instance)
		{
			GoogleAnalytics.instance.LogScreen(this.m_state.ToString());
		}
		switch (this.m_state)
		{
		// MainMenu shows the start screen, refreshes the trophy selection, rebuilds the
		// achievement shelf from saved counts, and starts the menu song unless music is muted.
		case GameState.MainMenu:
			this.SetVisibility(UIManager.screenstartScreenR10CommonBackground, true);
			if (this.currScreenStart == null)
			{
				this.currScreenStart = this.FindTransform("Screen_Start", this.m_rootTransform);
			}
			UIManager.SetEnabledButtons(this.currScreenStart, true);
			if (g_Savegame.updateTrophySel != null)
			{
				g_Savegame.updateTrophySel();
			}
			if (g_Savegame.m_playerSG.HaveAchievements())
			{
				if (this.Panel_AchievementsGO == null)
				{
					this.Panel_AchievementsGO = this.FindTransform("Panel_Achievements", this.currScreenStart).gameObject;
				}
				if (!this.Panel_AchievementsGO.activeSelf)
				{
					NGUITools.SetActive(this.Panel_AchievementsGO, true);
				}
				// Every slot in m_UIAchievement is activated first. The loop below then sets up
				// slot j for each achievement type, so the array needs at least
				// g_Savegame.m_maxAchievementsType entries.
				foreach (Transform achievement in this.m_UIAchievement)
				{
					if (!achievement.gameObject.activeSelf)
					{
						NGUITools.SetActive(achievement.gameObject, true);
					}
				}
				for (int j = 0; j < g_Savegame.m_maxAchievementsType; j++)
				{
					UIAchievement component = this.m_UIAchievement[j].GetComponent<UIAchievement>();
					int count = g_Savegame.m_playerSG.m_achievements[j];
					// A count above zero shows the model and hides the question mark. The "xN"
					// label appears only above one: a count of 1 shows the model alone, a count of
					// 3 also shows "x3". A count of 0 shows only the question mark.
					if (count > 0)
					{
						if (!component.model.gameObject.activeSelf)
						{
							NGUITools.SetActive(component.model.gameObject, true);
						}
						NGUITools.SetActive(component.label.gameObject, count > 1);
						if (component.interrogation.gameObject.activeSelf)
						{
							NGUITools.SetActive(component.interrogation.gameObject, false);
						}
						component.label.text = "x" + count.ToString();
					}
					else
					{
						if (!component.interrogation.gameObject.activeSelf)
						{
							NGUITools.SetActive(component.interrogation.gameObject, true);
						}
						if (component.model.gameObject)
						{
							NGUITools.SetActive(component.model.gameObject, false);
						}
						if (component.label.gameObject)
						{
							NGUITools.SetActive(component.label.gameObject, false);
						}
					}
				}
			}
			else
			{
				if (this.Panel_AchievementsGO == null)
				{
					this.Panel_AchievementsGO = this.FindTransform("Panel_Achievements", this.currScreenStart).gameObject;
				}
				if (this.Panel_AchievementsGO != null && this.Panel_AchievementsGO.activeSelf)
				{
					NGUITools.SetActive(this.Panel_AchievementsGO, false);
				}
			}
			// Only the music flag is checked here, while the pause logic checks both music and
			// sound.
			if (!g_Savegame.m_playerSG.MusicMute)
			{
				this.PlaySong("MainMenu");
			}
			break;
		// Entering gameplay hides ads, shows the HUD and writes its first star and score values.
		// It also puts the super-dash bar at -775, the value UpdateHUDLabels gives it for a
		// counter of zero.
		case GameState.InGameHUD:
			MyMonoBehaviour.m_manager.HideAds();
			this.SetVisibility(UIManager.screenInGame, true);
			if (this.currScreenInGame == null)
			{
				this.currScreenInGame = this.FindTransform("Screen_InGame", this.m_rootTransform);
			}
			if (this.labelStarsInGame == null)
			{
				this.labelStarsInGame = this.FindTransform("labelStars", this.currScreenInGame).GetComponent<UILabel>();
			}
			// Score everywhere on the HUD is the truncated distance plus stars. For example,
			// distance 812.6 and 40 stars give 852.
			this.labelStarsInGame.text = "[b][i]" + MyMonoBehaviour.m_manager.m_stars.ToString() + "\\star[/b][/i]";
			if (this.labelScoreInGame == null)
			{
				this.labelScoreInGame = this.FindTransform("labelScore", this.currScreenInGame).GetComponent<UILabel>();
			}
			this.labelScoreInGame.text = "[b][i]" + ((int)MyMonoBehaviour.m_manager.m_distPoints + MyMonoBehaviour.m_manager.m_stars).ToString() + "\\pts[/b][/i]";
			this.m_powerupSuperDashLevel.topAnchor.absolute = -775;
			// Sharing the score and the achievement is offered only when a Facebook session exists
			// at the start of play. The Results and AchievementView updates read these flags.
			if (g_RankingsData.IsConnectedToFacebook())
			{
				this.m_mayShareMyScore = true;
				this.m_mayShareMyAchievement = true;
			}
			else
			{
				this.m_mayShareMyScore = false;
				this.m_mayShareMyAchievement = false;
			}
			if (!g_Savegame.m_playerSG.MusicMute)
			{
				if (MyMonoBehaviour.m_manager.m_track.m_currScenery.m_name != "Stadium")
				{
					this.PlaySong("InGame");
				}
				else
				{
					this.PlaySong("MatchDay");
				}
			}
			// A level count of zero or less is the tutorial: the title shows the tutorial name and
			// the number label is blank.
			if (MyMonoBehaviour.m_manager.m_levelCount > 0)
			{
				this.m_levelTitleLabel.text = Localization.Get("InGame_Level");
				this.m_levelNumberLabel.text = MyMonoBehaviour.m_manager.m_levelCount.ToString();
			}
			else
			{
				this.m_levelTitleLabel.text = Localization.Get("InGame_TutorialName");
				this.m_levelNumberLabel.text = string.Empty;
			}
			// Resetting the alpha and the clock restarts the level-number fade that
			// UpdateGameState runs between 1.5 s and 2.5 s into the level.
			this.m_levelNumber.alpha = 0f;
			this.m_levelTime = 0f;
			// Sets the next motivator threshold to the next multiple of 5000 strictly above the
			// current score. Score 0 gives 5000, 12345 gives (2 + 1) * 5000 = 15000, and exactly
			// 10000 gives 15000, so resuming after Continue does not fire a message at once.
			this.m_motivatorActivePoint = (((int)MyMonoBehaviour.m_manager.m_distPoints + MyMonoBehaviour.m_manager.m_stars) / m_motivatorStepPoints + 1) * m_motivatorStepPoints;
			foreach (ButtonBalls buttonBalls in this.balls)
			{
				buttonBalls.Init();
			}
			break;
		// Continue shows this run's distance, stars and score with the ball cost, and starts the
		// five-second offer timer. Unlike the HUD, the score here is multiplied by the mission
		// level plus one: 852 points at level 2 shows 2556.
		case GameState.Continue:
			this.SetVisibility(UIManager.screencontinueCommonBackground, true);
			if (this.currScreenContinue == null)
			{
				this.currScreenContinue = this.FindTransform("Screen_Continue", this.m_rootTransform);
			}
			UIManager.SetEnabledButtons(this.currScreenContinue, true);
			if (this.labelDistanceContinue == null)
			{
				this.labelDistanceContinue = this.FindTransform("LabelDistance", this.currScreenContinue).GetComponent<UILabel>();
			}
			this.labelDistanceContinue.text = ((int)MyMonoBehaviour.m_manager.m_distPoints).ToString() + "m";
			if (this.labelStarsContinue == null)
			{
				this.labelStarsContinue = this.FindTransform("LabelStars", this.currScreenContinue).GetComponent<UILabel>();
			}
			this.labelStarsContinue.text = "[b][i]" + MyMonoBehaviour.m_manager.m_stars.ToString() + "\\star[/i][/b]";
			if (this.labelScoreContinue == null)
			{
				this.labelScoreContinue = this.FindTransform("LabelScore", this.currScreenContinue).GetComponent<UILabel>();
			}
			this.labelScoreContinue.text = "[b][i]" + (((int)MyMonoBehaviour.m_manager.m_distPoints + MyMonoBehaviour.m_manager.m_stars) * (Missions.instance.level + 1)).ToString() + "\\pts[/i][/b]";
			this.m_continueBalls.text = "[b][i]" + MyMonoBehaviour.m_manager.m_continueBallsCost + "\\ball[/i][/b]";
			this.m_totalContinueBalls.text = "[b][i]" + g_Savegame.m_playerSG.Balls.ToString() + "\\ball[/i][/b]";
			// Both timer sprites are switched on together, and only when both are inactive.
			// UpdateGameState hides them again when the timer is negative.
			if (!this.m_continueScreenBackgroundTimer.gameObject.activeSelf && !this.m_continueScreenSpriteTimer.gameObject.activeSelf)
			{
				NGUITools.SetActive(this.m_continueScreenBackgroundTimer.gameObject, true);
				NGUITools.SetActive(this.m_continueScreenSpriteTimer.gameObject, true);
			}
			// Coming back from PurchaseBalls keeps the timer where it was. Any other entry refills
			// the ring and sets 5 seconds, the same 5 that UpdateGameState divides by, so the ring
			// empties just as the timer runs out.
			if (state != GameState.PurchaseBalls)
			{
				this.m_continueScreenSpriteTimer.fillAmount = 1f;
				this.m_continueScreenTimer = 5f;
			}
			this.PlaySong(string.Empty);
			break;
		// Results shows an ad, submits the run score and fills the results screen. With a Facebook
		// session it shows the friends grid; without one it shows the connect panel, and
		// UpdateGameState swaps them if the connection changes.
		case GameState.Results:
			MyMonoBehaviour.m_manager.ShowAds();
			// The submitted score is the unmultiplied sum of distance and stars, while the labels
			// below show it multiplied by the mission level plus one.
			this.SendLevelScore((int)MyMonoBehaviour.m_manager.m_distPoints + MyMonoBehaviour.m_manager.m_stars);
			this.SetVisibility(UIManager.screenresultsCommonBackground, true);
			if (this.currScreenResults == null)
			{
				this.currScreenResults = this.FindTransform("Screen_Results", this.m_rootTransform);
			}
			UIManager.SetEnabledButtons(this.currScreenResults, true);
			if (this.labelDistanceResults == null)
			{
				this.labelDistanceResults = this.FindTransform("LabelDistance", this.currScreenResults).GetComponent<UILabel>();
			}
			this.labelDistanceResults.text = ((int)MyMonoBehaviour.m_manager.m_distPoints).ToString() + "m";
			if (this.labelStarsResults == null)
			{
				this.labelStarsResults = this.FindTransform("LabelStars", this.currScreenResults).GetComponent<UILabel>();
			}
			this.labelStarsResults.text = "[b][i]" + MyMonoBehaviour.m_manager.m_stars.ToString() + "\\star[/i][/b]";
			if (this.labelScoreResults == null)
			{
				this.labelScoreResults = this.FindTransform("LabelScore", this.currScreenResults).GetComponent<UILabel>();
			}
			this.labelScoreResults.text = "[b][i]" + (((int)MyMonoBehaviour.m_manager.m_distPoints + MyMonoBehaviour.m_manager.m_stars) * (Missions.instance.level + 1)).ToString() + "\\pts[/i][/b]";
			if (g_RankingsData.IsConnectedToFacebook())
			{
				if (!this.m_panelResultsGrid.activeSelf)
				{
					NGUITools.SetActive(this.m_panelResultsGrid, true);
				}
				GameObject panelFBConnect = this.FindTransform("PanelFBConnect", this.currScreenResults).gameObject;
				NGUITools.SetActive(panelFBConnect, false);
				this.FillFacebookPlayersList(g_RankingsData.GetGameRanking(), this.m_panelResultsGrid, this.m_FBPlayerTabPrefab);
			}
			else
			{
				if (this.m_panelResultsGrid.activeSelf)
				{
					NGUITools.SetActive(this.m_panelResultsGrid, false);
				}
				GameObject panelFBConnect = this.FindTransform("PanelFBConnect", this.currScreenResults).gameObject;
				if (!panelFBConnect.activeSelf)
				{
					NGUITools.SetActive(panelFBConnect, true);
				}
				panelFBConnect.GetComponent<UIPanel>().SetDirty();
				GameObject facebookStars = this.FindTransform("buttonResultsFacebook", panelFBConnect.transform).FindChild("LabelStars").gameObject;
				// The bonus-stars label on the connect button is hidden once the save records a
				// previous Facebook connection.
				if (g_Savegame.m_playerSG.AlreadyConnectOnFB)
				{
					if (facebookStars.activeSelf)
					{
						NGUITools.SetActive(facebookStars, false);
					}
				}
				else if (!facebookStars.activeSelf)
				{
					NGUITools.SetActive(facebookStars, true);
				}
				// Clearing this flag lets UpdateGameState fill the grid once rankings become ready
				// after the player connects from this screen.
				this.m_connectFBRankings = false;
			}
			break;
		case GameState.Rankings:
			this.SetVisibility(UIManager.screenrankingsCommonBackground, true);
			if (this.currScreenRankings == null)
			{
				this.currScreenRankings = this.FindTransform("Screen_Rankings", this.m_rootTransform);
			}
			UIManager.SetEnabledButtons(this.currScreenRankings, true);
			this.FillFacebookPlayersList(g_RankingsData.GetGameRanking(), this.m_panelRankingsGrid, this.m_FBPlayerTabPrefab);
			break;
		// Upgrade shows "back to main" only when reached from MainMenu and shows "restart"
		// otherwise. It then prints the saved star balance and refreshes the five power-up tabs.
		case GameState.Upgrade:
			this.SetVisibility(UIManager.screenupgradeCommonBackground, true);
			if (this.currScreenUpgrade == null)
			{
				this.currScreenUpgrade = this.FindTransform("Screen_Upgrade", this.m_rootTransform);
			}
			if (this.buttonBackToMainGO == null)
			{
				this.buttonBackToMainGO = this.FindTransform("buttonBackToMain", this.currScreenUpgrade).gameObject;
			}
			NGUITools.SetActive(this.buttonBackToMainGO, state == GameState.MainMenu);
			if (this.buttonRestartGO == null)
			{
				this.buttonRestartGO = this.FindTransform("buttonRestart", this.currScreenUpgrade).gameObject;
			}
			NGUITools.SetActive(this.buttonRestartGO, state != GameState.MainMenu);
			this.FindTransform("LabelStars", this.currScreenUpgrade).GetComponent<UILabel>().text = "[b][i]" + g_Savegame.m_playerSG.Stars.ToString() + "\\pts[/i][/b]";
			UIManager.SetEnabledButtons(this.currScreenUpgrade, true);
			this.RefreshPowerUpTabs();
			break;
		case GameState.PurchaseStars:
			this.SetVisibility(UIManager.screenpurchasestarsCommonBackground, true);
			if (this.currScreenPurchaseStars == null)
			{
				this.currScreenPurchaseStars = this.FindTransform("Screen_Purchase_Stars", this.m_rootTransform);
			}
			UIManager.SetEnabledButtons(this.currScreenPurchaseStars, true);
			break;
		case GameState.PurchaseBalls:
			this.SetVisibility(UIManager.screenpurchaseballsCommonBackground, true);
			if (this.currScreenPurchaseBalls == null)
			{
				this.currScreenPurchaseBalls = this.FindTransform("Screen_Purchase_Balls", this.m_rootTransform);
			}
			UIManager.SetEnabledButtons(this.currScreenPurchaseBalls, true);
			break;
		case GameState.Shop:
			this.SetVisibility(UIManager.screenshopCommonBackground, true);
			if (this.currScreenShop == null)
			{
				this.currScreenShop = this.FindTransform("Screen_Shop", this.m_rootTransform);
			}
			UIManager.SetEnabledButtons(this.currScreenShop, true);
			break;
		// Level complete clears the three labels and starts the count-up in the Distance phase,
		// targeting the truncated distance. The count-loop sound starts only when there is
		// distance to count. The first finished level also turns off the tutorial flag and saves.
		case GameState.LevelTransition:
		{
			this.SetVisibility(UIManager.screenlevelcompleteScreenR10CommonBackground, true);
			Transform screenLevelComplete = this.FindTransform("Screen_LevelComplete", this.m_rootTransform);
			this.m_endOfLevelScoreValueCur = 0f;
			this.m_endOfLevelScoreValueTgt = -1;
			this.FindTransform("LabelScore", screenLevelComplete).GetComponent<UILabel>().text = string.Empty;
			this.FindTransform("LabelStars", screenLevelComplete).GetComponent<UILabel>().text = string.Empty;
			this.FindTransform("LabelDistance", screenLevelComplete).GetComponent<UILabel>().text = string.Empty;
			if (MyMonoBehaviour.m_manager.m_levelCount > 0)
			{
				this.FindTransform("Container", screenLevelComplete).FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.Get("Complete_Title");
				this.FindTransform("Container", screenLevelComplete).FindChild("LabelLevel").GetComponent<UILabel>().text = "[b][i]" + MyMonoBehaviour.m_manager.m_levelCount.ToString() + "[/i][/b]";
			}
			else
			{
				this.FindTransform("Container", screenLevelComplete).FindChild("LabelTitle").GetComponent<UILabel>().text = Localization.Get("Tutorial_Title");
				this.FindTransform("Container", screenLevelComplete).FindChild("LabelLevel").GetComponent<UILabel>().text = string.Empty;
			}
			this.m_scoreState = ScoreState.Distance;
			this.m_endOfLevelScoreValueTgt = (int)MyMonoBehaviour.m_manager.m_distPoints;
			if (this.m_endOfLevelScoreValueTgt > 0)
			{
				this.m_playScoreCountLoop = true;
			}
			if (g_Savegame.m_playerSG.ShowTutorial)
			{
				g_Savegame.m_playerSG.ShowTutorial = false;
				g_RankingsData.SaveGame();
			}
			this.PlaySong(string.Empty);
			break;
		}
		case GameState.Customize:
			this.SetVisibility(UIManager.screencustomizeScreenR10CommonBackground, true);
			if (this.currScreenCustomize == null)
			{
				this.currScreenCustomize = this.FindTransform("Screen_Customize", this.m_rootTransform);
			}
			UIManager.SetEnabledButtons(this.currScreenCustomize, true);
			break;
		// Plays the trophy sound and picks a trophy from the level count: 3–4 bronze, 5–9 silver.
		// At 10 or more a Random.value above 0.9 gives the golden ball (about 10%), above 0.8 the
		// golden boots (about 10%), and the rest gold. Below 3 bronze is kept with no mission
		// update, but buttonContinueNo only comes here from level 3 on.
		case GameState.AchievementView:
		{
			this.SetVisibility(UIManager.screenachievementCommonBackground, true);
			UIManager.SetEnabledButtons(this.m_AchievementsScreen, true);
			AchievementType achievementType = AchievementType.CUP_BRONZE;
			AudioSource.PlayClipAtPoint(this.m_sndNewTrophy, Vector3.zero);
			if (MyMonoBehaviour.m_manager.m_levelCount >= 3 && MyMonoBehaviour.m_manager.m_levelCount < 5)
			{
				achievementType = AchievementType.CUP_BRONZE;
				Missions.instance.OnChangeState(1, MissionType.GetBronze, true);
			}
			else if (MyMonoBehaviour.m_manager.m_levelCount >= 5 && MyMonoBehaviour.m_manager.m_levelCount < 10)
			{
				achievementType = AchievementType.CUP_SILVER;
				Missions.instance.OnChangeState(1, MissionType.GetSilver, true);
			}
			else if (MyMonoBehaviour.m_manager.m_levelCount >= 10)
			{
				float value = UnityEngine.Random.value;
				if (value > 0.9f)
				{
					achievementType = AchievementType.GOLDEN_BALL;
					Missions.instance.OnChangeState(1, MissionType.GetGoldenBall, true);
				}
				else if (value > 0.8f)
				{
					achievementType = AchievementType.GOLDEN_BOOTS;
					Missions.instance.OnChangeState(1, MissionType.GetGoldenBoots, true);
				}
				else
				{
					achievementType = AchievementType.CUP_GOLD;
					Missions.instance.OnChangeState(1, MissionType.GetGold, true);
				}
			}
			// The enum's integer value picks both the localization keys and the model slot. A
			// value of 0 gives keys "Achievements_Cup1" and "Achievements_Desc1" and shows
			// m_AchievementsModels[0].
			int index = (int)achievementType;
			Transform labelName = this.FindTransform("LabelName", this.m_AchievementsScreen);
			Transform labelDescription = this.FindTransform("LabelDescription", this.m_AchievementsScreen);
			labelName.GetComponent<UILocalize>().key = "Achievements_Cup" + (index + 1);
			labelDescription.GetComponent<UILocalize>().key = "Achievements_Desc" + (index + 1);
			NGUITools.SetActive(this.m_AchievementsModels[index].gameObject, true);
			g_Savegame.m_playerSG.AddAchievement(achievementType);
			break;
		}
		case GameState.Missions:
			this.SetVisibility(UIManager.screenMissionsCommonBackground, true);
			if (this.currScreenMissions == null)
			{
				this.currScreenMissions = this.FindTransform("Screen_Missions", this.m_rootTransform);
			}
			UIManager.SetEnabledButtons(this.currScreenMissions, true);
			break;
		}
	}

	/// <summary>
	/// Reverses each Enter case. It looks screens up by name again instead of reading the cached
	/// fields, so it works even if that state's Enter never cached them.
	/// </summary>
	private void LeaveGameState(GameState nextState)
	{
		switch (this.m_state)
		{
		case GameState.MainMenu:
			this.SetVisibility(UIManager.screenstartScreenR10CommonBackground, false);
			UIManager.SetEnabledButtons(this.FindTransform("Screen_Start", this.m_rootTransform), false);
			// The shelf slots are turned off directly, outside the visibility counts, and the
			// MainMenu Enter case turns them back on.
			foreach (Transform achievement in this.m_UIAchievement)
			{
				NGUITools.SetActive(achievement.gameObject, false);
			}
			break;
		case GameState.InGameHUD:
			this.SetVisibility(UIManager.screenInGame, false);
			NGUITools.SetActive(this.m_Motivator.gameObject, false);
			break;
		case GameState.Continue:
			this.SetVisibility(UIManager.screencontinueCommonBackground, false);
			UIManager.SetEnabledButtons(this.FindTransform("Screen_Continue", this.m_rootTransform), false);
			break;
		case GameState.Results:
			this.SetVisibility(UIManager.screenresultsCommonBackground, false);
			UIManager.SetEnabledButtons(this.FindTransform("Screen_Results", this.m_rootTransform), false);
			break;
		case GameState.Rankings:
			this.SetVisibility(UIManager.screenrankingsCommonBackground, false);
			UIManager.SetEnabledButtons(this.FindTransform("Screen_Rankings", this.m_rootTransform), false);
			break;
		case GameState.Upgrade:
			this.SetVisibility(UIManager.screenupgradeCommonBackground, false);
			UIManager.SetEnabledButtons(this.FindTransform("Screen_Upgrade", this.m_rootTransform), false);
			break;
		case GameState.PurchaseStars:
			this.SetVisibility(UIManager.screenpurchasestarsCommonBackground, false);
			UIManager.SetEnabledButtons(this.FindTransform("Screen_Purchase_Stars", this.m_rootTransform), false);
			break;
		case GameState.PurchaseBalls:
			this.SetVisibility(UIManager.screenpurchaseballsCommonBackground, false);
			UIManager.SetEnabledButtons(this.FindTransform("Screen_Purchase_Balls", this.m_rootTransform), false);
			break;
		case GameState.Shop:
			this.SetVisibility(UIManager.screenshopCommonBackground, false);
			UIManager.SetEnabledButtons(this.FindTransform("Screen_Shop", this.m_rootTransform), false);
			break;
		case GameState.LevelTransition:
			this.SetVisibility(UIManager.screenlevelcompleteScreenR10CommonBackground, false);
			// Stops the count-loop sound if the player leaves before the count finishes. Update
			// then fades its volume down.
			this.m_playScoreCountLoop = false;
			break;
		case GameState.Customize:
			this.SetVisibility(UIManager.screencustomizeScreenR10CommonBackground, false);
			UIManager.SetEnabledButtons(this.FindTransform("Screen_Customize", this.m_rootTransform), false);
			break;
		case GameState.AchievementView:
			this.SetVisibility(UIManager.screenachievementCommonBackground, false);
			UIManager.SetEnabledButtons(this.m_AchievementsScreen, false);
			// All trophy models are hidden on exit, so the next view shows only the one its Enter
			// case turns on.
			foreach (Transform model in this.m_AchievementsModels)
			{
				NGUITools.SetActive(model.gameObject, false);
			}
			break;
		case GameState.Missions:
			this.SetVisibility(UIManager.screenMissionsCommonBackground, false);
			UIManager.SetEnabledButtons(this.m_AchievementsScreen, false);
			foreach (Transform model in this.m_AchievementsModels)
			{
				NGUITools.SetActive(model.gameObject, false);
			}
			break;
		}
	}

	/// <summary>
	/// Runs the current screen's per-frame logic. On Android and in the Windows editor, Escape
	/// quits from the main menu, opens the settings/pause dialog on most screens, goes back from
	/// the purchase and shop screens, returns to the menu from Rankings, and is ignored in
	/// AchievementView.
	/// </summary>
	private void UpdateGameState(float dt)
	{
		switch (this.m_state)
		{
		case GameState.MainMenu:
			if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) && Input.GetKeyDown(KeyCode.Escape))
			{
				Application.Quit();
				return;
			}
			// The connect and rankings buttons swap every frame according to the connection state,
			// so they follow a login that finishes while the menu is open.
			if (g_RankingsData.IsConnectedToFacebook())
			{
				if (this.m_buttonFBConnect.gameObject.activeSelf)
				{
					NGUITools.SetActive(this.m_buttonFBConnect.gameObject, false);
				}
				if (!this.m_buttonFBRankings.gameObject.activeSelf)
				{
					NGUITools.SetActive(this.m_buttonFBRankings.gameObject, true);
				}
			}
			else
			{
				if (!this.m_buttonFBConnect.gameObject.activeSelf)
				{
					NGUITools.SetActive(this.m_buttonFBConnect.gameObject, true);
				}
				if (this.m_buttonFBRankings.gameObject.activeSelf)
				{
					NGUITools.SetActive(this.m_buttonFBRankings.gameObject, false);
				}
			}
			break;
		case GameState.InGameHUD:
			if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) && Input.GetKeyDown(KeyCode.Escape))
			{
				this.buttonSettings();
				return;
			}
			this.UpdateHUDLabels();
			// Each crossing moves the threshold up by exactly one step, so a message fires once
			// per 5000 points. If the score jumps past several steps at once, one message fires
			// per frame until the threshold passes the score.
			if ((int)MyMonoBehaviour.m_manager.m_distPoints + MyMonoBehaviour.m_manager.m_stars >= this.m_motivatorActivePoint)
			{
				this.m_motivatorActivePoint += m_motivatorStepPoints;
				// Random.Range with ints excludes the upper bound, so message is 1 to 6. This gives
				// the keys Motivational_01 to Motivational_06.
				int message = UnityEngine.Random.Range(1, 7);
				this.m_Motivator.GetComponent<UILocalize>().key = "Motivational_0" + message;
				if (!this.m_Motivator.gameObject.activeSelf)
				{
					NGUITools.SetActive(this.m_Motivator.gameObject, true);
				}
				this.m_Motivator.BroadcastMessage("ResetToBeginning");
				this.m_Motivator.BroadcastMessage("Play");
				this.m_Motivator.GetComponent<AudioSource>().Play();
			}
			// After game over the timer counts down with dt. When it goes negative, play goes to
			// Continue, or back to the menu while the tutorial flag is still set. The >= 0 guard
			// makes that transition happen once.
			if (MyMonoBehaviour.m_manager.m_playState == PlayState.GameOver && MyMonoBehaviour.m_manager.m_gameOverTimer >= 0f)
			{
				MyMonoBehaviour.m_manager.m_gameOverTimer -= dt;
				if (MyMonoBehaviour.m_manager.m_gameOverTimer < 0f)
				{
					this.EnterGameState((!g_Savegame.m_playerSG.ShowTutorial) ? GameState.Continue : GameState.MainMenu);
				}
			}
			// The level number fades in at 4 per second only between 1.5 s and 2.5 s, so it
			// reaches full alpha around 1.75 s. Outside that window it fades out at 2 per second,
			// reaching zero about 0.5 s after 2.5 s.
			if (this.m_levelTime > 1.5f && this.m_levelTime < 2.5f)
			{
				this.m_levelNumber.alpha = Mathf.Min(this.m_levelNumber.alpha + Time.deltaTime * 4f, 1f);
			}
			else
			{
				this.m_levelNumber.alpha = Mathf.Max(this.m_levelNumber.alpha - Time.deltaTime * 2f, 0f);
			}
			this.m_levelTime += dt;
			if (this.m_tutorialMsg.enabled)
			{
				// The fade-in clock runs at 2 per second, so the message is fully opaque after 0.5
				// s. Once it reaches 7 (3.5 s), the fade-out clock drops from 1 at the same rate
				// and hides the message about 0.5 s later. GotCollectible resets both clocks.
				this.m_tutorialMsgTimerIn += Time.deltaTime * 2f;
				this.m_tutorialMsg.alpha = Mathf.Min(this.m_tutorialMsgTimerIn, 1f);
				if (this.m_tutorialMsgTimerIn >= 7f)
				{
					this.m_tutorialMsgTimerOut -= Time.deltaTime * 2f;
					this.m_tutorialMsg.alpha = Mathf.Max(this.m_tutorialMsgTimerOut, 0f);
					if (this.m_tutorialMsgTimerOut <= 0f)
					{
						NGUITools.SetActive(this.m_tutorialMsg.gameObject, false);
					}
				}
			}
			// Completing a level awards one ball and switches to LevelTransition. The state change
			// keeps this from repeating on the next frame.
			if (MyMonoBehaviour.m_manager.m_playState == PlayState.LevelCompleted)
			{
				g_Savegame.m_playerSG.Balls++;
				this.EnterGameState(GameState.LevelTransition);
			}
			// Exactly one swipe hint matches each legend, except that SwipeLeftRight lights both
			// side arrows. The ball hint also requires ball mode to be active.
			NGUITools.SetActive(this.m_tutUp, MyMonoBehaviour.m_manager.m_track.m_curTutorialLegends == TutorialLegends.SwipeUp);
			NGUITools.SetActive(this.m_tutDown, MyMonoBehaviour.m_manager.m_track.m_curTutorialLegends == TutorialLegends.SwipeDown);
			NGUITools.SetActive(this.m_tutLeft, MyMonoBehaviour.m_manager.m_track.m_curTutorialLegends == TutorialLegends.SwipeLeftRight);
			NGUITools.SetActive(this.m_tutRight, MyMonoBehaviour.m_manager.m_track.m_curTutorialLegends == TutorialLegends.SwipeLeftRight);
			NGUITools.SetActive(this.m_tutBall, MyMonoBehaviour.m_manager.m_track.m_curTutorialLegends == TutorialLegends.ControlBall && MyMonoBehaviour.m_manager.m_ballMode);
			break;
		case GameState.Continue:
			if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) && Input.GetKeyDown(KeyCode.Escape))
			{
				this.buttonSettings();
				return;
			}
			this.UpdateHUDLabels();
			if (this.m_continueScreenTimer >= 0f)
			{
				// While a store purchase is open, the offer timer and the rest of this case are
				// skipped, so the player cannot run out of time during payment.
				if (MyMonoBehaviour.m_manager.m_startIAP)
				{
					return;
				}
				NGUITools.SetActive(this.m_continueScreenBackgroundTimer.gameObject, true);
				NGUITools.SetActive(this.m_continueScreenSpriteTimer.gameObject, true);
				this.m_continueScreenTimer -= Time.deltaTime;
				// The fill drops by dt/5 each frame, so it falls from 1 to 0 over the same 5
				// seconds as the timer. When time runs out, the same path as the "no" button runs.
				this.m_continueScreenSpriteTimer.fillAmount -= Time.deltaTime / 5f;
				if (this.m_continueScreenTimer < 0f)
				{
					this.buttonContinueNo();
				}
			}
			else
			{
				NGUITools.SetActive(this.m_continueScreenBackgroundTimer.gameObject, false);
				NGUITools.SetActive(this.m_continueScreenSpriteTimer.gameObject, false);
			}
			// Once the manager is playing again (after a paid continue), the HUD state is entered.
			if (MyMonoBehaviour.m_manager.m_playState == PlayState.Playing)
			{
				this.EnterGameState(GameState.InGameHUD);
				return;
			}
			break;
		case GameState.Results:
			if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) && Input.GetKeyDown(KeyCode.Escape))
			{
				this.buttonSettings();
				return;
			}
			// While the connecting overlay is up, nothing changes. Afterwards m_connectFBRankings
			// records whether the grid is shown, so connecting fills the grid once (only when
			// rankings are ready) and disconnecting swaps back to the connect panel once.
			if (!this.m_showConnectingOverlay)
			{
				if (g_RankingsData.IsConnectedToFacebook() && !this.m_connectFBRankings)
				{
					if (g_RankingsData.m_state == RankingsState.RankingsReady)
					{
						NGUITools.SetActive(this.m_panelResultsGrid, true);
						this.m_connectFBRankings = true;
						if (this.panelFBConnectGO == null)
						{
							this.panelFBConnectGO = this.FindTransform("PanelFBConnect", this.FindTransform("Screen_Results", this.m_rootTransform)).gameObject;
						}
						NGUITools.SetActive(this.panelFBConnectGO, false);
						this.m_mayShareMyScore = true;
						this.FillFacebookPlayersList(g_RankingsData.GetGameRanking(), this.m_panelResultsGrid, this.m_FBPlayerTabPrefab);
					}
				}
				else if (!g_RankingsData.IsConnectedToFacebook() && this.m_connectFBRankings)
				{
					NGUITools.SetActive(this.m_panelResultsGrid, false);
					this.m_connectFBRankings = false;
					if (this.panelFBConnectGO == null)
					{
						this.panelFBConnectGO = this.FindTransform("PanelFBConnect", this.FindTransform("Screen_Results", this.m_rootTransform)).gameObject;
					}
					NGUITools.SetActive(this.panelFBConnectGO, true);
					if (this.facebookStarsGO == null)
					{
						this.facebookStarsGO = this.FindTransform("buttonResultsFacebook", this.panelFBConnectGO.transform).FindChild("LabelStars").gameObject;
					}
					if (g_Savegame.m_playerSG.AlreadyConnectOnFB)
					{
						if (this.facebookStarsGO.activeSelf)
						{
							NGUITools.SetActive(this.facebookStarsGO, false);
						}
					}
					else if (!this.facebookStarsGO.activeSelf)
					{
						NGUITools.SetActive(this.facebookStarsGO, true);
					}
				}
			}
			// The share button follows the flag every frame, and buttonResultsShare clears the
			// flag after a share.
			NGUITools.SetActive(this.m_buttonShareScore, this.m_mayShareMyScore);
			break;
		case GameState.Rankings:
			if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) && Input.GetKeyDown(KeyCode.Escape))
			{
				this.EnterGameState(GameState.MainMenu);
				return;
			}
			break;
		case GameState.Upgrade:
			if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) && Input.GetKeyDown(KeyCode.Escape))
			{
				this.buttonSettings();
				return;
			}
			this.UpdateHUDLabels();
			break;
		case GameState.PurchaseStars:
			if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) && Input.GetKeyDown(KeyCode.Escape))
			{
				this.buttonPurchaseStarsBack();
				return;
			}
			break;
		case GameState.PurchaseBalls:
			if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) && Input.GetKeyDown(KeyCode.Escape))
			{
				this.buttonPurchaseBallsBack();
				return;
			}
			break;
		case GameState.Shop:
			if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) && Input.GetKeyDown(KeyCode.Escape))
			{
				this.buttonShopBack();
				return;
			}
			break;
		case GameState.LevelTransition:
			if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) && Input.GetKeyDown(KeyCode.Escape))
			{
				this.buttonSettings();
				return;
			}
			// The count-up runs in three phases, each starting again from 0: distance in metres,
			// then stars, then total points. A phase ends only when the truncated current value
			// equals its target exactly. With distance 812.6 and 40 stars the label counts to
			// 812m, then 40, then 852pts, and then the loop sound stops.
			if (this.m_endOfLevelScoreValueTgt >= 0)
			{
				if (this.currScreenLevelComplete == null)
				{
					this.currScreenLevelComplete = this.FindTransform("Screen_LevelComplete", this.m_rootTransform);
				}
				if (this.labelLevelCompleteScore == null)
				{
					this.labelLevelCompleteScore = this.FindTransform("LabelDistance", this.currScreenLevelComplete).GetComponent<UILabel>();
				}
				this.m_endOfLevelScoreValueCur = g_Misc.InterpolPoints(this.m_endOfLevelScoreValueCur, this.m_endOfLevelScoreValueTgt, 3f, Time.deltaTime, 10f);
				switch (this.m_scoreState)
				{
				case ScoreState.Distance:
					this.labelLevelCompleteScore.text = "[b][i]" + ((int)this.m_endOfLevelScoreValueCur).ToString() + "m[/i][/b]";
					if ((int)this.m_endOfLevelScoreValueCur == this.m_endOfLevelScoreValueTgt)
					{
						this.m_endOfLevelScoreValueCur = 0f;
						this.m_endOfLevelScoreValueTgt = MyMonoBehaviour.m_manager.m_stars;
						this.m_scoreState = ScoreState.Star;
					}
					break;
				case ScoreState.Star:
					this.labelLevelCompleteScore.text = "[b][i]" + ((int)this.m_endOfLevelScoreValueCur).ToString() + "\\star[/i][/b]";
					if ((int)this.m_endOfLevelScoreValueCur == this.m_endOfLevelScoreValueTgt)
					{
						this.m_endOfLevelScoreValueCur = 0f;
						this.m_endOfLevelScoreValueTgt = MyMonoBehaviour.m_manager.m_stars + (int)MyMonoBehaviour.m_manager.m_distPoints;
						this.m_scoreState = ScoreState.Total;
					}
					break;
				case ScoreState.Total:
					this.labelLevelCompleteScore.text = "[b][i]" + ((int)this.m_endOfLevelScoreValueCur).ToString() + "\\pts[/i][/b]";
					if ((int)this.m_endOfLevelScoreValueCur == this.m_endOfLevelScoreValueTgt)
					{
						this.m_playScoreCountLoop = false;
						this.m_scoreState = ScoreState.Null;
					}
					break;
				}
			}
			break;
		case GameState.Customize:
			if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) && Input.GetKeyDown(KeyCode.Escape))
			{
				this.buttonSettings();
				return;
			}
			break;
		case GameState.AchievementView:
			if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) && Input.GetKeyDown(KeyCode.Escape))
			{
				return;
			}
			// The achievement share button is shown while sharing is still allowed for this view.
			NGUITools.SetActive(this.m_AchievementShareButton.gameObject, this.m_mayShareMyAchievement);
			break;
		}
	}

	/// <summary>
	/// Plays one song and stops all others. For sources named `name`, when an entry with that name
	/// matches the current season only that entry plays. When none matches, entries with that name
	/// play whatever their season. Sources already playing are not restarted. Start creates the
	/// m_src sources, so this must not run before Start.
	/// </summary>
	private void PlaySong(string name)
	{
		foreach (GameSong gameSong in this.m_songs)
		{
			if (gameSong.m_name == name)
			{
				bool seasonalMatch = false;
				foreach (GameSong other in this.m_songs)
				{
					if (other.m_name == name && other.m_seasonToActivate == MyMonoBehaviour.m_manager.GetGameSeason())
					{
						seasonalMatch = true;
					}
				}
				// seasonalMatch is true only when a seasonal match exists, so the second half
				// reduces to "this entry is that match".
				if (!seasonalMatch || (seasonalMatch && gameSong.m_seasonToActivate == MyMonoBehaviour.m_manager.GetGameSeason()))
				{
					if (!gameSong.m_src.isPlaying)
					{
						gameSong.m_src.Play();
					}
				}
				else if (gameSong.m_src.isPlaying)
				{
					gameSong.m_src.Stop();
				}
			}
			else if (gameSong.m_src.isPlaying)
			{
				gameSong.m_src.Stop();
			}
		}
	}

	/// <summary>
	/// Pauses only the matching sources that are currently playing, and leaves all other sources as
	/// they are.
	/// </summary>
	private void PauseSong(string name)
	{
		foreach (GameSong gameSong in this.m_songs)
		{
			if (gameSong.m_name == name && gameSong.m_src.isPlaying)
			{
				gameSong.m_src.Pause();
			}
		}
	}

	/// <summary>
	/// Updates each of the five upgrade tabs from the saved levels. At the maximum level it hides
	/// the purchase button and shows "MAX". Otherwise it shows the cost indexed by the current
	/// level and lights pips On1 to OnN. A level of 2 shows m_powerUpCost[2] and lights On1 and
	/// On2. Pips are only ever switched on here.
	/// </summary>
	private void RefreshPowerUpTabs()
	{
		if (g_Savegame.m_playerSG.MagnetTime == SaveGamePlayer.m_maxSkillLevels)
		{
			NGUITools.SetActive(this.FindTransform("buttonPurchase", this.m_magnetismTimePowerUpTab.transform).gameObject, false);
		}
		if (g_Savegame.m_playerSG.MagnetRange == SaveGamePlayer.m_maxSkillLevels)
		{
			NGUITools.SetActive(this.FindTransform("buttonPurchase", this.m_magnetismRangePowerUpTab.transform).gameObject, false);
		}
		if (g_Savegame.m_playerSG.MultiplierTime == SaveGamePlayer.m_maxSkillLevels)
		{
			NGUITools.SetActive(this.FindTransform("buttonPurchase", this.m_multiplyerTimePowerUpTab.transform).gameObject, false);
		}
		if (g_Savegame.m_playerSG.SuperKickTime == SaveGamePlayer.m_maxSkillLevels)
		{
			NGUITools.SetActive(this.FindTransform("buttonPurchase", this.m_superKickTimePowerUpTab.transform).gameObject, false);
		}
		if (g_Savegame.m_playerSG.SuperDashTime == SaveGamePlayer.m_maxSkillLevels)
		{
			NGUITools.SetActive(this.FindTransform("buttonPurchase", this.m_superDashTimePowerUpTab.transform).gameObject, false);
		}
		this.FindTransform("labelPrice", this.m_magnetismTimePowerUpTab.transform).GetComponent<UILabel>().text = ((g_Savegame.m_playerSG.MagnetTime != SaveGamePlayer.m_maxSkillLevels) ? ("[i][b]" + g_Savegame.m_powerUpCost[g_Savegame.m_playerSG.MagnetTime].ToString() + "\\star[/i][/b]") : "[i][b]MAX[/i][/b]");
		this.FindTransform("labelPrice", this.m_magnetismRangePowerUpTab.transform).GetComponent<UILabel>().text = ((g_Savegame.m_playerSG.MagnetRange != SaveGamePlayer.m_maxSkillLevels) ? ("[i][b]" + g_Savegame.m_powerUpCost[g_Savegame.m_playerSG.MagnetRange].ToString() + "\\star[/i][/b]") : "[i][b]MAX[/i][/b]");
		this.FindTransform("labelPrice", this.m_multiplyerTimePowerUpTab.transform).GetComponent<UILabel>().text = ((g_Savegame.m_playerSG.MultiplierTime != SaveGamePlayer.m_maxSkillLevels) ? ("[i][b]" + g_Savegame.m_powerUpCost[g_Savegame.m_playerSG.MultiplierTime].ToString() + "\\star[/i][/b]") : "[i][b]MAX[/i][/b]");
		this.FindTransform("labelPrice", this.m_superKickTimePowerUpTab.transform).GetComponent<UILabel>().text = ((g_Savegame.m_playerSG.SuperKickTime != SaveGamePlayer.m_maxSkillLevels) ? ("[i][b]" + g_Savegame.m_powerUpCost[g_Savegame.m_playerSG.SuperKickTime].ToString() + "\\star[/i][/b]") : "[i][b]MAX[/i][/b]");
		this.FindTransform("labelPrice", this.m_superDashTimePowerUpTab.transform).GetComponent<UILabel>().text = ((g_Savegame.m_playerSG.SuperDashTime != SaveGamePlayer.m_maxSkillLevels) ? ("[i][b]" + g_Savegame.m_powerUpCost[g_Savegame.m_playerSG.SuperDashTime].ToString() + "\\star[/i][/b]") : "[i][b]MAX[/i][/b]");
		for (int i = 0; i < g_Savegame.m_playerSG.MagnetTime; i++)
		{
			Transform container = this.FindTransform("Container", this.m_magnetismTimePowerUpTab.transform);
			NGUITools.SetActive(this.FindTransform("On" + (i + 1), container).gameObject, true);
		}
		for (int j = 0; j < g_Savegame.m_playerSG.MagnetRange; j++)
		{
			Transform container = this.FindTransform("Container", this.m_magnetismRangePowerUpTab.transform);
			NGUITools.SetActive(this.FindTransform("On" + (j + 1), container).gameObject, true);
		}
		for (int k = 0; k < g_Savegame.m_playerSG.MultiplierTime; k++)
		{
			Transform container = this.FindTransform("Container", this.m_multiplyerTimePowerUpTab.transform);
			NGUITools.SetActive(this.FindTransform("On" + (k + 1), container).gameObject, true);
		}
		for (int l = 0; l < g_Savegame.m_playerSG.SuperKickTime; l++)
		{
			Transform container = this.FindTransform("Container", this.m_superKickTimePowerUpTab.transform);
			NGUITools.SetActive(this.FindTransform("On" + (l + 1), container).gameObject, true);
		}
		for (int m = 0; m < g_Savegame.m_playerSG.SuperDashTime; m++)
		{
			Transform container = this.FindTransform("Container", this.m_superDashTimePowerUpTab.transform);
			NGUITools.SetActive(this.FindTransform("On" + (m + 1), container).gameObject, true);
		}
	}

	/// <summary>
	/// `name` is the tab object's name, taken from the clicked button's parent. An upgrade needs
	/// enough stars and a level below the maximum. It subtracts the cost for the current level,
	/// raises the level by one and reports the spent stars to missions. With 1500 stars and a cost
	/// of 1000, the balance becomes 500. It returns false for an unknown name, too few stars or the
	/// maximum level, and the caller then opens the star shop.
	/// </summary>
	private bool UpgradePowerUp(string name)
	{
		// The analytics event is logged before any check, so failed attempts are counted too.
		if (GoogleAnalytics.instance)
		{
			GoogleAnalytics.instance.LogEvent("Powerups", "Upgrade", name);
		}
		if (name == "PowerupTab_MagnetismTime")
		{
			if (g_Savegame.m_playerSG.Stars >= g_Savegame.m_powerUpCost[g_Savegame.m_playerSG.MagnetTime] && g_Savegame.m_playerSG.MagnetTime < SaveGamePlayer.m_maxSkillLevels)
			{
				int cost = g_Savegame.m_powerUpCost[g_Savegame.m_playerSG.MagnetTime];
				g_Savegame.m_playerSG.Stars -= cost;
				g_Savegame.m_playerSG.MagnetTime++;
				Missions.instance.OnChangeState(cost, MissionType.SpendStars, true);
				// Only magnet time also reports its new level to missions.
				Missions.instance.OnChangeState(g_Savegame.m_playerSG.MagnetTime, MissionType.MagnetTimeLevel, false);
				return true;
			}
		}
		else
		{
			if (name == "PowerupTab_MagnetismRange")
			{
				if (g_Savegame.m_playerSG.Stars >= g_Savegame.m_powerUpCost[g_Savegame.m_playerSG.MagnetRange] && g_Savegame.m_playerSG.MagnetRange < SaveGamePlayer.m_maxSkillLevels)
				{
					int cost = g_Savegame.m_powerUpCost[g_Savegame.m_playerSG.MagnetRange];
					g_Savegame.m_playerSG.Stars -= cost;
					g_Savegame.m_playerSG.MagnetRange++;
					Missions.instance.OnChangeState(cost, MissionType.SpendStars, true);
					return true;
				}
			}
			else
			{
				if (name == "PowerupTab_Multiplier")
				{
					if (g_Savegame.m_playerSG.Stars >= g_Savegame.m_powerUpCost[g_Savegame.m_playerSG.MultiplierTime] && g_Savegame.m_playerSG.MultiplierTime < SaveGamePlayer.m_maxSkillLevels)
					{
						int cost = g_Savegame.m_powerUpCost[g_Savegame.m_playerSG.MultiplierTime];
						g_Savegame.m_playerSG.Stars -= cost;
						g_Savegame.m_playerSG.MultiplierTime++;
						Missions.instance.OnChangeState(cost, MissionType.SpendStars, true);
						return true;
					}
				}
				else
				{
					if (name == "PowerupTab_SuperKick")
					{
						if (g_Savegame.m_playerSG.Stars >= g_Savegame.m_powerUpCost[g_Savegame.m_playerSG.SuperKickTime] && g_Savegame.m_playerSG.SuperKickTime < SaveGamePlayer.m_maxSkillLevels)
						{
							int cost = g_Savegame.m_powerUpCost[g_Savegame.m_playerSG.SuperKickTime];
							g_Savegame.m_playerSG.Stars -= cost;
							g_Savegame.m_playerSG.SuperKickTime++;
							Missions.instance.OnChangeState(cost, MissionType.SpendStars, true);
							return true;
						}
					}
					else if (name == "PowerupTab_Dash" && g_Savegame.m_playerSG.Stars >= g_Savegame.m_powerUpCost[g_Savegame.m_playerSG.SuperDashTime] && g_Savegame.m_playerSG.SuperDashTime < SaveGamePlayer.m_maxSkillLevels)
					{
						int cost = g_Savegame.m_powerUpCost[g_Savegame.m_playerSG.SuperDashTime];
						g_Savegame.m_playerSG.Stars -= cost;
						g_Savegame.m_playerSG.SuperDashTime++;
						Missions.instance.OnChangeState(cost, MissionType.SpendStars, true);
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Refreshes the record badges, the Facebook rival tab and the power-up bars from the manager's
	/// live values. It runs each frame from gameplay, Continue and Upgrade.
	/// </summary>
	private void UpdateHUDLabels()
	{
		int score = (int)MyMonoBehaviour.m_manager.m_distPoints + MyMonoBehaviour.m_manager.m_stars;
		// The badges need a stored best above zero, so a first run with no saved score never shows
		// "new record". A score of 1200 against a best of 900 shows them on all three screens.
		if (score > g_RankingsData.m_myself.Score && g_RankingsData.m_myself.Score > 0)
		{
			if (!this.m_inGameNewRecord.activeSelf)
			{
				NGUITools.SetActive(this.m_inGameNewRecord, true);
			}
			if (!this.m_continueNewRecord.activeSelf)
			{
				NGUITools.SetActive(this.m_continueNewRecord, true);
			}
			if (!this.m_resultsNewRecord.activeSelf)
			{
				NGUITools.SetActive(this.m_resultsNewRecord, true);
			}
		}
		else
		{
			if (this.m_inGameNewRecord.activeSelf)
			{
				NGUITools.SetActive(this.m_inGameNewRecord, false);
			}
			if (this.m_continueNewRecord.activeSelf)
			{
				NGUITools.SetActive(this.m_continueNewRecord, false);
			}
			if (this.m_resultsNewRecord.activeSelf)
			{
				NGUITools.SetActive(this.m_resultsNewRecord, false);
			}
		}
		if (this.m_state == GameState.Upgrade)
		{
			this.m_upgradeCounterStars.text = "[i][b]" + g_Savegame.m_playerSG.Stars.ToString() + "\\star[/i][/b]";
		}
		if (this.m_state == GameState.Continue)
		{
			this.m_totalContinueBalls.text = "[i][b]" + g_Savegame.m_playerSG.Balls.ToString() + "\\ball[/i][/b]";
		}
		if (g_RankingsData.IsConnectedToFacebook() && g_RankingsData.m_gameRanking != null)
		{
			if (!this.m_FBInGameTab.gameObject.activeSelf)
			{
				NGUITools.SetActive(this.m_FBInGameTab, true);
			}
			bool friendAbove = false;
			// Walks the ranking from the end and stops at the first entry whose score is above the
			// current one. With a list ordered from highest to lowest, that is the nearest score
			// still to beat, and its placement is its index plus one. If no entry is higher, the
			// player is shown as #1.
			for (int i = g_RankingsData.m_gameRanking.Length - 1; i >= 0; i--)
			{
				RankedPlayer rankedPlayer = g_RankingsData.m_gameRanking[i];
				if (rankedPlayer.Score > score)
				{
					this.m_FBScoreLabel.text = "[i][b]" + rankedPlayer.Score.ToString() + "\\pts[/i][/b]";
					this.m_FBNameLabel.text = rankedPlayer.Name;
					this.m_FBPlacementLabel.text = "[b]#" + (i + 1).ToString() + "[/b]";
					this.m_FBPictureLabel.mainTexture = rankedPlayer.Picture;
					friendAbove = true;
					break;
				}
			}
			if (!friendAbove)
			{
				this.m_FBScoreLabel.text = "[i][b]" + score.ToString() + "\\pts[/i][/b]";
				this.m_FBNameLabel.text = g_RankingsData.m_myself.Name;
				this.m_FBPlacementLabel.text = "[b]#1[/b]";
				this.m_FBPictureLabel.mainTexture = g_RankingsData.m_myself.Picture;
			}
		}
		else if (this.m_FBInGameTab.gameObject.activeSelf)
		{
			NGUITools.SetActive(this.m_FBInGameTab, false);
		}
		if (MyMonoBehaviour.m_manager.m_mult != 1)
		{
			NGUITools.SetActive(this.m_powerupMultBar.gameObject, true);
			this.m_powerupMultLabel.text = "[b][i]x" + MyMonoBehaviour.m_manager.m_mult.ToString() + "[/i][/b]";
			this.m_powerupMultTimer.text = "[b][i]" + ((int)MyMonoBehaviour.m_manager.m_multTotalTimer + 1).ToString() + "s[/i][/b]";
			// The bar's anchor moves from -128 at zero time left to -400 at full. "Full" is the
			// duration lerped by the player's skill, and the fraction is capped at 1. With 5 s
			// left of a 10 s duration the anchor is -264. The timer label rounds up, so 4.2 s
			// shows "5s".
			this.m_powerupMultLevel.leftAnchor.absolute = (int)Mathf.Lerp(-128f, -400f, Mathf.Min(MyMonoBehaviour.m_manager.m_multTotalTimer / Mathf.Lerp(ControlCollectibleMult.m_giveMultTimeMin, ControlCollectibleMult.m_giveMultTimeMax, MyMonoBehaviour.m_manager.SkillMultiplierTime), 1f));
		}
		else
		{
			NGUITools.SetActive(this.m_powerupMultBar.gameObject, false);
		}
		if (MyMonoBehaviour.m_manager.m_magnetTimer > 0f)
		{
			NGUITools.SetActive(this.m_powerupMagnetBar.gameObject, true);
			this.m_powerupMagnetTimer.text = "[b][i]" + ((int)MyMonoBehaviour.m_manager.m_magnetTimer + 1).ToString() + "s[/i][/b]";
			this.m_powerupMagnetLevel.leftAnchor.absolute = (int)Mathf.Lerp(-128f, -400f, Mathf.Min(MyMonoBehaviour.m_manager.m_magnetTimer / Mathf.Lerp(ControlCollectibleMagnet.m_giveMagnetTimeMin, ControlCollectibleMagnet.m_giveMagnetTimeMax, MyMonoBehaviour.m_manager.SkillMagnetTime), 1f));
		}
		else
		{
			NGUITools.SetActive(this.m_powerupMagnetBar.gameObject, false);
		}
		if (MyMonoBehaviour.m_manager.m_superKickTimer > 0f)
		{
			NGUITools.SetActive(this.m_powerupSuperKickBar.gameObject, true);
			this.m_powerupSuperKickTimer.text = "[b][i]" + ((int)MyMonoBehaviour.m_manager.m_superKickTimer + 1).ToString() + "s[/i][/b]";
			this.m_powerupSuperKickLevel.leftAnchor.absolute = (int)Mathf.Lerp(-128f, -400f, Mathf.Min(MyMonoBehaviour.m_manager.m_superKickTimer / Mathf.Lerp(ControlCollectibleSuperKick.m_superKickTimeMin, ControlCollectibleSuperKick.m_superKickTimeMax, MyMonoBehaviour.m_manager.SkillSuperKickTime), 1f));
		}
		else
		{
			NGUITools.SetActive(this.m_powerupSuperKickBar.gameObject, false);
		}
		// The dash bar's top anchor goes from -775 at a counter of 0 to 15 at 1. Mathf.Lerp clamps
		// its t, so values outside 0..1 pin to the ends.
		this.m_powerupSuperDashLevel.topAnchor.absolute = (int)Mathf.Lerp(-775f, 15f, MyMonoBehaviour.m_manager.m_superDashCounter);
		NGUITools.SetActive(this.m_superDashLabel.gameObject, MyMonoBehaviour.m_manager.m_superDash);
	}

	/// <summary>
	/// Rebuilds a ranking grid: it destroys the old children, adds one tab per player numbered from
	/// 1, then appends the invite tab. A null list leaves only the invite tab. The z offsets (-1
	/// for players, +1 for the invite tab) set the depth of the tabs, and repositionNow makes the
	/// grid lay them out again.
	/// </summary>
	public void FillFacebookPlayersList(RankedPlayer[] listedPlayers, GameObject listObj, GameObject playerTabPrefab)
	{
		foreach (Transform oldTab in listObj.transform)
		{
			// Object.Destroy takes effect at the end of the frame, so the old tabs are still
			// children while the new ones are added.
			UnityEngine.Object.Destroy(oldTab.gameObject);
		}
		int placement = 0;
		if (listedPlayers != null)
		{
			foreach (RankedPlayer p in listedPlayers)
			{
				placement++;
				Transform tab = NGUITools.AddChild(listObj, playerTabPrefab.gameObject).transform;
				tab.name = "FBTab";
				tab.localPosition = new Vector3(tab.localPosition.x, tab.localPosition.y, tab.localPosition.z - 1f);
				if (p.Picture != null)
				{
					this.FindTransform("FBPortrait", tab).GetComponent<UITexture>().mainTexture = p.Picture;
				}
				this.FindTransform("FBPlacement", tab).GetComponent<UILabel>().text = placement.ToString();
				this.FindTransform("FBName", tab).GetComponent<UILabel>().text = p.Name;
				this.FindTransform("FBScore", tab).GetComponent<UILabel>().text = "[b][i]" + p.Score.ToString() + "\\pts[/i][/b]";
			}
		}
		Transform inviteTab = NGUITools.AddChild(listObj, this.m_FBInviteTabPrefab).transform;
		inviteTab.name = "FBTabEnder";
		inviteTab.localPosition = new Vector3(inviteTab.localPosition.x, inviteTab.localPosition.y, inviteTab.localPosition.z + 1f);
		listObj.GetComponent<UIGrid>().repositionNow = true;
	}

	/// <summary>
	/// Raises the stored best score when `points` beats it, and returns whether it did. A best of
	/// 900 with points 1200 stores 1200 and returns true. Either way, if rankings are ready, the
	/// current best is synced to the server through a coroutine on this component.
	/// </summary>
	public bool SendLevelScore(int points)
	{
		if (points > g_RankingsData.m_myself.Score)
		{
			g_RankingsData.m_myself.Score = points;
			if (g_RankingsData.m_state == RankingsState.RankingsReady)
			{
				base.StartCoroutine(g_RankingsData.SyncWithServer(g_RankingsData.getIdsStringForm(), g_RankingsData.m_myself.Score.ToString()));
			}
			return true;
		}
		if (g_RankingsData.m_state == RankingsState.RankingsReady)
		{
			base.StartCoroutine(g_RankingsData.SyncWithServer(g_RankingsData.getIdsStringForm(), g_RankingsData.m_myself.Score.ToString()));
		}
		return false;
	}

	/// <summary>
	/// GetComponentsInChildren with true includes inactive children, so buttons on hidden
	/// sub-objects are switched as well.
	/// </summary>
	public static void SetEnabledButtons(Transform target, bool enabled)
	{
		foreach (UIButton button in target.GetComponentsInChildren<UIButton>(true))
		{
			button.isEnabled = enabled;
		}
	}

	/// <summary>
	/// In the tutorial (a level count of zero or less), picking up any non-star collectible
	/// restarts the message fade and shows its explanation. A collectible type not listed below
	/// shows the message with its previous text.
	/// </summary>
	public void GotCollectible(ControlCollectible c)
	{
		if (MyMonoBehaviour.m_manager.m_levelCount <= 0 && !(c is ControlCollectibleStar))
		{
			this.m_tutorialMsg.alpha = 0f;
			this.m_tutorialMsgTimerIn = 0f;
			this.m_tutorialMsgTimerOut = 1f;
			NGUITools.SetActive(this.m_tutorialMsg.gameObject, true);
			if (c is ControlCollectibleMagnet)
			{
				this.m_tutorialMsg.text = Localization.Get("Tutorial_bonus_magnet");
			}
			else if (c is ControlCollectibleMult)
			{
				this.m_tutorialMsg.text = Localization.Get("Tutorial_bonus_mult");
			}
			else if (c is ControlCollectibleSuperKick)
			{
				this.m_tutorialMsg.text = Localization.Get("Tutorial_bonus_superKick");
			}
			else if (c is ControlCollectibleSuperDash)
			{
				this.m_tutorialMsg.text = Localization.Get("Tutorial_bonus_superDash");
			}
		}
	}

	private void OnDestroy()
	{
	}

	/// <summary>
	/// Resolves the game manager from the main camera if it is unset, wires the store events, then
	/// builds the UI and enters the start state. The initialised handler is attached before
	/// SoomlaStore.Initialize, so that event cannot be missed.
	/// </summary>
	protected override void Start()
	{
		if (MyMonoBehaviour.m_manager == null)
		{
			MyMonoBehaviour.m_manager = Camera.main.GetComponent<GameManager>();
		}
		StoreEvents.OnSoomlaStoreInitialized += delegate()
		{
			MyMonoBehaviour.m_manager.m_startIAP = false;
			UIManager.soomlaStarted = true;
		};
		SoomlaStore.Initialize(new SoomlaIStore());
		// m_startIAP is set at purchase start and cleared on cancel, on error and on success. The
		// Continue timer and the LateUpdate overlay read it, so both recover from a failed
		// purchase.
		StoreEvents.OnMarketPurchaseStarted += delegate(PurchasableVirtualItem pvi)
		{
			MyMonoBehaviour.m_manager.m_startIAP = true;
			this.m_showConnectingOverlayIAP = true;
			if (GoogleAnalytics.instance)
			{
				GoogleAnalytics.instance.LogEvent("IAP", "Start", pvi.ItemId);
			}
		};
		StoreEvents.OnMarketPurchaseCancelled += delegate(PurchasableVirtualItem pvi)
		{
			if (GoogleAnalytics.instance)
			{
				GoogleAnalytics.instance.LogEvent("IAP", "Cancelled", pvi.ItemId);
			}
			MyMonoBehaviour.m_manager.m_startIAP = false;
		};
		StoreEvents.OnUnexpectedStoreError += delegate(int errorID)
		{
			if (GoogleAnalytics.instance)
			{
				GoogleAnalytics.instance.LogEvent("IAP", "Failed", errorID.ToString());
			}
			MyMonoBehaviour.m_manager.m_startIAP = false;
		};
		StoreEvents.OnMarketPurchase += delegate(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
		{
			if (GoogleAnalytics.instance)
			{
				GoogleAnalytics.instance.LogEvent("IAP", "Purchased", pvi.ItemId);
			}
			// Each pack adds a fixed amount of stars or balls plus an ad-free allowance. An
			// unlisted item id grants nothing, but it still flags a purchase and saves.
			string itemId = pvi.ItemId;
			switch (itemId)
			{
			case "pack_s1":
				g_Savegame.m_playerSG.Stars += 2000;
				MyMonoBehaviour.m_manager.PreventAds(50);
				break;
			case "pack_s2":
				g_Savegame.m_playerSG.Stars += 15000;
				MyMonoBehaviour.m_manager.PreventAds(100);
				break;
			case "pack_s3":
				g_Savegame.m_playerSG.Stars += 50000;
				MyMonoBehaviour.m_manager.PreventAds(250);
				break;
			case "pack_b1":
				g_Savegame.m_playerSG.Balls += 50;
				MyMonoBehaviour.m_manager.PreventAds(50);
				break;
			case "pack_b2":
				g_Savegame.m_playerSG.Balls += 200;
				MyMonoBehaviour.m_manager.PreventAds(100);
				break;
			case "pack_b3":
				g_Savegame.m_playerSG.Balls += 1000;
				MyMonoBehaviour.m_manager.PreventAds(250);
				break;
			}
			// LateUpdate consumes this flag to return from the purchase screen the player came
			// from.
			MyMonoBehaviour.m_manager.m_itemPurchased = true;
			g_RankingsData.SaveGame();
			MyMonoBehaviour.m_manager.m_startIAP = false;
		};
		// Score and star labels refresh every 0.1 s after a 5 s delay, instead of every frame.
		base.InvokeRepeating("UpdateHUDLabelsRepeat", 5f, 0.1f);
		// The root must be set before EnterGameState, because FindTransform lookups and
		// SetVisibility both search under it.
		this.m_rootTransform = this.m_UIrootCamera.transform;
		EventDelegate.Add(this.m_FBInviteTabPrefab.transform.FindChild("buttonInvite").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.buttonResultsInvite));
		foreach (GameSong gameSong in this.m_songs)
		{
			// Each song gets its own looping AudioSource on this object, so PlaySong can switch
			// songs by starting and stopping sources.
			gameSong.m_src = base.gameObject.AddComponent<AudioSource>();
			gameSong.m_src.clip = gameSong.m_song;
			gameSong.m_src.loop = true;
			gameSong.m_src.volume = gameSong.m_volume;
			gameSong.m_src.Stop();
		}
		if (g_Savegame.m_playerSG.SoundMute)
		{
			AudioListener.volume = 0f;
		}
		// A saved language of 0 means unset. It is chosen from the system language as a 1-based
		// index into m_languages: 3 Portuguese, 2 Spanish, otherwise 1 English.
		if (g_Savegame.m_playerSG.Language == 0)
		{
			if (Application.systemLanguage.ToString().Contains("Portug"))
			{
				g_Savegame.m_playerSG.Language = 3;
			}
			else if (Application.systemLanguage.ToString().Contains("Spani"))
			{
				g_Savegame.m_playerSG.Language = 2;
			}
			else
			{
				g_Savegame.m_playerSG.Language = 1;
			}
		}
		Localization.language = this.m_languages[g_Savegame.m_playerSG.Language - 1];
		// Forcing Null first means the same-state early return cannot skip the start state.
		// LeaveGameState has no case for Null.
		this.m_state = GameState.Null;
		this.EnterGameState(UIManager.m_startState);
	}

	/// <summary>
	/// Called by InvokeRepeating. It writes the HUD score (truncated distance plus stars) and
	/// stars, and reports the score to missions when a Missions instance exists.
	/// </summary>
	private void UpdateHUDLabelsRepeat()
	{
		int score = (int)MyMonoBehaviour.m_manager.m_distPoints + MyMonoBehaviour.m_manager.m_stars;
		this.m_scoreLabel.text = "[i][b]" + score.ToString() + "\\pts[/i][/b]";
		this.m_starsLabel.text = "[i][b]" + MyMonoBehaviour.m_manager.m_stars.ToString() + "\\star[/i][/b]";
		if (Missions.instance != null)
		{
			Missions.instance.OnChangeState(score, MissionType.Score, false);
		}
	}

	/// <summary>
	/// While the count-up runs, the loop's volume rises by 4 per second to a cap of 0.5, about
	/// 0.125 s from silence. Otherwise it falls to 0. The source plays whenever its volume is above
	/// zero and stops at exactly zero, so it fades instead of cutting off.
	/// </summary>
	private void Update()
	{
		if (this.m_playScoreCountLoop)
		{
			if (this.m_srcScoreCountLoop.volume < 0.5f)
			{
				this.m_srcScoreCountLoop.volume += 4f * Time.deltaTime;
				if (this.m_srcScoreCountLoop.volume > 0.5f)
				{
					this.m_srcScoreCountLoop.volume = 0.5f;
				}
			}
		}
		else if (this.m_srcScoreCountLoop.volume > 0f)
		{
			this.m_srcScoreCountLoop.volume -= 4f * Time.deltaTime;
			if (this.m_srcScoreCountLoop.volume < 0f)
			{
				this.m_srcScoreCountLoop.volume = 0f;
			}
		}
		if (this.m_srcScoreCountLoop.volume > 0f && !this.m_srcScoreCountLoop.isPlaying)
		{
			this.m_srcScoreCountLoop.Play();
		}
		else if (this.m_srcScoreCountLoop.volume == 0f && this.m_srcScoreCountLoop.isPlaying)
		{
			this.m_srcScoreCountLoop.Stop();
		}
		this.UpdatePauseState(Time.deltaTime);
		this.UpdateGameState(Time.deltaTime);
	}

	/// <summary>
	/// Reference-counted visibility. Each name is found once under the root, then cached by name
	/// and kept in the list. Each call adds +1 or -1 per element. A name not found is not cached
	/// and is looked up again on the next call. UpdateVisibility makes the change visible later.
	/// </summary>
	public void SetVisibility(string[] elems, bool visibility)
	{
		foreach (string name in elems)
		{
			GameObject element = null;
			if (!this.goVisibilityHelper.ContainsKey(name))
			{
				if (!string.IsNullOrEmpty(name) && this.m_rootTransform != null)
				{
					// Shared names such as CommonBackground get one counter for all screens. With
					// Results shown (1), opening Settings raises it to 2 and closing Settings
					// lowers it to 1, so the background stays visible.
					Transform found = this.FindTransform(name, this.m_rootTransform);
					if (found != null)
					{
						element = found.gameObject;
						this.goVisibilityHelper.Add(name, element);
						this.m_elementsUIList.Add(element);
					}
				}
			}
			else
			{
				element = this.goVisibilityHelper[name];
			}
			if (element != null)
			{
				// TryGetValue leaves count at 0 for an object seen for the first time, so its first
				// call sets the count to +1 or -1.
				int count = 0;
				this.m_elementsUI.TryGetValue(element, out count);
				if (visibility)
				{
					count++;
				}
				else
				{
					count--;
				}
				this.m_elementsUI[element] = count;
			}
		}
	}

	/// <summary>
	/// Applies the counts. A positive count activates the element and fades in every FadeUI below
	/// it. Zero or below fades those out and deactivates the element once every fade reports
	/// FadeMode.Null, or at once if it has none. A count of -1 needs two show calls before the
	/// element appears again.
	/// </summary>
	private void UpdateVisibility()
	{
		for (int i = 0; i < this.m_elementsUIList.Count; i++)
		{
			GameObject element = this.m_elementsUIList[i];
			int count = this.m_elementsUI[element];
			if (count > 0)
			{
				if (!element.activeSelf)
				{
					NGUITools.SetActive(element, true);
				}
				FadeUI[] fades;
				if (!this.m_elementsUIFades.ContainsKey(element))
				{
					// The FadeUI arrays are cached per element the first time they are needed,
					// including components on inactive children.
					fades = element.GetComponentsInChildren<FadeUI>(true);
					this.m_elementsUIFades.Add(element, fades);
				}
				else
				{
					fades = this.m_elementsUIFades[element];
				}
				foreach (FadeUI fadeUI in fades)
				{
					fadeUI.FadeUI_In();
				}
			}
			else if (count <= 0)
			{
				FadeUI[] fades;
				if (!this.m_elementsUIFades.ContainsKey(element))
				{
					fades = element.GetComponentsInChildren<FadeUI>(true);
					this.m_elementsUIFades.Add(element, fades);
				}
				else
				{
					fades = this.m_elementsUIFades[element];
				}
				if (fades.Length > 0)
				{
					bool faded = true;
					foreach (FadeUI fadeUI in fades)
					{
						fadeUI.FadeUI_Out();
						if (fadeUI.m_mode != FadeMode.Null)
						{
							faded = false;
						}
					}
					if (faded && element.activeSelf)
					{
						NGUITools.SetActive(element, false);
					}
				}
				else if (element.activeSelf)
				{
					NGUITools.SetActive(element, false);
				}
			}
		}
	}

	/// <summary>
	/// Runs after all updates, so overlays and purchase returns are settled before the visibility
	/// counts are applied at the end.
	/// </summary>
	public virtual void LateUpdate()
	{
		// The connecting overlay is shown while a Facebook or server step is in progress. It is
		// hidden otherwise, and the flag is cleared only when rankings are ready. The activeSelf
		// checks keep the overlay's count from rising every frame.
		if (this.m_showConnectingOverlay && !this.m_showConnectingOverlayIAP)
		{
			if ((g_RankingsData.m_state == RankingsState.Null && g_RankingsData.m_tryingToConnect) || g_RankingsData.m_state == RankingsState.RetrievingFacebookInfoMyself || g_RankingsData.m_state == RankingsState.RetrievingFacebookInfoFriends || g_RankingsData.m_state == RankingsState.RetrievingGameServerInfo)
			{
				if (!this.connScreenT.gameObject.activeSelf)
				{
					this.SetVisibility(UIManager.overlayConnect, true);
				}
			}
			else
			{
				if (this.connScreenT.gameObject.activeSelf)
				{
					this.SetVisibility(UIManager.overlayConnect, false);
				}
				if (g_RankingsData.m_state == RankingsState.RankingsReady)
				{
					this.m_showConnectingOverlay = false;
				}
			}
		}
		else if (!this.m_showConnectingOverlay && this.m_showConnectingOverlayIAP)
		{
			if (!this.connScreenT.gameObject.activeSelf)
			{
				this.SetVisibility(UIManager.overlayConnect, true);
			}
			if (!MyMonoBehaviour.m_manager.m_startIAP)
			{
				this.m_showConnectingOverlayIAP = false;
			}
		}
		else if (this.connScreenT.gameObject.activeSelf)
		{
			this.SetVisibility(UIManager.overlayConnect, false);
		}
		if (MyMonoBehaviour.m_manager.m_itemPurchased)
		{
			MyMonoBehaviour.m_manager.m_itemPurchased = false;
			// A finished purchase returns to the screen that led to the shop. The return to
			// Continue keeps its timer (the previous state is PurchaseBalls) and then sets it to
			// -1, so the offer waits for the player.
			if (this.m_state == GameState.PurchaseStars)
			{
				this.EnterGameState(GameState.Upgrade);
			}
			else if (this.m_state == GameState.PurchaseBalls)
			{
				this.EnterGameState(GameState.Continue);
				this.m_continueScreenTimer = -1f;
			}
			else if (this.m_state == GameState.Shop)
			{
				this.EnterGameState(GameState.MainMenu);
			}
		}
		this.UpdateVisibility();
	}

	/// <summary>
	/// Opens or closes the settings/pause dialog. When closed: outside gameplay it opens Settings,
	/// in gameplay it opens Pause. When open: in gameplay it starts the FreezeTime countdown,
	/// elsewhere it closes to Null. The flag flips afterwards, so presses alternate.
	/// </summary>
	public void buttonSettings()
	{
		if (this.m_state != GameState.InGameHUD && !this.m_settingsDialogIsOpen)
		{
			this.EnterPauseState(PauseState.Settings);
		}
		else if (this.m_state == GameState.InGameHUD && !this.m_settingsDialogIsOpen)
		{
			this.EnterPauseState(PauseState.Pause);
		}
		else if (this.m_state == GameState.InGameHUD && this.m_settingsDialogIsOpen)
		{
			this.EnterPauseState(PauseState.FreezeTime);
		}
		else
		{
			this.EnterPauseState(PauseState.Null);
		}
		this.m_settingsDialogIsOpen = !this.m_settingsDialogIsOpen;
	}

	public void buttonStartPlay()
	{
		this.EnterGameState(GameState.Missions);
	}

	public void buttonStartGame()
	{
		MyMonoBehaviour.m_manager.Restart();
		this.EnterGameState(GameState.InGameHUD);
	}

	public void buttonStartFacebook()
	{
		this.m_showConnectingOverlay = true;
		g_RankingsData.ConnectToFB(true);
		if (GoogleAnalytics.instance)
		{
			GoogleAnalytics.instance.LogEvent("FB", "Main", "Connect");
		}
	}

	public void buttonStartCustomize()
	{
		this.EnterGameState(GameState.Customize);
	}

	public void buttonStartShop()
	{
		this.EnterGameState(GameState.Shop);
	}

	public void buttonStartRankings()
	{
		this.EnterGameState(GameState.Rankings);
	}

	public void buttonStartUpgrade()
	{
		this.EnterGameState(GameState.Upgrade);
	}

	/// <summary>
	/// Spends the continue cost when the balance covers it and lets the manager continue. With 3
	/// balls and a cost of 5, the ball shop opens instead.
	/// </summary>
	public void buttonContinueYes()
	{
		if (g_Savegame.m_playerSG.Balls >= MyMonoBehaviour.m_manager.m_continueBallsCost)
		{
			g_Savegame.m_playerSG.Balls -= MyMonoBehaviour.m_manager.m_continueBallsCost;
			MyMonoBehaviour.m_manager.Continue();
		}
		else
		{
			this.EnterGameState(GameState.PurchaseBalls);
		}
	}

	public void buttonContinueNo()
	{
		// From level 3 on, the run ends through the trophy screen, whose "next" button leads to
		// Results. That matches the lowest bronze threshold in AchievementView.
		if (MyMonoBehaviour.m_manager.m_levelCount >= 3)
		{
			this.EnterGameState(GameState.AchievementView);
		}
		else
		{
			this.EnterGameState(GameState.Results);
		}
	}

	public void buttonLevelCompleteNext()
	{
		MyMonoBehaviour.m_manager.PlayNextLevel();
		this.EnterGameState(GameState.InGameHUD);
	}

	public void buttonResultsFacebook()
	{
		this.m_showConnectingOverlay = true;
		g_RankingsData.ConnectToFB(true);
		if (GoogleAnalytics.instance)
		{
			GoogleAnalytics.instance.LogEvent("FB", "Results", "Connect");
		}
	}

	public void buttonResultsRestart()
	{
		MyMonoBehaviour.m_manager.Restart();
		this.EnterGameState(GameState.InGameHUD);
	}

	public void buttonResultsHome()
	{
		MyMonoBehaviour.m_manager.Restart();
		// Play is set to Waiting after Restart, so Waiting is the state in place when the main
		// menu opens.
		MyMonoBehaviour.m_manager.m_playState = PlayState.Waiting;
		this.EnterGameState(GameState.MainMenu);
	}

	public void buttonResultsContinue()
	{
		this.EnterGameState(GameState.Upgrade);
	}

	public void buttonResultsShare()
	{
		if (!g_RankingsData.IsConnectedToFacebook())
		{
			this.buttonResultsFacebook();
		}
		else
		{
			g_RankingsData.Share(this.m_scoreShareLinkName, this.m_scoreShareLink, this.m_scoreShareLinkCaption, string.Format(Localization.Get("FB_ShareMessage"), ((int)MyMonoBehaviour.m_manager.m_distPoints + MyMonoBehaviour.m_manager.m_stars).ToString()), this.m_scoreSharePicture, null);
			this.m_mayShareMyScore = false;
			if (GoogleAnalytics.instance)
			{
				GoogleAnalytics.instance.LogEvent("FB", "Results", "Share Score");
			}
		}
	}

	public void buttonResultsInvite()
	{
		g_RankingsData.InviteFriend(Localization.Get("FB_inviteFriendsTitle"), Localization.Get("FB_inviteFriendsMsg"), null);
		if (GoogleAnalytics.instance)
		{
			GoogleAnalytics.instance.LogEvent("FB", "Results", "Invite Friends");
		}
	}

	public void buttonRankingsBack()
	{
		this.EnterGameState(GameState.MainMenu);
	}

	public void buttonUpgradeRestart()
	{
		MyMonoBehaviour.m_manager.Restart();
		this.EnterGameState(GameState.InGameHUD);
	}

	public void buttonUpgradeBackToMain()
	{
		MyMonoBehaviour.m_manager.Restart();
		MyMonoBehaviour.m_manager.m_playState = PlayState.Waiting;
		this.EnterGameState(GameState.MainMenu);
	}

	public void buttonUpgradeHome()
	{
		MyMonoBehaviour.m_manager.Restart();
		MyMonoBehaviour.m_manager.m_playState = PlayState.Waiting;
		this.EnterGameState(GameState.MainMenu);
	}

	/// <summary>
	/// Uses the clicked button's parent name as the tab id. A failed upgrade opens the star shop.
	/// The tabs are refreshed either way.
	/// </summary>
	public void buttonUpgradePurchase()
	{
		if (!this.UpgradePowerUp(UIButton.current.transform.parent.name))
		{
			this.EnterGameState(GameState.PurchaseStars);
		}
		this.RefreshPowerUpTabs();
	}

	public void buttonCustomizeAccept()
	{
		this.EnterGameState(GameState.MainMenu);
	}

	/// <summary>
	/// A checked toggle means sound on. The mute flag is saved and applied through the global
	/// AudioListener volume, as Start does on launch.
	/// </summary>
	public void buttonSoundToggle()
	{
		UISprite glyph = UIToggle.current.transform.FindChild("Glyph").GetComponent<UISprite>();
		if (UIToggle.current.value)
		{
			glyph.spriteName = "emoticon_SFX_on";
		}
		else
		{
			glyph.spriteName = "emoticon_SFX_off";
		}
		g_Savegame.m_playerSG.SoundMute = !UIToggle.current.value;
		if (g_Savegame.m_playerSG.SoundMute)
		{
			AudioListener.volume = 0f;
		}
		else
		{
			AudioListener.volume = 1f;
		}
	}

	/// <summary>
	/// Muting stops all music. Unmuting restarts only the menu song on the main menu, or the level
	/// song during play when the Pause overlay is not open.
	/// </summary>
	public void buttonMusicToggle()
	{
		UISprite glyph = UIToggle.current.transform.FindChild("Glyph").GetComponent<UISprite>();
		if (UIToggle.current.value)
		{
			glyph.spriteName = "emoticon_Music_on";
		}
		else
		{
			glyph.spriteName = "emoticon_Music_off";
		}
		g_Savegame.m_playerSG.MusicMute = !UIToggle.current.value;
		if (g_Savegame.m_playerSG.MusicMute)
		{
			this.PlaySong(string.Empty);
		}
		else if (this.m_state == GameState.MainMenu)
		{
			this.PlaySong("MainMenu");
		}
		else if (this.m_state == GameState.InGameHUD && this.m_pauseState != PauseState.Pause)
		{
			if (MyMonoBehaviour.m_manager.m_track.m_currScenery.m_name != "Stadium")
			{
				this.PlaySong("InGame");
			}
			else
			{
				this.PlaySong("MatchDay");
			}
		}
	}

	/// <summary>
	/// Ends the run and resumes the game, so the menu is not left with the game paused. It clears
	/// the dialog flag and closes the overlay before switching screens.
	/// </summary>
	public void buttonPauseHome()
	{
		MyMonoBehaviour.m_manager.Finish();
		MyMonoBehaviour.m_manager.ResumeGame();
		MyMonoBehaviour.m_manager.m_playState = PlayState.Waiting;
		this.m_settingsDialogIsOpen = false;
		this.EnterPauseState(PauseState.Null);
		this.EnterGameState(GameState.MainMenu);
	}

	/// <summary>
	/// In gameplay, resuming goes through the three-second countdown. Elsewhere the overlay simply
	/// closes.
	/// </summary>
	public void buttonPauseResume()
	{
		this.m_settingsDialogIsOpen = false;
		if (this.m_state == GameState.InGameHUD)
		{
			this.EnterPauseState(PauseState.FreezeTime);
		}
		else
		{
			this.EnterPauseState(PauseState.Null);
		}
	}

	public void buttonPauseRestoreIAP()
	{
	}

	public void buttonPauseCredits()
	{
		this.EnterPauseState(PauseState.Credits);
	}

	/// <summary>
	/// Cycles the 1-based language index: with three languages it goes 1, 2, 3, then back to 1.
	/// </summary>
	public void buttonPauseLanguage()
	{
		g_Savegame.m_playerSG.Language++;
		if (g_Savegame.m_playerSG.Language > this.m_languages.Length)
		{
			g_Savegame.m_playerSG.Language = 1;
		}
		Localization.language = this.m_languages[g_Savegame.m_playerSG.Language - 1];
	}

	/// <summary>
	/// Disconnecting clears the stored Facebook info and saves before ending the session. When not
	/// connected, this starts the same connect flow as the main menu.
	/// </summary>
	public void buttonPauseFacebook()
	{
		if (g_RankingsData.IsConnectedToFacebook())
		{
			if (GoogleAnalytics.instance)
			{
				GoogleAnalytics.instance.LogEvent("FB", "Main", "Disconnect");
			}
			g_RankingsData.ResetFacebookInfo();
			g_RankingsData.SaveGame();
			g_RankingsData.DisconnectFB();
		}
		else
		{
			this.buttonStartFacebook();
		}
	}

	public void buttonAchievementsNext()
	{
		this.EnterGameState(GameState.Results);
	}

	/// <summary>
	/// The newest achievement's index plus one picks the share message key and fills the link
	/// template through string.Format. One share is allowed per view.
	/// </summary>
	public void buttonAchievementsShare()
	{
		g_RankingsData.Share(this.m_scoreShareLinkName, this.m_scoreShareLink, this.m_scoreShareLinkCaption, Localization.Get("Achievements_ShareMsg_Cup" + (g_Savegame.m_playerSG.m_newAchievement + 1)), string.Format(this.m_achievementShareLink, g_Savegame.m_playerSG.m_newAchievement + 1), null);
		if (GoogleAnalytics.instance)
		{
			GoogleAnalytics.instance.LogEvent("FB", "Achievements", "Share Achievement");
		}
		this.m_mayShareMyAchievement = false;
	}

	/// <summary>
	/// Leaving the credits returns to the pause dialog that fits the current screen: Pause during
	/// play, Settings elsewhere.
	/// </summary>
	public void buttonCreditsNext()
	{
		if (this.m_state != GameState.InGameHUD)
		{
			this.EnterPauseState(PauseState.Settings);
		}
		else
		{
			this.EnterPauseState(PauseState.Pause);
		}
	}

	public void buttonPurchaseStarsBack()
	{
		this.EnterGameState(GameState.Upgrade);
	}

	/// <summary>
	/// The purchase starts only after the store has initialised. Otherwise the attempt is just
	/// logged. The reward itself is granted in the OnMarketPurchase handler.
	/// </summary>
	public void buttonPurchaseStarsPack1()
	{
		if (UIManager.soomlaStarted)
		{
			StoreInventory.BuyItem(SoomlaIStore.STAR_PACK_1.ItemId);
		}
		else if (GoogleAnalytics.instance)
		{
			GoogleAnalytics.instance.LogEvent("IAP", "Not Initialized", SoomlaIStore.STAR_PACK_1.ItemId);
		}
	}

	public void buttonPurchaseStarsPack2()
	{
		if (UIManager.soomlaStarted)
		{
			StoreInventory.BuyItem(SoomlaIStore.STAR_PACK_2.ItemId);
		}
		else if (GoogleAnalytics.instance)
		{
			GoogleAnalytics.instance.LogEvent("IAP", "Not Initialized", SoomlaIStore.STAR_PACK_2.ItemId);
		}
	}

	public void buttonPurchaseStarsPack3()
	{
		if (UIManager.soomlaStarted)
		{
			StoreInventory.BuyItem(SoomlaIStore.STAR_PACK_3.ItemId);
		}
		else if (GoogleAnalytics.instance)
		{
			GoogleAnalytics.instance.LogEvent("IAP", "Not Initialized", SoomlaIStore.STAR_PACK_3.ItemId);
		}
	}

	public void buttonPurchaseBallsBack()
	{
		this.EnterGameState(GameState.Continue);
	}

	public void buttonPurchaseBallsPack1()
	{
		if (UIManager.soomlaStarted)
		{
			StoreInventory.BuyItem(SoomlaIStore.BALL_PACK_1.ItemId);
		}
		else if (GoogleAnalytics.instance)
		{
			GoogleAnalytics.instance.LogEvent("IAP", "Not Initialized", SoomlaIStore.BALL_PACK_1.ItemId);
		}
	}

	public void buttonPurchaseBallsPack2()
	{
		if (UIManager.soomlaStarted)
		{
			StoreInventory.BuyItem(SoomlaIStore.BALL_PACK_2.ItemId);
		}
		else if (GoogleAnalytics.instance)
		{
			GoogleAnalytics.instance.LogEvent("IAP", "Not Initialized", SoomlaIStore.BALL_PACK_2.ItemId);
		}
	}

	public void buttonPurchaseBallsPack3()
	{
		if (UIManager.soomlaStarted)
		{
			StoreInventory.BuyItem(SoomlaIStore.BALL_PACK_3.ItemId);
		}
		else if (GoogleAnalytics.instance)
		{
			GoogleAnalytics.instance.LogEvent("IAP", "Not Initialized", SoomlaIStore.BALL_PACK_3.ItemId);
		}
	}

	public void buttonShopBack()
	{
		this.EnterGameState(GameState.MainMenu);
	}

	public void buttonYesDialogGeneric()
	{
	}

	public void buttonNoDialogGeneric()
	{
	}

	/// <summary>
	/// Quitting from Upgrade first enters the main menu, which runs the Upgrade screen's leave
	/// logic.
	/// </summary>
	public void OnApplicationQuit()
	{
		if (this.m_state == GameState.Upgrade)
		{
			this.EnterGameState(GameState.MainMenu);
		}
	}

	/// <summary>
	/// Going to the background from Upgrade returns to the menu. Returning to the app during play
	/// opens Pause and marks the dialog open, so the next settings press starts the resume
	/// countdown.
	/// </summary>
	public void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			if (this.m_state == GameState.Upgrade)
			{
				this.EnterGameState(GameState.MainMenu);
			}
		}
		else if (this.m_state == GameState.InGameHUD)
		{
			this.EnterPauseState(PauseState.Pause);
			this.m_settingsDialogIsOpen = true;
		}
	}

	[HideInInspector]
	public GameState m_state;

	[HideInInspector]
	public GameState m_lastState;

	private PauseState m_pauseState;

	/// <summary>
	/// A negative value means no countdown is running. Entering FreezeTime sets it to
	/// m_pauseBackToGameTime.
	/// </summary>
	private float m_pauseTimer = -1f;

	public UILabel m_pauseTimerLabel;

	public UILabel m_scoreLabel;

	public UILabel m_starsLabel;

	public Transform m_superDashLabel;

	public GameObject m_inGameNewRecord;

	public GameObject m_continueNewRecord;

	public GameObject m_resultsNewRecord;

	[HideInInspector]
	public ScoreState m_scoreState;

	public UILabel m_upgradeCounterStars;

	public GameObject m_FBInGameTab;

	public UILabel m_FBScoreLabel;

	public UILabel m_FBNameLabel;

	public UILabel m_FBPlacementLabel;

	public UITexture m_FBPictureLabel;

	public GameObject m_pauseSettingsButton;

	public Transform m_powerupMagnetBar;

	public UILabel m_powerupMagnetTimer;

	public UISprite m_powerupMagnetLevel;

	public Transform m_powerupMultBar;

	public UILabel m_powerupMultLabel;

	public UILabel m_powerupMultTimer;

	public UISprite m_powerupMultLevel;

	public Transform m_powerupSuperKickBar;

	public UILabel m_powerupSuperKickTimer;

	public UISprite m_powerupSuperKickLevel;

	public UISprite m_powerupSuperDashLevel;

	public string m_scoreShareLink;

	public string m_scoreShareLinkMessage;

	public string m_scoreShareLinkName;

	public string m_scoreShareLinkCaption;

	public string m_scoreSharePicture;

	public GameObject m_controlCounterLabel;

	private UILabel m_controlCounterStars;

	private UILabel m_controlCounterBalls;

	public UILabel m_continueBalls;

	public UILabel m_totalContinueBalls;

	public GameObject m_panelResultsGrid;

	public GameObject m_panelRankingsGrid;

	public GameObject m_FBPlayerTabPrefab;

	public GameObject m_FBInviteTabPrefab;

	public UIButton m_buttonFBConnect;

	public UIButton m_buttonFBRankings;

	public UIButton m_buttonFBDisconnect;

	public GameObject m_magnetismTimePowerUpTab;

	public GameObject m_magnetismRangePowerUpTab;

	public GameObject m_multiplyerTimePowerUpTab;

	public GameObject m_superKickTimePowerUpTab;

	public GameObject m_superDashTimePowerUpTab;

	public GameObject m_specialBar;

	public UISprite m_continueScreenSpriteTimer;

	public UISprite m_continueScreenBackgroundTimer;

	/// <summary>
	/// The step between motivator messages, in score points.
	/// </summary>
	private const int m_motivatorStepPoints = 5000;

	/// <summary>
	/// The resume countdown length in seconds.
	/// </summary>
	public const int m_pauseBackToGameTime = 3;

	public UIRoot m_UIrootCamera;

	private Transform m_rootTransform;

	public UIGrid m_AchievementsGrid;

	public Transform[] m_UIAchievement;

	public Transform m_AchievementElement;

	public Transform m_AchievementsScreen;

	public Transform m_AchievementModelSlot;

	public UILabel m_AchievementName;

	public UILabel m_AchievementDescription;

	public Transform[] m_AchievementsModels;

	public UIButton m_AchievementShareButton;

	public string m_achievementShareLink;

	public Transform m_Motivator;

	public UILabel m_tutorialMsg;

	private float m_tutorialMsgTimerIn;

	private float m_tutorialMsgTimerOut;

	/// <summary>
	/// Visibility counts per UI element, changed by SetVisibility and read by UpdateVisibility.
	/// </summary>
	private Dictionary<GameObject, int> m_elementsUI = new Dictionary<GameObject, int>(512);

	/// <summary>
	/// The same elements as m_elementsUI, kept in a list so UpdateVisibility can walk them by
	/// index.
	/// </summary>
	private List<GameObject> m_elementsUIList = new List<GameObject>(512);

	/// <summary>
	/// Cached FadeUI components per element.
	/// </summary>
	private Dictionary<GameObject, FadeUI[]> m_elementsUIFades = new Dictionary<GameObject, FadeUI[]>(512);

	/// <summary>
	/// Set when a Facebook connect starts. LateUpdate clears it once rankings are ready.
	/// </summary>
	private bool m_showConnectingOverlay;

	/// <summary>
	/// Whether the results grid currently shows the Facebook ranking.
	/// </summary>
	private bool m_connectFBRankings;

	/// <summary>
	/// Set at purchase start. Cleared in LateUpdate once no purchase is in progress.
	/// </summary>
	private bool m_showConnectingOverlayIAP;

	/// <summary>
	/// Tracks whether the settings/pause dialog is open, and decides what buttonSettings does next.
	/// </summary>
	private bool m_settingsDialogIsOpen;

	public GameSong[] m_songs;

	/// <summary>
	/// The Continue offer timer. Negative means stopped, which hides the timer sprites.
	/// </summary>
	private float m_continueScreenTimer = -1f;

	public AudioSource m_srcScoreCountLoop;

	public AudioClip m_sndNewTrophy;

	private bool m_playScoreCountLoop;

	/// <summary>
	/// Indexed by the saved Language minus one.
	/// </summary>
	private string[] m_languages = new string[]
	{
		"English",
		"Spanish",
		"Portuguese"
	};

	/// <summary>
	/// The first motivator threshold. InGameHUD entry recomputes it from the current score.
	/// </summary>
	private int m_motivatorActivePoint = m_motivatorStepPoints;

	private float m_levelTime;

	public UIWidget m_levelNumber;

	public UILabel m_levelTitleLabel;

	public UILabel m_levelNumberLabel;

	public GameObject m_tutLeft;

	public GameObject m_tutRight;

	public GameObject m_tutUp;

	public GameObject m_tutDown;

	public GameObject m_tutBall;

	/// <summary>
	/// Maps screen names to their found objects so SetVisibility searches the tree once per name.
	/// </summary>
	private Dictionary<string, GameObject> goVisibilityHelper = new Dictionary<string, GameObject>(2000);

	/// <summary>
	/// Current and target values of the level-complete count-up. A target below zero turns the
	/// animation off.
	/// </summary>
	private float m_endOfLevelScoreValueCur;

	private int m_endOfLevelScoreValueTgt;

	public GameObject m_buttonShareScore;

	private bool m_mayShareMyScore;

	private bool m_mayShareMyAchievement;

	/// <summary>
	/// Read once in Start to choose the first screen.
	/// </summary>
	[HideInInspector]
	public static GameState m_startState = GameState.MainMenu;

	/// <summary>
	/// Each name array lists the objects one screen shows together. CommonBackground appears in
	/// several, so its count is shared.
	/// </summary>
	private static string[] screenpauseCommonBackground = new string[]
	{
		"Screen_Pause",
		"CommonBackground"
	};

	private Transform currScreenPause;

	private GameObject PausedLabel;

	private UIToggle buttonMusicUIToggle;

	private UIToggle buttonSoundUIToggle;

	private static string[] screencreditsCommonBackground = new string[]
	{
		"Screen_Credits",
		"CommonBackground"
	};

	private Transform currScreenCredits;

	private Transform currScreenStart;

	private Transform currScreenInGame;

	private Transform currScreenContinue;

	private GameObject Panel_AchievementsGO;

	private UILabel labelStarsInGame;

	private UILabel labelScoreInGame;

	private UILabel labelDistanceContinue;

	private UILabel labelStarsContinue;

	private UILabel labelScoreContinue;

	private Transform currScreenResults;

	private Transform currScreenRankings;

	private Transform currScreenUpgrade;

	private UILabel labelDistanceResults;

	private UILabel labelStarsResults;

	private UILabel labelScoreResults;

	private GameObject buttonBackToMainGO;

	private GameObject buttonRestartGO;

	private static string[] screenpurchasestarsCommonBackground = new string[]
	{
		"Screen_Purchase_Stars",
		"CommonBackground"
	};

	private Transform currScreenPurchaseStars;

	private static string[] screenpurchaseballsCommonBackground = new string[]
	{
		"Screen_Purchase_Balls",
		"CommonBackground"
	};

	private Transform currScreenPurchaseBalls;

	private static string[] screenshopCommonBackground = new string[]
	{
		"Screen_Shop",
		"CommonBackground"
	};

	private Transform currScreenShop;

	private static string[] screenlevelcompleteScreenR10CommonBackground = new string[]
	{
		"Screen_LevelComplete",
		"Screen_R10",
		"CommonBackground"
	};

	private static string[] screencustomizeScreenR10CommonBackground = new string[]
	{
		"Screen_Customize",
		"Screen_R10",
		"CommonBackground"
	};

	private Transform currScreenCustomize;

	private static string[] screenachievementCommonBackground = new string[]
	{
		"Screen_Achievement",
		"CommonBackground"
	};

	private static string[] screenMissionsCommonBackground = new string[]
	{
		"Screen_Missions",
		"CommonBackground"
	};

	private Transform currScreenMissions;

	private static string[] screenstartScreenR10CommonBackground = new string[]
	{
		"Screen_Start",
		"Screen_R10",
		"CommonBackground"
	};

	private static string[] screenInGame = new string[]
	{
		"Screen_InGame"
	};

	private static string[] screencontinueCommonBackground = new string[]
	{
		"Screen_Continue",
		"CommonBackground"
	};

	private static string[] screenresultsCommonBackground = new string[]
	{
		"Screen_Results",
		"CommonBackground"
	};

	private static string[] screenrankingsCommonBackground = new string[]
	{
		"Screen_Rankings",
		"CommonBackground"
	};

	private static string[] screenupgradeCommonBackground = new string[]
	{
		"Screen_Upgrade",
		"CommonBackground"
	};

	public ButtonBalls[] balls;

	public Missions missions;

	private GameObject panelFBConnectGO;

	private GameObject facebookStarsGO;

	private Transform currScreenLevelComplete;

	private UILabel labelLevelCompleteScore;

	public Transform connScreenT;

	/// <summary>
	/// Set by the store's initialised event. Purchase buttons check it before buying.
	/// </summary>
	private static bool soomlaStarted = false;

	private static string[] overlayConnect = new string[]
	{
		"Overlay_Connect"
	};

	/// <summary>
	/// Set in Awake.
	/// </summary>
	public static UIManager instance { get; private set; }
}
