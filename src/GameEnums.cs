/// <summary>
/// Declares the game's shared enumerations for screens, play and pause states, missions, purchases,
/// scoring and tutorial prompts; they carry no logic and are independent of one another, though
/// some share names, such as the ball kinds in MissionType and PurchasableType.
/// </summary>
public enum AchievementType {
	CUP_BRONZE = 0,
	CUP_SILVER = 1,
	CUP_GOLD = 2,
	GOLDEN_BOOTS = 3,
	GOLDEN_BALL = 4,
}

public enum BonusDistribution {
	Normal = 0,
	None = 1,
	MultiHeight = 2,
}

public enum BonusPosition {
	None = 0,
	Top = 1,
	Bottom = 2,
	Unchanged = 3,
}

public enum ColorNames {
	Shirt = 0,
	Details = 1,
	Shorts = 2,
	Socks = 3,
}

public enum FadeMode {
	Exit = 0,
	Enter = 1,
	/// <summary>
	/// Null is 2, so a default FadeMode is Exit.
	/// </summary>
	Null = 2,
}

public enum GameSeason {
	None = 0,
	Carnival = 1,
	Christmas = 2,
}

public enum GameState {
	Null = 0,
	MainMenu = 1,
	InGameHUD = 2,
	Continue = 3,
	Results = 4,
	LevelTransition = 5,
	Upgrade = 6,
	PurchaseStars = 7,
	PurchaseBalls = 8,
	Customize = 9,
	AchievementView = 10,
	Rankings = 11,
	Shop = 12,
	Missions = 13,
}

public enum LaneAlignment {
	Any = 0,
	Left = 1,
	Right = 2,
}

public enum MissionType {
	CollectStars = 0,
	CollectStarsMagnet = 1,
	Slide = 2,
	Jump = 3,
	Die = 4,
	Stumble = 5,
	GetBronze = 6,
	GetSilver = 7,
	GetGold = 8,
	/// <summary>
	/// Get* values do not follow AchievementType by a fixed offset: GetGoldenBall is 9 while
	/// GOLDEN_BALL is 4.
	/// </summary>
	GetGoldenBall = 9,
	GetGoldenBoots = 10,
	SpendStars = 11,
	Score = 12,
	GetPowerUp = 13,
	Superdash = 14,
	MagnetTimeLevel = 15,
	SuperKick = 16,
	UseGoldenBall = 17,
	UseRetroBall = 18,
	UseFireBall = 19,
	UseIceBall = 20,
}

public enum PauseState {
	Null = 0,
	Pause = 1,
	Settings = 2,
	Credits = 3,
	FreezeTime = 4,
}

public enum PlayState {
	Waiting = 0,
	Playing = 1,
	LevelCompleted = 2,
	GameOver = 3,
}

public enum PurchasableType {
	GoldenBall = 0,
	IceBall = 1,
	FireBall = 2,
	RetroBall = 3,
	Armor = 4,
}

public enum RankingsState {
	AwatingFacebookConnection = 0,
	RetrievingFacebookInfoMyself = 1,
	RetrievingFacebookInfoFriends = 2,
	RetrievingGameServerInfo = 3,
	RankingsReady = 4,
	/// <summary>
	/// Null is 5 here, so a default RankingsState is AwatingFacebookConnection, not Null.
	/// </summary>
	Null = 5,
}

public enum ScoreState {
	Null = 0,
	Distance = 1,
	Star = 2,
	Total = 3,
}

public enum TutorialLegends {
	None = 0,
	SwipeLeftRight = 1,
	SwipeUp = 2,
	SwipeDown = 3,
	ControlBall = 4,
}
