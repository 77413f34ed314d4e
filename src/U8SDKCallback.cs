/*
 * Receives messages from the Android side as JSON, decodes their type code and payload, and
 * forwards each result to the matching delegate on U8SDKInterface.Instance when one is registered.
 * A single instance lives on an object named MarReceive, which InitCallback creates and keeps
 * across scene loads, or finds. SDKManager also calls InitCallback to read the IsLogin flag. The
 * pay and redeem types carry a second JSON object inside msg, which is parsed again.
 */
using LitJson;
using UnityEngine;
using U8SDK;

public class U8SDKCallback : MonoBehaviour
{
    private static U8SDKCallback _instance;
    private static object _lock = new object();

    /// <summary>
    /// SDKManager.Login and Pay read this flag to choose between starting login and going ahead; it
    /// is set true only by OnLoginSuccess.
    /// </summary>
    public bool IsLogin;

    //初始化创建回调对象
    public static U8SDKCallback InitCallback()
    {
        // The lock makes concurrent first calls settle on one instance; later calls just return
        // the cached component.
        lock (_lock)
        {
            if (_instance == null)
            {
                if (GameObject.Find("MarReceive") == null)
                {
                    GameObject marObj = new GameObject("MarReceive");
                    _instance = marObj.AddComponent<U8SDKCallback>();
                    DontDestroyOnLoad(_instance);
                }
                else
                {
                    // An existing MarReceive object is reused as it is. If it has no
                    // U8SDKCallback, GetComponent yields null and the next call searches again.
                    _instance = GameObject.Find("MarReceive").GetComponent<U8SDKCallback>();
                }
            }
            return _instance;
        }
    }

    //Unity收到来自Android消息的执行方法 data 中有两个数据 type msg
    public void recieveMessageFromAndroid(string data)
    {
        // Expects an object with type and msg keys; for example, {"type":2,"msg":""} parses to
        // type 2 and goes to the login-success branch. A type that is not an integer makes
        // int.Parse throw, and nothing is dispatched.
        JsonData json = JsonMapper.ToObject(new JsonReader(data));
        int type = int.Parse(json["type"].ToString());
        string msg = json["msg"].ToString();
        Dowork(type, msg);
    }

    public void Dowork(int Type, string msg)
    {
        string orderId;
        int payResult;
        string productId;
        int propNumber;
        string propType;

        switch (Type)
        {
            case FromAndroid.InitSDKSuccessful:
                Debug.Log("Unity InitSDKSuccessful ================================= MSRSDK =============================== 调用成功");
                OnInitSDKSuccessful();
                break;
            case FromAndroid.InitSDKFail:
                //初始化SDK
                Debug.Log("Unity InitSDKFail ================================= MSRSDK =============================== 调用失败");
                OnInitSDKFail();
                break;
            case FromAndroid.LoginSuccess:
                //登录成功
                Debug.Log("Unity LoginSuccess=================================MSRSDK===============================调用成功");
                OnLoginSuccess();
                break;
            case FromAndroid.LoginFail:
                Debug.Log("Unity LoginFail====================================MSRSDK===============================调用失败");
                OnLoginFail();
                break;
            case FromAndroid.LogOut:
                //登出游戏成功同时返回一个登录成功的回调
                OnLoginOut();
                break;
            case FromAndroid.onSwitchAccount:
                OnSwitchAccount();
                break;
            case 5:
                JsonData json = JsonMapper.ToObject(new JsonReader(msg));
                // Here msg is itself JSON with payResult, productId and orderId. For example,
                // {"payResult":1,"productId":"p1","orderId":"o9"} yields OnPayResult(1, "p1",
                // "o9").
                payResult = int.Parse(json["payResult"].ToString());
                productId = json["productId"].ToString();
                orderId = json["orderId"].ToString();
                OnPayResult(payResult,productId,orderId);
                break;
            case FromAndroid.onRedeemResult:
                //游戏数据兑换道具
                JsonData redeemJson = JsonMapper.ToObject(new JsonReader(msg));
                // The explicit cast needs propNumber to be a JSON integer, whereas payResult is
                // read through int.Parse of its text.
                propNumber = (int)redeemJson["propNumber"];
                propType = redeemJson["propType"].ToString();
                string desMsg = redeemJson["msg"].ToString();
                OnRedeemResult(propNumber, propType, desMsg);
                break;
            case FromAndroid.onResourceResult:
                //查询游戏服数据
                OnResourceResult(msg);
                break;
            case FromAndroid.onResult:
                //视频观看完成
                OnRewardVideo(msg);
                break;
            // Exit and any unlisted type are ignored.
            case FromAndroid.Exit:
                break;
        }
    }

    public void OnInitSDKSuccessful()
    {
        // Each forwarder checks its delegate for null first, so callbacks that nobody registered
        // are skipped without notice.
        if (U8SDKInterface.Instance.OnInitSDKSuccessful != null)
        {
            //触发初始化成功回调事件
            U8SDKInterface.Instance.OnInitSDKSuccessful();
        }
    }

    public void OnInitSDKFail()
    {
        if (U8SDKInterface.Instance.OnInitSDKFail != null)
        {
            //触发初始化失败回调事件
            U8SDKInterface.Instance.OnInitSDKFail();
        }
    }

    public void OnRewardVideo(string code)
    {
        if (U8SDKInterface.Instance.OnRewardVideo != null)
        {
            U8SDKInterface.Instance.OnRewardVideo(code);
        }
    }

    public void OnRedeemResult(int propNumber, string propType, string msg)
    {
        if (U8SDKInterface.Instance.OnRedeemResult != null)
        {
            U8SDKInterface.Instance.OnRedeemResult(propNumber, propType, msg);
        }

    }

    public void OnLoginSuccess()
    {

        // Nothing in this class clears IsLogin on logout or account switch.
        IsLogin = true;
        if (U8SDKInterface.Instance.OnLoginSuccess != null)
        {
            U8SDKInterface.Instance.OnLoginSuccess();
        }
    }

    public void OnLoginFail()
    {
        if (U8SDKInterface.Instance.OnLoginFail != null)
        {
            U8SDKInterface.Instance.OnLoginFail();
        }
    }

    public void OnLoginOut()
    {
        if (U8SDKInterface.Instance.OnLoginOut != null)
        {
            U8SDKInterface.Instance.OnLoginOut();
        }
    }

    public void OnResourceResult(string msg)
    {
        if (U8SDKInterface.Instance.OnResourceResult != null)
        {
            U8SDKInterface.Instance.OnResourceResult(msg);
        }
    }

    public void OnSwitchAccount()
    {
        if (U8SDKInterface.Instance.OnSwitchAccount != null)
        {
            U8SDKInterface.Instance.OnSwitchAccount();
        }
    }

    public void OnPayResult(int code, string productId,string orderId)
    {
        if (U8SDKInterface.Instance.OnPayResult != null)
        {
            U8SDKInterface.Instance.OnPayResult(code,productId, orderId);
        }
    }
}
