/*
 * Declares the callbacks an object implements to receive ad results, such as dismissal and
 * rewards, and in-app purchase outcomes.
 */
using UnityEngine;

namespace TeltaNix.Bridge
{
    /// <summary>
    /// Ads响应接口
    /// </summary>
    public interface AdsResponse
    {
        void OnInterstitialAdDismissed();

        void OnRewardedVideoAdDidRewardUser();

        void OnRewardedVideoAdDismissed();
    }

    /// <summary>
    /// IAP响应接口
    /// </summary>
    public interface IAPResponse
    {
        void OnIAPResponse(string product, bool flag);
    }
}
