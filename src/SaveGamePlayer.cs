/*
 * Holds one player's saved progress and settings: achievement counts, stars, continue balls, skill
 * levels, kit colours, language, audio mutes and two flags. The constructor sets the defaults and
 * also resets the static ResourcersMarket counters. The kit setters raise their change event only
 * when the stored value really changes, so listeners can redraw the kit. AddAchievement records
 * the type, increments its count, saves through g_Savegame and then notifies the trophy selector.
 */
using UnityEngine;

public class SaveGamePlayer
{
	#region Values
	//Achievements
	public int[]			m_achievements = new int[g_Savegame.m_maxAchievementsType];

	public const int 		m_maxSkillLevels = 5;		//Todos tienen el mismo numero de mejoras

	
	//Values
	public int				m_newAchievement;		//-1 means no news
	int						m_stars;				//Estrellas que tenemos
	int						m_continueBalls;		//Veces que podemos suspender
	int						m_skillMagnetTime;
	int						m_skillMagnetRange;
	int						m_skillMultiplierTime;
	int						m_skillSuperKickTime;
	int						m_skillSuperDashTime;

	Color					m_colorShirt;		
	Color					m_colorDetails;
	Color					m_colorShorts;
	Color					m_colorSocks;
	
	int						m_shirtDetails;

	int						m_language;

	//AUDIO
	bool					m_musicMute;
	bool					m_soundMute;

	////FACEBOOK
	bool					m_alreadyConnectOnFB;
	bool					m_showTutorial;

	//EVENTS
	public OnChangeChange	onColorShirtChange;
	public OnChangeChange	onColorDetailsChange;
	public OnChangeChange	onColorShortsChange;
	public OnChangeChange	onColorSocksChange;
	public OnChangeChange	onShirtDetailsChange;

	#endregion

	#region Init
	public SaveGamePlayer()
	{
		for(int i = 0; i < m_achievements.Length; ++i)
		{
			m_achievements[i] = 0;
		}

		m_newAchievement = -1;

		m_language 			= 0;
		m_stars				= 0;
		// A fresh player starts with five continue balls while every skill level starts at zero.
		m_continueBalls		= 5;
		m_skillMagnetTime	= 0;
		m_skillMagnetRange	= 0;
		m_skillMultiplierTime = 0;
		m_skillSuperKickTime = 0;
		m_skillSuperDashTime = 0;

		// Default kit colours, with components in Unity's 0 to 1 range and full alpha.
		m_colorShirt = new Color ( 0.9843137f , 1f , 0f , 1f);
		m_colorDetails = new Color ( 0.28627452f , 0.6392157f , 0f , 1f);
		m_colorShorts = new Color ( 0f , 0.27058825f , 0.8f , 1f);
		m_colorSocks = new Color ( 1f , 1f , 1f , 1f);

		m_shirtDetails = 0;

		m_musicMute = false;
		m_soundMute = false;

		m_alreadyConnectOnFB = false;
		m_showTutorial = true;

		// These market counters are static, so constructing any SaveGamePlayer also wipes them for
		// the whole game.
		ResourcersMarket.GoldenBalls = 0;
		ResourcersMarket.IceBalls = 0;
		ResourcersMarket.FireBalls = 0;
		ResourcersMarket.RetroBalls = 0;
		ResourcersMarket.Armors = 0;
	}
	#endregion

	
	#region setGetters
	//Game
	public int Language
	{
		get { return m_language; }
		set { m_language = value; }
	}

	public int Stars
	{
		get { return m_stars; }
		set { m_stars = value; }
	}

	public int Balls
	{
		get { return m_continueBalls; }
		set { m_continueBalls = value; }
		
	}

	//AUDIO
	public bool MusicMute
	{
		get { return m_musicMute; }
		set { m_musicMute = value; }
	}

	public bool SoundMute
	{
		get { return m_soundMute; }
		set { m_soundMute = value; }
	}

	//SKILLS

	public int MagnetTime
	{
		get { return m_skillMagnetTime; }
		set { m_skillMagnetTime = value; }
	}

	public int MagnetRange
	{
		get { return m_skillMagnetRange; }
		set { m_skillMagnetRange = value; }
	}

	public int MultiplierTime
	{
		get { return m_skillMultiplierTime; }
		set { m_skillMultiplierTime = value; }
	}

	public int SuperKickTime
	{
		get { return m_skillSuperKickTime; }
		set { m_skillSuperKickTime = value; }
	}

	public int SuperDashTime
	{
		get { return m_skillSuperDashTime; }
		set { m_skillSuperDashTime = value; }
	}

	//CUSTOMIZATION

	public Color ColorShirt
	{
		get { return m_colorShirt; }

		set
		{
			// Returning early on an equal value keeps listeners from being called when the same
			// colour is assigned again.
			if (m_colorShirt == value)
			{
				return;
			}

			m_colorShirt = value;

			// The delegate is null when nothing has subscribed, so it must be checked before it is
			// invoked.
			if (onColorShirtChange != null)
			{
				onColorShirtChange();
			}
		}
	}
	
	public Color ColorDetails
	{
		get { return m_colorDetails; }
		
		set
		{
			if (m_colorDetails == value)
			{
				return;
			}
			
			m_colorDetails = value;
			
			if (onColorDetailsChange != null)
			{
				onColorDetailsChange();
			}
		}
	}

	public Color ColorShorts
	{
		get { return m_colorShorts; }
		
		set
		{
			if (m_colorShorts == value)
			{
				return;
			}
			
			m_colorShorts = value;
			
			if (onColorShortsChange != null)
			{
				onColorShortsChange();
			}
		}
	}

	public Color ColorSocks
	{
		get { return m_colorSocks; }
		
		set
		{
			if (m_colorSocks == value)
			{
				return;
			}
			
			m_colorSocks = value;
			
			if (onColorSocksChange != null)
			{
				onColorSocksChange();
			}
		}
	}

	public int ShirtDetails
	{
		get { return m_shirtDetails; }
		
		set
		{
			if (m_shirtDetails == value)
			{
				return;
			}
			
			m_shirtDetails = value;
			
			if (onShirtDetailsChange != null)
			{
				onShirtDetailsChange();
			}
		}
	}

	public bool AlreadyConnectOnFB
	{
		get { return m_alreadyConnectOnFB; }
		set { m_alreadyConnectOnFB = value; }
	}

	public bool ShowTutorial
	{
		get { return m_showTutorial; }
		set { m_showTutorial = value; }
	}

	#endregion
	

	#region Achievements

	/// <summary>
	/// Returns false before any award, otherwise sums all counts: counts {0, 2, 0} with
	/// m_newAchievement 1 give 2, so true.
	/// </summary>
	public bool HaveAchievements()
	{
		if(m_newAchievement == -1)
			return false;
		int amount = 0;
		foreach(int i in m_achievements)
		{
			amount += i;
		}
		return amount > 0;
	}

	public void AddAchievement(AchievementType type)
	{
		m_newAchievement = (int)type;
		// The type's int value must be below the array length or this index throws.
		m_achievements[(int)type]++;

		// Each award is saved at once, before the trophy selector is told to refresh.
		g_Savegame.SaveGame();

		if(g_Savegame.updateTrophySel != null)
		{
			g_Savegame.updateTrophySel();
		}
	}
	#endregion	

	/// <summary>
	/// Has no parameters, so listeners read the new value back from the property.
	/// </summary>
	public delegate void OnChangeChange();
}
