/*
 * Stores the player progress held in m_playerSG in PlayerPrefs, one key per value, and restores
 * it. SaveGame and LoadGame use the same keys in the same groups: achievements, language,
 * resources, skills, sound, the Facebook reward flag, tutorial and outfit colors. Both then hand
 * over to ResourcersMarket. ResetSaveGame only replaces the in-memory object. g_RankingsData calls
 * these right after its own player list.
 */
using UnityEngine;

public static class g_Savegame
{
    // Callback para atualizar a área de trofeus superior
    public delegate void UpdateTrophySel();
    public static UpdateTrophySel updateTrophySel;

	public static int[] m_powerUpCost = new int[] {500, 2500, 10000, 50000, 250000};

	//--------
	// SaveGame de personagens
	//--------

    public static SaveGamePlayer 	m_playerSG = new SaveGamePlayer();
	/// <summary>
	/// Number of achievement slots saved. Keys are numbered from 1, so index 0 goes to
	/// "PlayerAchievement1", and m_achievements must hold at least this many entries.
	/// </summary>
	public const int				m_maxAchievementsType = 5;

    public static void	ResetSaveGame()
	{
        // Fresh defaults in memory only; nothing is written until SaveGame.
        m_playerSG = new SaveGamePlayer ();
	}

	public static void	SaveGame()
	{
		//--- troféus
        for(int i = 0; i < m_maxAchievementsType; ++i)
			PlayerPrefs.SetInt("PlayerAchievement" + (i + 1), m_playerSG.m_achievements[i]);

        PlayerPrefs.SetInt("PlayerNewAchievement", m_playerSG.m_newAchievement);

		//--- config
		PlayerPrefs.SetInt("PlayerLanguage", m_playerSG.Language);

		//--- resources
		PlayerPrefs.SetInt("PlayerStars", m_playerSG.Stars);
		PlayerPrefs.SetInt("PlayerBalls", m_playerSG.Balls);

		//--- skills
		PlayerPrefs.SetInt("PlayerSkillMagnetTime", m_playerSG.MagnetTime);
		PlayerPrefs.SetInt("PlayerSkillMagnetRange", m_playerSG.MagnetRange);
		PlayerPrefs.SetInt("PlayerSkillMultiplierTime", m_playerSG.MultiplierTime);
		PlayerPrefs.SetInt("PlayerSkillSuperKickTime", m_playerSG.SuperKickTime);
		PlayerPrefs.SetInt("PlayerSkillSuperDashTime", m_playerSG.SuperDashTime);

        //--- sound
        PlayerPrefs.SetInt("PlayerMusicMute", m_playerSG.MusicMute ? 1 : 0);
        // Flags are stored as 1 or 0, and LoadGame treats only 1 as true.
        PlayerPrefs.SetInt("PlayerSoundMute", m_playerSG.SoundMute ? 1 : 0);

        //--- facebook
        PlayerPrefs.SetInt("PlayerFacebook", m_playerSG.AlreadyConnectOnFB ? 1 : 0);

		//--- tutorial
		PlayerPrefs.SetInt("PlayerShowTutorial", m_playerSG.ShowTutorial ? 1 : 0);

        //--- skin
        PlayerPrefs.SetFloat("PlayerColorShirtR", m_playerSG.ColorShirt.r);
        // Only red, green and blue are stored; LoadGame rebuilds each color with alpha 1.
        PlayerPrefs.SetFloat("PlayerColorShirtG", m_playerSG.ColorShirt.g);
        PlayerPrefs.SetFloat("PlayerColorShirtB", m_playerSG.ColorShirt.b);

        PlayerPrefs.SetFloat("PlayerColorDetailsR", m_playerSG.ColorDetails.r);
        PlayerPrefs.SetFloat("PlayerColorDetailsG", m_playerSG.ColorDetails.g);
        PlayerPrefs.SetFloat("PlayerColorDetailsB", m_playerSG.ColorDetails.b);

        PlayerPrefs.SetFloat("PlayerColorShortsR", m_playerSG.ColorShorts.r);
        PlayerPrefs.SetFloat("PlayerColorShortsG", m_playerSG.ColorShorts.g);
        PlayerPrefs.SetFloat("PlayerColorShortsB", m_playerSG.ColorShorts.b);

        PlayerPrefs.SetFloat("PlayerColorSocksR", m_playerSG.ColorSocks.r);
        PlayerPrefs.SetFloat("PlayerColorSocksG", m_playerSG.ColorSocks.g);
        PlayerPrefs.SetFloat("PlayerColorSocksB", m_playerSG.ColorSocks.b);

        PlayerPrefs.SetInt("PlayerShirtDetails", m_playerSG.ShirtDetails);

		//--- market
		ResourcersMarket.Save ();
	}

