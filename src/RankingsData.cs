/*
 * Builds a Facebook friends leaderboard and persists it with the save game. g_RankingsData is a
 * static state machine: EnterRankingsState starts a Graph API request or a server sync, and the
 * callbacks and the SyncWithServer coroutine only set done or error flags. Update polls those
 * flags each frame, moving from login through own profile, friends and server scores to a ready
 * ranking that refreshes every 30 seconds. RankedPlayer holds one entry, fetches its picture
 * through a coroutine on m_gameObject, and converts to and from the pipe-delimited string kept in
 * PlayerPrefs. Awake must run first so that m_myself exists.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using Facebook;


/// <summary>
/// One leaderboard entry: the local player when IsMyself is set, otherwise a friend. A picture
/// download starts only when SetNameAndId changes the name or ID; the property setters and the copy
/// constructor never start one.
/// </summary>
public class RankedPlayer
{
    // Constructors
    public RankedPlayer(RankedPlayer other)
    {
        // Copies every field without going through SetNameAndId, so no picture request starts, and
        // the copy refers to the same Texture2D object as the source.
        m_id = other.m_id;
        m_name = other.m_name;
        m_isMyself = other.m_isMyself;
        m_picture = other.m_picture;
        m_score = other.m_score;
    }

    /// <summary>
    /// Because m_name and m_id start null, SetNameAndId sees any non-null name and id as a change,
    /// so it stores them and starts a picture request unless id is "?" or m_gameObject is null.
    /// </summary>
    public RankedPlayer(string id, string name, bool isMyself)
    {
        m_isMyself = isMyself;
        m_picture = null;
        SetNameAndId(name, id);
    }

    /// <summary>
    /// Restores an entry from a string made by GetPlayerInfoString.
    /// </summary>
    public RankedPlayer(string playerInfoString)
    {
        SetPlayerInfoString(playerInfoString);
    }

    /////////////////////
    // Interface
    /////////////////////

    public string ID
    {
        get { return m_id; }
        set { m_id = value; }
    }

    public string Name
    {
        get { return m_name; }
        set { m_name = value; }
    }

    public bool IsMyself
    {
        get { return m_isMyself; }
        set { m_isMyself = value; }
    }

    public Texture2D Picture
    {
        get { return m_picture; }
        set { m_picture = value; }
    }

    public int Score
    {
        get { return m_score; }
        set { m_score = value; }
    }

    /// <summary>
    /// Parses "id|name|myself|score"; for example "42|Name|1|300" gives ID 42, name Name, IsMyself
    /// true and Score 300. With any other field count only the first two fields are read, Score
    /// becomes 0 and IsMyself keeps its current value, which is false for a new object. At least
    /// two fields are required, and a non-numeric score makes Convert.ToInt32 throw
    /// FormatException.
    /// </summary>
    public void SetPlayerInfoString(string playerInfoString)
    {
        string[] playerInfoStrings = playerInfoString.Split('|');

        if (playerInfoStrings.Length == 4)
        {
            m_isMyself = playerInfoStrings[2] == "1";
            m_score = System.Convert.ToInt32(playerInfoStrings[3]);
        }
        else
        {
            m_score = 0;
        }

        SetNameAndId(playerInfoStrings[1], playerInfoStrings[0]);
    }

    public void SetNameAndId(string name, string id)
    {
        // Pipes are stripped because '|' is the field separator of GetPlayerInfoString; if one
        // were kept, the saved string would split into extra fields on load.
        id = id.Replace("|", string.Empty);
        name = name.Replace("|", string.Empty);

        // When both values are unchanged nothing happens, so repeated friend-list updates do not
        // download the same picture again.
        if (m_name != name || m_id != id)
        {
            m_name = name;
            m_id = id;

            // "?" is the placeholder ID set by ResetFacebookInfo. Without m_gameObject there is no
            // MonoBehaviour to run the coroutine. In either case no request is made and Picture
            // keeps its current value.
            if (m_id != "?" && g_RankingsData.m_gameObject != null)
                g_RankingsData.m_gameObject.GetComponent<RankingsManager>().StartCoroutine(RequestPicture());
        }
    }

    /// <summary>
    /// Inverse of SetPlayerInfoString: ID 42, name Name, local player, score 300 gives
    /// "42|Name|1|300".
    /// </summary>
    public string GetPlayerInfoString()
    {
        string playerInfoString = m_id + '|' + m_name + '|' + (m_isMyself ? "1" : "0") + '|' + m_score;
        return playerInfoString;
    }

    /// <summary>
    /// Downloads the Graph API profile picture for m_id; the local player's picture is asked for at
    /// 100x100, friends' pictures at the service's default size.
    /// </summary>
    private IEnumerator RequestPicture()
    {
        WWW imageRequest = new WWW("http://graph.facebook.com/" + m_id + "/picture" + (m_isMyself ? "?width=100&height=100" : string.Empty));
        yield return imageRequest;

        // Each read of texture makes a new texture, so it is read once.
        Texture2D picture = imageRequest.texture;
        // On an error, or on an image smaller than 32x32 pixels, the earlier picture is kept,
        // which may be null.
        if (string.IsNullOrEmpty(imageRequest.error) && picture.width >= 32 && picture.height >= 32)
        {
            // Got image
            m_picture = picture;
        }
    }

    public void DumpLog()
    {
    }

    /////////////////////
    // Members
    /////////////////////

    private string m_id;
    private string m_name;
    private bool m_isMyself;

    private Texture2D m_picture;
    private int m_score;
}

/// <summary>
/// Static leaderboard state that outlives scene reloads, which is why Awake guards its one-time
/// setup with m_firstStart.
/// </summary>
public static class g_RankingsData
{
    /// <summary>
    /// Object carrying the RankingsManager that runs every coroutine here; RankingsManager sets it
    /// in Awake and clears it on destroy.
    /// </summary>
    public static GameObject m_gameObject;
    public static RankingsState m_state = RankingsState.Null;
    /// <summary>
    /// Friends keyed by Facebook ID. Entries are added or renamed while running and are removed
    /// only when ResetFacebookInfo clears the whole dictionary.
    /// </summary>
    public static Dictionary<string, RankedPlayer> m_allFriends = new Dictionary<string, RankedPlayer>();

    /// <summary>
    /// Result of the last GetGameRanking: players with a Score above 0, best first, or null if
    /// there are none.
    /// </summary>
    public static RankedPlayer[] m_gameRanking = null;
    /// <summary>
    /// The local player. ResetFacebookInfo or LoadGame creates it, and it must exist before the
    /// Facebook callbacks or SyncWithServer read it.
    /// </summary>
    public static RankedPlayer m_myself = null;

    /// <summary>
    /// Done flags: each is cleared when its request starts and set by its callback or coroutine,
    /// and Update polls them. m_gotFBError and m_gotGameServerSyncError are the matching failure
    /// flags.
    /// </summary>
    private static bool m_gotFacebookUserInfo = false;
    private static bool m_gotFacebookUserFriends = false;
    public static bool m_gotGameServerInfo = false;
    public static bool m_gotFBError = false;
    public static bool m_gotGameServerSyncError = false;
    /// <summary>
    /// Set true when ConnectToFB starts a login. It goes back to false when the SDK finishes
    /// initializing, when a Facebook step fails or the session is gone, or when DisconnectFB runs.
    /// </summary>
    public static bool m_tryingToConnect = false;

    public static bool IsConnectedToFacebook()
    {
        return FB.IsLoggedIn;
    }

    /// <summary>
    /// Returns true when a login was started and false if the player is already logged in. A
    /// user-started attempt sets m_autoConnectToFB_BeforeExit to 1, so if the app quits or pauses
    /// before the login answer arrives, "autoConnectToFB" is saved as 1 and the next Awake retries
    /// the login.
    /// </summary>
    public static bool ConnectToFB(bool userAction)
    {
        if(!IsConnectedToFacebook())
        {
            m_tryingToConnect = true;

			if(userAction)
				m_autoConnectToFB_BeforeExit = 1;

            // Connect to Facebook and ask user for permission
            FB.Login("user_friends", delegate (FBResult result) {

				// Any login answer ends the pending attempt, so both auto-connect markers and the
				// saved preference return to 0.
				m_autoConnectToFB_BeforeExit = 0;
				m_autoConnectToFB_AfterExit = 0;
				PlayerPrefs.SetInt("autoConnectToFB", 0);

				// A result reporting is_logged_in false is only flagged here; Update in
				// AwatingFacebookConnection then clears the flag and calls FB.Logout.
				if(result.Text.Contains("\"is_logged_in\":false"))
				{
					m_gotFBError = true;
				}
            });
            return true;
        }

        return false;
    }

    /// <summary>
    /// Logs out and returns to the waiting state, where Update acts only once a login succeeds or
    /// an auto-connect is pending.
    /// </summary>
    public static void DisconnectFB()
    {
        m_tryingToConnect = false;
        FB.Logout();
        EnterRankingsState(RankingsState.AwatingFacebookConnection);
    }

    /// <summary>
    /// Guards that let the SDK initialize and the save game load only once per process, even when
    /// scenes reload and RankingsManager.Awake runs again.
    /// </summary>
    private static bool m_firstStart = true;
    private static bool m_firstLoad = true;

    public static void FirstLoad()
    {
        if (m_firstLoad)
        {
            m_firstLoad = false;
            // LoadGame returns false when no players were saved, when an entry is missing, or when
            // g_Savegame.LoadGame fails. The reset then discards any entries read so far, creates
            // m_myself and starts a fresh save.
            if (!LoadGame())
                ResetSaveGame();
        }
    }

    public static void Awake()
    {
        // Cleared on every scene load, before the one-time guard, so an error left from the
        // previous scene is not acted on in this one.
        m_gotGameServerSyncError = false;

        // Avoid messing with variables when scene is reloaded
        if (!m_firstStart)
            return;

        m_firstStart = false;

        // Initialize Facebook SDK
        FB.Init(OnInitComplete, OnHideUnity);

        m_state = RankingsState.Null;

		// A value above 0 means a user-started login was still pending when the app last quit or
		// paused; Update then retries it.
		m_autoConnectToFB_AfterExit = PlayerPrefs.GetInt("autoConnectToFB", 0);

        // Loading before entering the first state makes m_myself exist before any Facebook
        // callback or sync can use it.
        FirstLoad();
        EnterRankingsState(RankingsState.AwatingFacebookConnection);
    }

    private static void OnHideUnity(bool isGameShown)
    {
    }
    
    /// <summary>
    /// Runs once the SDK is ready: it marks the app as activated and logs an app event whose
    /// parameters are a zero value and an empty currency.
    /// </summary>
    private static void OnInitComplete()
    {
        m_tryingToConnect = false;

        // Activate Facebook app
        FB.ActivateApp();

        // Register install event
        Dictionary<string, object> eventParameters = new Dictionary<string, object>(2);
        eventParameters.Add("value", "0.00");
        eventParameters.Add("currency", string.Empty);
        FB.AppEvents.LogEvent("track", 555466540000000, eventParameters);
    }

    private static void LeaveRankingsState(RankingsState newState)
    {
        switch (m_state)
        {
            case RankingsState.RetrievingGameServerInfo:
                break;
        }
    }

    /// <summary>
    /// Switches state, then starts that state's work. Each Facebook state clears its done flag
    /// before sending its request, so Update waits for the new answer. When logged out, the state
    /// falls straight back to AwatingFacebookConnection through one recursive call.
    /// </summary>
    private static void EnterRankingsState(RankingsState newState)
    {
        LeaveRankingsState(newState);

        m_state = newState;

        switch (m_state)
        {
            case RankingsState.RetrievingFacebookInfoMyself:
                if (FB.IsLoggedIn)
                {
                    m_gotFacebookUserInfo = false;
                    FB.API("/me", Facebook.HttpMethod.GET, CallbackOnGetUserInfo);
                }
                else
                {
                    m_tryingToConnect = false;
                    EnterRankingsState(RankingsState.AwatingFacebookConnection);
                }
                break;


            case RankingsState.RetrievingFacebookInfoFriends:
                if (FB.IsLoggedIn)
                {
                    m_gotFacebookUserFriends = false;
                    FB.API("/me/friends", Facebook.HttpMethod.GET, CallbackOnGetUserFriends); 
                }
                else
                {
                    m_tryingToConnect = false;
                    EnterRankingsState(RankingsState.AwatingFacebookConnection);
                }
                break;

            case RankingsState.RetrievingGameServerInfo:
                // Sends the comma-joined IDs of the player and all friends together with the
                // player's own score.
                m_gotGameServerInfo = false;
                if (m_gameObject != null)
                	m_gameObject.GetComponent<RankingsManager>().StartCoroutine(SyncWithServer(getIdsStringForm(), m_myself.Score.ToString()));
                break;

            case RankingsState.RankingsReady:
				// A re-sync follows after 30 seconds of Update ticks, and saving here stores the
				// newly ranked scores.
				m_refreshInfoTimer = 30;
                SaveGame();
                break;
        }
    }

	/// <summary>
	/// Seconds left until the ready ranking refreshes; it is -1 before the first RankingsReady.
	/// </summary>
	private static float m_refreshInfoTimer = -1;
	/// <summary>
	/// When false, RankingsReady lets the timer run out but does not refresh until this is set true
	/// again.
	/// </summary>
	public static bool m_refreshInfoEnabled = true;

    /// <summary>
    /// Called every frame by RankingsManager. It advances the state machine only by polling the
    /// flags that callbacks and coroutines set.
    /// </summary>
    public static void Update()
    {
        switch (m_state)
        {
            // Initial state, process FB.Login result
            case RankingsState.AwatingFacebookConnection:
	            // An error flagged by a login or Graph API callback becomes a logout here. The
	            // Retrieving states leave the flag set and fall back to this state, so the error
	            // is handled in one place on the next frame.
	            if(m_gotFBError)
				{
					m_tryingToConnect = false;
					m_gotFBError = false;
					FB.Logout();
				}

                if (FB.IsLoggedIn)
                {
                    // Premiar usuário com estrelas por conectar ao Facebook
                    if (g_Savegame.m_playerSG.AlreadyConnectOnFB != true)
                    {
                        g_Savegame.m_playerSG.AlreadyConnectOnFB = true;
                        g_Savegame.m_playerSG.Stars += 5000;

                        g_Savegame.SaveGame();
                    }

                    EnterRankingsState(RankingsState.RetrievingFacebookInfoMyself);
                }
				else if(m_autoConnectToFB_AfterExit > 0)
				{
					// Automatic retry of a login left pending at the last exit. The markers are
					// cleared first and userAction is false, so this attempt is not itself
					// remembered for the next start.
					m_autoConnectToFB_AfterExit = 0;
					m_autoConnectToFB_BeforeExit = 0;
					PlayerPrefs.SetInt("autoConnectToFB", 0);
					ConnectToFB(false);
				}

                break;

			// Requested user info, waiting for it
			case RankingsState.RetrievingFacebookInfoMyself:

				// When the profile arrives, the friends list comes next; otherwise keep waiting
				// unless the session ended or a callback failed.
				if (m_gotFacebookUserInfo)
				{
					EnterRankingsState(RankingsState.RetrievingFacebookInfoFriends);
				}
				else
				{
					if (!FB.IsLoggedIn || m_gotFBError)
					{
						m_tryingToConnect = false;
						EnterRankingsState(RankingsState.AwatingFacebookConnection);
					}
				}
				break;


			// Got user info, now requesting friends
			case RankingsState.RetrievingFacebookInfoFriends:
				if (m_gotFacebookUserFriends)
				{
					EnterRankingsState(RankingsState.RetrievingGameServerInfo);
				}
				else
				{
					if (!FB.IsLoggedIn || m_gotFBError)
					{
						m_tryingToConnect = false;
						EnterRankingsState(RankingsState.AwatingFacebookConnection);
					}
				}
				break;

			// Send to game server our user ID, our score, and all friends ID list, and get everyone on sorted score order
			case RankingsState.RetrievingGameServerInfo:
				if (m_gotGameServerInfo)
				{
					// Get player rankings list
					m_gameRanking = GetGameRanking();

					// Done! Ready to be displayed
					EnterRankingsState(RankingsState.RankingsReady);
				}else if (m_gotGameServerSyncError)
				{
					// A failed server sync drops the Facebook session and returns to waiting. The
					// flag is cleared afterwards because DisconnectFB does not touch it.
					DisconnectFB();
					m_gotGameServerSyncError = false;
				}
				break;

			// Everything is ready, and we periodically check if something changed
			case RankingsState.RankingsReady:

				// Periodically update
				if (m_refreshInfoTimer > 0 || m_refreshInfoEnabled)
				{
					// The timer keeps falling while refresh is enabled; while disabled it falls
					// only until it reaches 0. For example, starting from 30 at 60 frames per
					// second it reaches 0 after about 1800 frames. A refresh re-enters
					// RetrievingFacebookInfoFriends, skipping the profile request, and the
					// following RankingsReady sets the timer back to 30.
					m_refreshInfoTimer -= Time.deltaTime;

					if(m_refreshInfoTimer <= 0 && m_refreshInfoEnabled)
					{
						// Update ranking
						EnterRankingsState(RankingsState.RetrievingFacebookInfoFriends);		
					}
				}

				break;
        }
    }

	public static void InviteFriend(string title, string msg, FacebookDelegate myCallback){
		// Opens the SDK app request with msg and title, leaving the other arguments null or empty;
		// the SDK result goes to myCallback.
		FB.AppRequest(
			msg,
			null,
			string.Empty,
			null,
			null,
			title,
			myCallback
		);
	}
	
	public static void Share(string name, string link, string caption, string description, string picture, FacebookDelegate callback)
	{
		string foto = link;
		// Forwards link as the second argument and name, caption, description and picture after
		// it; the remaining arguments are empty or null.
		FB.Feed(
			string.Empty,
			foto,
            name,
            caption,
            description,
			picture,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			null,
			callback
		);
	}

    private static void CallbackOnGetUserInfo(FBResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            // Let's just try again
            m_gotFBError = true;
        }
        else
        {
            // Parses the /me answer and reads its "id" and "name" fields.
            Dictionary<string, object> dict = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;

            Dictionary<string, string> profile = new Dictionary<string, string>();
            profile["id"] = dict["id"].ToString();
            profile["name"] = dict["name"].ToString();

            // Detects a different account. When the stored ID is real and differs, for example
            // saved 111 and now 222, friends and progress are wiped and m_myself is recreated
            // before it takes the new name and ID. The placeholder "?" means no account was saved
            // yet, so nothing is reset.
            if (m_myself.ID != "?" && m_myself.ID != profile["id"].ToString())
            {
                ResetSaveGame();
            }

            m_myself.SetNameAndId(profile["name"].ToString(), profile["id"].ToString());
            m_gotFacebookUserInfo = true;
        }
    }

    private static void CallbackOnGetUserFriends(FBResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            // Let's just try again
            m_gotFBError = true;
        }
        else
        {
            IDictionary dict = Facebook.MiniJSON.Json.Deserialize(result.Text) as IDictionary;
            // Each item of "data" is read for string "id" and "name" fields. New IDs get an entry
            // with Score 0, known IDs are renamed through SetNameAndId, and friends absent from
            // the answer stay in m_allFriends.
            IList friendlist = (IList)dict["data"];

            foreach (IDictionary idict in friendlist)
            {
                string id = (string)idict["id"];
                string name = (string)idict["name"];

                if (!m_allFriends.ContainsKey(id))
                {
                    m_allFriends[id] = new RankedPlayer(id, name, false);
                }
                else
                {
                    m_allFriends[id].SetNameAndId(name, id);
                }
            }

            m_gotFacebookUserFriends = true;
        }
    }

    public static RankedPlayer[] GetAllPlayersList()
    {
        // The player comes first, followed by friends in dictionary order, so the length is 1 plus
        // the friend count; with three friends it is 4.
        RankedPlayer[] playerList = new RankedPlayer[1 + m_allFriends.Count];

        playerList[0] = m_myself;

        int i = 1;

        foreach(var friend in m_allFriends)
            playerList[i++] = friend.Value;

        return playerList;
    }

    public static RankedPlayer[] GetGameRanking()
    {
        // Pass all data to the game (sorted on score order, only the ones with hiscore > 0)
        RankedPlayer[] allPlayerList = GetAllPlayersList();

        // Count number of players with score > 0
        int count = 0;
        // Two passes: the first counts scores above 0 to size the array, the second copies those
        // players into it.
        for (int i = 0; i < allPlayerList.Length; ++i)
        {
            if (allPlayerList[i].Score > 0)
                count++;
        }

        if (count > 0)
        {
            RankedPlayer[] filteredList = new RankedPlayer[count];

            // Construct filtered list
            int j = 0;
            for (int i = 0; i < allPlayerList.Length; ++i)
            {
                if (allPlayerList[i].Score > 0)
                {
                    filteredList[j] = allPlayerList[i];
                    j++;
                }
            }

            // Sorts by score, highest first, and on a tie the local player goes first. For
            // example, self 300, A 500, B 300 and C 0 give A, self, B. The p1 != p2 reference
            // check makes comparing an element with itself return 0. Array.Sort is unstable, so
            // tied friends may come in any order.
            Array.Sort(filteredList, (RankedPlayer p1, RankedPlayer p2) => {

                if (p1.Score > p2.Score)
                    return -1;

                if (p1.Score == p2.Score)
                {
                    if( p1 != p2 )
                    {
                        if (p1.IsMyself)
                            return -1;

                        if (p2.IsMyself)
                            return 1;
                    }

                    return 0;
                }

                return 1;
            });

            // List out player list sorted by high score
            m_gameRanking = filteredList;
            return filteredList;
        }

        // When no score is positive it returns null and leaves m_gameRanking unchanged.
        return null;
    }

    public static RankedPlayer[] CopyPlayerRankings(RankedPlayer[] original)
    {
        // Null or empty input gives null, not an empty array. Each entry goes through the copy
        // constructor, so score changes on the copy do not reach the original, while pictures are
        // shared.
        if (original == null || original.Length == 0)
            return null;

        RankedPlayer[] copy = new RankedPlayer[original.Length];

        for (int i = 0; i < original.Length; ++i)
        {
            copy[i] = new RankedPlayer(original[i]);
        }
        return copy;
    }

    public static string getIdsStringForm()
    {
        // Produces IDs joined by commas in GetAllPlayersList order: the player 5 with friends 10
        // and 20 gives "5,10,20", and before login the player contributes "?".
        string idString = string.Empty;

        RankedPlayer[] playerList = GetAllPlayersList();

        foreach (RankedPlayer item in playerList)
        {
            if (idString != string.Empty)
                idString += ",";
            idString += item.ID;
        }

        return idString;
    }

    // Configurations that are fixed in time do not need to be reset
    public static void ResetFacebookInfo()
    {
        // "?" marks an unknown account: it stops the picture request and tells
        // CallbackOnGetUserInfo that there is no saved identity to compare.
        m_myself = new RankedPlayer("?", "Jogador", true);
        m_allFriends.Clear();
    }

    // Configurations that are fixed in time do not need to be reset
    public static void ResetSaveGame()
	{
        // Clears both the Facebook data and g_Savegame's player data in memory; PlayerPrefs change
        // only at the next SaveGame.
        ResetFacebookInfo();
        g_Savegame.ResetSaveGame();
	}

	public static void SaveGame()
	{
        // Writes PlayerCount and the entries PlayerInfo0 onward, with the player at index 0, and
        // then the rest of the save game.
        RankedPlayer[] playerList = GetAllPlayersList();
        
        PlayerPrefs.SetInt("PlayerCount", playerList.Length);
        for(int i = 0; i < playerList.Length; ++i)
            PlayerPrefs.SetString("PlayerInfo" + i.ToString(), playerList[i].GetPlayerInfoString());

            g_Savegame.SaveGame();
	}

	public static bool LoadGame()
	{
        // A count of 0 means nothing was saved. A missing entry returns false and leaves the
        // players read so far in place.
        int playerCount = PlayerPrefs.GetInt("PlayerCount", 0);
        if (playerCount == 0)
            return false;

        for (int i = 0; i < playerCount; ++i)
        {
            string playerInfoString = PlayerPrefs.GetString("PlayerInfo" + i.ToString(), string.Empty);
            if (playerInfoString == string.Empty)
                return false;

            RankedPlayer player = new RankedPlayer(playerInfoString);

            // The entry flagged IsMyself becomes m_myself and the others go into m_allFriends,
            // where a repeated ID overwrites the earlier one. Because RankingsManager sets
            // m_gameObject before Awake loads, each loaded entry with a real ID starts a picture
            // download.
            if (player.IsMyself)
            {
                m_myself = player;
            }
            else
            {
                m_allFriends[player.ID] = player;
            }
        }

		return g_Savegame.LoadGame ();
	}

	/// <summary>
	/// Saves the game and stores whether a user-started login was still pending, which the next
	/// Awake reads back.
	/// </summary>
	public static void			OnApplicationQuit()
	{
		SaveGame ();
		PlayerPrefs.SetInt("autoConnectToFB", m_autoConnectToFB_BeforeExit);
	}

	public static void			OnApplicationPause(bool pauseStatus)
	{
        // Saves only when pausing; resuming writes nothing.
        if (pauseStatus)
        {
		    SaveGame ();
		    PlayerPrefs.SetInt("autoConnectToFB", m_autoConnectToFB_BeforeExit);
        }
    }

	/// <summary>
	/// BeforeExit is the value saved at quit or pause, and AfterExit is the value loaded at start
	/// that Update acts on. Both are 0 or 1, and both are cleared whenever a login answer arrives.
	/// </summary>
	private static int m_autoConnectToFB_BeforeExit = 0;
	private static int m_autoConnectToFB_AfterExit = 0;

    // The game server's address: a setting, which the start may point elsewhere.
    public static string m_serverAddress = "203.0.113.10";

    /// <summary>
    /// userId is the comma list from getIdsStringForm, not a single ID. The first yield delays the
    /// request by one frame.
    /// </summary>
    public static IEnumerator SyncWithServer(string userId, string score)
    {
        yield return null;

        // H is computed by MD5Wrapper.Md5Sum from the ID list, a fixed text, the score and the
        // player's own ID, and is sent along with them.
        string hashInput = userId + ".lib" + score + m_myself.ID;
        string hash = MD5Wrapper.Md5Sum(hashInput);

        string url = "http://" + m_serverAddress + "/rsd/syn.php?I=" + userId + "&M=" + m_myself.ID + "&S=" + score + "&H=" + hash;   
        
        WWW response = new WWW(url);
        yield return response;

        // On any error only the flag is set; Update then disconnects Facebook.
        if (response.error != string.Empty && response.error != null)
        {
            m_gotGameServerSyncError = true;
            yield break;
        }

        // Server response
        String[] separators = { "<br />" };

        // The answer's lines are separated by "<br />". Lines starting with '#' are skipped and
        // the rest are read as id:score. For example, "#x<br />5:1200<br />10:800" sets the
        // player's ID 5 to 1200 and friend 10 to 800. Scores of 0 or less and unknown IDs are
        // ignored, so a 0 from the server never overwrites a local score.
        string[] list = response.text.Split(separators, StringSplitOptions.RemoveEmptyEntries);
        
        foreach(string item in list)
        {
            if (item.Length > 0 && item[0] != '#')
            {
                string[] userData = item.Split(':');
                string data_Id = userData[0];
                int data_Score = System.Convert.ToInt32(userData[1]);

                if (data_Id == m_myself.ID)
                {
                    if (data_Score > 0)
                        m_myself.Score = data_Score;
                    continue;
                }

                RankedPlayer dummy;
                if (data_Score > 0 && m_allFriends.TryGetValue(data_Id, out dummy))
                {
                    m_allFriends[data_Id].Score = data_Score;
                    continue;
                }
            }
        }
        
        m_gotGameServerInfo = true;
        yield break;
    }
}
