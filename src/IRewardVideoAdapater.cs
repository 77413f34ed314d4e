/*
 * This is the contract for one rewarded-video provider. Initialize takes an owner GameObject and a
 * callback that receives the adapter itself along with a RewardVideoResult.
 */
using System;
using UnityEngine;

public interface IRewardVideoAdapater
{
    bool IsInitialized { get; }

    bool IsRewardedReady { get; }

    E_AdProvider Provider { get; }

    void Initialize(GameObject owner, Action<IRewardVideoAdapater, RewardVideoResult> resultHandler);

    void ShowRewardVideo();

    void LoadRewardVideo();
}
