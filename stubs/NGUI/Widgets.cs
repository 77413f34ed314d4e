// Stand-in for NGUI (a Unity UI toolkit, plain stand-in): widgets, panels and labels hold their colour,
// alpha and size; the colour picker and the progress bar run their onChange callbacks with `current` set.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100, height = 100;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UIPanel : MonoBehaviour
{
    float mAlpha = 1f;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }
}

/// A label of one line laid out across its width, centred on its transform; [url=…]…[/url] marks links.
public class UILabel : UIWidget
{
    static readonly Regex Link = new Regex(@"\[url=([^\]]*)\](.*?)\[/url\]");
    public string text = string.Empty;

    public string GetUrlAtPosition(Vector3 worldPos)
    {
        Vector3 local = transform.InverseTransformPoint(worldPos);
        if (Mathf.Abs(local.x) > width * 0.5f || Mathf.Abs(local.y) > height * 0.5f) return null;
        int length = Link.Replace(text, "$2").Length;
        int index = (int)((local.x / width + 0.5f) * length);
        int visibleAt = 0, last = 0;
        foreach (Match m in Link.Matches(text))
        {
            visibleAt += m.Index - last;
            if (index >= visibleAt && index < visibleAt + m.Groups[2].Length) return m.Groups[1].Value;
            visibleAt += m.Groups[2].Length;
            last = m.Index + m.Length;
        }
        return null;
    }
}

public class UITweener : MonoBehaviour
{
    public float duration = 1f;
}

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;
    public UnityEvent onChange = new UnityEvent();
    float mValue;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            current = this;
            onChange.Invoke();
            current = null;
        }
    }
}

public class UIColorPicker : MonoBehaviour
{
    public static UIColorPicker current;
    public UnityEvent onChange = new UnityEvent();
    Color mValue = Color.white;

    public Color value
    {
        get { return mValue; }
        set
        {
            mValue = value;
            current = this;
            onChange.Invoke();
            current = null;
        }
    }
}

/// The item of NGUI's inventory example; an attachment point names the equipment slot it holds.
public class InvBaseItem
{
    public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket }
}

public static class NGUITools
{
    /// A copy of prefab as a child of parent, at the parent's origin, on the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        Transform t = go.transform;
        t.SetParent(parent.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }

    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        if (obj is GameObject go) go.transform.SetParent(null);
        Object.Destroy(obj);
    }
}
