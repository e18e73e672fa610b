/*
 * Ties one special-ball button to the shared counts in ResourcersMarket: Init shows the button
 * only while the count for m_type is above zero. A click takes one ball off that count, raises
 * that ball's use event with m_duration, adds one to the matching mission and calls Init again, so
 * the button hides once the last ball is spent.
 */
using UnityEngine;

/// <summary>
/// The in-game button of one special ball: shown only while one is held; a click uses one.
/// </summary>
public class ButtonBalls : MonoBehaviour
{
    public PurchasableType m_type;
    public float m_duration = 10f;

    public void Init()
    {
        NGUITools.SetActive(gameObject, Held() > 0);
    }

    private int Held()
    {
        switch (m_type)
        {
            case PurchasableType.GoldenBall: return ResourcersMarket.GoldenBalls;
            case PurchasableType.IceBall: return ResourcersMarket.IceBalls;
            case PurchasableType.FireBall: return ResourcersMarket.FireBalls;
            case PurchasableType.RetroBall: return ResourcersMarket.RetroBalls;
        }
        // Any other PurchasableType counts as none held, so the button stays hidden and a click
        // does nothing.
        return 0;
    }

    /// <summary>
    /// Sent by NGUI when the button is clicked.
    /// </summary>
    void OnClick()
    {
        if (Held() <= 0)
        {
            return;
        }
        ResourcersMarket.OnUseBall onUse = null;
        // Only the GoldenBall case keeps this value; each other ball case sets its own.
        MissionType mission = MissionType.UseGoldenBall;
        switch (m_type)
        {
            case PurchasableType.GoldenBall:
                ResourcersMarket.GoldenBalls--;
                onUse = ResourcersMarket.onUseGoldenBall;
                break;
            case PurchasableType.IceBall:
                ResourcersMarket.IceBalls--;
                onUse = ResourcersMarket.onUseIceBall;
                mission = MissionType.UseIceBall;
                break;
            case PurchasableType.FireBall:
                ResourcersMarket.FireBalls--;
                onUse = ResourcersMarket.onUseFireBall;
                mission = MissionType.UseFireBall;
                break;
            case PurchasableType.RetroBall:
                ResourcersMarket.RetroBalls--;
                onUse = ResourcersMarket.onUseRetroBall;
                mission = MissionType.UseRetroBall;
                break;
        }
        // With no handler subscribed, the ball is still spent and the use is still counted.
        if (onUse != null)
        {
            onUse(m_duration);
        }
        // Missions.Init must have run first, since it sets instance; the use only counts if the
        // current mission level asks for it.
        Missions.instance.OnChangeState(1, mission, true);
        Init();
    }
}
