/*
 * Drives the settings panel's login button, showing either the logged-in player name or a prompt
 * to log in for coins, in Chinese when ReliveData.lanuageValue is 0 and English when it is 1.
 * Login state persists in PlayerPrefs under "IsLogin" and "PlayerName"; OnEnable restores it and
 * can grant a 20-coin daily bonus. Clicking the button while logged in asks for confirmation, then
 * clears the state and both keys. Awake resolves child objects by path before reading data and
 * registering listeners, and OnDestroy removes the UpdateSettingUI listener.
 */
using GameCore;
using MiniGamesHall;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设置面板脚本
/// </summary>
public class SettingUI : MonoBehaviour
{
    Button buttonReturn;   //返回按钮
    Button buttonLogin;    //登陆按钮
    Transform textCoin;   //登陆金币文本
    Transform imageCoin;   //登陆金币图标
    Text textContent;    //按钮上面的显示的文本

    /// <summary>
    /// Order matters: the data and listener steps use the buttons and transforms found by
    /// InitUIOnAwake.
    /// </summary>
    private void Awake()
    {
        InitUIOnAwake();

        InitDataOnAwake();

        InitListenerOnAwake();
    }

    void InitUIOnAwake()
    {
        // Paths are fixed; if a child is renamed, Find returns null and the GetComponent call
        // throws NullReferenceException.
        textContent = transform.Find("Content/ButtonLogin/TextContent").GetComponent<Text>();

        buttonReturn = transform.Find("Head/ButtonReturn").GetComponent<Button>();

        buttonLogin = transform.Find("Content/ButtonLogin").GetComponent<Button>();
        // The coin text and icon are looked up under the login button, not under the panel root.
        textCoin = buttonLogin.transform.Find("Content/TextCoin");
        imageCoin = buttonLogin.transform.Find("Content/ImageCoin");
    }

    void InitDataOnAwake()
    {
        // When the date check passes, the daily flag resets to 0 and is saved with the current
        // time under "LoginGameDate"; otherwise the saved flag is read, which is 0 if the key was
        // never written.
        if (DateInfo.Instance.CheckLoginGameDateTime())
        {
            ReliveData.isLoginDaily = 0;
            PlayerPrefs.SetInt("Login", ReliveData.isLoginDaily);
            PlayerPrefs.SetString("LoginGameDate", System.DateTime.Now.ToString());
        }
        else
        {
            ReliveData.isLoginDaily = PlayerPrefs.GetInt("Login");
        }


        // Hides the coin reward and shows the player name when a login is already recorded.
        if (ReliveData.isLogin)
        {
            // GetComponentInChildren returns the first Text in the button's hierarchy, which is
            // not necessarily the child named "Text" that other lines set by path.
            buttonLogin.GetComponentInChildren<Text>().text = ReliveData.playerName;
            textCoin.gameObject.SetActive(false);
            imageCoin.gameObject.SetActive(false);
        }

    }

    void InitListenerOnAwake()
    {
        buttonReturn.onClick.AddListener(ButtonReturn_OnClick);

        buttonLogin.onClick.AddListener(ButtonLogin_OnClick);

        EventDispatcher.AddListener(EMessageType.UpdateSettingUI, UpdateSettingUI);
    }

    /// <summary>
    /// Does nothing while logged out; only the logout confirmation is handled here.
    /// </summary>
    void ButtonLogin_OnClick()
    {
        //如果已登陆，弹出退出登陆的tip
        if (ReliveData.isLogin)
        {
            UIHall.tipUI.gameObject.SetActive(true);

            // Language 0 shows the Chinese prompt and 1 the English one; any other value shows no
            // prompt.
            if (ReliveData.lanuageValue == 0)
            {
                // Confirming clears the login, restores the coin prompt, hides the tip overlay and
                // deletes both saved keys so OnEnable will not restore the session; the negative
                // handler is null.
                EventDispatcher.TriggerEvent<string, string, DelPositive, DelNegative>(EMessageType.ShowTip,
                   "提示",
                   "是否退出登陆",
                   () =>
                   {
                       ReliveData.isLogin = false;
                       buttonLogin.GetComponentInChildren<Text>().text = "登陆FB获得";
                       buttonLogin.transform.Find("Text").GetComponent<Text>().text = "登陆";
                       textCoin.gameObject.SetActive(true);
                       imageCoin.gameObject.SetActive(true);
                       UIHall.tipUI.gameObject.SetActive(false);
                       PlayerPrefs.DeleteKey("PlayerName");
                       PlayerPrefs.DeleteKey("IsLogin");
                   },
                   null);
            }
            else if (ReliveData.lanuageValue == 1)
            {
                EventDispatcher.TriggerEvent<string, string, DelPositive, DelNegative>(EMessageType.ShowTip,
                   "Tip",
                   "Do you want to log out?",
                   () =>
                   {
                       ReliveData.isLogin = false;
                       buttonLogin.GetComponentInChildren<Text>().text = "Login to get";
                       buttonLogin.transform.Find("Text").GetComponent<Text>().text = "Login";
                       textCoin.gameObject.SetActive(true);
                       imageCoin.gameObject.SetActive(true);
                       UIHall.tipUI.gameObject.SetActive(false);
                       PlayerPrefs.DeleteKey("PlayerName");
                       PlayerPrefs.DeleteKey("IsLogin");
                   },
                   null);
            }
        }
    }

