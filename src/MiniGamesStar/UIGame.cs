/*
 * Runs the in-match screen for the star-clearing game. It shows the level, target, score, coins
 * and item counts read from ModuleStar, and turns the hammer, shuffle and change-colour buttons
 * into requests to MatchMgr. MatchMgr and UIJiaYou reach this screen through the static Instance
 * and call the public Show/Play methods to run the score, combo, word, bonus, level-start and
 * game-over animations. Hammer and change-colour modes cancel each other, and the shuffle cancels
 * both. Bonus display is two steps: ShowBonusTip stores the bonus in _bonusScore, and MoveBonusTip
 * later counts it into the score label.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using FairyGUI;
using I2.Loc;

namespace MiniGamesStar
{
    /// <summary>
    /// 消灭星星对局界面
    /// </summary>
    public class UIGame : UIBase
    {
        public override string PackageResPath
        {
            get
            {
                return "Star/UI";
            }
        }
        private GObject _goBgMask;           // 遮罩
        private GTextField _labelLevel;      // 显示关卡
        private GTextField _labelTargetScore;// 显示目标分数
        private GTextField _labelCoin;       // 显示星星数
        private GTextField _labelScore;      // 显示当前分数
        private GButton _btnChangeColor;     // 换色
        private GButton _btnShuffle;         // 洗牌
        private GButton _btnHammer;          // 锤子、消除
        private Transition _animChangeColor; // 更换颜色动画
        private Transition _animHammer;      // 锤子动画
        private GTextField _labelChangeColorTip; // 提示更换颜色文字
        private GTextField _labelHammerTip;  // 提示消除文字
        private GTextField _labelMatchTip;   // 显示连消提示
        private Transition _animMatchTip;    // 连消提示动画
        private GLoader _loaderWord;         // 文字提示
        private GObject _passLevelTip;       // 过关提示
        private Transition _animWord;        // 文字动画
        private Transition _animPassLevel;   // 过关动画
        private GTextField _labelBonusTip1;  // 奖励提示文字-分数
        private GTextField _labelBonusTip2;  // 奖励提示文字-剩余多少个星星
        private Transition _animMoveBonus;   // 移动奖励提示
        private Transition _animJumpBonus;   // 跳动奖励提示
        private GTextField _labelLevelShow;  // 过关显示关卡
        private GTextField _labelTargetScoreShow;// 过关显示目标分数
        private Transition _animLevelShow;   // 过关显示关卡动画
        private Transition _animTargetScoreShine;// 闪烁目标分数动画
        private Tweener _tweenScore;         // 实时分数动画
        private GObject _goGameOver;         // 游戏结束 图片GOB
        private Transition _animGameOver;    // 游戏结束动画
        /// <summary>
        /// Read once in OnMyInitUI, before any transition has moved the label. ShowBonusTip puts
        /// the label back here each time, so every move animation starts from the same spot.
        /// </summary>
        private Vector3 _oriBonusTip1Pos;    // 奖励提示文字的基础坐标
        /// <summary>
        /// Keys 1 to 4, each mapped to the URL of the matching word_N item in Res_Common.
        /// LoadWordUrl fills it and ShowWord looks up its type argument here.
        /// </summary>
        private Dictionary<int, string> _dicWord;
        /// <summary>
        /// Written by ShowBonusTip and read by MoveBonusTip. ShowBonusTip must run first for each
        /// bonus, or the move counts down the previous value.
        /// </summary>
        private int _bonusScore;
        /// <summary>
        /// Set in the constructor, so it always refers to the most recently constructed UIGame.
        /// </summary>
        public static UIGame Instance
        {
            get;
            private set;
        }

        public UIGame(E_UIType uiType) : base(uiType)
        {
            Instance = this;
        }
        /// <summary>
        /// Each child is found by its name in the package. The mask, both item tips, the combo tip,
        /// the word loader, the pass tip, both bonus labels, the level-show labels and the
        /// game-over image all start hidden, and only the Show/Play methods below reveal them.
        /// </summary>
        protected override void OnMyInitUI()
        {
            _goBgMask = this.contentPane.GetChild("BgMask");
            _goBgMask.visible = false;
            _labelLevel = this.contentPane.GetChild("LabelLevel").asTextField;
            _labelTargetScore = this.contentPane.GetChild("LabelTarget").asTextField;
            _labelChangeColorTip = this.contentPane.GetChild("LabelChangeColorTip").asTextField;
            _labelChangeColorTip.visible = false;
            _labelHammerTip = this.contentPane.GetChild("LabeHammerTip").asTextField;
            _labelHammerTip.visible = false;
            this.contentPane.GetChild("BtnSetting").onClick.Add(OnBtnSettingClick);
            this.contentPane.GetChild("BtnHammer").onClick.Add(OnBtnHammerClick);
            this.contentPane.GetChild("BtnShuffle").onClick.Add(OnBtnShuffleClick);
            this.contentPane.GetChild("BtnChangeColor").onClick.Add(OnBtnChangeColorClick);
            _animChangeColor = this.contentPane.GetTransition("AnimChangeColor");
            _animHammer = this.contentPane.GetTransition("AnimHammer");
            var comStarNum = this.contentPane.GetChild("ComStarNum").asCom;
            _labelCoin = comStarNum.GetChild("LabelStarNum").asTextField;
            _labelScore = this.contentPane.GetChild("LabelScore").asTextField;
            // These are the same three buttons whose click handlers were added above. Their titles
            // hold the item counts written by OnShown and ShowItemCnt.
            _btnChangeColor = this.contentPane.GetChild("BtnChangeColor").asButton;
            _btnShuffle = this.contentPane.GetChild("BtnShuffle").asButton;
            _btnHammer = this.contentPane.GetChild("BtnHammer").asButton;
            _labelMatchTip = this.contentPane.GetChild("LabeMatchTip").asTextField;
            _labelMatchTip.visible = false;
            _animMatchTip = this.contentPane.GetTransition("AnimMatchTip");
            _loaderWord = this.contentPane.GetChild("Word").asLoader;
            _loaderWord.visible = false;
            _passLevelTip = this.contentPane.GetChild("PassLevelTip");
            _passLevelTip.visible = false;
            _animWord = this.contentPane.GetTransition("Anim_Word");
            _animPassLevel = this.contentPane.GetTransition("Anim_PassLevel");
            _labelBonusTip1 = this.contentPane.GetChild("LabeBonusTip1").asTextField;
            _labelBonusTip2 = this.contentPane.GetChild("LabeBonusTip2").asTextField;
            _animMoveBonus = this.contentPane.GetTransition("Anim_BonusMove");
            _animJumpBonus = this.contentPane.GetTransition("Anim_BonusJump");
            _labelBonusTip1.visible = false;
            _labelBonusTip2.visible = false;
            _oriBonusTip1Pos = _labelBonusTip1.position;
            _labelLevelShow = this.contentPane.GetChild("LabeLevelShow").asTextField;
            _labelLevelShow.visible = false;
            _labelTargetScoreShow = this.contentPane.GetChild("LabeTargerScoreShow").asTextField;
            _labelTargetScoreShow.visible = false;
            _animLevelShow = this.contentPane.GetTransition("Anim_LevelShow");
            _goGameOver = this.contentPane.GetChild("LabeGameOver");
            _goGameOver.visible = false;
            _animGameOver = this.contentPane.GetTransition("Anim_GameOver");
            _animTargetScoreShine = this.contentPane.GetTransition("Anim_TargetScoreShine");
            LoadWordUrl();
        }
        private void LoadWordUrl()
        {
            // Key i gets the URL of item word_i, so key 1 maps to word_1 and key 4 to word_4.
            _dicWord = new Dictionary<int, string>(4);
            for (int i = 1; i <= 4; i++)
            {
                _dicWord.Add(i, UIPackage.GetItemURL("Res_Common", string.Format("word_{0}", i)));
            }
        }
        protected override void OnShown()
        {
            // Every label is rebuilt from ModuleStar on each show. Values changed while the screen
            // was hidden, such as the level and score that PlayGameOver resets, therefore appear
            // when it opens again.
            _labelLevel.text = string.Format(LocalizationManager.GetTranslation("消灭星星/关卡: {0}"), ModuleStar.Instance.Level);
            _labelTargetScore.text = string.Format(LocalizationManager.GetTranslation("消灭星星/目标: {0}"), ModuleStar.Instance.TargetScore);
            _labelCoin.text = ModuleStar.Instance.Coin.ToString();
            _labelScore.text = ModuleStar.Instance.Score.ToString();
            _btnChangeColor.title = ModuleStar.Instance.ItemCntChangeColor.ToString();
            _btnShuffle.title = ModuleStar.Instance.ItemCntShuffle.ToString();
            _btnHammer.title = ModuleStar.Instance.ItemCntHammer.ToString();
        }
        private void OnBtnSettingClick()
        {
            // Settings is blocked while the match is over, paused, or MatchMgr reports IsUsingItem,
            // so it cannot open on top of those states.
            if (MatchMgr.IsGameOver || MatchMgr.IsPauseMatch || SeldeNex.SingletonMono<MatchMgr>.Instance.IsUsingItem)
            {
                return;
            }
            UIMgr.Instance.ShowUI(E_UIType.Star_Setting);
            Debug.Log("弹出设置界面");
            SDKManager.Instance.ShowBanner("0");
            SDKManager.Instance.ShowInters();
        }
        private void OnBtnHammerClick()
        {
            if (!SeldeNex.SingletonMono<MatchMgr>.Instance.CanHammer)
            {
                return;
            }
            // Only an exact zero count shows the shortage tip. The count is checked before
            // MatchMgr is asked to change mode.
            if (0 == ModuleStar.Instance.ItemCntHammer)
            {
                UITip.Instance.ShowTip(LocalizationManager.GetTranslation("消灭星星/小锤子数量不足"));
                return;
            }
            var isShow = SeldeNex.SingletonMono<MatchMgr>.Instance.IsHammering;
            // The request asks for the opposite of the current hammer state. A true result starts
            // the looping animation and tip, and a false result stops them, so the visuals follow
            // MatchMgr's answer.
            if (SeldeNex.SingletonMono<MatchMgr>.Instance.ShowHammer(!isShow))
            {
                // Turning the hammer on first cancels any active change-colour mode, so only one
                // item mode shows at a time.
                ClearMatchAnimColor();
                // A repeat count of -1 loops the transition until StopHammerAnim stops it.
                _animHammer.Play(-1, 0, null);
                _labelHammerTip.visible = true;
            }
            else
            {
                StopHammerAnim(); // 显示失败，关闭动画
            }
        }
        /// <summary>
        /// Stops the animation only while it plays but always hides the tip. Calling it when
        /// nothing plays just hides the tip.
        /// </summary>
        public void StopHammerAnim()
        {
            if (_animHammer.playing)
            {
                _animHammer.Stop();
            }
            _labelHammerTip.visible = false;
        }
        private void OnBtnShuffleClick()
        {
            if (!SeldeNex.SingletonMono<MatchMgr>.Instance.CanShuffle)
            {
                return;
            }
            if (0 == ModuleStar.Instance.ItemCntShuffle)
            {
                UITip.Instance.ShowTip(LocalizationManager.GetTranslation("消灭星星/道具数量不足"));
                return;
            }
            // The shuffle only runs when MatchMgr says the board can be shuffled. Both pending
            // item modes are cancelled first, so neither stays active across the reshuffle.
            if (SeldeNex.SingletonMono<MatchMgr>.Instance.IsCanShuffleStar())
            {
                ClearMatchAnimColor();
                ClearMatchAnimHammer();
                SeldeNex.SingletonMono<MatchMgr>.Instance.ShuffleStar();
            }
        }
        private void OnBtnChangeColorClick()
        {
            if (!SeldeNex.SingletonMono<MatchMgr>.Instance.CanChangeColor)
            {
                return;
            }
            if (0 == ModuleStar.Instance.ItemCntChangeColor)
            {
                UITip.Instance.ShowTip(LocalizationManager.GetTranslation("消灭星星/画笔数量不足"));
                return;
            }
            var isShow = SeldeNex.SingletonMono<MatchMgr>.Instance.IsChangingColor;
            // Mirrors the hammer toggle: it asks for the opposite of IsChangingColor, and on
            // success cancels the hammer mode and loops the colour animation.
            if (SeldeNex.SingletonMono<MatchMgr>.Instance.ShowChangeColor(!isShow))
            {
                ClearMatchAnimHammer();
                _animChangeColor.Play(-1, 0, null);
                _labelChangeColorTip.visible = true;
            }
            else
            {
                StopChangeColorAnim(); // 关闭动画
            }
        }
        public void StopChangeColorAnim()
        {
            if (_animChangeColor.playing)
            {
                _animChangeColor.Stop();
            }
            _labelChangeColorTip.visible = false;
        }
        /// <summary>
        /// 关闭颜色动画
        /// </summary>
        private void ClearMatchAnimColor()
        {
            // Acts only while MatchMgr reports the mode active. It tells MatchMgr to leave the
            // mode and then clears the matching visuals.
            if (SeldeNex.SingletonMono<MatchMgr>.Instance.IsChangingColor)
            {
                SeldeNex.SingletonMono<MatchMgr>.Instance.ShowChangeColor(false);
                StopChangeColorAnim();
            }
        }
        /// <summary>
        /// 关闭锤子动画
        /// </summary>
        public void ClearMatchAnimHammer()
        {
            if (SeldeNex.SingletonMono<MatchMgr>.Instance.IsHammering)
            {
                SeldeNex.SingletonMono<MatchMgr>.Instance.ShowHammer(false);
                StopHammerAnim();
            }
        }
        /// <summary>
        /// 加分动画
        /// </summary>
        /// <param name="animTime">动画时长</param>
        public void AddScore(float animTime)
        {
            // A running score tween is killed, so the new tween starts from whatever value the
            // label last showed rather than jumping.
            if (null != _tweenScore && _tweenScore.IsPlaying())
            {
                _tweenScore.Kill();
            }
            // Parsing the label as uint means the label must hold a non-negative integer;
            // MoveBonusTip also writes this label, so a killed tween leaves its last value here as
            // the start point.
            uint fromVal = uint.Parse(_labelScore.text);
            // The tween target is ModuleStar's current score cast to uint. If the label reads 120,
            // Score is 200 and animTime is 0.5, the label counts from 120 to 200 over half a
            // second.
            uint toVal = (uint)ModuleStar.Instance.Score;// 新增分数要在此次调用前增加
            _tweenScore = DOTween.To(() => fromVal, val =>
            {
                _labelScore.text = val.ToString();
            }, toVal, animTime);
        }
        /// <summary>
        /// 显示连消
        /// </summary>
        /// <param name="cnt">连消数量</param>
        public void ShowMatchTip(int cnt)
        {
            _labelMatchTip.visible = true;
            // The text shows both the combo size and the points ScoreWithStarNumber gives for that
            // many stars.
            int score = ModuleStar.Instance.ScoreWithStarNumber(cnt);
            _labelMatchTip.text = string.Format(LocalizationManager.GetTranslation("消灭星星/{0} 连消 {1} 分"), cnt, score);
            // A running tip is stopped and replayed, so a new combo replaces the old one. The
            // single play hides the label when it ends.
            if (_animMatchTip.playing) _animMatchTip.Stop();
            _animMatchTip.Play(1, 0, () =>
            {
                _labelMatchTip.visible = false;
            });
        }
        /// <summary>
        /// 显示文字提示
        /// </summary>
        /// <param name="type">文字类型</param>
        public void ShowWord(int type)
        {
            // Any running word animation is stopped before the type is checked. Valid types are
            // the dictionary keys 1 to 4.
            if (_animWord.playing) _animWord.Stop();
            if (null != _dicWord && _dicWord.Count >= type)
            {
                _loaderWord.url = _dicWord[type];
                _loaderWord.visible = true;
                // Each shown word also plays the Star_Bg_GuZhang sound through PlayMusic in Single
                // mode.
                SeldeNex.SoundMgr.PlayMusic(SoundDefine.Star_Bg_GuZhang, SeldeNex.SoundMgr.PlayMode.Single);
                _animWord.Play();
            }
        }
        public void ShowPassLevel()
        {
            // Stays visible until ShowLevelAnim hides it at the start of the next level.
            _passLevelTip.visible = true;
            _animPassLevel.Play();
        }
        /// <summary>
        /// 显示奖励提示
        /// </summary>
        /// <param name="leftCnt">剩余星星数</param>
        /// <param name="score">奖励分数</param>
        /// <param name="jump">是否跳动</param>
        public void ShowBonusTip(int leftCnt, int score, bool jump)
        {
            _bonusScore = score;
            // The move animation shifts this label, so it is put back at its starting spot before
            // being shown again.
            _labelBonusTip1.position = _oriBonusTip1Pos;
            _labelBonusTip1.visible = true;
            _labelBonusTip2.visible = true;
            _labelBonusTip1.text = string.Format(LocalizationManager.GetTranslation("消灭星星/奖励 {0}"), score);
            _labelBonusTip2.text = string.Format(LocalizationManager.GetTranslation("消灭星星/剩余 {0} 个星星"), leftCnt);
            // The labels appear in every case, but the jump animation plays only when asked and
            // restarts if already running.
            if (jump)
            {
                if (_animJumpBonus.playing) _animJumpBonus.Stop();
                _animJumpBonus.Play();
            }
        }
        public void UnShowBonusTip()
        {
            // Hides the bonus labels at once, without the count-down that MoveBonusTip runs.
            _labelBonusTip1.visible = false;
            _labelBonusTip2.visible = false;
        }
        public void MoveBonusTip()
        {
            _animMoveBonus.Play();// 移动动画
            // The start value is read from the label now, so it must hold an integer when this
            // runs.
            int currentScore = int.Parse(_labelScore.text);
            // The sequence waits 1 second. From 1 s to 2 s, the bonus text counts from _bonusScore
            // down to 0 while the inserted tween raises the score label by the same amount. Then
            // the callback hides both labels. With label 900 and bonus 200, the score ends at 1100
            // while the tip reaches 0.
            DOTween.Sequence().AppendInterval(1.0f)
               .Append(DOTween.To(() => _bonusScore, val =>
               {
                   _labelBonusTip1.text = string.Format(LocalizationManager.GetTranslation("消灭星星/奖励 {0}"), val);
               }, 0, 1))
               .Insert(1, DOTween.To(() => currentScore, newScore =>
               {
                   _labelScore.text = newScore.ToString();
               }, currentScore + _bonusScore, 1))
               .AppendCallback(() =>
               {
                   _labelBonusTip1.visible = false;
                   _labelBonusTip2.visible = false;
               });
        }
        public void ShowLevelAnim()
        {
            // The pass tip is hidden, and both the large centre labels and the top labels are set
            // to the new level and target.
            _passLevelTip.visible = false;
            _labelLevelShow.visible = true;
            _labelTargetScoreShow.visible = true;
            _labelLevelShow.text = string.Format(LocalizationManager.GetTranslation("消灭星星/关卡: {0}"), ModuleStar.Instance.Level);
            _labelTargetScoreShow.text = string.Format(LocalizationManager.GetTranslation("消灭星星/目标分数 {0}"), ModuleStar.Instance.TargetScore);
            _labelLevel.text = string.Format(LocalizationManager.GetTranslation("消灭星星/关卡: {0}"), ModuleStar.Instance.Level);
            _labelTargetScore.text = string.Format(LocalizationManager.GetTranslation("消灭星星/目标: {0}"), ModuleStar.Instance.TargetScore);
            _animTargetScoreShine.Play();
            // The new board is created only after the level-show animation ends, once its labels
            // are hidden again.
            _animLevelShow.Play(() =>
            {
                _labelLevelShow.visible = false;
                _labelTargetScoreShow.visible = false;
                SeldeNex.SingletonMono<MatchMgr>.Instance.CreateNewStar();
            });
        }
        public void PlayGameOver()
        {
            _goGameOver.visible = true;
            SeldeNex.SoundMgr.PlayMusic(SoundDefine.Star_Bg_GameOver, SeldeNex.SoundMgr.PlayMode.Single);
            // The game-over animation plays once. Its callback then clears HasGame, sets the score
            // to 0 and the level to 1, hides this screen and opens the main screen, so the reset
            // happens only after the animation finishes.
            _animGameOver.Play(1, 0, () =>
            {
                ModuleStar.Instance.HasGame = false;
                ModuleStar.Instance.SetScore(0);
                ModuleStar.Instance.Level = 1;
                HideSelf(); // 关闭对局，等待gameover动画结束后才显示主页面
                _goGameOver.visible = false;
                UIMgr.Instance.ShowUI(E_UIType.Star_Main); // 回到开始页面
            });
            Debug.Log("游戏结束");
        }
        public void ResetScore()
        {
            // Sets the label straight to ModuleStar's score with no tween, unlike AddScore.
            _labelScore.text = ModuleStar.Instance.Score.ToString();
        }
        public void ShowBgMask(bool show)
        {
            _goBgMask.visible = show;
        }
        public void ShowCoin()
        {
            _labelCoin.text = ModuleStar.Instance.Coin.ToString();
        }
        public void ShowItemCnt()
        {
            _btnChangeColor.title = ModuleStar.Instance.ItemCntChangeColor.ToString();
            _btnShuffle.title = ModuleStar.Instance.ItemCntShuffle.ToString();
            _btnHammer.title = ModuleStar.Instance.ItemCntHammer.ToString();
        }
    }
}
