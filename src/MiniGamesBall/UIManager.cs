/*
 * Links the ball game's screens to game logic in both directions. The button handler methods raise
 * the public Action fields, which another class subscribes to. The Set, Display and Show methods
 * push scores and visibility from the logic to the HUD, the speed controls and the play-again
 * panel. Awake sets up the play-again panel before anything else uses it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGamesBall
{
    /// <summary>
    /// 界面：HUD（当前分、最高分、加速），再玩一次面板；按钮事件交给 GameMgrBall
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        /// <summary>
        /// These are plain Action fields rather than events, so assigning one replaces any earlier
        /// subscriber. While a field is null, its button does nothing.
        /// </summary>
        public Action MainMenuButtonClicked;
        public Action ReplayButtonClicked;
        public Action OnButtonSpeedClicked;

        [SerializeField] private GameObject hud;
        [SerializeField] private Text textCurrentScore;
        [SerializeField] private Text textBestScore;
        [SerializeField] private GameObject buttonSpeed;
        [SerializeField] private GameObject textSpeeding;
        [SerializeField] private UIPlayAgain uiPlayAgain;

        private void Awake()
        {
            // Runs in Awake so the panel is ready before other scripts' Start calls
            // SetGameOverScore or DisplayGameOver.
            uiPlayAgain.Init();
        }

        public void SetHUDCurrentScore(int score)
        {
            textCurrentScore.text = score.ToString();
        }

        public void SetHUDBestScore(int score)
        {
            textBestScore.text = score.ToString();
        }

        public void DisplayHUD(bool isShown)
        {
            hud.SetActive(isShown);
        }

        public void DisplayGameOver(bool isShown)
        {
            uiPlayAgain.gameObject.SetActive(isShown);
        }

        public void ShowSpeedBtn(bool isShown)
        {
            buttonSpeed.SetActive(isShown);
        }

        public void ShowSpeedingText(bool isShown)
        {
            textSpeeding.SetActive(isShown);
        }

        public void SetGameOverScore(int score, int best)
        {
            uiPlayAgain.SetGameOverScore(score, best);
        }

        public void OnMainMenuButton()
        {
            if (MainMenuButtonClicked != null)
            {
                MainMenuButtonClicked();
            }
        }

        public void OnReplayButton()
        {
            if (ReplayButtonClicked != null)
            {
                ReplayButtonClicked();
            }
        }

        public void OnSpeedButton()
        {
            if (OnButtonSpeedClicked != null)
            {
                OnButtonSpeedClicked();
            }
        }
    }
}
