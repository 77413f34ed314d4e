/*
 * Gives the game one persistent MonoBehaviour entry point for SDK features, delegating each
 * request to U8SDKInterface.Instance and reading login state from the U8SDKCallback singleton. Its
 * Update maps the Android back and Home keys to Exit and runs a one-second real-time delay before
 * showing an interstitial. Creating the Instance also creates the callback receiver, so reaching
 * the SDK through this class ensures the receiver exists.
 */
using LitJson;
using UnityEngine;

public class SDKManager : MonoBehaviour
{
    public bool IsAdOpen = true;

    private bool IsShow;
    private float timer = 0;
    private static SDKManager _instance;
    public static SDKManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("SDKManager");
                go.AddComponent(typeof(SDKManager));
                _instance = go.GetComponent<SDKManager>();
                // Creates or finds the callback receiver before any SDK call, so its IsLogin flag
                // and message handler are available.
                U8SDKCallback.InitCallback();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }
    private void Awake()
    {
        // Seeds the last timestamp so the first Update measures one frame rather than the whole
        // time since startup.
        lastRealTime = Time.realtimeSinceStartup;
    }
    //退出游戏
    private void Update()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            Exit();
        }
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Home))
        {
            Exit();
        }

        // Uses realtimeSinceStartup, so the delay is unaffected by Time.timeScale.
        offsetRealTime = Time.realtimeSinceStartup - lastRealTime;
        lastRealTime = Time.realtimeSinceStartup;
        if (IsShow)
        {
            timer += offsetRealTime;
            // Example: ShowInters at 10.0 s sets the timer to 0. Frames then add their real deltas
            // until about 11.0 s, when the interstitial is shown only if its flag is true, and the
            // request is cleared either way.
            if (timer >= 1)
            {
                if (U8SDKInterface.Instance.getIntersFlag())
                {
                   U8SDKInterface.Instance. ShowInters();
                }
                timer = 0;
                IsShow = false;
            }
        }
    }

    //登录
    public void Login()
    {
        //回调方法被初始化后且没有登录
        if (!U8SDKCallback.InitCallback().IsLogin)
        {
            U8SDKInterface.Instance.Login();
        }
        else
        {
            Debug.Log("玩家已经登录");
        }
    }

    //Banner广告
    public void ShowBanner(string msg = "0")
    {
        U8SDKInterface.Instance.ShowBanner(msg);
    }

    //显示闪屏
    public void ShowSplash()
    {
        U8SDKInterface.Instance.ShowSplash();
    }

    //插屏广告
    public void ShowInters()
    {
        // Only arms the delayed show; calling again before the second passes restarts the wait.
        this.IsShow = true;
        timer = 0;
    }

    //激励广告
    public void ShowReward()
    {
        if (U8SDKInterface.Instance.getVideoFlag())
        {
            U8SDKInterface.Instance.ShowReward();
        }
    }

    //游戏兑换码兑换礼品
    public void GetGift(string code)
    {
        U8SDKInterface.Instance.Gift(code);
    }

    //渠道平台支付
    public void Pay(int Price, string ProductId, string ProductName, string ProductDesc)
    {
        //当登录后支付
        if (!U8SDKCallback.InitCallback().IsLogin)
        {
            // When not logged in, login is started and the purchase is dropped; nothing here keeps
            // it for after login.
            U8SDKInterface.Instance.Login();
        }
        else
        {
            U8SDKInterface.Instance.Pay(Price, ProductId, ProductName, ProductDesc);
        }
    }
    //渠道平台支付成功后调用通知服务器发放道具
    public void SetPropDeliveredComplete(string orderId)
    {
        U8SDKInterface.Instance.SetPropDeliveredComplete(orderId);
    }

    //请求游戏数据
    public void QueryGameData(string url)
    {
        U8SDKInterface.Instance.queryGameData(url);
    }
    //退出游戏
    public void Exit()
    {
        U8SDKInterface.Instance.Exit();
    }

    //是否拉去视频数据成功
    public bool IsVideoFlag()
    {
        return U8SDKInterface.Instance.getVideoFlag();
    }
    //是否拉去插屏视频数据成功
    public bool IsInterFlag()
    {
        return U8SDKInterface.Instance.getIntersFlag();
    }

    public void GoToHall(E_StartUpType startUpType = E_StartUpType.FirstUI)
    {
        Debug.Log("显示主页类型： " + startUpType);
        SceneMgr.Instance.LoadSceneAsync(E_SceneType.Hall, true);
    }
    /// <summary>
    /// 用于计算一定时间后的偏差
    /// </summary>
	private float offsetRealTime = 0;
    private float lastUpdateTime1;
    private float lastRealTime;


}
