/*
 * Button handler that stores this button's board size and bomb count in ModuleLevel, where
 * GameManager reads them when a round starts. It then loads the level scene asynchronously through
 * SceneMgr.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace renbeRen
{
    public class LoadGameOnClick : MonoBehaviour
    {

        public int rows;
        public int cols;
        public int bombs;

        public string levelName;

        public void OnClick()
        {
            ModuleLevel.rows = rows;
            ModuleLevel.cols = cols;
            ModuleLevel.bombs = bombs;
            if (SceneMgr.Instance != null) SceneMgr.Instance.LoadSceneAsync(levelName, true);
            else DebugUtil.Error("从_init场景启动", true);
        }

    }//LoadGameOnClick
}
