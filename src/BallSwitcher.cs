/*
 * Shows one of three ball looks, or hides all of them when a fireball or iceball is spawned, in
 * response to static ResourcersMarket events. Awake subscribes the four handlers and OnDestroy
 * removes them, so the static events do not call a destroyed switcher. Each handler ends in
 * GotoNormal, so the normal ball comes back after the delay that the event supplies.
 */
using UnityEngine;

public class BallSwitcher : MonoBehaviour {

    [SerializeField] private GameObject normalBall;
    [SerializeField] private GameObject goldenBall;
    [SerializeField] private GameObject retroBall;
    [SerializeField] private GameObject fireballPrefab;
    [SerializeField] private GameObject iceballPrefab;

    void Awake()
    {
        ResourcersMarket.onUseFireBall += OnFireBall;
        ResourcersMarket.onUseIceBall += OnIceBall;

        ResourcersMarket.onUseGoldenBall += OnGoldenBall;
        ResourcersMarket.onUseRetroBall += OnRetroBall;
    }

    void OnDestroy()
    {
        ResourcersMarket.onUseFireBall -= OnFireBall;
        ResourcersMarket.onUseIceBall -= OnIceBall;

        ResourcersMarket.onUseGoldenBall -= OnGoldenBall;
        ResourcersMarket.onUseRetroBall -= OnRetroBall;
    }

    void OnNormal()
    {
        normalBall.SetActive(true);
        goldenBall.SetActive(false);
        retroBall.SetActive(false);
    }

    /// <summary>
    /// Any pending revert is cancelled before a new one is scheduled, so only one is pending and
    /// the latest event's delay decides when the normal ball returns. Otherwise an earlier short
    /// delay could end a later golden or retro ball early.
    /// </summary>
    void GotoNormal(float delay)
    {
        if (IsInvoking("OnNormal"))
            CancelInvoke("OnNormal");
        Invoke("OnNormal", delay);
    }

    void OnFireBall(float delay)
    {
        OnVanish(delay);
        // The projectile is placed half a unit above the normal ball, which OnVanish has just
        // hidden. It is not parented to anything.
        Instantiate(fireballPrefab, normalBall.transform.position + Vector3.up * 0.5f, Quaternion.identity);
    }

    void OnIceBall(float delay)
    {
        OnVanish(delay);
        Instantiate(iceballPrefab, normalBall.transform.position + Vector3.up * 0.5f, Quaternion.identity);
    }

    void OnVanish(float delay)
    {
        normalBall.SetActive(false);
        goldenBall.SetActive(false);
        retroBall.SetActive(false);

        GotoNormal(delay);
    }

    void OnGoldenBall(float delay)
    {
        normalBall.SetActive(false);
        goldenBall.SetActive(true);
        retroBall.SetActive(false);

        GotoNormal(delay);
    }

    void OnRetroBall(float delay)
    {
        normalBall.SetActive(false);
        goldenBall.SetActive(false);
        retroBall.SetActive(true);

        GotoNormal(delay);
    }
}
