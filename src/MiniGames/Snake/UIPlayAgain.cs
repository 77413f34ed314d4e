/*
 * Game-over panel: it finds its child widgets once, then on SetScore compares the run's score with
 * the stored best, saves a new record, shows either the current-score or the high-score group, and
 * shows a percentile line for scores of 10 or more.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace MiniGames.Snake
{
    public class UIPlayAgain : MonoBehaviour
    {
        private GameObject _goScoreCurrent;
        private GameObject _goScoreHigh;
        private int _highScore;
        private Text _labelScoreCurrent;
        private Text _labelScoreHigh;
        private Text _labelOverHead;
        private bool _hasInit;
        public void Init()
        {
            // The flag keeps a second Init call from adding another click listener.
            if (!_hasInit)
            {
                transform.Find("ButtonHome").GetComponent<Button>().onClick.AddListener(OnBackHomeBtnClick);
                _goScoreCurrent = transform.Find("GoScoreCurrent").gameObject;
                _goScoreHigh = transform.Find("GoHighScore").gameObject;
                _labelScoreCurrent = transform.Find("TextScore").GetComponent<Text>();
                _labelScoreHigh = transform.Find("TextHighScore").GetComponent<Text>();
                _labelScoreHigh.text =string.Format("历史最高得分:{0}", _highScore);
                _labelOverHead = transform.Find("TextOverHead").GetComponent<Text>();
                _hasInit = true;
            }
        }

        private void OnBackHomeBtnClick()
        {
            // Going home only works when a SceneMgr instance exists; otherwise the click does
            // nothing.
            if (SceneMgr.Instance != null)
            {
                SceneMgr.Instance.LoadSceneAsync(E_SceneType.Start,true);
                Debug.Log("OnBackHomeBtnClick");
            }
        }

        public void SetScore(int score)
        {
            _highScore = Utils.GetBestScore();
            if (score > _highScore)
            {
                _goScoreCurrent.SetActive(false);
                _goScoreHigh.SetActive(true);
                _highScore = score;
                Utils.SetBestScore(score);
                _highScore = score;
            }
            else
            {
                _goScoreCurrent.SetActive(true);
                _goScoreHigh.SetActive(false);
            }
            _labelScoreCurrent.text = score.ToString();
            _labelScoreHigh.text = string.Format("历史最高得分:{0}", _highScore);
            _labelOverHead.text = "超越了" + GetOverHeadPercent(score) + "%的小伙伴";
            _labelOverHead.gameObject.SetActive(score>=10);
        }

        private string GetOverHeadPercent(int score)
        {
            score = Mathf.Max(score,0);
            // Natural-log curve capped at 99.9: a score of 10 gives 7.2 and 100 gives 70.3; below
            // 10 the line is hidden, which also covers 0, where Log returns negative infinity.
            return Mathf.Min((0.274f*Mathf.Log(score) - 0.559f)*100,99.9f).ToString("0.0");
        }
    }
}
