/*
 * Static extension helpers that keep no state: get or add a component, measure a RectTransform in
 * screen space, give an English ordinal suffix, wrap text by character count, and stack textures.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// 原来整理的扩展方法
/// </summary>
public static class MSExtentionMethos
{
    public static T GetOrAddComponent<T>(this GameObject go, string path = "") where T : Component
    {
        // An empty path means go itself; otherwise path is resolved under go's transform with
        // Transform.Find.
        GameObject target = string.IsNullOrEmpty(path) ? go : go.transform.Find(path).gameObject;
        T component = target.GetComponent<T>();
        return component != null ? component : target.AddComponent<T>();
    }

    public static Rect getWorldRect(this RectTransform transform)
    {
        var size = Vector2.Scale(transform.rect.size, transform.lossyScale);
        // Y is flipped against Screen.height so the origin is top-left, then the pivot offset is
        // removed; size 100x50, pivot (0.5,0.5), position (200,300), height 600 gives x 150, y
        // 275.
        var rect = new Rect(transform.position.x, Screen.height - transform.position.y, size.x, size.y);
        rect.x -= (transform.pivot.x * size.x);
        rect.y -= ((1.0f - transform.pivot.y) * size.y);
        return rect;
    }

    ///<summary>
    ///Generates an ordinal for the given value, e.g. 'th', 'st', 'nd', 'rd'
    ///</summary>
    public static string ToOrdinal(this long value)
    {
        string suffix = "th";
        // Only the suffix is returned; endings 11 to 13 keep "th", otherwise the last digit
        // decides, so 21 gives "st" and 112 "th".
        long remainder = value % 100;
        if (remainder < 11 || remainder > 13)
        {
            remainder = remainder % 10;
            switch (remainder)
            {
                case 1:
                    suffix = "st";
                    break;
                case 2:
                    suffix = "nd";
                    break;
                case 3:
                    suffix = "rd";
                    break;
                default:
                    break;
            }
        }

        return suffix;
    }

    ///<summary>
    ///Simple text wrapper, using char count
    ///</summary>
    public static string WrapText(this string sentence, int columnWidth)
    {
        string[] words = sentence.Split(' ');
        var sb = new StringBuilder();
        string line = string.Empty;
        foreach (String word in words)
        {
            // Length is checked before the word is added, so every line keeps a trailing space;
            // width 10 splits "aa bbb cccc dd" into "aa bbb " and "cccc dd ".
            if ((line + word).Length > columnWidth)
            {
                sb.AppendLine(line);
                line = String.Empty;
            }
            line += word + " ";
        }
        if (line.Length > 0)
        {
            sb.Append(line);
        }
        return sb.ToString();
    }

    public static Texture2D AlphaBlend(this Texture2D[] aBottom)
    {
        // The first texture is the bottom layer and is overwritten in place; each later one must
        // be readable and have at least as many pixels.
        Texture2D aFinal = aBottom[0];
        for (int i = 1; i < aBottom.Length; ++i)
        {
            Color[] bottomColors = aFinal.GetPixels();
            Color[] topColors = aBottom[i].GetPixels();

            int count = bottomColors.Length;
            Color[] aColor = new Color[count];

            for (int colorCount = 0; colorCount < count; ++colorCount)
            {
                Color bgColor = bottomColors[colorCount];
                Color topColor = topColors[colorCount];

                float topAlpha = topColor.a;
                float topTransparency = 1.0f - topColor.a;
                float finalAlpha = topAlpha + topTransparency * bgColor.a;

                // Half-transparent red over opaque blue gives alpha 1 and an even mix of both
                // colours.
                Color finalColor = (topColor * topAlpha + bgColor * bgColor.a * topTransparency) / finalAlpha;
                finalColor.a = finalAlpha;
                aColor[colorCount] = finalColor;
            }

            aFinal.SetPixels(aColor);
            aFinal.Apply();
        }

        return aFinal;
    }
}
