using System;
using ByteDance.Union;
using UnityEngine;

namespace TaltaNex
{
    /// <summary>
    /// Ad manager over the Pangle SDK. Each Load asks for an ad; the listeners store it, clear the
    /// loading flag and call the matching Show. Type 1 express ads are banners, type 2 interstitials.
    /// </summary>
    public class SDKMgr
    {
        private const string rewardCodeId = "945000001";
        private const string fullScreenCodeId = "945000002";
        private const string bannerCodeId = "945000003";

        private static SDKMgr _instance;
        private AdNative _adNative;

        public RewardVideoAd rewardAd;
        public FullScreenVideoAd fullScreenVideoAd;
        public ExpressAd expressBannerAd;
        public ExpressAd expressIntersititialAd;
        /// <summary>
        /// Runs once when the reward video is verified (queued on the main thread by the listener).
        /// </summary>
        public Action rewardFunc;
        public bool rewardLoading;
        public bool fullScreenLoading;
        public bool bannerLoading;
        public bool intersitialLoading;

        public static SDKMgr Instance()
        {
            if (null == _instance)
            {
                _instance = new SDKMgr();
            }
            return _instance;
        }

        /// <summary>
        /// Called once the SDK is initialized (GameStart).
        /// </summary>
        public void InitAdnative()
        {
            _adNative = new AdNative();
        }

        /// <summary>
        /// A call while a reward video is loading is ignored, so its onReward is dropped.
        /// </summary>
        public void LoadRewardAd(Action onReward)
        {
            if (rewardLoading)
                return;
            rewardFunc = onReward;
            rewardLoading = true;
            var adSlot = new AdSlot.Builder()
                .SetCodeId(rewardCodeId)
                .SetRewardName("gold")
                .SetRewardAmount(1)
                .SetOrientation(AdOrientation.Vertical)
                .Build();
            _adNative.LoadRewardVideoAd(adSlot, new RewardVideoAdListener(this));
        }

        public void ShowRewardAd()
        {
            if (rewardAd == null)
                return;
            rewardAd.ShowRewardVideoAd();
        }

        public void LoadExpressFullScreenVideoAd()
        {
            if (fullScreenLoading)
                return;
            fullScreenLoading = true;
            var adSlot = new AdSlot.Builder()
                .SetCodeId(fullScreenCodeId)
                .SetOrientation(AdOrientation.Vertical)
                .Build();
            _adNative.LoadFullScreenVideoAd(adSlot, new FullScreenVideoAdListener(this));
        }

        public void ShowExpressFullScreenVideoAd()
        {
            if (fullScreenVideoAd == null)
                return;
            fullScreenVideoAd.ShowFullScreenVideoAd();
        }

        /// <summary>
        /// Only one banner at a time: a request while one is loading or shown is ignored.
        /// </summary>
        public void LoadExpressBannerAd()
        {
            if (bannerLoading || expressBannerAd != null)
                return;
            bannerLoading = true;
            var adSlot = new AdSlot.Builder()
                .SetCodeId(bannerCodeId)
                .SetExpressViewAcceptedSize(Screen.width, 150)
                .Build();
            _adNative.LoadExpressBannerAd(adSlot, new ExpressAdListener(this, 1));
        }

        public void ShowExpressBannerAd()
        {
            if (expressBannerAd == null)
                return;
            NativeAdManager.Instance().ShowExpressBannerAd(expressBannerAd, new ExpressAdInteractionListener(this, 1), new ExpressAdDislikeCallback(this, 1));
        }

        public void DestroyBannerAd()
        {
            if (expressBannerAd == null)
                return;
            NativeAdManager.Instance().DestoryExpressAd(expressBannerAd.handle);
            expressBannerAd.Dispose();
            expressBannerAd = null;
        }

        public void ShowExpressInterstitialAd()
        {
            if (expressIntersititialAd == null)
                return;
            NativeAdManager.Instance().ShowExpressInterstitialAd(expressIntersititialAd, new ExpressAdInteractionListener(this, 2));
        }
    }
}
