/*
 * Base class for reward-video and interstitial ad adapters. It keeps a state for each ad kind, an
 * initialized flag and the result callback, and leaves loading, showing and readiness checks to
 * subclasses. Initialize must run before a subclass can report results, because it stores the
 * handler. Dispose resets both states to None, drops the handler and runs the cleanup hooks once.
 */
using System;
using UnityEngine;

public abstract class AbsAds : IRewardVideoAdapater, IDisposable
{
    public enum State { None, Init, Loading, Loaded, Showing, Failed, Finish }

    public AbsAds.State RewardState { get; protected set; }
    public AbsAds.State InterstitialState { get; protected set; }

    public bool IsInitialized { get; private set; }

    public abstract bool IsRewardedReady { get; }

    public abstract E_AdProvider Provider { get; }

    public abstract bool IsInterstitialReady { get; }


    protected Action<IRewardVideoAdapater, RewardVideoResult> _resultHandle;

    private bool _disposed = false;

    public AbsAds()
    {
        RewardState = State.None;
        InterstitialState = State.None;
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// onDisposing runs only when reached through Dispose(); onDispose runs in either case, and
    /// _disposed turns later calls into no-ops.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                this.onDisposing();
            }

            RewardState = State.None;
            InterstitialState = State.None;
            _resultHandle = null;
            this.onDispose();
            _disposed = true;
        }
    }

    protected virtual void onDisposing() { }
    protected virtual void onDispose() { }
    
    public virtual void Initialize(GameObject owner, Action<IRewardVideoAdapater, RewardVideoResult> resultHandler)
    {
        // Only the reward state moves to Init; InterstitialState keeps its value.
        RewardState = State.Init;

        IsInitialized = true;

        _resultHandle = resultHandler;
    }

    public abstract void ShowRewardVideo();
    public abstract void LoadRewardVideo();

    public abstract void InitInterstitialAds(GameObject owner);
    public abstract void LoadInterstitialAds();
    public abstract void ShowInterstitialAds();
}
