/*
 * Lazily builds a persistent canvas holding one image. GotoScene fades that image to black, loads
 * the scene asynchronously, then fades back and hides the image. The fades use unscaled time, so
 * they keep running while timeScale is zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 场景切换淡入淡出
/// </summary>
public class ScreenFader : MonoBehaviour
{
    private static ScreenFader _instance;
    public float fadeTime = 0.3f;
    private Image _image;

    public static ScreenFader instance
    {
        get
        {
            if (_instance == null)
            {
                // A sortingOrder of 1000 draws this canvas above any canvas with a lower order.
                GameObject go = new GameObject("ScreenFader", typeof(RectTransform), typeof(Canvas));
                go.GetComponent<Canvas>().sortingOrder = 1000;
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<ScreenFader>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        GameObject goImage = new GameObject("Image", typeof(RectTransform));
        goImage.transform.SetParent(transform, false);
        _image = goImage.AddComponent<Image>();
        _image.color = Color.clear;
        goImage.SetActive(false);
    }

    public void GotoScene(E_SceneType sceneType)
    {
        // Stopping a running fade first means a second call restarts from the current alpha
        // instead of two fades fighting over the image.
        StopAllCoroutines();
        StartCoroutine(Fade(sceneType.ToString()));
    }

    private IEnumerator Fade(string sceneName)
    {
        _image.gameObject.SetActive(true);
        yield return FadeTo(1f);
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
        while (operation != null && !operation.isDone)
        {
            yield return null;
        }
        yield return FadeTo(0f);
        _image.gameObject.SetActive(false);
    }

    private IEnumerator FadeTo(float alpha)
    {
        float start = _image.color.a;
        // With fadeTime 0.3 and a start of 0, t = 0.15 gives alpha 0.5. The assignment after the
        // loop lands exactly on the target.
        for (float t = 0; t < fadeTime; t += Time.unscaledDeltaTime)
        {
            _image.color = new Color(0, 0, 0, Mathf.Lerp(start, alpha, t / fadeTime));
            yield return null;
        }
        _image.color = new Color(0, 0, 0, alpha);
    }
}
