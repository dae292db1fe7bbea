/*
 * Handles load, display and dislike events for template-rendered ads. An integer type routes each
 * event to a slot on the shared SDKMgr: 1 is the banner and 2 the interstitial. The load listener
 * stores the first returned ad in the matching SDKMgr field, clears that slot's loading flag and
 * asks SDKMgr to show it; on error it only clears the flag. The interaction listener disposes and
 * clears the slot when the ad closes, and the dislike callback destroys a banner through the
 * native ad manager. All three must be built with the same type value for a slot's fields to stay
 * consistent.
 */
using System.Collections.Generic;
using ByteDance.Union;
using UnityEngine;

namespace TaltaNex
{
    public sealed class ExpressAdListener : IExpressAdListener
    {
        private SDKMgr sdkMgr;
        /// <summary>
        /// Slot selector: 1 is the banner and 2 the interstitial. With any other value every
        /// handler in this file only logs.
        /// </summary>
        private int type;

        public ExpressAdListener(SDKMgr sdkMgr, int type)
        {
            this.sdkMgr = sdkMgr;
            this.type = type;
        }

        public void OnError(int code, string message)
        {
            Debug.LogError("onExpressAdError: " + message);
            // Only the loading flag of the matching slot is reset. The stored ad field is left as
            // it was.
            if (type == 2) sdkMgr.intersitialLoading = false;
            if (type == 1) sdkMgr.bannerLoading = false;
        }

        public void OnExpressAdLoad(List<ExpressAd> ads)
        {
            Debug.LogError("OnExpressAdLoad");
            // Only the first ad in the list is used. With an empty list, MoveNext returns false
            // and nothing is stored, shown or reset, so the slot's loading flag is not cleared.
            IEnumerator<ExpressAd> it = ads.GetEnumerator();
            if (it.MoveNext())
            {
                switch (type)
                {
                    case 2: //插屏
                        {
                            // The show methods take no argument, so the ad must be on SDKMgr
                            // before ShowExpressInterstitialAd or ShowExpressBannerAd is called.
                            sdkMgr.expressIntersititialAd = it.Current;
                            sdkMgr.intersitialLoading = false;
                            sdkMgr.ShowExpressInterstitialAd();
                        }
                        break;
                    case 1: //banner
                        {
                            sdkMgr.expressBannerAd = it.Current;
                            sdkMgr.bannerLoading = false;
                            sdkMgr.ShowExpressBannerAd();
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }

    public sealed class ExpressAdInteractionListener : IExpressAdInteractionListener
    {
        private SDKMgr sdkMgr;
        private int type;

        public ExpressAdInteractionListener(SDKMgr sdkMgr, int type)
        {
            this.sdkMgr = sdkMgr;
            this.type = type;
        }
        public void OnAdClicked(ExpressAd ad)
        {
            Debug.LogError($"express OnAdClicked,type:{type}");
        }

        public void OnAdShow(ExpressAd ad)
        {
            Debug.LogError($"express OnAdShow,type:{type}");
        }

        public void OnAdViewRenderError(ExpressAd ad, int code, string message)
        {
            Debug.LogError($"express OnAdViewRenderError,type:{type}");
        }

        public void OnAdViewRenderSucc(ExpressAd ad, float width, float height)
        {
            Debug.LogError($"express OnAdViewRenderSucc,type:{type}");
        }
        public void OnAdClose(ExpressAd ad)
        {
            Debug.LogError($"express OnAdClose,type:{type}");
            // The closed ad is disposed first. Then the slot's stored reference is disposed and
            // set to null, so the field is empty before the next load for that slot.
            ad.Dispose();
            switch (type)
            {
                case 2:
                    {
                        sdkMgr.expressIntersititialAd.Dispose();
                        sdkMgr.expressIntersititialAd = null;
                    }
                    break;
                case 1:
                    {
                        // The banner field may already be null, since the dislike callback clears
                        // it. That is why this dispose is null-conditional.
                        sdkMgr.expressBannerAd?.Dispose();
                        sdkMgr.expressBannerAd = null;
                    }
                    break;
                default:
                    break;
            }
        }

        public void onAdRemoved(ExpressAd ad)
        {
            Debug.LogError($"express onAdRemoved,type:{type}");
        }
    }
    /// <summary>
    /// dislike弹出的监听器需要自己定义
    /// 下面是一个打印输出的例子
    /// demo可参考：https://jsbridge.bytedance.com/docs/unity/union/Native/InteractionCallback#dislike-%E5%85%83%E7%B4%A0%E7%9B%91%E5%90%AC-%E6%B3%A8%E5%86%8C%E7%9B%91%E5%90%AC%E5%99%A8-%E6%94%AF%E6%8C%81%E7%9B%91%E5%90%AC%E5%8F%96%E6%B6%88-%E6%98%BE%E7%A4%BA-%E8%87%AA%E9%80%89-%E7%AD%89%E5%9B%9E%E8%B0%83
    /// </summary>
    public sealed class ExpressAdDislikeCallback : IDislikeInteractionListener
    {
        private SDKMgr sdkMgr;
        private int type;

        public ExpressAdDislikeCallback(SDKMgr sdkMgr, int type)
        {
            this.sdkMgr = sdkMgr;
            this.type = type;
        }

        public void OnCancel()
        {
            Debug.LogError("express dislike OnCancel");
        }

        public void OnShow()
        {
            Debug.LogError("express dislike OnShow");
        }

        public void OnSelected(int index, string option, bool enforce)
        {
            Debug.LogError("express dislike OnSelected:" + option);
            // Only the banner slot reacts to a dislike choice. Its native view is destroyed by
            // handle and the field is cleared; for any other type the chosen option is only
            // logged.
            switch (type)
            {
                case 1:
                    // Skips destruction when the banner was already closed or disliked and its
                    // field is null.
                    if (sdkMgr.expressBannerAd != null)
                    {
                        NativeAdManager.Instance().DestoryExpressAd(sdkMgr.expressBannerAd.handle);
                        sdkMgr.expressBannerAd = null;
                    }
                    break;
            }
        }
    }
}
