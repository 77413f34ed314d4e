/*
 * Runs the sign-in panel. Awake looks up child controls by path and wires the normal sign, video
 * sign and close buttons. OnEnable and the InitSignUI event then set button labels,
 * interactability and the week's ticked toggles from DateInfo. A successful click goes through
 * SignSystem, which raises InitSignUI back to InitSignedUI. While the loading spinner is visible,
 * Update polls the SDK until a rewarded video is ready or ReliveData.loadAdLimitTime runs out. The
 * listener added in Awake is removed in OnDestroy.
 */
using GameCore;
using MiniGamesHall;
using UnityEngine;
using UnityEngine.UI;
public class SignUI : MonoBehaviour
{
    #region 界面组件
    //Toggle组
    private Toggle[] toggles;
    //签到按钮文字
    private Text textSignBtn;
    //视频签到按钮文字
    private Text textVideoSignBtn;
    //关闭按钮
    private Button buttonClose;
    //签到按钮
    private Button buttonSign;
    //视频签到按钮
    private Button buttonVideoSign;
    /// <summary>
    /// Spinner shown while a video is loading. Update does its polling only while this object is
    /// active in the hierarchy.
    /// </summary>
    public Image imageLoading;
    public Image imageLoadAd;
    #endregion

    //计时时间
    private float time;
    //广告按钮材质
    private Material buttonVideoMaterial;

    void Awake()
    {
        // Controls must be looked up before listeners are added, because the listeners capture
        // these fields.
        InitUIOnAwake();
        InitListenerOnAwake();
    }
    //初始化控件
    private void InitUIOnAwake()
    {
        // The ToggleGroup children are the seven days in order. OnEnable and InitSignedUI index
        // them from 0 to 6, so at least seven are needed.
        toggles = transform.Find("Panel/ToggleGroup").GetComponentsInChildren<Toggle>();
        textSignBtn = transform.Find("Panel/ButtonSign/TextSignBtn").GetComponent<Text>();

        buttonSign = transform.Find("Panel/ButtonSign").GetComponent<Button>();
        buttonVideoSign = transform.Find("Panel/ButtonVideoSign").GetComponent<Button>();
        buttonClose = transform.Find("Panel/ButtonClose").GetComponent<Button>();
        textVideoSignBtn = buttonVideoSign.transform.Find("TextVideoSignBtn").GetComponent<Text>();
        // Saved before any code sets the material to null, so the original look can be restored.
        buttonVideoMaterial = buttonVideoSign.GetComponent<Button>().image.material;
    }
    //加载视频失败
    private void OnLoadAdFailed()
    {
    }
    //加载视频完成
    private void OnLoadAdFinish()
    {
        // When LoadAdsFinished reports a finished ad, this signs in through the video path, which
        // pays double coins. Coins fly from the video button to the hall's coin image.
        LoadAdsFinished.instance.InitAd(() =>
        {
            SignSystem.instance.VideoSigned(buttonVideoSign.transform, UIHall.instance.imageCoin);
        });
    }
    //普通签到
    private void OnNormalSign()
    {
        UIHall.tipUI.gameObject.SetActive(true);
    }

