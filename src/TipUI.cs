/*
 * Drives a shared tip panel that other code controls only through EventDispatcher messages. Awake
 * finds the title, the content and three buttons under Panel, then subscribes. ShowTip shows the
 * positive and negative buttons, ShowDialog shows only the confirm button, and each handler closes
 * the panel when its callback is null. Disabling the panel resets the texts and strips the button
 * listeners, and OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TipUI : MonoBehaviour
{
    private Text textTitle;
    private Text textContent;
    private Button buttonPositive;
    private Button buttonNegative;
    private Button buttonConfirm;

    /// <summary>
    /// Handlers are registered in Awake rather than OnEnable, so they stay subscribed while the
    /// panel is inactive; the panel must have been active once for Awake to run.
    /// </summary>
    void Awake()
    {
        InitUIOnAwake();
        InitListenerOnAwake();
    }
    private void InitUIOnAwake()
    {
        // Each child path must exist and carry the component, or Find returns null and the
        // GetComponent call throws.
        textTitle = transform.Find("Panel/TextTitle").GetComponent<Text>();
        textContent = transform.Find("Panel/TextContent").GetComponent<Text>();
        buttonPositive = transform.Find("Panel/ButtonPositive").GetComponent<Button>();
        buttonNegative = transform.Find("Panel/ButtonNegative").GetComponent<Button>();
        buttonConfirm = transform.Find("Panel/ButtonConfirm").GetComponent<Button>();
    }

    private void InitListenerOnAwake()
    {
        EventDispatcher.AddListener<string, string>(GameCore.EMessageType.InitTipButtonText, InitTipButtontext);
        EventDispatcher.AddListener<string, string, DelPositive, DelNegative>(GameCore.EMessageType.ShowTip, ShowTip);
        EventDispatcher.AddListener<string, string, DelPositive>(GameCore.EMessageType.ShowDialog, ShowDialog);
        EventDispatcher.AddListener(GameCore.EMessageType.CloseTip, CloseTip);
    }

    /// <summary>
    /// Listeners are stripped on disable so that a callback set for one prompt cannot fire on the
    /// next.
    /// </summary>
    private void OnDisable()
    {
        textTitle.text = "提示";
        textContent.text = "内容";
        buttonPositive.onClick.RemoveAllListeners();
        buttonNegative.onClick.RemoveAllListeners();
        buttonConfirm.onClick.RemoveAllListeners();
    }

    private void InitTipButtontext(String posBtnText, String negBtnText)
    {
        buttonPositive.GetComponentInChildren<Text>().text = posBtnText;
        // The confirm button shares the positive label.
        buttonConfirm.GetComponentInChildren<Text>().text = posBtnText;
        buttonNegative.GetComponentInChildren<Text>().text = negBtnText;
    }

    private void ShowDialog(String title, String content, DelPositive positive = null)
    {
        buttonPositive.onClick.RemoveAllListeners();
        buttonNegative.onClick.RemoveAllListeners();
        buttonConfirm.onClick.RemoveAllListeners();
        buttonPositive.gameObject.SetActive(false);
        buttonNegative.gameObject.SetActive(false);
        buttonConfirm.gameObject.SetActive(true);
        textTitle.text = title;
        textContent.text = content;
        buttonConfirm.onClick.AddListener(() =>
        {
            if (positive != null)
                positive();
            else
                CloseTip();
        });
    }

    private void ShowTip(string title, string content, DelPositive positive = null, DelNegative negative = null)
    {
        // Confirm listeners are not cleared here; the button is hidden instead, and OnDisable or
        // ShowDialog clears them.
        buttonPositive.onClick.RemoveAllListeners();
        buttonNegative.onClick.RemoveAllListeners();
        buttonPositive.gameObject.SetActive(true);
        buttonNegative.gameObject.SetActive(true);
        buttonConfirm.gameObject.SetActive(false);
        textTitle.text = title;
        textContent.text = content;
        buttonPositive.onClick.AddListener(() =>
        {
            // A null callback falls back to CloseTip, which deactivates the panel and so triggers
            // the OnDisable reset.
            if (positive != null)
                positive();
            else
                CloseTip();
        });
        buttonNegative.onClick.AddListener(() =>
        {
            if (negative != null)
                negative();
            else
                CloseTip();
        });
    }

    private void CloseTip()
    {
        this.gameObject.SetActive(false);
    }


    private void OnDestroy()
    {
        EventDispatcher.RemoveListener<string, string>(GameCore.EMessageType.InitTipButtonText, InitTipButtontext);
        EventDispatcher.RemoveListener<string, string, DelPositive, DelNegative>(GameCore.EMessageType.ShowTip, ShowTip);
        EventDispatcher.RemoveListener<string, string, DelPositive>(GameCore.EMessageType.ShowDialog, ShowDialog);
        EventDispatcher.RemoveListener(GameCore.EMessageType.CloseTip, CloseTip);
    }
}
