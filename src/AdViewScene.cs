/*
 * Ad-view scene behaviour: it logs when destroyed, and NextScene loads the scene named
 * RewardedVideoAdScene, which replaces the current scene because LoadScene uses single mode by
 * default.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;


public class AdViewScene : MonoBehaviour {
	public Text statusLabel;

	private ScreenOrientation currentScreenOrientation;

	void OnDestroy () {
		Debug.Log ("AdViewTest was destroyed!");
	}

	public void LoadBanner () {
 
	}
		
	public void NextScene () {
		SceneManager.LoadScene ("RewardedVideoAdScene");
	}
		
	public void ChangePosition () {

	}

	private void OnRectTransformDimensionsChange () {

	}


}
