/*
 * Free revive button that pays with a rewarded video. Awake takes the button's material away, and
 * Update polls the SDK while the loading spinner shows. If an ad becomes playable within
 * ReliveData.loadAdLimitTime seconds, the material returns and the button is enabled. Otherwise a
 * no-video label appears. A click installs a reward callback and then shows the ad. Result "1"
 * sets ReliveData.isRelive, so the free revive is used up, and reloads the Game2048 scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Game2048_ButtonFreeRevive : MonoBehaviour
{
    public Text textCoin;
    private Material buttonVideoMaterial;
    public Image imageLoading;
    public Image imageLoadAd;
    private GameMgr2048 mgr2048;
    public GameObject gameManager;
    private Button buttonFreeRevive;
    private float time;
    private void Awake()
    {
        mgr2048 = gameManager.GetComponent<GameMgr2048>();
        buttonFreeRevive = GetComponent<Button>();
        buttonVideoMaterial = buttonFreeRevive.image.material;
        // Kept in buttonVideoMaterial and cleared so the button lacks the video look until Update
        // finds a playable ad.
        buttonFreeRevive.image.material = null;
        buttonFreeRevive.onClick.AddListener(ButtonFreeRevive_OnClick);
        // ReliveData.isRelive outlives the scene reload, so after a free revive the reloaded
        // button starts disabled.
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
    private void OnEnable()
    {
        if (ReliveData.isRelive)
        {
            buttonFreeRevive.image.material = null;
        }
    }
    private void ButtonFreeRevive_OnClick()
    {
        // Assigned before ShowReward so the result reaches this button; any other code leaves the
        // button and flags unchanged.
        U8SDKInterface.Instance.OnRewardVideo = (code) =>
        {
            if (code == "1")
            {
                Debug.Log("视频播放成功");
                buttonFreeRevive.interactable = false;
                ReliveData.isRelive = true;
                Relive();
            }
            
        };

        SDKManager.Instance.ShowReward();
    }

    private void OnLoadAdFinished()
    {
        LoadAdsFinished.instance.InitAd(() =>
        {
            buttonFreeRevive.interactable = false;
            ReliveData.isRelive = true;
            Relive();
        });  //加载完广告
    }
    /// <summary>
    /// Without SceneMgr the scene did not start through _Init, so only an error is logged and
    /// nothing reloads.
    /// </summary>
    private void Relive()
    {
        if (SceneMgr.Instance != null)
        {
            ReliveData.isGame2048Relive = true;
            mgr2048.SaveTotalScore();
            SceneMgr.Instance.LoadSceneAsync("Game2048");
        }
        else
        {
            DebugUtil.Error("从_Init场景启动");
        }
    }
    private void OnDestroy()
    {
    }
    private void Update()
    {
        // Polling runs only while the loading spinner is visible and no free revive was used.
        if (ReliveData.isRelive || !imageLoading.gameObject.activeInHierarchy)
            return;
        time += Time.deltaTime;
        // Spinner turns 180 degrees per second; at deltaTime 0.02 that is -3.6 degrees this frame.
        if (time < ReliveData.loadAdLimitTime)
        {
            Debug.Log("判断是否有广告可以播放");
            if (SDKManager.Instance.IsVideoFlag())  //有广告可以播放
            {
                buttonFreeRevive.image.material = buttonVideoMaterial;
                // Spinner angle and timer are reset so a later polling run starts fresh.
                imageLoading.transform.localEulerAngles = new Vector3(0, 0, 0);
                time = 0f;
                imageLoading.gameObject.SetActive(false);
                imageLoadAd.gameObject.SetActive(false);
                buttonFreeRevive.interactable = true;
                return;
            }
            imageLoading.transform.Rotate(0, 0, -Time.deltaTime * 180);
        }
        else
        {
            if (ReliveData.lanuageValue == 0)
            {
                textCoin.text = "无可用视频";
            }
            else
            {
                textCoin.text = "No Video";
            }
            // Hiding the spinner makes the early return above skip all further polling.
            time = 0;
            imageLoading.gameObject.SetActive(false);
            buttonFreeRevive.interactable = false;
        }
    }
}
