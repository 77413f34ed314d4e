/*
 * Handles interstitial ad buttons. Showing consumes the loaded flag and clears the status label,
 * or prompts the user to load when no ad is flagged. NextScene switches to the ad view scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class InterstitialAdScene : MonoBehaviour
{
    private bool isLoaded;
    private bool didClose;

    public Text statusLabel;
    /// <summary>
    /// 加载插屏广告
    /// </summary>
    public void LoadInterstitial()
    {
    }
    /// <summary>
    /// 展示插屏广告
    /// </summary>
    public void ShowInterstitial()
    {
        if (isLoaded)
        {
            // Clearing the flag means a second show needs a fresh load.
            isLoaded = false;
            statusLabel.text = string.Empty;
        }
        else
        {
            statusLabel.text = "Ad not loaded. Click load to request an ad.";
        }
    }
    private void OnDestroy()
    {
    }
    /// <summary>
    /// 插屏广告下一个场景
    /// </summary>
    public void NextScene()
    {
        // Loading by name requires the scene to be in the build settings.
        SceneManager.LoadScene("AdViewScene");
    }
}
