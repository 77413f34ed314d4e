/*
 * Returns to the hall scene and shows the banner and interstitial ads, but only when a SceneMgr
 * instance exists.
 */
using UnityEngine;

public class HomeBtn : MonoBehaviour
{
    public void OnBtnHomeClick()
    {
        if (SceneMgr.Instance != null)
        {
            SceneMgr.Instance.LoadSceneAsync(E_SceneType.Hall, true);
            Debug.Log("OnBtnHomeClick");
            SDKManager.Instance.ShowBanner("0");
            SDKManager.Instance.ShowInters();
        }
    }
}