    //初始化事件监听
    private void InitListenerOnAwake()
    {
        // All days start unticked. Later refreshes only turn toggles on, so this is the only reset
        // before the first redraw.
        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i].isOn = false;
        }
        buttonSign.onClick.AddListener(() =>
        {
            // Checked here and again inside SignSystem.Signed, so a click after today's sign-in
            // does nothing.
            if (DateInfo.Instance.CheckDateTime())
            {
                SignSystem.instance.Signed(buttonSign.transform, UIHall.instance.imageCoin);
            }
        });
        buttonVideoSign.onClick.AddListener(() =>
        {
            // The reward callback is replaced on every click before the ad is requested, so only
            // this panel's callback handles the result. Only code "1" grants the sign-in; any
            // other code leaves everything unchanged.
            U8SDKInterface.Instance.OnRewardVideo = new U8SDKInterface.RewardVideo((string code) =>
            {
                if (code == "1")
                {
                    Debug.Log("视频播放成功");
                    SignSystem.instance.VideoSigned(buttonVideoSign.transform, UIHall.instance.imageCoin);
                }
            });
            SDKManager.Instance.ShowReward();
            // Resets the load timer and clears the button material, so Update starts a fresh wait
            // with the button looking unavailable.
            time = 0;
            buttonVideoSign.image.material = null;
            imageLoading.transform.localEulerAngles = new Vector3(0, 0, 0);
            // Once ReliveData.lookAdCount reaches 5, the spinner is hidden, which also stops
            // Update from polling. Below that, both loaders are shown again.
            if (ReliveData.lookAdCount >= 5)
            {
                imageLoading.gameObject.SetActive(false);
            }
            else
            {
                imageLoadAd.gameObject.SetActive(true);
                imageLoading.gameObject.SetActive(true);
            }
        });
        buttonClose.onClick.AddListener(() =>
        {
            // Closing the panel hides it, then asks the SDK for a banner and an interstitial.
            gameObject.SetActive(false);
            SDKManager.Instance.ShowBanner("0");
            SDKManager.Instance.ShowInters();
            Debug.Log("Close");
        });
        // Registered in Awake and removed in OnDestroy, so the listener lasts as long as the
        // component does.
        EventDispatcher.AddListener<int>(EMessageType.InitSignUI, InitSignedUI);
    }

    //可视状态重新加载显示状态
    void OnEnable()
    {
        // When signing is allowed, the load timer restarts and both loaders appear, so Update
        // begins polling for a video as the panel opens.
        if (DateInfo.Instance.CheckDateTime())
        {
            time = 0;
            imageLoadAd.gameObject.SetActive(true);

            imageLoading.gameObject.SetActive(true);
            buttonVideoSign.interactable = true;
        }
        buttonVideoSign.image.material = null;
        // Both outcomes of CheckDateTime() are handled whether or not dateTime is null, and the
        // two halves set the same states. The label, the interactability and the loaders all
        // follow CheckDateTime() alone.
        if (DateInfo.Instance.dateTime != null && DateInfo.Instance.CheckDateTime())
        {
            if (ReliveData.lanuageValue == 0)
            {
                textSignBtn.text = "普通签到";
                buttonVideoSign.GetComponentInChildren<Text>().text = "视频签到 x2";
            }
            else if (ReliveData.lanuageValue == 1)
            {
                textSignBtn.text = "Claim";
                buttonVideoSign.GetComponentInChildren<Text>().text = "Double x2";
            }
            buttonVideoSign.interactable = true;
            buttonSign.interactable = true;
            imageLoading.gameObject.SetActive(true);
            imageLoadAd.gameObject.SetActive(true);
        }
        else if (DateInfo.Instance.dateTime != null && !DateInfo.Instance.CheckDateTime())
        {
            if (ReliveData.lanuageValue == 0)
            {
                textSignBtn.text = "已签到";
                buttonVideoSign.GetComponentInChildren<Text>().text = "已签到";
            }
            else if (ReliveData.lanuageValue == 1)
            {
                textSignBtn.text = "Claimed";
                buttonVideoSign.GetComponentInChildren<Text>().text = "Claimed";
            }
            buttonVideoSign.interactable = false;
            imageLoading.gameObject.SetActive(false);
            imageLoadAd.gameObject.SetActive(false);
            buttonSign.interactable = false;
            buttonVideoSign.image.material = null;
        }
        else if (DateInfo.Instance.dateTime == null)
        {
            if (DateInfo.Instance.CheckDateTime())
            {
                if (ReliveData.lanuageValue == 0)
                {
                    textSignBtn.text = "普通签到";
                    buttonVideoSign.GetComponentInChildren<Text>().text = "视频签到 x2";
                }
                else if (ReliveData.lanuageValue == 1)
                {
                    textSignBtn.text = "Claim";
                    buttonVideoSign.GetComponentInChildren<Text>().text = "Double x2";
                }
                buttonVideoSign.interactable = true;
                buttonSign.interactable = true;
                imageLoading.gameObject.SetActive(true);
                imageLoadAd.gameObject.SetActive(true);
            }
            else
            {
                if (ReliveData.lanuageValue == 0)
                {
                    textSignBtn.text = "已签到";
                    buttonVideoSign.GetComponentInChildren<Text>().text = "已签到";
                }
                else if (ReliveData.lanuageValue == 1)
                {
                    textSignBtn.text = "Claimed";
                    buttonVideoSign.GetComponentInChildren<Text>().text = "Claimed";
                }
                buttonVideoSign.interactable = false;
                buttonSign.interactable = false;
                imageLoading.gameObject.SetActive(false);
                imageLoadAd.gameObject.SetActive(false);
                buttonVideoSign.image.material = null;
            }
        }
        //已签到次数
        int signCount = DateInfo.Instance.signedCount;

        // Toggles 2, 4 and 6 are days 3, 5 and 7, the days that unlock games in SignSystem. Before
        // the seventh sign-in they show the game icon; from then on they show coins.
        if (signCount < 7)
        {
            for (int i = 2; i < 7; i += 2)
            {
                toggles[i].transform.Find("Background/ImageCoin").gameObject.SetActive(false);
                toggles[i].transform.Find("Background/TextCoin").gameObject.SetActive(false);
                toggles[i].transform.Find("Background/ImageGame").gameObject.SetActive(true);
            }
        }
        else
        {
            for (int i = 2; i < 7; i += 2)
            {
                toggles[i].transform.Find("Background/ImageCoin").gameObject.SetActive(true);
                toggles[i].transform.Find("Background/TextCoin").gameObject.SetActive(true);
                toggles[i].transform.Find("Background/ImageGame").gameObject.SetActive(false);
            }
        }

        // Ticks the days already done this week. For example, a count of 10 gives 10 % 7 = 3, so
        // toggles 0 to 2 turn on.
        if (signCount % 7 > 0 && signCount != 0)
        {
            for (int i = 0; i < signCount % 7; i++)
            {
                toggles[i].isOn = true;
            }
        }
        else if (signCount % 7 == 0 && signCount != 0)
        {
            // On a multiple of 7, a week has just been completed. If signing is allowed again, a
            // new week starts with every day unticked; otherwise all seven stay ticked.
            if (DateInfo.Instance.CheckDateTime())
            {
                for (int i = 0; i < 7; i++)
                {
                    toggles[i].isOn = false;
                }
            }
            else
            {
                for (int i = 0; i < 7; i++)
                {
                    toggles[i].isOn = true;
                }
            }
        }
    }

    /// <summary>
    /// Handles InitSignUI with the new count after a sign-in. It relabels the buttons and sets
    /// their interactability from CheckDateTime(). It ticks days the same way as OnEnable, except
    /// that a multiple of 7 always ticks all seven.
    /// </summary>
    void InitSignedUI(int signedCount)
    {
        if (DateInfo.Instance.CheckDateTime())
        {
            if (ReliveData.lanuageValue == 0)
            {
                textSignBtn.text = "普通签到";
                buttonVideoSign.GetComponentInChildren<Text>().text = "视频签到";
            }
            else if (ReliveData.lanuageValue == 1)
            {
                textSignBtn.text = "Claim";
                buttonVideoSign.GetComponentInChildren<Text>().text = "Double";
            }
            buttonVideoSign.interactable = true;
            buttonSign.interactable = true;
            imageLoading.gameObject.SetActive(true);
            imageLoadAd.gameObject.SetActive(true);
        }
        else
        {
            if (ReliveData.lanuageValue == 0)
            {
                textSignBtn.text = "已签到";
                buttonVideoSign.GetComponentInChildren<Text>().text = "已签到";
            }
            else if (ReliveData.lanuageValue == 1)
            {
                textSignBtn.text = "Claimed";
                buttonVideoSign.GetComponentInChildren<Text>().text = "Claimed";
            }
            buttonVideoSign.interactable = false;
            buttonSign.interactable = false;
            imageLoading.gameObject.SetActive(false);
            imageLoadAd.gameObject.SetActive(false);
            buttonVideoSign.image.material = null;
        }
        if (signedCount % 7 > 0 && signedCount != 0)
        {
            for (int i = 0; i < signedCount % 7; i++)
            {
                toggles[i].isOn = true;
            }
        }
        else if (signedCount % 7 == 0 && signedCount != 0)
        {
            for (int i = 0; i < 7; i++)
            {
                toggles[i].isOn = true;
            }
        }
    }


    /// <summary>
    /// Runs only while the spinner is visible. Hiding the spinner anywhere stops the polling.
    /// </summary>
    void Update()
    {
        if (!imageLoading.gameObject.activeInHierarchy)
            return;

        time += Time.deltaTime;
        // Under loadAdLimitTime the spinner turns until an advert is ready, then the advert
        // material is restored and the loaders cleared.
        if (time < ReliveData.loadAdLimitTime)
        {
            Debug.Log("判断是否有广告可以播放");
            if (!SDKManager.Instance.IsVideoFlag())
            {
                // The spinner turns at -180 × deltaTime degrees per frame, which is 180 degrees
                // per second clockwise.
                imageLoading.transform.Rotate(new Vector3(0, 0, -Time.deltaTime) * 180);
                return;
            }
            buttonVideoSign.image.material = buttonVideoMaterial;
            imageLoading.transform.localEulerAngles = new Vector3(0, 0, 0);
            time = 0;
            buttonVideoSign.interactable = true;
            imageLoading.gameObject.SetActive(false);
            imageLoadAd.gameObject.SetActive(false);
        }
        else
        {
            // After the time limit, the button shows "no video", the spinner is hidden so Update
            // stops, and the Button component is disabled. That disabling stays in place until
            // something else turns it back on.
            if (ReliveData.lanuageValue == 0)
            {
                textVideoSignBtn.text = "无可用视频";
            }
            else
            {
                textVideoSignBtn.text = "No Video";
            }
            imageLoading.gameObject.SetActive(false);
            buttonVideoSign.enabled = false;
        }
    }
    void OnDestroy()
    {
        EventDispatcher.RemoveListener<int>(EMessageType.InitSignUI, InitSignedUI);
    }
}
