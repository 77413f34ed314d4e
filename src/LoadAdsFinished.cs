/*
 * Lazily creates a persistent singleton that shows a rewarded video and runs a callback once the
 * SDK reports code "1".
 */
using System;
using UnityEngine;

/// <summary>
/// 激励视频：看完广告后执行回调
/// </summary>
public class LoadAdsFinished : MonoBehaviour
{
    private static LoadAdsFinished _instance;

    public static LoadAdsFinished instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("LoadAdsFinished");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<LoadAdsFinished>();
            }
            return _instance;
        }
    }

    public void InitAd(Action onFinished)
    {
        // Each call replaces the SDK's single reward handler, so only the latest onFinished can
        // fire.
        U8SDKInterface.Instance.OnRewardVideo = (code) =>
        {
            if (code == "1" && onFinished != null)
            {
                onFinished();
            }
        };
        SDKManager.Instance.ShowReward();
    }
}
