/*
 * Publishes itself in a static field on Awake; a later instance's Awake replaces it.
 */
using UnityEngine;

public class AdmobIntAds : MonoBehaviour
{
    public static AdmobIntAds instance;
    // Use this for initialization
    void Awake()
    {
        instance = this;
    }
    public void ShowInterstitialAd()
    {
     
    }
}
