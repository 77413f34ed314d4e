/*
 * Play-again panel for the tower game. It shows the round score, switches to a record view when
 * the score beats the stored best, and adds a percentile line for scores of 10 or more. Restart
 * calls back into GameManager.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using SeldeNex;

namespace MiniGames.Tower
{
    public class UIPlayAgain : UIPlayAgainBase
    {
        private int _highScore;
        protected override void OnInit()
        {
            // Captured at Init, which runs on each ready event, so it holds the best from before
            // the round even though GameManager raises bestScore during play.
            _highScore = GameManager.Instance.bestScore;
            _labelTips.gameObject.SetActive(false);
        }

        protected override void OnRestartBtnClick()
        {
            SDKManager.Instance.ShowBanner("0");
            GameManager.Instance.onClickPlayButton();
            Debug.Log("OnRestartBtnClick");
        }
        public override void SetScore(int score)
        {
            // 文字
            if (score > _highScore)
            {
                _goScoreCurrent.SetActive(false);
                _goScoreHigh.SetActive(true);
                // Stored so that a repeated call shows the new best in the best-score label.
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
            // The percentile line appears only from score 10, where the formula gives a small
            // positive value.
            _labelOverHead.gameObject.SetActive(score >= 10);
        }

        protected override string GetOverHeadPercent(int score)
        {
            score = Mathf.Max(score, 0);
            // Example: score 10 gives 0.274 × ln 10 − 0.559 ≈ 0.072, shown as "7.2". Score 100
            // gives about 0.703, shown as "70.3". Results above 99.9 are capped.
            float percent = 0.274f * Mathf.Log(score) - 0.559f;
            percent = Mathf.Min(percent * 100,99.9f);
            return percent.ToString("0.0");
        }
    }
}
