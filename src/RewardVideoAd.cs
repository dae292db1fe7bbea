/*
 * Loads the rewarded video ad, keeps it on the shared SDKMgr, and runs the pending reward action
 * once the SDK reports a verified reward. On a successful load the listener attaches a main
 * interaction listener, a second listener through SetAgainRewardAdInteractionListener, and a
 * download listener. It then clears rewardLoading, stores the ad and asks SDKMgr to show it; on
 * error it only clears the flag. When the ad closes, the main interaction listener disposes it and
 * clears the field. On a verified reward it queues SDKMgr's rewardFunc through LoomMgr and clears
 * it after one run.
 */
using System.Collections.Generic;
using System.Threading;
using ByteDance.Union;
using UnityEngine;

namespace TaltaNex
{
    public sealed class RewardVideoAdListener : IRewardVideoAdListener
    {
        private SDKMgr _sdkMgr;

        public RewardVideoAdListener(SDKMgr sdkMgr)
        {
            _sdkMgr = sdkMgr;
        }

        public void OnError(int code, string message)
        {
            Debug.LogError("OnRewardError: " + message);
            _sdkMgr.rewardLoading = false;
        }

        public void OnRewardVideoAdLoad(RewardVideoAd ad)
        {
            Dictionary<string, string> extraInfo = ad.GetMediaExtraInfo();
            // Direct indexing throws KeyNotFoundException if either key is absent. That would stop
            // the method before the ad is stored and shown.
            Debug.Log("OnRewardVideoAdLoad info:  expireTimestamp=" + extraInfo["expireTimestamp"] + ",materialMetaIsFromPreload=" + extraInfo["materialMetaIsFromPreload"]);
            Debug.Log("OnRewardVideoAdLoad");
            ad.SetRewardAdInteractionListener(new RewardAdInteractionListener(_sdkMgr));
            ad.SetAgainRewardAdInteractionListener(new RewardAgainAdInteractionListener(_sdkMgr));
            ad.SetDownloadListener(new AppDownloadListener(_sdkMgr));
            // The flag and the show call go through the SDKMgr singleton, while the ad is stored
            // on _sdkMgr. Both refer to the same object when this listener was built with
            // SDKMgr.Instance().
            SDKMgr.Instance().rewardLoading = false;
            _sdkMgr.rewardAd = ad;
            SDKMgr.Instance().ShowRewardAd();
        }
        public void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad)
        {
        }

        public void OnRewardVideoCached()//可能有些广告物料需要下载，如果想在物料下载完成后回调请监听这个回调，老版本SDK的回调，建议使用下面那个新回调
        {
            Debug.Log("OnRewardVideoCached");
        }
        public void OnRewardVideoCached(RewardVideoAd ad)//可能有些广告物料需要下载，如果想在物料下载完成后回调请监听这个回调
        {
            Debug.Log("OnRewardVideoCached RewardVideoAd ad");
        }
    }
    /// <summary>
    /// Attached through SetAgainRewardAdInteractionListener. Unlike RewardAdInteractionListener,
    /// its close does nothing and its verify callback only logs, so it grants no reward and
    /// disposes nothing.
    /// </summary>
    public sealed class RewardAgainAdInteractionListener : IRewardAdInteractionListener
    {
        private SDKMgr _sdkMgr;

        public RewardAgainAdInteractionListener(SDKMgr sdkMgr)
        {
            _sdkMgr = sdkMgr;
        }

        public void OnAdShow()
        {
            Debug.Log("again rewardVideoAd show");
        }

        public void OnAdVideoBarClick()
        {
            Debug.Log("again rewardVideoAd bar click");
        }
        public void OnAdClose()
        {
            
        }
        public void OnVideoSkip()
        {
            Debug.Log("again rewardVideoAd skip");
        }

        public void OnVideoComplete()
        {
            Debug.Log("again rewardVideoAd complete");
        }

        public void OnVideoError()
        {
            Debug.LogError("again rewardVideoAd error");
        }

        public void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName)
        {
            Debug.Log("again rewardVideoAd verify:" + rewardVerify + " amount:" + rewardAmount + " name:" + rewardName);
        }
    }
    public sealed class RewardAdInteractionListener : IRewardAdInteractionListener
    {
        private SDKMgr _sdkMgr;

        public RewardAdInteractionListener(SDKMgr sdkMgr)
        {
            _sdkMgr = sdkMgr;
        }

        public void OnAdShow()
        {
            Debug.Log("rewardVideoAd show");
        }

        public void OnAdVideoBarClick()
        {
            Debug.Log("rewardVideoAd bar click");
        }

        public void OnAdClose()
        {
            Debug.Log("rewardVideoAd close");
            // Guarded so a close after the field was already cleared does nothing.
            if (_sdkMgr.rewardAd != null)
            {
                _sdkMgr.rewardAd.Dispose();
                _sdkMgr.rewardAd = null;
            }
        }

        public void OnVideoSkip()
        {
            Debug.Log("rewardVideoAd skip");
        }

        public void OnVideoComplete()
        {
            Debug.Log("rewardVideoAd complete");
        }

        public void OnVideoError()
        {
            Debug.LogError("rewardVideoAd error");
        }

        public void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName)//reward_verify是校验激励视频是否有效的字段，rewardAmount和rewardName是后台配置的激励相关
        {
            Debug.Log("rewardVideoAd verify:" + rewardVerify + " amount:" + rewardAmount + " name:" + rewardName);
            Debug.Log(Thread.CurrentThread);
            // Only a verified reward runs the action. A false verification is just logged.
            if (rewardVerify)
            {
                // The current thread is logged just above. Instead of running the reward action on
                // this thread, it is queued to run on Unity's main thread, where game state and
                // Unity APIs are normally touched.
                LoomMgr.QueueOnMainThread(
                    (tObj) =>
                    {
                        // rewardFunc is read when the queued action runs, not when it is queued.
                        // It is set to null after the call, so a second verification finds null
                        // and grants nothing more.
                        if (SDKMgr.Instance().rewardFunc != null)
                        {
                            SDKMgr.Instance().rewardFunc();
                            SDKMgr.Instance().rewardFunc = null;
                        }
                    }
                    , null
                    );
            }
        }
    }
}
