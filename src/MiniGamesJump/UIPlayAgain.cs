/*
 * Game-over panel: restarts through GameMgr and fills in the current score, the stored best score
 * and a beat percentage.
 */
using UnityEngine;

namespace MiniGamesJump
{
    public class UIPlayAgain : UIPlayAgainBase
    {
        private int _highScore;
        protected override void OnRestartBtnClick()
        {
            SDKManager.Instance.ShowBanner("0");
            GameMgr.Instance.ReStartGame();
            Debug.Log("OnRestartBtnClick");
        }

        public override void SetScore(int score)
        {
            _highScore = PlayerPrefs.GetInt("Jump_HighScore", 0);
            // A higher score overwrites the best stored under Jump_HighScore and shows the
            // high-score panel instead of the current-score one.
            if (score > _highScore)
            {
                _goScoreCurrent.SetActive(false);
                _goScoreHigh.SetActive(true);
                PlayerPrefs.SetInt("Jump_HighScore", score);
                _highScore = score;
            }
            else
            {
                _goScoreCurrent.SetActive(true);
                _goScoreHigh.SetActive(false);
            }
            _labelScoreCurrent.text = score.ToString();
            _labelScoreHigh.text = string.Format(BestScoreStrFormat, _highScore);
            _labelOverHead.text = string.Format(BeatPercentPeople, GetOverHeadPercent(score));
            // The percentage line appears only from score 10 upward.
            _labelOverHead.gameObject.SetActive(score >= 10);
            _labelTips.gameObject.SetActive(true);
            _labelTips.text = I2.Loc.LocalizationManager.GetTranslation("跳一跳//提示");
        }

        protected override string GetOverHeadPercent(int score)
        {
            score = Mathf.Max(score, 0);
            // The percentage is 21 × score^0.25, capped at 99.9 and shown with one decimal: score
            // 16 gives 42.0, score 81 gives 63.0, and from 513 upward the cap applies.
            return Mathf.Min(0.21f * Mathf.Pow(score, 0.25f) * 100f, 99.9f).ToString("0.0");
        }
    }
}
