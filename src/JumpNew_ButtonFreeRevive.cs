/*
 * Drives the free revive button, which is paid for by a rewarded video. Update polls the SDK for a
 * ready video while the loading spinner is visible and gives up after ReliveData.loadAdLimitTime
 * seconds. A click installs the reward callback and shows the video. Reward code "1" marks the
 * free revive as used, disables the button and places the player back above its last position.
 * ReliveData.isRelive is static, so once it is set this button stays disabled in later instances
 * too.
 */
using MiniGamesJump;
using UnityEngine;
using UnityEngine.UI;

public class JumpNew_ButtonFreeRevive : MonoBehaviour
{
    private Button buttonFreeRevive;    //复活按钮
    private Material buttonVideoMaterial;    //视频普通状态
    public Text textContent;
    public Image imageLoading, imageLoadAd;  //等待广告加载

    private float time;

    public Transform uiPlayerAgainPanel;   //复活UI

    public Transform playerParent;  //玩家父级位置

    void Awake()
    {
        buttonFreeRevive = GetComponent<Button>();
        // The material is kept so that Update can put it back once a video is ready. Until then
        // the button uses no material.
        buttonVideoMaterial = buttonFreeRevive.image.material;
        buttonFreeRevive.image.material = null;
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
        buttonFreeRevive.onClick.AddListener(ButtonFreeRevive_OnClick);
    }
    /// <summary>
    /// 播放广告成功看完后的回调
    /// </summary>
    void OnLoadADFinished()
    {
        LoadAdsFinished.instance.InitAd(
            () =>
            {
                ReliveData.isRelive = true;
                buttonFreeRevive.interactable = false;
                Relive();
            });
    }

    void OnEnable()
    {
        if (ReliveData.isRelive)
        {
            buttonFreeRevive.image.material = null;
        }
    }
    /// <summary>
    /// 展示视频广告
    /// </summary>
    void ButtonFreeRevive_OnClick()
    {
        // The callback is assigned before ShowReward, replacing any earlier one, so this show's
        // result reaches this button. Codes other than "1" do nothing.
        U8SDKInterface.Instance.OnRewardVideo = (code) =>
          {
              if (code == "1")
              {
                  Debug.Log("视频播放成功");
                  ReliveData.isRelive = true;
                  buttonFreeRevive.interactable = false;
                  Relive();
              }
          };
        SDKManager.Instance.ShowReward();
    }
    /// <summary>
    /// 角色复活
    /// </summary>
    void Relive()
    {
        // The player is dropped from height 5 above the x and z of JumpPlayer.beforePos. Its first
        // child's rotation is reset to zero.
        var x = JumpPlayer.beforePos.x;
        var y = 5;
        var z = JumpPlayer.beforePos.z;
        playerParent.localPosition = new Vector3(x, y, z);
        playerParent.GetChild(0).localEulerAngles = new Vector3(0, 0, 0);

        MiniGamesJump.GameMgr.Instance.ReLive();

        uiPlayerAgainPanel.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
    }
    void Update()
    {
        // Polls for a video only while the loading spinner is shown and no free revive was used.
        if (ReliveData.isRelive || !imageLoading.gameObject.activeInHierarchy)
        {
            return;
        }
        // Time builds up per frame. With a limit of 5 the wait lasts about 300 frames at 60 fps
        // before the timeout branch runs.
        time += Time.deltaTime;
        if (time < ReliveData.loadAdLimitTime)
        {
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
                // A negative z rotation of 180 degrees per second spins the spinner clockwise half
                // a turn each second.
                imageLoading.transform.Rotate(new Vector3(0, 0, -Time.deltaTime * 180));
            }
        }
        else
        {
            // A language value of 0 gets the Chinese message; any other value gets the English
            // one.
            if (ReliveData.lanuageValue == 0)
            {
                textContent.text = "无可用视频";
            }
            else
            {
                textContent.text = "No Video";
            }
            // The spinner is hidden here, so the check at the top of Update returns early from
            // then on and polling stops.
            time = 0;
            imageLoading.gameObject.SetActive(false);
            buttonFreeRevive.interactable = false;
        }
    }
}