    /// <summary>
    /// Saves whatever name ReliveData.playerName holds at this moment along with IsLogin=1;
    /// resultStr is not read.
    /// </summary>
    void OnGetFBMyInfo(string resultStr)
    {
        PlayerPrefs.SetString("PlayerName", ReliveData.playerName);
        PlayerPrefs.SetInt("IsLogin", 1);
        if (ReliveData.lanuageValue == 0)
        {
            buttonLogin.transform.Find("Text").GetComponent<Text>().text = "已登陆";
            textContent.text = "用户名：" + ReliveData.playerName;
        }
        else if (ReliveData.lanuageValue == 1)
        {
            buttonLogin.transform.Find("Text").GetComponent<Text>().text = "Logined";
            textContent.text = "Name：" + ReliveData.playerName;
        }
    }


    /// <summary>
    /// Shows the error dialog over the tip overlay and hides the overlay when the dialog is
    /// dismissed.
    /// </summary>
    void OnGetFBMyInfoError(string resultStr)
    {
        UIHall.tipUI.gameObject.SetActive(true);
        if (ReliveData.lanuageValue == 0)
        {
            EventDispatcher.TriggerEvent<string, string, DelPositive>(EMessageType.ShowDialog,
              "提示",
              "获取用户信息失败",
              () =>
              {
                  UIHall.tipUI.gameObject.SetActive(false);
              });
        }
        else if (ReliveData.lanuageValue == 1)
        {
            EventDispatcher.TriggerEvent<string, string, DelPositive>(EMessageType.ShowDialog,
              "Tip",
              "Get account info failed.",
              () =>
              {
                  UIHall.tipUI.gameObject.SetActive(false);
              });
        }
    }

    /// <summary>
    /// Neither isCancel nor errorInfo is read, and every language value other than 0 takes the
    /// English branch here, unlike the other handlers.
    /// </summary>
    void OnLoginFBFailed(bool isCancel, string errorInfo)
    {
        UIHall.tipUI.gameObject.SetActive(true);
        if (ReliveData.lanuageValue == 0)
        {
            EventDispatcher.TriggerEvent<string, string, DelPositive>(EMessageType.ShowDialog,
             "提示",
             "登陆失败",
             () =>
             {
                 UIHall.tipUI.gameObject.SetActive(false);
             });
        }
        else
        {
            EventDispatcher.TriggerEvent<string, string, DelPositive>(EMessageType.ShowDialog,
             "Tip",
             "Failed to login",
             () =>
             {
                 UIHall.tipUI.gameObject.SetActive(false);
             });
        }
    }

    /// <summary>
    /// Closes the panel, then asks SDKManager to show a banner with argument "0" and an
    /// interstitial.
    /// </summary>
    void ButtonReturn_OnClick()
    {
        gameObject.SetActive(false);
        SDKManager.Instance.ShowBanner("0");
        SDKManager.Instance.ShowInters();
        Debug.Log("ButtonReturn_OnClick");
    }

