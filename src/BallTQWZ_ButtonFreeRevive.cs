/*
 * Free-revive button that grants one ad-funded revive, tracked by ReliveData.isRelive. Awake saves
 * and clears the button's material, wires the click handler, and makes the button interactable
 * only while no revive has been used. Update polls while the loading spinner is visible and puts
 * the material back once a video is ready. A click installs a reward callback on U8SDKInterface
 * and then asks SDKManager to show the ad. A code of "1" hides the button, sets isRelive and
 * replays through UIManager.
 */
using UnityEngine;
using UnityEngine.UI;
using TalroDor.BallX;

/// <summary>
/// 点击复活按钮触发广告事件
/// </summary>
public class BallTQWZ_ButtonFreeRevive : MonoBehaviour
{
    public Text textContent;
    private Material buttonVideoMaterial;
    public Image imageLoading;
    public Image imageLoadAd;

    public GameObject uiPlayAgainPanel;
    public GameObject canvas;
    private UIManager uiMgr;
    private Button buttonFreeRevive;

    private float time;

    private void Awake()
    {
        buttonFreeRevive = GetComponent<Button>();
        uiMgr = canvas.GetComponent<UIManager>();
        // The saved material is restored only in Update, once a video is ready, so the button
        // looks plain until then.
        buttonVideoMaterial = buttonFreeRevive.image.material;
        buttonFreeRevive.image.material = null;
        buttonFreeRevive.onClick.AddListener(ButtonFreeRevive_OnClick);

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

    void ButtonFreeRevive_OnClick()
    {
        // Assignment replaces any handler from an earlier click; codes other than "1" leave the
        // button and isRelive unchanged.
        U8SDKInterface.Instance.OnRewardVideo = (string code) =>
        {
            if (code == "1")
            {
                Debug.Log("视频播放成功");
                gameObject.SetActive(false);
                ReliveData.isRelive = true;
                Relive();
            }
        };
        SDKManager.Instance.ShowReward();
    }

    private void OnLoadAdFailed()
    {
        TalroDor.CCBAN.GameManager.instance.tipUI.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }

    private void OnLoadAdFinished()
    {
        LoadAdsFinished.instance.InitAd(() =>
        {
            gameObject.SetActive(false);
            ReliveData.isRelive = true;
            Relive();
        });
    }

    private void OnEnable()
    {
        if (ReliveData.isRelive)
        {
            buttonFreeRevive.image.material = null;
        }
    }

    void Relive()
    {
        ReliveData.isBallTQWZRelive = true;
        uiMgr.OnReplayButton();
    }

    /// <summary>
    /// Polls only while the spinner is visible and no free revive was used. Within loadAdLimitTime
    /// seconds, the first ready video enables the button. After that, it shows a no-video message
    /// and disables the button.
    /// </summary>
    private void Update()
    {
        if (ReliveData.isRelive || imageLoading.gameObject.activeInHierarchy == false)
        {
            return;
        }
        time += Time.deltaTime;
        if (time < ReliveData.loadAdLimitTime)
        {
            if (SDKManager.Instance.IsVideoFlag())
            {
                Debug.Log("判断是否有广告可以播放");
                buttonFreeRevive.image.material = buttonVideoMaterial;
                imageLoading.transform.localEulerAngles = new Vector3(0, 0, 0);
                // Hiding the spinner ends polling, because Update returns at once while the
                // spinner is inactive.
                time = 0;
                imageLoading.gameObject.SetActive(false);
                imageLoadAd.gameObject.SetActive(false);
                buttonFreeRevive.interactable = true;
            }
            else
            {
                // Turns the spinner at 180 degrees per second; a 0.02 s frame turns it 3.6
                // degrees.
                imageLoading.transform.Rotate(0, 0, (-Time.deltaTime) * 180f);
            }
        }
        else
        {
            // A lanuageValue of 0 selects the Chinese message, and every other value selects the
            // English one.
            if (ReliveData.lanuageValue == 0)
            {
                textContent.text = ("无可用视频");
            }
            else
            {
                textContent.text = ("No Video");
            }
            // Hiding the spinner here stops polling, so the timeout branch runs only once.
            time = 0;
            imageLoading.gameObject.SetActive(false);
            buttonFreeRevive.interactable = false;
        }
    }
}
