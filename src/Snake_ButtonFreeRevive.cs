/*
 * Drives the Snake free-revive button, which revives the player after a rewarded video. Awake
 * saves and clears the button's video material and allows a revive only if ReliveData.isRelive is
 * not yet set. Update polls the SDK until a video is ready or ReliveData.loadAdLimitTime runs out.
 * A successful video sets the shared revive flags, keeps the score and continues the game through
 * GameMgrSnake.
 */
using MiniGames.Snake;
using UnityEngine;
using UnityEngine.UI;


public class Snake_ButtonFreeRevive : MonoBehaviour
{

    public Text textContent;
    /// <summary>
    /// Original button material, restored by Update once a video is ready; until then the button
    /// shows none.
    /// </summary>
    private Material buttonVideoMaterial;

    public Image imageLoading;
    public Image imageLoadAd;
    public GameObject uiPlayAgainPanel;
    private Button buttonFreeRevive;
    /// <summary>
    /// Seconds spent waiting for a video in Update, reset when a video is found or the limit is
    /// reached.
    /// </summary>
    private float time;


    private void Awake()
    {
        buttonFreeRevive = GetComponent<Button>();

        //视频按钮材质
        buttonVideoMaterial = buttonFreeRevive.image.material;
        //关闭按钮材质
        buttonFreeRevive.image.material = null;

        //添加点击监听
        buttonFreeRevive.onClick.AddListener(ButtonRevive_OnClick);
        // ReliveData.isRelive marks a revive already used, so the button starts locked and the ad
        // marker hidden.
        if (ReliveData.isRelive)
        {
            buttonFreeRevive.interactable = false;
            imageLoadAd.gameObject.SetActive(false);
        }
        else
        {
            buttonFreeRevive.interactable = true;
            imageLoadAd.gameObject.SetActive(true);
        }

    }
    private void ButtonRevive_OnClick()
    {
        Debug.Log("ButtonRevive_OnClick：播放奖励广告");

        // The SDK callback is replaced before each request. Only code "1" revives, and it also
        // locks the button so the revive can't be used twice.
        U8SDKInterface.Instance.OnRewardVideo = new U8SDKInterface.RewardVideo((string code) =>
        {
            if (code == "1")
            {               // 如果观看完广告
                Debug.Log("视频播放成功");
                ReliveData.isRelive = true;
                buttonFreeRevive.interactable = false;
                Relive();
            }
        });
        SDKManager.Instance.ShowReward();
    }

    private void OnLoadAdFinished()
    {
        LoadAdsFinished.instance.InitAd(() =>
        {
            //不消耗体力，直接复活
            GetComponent<Button>().interactable = false;
            ReliveData.isRelive = true;
            Relive();
        });
    }


    private void Relive()
    {
        // Sets the relive flag and saves the current score in ReliveData before ContinueGame, so
        // the Snake game can pick them up.
        ReliveData.isGameSnakeRelive = true;

        ReliveData.gameSnakeScore = GameMgrSnake.Instance.Score;

        GameMgrSnake.Instance.ContinueGame();
        uiPlayAgainPanel.SetActive(false);
    }

    private void OnEnable()
    {
        if (ReliveData.isRelive)
        {
            //图标置空
            buttonFreeRevive.image.material = null;
        }
    }
    private void OnDestroy()
    {
    }

    void Update()
    {

        // Polling stops once the revive is used or the spinner is hidden.
        if (ReliveData.isRelive || !imageLoading.gameObject.activeInHierarchy)
            return;

        time += Time.deltaTime;
        if (time < ReliveData.loadAdLimitTime)
        {
            Debug.Log("判断是否有广告可以播放");
            if (SDKManager.Instance.IsVideoFlag())
            {
                buttonFreeRevive.image.material = buttonVideoMaterial;
                imageLoading.transform.localEulerAngles = new Vector3(0, 0, 0);
                time = 0;
                imageLoading.gameObject.SetActive(false);
                imageLoadAd.gameObject.SetActive(false);
                buttonFreeRevive.interactable = true;
            }
            else
            {
                // The spinner turns 180 degrees per second clockwise while no video is ready.
                imageLoading.transform.Rotate(new Vector3(0, 0, -Time.deltaTime) * 180);
            }
        }
        else
        {
            if (ReliveData.lanuageValue == 0)
            {
                textContent.text = "无可用视频";
            }
            else
            {
                textContent.text = "No Video";
            }
            // After the time limit, the timer resets, the spinner hides and the button locks. With
            // the spinner hidden, Update stops polling.
            time = 0;
            imageLoading.gameObject.SetActive(false);
            buttonFreeRevive.interactable = false;
        }
    }
}
