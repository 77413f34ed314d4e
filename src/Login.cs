/*
 * On start, marks login in progress, hooks the SDK's success and fail callbacks, then requests
 * login; either callback clears IsLogining and sets IsLoginSuccess to match.
 */
using UnityEngine;

/// <summary>
/// 启动时向渠道登录
/// </summary>
public class Login : MonoBehaviour
{
    private void Start()
    {
        GameMgr.IsLogining = true;
        U8SDKInterface.Instance.OnLoginSuccess = OnLoginSuccess;
        U8SDKInterface.Instance.OnLoginFail = OnLoginFail;
        SDKManager.Instance.Login();
    }

    private void OnLoginSuccess()
    {
        GameMgr.IsLoginSuccess = true;
        GameMgr.IsLogining = false;
    }

    private void OnLoginFail()
    {
        GameMgr.IsLoginSuccess = false;
        GameMgr.IsLogining = false;
    }
}
