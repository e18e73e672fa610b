/*
 * Connects the static g_RankingsData to Unity. Awake registers this GameObject as the coroutine
 * host before initializing, Update and quit or pause events are passed on, and OnDestroy
 * unregisters only if this object is still the host.
 */
using UnityEngine;
using Facebook;

public class RankingsManager : MonoBehaviour
{
    void Awake()
    {
        g_RankingsData.m_gameObject = this.gameObject;
        g_RankingsData.Awake();
    }

    void OnDestroy()
    {
        if (g_RankingsData.m_gameObject == this.gameObject)
            g_RankingsData.m_gameObject = null;
    }

    void Update()
    {
        g_RankingsData.Update();
    }

    void OnApplicationQuit()
    {
        g_RankingsData.OnApplicationQuit();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        g_RankingsData.OnApplicationPause(pauseStatus);
    }
}
