// Stand-in for Google Mobile Ads (AdMob's Unity plugin, an ad service): a plain ad service. An ad loads one
// frame after LoadAd when MobileAds is initialised and the service has ads to serve (true unless a test
// says not), else its load fails. A loaded ad shows once: a rewarded video plays 15 s, rewards and closes;
// an interstitial closes after 5 s; the back key (Escape) closes either sooner, without the reward.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class CustomNativeEventArgs : EventArgs { }

    public static class MobileAds
    {
        internal static string AppId;
        /// Whether the service has ads to serve; a test may set it false.
        public static bool HasFill = true;

        static MobileAds() => Engine.ResetStatics += () => { AppId = null; HasFill = true; };

        public static void Initialize(string appId) => AppId = appId;
    }

    /// What a rewarded video and an interstitial share: one load, one show, then closed.
    public abstract class FullScreenAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        bool loaded, showing;

        protected abstract float Length { get; }
        protected virtual void Watched() { }

        protected void Load(AdRequest request, string adUnitId)
        {
            Engine.NextFrame(() =>
            {
                string error = request == null || string.IsNullOrEmpty(adUnitId) ? "Invalid request"
                    : MobileAds.AppId == null ? "Internal error" : MobileAds.HasFill ? null : "No fill";
                loaded = error == null;
                if (loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
                else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = error });
            });
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded || showing) return;
            loaded = false;
            showing = true;
            float end = Time.realtimeSinceStartup + Length;
            Engine.NextFrame(() => Play(end));
        }

        void Play(float end)
        {
            bool back = Input.GetKeyDown(KeyCode.Escape);
            if (!back && Time.realtimeSinceStartup < end)
            {
                Engine.NextFrame(() => Play(end));
                return;
            }
            showing = false;
            if (!back) Watched();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RewardBasedVideoAd : FullScreenAd
    {
        static RewardBasedVideoAd instance;
        public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());
        static RewardBasedVideoAd() => Engine.ResetStatics += () => instance = null;

        public event EventHandler<Reward> OnAdRewarded;
        protected override float Length => 15f;

        public void LoadAd(AdRequest request, string adUnitId) => Load(request, adUnitId);
        protected override void Watched() => OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
    }

    public class InterstitialAd : FullScreenAd
    {
        readonly string adUnitId;
        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        protected override float Length => 5f;

        public void LoadAd(AdRequest request) => Load(request, adUnitId);
        /// Releases the native ad; the stand-in holds none.
        public void Destroy() { }
    }
}
