using UnityEngine;

// Attaching this script to a UILabel will automatically enable it to handle URLs within the label.

public class OpenURLOnClick : MonoBehaviour { void OnClick () { UILabel lbl = GetComponent<UILabel>(); if (lbl != null) { string url = lbl.GetUrlAtPosition(UICamera.lastWorldPosition); if (!string.IsNullOrEmpty(url)) Application.OpenURL(url); } } }
