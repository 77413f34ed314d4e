using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 再玩一次面板基类：当前分/最高分、超越百分比、重新开始与返回大厅按钮
/// </summary>
public abstract class UIPlayAgainBase : MonoBehaviour
{
    protected const string BestScoreStrFormat = "历史最高得分:{0}";
    protected const string BeatPercentPeople = "超越了{0}%的小伙伴";

    protected GameObject _goScoreCurrent;
    protected GameObject _goScoreHigh;
    protected Text _labelScoreCurrent;
    protected Text _labelScoreHigh;
    protected Text _labelOverHead;
    protected Text _labelTips;
    private int _bestScore;
    private bool _hasInit;

    public void Init()
    {
        if (_hasInit)
        {
            return;
        }
        transform.Find("ButtonHome").GetComponent<Button>().onClick.AddListener(OnBackHomeBtnClick);
        transform.Find("ButtonRestart").GetComponent<Button>().onClick.AddListener(OnRestartBtnClick);
        _goScoreCurrent = transform.Find("GoScoreCurrent").gameObject;
        _goScoreHigh = transform.Find("GoHighScore").gameObject;
        _labelScoreCurrent = transform.Find("TextScore").GetComponent<Text>();
        _labelScoreHigh = transform.Find("TextHighScore").GetComponent<Text>();
        _labelOverHead = transform.Find("TextOverHead").GetComponent<Text>();
        _labelTips = transform.Find("TextTips").GetComponent<Text>();
        _hasInit = true;
        OnInit();
    }

    protected virtual void OnInit()
    {
    }

    protected abstract void OnRestartBtnClick();

    private void OnBackHomeBtnClick()
    {
        if (SceneMgr.Instance != null)
        {
            SceneMgr.Instance.LoadSceneAsync(E_SceneType.Hall, true);
        }
    }

    public virtual void SetScore(int score)
    {
        bool isBest = score > _bestScore;
        _bestScore = Mathf.Max(score, _bestScore);
        _goScoreCurrent.SetActive(!isBest);
        _goScoreHigh.SetActive(isBest);
        _labelScoreCurrent.text = score.ToString();
        _labelScoreHigh.text = string.Format(BestScoreStrFormat, _bestScore);
        _labelOverHead.text = string.Format(BeatPercentPeople, GetOverHeadPercent(score));
        _labelOverHead.gameObject.SetActive(score >= 10);
    }

    protected virtual string GetOverHeadPercent(int score)
    {
        return Mathf.Min(Mathf.Max(score, 0) * 0.5f, 99.9f).ToString("0.0");
    }
}
