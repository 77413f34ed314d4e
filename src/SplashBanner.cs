/*
 * On Awake, asks SDKManager to go to the hall with the Addit startup type; DelayGoHall instead
 * waits three seconds and uses FirstUI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SplashBanner : MonoBehaviour
{
    void Awake()
    {
        SDKManager.Instance.GoToHall(E_StartUpType.Addit);
    }

    void ShowBannerGoHall()
    {
        StartCoroutine(DelayGoHall());
    }

    IEnumerator DelayGoHall()
    {
        yield return new WaitForSeconds(3);
        SDKManager.Instance.GoToHall(E_StartUpType.FirstUI);
        Debug.Log("DelayGoHall");
    }
}
