/// <summary>
/// Abstract channel API. The delegates below are public fields, so assigning with = replaces
/// earlier handlers while += adds one. A null delegate means U8SDKCallback drops that event.
/// </summary>
public abstract class U8SDKInterface
{//通过子类化来完成多平台的切换发布
    private static U8SDKInterface _instance;

    /// <summary>
    /// Created on first access and always an SDKInterfaceAndroid. To publish for another platform,
    /// construct a different subclass here.
    /// </summary>
    public static U8SDKInterface Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SDKInterfaceAndroid();
            }
            return _instance;
        }
    }

    //渠道SDK未初始化成功回调事件
    public InitSDKFail OnInitSDKFail;
    //初始化成功回调事件
    public InitSDKSuccessful OnInitSDKSuccessful;

    //渠道SDK登陆失败回调事件
    public LoginFail OnLoginFail;
    //渠道SDK退出登录回调事件
    public LoginOut OnLoginOut;
    //渠道SDK登陆成功回调事件
    public LoginSuccess OnLoginSuccess;
    //支付完成回调事件
    public PayResult OnPayResult;
    //渠道SDK兑换结果回调事件
    public RedeemResult OnRedeemResult;
    //游戏服务器得到的资源
    public ResourceResult OnResourceResult;
    //激励视频观看回调
    public RewardVideo OnRewardVideo;
    //渠道SDK切换账号回调事件
    public SwitchAccount OnSwitchAccount;

    //渠道平台登录
    public abstract void Login();
    //平台支付
    public abstract void Pay(int Price, string ProductId, string ProductName, string ProductDesc);
    //分发完成道具后向渠道平台发送完成回调
    public abstract void SetPropDeliveredComplete(string orderId);
    //礼品兑换
    public abstract void Gift(string msg);
    //广告
    //显示Banner广告
    public abstract void ShowBanner(string msg);
    //隐藏Banner广告
    public abstract void HideBanner();
    //显示闪屏
    public abstract void ShowSplash();
    //显示插屏视频
    public abstract void ShowInters();
    //显示激励视频
    public abstract void ShowReward();
    //退出游戏
    public abstract void Exit();
    //请求游戏数据
    public abstract void queryGameData(string Url);
    //打开客服论坛
    public abstract void Openforum();
    //是否拉去大图数据成功
    public abstract bool getBigNativeFlag();
    //是否拉去插屏视频数据成功
    public abstract bool getIntersFlag();
    //是否拉去视频数据成功
    public abstract bool getVideoFlag();
    //展业大图
    public abstract void showBigNative();
    //隐藏大图
    public abstract void hideBigNative();
    //更新大图
    public abstract void checkBigNative();
    //打开更多游戏
    public abstract void OpenMoreGame();
    //是否支持退出对话框
    public abstract bool isSupportExit();

    //渠道SDK子类响应该回调，为外部调用者提供回调注册的方法
    //渠道SDK未初始化成功回调方法
    public delegate void InitSDKFail();

    //初始化成功回调
    public delegate void InitSDKSuccessful();

    //渠道SDK登陆失败回调方法
    public delegate void LoginFail();

    //渠道SDK退出登录回调方法
    public delegate void LoginOut();

    //渠道SDK登陆成功回调方法
    public delegate void LoginSuccess();

    //渠道SDK支付结果回调方法
    //code 1 成功 0失败
    public delegate void PayResult(int code, string productId, string orderId);
    /// <summary>
    /// 渠道SDK兑换结果回调方法
    /// </summary>
    /// <param name="propNumber">道具个数</param>
    /// <param name="propType">道具类型</param>
    /// <param name="msg">游戏兑换码</param>
    public delegate void RedeemResult(int propNumber, string propType, string msg);
    /// <summary>
    /// 资源结果回调方法
    /// </summary>
    /// <param name="msg">游戏服务器返回数据</param>
    public delegate void ResourceResult(string msg);
    /// <summary>
    /// 激励视频回调方法
    /// </summary>
    /// <param name="code">视频积分</param>
    public delegate void RewardVideo(string code);
    /// <summary>
    /// Raised for code 10. U8SDKCallback does not change IsLogin when this fires.
    /// </summary>
    public delegate void SwitchAccount();
}
