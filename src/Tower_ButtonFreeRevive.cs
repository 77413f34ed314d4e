/*
 * A free-revive button that rewards a watched video with one revive. While the loading spinner is
 * visible and no free revive has been used, Update polls the SDK for a playable video until
 * ReliveData.loadAdLimitTime runs out. It then either enables the button or shows a no-video
 * message. Clicking plays the video, and a result code of "1" marks the shared static
 * ReliveData.isRelive and revives the player. The button's original material is held back until a
 * video is reported ready, so it doubles as the "video available" look.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Tower_ButtonFreeRevive : MonoBehaviour
{
    public Transform uiPlayAgainPanel;
    public Text counterText;

    Material buttonVideoMaterial;

    public Image imageLoading;

    public Image imageLoadAd;

    private Button buttonFreeRevive;

    public Text textContent;
	
    private float time =0;

    private void Awake()
    {
        buttonFreeRevive = GetComponent<Button>();

         // Cache the assigned material before clearing it; Update puts it back only when the SDK
         // reports a video.
         buttonVideoMaterial = buttonFreeRevive.image.material;

        buttonFreeRevive.image.material = null;

        // ReliveData.isRelive is static, so once any free revive has been used this button starts
        // disabled and Update does nothing.
        if (ReliveData.isRelive  == true)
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

    private void ButtonFreeRevive_OnClick()
    {
        // The handler is reassigned on every click, replacing any earlier one; only code "1"
        // revives, and any other code leaves the button and state unchanged.
        U8SDKInterface.Instance.OnRewardVideo = delegate (string code){
            if (code == "1")
            {
                Debug.Log("视频播放成功");
                
                       ReliveData.isRelive = true;

                        buttonFreeRevive.interactable = false;

                        buttonFreeRevive.image.material = null;

                        Revive();
            }
        };

        SDKManager.Instance.ShowReward();
    }

    private void OnLoadAdFinished()
    {
        LoadAdsFinished.instance.InitAd(() =>
         {
            ReliveData.isRelive = true;

             buttonFreeRevive.interactable = false;

             buttonFreeRevive.image.material = null;

            Revive();
        });
    }

    /// <summary>
    /// Both the video path and the ad-load path end here: the game manager resumes play, the
    /// counter text shows and the revive panel hides.
    /// </summary>
    private void Revive()
    {
        MiniGames.Tower.GameManager.Instance.OnReliveButton();

        counterText.gameObject.SetActive(true);

        uiPlayAgainPanel.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        if (ReliveData.isRelive == true)
        {
            buttonFreeRevive.image.material = null;
        }
    }

    private void OnDestroy()
    {
    }

    void Update()
    {
        // Polling and the timer advance only while the spinner is visible and no free revive was used.
        if (ReliveData.isRelive || !imageLoading.gameObject.activeInHierarchy) return;


        // The timer counts only frames that pass the guard above, so it measures time the spinner
        // has been visible.
        time += Time.deltaTime;


        // With loadAdLimitTime at 5, polling runs for about five seconds of visible spinner, and
        // the first frame past that takes the no-video branch.
        if (time < ReliveData.loadAdLimitTime)
        {
            Debug.Log("判断是否有广告可以播放");
            if (SDKManager.Instance.IsVideoFlag())
            {
                buttonFreeRevive.image.material = buttonVideoMaterial;

                imageLoading.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

                time = 0f;

                imageLoading.gameObject.SetActive(false);

                imageLoadAd.gameObject.SetActive(false);

                buttonFreeRevive.interactable = true;
            }
            else
            {
                // Spins the spinner clockwise at 180 degrees per second until a video is found or
                // time runs out.
                imageLoading.transform.Rotate(0, 0, -Time.deltaTime * 180);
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

            time = 0f;

            // Hiding the spinner makes Update return early from the next frame, so the timeout
            // branch runs once for each time the spinner is shown.
            imageLoading.gameObject.SetActive(false);

            buttonFreeRevive.interactable = false;
        }
    }
}
