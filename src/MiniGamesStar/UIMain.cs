/*
 * Runs the start screen. It plays two particle effects created from GameMgrStar prefabs and shows
 * the high score and coins. A Continue page appears when ModuleStar has a game in progress, and a
 * New Game page otherwise. Starting or continuing hides this screen, opens the match screen and
 * has MatchMgr create stars; a new game first resets level, score and HasGame. The screen also
 * toggles sound and can return to the Hall scene.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using FairyGUI;
using I2.Loc;

namespace MiniGamesStar
{
    /// <summary>
    /// 消灭星星开始页面
    /// </summary>
    public class UIMain : UIBase
    {
        public override string PackageResPath
        {
            get
            {
                return "Star/UI";
            }
        }

        private GGraph _graphEffectPoints;  // 特效 点
        private GGraph _graphEffectStar;    // 特效 星星
        private Controller _controller;
        private ParticleSystem _particlePoints;
        private ParticleSystem _particleStar;
        private GTextField _labelHighScore; // 显示最高分
        private GTextField _labelCoin;      // 显示星星数
        private Transition _animNewGameBtn;
        private Controller _controllerSound;
        public UIMain(E_UIType uiType) : base(uiType)
        {
        }
        protected override void OnMyInitUI()
        {
            _graphEffectPoints = this.contentPane.GetChild("PointsParticles").asGraph;
            _graphEffectStar = this.contentPane.GetChild("StarsParticles").asGraph;
            // Each effect is a new copy of a GameMgrStar prefab. A GoWrapper wraps it as the
            // native object of a placeholder graph, so the particles draw inside the UI.
            var particlePoints = Object.Instantiate(GameMgrStar.Instance.ParticlePoint);
            _particlePoints = particlePoints.GetComponent<ParticleSystem>();
            _graphEffectPoints.SetNativeObject(new GoWrapper(particlePoints));
            var particleStar = Object.Instantiate(GameMgrStar.Instance.ParticleStar);
            _particleStar = particleStar.GetComponent<ParticleSystem>();
            _graphEffectStar.SetNativeObject(new GoWrapper(particleStar));
            _controller = this.contentPane.GetController("c1");
            this.contentPane.GetChild("BtnStartFirst").onClick.Add(OnBtnStartNewGameClick);
            this.contentPane.GetChild("BtnContinue").onClick.Add(OnBtnContinueGameClick);
            _labelHighScore = this.contentPane.GetChild("LabelHighScore").asTextField;
            var comNum = this.contentPane.GetChild("ComStarNum").asCom;
            _labelCoin = comNum.GetChild("LabelStarNum").asTextField;
            _animNewGameBtn = this.contentPane.GetTransition("AnimBtnStartGame");
            this.contentPane.GetChild("BtnHome").onClick.Add(OnBtnBackHomeClick);
            var btnSound = this.contentPane.GetChild("BtnSound").asButton;
            btnSound.onClick.Add(OnSoundBtnClick);
            _controllerSound = btnSound.GetController("c1");
        }
        protected override void OnShown()
        {
            ShowSoundBtnStatus();
            // Play(false) starts only this particle system, not its children.
            _particlePoints.Play(false);
            _particleStar.Play(false);
            _labelHighScore.text = string.Format(LocalizationManager.GetTranslation("消灭星星/最高分:{0}"), ModuleStar.Instance.HighScore);
            _labelCoin.text = ModuleStar.Instance.Coin.ToString();
            // The controller page is chosen from HasGame. The New Game button animation loops only
            // on the New Game page and is reset to its end state on the Continue page.
            if (ModuleStar.Instance.HasGame)
            {
                _animNewGameBtn.Stop(true, false);
                _controller.SetSelectedPage("HasGame");
                Debug.Log("HasGame");
                SDKManager.Instance.ShowBanner("0");
                SDKManager.Instance.ShowInters();
            }
            else
            {
                _animNewGameBtn.Play(-1, 0, null);
                _controller.SetSelectedPage("NewGame");
                Debug.Log("NewGame");
            }
            // The match is paused and its stars are hidden while this screen covers it.
            MatchMgr.IsPauseMatch = true;// 暂停，背后的粒子不赶动
            SeldeNex.SingletonMono<MatchMgr>.Instance.ShowOrHideStar(false);
        }
        private void OnBtnStartNewGameClick()
        {
            
            Debug.Log("OnBtnStartNewGameClick:播放插屏广告");
            // A new game starts from level 1 with score and LevelBeginScore at 0 before entering
            // the match.
            ModuleStar.Instance.HasGame = false;
            ModuleStar.Instance.Level = 1;
            ModuleStar.Instance.SetScore(0);
            ModuleStar.Instance.LevelBeginScore = 0;
            EnterMatch();
            Debug.Log("开始新游戏");
            SDKManager.Instance.ShowBanner("0");
        }
       
        private void OnBtnContinueGameClick()
        {
            // Continue leaves ModuleStar unchanged, so the match resumes from the stored level and
            // score.
            EnterMatch();
            Debug.Log("OnBtnContinueGameClick");
            SDKManager.Instance.ShowBanner("0");
        }
        private void EnterMatch()
        {
            // The screen hides itself before the match screen opens and MatchMgr creates the
            // stars.
            _animNewGameBtn.Stop(true, false);
            HideSelf(); // 关闭开始页面
            UIMgr.Instance.ShowUI(E_UIType.Star_Game); // 显示对局界面
            SeldeNex.SingletonMono<MatchMgr>.Instance.CreateStars();
        }
        /// <summary>
        /// 返回主页
        /// </summary>
        private void OnBtnBackHomeClick()
        {
            // Starts loading the Hall scene, then hides this screen.
            SceneMgr.Instance.LoadSceneAsync(E_SceneType.Hall, true);
            UIMgr.Instance.HideUI(this.UIType);
            Debug.Log("OnBtnBackHomeClick");
            SDKManager.Instance.ShowBanner("0");
            SDKManager.Instance.ShowInters();
        }
        private void ShowSoundBtnStatus()
        {
            // Controller pages "open" and "close" mirror the global sound flag. OnSoundBtnClick
            // flips the flag and refreshes the page.
            _controllerSound.SetSelectedPage(!SeldeNex.SoundMgr.Sound ? "close" : "open");
        }
        /// <summary>
        /// 切换声音开关
        /// </summary>
        private void OnSoundBtnClick()
        {
            SeldeNex.SoundMgr.Sound = !SeldeNex.SoundMgr.Sound;
            ShowSoundBtnStatus();
            Debug.Log("OnSoundBtnClick");
        }
    }
}
