using TeltaNix.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace TeltaNix.Bridge
{
    /// <summary>
    /// Forwards every ad call to an AdsManager on the same GameObject. Without one, queries return
    /// false and show or hide calls do nothing.
    /// </summary>
    public class BridgeManager : Singleton<BridgeManager>
    {
        // ads publisher
        private AdsManager adsManager;

        protected override void Awake()
        {
            base.Awake();

            // Looked up only once, here, so an AdsManager added after Awake is never used.
            adsManager = GetComponent<AdsManager>();
        }

        /// <summary>
        /// Check if Ads dismissed
        /// </summary>
        public bool AdsDismissed()
        {
            if (adsManager != null)
            {
                return adsManager.AdsDismissed();
            }

            // A missing ad manager reads as not dismissed. Pollers such as CollectFreeCoin only
            // wait after ShowRewardedVideoAd returned true, which cannot happen in that case.
            return false;
        }

        /// <summary>
        /// Check if video played to the end
        /// </summary>
        public bool VideoFinished()
        {
            if (adsManager != null)
            {
                return adsManager.PlayerRewarded();
            }

            return false;
        }

        /// <summary>
        /// Initialize Ads
        /// </summary>
        public void Initialize()
        {
            if (adsManager != null)
            {
                adsManager.Initialize();
            }
        }

        /// <summary>
        /// Show banner Ads
        /// </summary>
        public void ShowBannerAd(AdsResponse response = null)
        {
            if (adsManager != null)
            {
                adsManager.ShowBannerAd(response);
            }
        }

        /// <summary>
        /// Hide banner Ads
        /// </summary>
        public void HideBannerAd(AdsResponse response = null)
        {
            if (adsManager != null)
            {
                adsManager.HideBannerAd(response);
            }
        }

        /// <summary>
        /// Show interstitial Ad
        /// </summary>
        public bool ShowInterstitialAd(AdsResponse response = null)
        {
            if (adsManager != null)
            {
                return adsManager.ShowInterstitialAd(response);
            }

            // False means no ad was shown, so callers should not wait for a dismissal.
            return false;
        }

        /// <summary>
        /// Check if Ad is available
        /// </summary>
        public bool IsRewardedVideoAdReady(AdsResponse response = null)
        {
            if (adsManager != null)
            {
                return adsManager.IsRewardedVideoAdReady(response);
            }

            return false;
        }

        /// <summary>
        /// Show rewarded video Ad
        /// </summary>
        public bool ShowRewardedVideoAd(AdsResponse response = null)
        {
            if (adsManager != null)
            {
                return adsManager.ShowRewardedVideoAd(response);
            }

            return false;
        }

    }
}
