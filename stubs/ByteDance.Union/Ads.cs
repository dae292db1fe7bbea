// Stand-in for the Pangle ad SDK (ByteDance.Union is not available here). It serves every
// requested ad at once and plays it to the end, logging each callback; it grants nothing itself.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ByteDance.Union
{
    public enum AdOrientation { Vertical, Horizontal }

    public static class Pangle
    {
        public static void InitializeSDK(PangleBase.PangleInitializeCallBack callback)
        {
            // Initialization here always succeeds, and the callback runs before InitializeSDK
            // returns; the real SDK reports through the callback later, once its setup is done.
            AdCall.Fire("init success", () => callback(true, "success"));
        }
    }

    public sealed class AdSlot
    {
        internal string CodeId, RewardName;
        internal int RewardAmount;
        internal float Width, Height;
        internal AdOrientation Orientation;

        public sealed class Builder
        {
            private readonly AdSlot _slot = new AdSlot();
            public Builder SetCodeId(string codeId) { _slot.CodeId = codeId; return this; }
            public Builder SetRewardName(string name) { _slot.RewardName = name; return this; }
            public Builder SetRewardAmount(int amount) { _slot.RewardAmount = amount; return this; }
            public Builder SetExpressViewAcceptedSize(float width, float height) { _slot.Width = width; _slot.Height = height; return this; }
            public Builder SetOrientation(AdOrientation orientation) { _slot.Orientation = orientation; return this; }
            public AdSlot Build() { return _slot; }
        }
    }

    // Each load is served at once.
    public sealed class AdNative
    {
        public void LoadRewardVideoAd(AdSlot slot, IRewardVideoAdListener listener)
        {
            var ad = new RewardVideoAd(slot);
            // Loads here never fail and call back before the method returns, so OnError and the
            // cached callbacks never run; the real SDK answers after a network request.
            AdCall.Fire("reward OnRewardVideoAdLoad", () => listener.OnRewardVideoAdLoad(ad));
        }

        public void LoadFullScreenVideoAd(AdSlot slot, IFullScreenVideoAdListener listener)
        {
            var ad = new FullScreenVideoAd();
            AdCall.Fire("fullscreen OnFullScreenVideoAdLoad", () => listener.OnFullScreenVideoAdLoad(ad));
        }

        public void LoadExpressBannerAd(AdSlot slot, IExpressAdListener listener)
        {
            var ads = new List<ExpressAd> { new ExpressAd(slot) };
            AdCall.Fire("banner OnExpressAdLoad", () => listener.OnExpressAdLoad(ads));
        }
    }

    public sealed class RewardVideoAd : IDisposable
    {
        private readonly AdSlot _slot;
        private IRewardAdInteractionListener _listener;

        internal RewardVideoAd(AdSlot slot) { _slot = slot; }

        public Dictionary<string, string> GetMediaExtraInfo() { return AdCall.ExtraInfo(); }
        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener) { _listener = listener; }
        /// <summary>
        /// The listener is dropped here, so no callbacks come from a second reward.
        /// </summary>
        public void SetAgainRewardAdInteractionListener(IRewardAdInteractionListener listener) { }
        public void SetDownloadListener(IAppDownloadListener listener) { }

        // Plays the video to the end: show, complete, verified reward, close.
        public void ShowRewardVideoAd()
        {
            var l = _listener;
            if (l == null) return;
            AdCall.Fire("reward OnAdShow", l.OnAdShow);
            AdCall.Fire("reward OnVideoComplete", l.OnVideoComplete);
            // The reward is always granted as verified, with the slot's amount and name.
            AdCall.Fire("reward OnRewardVerify", () => l.OnRewardVerify(true, _slot.RewardAmount, _slot.RewardName));
            AdCall.Fire("reward OnAdClose", l.OnAdClose);
        }

        public void Dispose() { _listener = null; }
    }

    public sealed class ExpressRewardVideoAd { }

    public sealed class FullScreenVideoAd : IDisposable
    {
        private IFullScreenVideoAdInteractionListener _listener;

        internal FullScreenVideoAd() { }

        public Dictionary<string, string> GetMediaExtraInfo() { return AdCall.ExtraInfo(); }
        public void SetFullScreenVideoAdInteractionListener(IFullScreenVideoAdInteractionListener listener) { _listener = listener; }
        public void SetDownloadListener(IAppDownloadListener listener) { }

        public void ShowFullScreenVideoAd()
        {
            var l = _listener;
            if (l == null) return;
            AdCall.Fire("fullscreen OnAdShow", l.OnAdShow);
            AdCall.Fire("fullscreen OnVideoComplete", l.OnVideoComplete);
            AdCall.Fire("fullscreen OnAdClose", l.OnAdClose);
        }

        public void Dispose() { _listener = null; }
    }

    public sealed class ExpressFullScreenVideoAd { }

    public sealed class ExpressAd : IDisposable
    {
        private static int _nextHandle;
        public readonly int handle;
        internal readonly AdSlot slot;

        internal ExpressAd(AdSlot slot)
        {
            this.slot = slot;
            handle = ++_nextHandle;
        }

        public void Dispose() { }
    }

    public sealed class NativeAdManager
    {
        private static NativeAdManager _instance;

        public static NativeAdManager Instance()
        {
            if (_instance == null) _instance = new NativeAdManager();
            return _instance;
        }

        // A banner stays until it is destroyed.
        public void ShowExpressBannerAd(ExpressAd ad, IExpressAdInteractionListener listener, IDislikeInteractionListener dislike)
        {
            AdCall.Fire("banner OnAdShow", () => listener.OnAdShow(ad));
            AdCall.Fire("banner OnAdViewRenderSucc", () => listener.OnAdViewRenderSucc(ad, ad.slot.Width, ad.slot.Height));
        }

        public void ShowExpressInterstitialAd(ExpressAd ad, IExpressAdInteractionListener listener)
        {
            AdCall.Fire("interstitial OnAdShow", () => listener.OnAdShow(ad));
            AdCall.Fire("interstitial OnAdViewRenderSucc", () => listener.OnAdViewRenderSucc(ad, ad.slot.Width, ad.slot.Height));
            AdCall.Fire("interstitial OnAdClose", () => listener.OnAdClose(ad));
        }

        public void DestoryExpressAd(int handle)
        {
            // This only logs; no banner view exists to remove.
            Debug.Log("[ad] express destroy " + handle);
        }
    }

    internal static class AdCall
    {
        // Logs the callback and runs it; an exception in the game's listener is reported.
        internal static void Fire(string what, Action call)
        {
            Debug.Log("[ad] " + what);
            try { call(); }
            catch (Exception e) { EngineHost.Report(e); }
        }

        internal static Dictionary<string, string> ExtraInfo()
        {
            long expire = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeMilliseconds();
            return new Dictionary<string, string> { { "expireTimestamp", expire.ToString() }, { "materialMetaIsFromPreload", "false" } };
        }
    }
}
