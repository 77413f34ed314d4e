/*
 * Asks a server for a per-version switch value and passes it to a callback. A result of "1" or "2"
 * is cached in PlayerPrefs, keyed by the app version, so later calls skip the network. The static
 * GetVersionSwitch runs its request through the instance set in Awake, so an awake HttpPost must
 * exist before the call. A missing network or a request error yields "0".
 */
using System.Collections;
using UnityEngine;

public class HttpPost : MonoBehaviour
{
    private static HttpPost instance;
    public string ip = "http://127.0.0.1:8080/game/";
    string gameName = "fengkuangtiaoyitiao";
    string channel = "vivo";
    string url
    {
        // The path is built as base, game name, channel and app version, each followed by "/".
        // With version 1.2 the URL ends in "/1.2/".
        get { return ip + gameName + "/" + channel + "/" + Application.version + "/"; }
    }

    private void Awake()
    {

        instance = this;
    }

    /// <summary>
    /// 判断网络状态
    /// </summary>
    /// <returns> 返回是否有连接网络 </returns>
    public static bool IsNetworkReach()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }


    public static void GetVersionSwitch(System.Action<string> callback)
    {
        // The key is the version string itself, so a new app version finds no cached value and
        // queries the server again.
        string version = PlayerPrefs.GetString(Application.version, "0");
        if(version == "1" || version == "2")
        {
            callback(version);
        }
        else
        {
            if (IsNetworkReach())
            {
                // Coroutines need a MonoBehaviour, which is why the static method uses the stored
                // instance.
                instance.StartCoroutine(instance.SendGet(instance.url, callback));
            }
            else
            {
                Debug.Log("网络不可用");
                callback("0");
            }
        }
    }

    IEnumerator SendGet(string _url, System.Action<string> callback)
    {
        Debug.Log("SendGet");
        using WWW getData = new WWW(_url);
        yield return getData;
        if (getData.error != null)
        {
            Debug.Log(getData.error);
            callback("0");
        }
        else
        {
            // Only "1" and "2" are stored. Any other reply reaches the callback uncached, so the
            // next call asks the server again.
            if (getData.text == "1" || getData.text == "2")
            {
                PlayerPrefs.SetString(Application.version, getData.text);
            }
            callback(getData.text);
            Debug.Log(getData.text);
        }
    }

    IEnumerator SendPost(string _url, WWWForm _wForm)
    {
        // The response is only logged; nothing is returned to a caller.
        WWW postData = new WWW(_url, _wForm);
        yield return postData;
        if (postData.error != null)
        {
            Debug.Log(postData.error);
        }
        else
        {
            Debug.Log(postData.text);
        }
    }

    private void OnDestroy()
    {
        instance = null;
    }
}
