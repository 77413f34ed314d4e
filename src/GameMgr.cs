/*
 * Bootstraps the game once and keeps it alive across scene loads. Awake registers the static
 * Instance, fixes frame rate, vsync and screen sleep, and sets up FairyGUI fonts, packages and
 * scaling. It then adds the manager components plus an EventMgr on a cloned object, initialises
 * DOTween and the random seed, decides whether a banner fits and attaches Login to the scene's
 * Login object. Start preloads UI through UIMgr, Update ticks the shared TimerManager every frame,
 * and ChangeLanguage switches FairyGUI strings, the I2 language and the default font together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SeldeNex;
using DG.Tweening;
using FairyGUI;
using FairyGUI.Utils;
using System;

public class GameMgr : MonoBehaviour
{
    public static GameMgr Instance { get; private set; }
    public static bool IsLoginSuccess = false;
    public static bool IsLogining = false;
    public GameObject GoEventMgr;
    public AudioClip AudioBtnClick;
    public bool IsUseUnityAds = false;
    public bool IsUseGoogleAds = false;
    public bool IsUsePolyAds = false;
    public bool IsShowBanner = true;
    public float HallShowPopUpTimer;
    /// <summary>
    /// Parsed language XML cached by language name, so each file is loaded from Resources at most
    /// once; 3 is only the starting capacity.
    /// </summary>
    private Dictionary<string, XML> _dicLanguageRes = new Dictionary<string, XML>(3);
    public bool IsChinese = true;
    private void LateUpdate()
    {
        // Escape calls SDKManager.Exit only in the scene named "Hall"; in other scenes it only
        // logs.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("单击退出");
            if (SceneManager.GetActiveScene().name.Equals("Hall"))
            {
                SDKManager.Instance.Exit();
            }
        }
    }
    private void Awake()
    {
        Instance = this;
        Application.runInBackground = true;
        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 0;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        DontDestroyOnLoad(gameObject);
        SetFGUI();
        // Start relies on this call having added UIMgr during Awake, because it uses
        // UIMgr.Instance.
        StartGame();
        DOTween.Init();
        DOTween.SetTweensCapacity(1000, 300);
        // The cast keeps only the low 32 bits of the tick count as the seed.
        UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);
        InitAds();
        GameObject.Find("Login").AddComponent<Login>();
        // Set to 100 seconds after startup.
        HallShowPopUpTimer = Time.time + 100;
    }
    private void InitAds() 
    {
        IsShowBanner = true;
        // A banner is shown only when height divided by width is at least 1.45: 1920 by 1080 gives
        // 1.78 and keeps it, 1280 by 960 gives 1.33 and hides it.
        if (Screen.height*1.0f/ Screen.width < 1.45f)
        {
            IsShowBanner = false;
        }
    }
    void SetFGUI() 
    {
        AddPreLoadPackages();
        UIConfig.defaultFont = "minijz";
        FontManager.RegisterFont(FontManager.GetFont("agencyb"),"Agency FB Bold");
        // The UI is laid out for 720 by 1280 and scaled to fit the real screen.
        GRoot.inst.SetContentScaleFactor(720, 1280, UIContentScaler.ScreenMatchMode.MatchWidthOrHeight);
        GRoot.inst.soundVolume = SoundMgr.Sound ? 1 : 0;
    }
    void AddPreLoadPackages()
    {
        UIPackage.AddPackage("Star/UI/Res_Common");
        UIPackage.AddPackage("Star/UI/Res_Component");
    }
    void StartGame() 
    {
        gameObject.AddComponent<AppMgr>();
        gameObject.AddComponent<SceneMgr>();
        gameObject.AddComponent<ResMgr>();
        gameObject.AddComponent<UIMgr>();
        gameObject.AddComponent<SoundMgr>();

        Instantiate(GoEventMgr).AddComponent<EventMgr>();

    }

    private void Start()
    {
        UIMgr.Instance.PreLoadUI();
    }

    private void Update()
    {
        Singleton<TimerManager>.Instance.Update();
    }

    public void ChangeLanguage(string languageName)
    {
        // Returns early, leaving everything unchanged, if I2 does not know the language.
        if (!I2.Loc.LocalizationManager.HasLanguage(languageName,true,true,true))return;

        XML l_dataXML = null;

        if (!_dicLanguageRes.TryGetValue(languageName, out l_dataXML))
        {
            TextAsset l_textAsset = Resources.Load<TextAsset>("Languages/" + languageName);

            if (l_textAsset != null)
            {
                l_dataXML = new XML(l_textAsset.text);
                _dicLanguageRes.Add(languageName, l_dataXML);
            }
        }

        // A missing Languages asset leaves the FairyGUI strings source as it was, but the
        // language, font and IsChinese below still switch.
        if (l_dataXML != null)
        {
            UIPackage.SetStringsSource(l_dataXML);
        }

        I2.Loc.LocalizationManager.CurrentLanguage = languageName;
        // Only the exact name "Chinese" selects minijz and lanuageValue 0; every other language
        // uses Arial and 1.
        if (languageName == "Chinese")
        {
            UIConfig.defaultFont = "minijz";
            IsChinese = true;
        }
        else
        {
            UIConfig.defaultFont = "Arial";
            IsChinese = false;
        }
        ReliveData.lanuageValue = IsChinese ? 0 : 1;
    }
    void OnLoadScene()
    {
        UIConfig.buttonSound = AudioBtnClick;
    }
    void OnDestroy()
    {
        if (Singleton<TimerManager>.Instance != null)
        {
            Singleton<TimerManager>.Instance.OnApplicationQuit();
        }
    }

    IEnumerator ShowAdBanner()
    {
        yield return 0;
    }
    public virtual void OnApplicationPause(bool pause)
    {
        // Saves PlayerPrefs on both pause and resume.
        PlayerPrefs.Save();
        if (!pause)
        {
            Timer.Schedule(this, 0.5f, () => 
            {
                return;
            });
        }
    }
}
