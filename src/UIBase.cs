/*
 * Base class for FairyGUI windows. The constructor fixes the UI type and the window name. OnInit
 * loads the package at PackageResPath, builds the content pane from the component named after the
 * enum value, and then calls OnMyInitUI for subclasses. HideAnim plays the hide transition and
 * hides the window through UIMgr only after the transition ends.
 */
using System;
using FairyGUI;

/// <summary>
/// FairyGUI 界面基类：按 E_UIType 从包中创建界面
/// </summary>
public class UIBase : Window
{
    public E_UIType UIType { get; private set; }

    public virtual string PackageResPath
    {
        get { return "Star/UI"; }
    }

    public UIBase(E_UIType uiType)
    {
        UIType = uiType;
        name = uiType.ToString();
    }

    protected override void OnInit()
    {
        UIPackage package = UIPackage.AddPackage(PackageResPath);
        contentPane = UIPackage.CreateObject(package.name, UIType.ToString()).asCom;
        OnMyInitUI();
    }

    protected virtual void OnMyInitUI()
    {
    }

    /// <summary>
    /// 打开动画
    /// </summary>
    public void ShowAnim()
    {
        contentPane.GetTransition("AnimShow").Play();
    }

    /// <summary>
    /// 关闭动画，结束后关闭界面
    /// </summary>
    public void HideAnim(Action onDone)
    {
        contentPane.GetTransition("AnimHide").Play(() =>
        {
            HideSelf();
            if (onDone != null)
            {
                onDone();
            }
        });
    }

    public void HideSelf()
    {
        UIMgr.Instance.HideUI(UIType);
    }
}
