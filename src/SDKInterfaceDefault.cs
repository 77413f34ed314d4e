/*
 * Used in place of the native SDK. Every command only writes a Debug.Log line, and every flag
 * query returns true, so callers such as SDKManager proceed as if ads are loaded and exit is
 * supported. None of these methods raise the U8SDKInterface callbacks, so login, payment and
 * reward results never arrive through this class. The shown U8SDKInterface.Instance getter builds
 * the Android class, so this class is used only when something else creates it.
 */
using UnityEngine;
using LitJson;

public class SDKInterfaceDefault : U8SDKInterface
{
    public override void checkBigNative()
    {
        Debug.Log("checkBigNative");
    }

    public override void Exit()
    {
        Debug.Log("退出");
    }

    public override bool getBigNativeFlag()
    {
        return true;
    }

    public override bool getIntersFlag()
    {
        return true;
    }

    public override bool getVideoFlag()
    {
        return true;
    }

    public override void Gift(string msg)
    {
        Debug.Log("兑换礼品：" + msg);
    }

    public override void HideBanner()
    {
        Debug.Log("HideBanner");
    }

    public override void hideBigNative()
    {
        Debug.Log("hideBigNative");
    }

    public override bool isSupportExit()
    {
        return true;
    }

    public override void Login()
    {
        Debug.Log("登录");
    }

    public override void Openforum()
    {
        Debug.Log("打开论坛");
    }

    public override void OpenMoreGame()
    {
        Debug.Log("打开更多游戏");
    }

    public override void Pay(int Price, string ProductId, string ProductName, string ProductDesc)
    {
        // Logs all four purchase fields on one line; no payment result is reported back.
        Debug.Log("支付==价格" + Price + "  产品Id:" + ProductId + "  产品名称:" + ProductName + "  产品描述：" + ProductDesc);
    }

    public override void queryGameData(string Url)
    {
        Debug.Log("查询游戏数据：" + Url);
    }

    public override void SetPropDeliveredComplete(string orderId)
    {
        Debug.Log("分发道具完成：" + orderId);
    }

    public override void ShowBanner(string msg)
    {
        Debug.Log("显示Banner:" + msg);
    }

    public override void showBigNative()
    {
        Debug.Log("showBigNative");
    }

    public override void ShowInters()
    {
        Debug.Log("显示插屏视频");
    }

    public override void ShowReward()
    {
        Debug.Log("显示激励视频");
    }

    public override void ShowSplash()
    {
        Debug.Log("显示闪屏");
    }
}
