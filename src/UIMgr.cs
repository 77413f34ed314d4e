/*
 * Keeps one FairyGUI window per E_UIType. Each window is created on first request by a switch over
 * the known types and cached in _dicUI. ShowUI and HideUI go through that cache. DisposeUI_Star
 * hides, disposes and forgets every cached window whose type name begins with Star_. Instance is
 * null until this component's Awake has run.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniGamesStar;

/// <summary>
/// FairyGUI 界面管理：按 E_UIType 创建、显示、隐藏界面
/// </summary>
public class UIMgr : MonoBehaviour
{
    public static UIMgr Instance { get; private set; }

    private Dictionary<E_UIType, UIBase> _dicUI = new Dictionary<E_UIType, UIBase>();

    private void Awake()
    {
        Instance = this;
    }

    public void PreLoadUI()
    {
        GetUI(E_UIType.Tip).Init();
    }

    public UIBase GetUI(E_UIType uiType)
    {
        UIBase ui;
        // Creation is lazy: the first call builds and caches the window, and later calls return
        // the same object.
        if (!_dicUI.TryGetValue(uiType, out ui))
        {
            ui = CreateUI(uiType);
            _dicUI.Add(uiType, ui);
        }
        return ui;
    }

    private UIBase CreateUI(E_UIType uiType)
    {
        switch (uiType)
        {
            case E_UIType.Tip:
                return new UITip(uiType);
            case E_UIType.Star_Main:
                return new UIMain(uiType);
            case E_UIType.Star_Game:
                return new UIGame(uiType);
            case E_UIType.Star_Setting:
                return new UISetting(uiType);
            case E_UIType.Star_Reward:
                return new UIReward(uiType);
            case E_UIType.Star_Fail:
                return new UIFail(uiType);
            case E_UIType.Star_JiaYou:
                return new UIJiaYou(uiType);
        }
        return null;
    }

    public void ShowUI(E_UIType uiType)
    {
        UIBase ui = GetUI(uiType);
        if (!ui.isShowing)
        {
            ui.Show();
        }
    }

    public void HideUI(E_UIType uiType)
    {
        UIBase ui;
        if (_dicUI.TryGetValue(uiType, out ui) && ui.isShowing)
        {
            ui.Hide();
        }
    }

    /// <summary>
    /// 离开消灭星星时销毁其界面
    /// </summary>
    public void DisposeUI_Star()
    {
        // The keys are copied into a new list first, because removing from a Dictionary while
        // enumerating its Keys throws InvalidOperationException.
        foreach (E_UIType uiType in new List<E_UIType>(_dicUI.Keys))
        {
            if (uiType.ToString().StartsWith("Star_"))
            {
                _dicUI[uiType].HideImmediately();
                _dicUI[uiType].Dispose();
                _dicUI.Remove(uiType);
            }
        }
    }

    /// <summary>
    /// UITip.ShowTip calls this through Invoke by its name, so it must take no arguments and keep
    /// this exact name.
    /// </summary>
    private void HideTipIfDue()
    {
        UITip.Instance.HideIfDue();
    }
}
