// Stand-in of the ad service (not the vendor's SDK): interstitials are logged, a rewarded ad is logged and reported watched.
using UnityEngine;

namespace Common.Managers
{
    public class HeyzapManagerV2 : Manager
    {
        public void ShowInterstitialAd(string tag)
        {
            Debug.Log("[ads] interstitial " + tag);
        }

        public void ShowRewardedAd(string tag, System.Action onWatched)
        {
            Debug.Log("[ads] rewarded " + tag);
            onWatched();
        }
    }
}
