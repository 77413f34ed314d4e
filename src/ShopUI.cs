/*
 * Runs the shop screen, where coins are paid out for watched rewarded videos and successful
 * shares, each counted against a limit of 10 per day. Awake finds the widgets, loads or resets the
 * daily counters from PlayerPrefs and subscribes to dispatcher events that redraw the coin total
 * and both counters; OnEnable then fires those events so the screen is current whenever it opens.
 * Update drives the ad button: a spinner turns while the SDK reports no video, the button is
 * restored once one is ready, and after ReliveData.loadAdLimitTime seconds it shows "No Video" and
 * is disabled. Reward callbacks add coins, raise and save a counter, play a coin animation and
 * re-broadcast the refresh events.
 */
using GameCore;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopUI : MonoBehaviour
{
    private Image addCoin_imageCoin;
    private Text textLookAdCount;

    private Text textShareCount;

    /// <summary>
    /// Captured from the ad button in InitUIOnAwake so Update can put it back after other paths set
    /// the button's material to null.
    /// </summary>
    private Material buttonVideoMaterial;

    /// <summary>
    /// imageLoading is the spinner whose active state gates all of Update; hiding it stops the ad
    /// polling until a click or OnEnable shows it again.
    /// </summary>
    public Image imageLoading, imageLoadAd;     //看广告获得金币图片   正在加载广告图标

    private Button buttonAddCoin, buttonReturn, buttonShare;

    private Text textCoin;

    /// <summary>
    /// 是否成功分享一次
    /// </summary>
    private int isShare = 0;

    void Awake()
    {
        InitUIOnAwake();
        // Must run after InitUIOnAwake, since the widgets are found there, and before OnEnable
        // reads ReliveData's counters to fill the labels.
        InitDataOnAwake();       //在这里第一次看广告计数和分享计数
        InitListenerOnAwake();
    }

    void InitUIOnAwake()
    {
        buttonReturn = transform.Find("Head/ButtonReturn").GetComponent<Button>();
        buttonAddCoin = transform.Find("Content/ButtonAddCoin").GetComponent<Button>();
        textCoin = transform.Find("Head/ImageCoin/TextCoin").GetComponent<Text>();
        buttonShare = transform.Find("Content/ButtonShare").GetComponent<Button>();
        textLookAdCount = buttonAddCoin.transform.Find("TextLookAdCount").GetComponent<Text>();
        textShareCount = buttonShare.transform.Find("TextShareCount").GetComponent<Text>();

        addCoin_imageCoin = buttonAddCoin.transform.Find("ImageCoin").GetComponent<Image>();

        buttonVideoMaterial = buttonAddCoin.image.material;
    }

    /// <summary>
    /// Awake中的数据初始化
    /// </summary>
    void InitDataOnAwake()
    {

        // The counters are only loaded or reset when the shared DateInfo has no ad date yet; in
        // either branch the current time is stored as the new ad date.
        if (DateInfo.Instance.lookAdDate == null)
        {
            // When the check returns true the counter restarts at 0 and that 0 is saved; otherwise
            // the saved count is carried over.
            if (DateInfo.Instance.CheckLookAdDateTime())
            {
                ReliveData.lookAdCount = 0;
                PlayerPrefs.SetInt("LookAdCount", ReliveData.lookAdCount);
                PlayerPrefs.SetString("LookAdDate", DateTime.Now.ToString());
            }
            else
            {
                ReliveData.lookAdCount = PlayerPrefs.GetInt("LookAdCount");
                PlayerPrefs.SetString("LookAdDate", DateTime.Now.ToString());
            }
        }
        // Same load-or-reset step as above, applied to the share counter and its own PlayerPrefs
        // keys.
        if (DateInfo.Instance.shareGameDate == null)
        {
            if (DateInfo.Instance.CheckShareGameDateTime())
            {
                ReliveData.shareCount = 0;
                PlayerPrefs.SetInt("ShareCount", ReliveData.shareCount);
                PlayerPrefs.SetString("ShareGameDate", DateTime.Now.ToString());
            }
            else
            {
                ReliveData.shareCount = PlayerPrefs.GetInt("ShareCount");
                PlayerPrefs.SetString("ShareGameDate", DateTime.Now.ToString());
            }
        }
    }

    void InitListenerOnAwake()
    {
        buttonReturn.onClick.AddListener(ButtonReturn_OnClick);
        buttonAddCoin.onClick.AddListener(ButtonAddCoin_OnClick);
        buttonShare.onClick.AddListener(ButtonShare_OnClick);
        // These three subscriptions are undone in OnDestroy; they are added in Awake, which Unity
        // runs before OnEnable, so OnEnable's broadcasts reach this object's own handlers.
        EventDispatcher.AddListener<int>(EMessageType.InitShopCoin, InitShopCoin);
        EventDispatcher.AddListener<int>(EMessageType.InitLookAdCount, InitLookAdCount);
        EventDispatcher.AddListener<int>(EMessageType.InitShareCount, InitShareCount);
    }

    void ButtonShare_OnClick()
    {
        Debug.Log("OnFBShareLinkFailed:分享得金币");
    }

    private void OnGetFBMyInfo(string resultStr)
    {
    }

    /// <summary>
    /// Shows the tip overlay, then a dialog in Chinese for lanuageValue 0 or English for 1; the
    /// dialog's confirm callback hides the overlay again.
    /// </summary>
    private void OnGetFBMyInfoError(string resultStr)
    {
        MiniGamesHall.UIHall.tipUI.gameObject.SetActive(true);
        if (ReliveData.lanuageValue == 0)
        {

            EventDispatcher.TriggerEvent(EMessageType.ShowDialog, "提示", "获取用户信息失败", new DelPositive(() =>
            {
                MiniGamesHall.UIHall.tipUI.gameObject.SetActive(false);
            }));
        }
        else if (ReliveData.lanuageValue == 1)
        {
            EventDispatcher.TriggerEvent(EMessageType.ShowDialog, "Tip", "Get account info failed.", new DelPositive(() =>
            {
                MiniGamesHall.UIHall.tipUI.gameObject.SetActive(false);
            }));
        }
    }

    /// <summary>
    /// 登录失败
    /// </summary>
    private void OnLoginFBFailed(bool isCancel, string errorInfo)
    {
        MiniGamesHall.UIHall.tipUI.gameObject.SetActive(true);
        if (ReliveData.lanuageValue == 0)
        {
            EventDispatcher.TriggerEvent(EMessageType.ShowDialog, "提示", "登陆失败", new DelPositive(() =>
            {
                MiniGamesHall.UIHall.tipUI.gameObject.SetActive(false);
            }));
        }
        else
        {
            EventDispatcher.TriggerEvent(EMessageType.ShowDialog, "Tip", "Failed to login", new DelPositive(() =>
            {
                MiniGamesHall.UIHall.tipUI.gameObject.SetActive(false);
            }));
        }
    }

    /// <summary>
    /// A successful share pays 10 coins and adds one to the saved share count; the share label is
    /// refreshed at once, while the coin totals refresh only when the coin animation finishes.
    /// </summary>
    private void OnFBShareLinkSuccess(string postId)
    {
        CoinSystem.instance.AddCoin(10, null);
        ReliveData.shareCount++;
        PlayerPrefs.SetInt("ShareCount", ReliveData.shareCount);

        MiniGamesHall.UIHall.instance.coinEffect.gameObject.SetActive(true);
        CoinsEffect.instance.Play(buttonShare.transform, MiniGamesHall.UIHall.instance.imageCoin, () =>
         {
             EventDispatcher.TriggerEvent(EMessageType.InitShopCoin, CoinEntity.Instance.coin);
             EventDispatcher.TriggerEvent(EMessageType.InitCoin);
         });
        EventDispatcher.TriggerEvent(EMessageType.InitShareCount, ReliveData.shareCount);
    }

    /// <summary>
    /// 分享失败
    /// </summary>
    private void OnFBShareLinkFailed(bool isCancel, string errorInfo)
    {
        MiniGamesHall.UIHall.tipUI.gameObject.SetActive(true);
        if (ReliveData.lanuageValue == 0)
        {
            EventDispatcher.TriggerEvent(EMessageType.ShowDialog, "提示", "分享失败", new DelPositive(() =>
            {
                MiniGamesHall.UIHall.tipUI.gameObject.SetActive(false);
            }));
        }
        else if (ReliveData.lanuageValue == 1)
        {
            EventDispatcher.TriggerEvent(EMessageType.ShowDialog, "Tip", "Failed to share", new DelPositive(() =>
            {
                MiniGamesHall.UIHall.tipUI.gameObject.SetActive(false);
            }));
        }
    }

    /// <summary>
    /// 更新商城金币显示
    /// </summary>
    /// <param name="coin"></param>
    private void InitShopCoin(int coin)
    {
        // Adding string.Empty turns the int into its decimal text, so 120 shows as "120".
        textCoin.text = coin + string.Empty;
    }
    /// <summary>
    /// 初始化广告计数
    /// </summary>
    /// <param name="count"></param>
    private void InitLookAdCount(int count)
    {
        // lanuageValue 0 writes the Chinese label and 1 the English one; any other value leaves
        // the label text as it was.
        if (ReliveData.lanuageValue == 0)
        {
            textLookAdCount.text = string.Format("今日已获得{0}/10次", count);
        }
        else if (ReliveData.lanuageValue == 1)
        {
            textLookAdCount.text = string.Format("Get {0}/10 times today", count);
        }
        // At 10 or more the button stops taking clicks, its spinner is hidden (which also halts
        // Update) and the video material is removed; below 10 it is made clickable again.
        if (count >= 10)
        {
            buttonAddCoin.interactable = false;
            imageLoading.gameObject.SetActive(false);
            buttonAddCoin.image.material = null;
        }
        else
        {
            buttonAddCoin.interactable = true;
        }
    }

    private void InitShareCount(int count)
    {
        if (ReliveData.lanuageValue == 0)
        {
            textShareCount.text = string.Format("今日已获得{0}/10次", count);
        }
        else if (ReliveData.lanuageValue == 1)
        {
            textShareCount.text = string.Format("Get {0}/10 times today", count);
        }
        // This button switches off at 10 shares.
        if (count >= 10)
        {
            buttonShare.interactable = false;
        }
        else
        {
            buttonShare.interactable = true;
        }
    }

    private void ButtonReturn_OnClick()
    {
        gameObject.SetActive(false);
        // Leaving the shop hides this screen and asks the SDK for a banner and an interstitial ad.
        SDKManager.Instance.ShowBanner("0");
        SDKManager.Instance.ShowInters();
        Debug.Log("ButtonReturn_OnClick");
    }

    /// <summary>
    /// 点击看广告获得积分
    /// </summary>
    private void ButtonAddCoin_OnClick()
    {
        // Assigning with = replaces any earlier handler, so only the latest click's callback
        // receives the result; a reward is paid only when the result code is "1".
        U8SDKInterface.Instance.OnRewardVideo = (string code) =>
         {
             if (code == "1")
             {
                 Debug.Log("视频播放成功");

                 // A watched video pays 20 coins, twice the share reward, and the raised count is
                 // saved at once so a restart keeps it.
                 CoinSystem.instance.AddCoin(20, null);
                 ReliveData.lookAdCount++;
                 PlayerPrefs.SetInt("LookAdCount", ReliveData.lookAdCount);

                 MiniGamesHall.UIHall.instance.coinEffect.gameObject.SetActive(true);
                 //特效动画
                 CoinsEffect.instance.Play(buttonAddCoin.transform, MiniGamesHall.UIHall.instance.imageCoin, () =>
                 {
                     EventDispatcher.TriggerEvent(EMessageType.InitShopCoin, CoinEntity.Instance.coin);
                     EventDispatcher.TriggerEvent(EMessageType.InitCoin);
                 });
                 EventDispatcher.TriggerEvent(EMessageType.InitLookAdCount, ReliveData.lookAdCount);

                 if (ReliveData.lanuageValue == 0)
                 {
                     buttonAddCoin.GetComponentInChildren<Text>().text = "看广告得20";
                 }
                 else
                 {
                     buttonAddCoin.GetComponentInChildren<Text>().text = "Get free 20";
                 }

                 // Resetting time and showing the spinner again, unless the limit of 10 is
                 // reached, makes Update poll for the next video from a fresh timeout.
                 time = 0;
                 buttonAddCoin.image.material = null;
                 imageLoading.transform.localEulerAngles = new Vector3(0, 0, 0);
                 if (ReliveData.lookAdCount >= 10)
                 {
                     imageLoading.gameObject.SetActive(false);
                 }
                 else
                 {
                     imageLoadAd.gameObject.SetActive(true);
                     imageLoading.gameObject.SetActive(true);
                 }
             }
         };
        // The steps after ShowReward run straight away and reset the button into its loading state
        // while the video is requested.
        SDKManager.Instance.ShowReward();
        time = 0;
        buttonAddCoin.image.material = null;
        imageLoading.transform.localEulerAngles = new Vector3(0, 0, 0);
        if (ReliveData.lookAdCount >= 10)
        {
            imageLoading.gameObject.SetActive(false);
        }
        else
        {
            imageLoadAd.gameObject.SetActive(true);
            imageLoading.gameObject.SetActive(true);
        }
    }

    void OnLoadAdFinished()
    {
        // Follows the same reward path as the video callback in ButtonAddCoin_OnClick, but is
        // started through LoadAdsFinished's InitAd callback.
        LoadAdsFinished.instance.InitAd(() =>
        {
            CoinSystem.instance.AddCoin(20, null);
            ReliveData.lookAdCount++;
            PlayerPrefs.SetInt("LookAdCount", ReliveData.lookAdCount);

            MiniGamesHall.UIHall.instance.coinEffect.gameObject.SetActive(true);
            //特效动画
            CoinsEffect.instance.Play(buttonAddCoin.transform, MiniGamesHall.UIHall.instance.imageCoin, () =>
            {
                EventDispatcher.TriggerEvent(EMessageType.InitShopCoin, CoinEntity.Instance.coin);
                EventDispatcher.TriggerEvent(EMessageType.InitCoin);
            });
            EventDispatcher.TriggerEvent(EMessageType.InitLookAdCount, ReliveData.lookAdCount);

            if (ReliveData.lanuageValue == 0)
            {
                buttonAddCoin.GetComponentInChildren<Text>().text = "看广告得20";
            }
            else
            {
                buttonAddCoin.GetComponentInChildren<Text>().text = "Get free 20";
            }

            time = 0;
            buttonAddCoin.image.material = null;
            imageLoading.transform.localEulerAngles = new Vector3(0, 0, 0);
            if (ReliveData.lookAdCount >= 10)
            {
                imageLoading.gameObject.SetActive(false);
            }
            else
            {
                imageLoadAd.gameObject.SetActive(true);
                imageLoading.gameObject.SetActive(true);
            }
        });
    }

    void OnEnable()
    {
        // Broadcasting instead of writing the labels directly sends the values through the same
        // handlers that the reward callbacks use.
        EventDispatcher.TriggerEvent(EMessageType.InitShopCoin, CoinEntity.Instance.coin);
        EventDispatcher.TriggerEvent(EMessageType.InitCoin);
        EventDispatcher.TriggerEvent(EMessageType.InitLookAdCount, ReliveData.lookAdCount);
        EventDispatcher.TriggerEvent(EMessageType.InitShareCount, ReliveData.shareCount);

        // The coin icon and button label are restored here because the Update timeout hides the
        // icon and replaces the label with "No Video".
        addCoin_imageCoin.gameObject.SetActive(true);
        if (ReliveData.lanuageValue == 0)
        {
            buttonAddCoin.GetComponentInChildren<Text>().text = "看广告得20";
        }
        else
        {
            buttonAddCoin.GetComponentInChildren<Text>().text = "Get free 20";
        }
        buttonAddCoin.image.material = null;
        imageLoadAd.gameObject.SetActive(true);
        time = 0;
        // Disabling the Button component here, along with the interactable flag set by
        // InitLookAdCount, keeps the button from reacting once 10 videos have been watched.
        if (ReliveData.lookAdCount >= 10)
        {
            imageLoading.gameObject.SetActive(false);
            buttonAddCoin.enabled = false;
        }
        else
        {
            imageLoading.gameObject.SetActive(true);
            buttonAddCoin.enabled = true;
        }
    }

    void OnDisable()
    {
        EventDispatcher.TriggerEvent(EMessageType.InitLookAdCount, ReliveData.lookAdCount);
        EventDispatcher.TriggerEvent(EMessageType.InitShareCount, ReliveData.shareCount);
    }

    /// <summary>
    /// Seconds spent waiting for a video since the last reset; Update compares it with
    /// ReliveData.loadAdLimitTime and sets it back to 0 on every outcome.
    /// </summary>
    float time = 0;
    private void Update()
    {
        if (!imageLoading.gameObject.activeInHierarchy)
        {
            return;
        }
        time += Time.deltaTime;
        if (time < ReliveData.loadAdLimitTime)
        {
            Debug.Log("判断是否有广告可以播放");
            // Until an advert is ready the spinner turns, as on the revive buttons.
            if (!SDKManager.Instance.IsVideoFlag())
            {
                // The spin is -180 degrees per second about z; at a 0.02 s frame that is -3.6
                // degrees for the frame.
                imageLoading.transform.Rotate(new Vector3(0, 0, -Time.deltaTime) * 180);
                return;
            }
            // The video material is put back while fewer than 10 ads have been watched today.
            if (ReliveData.lookAdCount < 10)
            {
                buttonAddCoin.image.material = buttonVideoMaterial;
            }
            imageLoading.transform.localEulerAngles = new Vector3(0, 0, 0);
            time = 0;
            // With a video ready the spinner and loading icon are hidden, so later frames leave
            // Update at its first check until the spinner is shown again.
            imageLoading.gameObject.SetActive(false);
            imageLoadAd.gameObject.SetActive(false);
            buttonAddCoin.enabled = true;
        }
        else
        {
            // The wait has run out without a video: the label becomes "No Video", the button is
            // disabled and the spinner is hidden, so polling stops until the screen is reopened or
            // the button's loading state is restored.
            if (ReliveData.lanuageValue == 0)
            {
                buttonAddCoin.GetComponentInChildren<Text>().text = "无可用视频";
            }
            else
            {
                buttonAddCoin.GetComponentInChildren<Text>().text = "No Video";
            }

            imageLoading.transform.localEulerAngles = new Vector3(0, 0, 0);
            time = 0;
            buttonAddCoin.enabled = false;
            addCoin_imageCoin.gameObject.SetActive(false);
            imageLoading.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        // Removes exactly the three handlers added in InitListenerOnAwake, so the dispatcher no
        // longer holds them after this object is destroyed.
        EventDispatcher.RemoveListener<int>(EMessageType.InitShopCoin, InitShopCoin);
        EventDispatcher.RemoveListener<int>(EMessageType.InitLookAdCount, InitLookAdCount);
        EventDispatcher.RemoveListener<int>(EMessageType.InitShareCount, InitShareCount);
    }
}
