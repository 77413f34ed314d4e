/*
 * Groups static ad handling under three fixed placement ids for banner, interstitial and rewarded
 * video, with callbacks for SDK events. Most callbacks only write a Debug.Log line that starts
 * with "===>" and names the event. The callbacks that receive a placement id add it to the line.
 * The static show, hide and readiness methods are what other code calls.
 */
using System;
using UnityEngine;

public class PolyAdsHelper : MonoBehaviour
{
    private static bool inited = false;
    /// <summary>
    /// These constants are shared by every caller. A placement id passed to the callbacks below is
    /// logged as received and is not compared with these constants.
    /// </summary>
    private const string BannerId = "banner_1";
    private const string InterstitialId = "Intersitial_1";
    private const string RewardId = "RewardVideo_1";
    public static void Init()
    {
      
    }


    static void actionForSdkExitAdDidShow(string msg)
    {
        Debug.Log("===> actionForSdkExitAdDidShow Callback");
    }
    static void actionForSdkExitAdDidClick(string msg)
    {
        Debug.Log("===> actionForSdkExitAdDidClick Callback");

    }
    static void actionForSdkExitAdDidClickMore(string msg)
    {
        Debug.Log("===> actionForSdkExitAdDidClickMore Callback");
    }
    static void actionForSdkExitAdOnExit(string msg)
    {
        Debug.Log("===> actionForSdkExitAdOnExit Callback");
    }
    static void actionForSdkExitAdDidOnCancel(string msg)
    {
        Debug.Log("===> actionForSdkExitAdDidOnCancel Callback");
    }

    /// <summary>
    /// Load callbacks take the placement id first and a message second. Only the id reaches the
    /// log; the message is dropped.
    /// </summary>
    static void actionForIntsLoadFail(string placeId, string msg)
    {
        Debug.Log("===> actionForIntsLoadFail Callback at: " + placeId);
    }

    static void actionForIntsLoadSuccess(string placeId, string msg)
    {
        Debug.Log("===> actionForIntsLoadSuccess Callback at: " + placeId);
    }

    static void actionForRewardLoadFail(string placeId, string msg)
    {
       
    }

    static void actionForRewardLoadSuccess(string placeId, string msg)
    {
        Debug.Log("===> actionForRewardLoadSuccess Callback at: " + placeId);
    }

    static void actionForSdkRewardDidOpen(string placeId, string msg)
    {
        Debug.Log("===> actionForSdkRewardDidOpen Callback at: " + placeId);
    }

    static void actionForSdkRewardDidClick(string placeId, string msg)
    {
        Debug.Log("===> actionForSdkRewardDidClick Callback at: " + placeId);
    }

    static void actionForSdkRewardDidClose(string placeId, string msg)
    {
        
    }

    static void actionForSdkRewardDidGiven(string placeId, string msg)
    {
        
    }

    static void actionForSdkRewardDidAbandon(string placeId, string msg)
    {
        
    }

    static void actionForSdkBannerRemove(string placeId, string msg)
    {
        Debug.Log("===> actionForSdkBannerRemove Callback at: " + placeId);
    }

    static void actionForSdkBannerDidClick(string placeId, string msg)
    {
        Debug.Log("===> actionForSdkBannerDidClick Callback at: " + placeId);
    }

    static void actionForSdkBannerDidShow(string placeId, string msg)
    {
        Debug.Log("===> actionForSdkBannerDidShow Callback at: " + placeId);
    }

    #region 初始化
    /// <summary>
    /// This is the only callback that logs its message, together with the bool as text, for example
    /// "===&gt; actionForSdkInitFinish Callback r: True, msg: ok".
    /// </summary>
    static void actionForSdkInitFinish(bool result, string msg)
    {
        Debug.Log("===> actionForSdkInitFinish Callback r: " + result.ToString() + ", msg: " + msg);
    }
    #endregion

    #region 插屏广告
    static void actionForInterstitialDidShow(string placeId, string msg)
    {
        Debug.Log("===> actionForInterstitialDidShow Callback at: " + placeId);
    }

    static void actionForInterstitialDidClick(string placeId, string msg)
    {
        Debug.Log("===> actionForInterstitialDidClick Callback at: " + placeId);
    }

    static void actionForInterstitialDidClose(string placeId, string msg)
    {
        Debug.Log("===> actionForInterstitialDidClose Callback at: " + placeId);
    }
    #endregion



    public static void ShowBanner()
    {
        
    }

    public static void HideBanner()
    {
        
    }

    /// <summary>
    /// Returns false in every case, as IsRewardReady below also does.
    /// </summary>
    public static bool IsInterstitialReady()
    {
        return false;
    }

    public static void ShowInterstitial()
    {

    }

    public static bool IsRewardReady()
    {
        return false;
    }

    /// <summary>
    /// These static fields are shared by every ShowReward call and keep their values for the life
    /// of the app domain, not per scene.
    /// </summary>
    static Action _handleFinished;
    static Action _handleNotFinishClosed;
    static bool _hasFinish;
    /// <summary>
    /// Takes one action for a reward watched to the end and one for a reward closed before it
    /// finished, which match the two stored Action fields above.
    /// </summary>
    public static void ShowReward(Action handleFinish, Action handleNotFinish)
    {
      
    }
}
