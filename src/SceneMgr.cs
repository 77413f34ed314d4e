/*
 * Records the target scene type and starts the load, either through ScreenFader or directly with
 * SceneManager.LoadSceneAsync. A direct load to Hall first disposes the star UI and shows the
 * banner, and a direct load to BallTYT hides the banner. Instance is set in Awake, so it stays
 * null until a SceneMgr has woken. The file also declares the E_MapNode enum.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

public class SceneMgr : MonoBehaviour
{

    public E_SceneType CurrentSceneType { get; private set; }
    public static SceneMgr Instance { get; private set; }

	
    private void Awake()
    {
        Instance = this;

    }

    /// <summary>
    /// 场景切换
    /// </summary>
    /// <param name="sceneName"></param>
    public void LoadSceneAsync(string sceneName, bool useScreenFader = true)
    {
        // Enum.Parse is case-sensitive here, so "Hall" is accepted, but "hall" or an unknown name
        // throws.
        E_SceneType sceneType = (E_SceneType)System.Enum.Parse(typeof(E_SceneType), sceneName);

        LoadSceneAsync(sceneType, useScreenFader);
    }

    public void LoadSceneAsync(E_SceneType sceneType, bool useScreenFader = true)
    {
        // Set before loading, so it already names the target scene while the fade or load runs.
        CurrentSceneType = sceneType;

        if (useScreenFader)
        {
            ScreenFader.instance.GotoScene(sceneType);
        }
        else
        {
            switch(sceneType)
            {
			case E_SceneType.Hall:
			UIMgr.Instance.DisposeUI_Star();
			SDKConroller.Instance.ShowBanner();
			break;
			case E_SceneType.BallTYT:
			SDKConroller.Instance.HideBanner();
			break;
			}
            // Loads by the enum member's name, so each E_SceneType name must match a scene name in
            // the build.
            SceneManager.LoadSceneAsync(sceneType.ToString());
        }
    }
}

public enum E_MapNode
{
	Map2048,
	MapMemory,
	MapMatching,
	MapRobot,
	MapTopColor,
	MapBallTYT,
	MapSnakeGame,
	MapMining
}
