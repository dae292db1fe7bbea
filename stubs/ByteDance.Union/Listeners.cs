// Stand-in for the Pangle ad SDK's listener interfaces (ByteDance.Union is not available here).
using System.Collections.Generic;

namespace ByteDance.Union
{
    public interface IRewardVideoAdListener
    {
        void OnError(int code, string message);
        void OnRewardVideoAdLoad(RewardVideoAd ad);
        void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad);
        void OnRewardVideoCached();
        void OnRewardVideoCached(RewardVideoAd ad);
    }

    public interface IRewardAdInteractionListener
    {
        void OnAdShow();
        void OnAdVideoBarClick();
        void OnAdClose();
        void OnVideoSkip();
        void OnVideoComplete();
        void OnVideoError();
        void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName);
    }

    public interface IFullScreenVideoAdListener
    {
        void OnError(int code, string message);
        void OnFullScreenVideoAdLoad(FullScreenVideoAd ad);
        void OnExpressFullScreenVideoAdLoad(ExpressFullScreenVideoAd ad);
        void OnFullScreenVideoCached();
        void OnFullScreenVideoCached(FullScreenVideoAd ad);
    }

    public interface IFullScreenVideoAdInteractionListener
    {
        void OnAdShow();
        void OnAdVideoBarClick();
        void OnAdClose();
        void OnVideoComplete();
        void OnVideoError();
        void OnSkippedVideo();
    }

    public interface IExpressAdListener
    {
        void OnError(int code, string message);
        void OnExpressAdLoad(List<ExpressAd> ads);
    }

    public interface IExpressAdInteractionListener
    {
        void OnAdClicked(ExpressAd ad);
        void OnAdShow(ExpressAd ad);
        void OnAdViewRenderError(ExpressAd ad, int code, string message);
        void OnAdViewRenderSucc(ExpressAd ad, float width, float height);
        void OnAdClose(ExpressAd ad);
        void onAdRemoved(ExpressAd ad);
    }

    public interface IDislikeInteractionListener
    {
        void OnCancel();
        void OnShow();
        void OnSelected(int index, string option, bool enforce);
    }

    public interface IAppDownloadListener
    {
        void OnIdle();
        void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName);
        void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName);
        void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName);
        void OnDownloadFinished(long totalBytes, string fileName, string appName);
        void OnInstalled(string fileName, string appName);
    }

    // Wraps a dislike listener for the Java side (AdDislike hands it over).
    public sealed class DislikeInteractionCallback
    {
        private readonly IDislikeInteractionListener _listener;

        public DislikeInteractionCallback(IDislikeInteractionListener listener)
        {
            _listener = listener;
        }
    }
}
