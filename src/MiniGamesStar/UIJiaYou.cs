/*
 * Runs the boost window, which offers two coins or a level-based set of items. Opening it pauses
 * the match and hiding it resumes play. Claiming a reward or pressing close all end in CloseWin,
 * which plays the hide animation and then moves MatchMgr to the next level.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using FairyGUI;
using I2.Loc;

namespace MiniGamesStar
{
    public class UIJiaYou : UIBase
    {
        public override string PackageResPath
        {
            get
            {
                return "Star/UI";
            }
        }
        private GTextField _labelStar;  // 加友星星数量
        private GTextField _labelHammer;// 加友锤子数量
        private GTextField _labelColor;// 加友画笔数量
        private GTextField _labelShuffle;// 加友的洗牌数量
        /// <summary>
        /// Filled in OnShown from the current level. It is held as an ObscuredUInt from the
        /// anti-cheat library, and OnBtnGetItemClick adds it to ModuleStar's item counts.
        /// </summary>
        private ObscuredUInt cntColor; // 看视频得到的画笔数量
        private ObscuredUInt cntHammer; // 看视频得到的锤子数量
        private ObscuredUInt cntShuffle; // 看视频得到的洗牌数量
        private GButton _btnWatchTv;
        public UIJiaYou(E_UIType uiType):
            base(uiType)
        {
        }
        protected override void OnMyInitUI()
        {
            _labelStar = this.contentPane.GetChild("LabelCntCoin").asTextField;
            _labelHammer = this.contentPane.GetChild("LabelCntHamer").asTextField;
            _labelColor = this.contentPane.GetChild("LabelCntColor").asTextField;
            _labelShuffle = this.contentPane.GetChild("LabelCntShuffle").asTextField;
            this.contentPane.GetChild("BtnGetStar").asButton.onClick.Add(OnBtnGetCoinClick);
            _btnWatchTv = this.contentPane.GetChild("BtnGetItem").asButton;
            _btnWatchTv.onClick.Add(OnBtnGetItemClick);
            this.contentPane.GetChild("BtnClose").asButton.onClick.Add(OnBtnCloseClick);
        }
        protected override void OnShown()
        {
            // The item button is reset to touchable and ungreyed on every show.
            _btnWatchTv.touchable = true;
            _btnWatchTv.grayed = false;
            ShowAnim();
            // The match stays paused while this window is open. OnHide clears the flag.
            MatchMgr.IsPauseMatch = true;
            // The item counts depend on the current level, so they are read again on every show.
            ModuleStar.GetJiaYouItemCnt(ModuleStar.Instance.Level, out cntColor, out cntHammer, out cntShuffle);
            // The fixed "2" matches the +2 coins in OnBtnGetCoinClick, so the two must change
            // together.
            _labelStar.text = "2";
            _labelHammer.text = cntHammer.ToString();
            _labelColor.text = cntColor.ToString();
            _labelShuffle.text = cntShuffle.ToString();
        }
        protected override void OnHide()
        {
            MatchMgr.IsPauseMatch = false;
        }
        private void OnBtnGetCoinClick()
        {
            ModuleStar.Instance.SetCoin(ModuleStar.Instance.Coin + 2);
            UITip.Instance.ShowTip(LocalizationManager.GetTranslation("消灭星星/恭喜你获得2个星星"));
            UIGame.Instance.ShowCoin();
            CloseWin();
        }
        private void OnBtnGetItemClick()
        {
            // The callback is set before ShowReward starts the video. Only result code "1" grants
            // the items and closes the window; any other code grants nothing and leaves the window
            // open.
            U8SDKInterface.Instance.OnRewardVideo = (code) => {
                if (code == "1")
                {
                    //播放广告结束 
                    UnityEngine.Debug.Log("视频播放成功");
                    ModuleStar.Instance.ItemCntHammer += cntHammer;
                    ModuleStar.Instance.ItemCntShuffle += cntShuffle;
                    ModuleStar.Instance.ItemCntChangeColor += cntColor;
                    UIGame.Instance.ShowItemCnt();
                    CloseWin();
                }
            };
            SDKManager.Instance.ShowReward();
        }
        private void OnFinishWatchTV()
        {
            LoadAdsFinished.instance.InitAd(()=>{
                ModuleStar.Instance.ItemCntHammer += cntHammer;
                ModuleStar.Instance.ItemCntShuffle += cntShuffle;
                ModuleStar.Instance.ItemCntChangeColor += cntColor;
                UIGame.Instance.ShowItemCnt();
                CloseWin();
            });
        }
        private void OnBtnCloseClick()
        {
            CloseWin();
        }
        private void CloseWin()
        {
            // Every way out runs through here, so the level advances only after the hide animation
            // finishes.
            this.HideAnim(() =>
            {
                SeldeNex.SingletonMono<MatchMgr>.Instance.NextLevel();
            });
        }
    }
}
