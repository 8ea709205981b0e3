using System;
using Services;
using UnityEngine;

namespace QuadaNex
{
    /// <summary>
    /// Banners, interstitials, rewarded videos and the promo square. After the no-ads purchase
    /// there are no banners and no interstitials; videos stay.
    /// </summary>
    public class AdsController : MonoSingleton<AdsController>
    {
        [SerializeField] private float _squareX = 0.5f;
        [SerializeField] private float _squareY = 0.3f;

        public void ReloadBanners()
        {
            if (!IAPController.NoAdsPurchased)
            {
                AdNetwork.ShowBanner();
            }
        }

        public void HideBanners()
        {
            AdNetwork.HideBanner();
        }

        public void MediationTest()
        {
            AdNetwork.ShowTestSuite();
        }

        public bool CheckVideoReward()
        {
            return AdNetwork.IsVideoReady();
        }

        /// <summary>
        /// callback is told whether the video was watched to the end.
        /// </summary>
        public void ShowVideoReward(Action<bool> callback)
        {
            AdNetwork.ShowRewardedVideo(callback);
        }

        public void ShowInterstitial()
        {
            if (!IAPController.NoAdsPurchased)
            {
                AdNetwork.ShowInterstitial();
            }
        }

        public void KetchappSquareShow()
        {
            KetchappPromo.ShowKetchappSquare(_squareX, _squareY);
        }

        /// <summary>
        /// A new square is fetched after removal, so the next show has one ready.
        /// </summary>
        public void KetchappSquareHide()
        {
            KetchappPromo.RemoveKetchappSquare();
            KetchappPromo.FetchKetchappSquare();
        }
    }
}
