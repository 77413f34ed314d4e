/*
 * Shows or hides the HUD and game-over panel objects and writes coin and score values into their
 * Text fields as plain integers. OnMainMenuButton and OnReplayButton are public click handlers
 * that forward a click to the matching event, and do nothing when no one has subscribed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.BallX
{
    /// <summary>
    /// 界面：HUD（金币、最高分、当前分）与结束面板；按钮事件交给 GameManager
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        public event Action PlayButtonClicked;
        public event Action WatchAdButtonClicked;
        public event Action RateButtonClicked;
        public event Action MainMenuButtonClicked;
        public event Action ReplayButtonClicked;

        [SerializeField] private GameObject hud;
        [SerializeField] private Text hudCoins;
        [SerializeField] private Text hudBestScore;
        [SerializeField] private Text hudCurrentScore;

        [SerializeField] private GameObject gameOver;
        [SerializeField] private Text gameOverBestScore;
        [SerializeField] private Text gameOverCurrentScore;

        /// <summary>
        /// Deactivating the HUD root hides all of its texts, but their values are kept, so they
        /// need setting again only when they change.
        /// </summary>
        public void DisplayHUD(bool isShown)
        {
            hud.SetActive(isShown);
        }

        public void DisplayGameOver(bool isShown)
        {
            gameOver.SetActive(isShown);
        }

        public void SetHUDCoins(int coins)
        {
            hudCoins.text = coins.ToString();
        }

        public void SetHUDBestScore(int score)
        {
            hudBestScore.text = score.ToString();
        }

        public void SetHUDCurrentScore(int score)
        {
            hudCurrentScore.text = score.ToString();
        }

        /// <summary>
        /// The game-over panel has its own score texts, separate from the HUD ones, so both sets
        /// have to be written.
        /// </summary>
        public void SetGameOverBestScore(int score)
        {
            gameOverBestScore.text = score.ToString();
        }

        public void SetGameOverCurrentScore(int score)
        {
            gameOverCurrentScore.text = score.ToString();
        }

        public void OnMainMenuButton()
        {
            // The null check matters because invoking an event that has no subscribers would throw
            // a NullReferenceException.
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
    }
}