	/// <summary>
	/// Always returns true, since a missing key never fails and just takes its default.
	/// </summary>
	public static bool LoadGame()
	{
		//--- troféus
        for(int i = 0; i < m_maxAchievementsType; ++i)
			m_playerSG.m_achievements[i] = PlayerPrefs.GetInt("PlayerAchievement" + (i + 1), 0);

        // Missing keys fall back to defaults: -1 here and 1, meaning shown, for the tutorial. For
        // the outfit the default is the current value in m_playerSG, so a fresh SaveGamePlayer
        // keeps its own colors and shirt details when nothing was saved.
        m_playerSG.m_newAchievement = PlayerPrefs.GetInt("PlayerNewAchievement", -1);

		//--- config
		m_playerSG.Language = PlayerPrefs.GetInt("PlayerLanguage", 0);

		//--- resources
		m_playerSG.Stars = PlayerPrefs.GetInt("PlayerStars", 0);
		m_playerSG.Balls = PlayerPrefs.GetInt("PlayerBalls", 0);
        
		//--- skills
		m_playerSG.MagnetTime = PlayerPrefs.GetInt("PlayerSkillMagnetTime", 0);
		m_playerSG.MagnetRange = PlayerPrefs.GetInt("PlayerSkillMagnetRange", 0);
		m_playerSG.MultiplierTime = PlayerPrefs.GetInt("PlayerSkillMultiplierTime", 0);
		m_playerSG.SuperKickTime = PlayerPrefs.GetInt("PlayerSkillSuperKickTime", 0);
		m_playerSG.SuperDashTime = PlayerPrefs.GetInt("PlayerSkillSuperDashTime", 0);

        //--- sound
        m_playerSG.MusicMute = PlayerPrefs.GetInt("PlayerMusicMute", 0) == 1;
        m_playerSG.SoundMute = PlayerPrefs.GetInt("PlayerSoundMute", 0) == 1;

        //--- facebook
        m_playerSG.AlreadyConnectOnFB = PlayerPrefs.GetInt("PlayerFacebook", 0) == 1;

		//--- tutorial
		m_playerSG.ShowTutorial = PlayerPrefs.GetInt("PlayerShowTutorial", 1) == 1;

        //--- skin
		m_playerSG.ColorShirt	= new Color(PlayerPrefs.GetFloat("PlayerColorShirtR", m_playerSG.ColorShirt.r), PlayerPrefs.GetFloat("PlayerColorShirtG", m_playerSG.ColorShirt.g), PlayerPrefs.GetFloat("PlayerColorShirtB", m_playerSG.ColorShirt.b), 1f);
		m_playerSG.ColorDetails	= new Color(PlayerPrefs.GetFloat("PlayerColorDetailsR", m_playerSG.ColorDetails.r), PlayerPrefs.GetFloat("PlayerColorDetailsG", m_playerSG.ColorDetails.g), PlayerPrefs.GetFloat("PlayerColorDetailsB", m_playerSG.ColorDetails.b), 1f);
		m_playerSG.ColorShorts	= new Color(PlayerPrefs.GetFloat("PlayerColorShortsR", m_playerSG.ColorShorts.r), PlayerPrefs.GetFloat("PlayerColorShortsG", m_playerSG.ColorShorts.g), PlayerPrefs.GetFloat("PlayerColorShortsB", m_playerSG.ColorShorts.b), 1f);
		m_playerSG.ColorSocks	= new Color(PlayerPrefs.GetFloat("PlayerColorSocksR", m_playerSG.ColorSocks.r), PlayerPrefs.GetFloat("PlayerColorSocksG", m_playerSG.ColorSocks.g), PlayerPrefs.GetFloat("PlayerColorSocksB", m_playerSG.ColorSocks.b), 1f);
        m_playerSG.ShirtDetails = PlayerPrefs.GetInt("PlayerShirtDetails", m_playerSG.ShirtDetails);

		//--- market
		ResourcersMarket.Load ();

		//--- carregou o savegame do jogador
		return true;
	}
}
