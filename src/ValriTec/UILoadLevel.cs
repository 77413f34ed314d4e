/*
 * Button handler that resets the relive state and then loads the scene named in levelName.
 * "Game2048" and "Hall" are the only names it acts on, and going to the Hall also shows an
 * interstitial. Without a SceneMgr it only logs an error.
 */
using ValriTec;
using UnityEngine;

namespace ValriTec
{
    public class UILoadLevel : MonoBehaviour
    {
        public void OnLoadLevel()
        {
            SDKManager.Instance.ShowBanner("0");
            Debug.Log("OnLoadLevel");
            if (SceneMgr.Instance != null)
            {
                // The score and relive flag are cleared before any scene load, so a new run never
                // inherits them.
                ReliveData.game2048Score = 0;
                ReliveData.isGame2048Relive = false;
                if (levelName == "Game2048")
                {
                    SceneMgr.Instance.LoadSceneAsync(E_SceneType.Game2048, true);
                }
                else if (levelName == "Hall")
                {
                    SceneMgr.Instance.LoadSceneAsync(E_SceneType.Hall, true);
                    SDKManager.Instance.ShowInters();
                }
            }
            else
            {
                DebugUtil.Error("从_Init场景启动", true);
            }
        }

        public string levelName;
    }
}
