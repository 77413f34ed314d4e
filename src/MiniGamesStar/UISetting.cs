/*
 * Settings popup for the star game. Showing it pauses the match and syncs the sound toggle and the
 * two click-mode buttons from SoundMgr and ModuleStar; hiding it resumes the match. Each click
 * first writes the new setting through ModuleStar and then redraws by reading the stored state
 * again, so what is shown follows the stored value rather than the click. The main-menu button
 * hides this panel and, after the animation, hides the game UI and shows the main UI.
 */
using UnityEngine;
using FairyGUI;
using SeldeNex;
using I2.Loc;

namespace MiniGamesStar
{
    public class UISetting : UIBase
    {
        Controller _controllerSound;
        GButton _btnModeClickOne;
        GButton _btnModeClickTwo;

        public override string PackageResPath => "Star/UI";

        public UISetting(E_UIType uiType) : base(uiType)
        {

        }

        protected override void OnShown()
        {
            ShowAnim();

            MatchMgr.IsPauseMatch = true;

            ShowSoundSetting();
            ShowClickMode();

        }

        protected override void OnHide()
        {
            MatchMgr.IsPauseMatch = false;

        }
        protected override void OnMyInitUI()
        {

            contentPane.GetChild("BtnClose").onClick.Add(OnBtnCloseClick);



            GButton btnBackMainMenu = contentPane.GetChild("BtnMainMenu").asButton;
            btnBackMainMenu.title = LocalizationManager.GetTranslation("飞刀手/主界面");
            btnBackMainMenu.onClick.Add(OnBtnBackMainMenuClick);

            GButton btnSound = contentPane.GetChild("BtnSound").asButton;
            // Controller "c1" on the sound button switches between the "open" and "close" pages
            // chosen by ShowSoundSetting.
            _controllerSound = btnSound.GetController("c1");
            btnSound.onClick.Add(OnBtnOpenSoundClick);



            _btnModeClickOne = contentPane.GetChild("BtnClickModeOne").asButton;
            _btnModeClickOne.onClick.Add(OnModeOneClick);

            _btnModeClickTwo = contentPane.GetChild("BtnClickModeTwo").asButton;
            _btnModeClickTwo.onClick.Add(OnModeTwoClick);


        }


        void ShowSoundSetting()
        {
            if (SoundMgr.Sound)
                _controllerSound.SetSelectedPage("open");
            else
                _controllerSound.SetSelectedPage("close");
        }

        void ShowClickMode()
        {
            // Exactly one of the two mode buttons is selected at a time, and IsTouchTwiceMode
            // decides which.
            _btnModeClickOne.selected = !ModuleStar.Instance.IsTouchTwiceMode;
            _btnModeClickTwo.selected = ModuleStar.Instance.IsTouchTwiceMode;
        }

        void OnBtnCloseClick()
        {
            HideAnim(null);
        }

        void OnBtnBackMainMenuClick()
        {
            HideAnim(BackMainMenu);
        }

        void BackMainMenu()
        {

            // The star objects are hidden and ModuleStar's HasGame flag is set before the game UI
            // is swapped for the main menu.
            SingletonMono<MatchMgr>.Instance.ShowOrHideStar(false);
            ModuleStar.Instance.HasGame = true;
            UIMgr.Instance.HideUI(E_UIType.Star_Game);
            UIMgr.Instance.ShowUI(E_UIType.Star_Main);
        }

        void OnBtnOpenSoundClick()
        {
            // The new state is the inverse of SoundMgr.Sound as read now. ShowSoundSetting then
            // reads SoundMgr.Sound again, so the page follows whatever SetOpenAudio actually
            // stored.
            bool isOpen = !SoundMgr.Sound;
            ModuleStar.Instance.SetOpenAudio(isOpen);
            ShowSoundSetting();
        }

        void OnModeOneClick()
        {
            ModuleStar.Instance.SetTouchMode(false);
            ShowClickMode();
            // Any pending two-touch selection is cleared on every mode click, including a click
            // that reselects the current mode.
            TouchMgr.Instance.ClearSelectTwoMode();
        }

        void OnModeTwoClick()
        {
            ModuleStar.Instance.SetTouchMode(true);
            ShowClickMode();
            TouchMgr.Instance.ClearSelectTwoMode();
        }
    }



}
