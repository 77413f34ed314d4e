/*
 * Game-over panel. SetGameOverScore stores the best score first, and then SetScore compares the
 * round's score against it. It shows either the current-score group or the high-score group,
 * formats the best-score label, and from 10 points up adds a "beats N%" label derived from the
 * score. The restart button shows a banner through the SDK manager and then asks the parent
 * UIManager to replay.
 */
using UnityEngine;
using UnityEngine.UI;
using FairyGUI;
using FairyGUI.Utils;

namespace MiniGamesBall
{
    public class UIPlayAgain : UIPlayAgainBase
    {
        private int _highScore;

        private UIManager _uiMgr;
        private UIManager uiMgr
        {
            get
            {
                if (_uiMgr == null)
                {
                    // The UIManager must sit on the parent; it is looked up once and cached.
                    _uiMgr = transform.parent.GetComponent<UIManager>();
                }
                return _uiMgr;
            }
        }

        protected override void OnInit()
        {
            _labelTips.gameObject.SetActive(false);
        }

        public void SetGameOverScore(int score, int bestScore)
        {
            _highScore = bestScore;
            SetScore(score);
        }

        public override void SetScore(int score)
        {
            // A tie counts as a new high score. _highScore is updated, so later calls compare
            // against the raised value.
            if (score >= _highScore)
            {
                _goScoreCurrent.SetActive(false);   //only show high score
                _goScoreHigh.SetActive(true);

                _highScore = score;
            }
            else
            {
                _goScoreCurrent.SetActive(true);
                _goScoreHigh.SetActive(false);
            }

            _labelScoreCurrent.text = score.ToString();
            _labelScoreHigh.text = string.Format(BestScoreStrFormat, _highScore);
            _labelOverHead.gameObject.SetActive(score >= 10);
            if (score >= 10)
            {
                _labelOverHead.text = string.Format(BeatPercentPeople, GetOverHeadPercent(score));
            }
        }

        protected override string GetOverHeadPercent(int score)
        {
            score = Mathf.Max(score, 0);
            // The percent is 0.7*sqrt(score), capped at 99.9. A score of 25 gives "3.5" and 100
            // gives "7.0", and the cap is reached at about 20,367. Negative scores are clamped to
            // 0 first.
            return (Mathf.Min(0.007f * Mathf.Pow(score, 0.5f) * 100, 99.9f)).ToString("0.0");
        }

        protected override void OnRestartBtnClick()
        {
            SDKManager.Instance.ShowBanner("0");
            uiMgr.OnReplayButton();
            Debug.Log("OnRestartBtnClick");
        }
    }
}
