/*
 * Connects game code to a platform SDK for login, event recording and ads through one lazily
 * created controller, and carries SDK replies back through OnResponseClient. SdkBase supplies
 * empty defaults, except Login, which reports LoginSuccess back to the controller at once.
 * SdkForAndroid overrides no member, so every call currently behaves as SdkBase. The first access
 * to Instance builds a persistent GameObject whose Awake installs the SDK object, so calls that
 * use _sdkApi depend on that Awake having run. Banner and interstitial calls check GameMgr flags
 * to choose between PolyAdsHelper and the SDK object.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SdkBase
{
    public virtual void Init(int flag = 0)
    {
       
    }

    public virtual void Login()
    {
        // Sends the LoginSuccess code as a decimal string ("2"), the same string form that
        // OnResponseClient parses.
        SDKConroller.Instance.OnResponseClient(((int) SDKConroller.EnumCallMsg.LoginSuccess).ToString());
    }

    public virtual void RecordEventCnt(string eventName)
    {
        
    }

    public virtual void RecordEventData(string eventName, AndroidJavaObject mapData)
    {
        
    }

    public virtual void ShowBanner ()
    {
        
    }
    
    public virtual void HideBanner ()
    {
        
    }

    public virtual void ShowPopupAd()
    {
        
    }

    public virtual void ClosePopupAd()
    {
    }

    public virtual void InitAd(int adType)
    {
        
    }

    public virtual void InitWifiAdParam(string appId, string secretId, string channelId, string bannerId,string interstitialId)
    {
        
    }

}

public class SdkForAndroid : SdkBase
{
    AndroidJavaClass _jc;
    AndroidJavaObject _activity;
}

public class SDKConroller : MonoBehaviour
{
    /// <summary>
    /// Codes start at 0 and rise by one in declaration order, so LoginSuccess is 2 and LoginFail is
    /// 3; reordering members changes the numbers that are exchanged as strings.
    /// </summary>
    public enum EnumCallMsg
    {
        InitSuccess = 0,
        InitFail,
        LoginSuccess,
        LoginFail,
        LoginCancel,
        LogoutSuccess,
        LogoutFail,
        PaySuccess,
        PayFailed,
        PayCancel,
        PayOrderSubmitted,
        PayArgsError,
        LoginSwitch,
        GameContinue,
        GameExit,
    };

    public static bool UseWifiLogin;
    public static bool UseFBLogin;
    /// <summary>
    /// Name given to the GameObject that Instance creates.
    /// </summary>
    const string JavaInvokeUnityGoName = "SDKConntroller";

    SdkBase _sdkApi;

    static SDKConroller _instance;

    public static SDKConroller Instance
    {
        get
        {
            // On first access a new GameObject gets this component, which runs Awake and creates
            // _sdkApi, and the object is kept across scene loads.
            if (_instance == null)
            {
                GameObject go = new GameObject(JavaInvokeUnityGoName);
                _instance = go.AddComponent<SDKConroller>();
                DontDestroyOnLoad(go);
            }

            return _instance;
        }
    }

    void Awake()
    {
        // Every method that forwards to _sdkApi relies on this assignment having run first.
        _sdkApi = new SdkForAndroid();
    }

    public void Init()
    {
        DebugUtil.Info("开始初始化", true);
        _sdkApi.Init();
    }

    /// <summary>
    /// A single HashMap reused by every DicToMap call; each call clears and refills it, so a
    /// returned map holds only the latest dictionary's entries.
    /// </summary>
    AndroidJavaObject _mapData;

    public void RecordEventCnt(DefineSdkEvent eventName)
    {
        _sdkApi.RecordEventCnt(eventName.ToString());
    }

    public void RecordEventValue(DefineSdkEvent eventName, Dictionary<string, string> dicVal)
    {
        AndroidJavaObject mapData = DicToMap(dicVal);
        _sdkApi.RecordEventData(eventName.ToString(), mapData);
    }

    /// <summary>
    /// A null dictionary yields null, which is passed on unchanged; an empty one yields the cleared
    /// map. Example: {"level":"3"} gives a map with the single entry level=3.
    /// </summary>
    AndroidJavaObject DicToMap(Dictionary<string, string> dictionary)
    {
        if (dictionary == null)
        {
            return null;
        }
        if (_mapData == null)
        {
            _mapData = new AndroidJavaObject("java.util.HashMap");
        }
        _mapData.Call("clear");
        foreach (KeyValuePair<string, string> pair in dictionary)
        {
            // HashMap.put returns the previous value for the key, hence the string-typed Call.
            _mapData.Call<string>("put", new object[] { pair.Key, pair.Value });
        }
        return _mapData;
    }

    public void ShowBanner()
    {
        // Shows a banner only when banners are enabled and Google ads are off; PolyAds takes
        // priority over the SDK object.
        if (GameMgr.Instance.IsShowBanner && !GameMgr.Instance.IsUseGoogleAds)
        {
            if (GameMgr.Instance.IsUsePolyAds)
                PolyAdsHelper.ShowBanner();
            else
                _sdkApi.ShowBanner();
        }
    }

    public void HideBanner()
    {
        // Uses the same conditions as ShowBanner so the hide request reaches the same provider
        // that showed the banner.
        if (GameMgr.Instance.IsShowBanner && !GameMgr.Instance.IsUseGoogleAds)
        {
            if (GameMgr.Instance.IsUsePolyAds)
                PolyAdsHelper.HideBanner();
            else
                _sdkApi.HideBanner();
        }
    }

    bool _lastIsVideo;
    public void ShowPopupAd()
    {
        // Interstitials go only through PolyAds; with Google ads on or PolyAds off, nothing is
        // shown.
        if (!GameMgr.Instance.IsUseGoogleAds && GameMgr.Instance.IsUsePolyAds)
            PolyAdsHelper.ShowInterstitial();
    }

    public void ShowPopupAdOrVideo(bool isRewardVideo = true, Action finishHandle = null, Action notFinishHandle = null)
    {
       
    }

    public void InitAd()
    {
    }

    /// <summary>
    /// Callback stored by Login and run again whenever a LoginSuccess reply arrives.
    /// </summary>
    private Action AfterLoginSuccess;
    public void OnResponseClient(string msg)
    {
        // msg must be an integer string: non-numeric text throws FormatException, null converts to
        // 0 (InitSuccess), and numbers outside the enum are cast without error and fall to
        // default.
        EnumCallMsg enumMsg = (EnumCallMsg)Convert.ToInt32(msg);
        switch (enumMsg)
        {
            // Success marks the login finished and successful before running the stored callback.
            case EnumCallMsg.LoginSuccess:

                GameMgr.IsLoginSuccess = true;
                GameMgr.IsLogining = false;
                if (AfterLoginSuccess != null ) AfterLoginSuccess();
                break;
            // Failure resets both login flags and shows a failure tip; the stored callback is
            // kept.
            case EnumCallMsg.LoginFail:
                GameMgr.IsLoginSuccess = false;
                GameMgr.IsLogining = false;
                UITip.Instance.ShowTip("登陆失败");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Stores the callback and runs it immediately without calling the SDK object, so a later
    /// LoginSuccess reply would run it a second time.
    /// </summary>
    public  void Login(Action afterLoginSuccess)
    {
        AfterLoginSuccess = afterLoginSuccess;
        AfterLoginSuccess?.Invoke();
    }

    public  void InitializeAd()
    {
    }

    private  void RequestInterstitialAd()
    {
        
    }
    
    private  void ShowInterstitialAd()
    {
        
    }
}
