/*
 * Revive popup. OnMyInitUI wires the buttons and localized texts and embeds a rain particle
 * instance in a graph. While the popup is shown, MatchMgr.IsPauseMatch is true, and OnHide clears
 * it. Paying the coin cost from ModuleStar.RecoveryNeedCoin, or watching a rewarded video, resets
 * the score to the level's starting score and rebuilds the stars. Closing instead opens the reward
 * screen.
 */
using FairyGUI;
using I2.Loc;
using MiniGamesStar;
using UnityEngine;
namespace MiniGamesStar
{
    public class UIFail : UIBase
    {
        private GGraph _graphEffect;
        private ParticleSystem _particle;
        private GTextField _labelCoin, _labelCostCoin;
        private GButton _btnWatchTv;


        public override string PackageResPath
        {
            get { return "Star/UI"; }
        }

        public UIFail(E_UIType uiType) : base(uiType)
        {
        }

        protected override void OnMyInitUI()
        {
            _graphEffect = contentPane.GetChild("ParticleRain").asGraph;
            // Creates a new instance of the rain prefab and wraps it, so the FairyGUI graph can
            // display it.
            GameObject go = GameObject.Instantiate<GameObject>(GameMgrStar.Instance.ParticleRain);
            _particle = go.GetComponent<ParticleSystem>();
            _graphEffect.SetNativeObject(new GoWrapper(go));

            var btnClose = contentPane.GetChild("BtnClose");
            btnClose.onClick.Add(OnBtnCloseClick);

            var btnUseStar = contentPane.GetChild("BtnStarRecovery").asButton;
            btnUseStar.onClick.Add(OnBtnUseStarClick);
            btnUseStar.title = LocalizationManager.GetTranslation("消灭星星/立即复活星星");

            _btnWatchTv = contentPane.GetChild("BtnTVRecovery").asButton;
            _btnWatchTv.onClick.Add(OnBtnWatchTVClick);
            _btnWatchTv.title = LocalizationManager.GetTranslation("消灭星星/立即复活视频");

            var comStarNum = contentPane.GetChild("ComStarNum").asCom;
            _labelCoin = comStarNum.GetChild("LabelStarNum").asTextField;

            // Looks up the same button as btnUseStar again, to reach its cost label.
            var btnRecoverStars = contentPane.GetChild("BtnStarRecovery").asButton;
            _labelCostCoin = btnRecoverStars.GetChild("LabelNeedStar").asTextField;

            var labelContinue = contentPane.GetChild("LabelContinue").asTextField;
            labelContinue.text = LocalizationManager.GetTranslation("消灭星星/继续通关");

            var tips = contentPane.GetChild("LabelTip").asTextField;
            tips.text = LocalizationManager.GetTranslation("消灭星星/复活tips");
        }

        protected override void OnShown()
        {
            // Re-enables the video button every time the popup opens.
            _btnWatchTv.touchable = true;
            _btnWatchTv.grayed = false;
            ShowAnim();

            MatchMgr.IsPauseMatch = true;
            _labelCoin.text = ModuleStar.Instance.Coin.ToString();
            _labelCostCoin.text = ModuleStar.RecoveryNeedCoin(ModuleStar.Instance.Level).ToString();

            // Passing false plays only this particle system, not its children.
            _particle.Play(false);
        }

        protected override void OnHide()
        {
            MatchMgr.IsPauseMatch = false;
        }

        void OnBtnCloseClick()
        {
            // Closing gives up the revive and moves on to the reward UI.
            HideSelf();
            UIGame.Instance.ShowBgMask(false);
            //开始抽奖
            UIMgr.Instance.ShowUI(E_UIType.Star_Reward);
        }

        void OnBtnUseStarClick()
        {
            var recoverStarCostUseNeedCoin =
                ModuleStar.RecoveryNeedCoin(ModuleStar.Instance.Level);
            // With too few coins, a tip is shown and the popup stays open with nothing spent.
            if (ModuleStar.Instance.Coin < recoverStarCostUseNeedCoin)
            {
                UITip.Instance.ShowTip(LocalizationManager.GetTranslation("消灭星星/您的金币数量不足"));
                return;
            }

            HideSelf();
            // Example: 120 coins and a cost of 50 leaves 70.
            ModuleStar.Instance.SetCoin(ModuleStar.Instance.Coin - recoverStarCostUseNeedCoin);
            _labelCoin.text = ModuleStar.Instance.Coin.ToString();
            UIGame.Instance.ShowCoin();
            UIGame.Instance.ShowBgMask(false);
            // Points from the failed attempt are dropped before CreateStars rebuilds the board.
            ModuleStar.Instance.Score = ModuleStar.Instance.LevelBeginScore;
            MatchMgr.Instance.CreateStars();
            UIGame.Instance.ResetScore();
        }

        void OnBtnWatchTVClick()
        {
            // The callback is replaced on each click. Only the code "1" revives the player, and
            // any other code leaves the popup open.
            U8SDKInterface.Instance.OnRewardVideo = (string code) =>
            {
                if (code == "1")
                {
                    Debug.Log("视频播放成功");
                    HideSelf();
                    _labelCoin.text = ModuleStar.Instance.Coin.ToString();
                    UIGame.Instance.ShowCoin();
                    UIGame.Instance.ShowBgMask(false);
                    ModuleStar.Instance.Score = ModuleStar.Instance.LevelBeginScore;
                    MatchMgr.Instance.CreateStars();
                    UIGame.Instance.ResetScore();
                }
            };
            SDKManager.Instance.ShowReward();
        }

        void OnFinishWatchTV()
        {
            LoadAdsFinished.instance.InitAd(() =>
            {
                HideSelf();
                _labelCoin.text = ModuleStar.Instance.Coin.ToString();
                UIGame.Instance.ShowCoin();
                UIGame.Instance.ShowBgMask(false);
                ModuleStar.Instance.Score = ModuleStar.Instance.LevelBeginScore;
                MatchMgr.Instance.CreateStars();
                UIGame.Instance.ResetScore();
            });
        }
    }
}
