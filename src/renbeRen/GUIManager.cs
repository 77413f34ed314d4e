/*
 * Minesweeper HUD: writes the flag and bomb counts into labels, reads flag mode straight from the
 * toggle, and activates the game-over or win panel. Nothing in this class deactivates those panels
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace renbeRen
{
    /// <summary>
    /// 扫雷的界面：旗子数、炸弹数、插旗开关，以及结束和胜利面板
    /// </summary>
    public class GUIManager : MonoBehaviour
    {
        public Text flagsLabel;
        public Text bombsLabel;
        public Toggle flagToggle;
        public GameObject gameOverPanel;
        public GameObject winPanel;

        /// <summary>
        /// 插旗模式：开关打开时点格子是插旗/拔旗
        /// </summary>
        public bool flag
        {
            get { return flagToggle.isOn; }
        }

        public void SetFlags(int flags)
        {
            flagsLabel.text = flags.ToString();
        }

        public void SetBombs(int bombs)
        {
            bombsLabel.text = bombs.ToString();
        }

        public void ShowGameOver()
        {
            gameOverPanel.SetActive(true);
        }

        public void ShowWin()
        {
            winPanel.SetActive(true);
        }
    }
}
