/*
 * Shows a floating tip for 1.5 seconds. Each ShowTip moves the hide deadline forward and schedules
 * a check. HideIfDue hides the tip only once the newest deadline has passed, so a check scheduled
 * by an earlier tip does not cut a later tip short.
 */
using FairyGUI;
using UnityEngine;

/// <summary>
/// 飘字提示
/// </summary>
public class UITip : UIBase
{
    public static UITip Instance
    {
        get { return UIMgr.Instance.GetUI(E_UIType.Tip) as UITip; }
    }

    private const float ShowTime = 1.5f;
    private GTextField _labelTip;
    private float _hideTime;

    public UITip(E_UIType uiType) : base(uiType)
    {
    }

    protected override void OnMyInitUI()
    {
        _labelTip = contentPane.GetChild("LabelTip").asTextField;
    }

    public void ShowTip(string tip)
    {
        UIMgr.Instance.ShowUI(UIType);
        _labelTip.text = tip;
        _hideTime = Time.unscaledTime + ShowTime;
        UIMgr.Instance.Invoke("HideTipIfDue", ShowTime);
    }

    public void HideIfDue()
    {
        if (Time.unscaledTime >= _hideTime - 0.01f)
        {
            HideSelf();
        }
    }
}
