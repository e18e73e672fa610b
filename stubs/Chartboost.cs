// Stand-in for the Chartboost ad SDK (an ad service, not rebuilt): an interstitial is only logged,
// and only when shouldDisplayInterstitial allows it.
using System;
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

    public static class Chartboost
    {
        public static event Func<CBLocation, bool> shouldDisplayInterstitial;

        public static void showInterstitial(CBLocation location)
        {
            if (shouldDisplayInterstitial == null || shouldDisplayInterstitial(location))
            {
                Debug.Log("interstitial shown");
            }
        }
    }
}
