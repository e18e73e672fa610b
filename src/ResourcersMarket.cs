/*
 * Holds the counts of each special ball and of armors as shared static fields that other code
 * changes directly, plus one use event per ball type. Save and Load copy the five counts to and
 * from PlayerPrefs under their Market keys, and Load gives 0 for any key never saved.
 */
using UnityEngine;

/// <summary>
/// The special balls and armors the player holds, and the events raised when a ball is used.
/// </summary>
public static class ResourcersMarket
{
    /// <summary>
    /// ButtonBalls passes its m_duration as this value.
    /// </summary>
    public delegate void OnUseBall(float delay);

    public static OnUseBall onUseGoldenBall;
    public static OnUseBall onUseIceBall;
    public static OnUseBall onUseFireBall;
    public static OnUseBall onUseRetroBall;

    public static int GoldenBalls;
    public static int IceBalls;
    public static int FireBalls;
    public static int RetroBalls;
    public static int Armors;

    public static void Save()
    {
        PlayerPrefs.SetInt("MarketGoldenBalls", GoldenBalls);
        PlayerPrefs.SetInt("MarketIceBalls", IceBalls);
        PlayerPrefs.SetInt("MarketFireBalls", FireBalls);
        PlayerPrefs.SetInt("MarketRetroBalls", RetroBalls);
        PlayerPrefs.SetInt("MarketArmors", Armors);
    }

    public static void Load()
    {
        GoldenBalls = PlayerPrefs.GetInt("MarketGoldenBalls", 0);
        IceBalls = PlayerPrefs.GetInt("MarketIceBalls", 0);
        FireBalls = PlayerPrefs.GetInt("MarketFireBalls", 0);
        RetroBalls = PlayerPrefs.GetInt("MarketRetroBalls", 0);
        Armors = PlayerPrefs.GetInt("MarketArmors", 0);
    }
}
