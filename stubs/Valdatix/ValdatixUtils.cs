// Stand-in for the Valdatix utilities and ad service (ValdatixUtils, ValdatixUtils.Monetization).
// The ad service is not rebuilt: Initialize sets up the ad manager, and an interstitial only prints.
using UnityEngine;
using ValdatixUtils.Monetization;

namespace ValdatixUtils
{
    public class ValdatixUtilsInstance : MonoBehaviour
    {
        /// <summary>Adds the ad manager to this object, so AdManager.instance exists afterwards.</summary>
        public void Initialize()
        {
            if (AdManager.instance == null)
                AdManager.instance = gameObject.AddComponent<AdManager>();
        }
    }
}

namespace ValdatixUtils.Monetization
{
    public class InterstitialParams
    {
    }

    public class AdManager : MonoBehaviour
    {
        public static AdManager instance;

        public void ShowInterstitial(InterstitialParams p)
        {
            Debug.Log("[Ads] Interstitial shown");
        }
    }
}
