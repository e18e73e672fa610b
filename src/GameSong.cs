using UnityEngine;

[System.Serializable]
public class GameSong {
    public string m_name;                             // Name of the song
    public AudioClip m_song;                          // Song
    public GameSeason m_seasonToActivate;             // Season to activate when this song is selected
    /// <summary>
    /// Relative level between songs, default half volume; 0 is silent and 1 full.
    /// </summary>
    public float m_volume = .5f;    // song relative volume compared to the other song

    /// <summary>
    /// Assigned at runtime, hidden from the inspector so it is not set by hand.
    /// </summary>
    [HideInInspector]
    public AudioSource m_src;
}
