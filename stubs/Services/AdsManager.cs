// Stand-in for the ads SDK (a service that is not rebuilt): banners keep a flag, an
// interstitial is shown and dismissed at once, a rewarded video plays through at once.
using UnityEngine;

namespace TeltaNix.Bridge
{
    public class AdsManager : MonoBehaviour
    {
        // whether a rewarded video is ready to show
        public bool videoReady = true;
        // a test may set it: the next video is closed before its end
        public bool closeVideoEarly;

        public bool bannerShown { get; private set; }

        private bool dismissed;
        private bool rewarded;

        public void Initialize()
        {
            Debug.Log("[Ads] initialized");
        }

        public void ShowBannerAd(AdsResponse response)
        {
            bannerShown = true;
        }

        public void HideBannerAd(AdsResponse response)
        {
            bannerShown = false;
        }

        public bool ShowInterstitialAd(AdsResponse response)
        {
            Debug.Log("[Ads] interstitial shown and dismissed");
            rewarded = false;
            dismissed = true;
            if (response != null)
            {
                response.OnInterstitialAdDismissed();
            }
            return true;
        }

        public bool IsRewardedVideoAdReady(AdsResponse response)
        {
            return videoReady;
        }

        public bool ShowRewardedVideoAd(AdsResponse response)
        {
            if (!videoReady)
            {
                return false;
            }
            rewarded = !closeVideoEarly;
            closeVideoEarly = false;
            dismissed = true;
            Debug.Log("[Ads] rewarded video " + (rewarded ? "played to the end" : "closed early"));
            if (response != null)
            {
                if (rewarded)
                {
                    response.OnRewardedVideoAdDidRewardUser();
                }
                response.OnRewardedVideoAdDismissed();
            }
            return true;
        }

        public bool AdsDismissed()
        {
            return dismissed;
        }

        public bool PlayerRewarded()
        {
            return rewarded;
        }
    }
}
