/*
 * Creates the game manager from a prefab on Awake, keeping the prefab's name on the instance.
 * OnClick shows a banner and an interstitial, then switches to the hall through Init with zero
 * delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartGame : MonoBehaviour
{
    public float interval = 5;//时间间隔
    [Header("游戏管理器对象")]
    public GameObject GameManagerPrefab;

    bool isLoad = false;

    void Awake()
    {
        if (GameManagerPrefab != null)
        {
            GameObject go = Instantiate(GameManagerPrefab);
            go.name = GameManagerPrefab.name;
        }
        else
        {
            Debug.Log("游戏管理器对象为空");
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// 测试接口
    /// </summary>
    public void OnClick()
    {
        Debug.Log("OnClick--点击屏幕");
        // Cancels any Init still waiting, so only the latest click's hall jump stays pending.
        StopAllCoroutines();
        StartCoroutine(Init(0));
        //屏幕点击，显示Banner,全屏插屏
        SDKManager.Instance.ShowBanner("0");
        SDKManager.Instance.ShowInters();
    }

    IEnumerator Init(float waitingTime = 3f)
    {
        yield return new WaitForSeconds(waitingTime);
        //屏幕点击，跳转其它游戏
        SDKManager.Instance.GoToHall(E_StartUpType.Addit);
        Debug.Log("GOToHall'");
    }
    // Update is called once per frame
    void Update()
    {
    }
}
