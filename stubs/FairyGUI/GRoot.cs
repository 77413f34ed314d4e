// Stand-in for FairyGUI (a UI renderer): root, windows, packages and settings; nothing is drawn or loaded.
using System.Collections.Generic;
using FairyGUI.Utils;
using UnityEngine;

namespace FairyGUI
{
    public class GRoot : GComponent
    {
        static GRoot _inst;
        public static GRoot inst { get { return _inst ?? (_inst = new GRoot()); } }
        // A new run of the engine starts with an empty stage.
        static GRoot() { Engine.ResetStatics += () => _inst = null; }
        public static float contentScaleFactor = 1;

        public float soundVolume { get; set; } = 1;
        public AudioClip lastSound { get; private set; }
        public float lastSoundVolume { get; private set; }

        public GRoot()
        {
            name = "GRoot";
            width = Screen.width;
            height = Screen.height;
        }

        public void SetContentScaleFactor(int designResolutionX, int designResolutionY, UIContentScaler.ScreenMatchMode screenMatchMode)
        {
            float scaleX = Screen.width / (float)designResolutionX;
            float scaleY = Screen.height / (float)designResolutionY;
            if (screenMatchMode == UIContentScaler.ScreenMatchMode.MatchWidth) contentScaleFactor = scaleX;
            else if (screenMatchMode == UIContentScaler.ScreenMatchMode.MatchHeight) contentScaleFactor = scaleY;
            else contentScaleFactor = System.Math.Min(scaleX, scaleY);
            width = Screen.width / contentScaleFactor;
            height = Screen.height / contentScaleFactor;
        }

        public void PlayOneShotSound(AudioClip clip, float volumeScale = 1)
        {
            if (clip == null || soundVolume * volumeScale <= 0) return;
            lastSound = clip;
            lastSoundVolume = soundVolume * volumeScale;
        }

        public void ShowWindow(Window win) { AddChild(win); }
        public void HideWindow(Window win) { win.Hide(); }

        public void HideWindowImmediately(Window win, bool dispose = false)
        {
            if (win.parent == this) RemoveChild(win, dispose);
            else if (dispose) win.Dispose();
        }
    }

    public class Window : GComponent
    {
        GComponent _contentPane;
        bool _inited;
        /// <summary>
        /// This flag is only stored. FairyGUI shows a modal layer behind a modal window, and
        /// nothing here does that.
        /// </summary>
        public bool modal;

        public GComponent contentPane
        {
            get { return _contentPane; }
            set
            {
                if (_contentPane == value) return;
                if (_contentPane != null) RemoveChild(_contentPane);
                _contentPane = value;
                if (value == null) return;
                AddChild(value);
                if (string.IsNullOrEmpty(name)) name = value.name;
            }
        }

        public bool isShowing { get { return parent != null; } }

        public void Show() { GRoot.inst.ShowWindow(this); }
        public void Hide() { if (isShowing) DoHideAnimation(); }
        public void HideImmediately() { GRoot.inst.HideWindowImmediately(this); }
        public void BringToFront() { GRoot.inst.AddChild(this); }
        public void Center() { x = (GRoot.inst.width - width) / 2; y = (GRoot.inst.height - height) / 2; }
        public void MakeFullScreen() { width = GRoot.inst.width; height = GRoot.inst.height; }

        public void Init()
        {
            if (_inited) return;
            _inited = true;
            OnInit();
            if (isShowing) DoShowAnimation();
        }

        protected virtual void OnInit() { }
        protected virtual void OnShown() { }
        protected virtual void OnHide() { }
        protected virtual void DoShowAnimation() { OnShown(); }
        protected virtual void DoHideAnimation() { HideImmediately(); }

        internal void AddedToStage()
        {
            if (!_inited) Init();
            else DoShowAnimation();
        }

        internal void RemovedFromStage() { OnHide(); }
    }

    public class UIContentScaler
    {
        public enum ScreenMatchMode { MatchWidthOrHeight, MatchWidth, MatchHeight }
    }

    public static class UIConfig
    {
        public static string defaultFont = string.Empty;
        public static AudioClip buttonSound;
        public static float buttonSoundVolumeScale = 1;
    }

    public class BaseFont
    {
        public string name;
    }

    public static class FontManager
    {
        static readonly Dictionary<string, BaseFont> _fonts = new Dictionary<string, BaseFont>();

        public static void RegisterFont(BaseFont font, string alias = null)
        {
            _fonts[font.name] = font;
            if (alias != null) _fonts[alias] = font;
        }

        public static BaseFont GetFont(string name)
        {
            BaseFont font;
            if (!_fonts.TryGetValue(name, out font)) _fonts[name] = font = new BaseFont { name = name };
            return font;
        }
    }

    // Packages are names only: no files are read, and objects made from them are blank.
    public class UIPackage
    {
        static readonly List<UIPackage> _packages = new List<UIPackage>();
        public static XML stringsSource { get; private set; }

        public string name { get; private set; }
        /// <summary>
        /// The id equals the name here. FairyGUI reads a separate id from the package file.
        /// </summary>
        public string id { get { return name; } }
        public string assetPath { get; private set; }

        public static UIPackage AddPackage(string assetPath)
        {
            UIPackage pkg = _packages.Find(p => p.assetPath == assetPath);
            if (pkg != null) return pkg;
            pkg = new UIPackage { assetPath = assetPath, name = assetPath.Substring(assetPath.LastIndexOf('/') + 1) };
            _packages.Add(pkg);
            return pkg;
        }

        public static UIPackage GetByName(string name) { return _packages.Find(p => p.name == name); }

        public static void RemovePackage(string packageIdOrName)
        {
            UIPackage pkg = GetByName(packageIdOrName);
            if (pkg == null) throw new System.Exception("FairyGUI: invalid package name/id: " + packageIdOrName);
            _packages.Remove(pkg);
        }

        public static void RemoveAllPackages() { _packages.Clear(); }

        public static GObject CreateObject(string pkgName, string resName)
        {
            UIPackage pkg = GetByName(pkgName);
            return pkg == null ? null : pkg.CreateObject(resName);
        }

        /// <summary>
        /// Any resName gives a new blank GComponent, even one the package does not have. FairyGUI
        /// gives null for an unknown resource.
        /// </summary>
        public GObject CreateObject(string resName) { return new GComponent { name = resName }; }

        public static string GetItemURL(string pkgName, string resName)
        {
            return GetByName(pkgName) == null ? null : "ui://" + pkgName + "/" + resName;
        }

        public static void SetStringsSource(XML source) { stringsSource = source; }
    }
}
