/*
 * Base class for the play-again panel. Init finds the buttons and score texts by child name, wires
 * Home to load the Hall scene and Restart to the subclass, and does its work only once. Subclasses
 * fill in the texts through SetScore and GetOverHeadPercent.
 */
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
    private bool _hasInit;

    public void Init()
    {
        // This guard stops the click listeners from being added twice, which would make each click
        // run its handler twice.
        if (_hasInit)
        {
            return;
        }
        // Find with a plain name searches only direct children; a missing child gives null, and
        // the following call then throws.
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
        SceneMgr.Instance.LoadSceneAsync(E_SceneType.Hall, true);
    }

    public abstract void SetScore(int score);

    protected abstract string GetOverHeadPercent(int score);
}
