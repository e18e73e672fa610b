// Stand-in for the Chartboost ad SDK (an ad service, not rebuilt): an interstitial is only logged,
// and only when shouldDisplayInterstitial allows it. As with the real service, the ad is ready a
// frame after it is asked for, and the game is asked then.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        readonly string m_name;
        CBLocation(string name) { m_name = name; }
        public override string ToString() { return m_name; }
    }

    public class Chartboost : MonoBehaviour
    {
        public static event Func<CBLocation, bool> shouldDisplayInterstitial;
        static Chartboost g_instance;
        List<CBLocation> m_pending = new List<CBLocation>();

        public static void showInterstitial(CBLocation location)
        {
            if (g_instance == null)
            {
                g_instance = new GameObject("Chartboost").AddComponent<Chartboost>();
            }
            g_instance.m_pending.Add(location);
        }

        void Update()
        {
            foreach (CBLocation location in m_pending)
            {
                if (shouldDisplayInterstitial == null || shouldDisplayInterstitial(location))
                {
                    Debug.Log("interstitial shown");
                }
            }
            m_pending.Clear();
        }
    }
}