    /// <summary>
    /// A session is restored only when IsLogin is 1 and PlayerName exists; either missing key
    /// counts as logged out.
    /// </summary>
    void OnEnable()
    {
        int loginValue = PlayerPrefs.HasKey("IsLogin") ? PlayerPrefs.GetInt("IsLogin") : 0;
        string login_id = PlayerPrefs.HasKey("PlayerName") ? PlayerPrefs.GetString("PlayerName") : null;
        if (loginValue == 1 && login_id != null)
        {
            ReliveData.isLogin = true;
            ReliveData.playerName = login_id;
            // When the date check passes, the bonus records loginGameDate, adds 20 coins, hides
            // the coin prompt and saves the daily flag as 1.
            if (DateInfo.Instance.CheckLoginGameDateTime())
            {
                DateInfo.Instance.loginGameDate = System.DateTime.Now.ToString();
                UIHall.tipUI.gameObject.SetActive(true);
                if (ReliveData.lanuageValue == 0)
                {
                    // Coins are only added inside the language branches, so a lanuageValue other
                    // than 0 or 1 skips the bonus.
                    CoinEntity.Instance.coin += 20;
                    textCoin.gameObject.SetActive(false);
                    imageCoin.gameObject.SetActive(false);
                    ReliveData.isLoginDaily = 1;
                    PlayerPrefs.SetInt("Login", ReliveData.isLoginDaily);
                    EventDispatcher.TriggerEvent<string, string, DelPositive>(EMessageType.ShowDialog,
                    "提示",
                    "登陆成功，获得20金币",
                    () =>
                    {
                        UIHall.tipUI.gameObject.SetActive(false);
                    });
                }
                else if (ReliveData.lanuageValue == 1)
                {
                    CoinEntity.Instance.coin += 20;
                    textCoin.gameObject.SetActive(false);
                    imageCoin.gameObject.SetActive(false);
                    ReliveData.isLoginDaily = 1;
                    PlayerPrefs.SetInt("Login", ReliveData.isLoginDaily);
                    EventDispatcher.TriggerEvent<string, string, DelPositive>(EMessageType.ShowDialog,
                     "Tip",
                     "Logged in successfully and get 20 coin.",
                     () =>
                     {
                         UIHall.tipUI.gameObject.SetActive(false);
                     });
                }
            }
        }
        // Refreshes the labels from isLogin exactly as UpdateSettingUI does.
        if (ReliveData.isLogin)
        {
            textCoin.gameObject.SetActive(false);
            imageCoin.gameObject.SetActive(false);
            buttonLogin.GetComponentInChildren<Text>().text = ReliveData.playerName;
            if (ReliveData.lanuageValue == 0)
            {
                buttonLogin.transform.Find("Text").GetComponent<Text>().text = "已登陆";
                textContent.text = "用户名：" + ReliveData.playerName;
            }
            else if (ReliveData.lanuageValue == 1)
            {
                buttonLogin.transform.Find("Text").GetComponent<Text>().text = "Logined";
                textContent.text = "Name：" + ReliveData.playerName;
            }
        }
        else
        {
            textCoin.gameObject.SetActive(true);
            imageCoin.gameObject.SetActive(true);
            if (ReliveData.lanuageValue == 0)
            {
                buttonLogin.transform.Find("Text").GetComponent<Text>().text = "登陆";
                textContent.text = "登陆FB获得";
            }
            else if (ReliveData.lanuageValue == 1)
            {
                buttonLogin.transform.Find("Text").GetComponent<Text>().text = "Login";
                textContent.text = "Login to get";
            }
        }
    }

    /// <summary>
    /// Runs on the UpdateSettingUI event to redraw the labels after the login state changes
    /// elsewhere.
    /// </summary>
    void UpdateSettingUI()
    {
        if (ReliveData.isLogin)
        {
            textCoin.gameObject.SetActive(false);
            imageCoin.gameObject.SetActive(false);
            buttonLogin.GetComponentInChildren<Text>().text = ReliveData.playerName;
            if (ReliveData.lanuageValue == 0)
            {
                buttonLogin.transform.Find("Text").GetComponent<Text>().text = "已登陆";
                textContent.text = "用户名：" + ReliveData.playerName;
            }
            else if (ReliveData.lanuageValue == 1)
            {
                buttonLogin.transform.Find("Text").GetComponent<Text>().text = "Logined";
                textContent.text = "Name：" + ReliveData.playerName;
            }
        }
        else
        {
            textCoin.gameObject.SetActive(true);
            imageCoin.gameObject.SetActive(true);
            if (ReliveData.lanuageValue == 0)
            {
                buttonLogin.transform.Find("Text").GetComponent<Text>().text = "登陆";
                textContent.text = "登陆FB获得";
            }
            else if (ReliveData.lanuageValue == 1)
            {
                buttonLogin.transform.Find("Text").GetComponent<Text>().text = "Login";
                textContent.text = "Login to get";
            }
        }
    }

    /// <summary>
    /// Unregisters so the dispatcher no longer calls into this destroyed panel.
    /// </summary>
    private void OnDestroy()
    {
        EventDispatcher.RemoveListener(EMessageType.UpdateSettingUI, UpdateSettingUI);
    }
}
