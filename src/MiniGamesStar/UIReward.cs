/*
 * Reward popup for the end of a star round. Showing it pauses the match, plays a particle effect
 * behind the panel, and fills in the score and the base reward from ModuleStar; hiding it lifts
 * the pause. The player can close it, claim the base reward, or watch a rewarded video through the
 * SDK to get double. Both claiming paths call GetCoin, which adds the coins and shows a tip, and
 * then CloseWin. CloseWin hides the panel and asks UIGame to play its game-over step once the hide
 * animation ends.
 */
using UnityEngine;
using FairyGUI;
using I2.Loc;
using SeldeNex;
using UnityEngine.UI;
using U8SDK;

namespace MiniGamesStar
{
    public class UIReward : UIBase
    {
        GGraph _graphEffect;

        ParticleSystem _particle;
        GTextField _labelRewardStarNum;
        GTextField _labelScore;

        CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt _rewardStarNum;

        public override string PackageResPath => "Star/UI";
        GButton _btnWatchTv;

        public UIReward(E_UIType uiType) : base(uiType)
        {

        }

        protected override void OnMyInitUI()
        {
            _graphEffect = contentPane.GetChild("Particle").asGraph;

            // The particle prefab is instantiated when the panel is initialised and wrapped in
            // GoWrapper inside the FairyGUI graph, so it renders within the UI instead of as a
            // loose scene object.
            GameObject go = GameObject.Instantiate(GameMgrStar.Instance.ParticleRewardBg);
            _particle = go.GetComponent<ParticleSystem>();

            _graphEffect.SetNativeObject(new GoWrapper(go));

            contentPane.GetChild("BtnClose").onClick.Add(OnBtnCloseClick);
            contentPane.GetChild("BtnGetReward").onClick.Add(OnBtnGetRewardClick);

            _btnWatchTv = contentPane.GetChild("BtnWatchTV").asButton;
            _btnWatchTv.onClick.Add(OnBtnWatchTVClick);
            _btnWatchTv.title = LocalizationManager.GetTranslation("消灭星星/奖励翻倍");


            _labelRewardStarNum = this.contentPane.GetChild("LabelRewardStarNum").asTextField;
            _labelScore = this.contentPane.GetChild("LabelScore").asTextField;
        }

        protected override void OnShown()
        {
            // The video button's state belongs to this panel object and carries over between
            // shows, so it is reset to enabled every time the panel appears.
            _btnWatchTv.touchable = true;
            _btnWatchTv.grayed = false;


            ShowAnim();
            MatchMgr.IsPauseMatch = true;
            _particle.Play(false);

            _labelScore.text = ModuleStar.Instance.Score.ToString();
            // The label shows the multiplier-1 amount. GetCoin works out the amount to grant again
            // from the current level instead of reading this field.
            _rewardStarNum = ModuleStar.GetRewardCoin(ModuleStar.Instance.Level, 1);
            _labelRewardStarNum.text = _rewardStarNum.ToString();

        }

        protected override void OnHide()
        {
            MatchMgr.IsPauseMatch = false;
        }

        void OnBtnCloseClick()
        {
            CloseWin();
            Debug.Log("OnBtnCloseClick");
        }

        void OnBtnGetRewardClick()
        {
            GetCoin(1);
            CloseWin();
        }

        void OnBtnWatchTVClick()
        {
            // The handler is assigned, not added, so only the latest one runs. Any code other than
            // "1" grants nothing and leaves the panel open.
            U8SDKInterface.Instance.OnRewardVideo = (code) =>
            {
                if (code == "1")
                {
                    Debug.Log("视频播放成功");
                    GetCoin(2);
                    CloseWin();
                }
            };
            SDKManager.Instance.ShowReward();
        }

        void OnFinishWatchTV()
        {
           LoadAdsFinished.instance.InitAd(() => { GetCoin(2); CloseWin(); });
        }

        /// <summary>
        /// mul scales the level reward: 1 from the claim button, 2 after a finished video. The new
        /// total is summed in uint, and addStar fills slot {0} of the localised tip template.
        /// </summary>
        void GetCoin(int mul)
        {
            var addStar = ModuleStar.GetRewardCoin(ModuleStar.Instance.Level, mul);
            ModuleStar.Instance.SetCoin((uint)ModuleStar.Instance.Coin + (uint)addStar);
            UITip.Instance.ShowTip(string.Format(LocalizationManager.GetTranslation("消灭星星/恭喜你获得n个金币"), addStar));
            UIGame.Instance.ShowCoin();
        }

        void CloseWin()
        {
            // The game-over step runs only after the hide animation completes, as its callback.
            HideAnim(() => UIGame.Instance.PlayGameOver());
        }
    }
}
