/*
 * Loads and tracks the full-screen video ad for the shared SDKMgr. On a successful load the
 * listener logs two media info entries and attaches an interaction listener and a download
 * listener. It then clears fullScreenLoading, stores the ad on SDKMgr and asks SDKMgr to show it;
 * on error it only clears the flag. The interaction listener disposes the stored ad and sets the
 * field back to null when the ad is closed.
 */
using System.Collections.Generic;
using ByteDance.Union;
using UnityEngine;

namespace TaltaNex
{
    public sealed class FullScreenVideoAdListener : IFullScreenVideoAdListener
    {
        private SDKMgr _sdkMgr;

        public FullScreenVideoAdListener(SDKMgr sdkMgr)
        {
            _sdkMgr = sdkMgr;
        }

        public void OnError(int code, string message)
        {
            Debug.LogError("OnFullScreenError: " + message);
            _sdkMgr.fullScreenLoading = false;
        }

        public void OnFullScreenVideoAdLoad(FullScreenVideoAd ad)
        {
            Dictionary<string, string> extraInfo = ad.GetMediaExtraInfo();
            // Direct indexing throws KeyNotFoundException if either key is missing. That would end
            // this method before the listeners are attached and the ad is stored.
            Debug.Log("OnFullScreenAdLoad info:  expireTimestamp=" + extraInfo["expireTimestamp"] + ",materialMetaIsFromPreload=" + extraInfo["materialMetaIsFromPreload"]);
            Debug.Log("OnFullScreenAdLoad");
            // Listeners are attached before the ad is stored and shown, so show, close and
            // download events from its first display already reach them.
            ad.SetFullScreenVideoAdInteractionListener(new FullScreenAdInteractionListener(_sdkMgr));
            ad.SetDownloadListener(new AppDownloadListener(_sdkMgr));
            _sdkMgr.fullScreenLoading = false;
            _sdkMgr.fullScreenVideoAd = ad;
            _sdkMgr.ShowExpressFullScreenVideoAd();
        }

        /// <summary>
        /// 新版API
        /// </summary>
        public void OnExpressFullScreenVideoAdLoad(ExpressFullScreenVideoAd ad)
        {
        }

        /// <summary>
        /// The caching callbacks only log. Showing is not deferred until caching; it happens as
        /// soon as the load callback runs.
        /// </summary>
        public void OnFullScreenVideoCached()//可能有些广告物料需要下载，如果想在物料下载完成后回调请监听这个回调
        {
            Debug.Log("OnFullScreenVideoCached");
        }
        public void OnFullScreenVideoCached(FullScreenVideoAd ad)
        {
            Debug.Log("OnFullScreenVideoCached FullScreenVideoAd ad");
        }
    }

    public sealed class FullScreenAdInteractionListener : IFullScreenVideoAdInteractionListener
    {
        private SDKMgr _sdkMgr;

        public FullScreenAdInteractionListener(SDKMgr sdkMgr)
        {
            _sdkMgr = sdkMgr;
        }

        public void OnAdShow()
        {
            Debug.Log("fullScreenVideoAd show");
        }

        public void OnAdVideoBarClick()
        {
            Debug.Log("fullScreenVideoAd bar click");
        }

        public void OnAdClose()
        {
            Debug.Log("fullScreenVideoAd close");
            // Guarded so a close arriving after the field was already cleared does nothing.
            if (_sdkMgr.fullScreenVideoAd != null)
            {
                _sdkMgr.fullScreenVideoAd.Dispose();
                _sdkMgr.fullScreenVideoAd = null;
            }
        }

        public void OnVideoComplete()
        {
            Debug.Log("fullScreenVideoAd complete");
        }

        public void OnVideoError()
        {
            Debug.Log("fullScreenVideoAd OnVideoError");
        }

        public void OnSkippedVideo()
        {
            Debug.Log("fullScreenVideoAd OnSkippedVideo");
        }
    }
}
