/*
 * Exercises the hall scene: unlocking games with coins, daily sign-in rewards, shop ads, login,
 * the tip dialog, the quit panel and language switching. The hall keeps state both in PlayerPrefs
 * and in statics, so every test starts and ends with FreshProcess. Restart imitates a relaunch by
 * quitting, clearing statics, writing the chosen PlayerPrefs and booting again. Assertions read UI
 * text through TextAt, Coins and Days, check visibility through HostApp.Find, and check outgoing
 * channel messages by their key in UnityPlayer.currentActivity.Received.
 */
using System;
using System.Linq;
using com.unity3d.player;
using GameCore;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    public class HallTests : AppTest, IDisposable
    {
        /// <summary>
        /// Path prefixes that get joined with child names; each one ends in a slash.
        /// </summary>
        const string Games = "Canvas/UIHall/Scroll View/Viewport/Content/";
        const string Tip = "Canvas/TipUI/Panel/";
        const string Sign = "Canvas/SignUI/Panel/";
        const string Shop = "Canvas/ShopUI/";
        /// <summary>
        /// Yesterday's date in DateTime's default string form for the current culture, used for the
        /// stored DateTime and LookAdDate prefs.
        /// </summary>
        static string Yesterday => DateTime.Now.AddDays(-1).ToString();

        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts with cleared statics.
        /// </summary>
        public HallTests() => FreshProcess();

        /// <summary>
        /// Runs after every test: first the inherited Dispose, then FreshProcess, so no singletons
        /// or listeners carry over to the next test class.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
            FreshProcess();
        }

        /// The hall keeps its state in statics, which a new process starts without.
        static void FreshProcess()
        {
            // Nulls the private static instance field of DateInfo and CoinEntity, so their next
            // access builds a new instance, as in a new process; a renamed field would make
            // GetField return null and throw here.
            foreach (var type in new[] { typeof(DateInfo), typeof(CoinEntity) })
                type.GetField("instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            EventDispatcher.Cleanup();
            // The chained assignment sets all four counters to 0.
            ReliveData.lookAdCount = ReliveData.shareCount = ReliveData.isLoginDaily = ReliveData.lanuageValue = 0;
            ReliveData.isLogin = false;
            ReliveData.playerName = null;
        }

        void Restart(params (string key, object value)[] prefs)
        {
            // Prefs are written after the quit and before the boot, so the booted hall reads them.
            // Int values go through SetInt, and every other value is cast to string, which throws
            // for any other type.
            Engine.Quit();
            FreshProcess();
            foreach (var (key, value) in prefs)
                if (value is int i) PlayerPrefs.SetInt(key, i); else PlayerPrefs.SetString(key, (string)value);
            BootToHall();
        }

        /// <summary>
        /// Substring(7) drops "Canvas/". Unlike GameObject.Find, Transform.Find also reaches
        /// inactive children, so text on hidden panels can still be read.
        /// </summary>
        static string TextAt(string path) => GameObject.Find("Canvas").transform.Find(path.Substring(7)).GetComponent<Text>().text;
        static bool Shown(string path) => HostApp.Find(path) != null;
        /// <summary>
        /// Parses the hall's coin label, so it checks the shown value rather than PlayerPrefs.
        /// </summary>
        static int Coins => int.Parse(TextAt("Canvas/UIHall/ImageCoin/TextCoin"));
        /// <summary>
        /// One flag per day toggle, in hierarchy order; GetComponentsInChildren skips inactive
        /// toggles by default.
        /// </summary>
        static bool[] Days => GameObject.Find(Sign + "ToggleGroup").GetComponentsInChildren<Toggle>().Select(t => t.isOn).ToArray();

        [Fact]
        public void HallShowsCoinsAndGreysLockedGames()
        {
            // With GameId 6, PuzzleBall is unlocked while Snake and TQWZ stay locked; the screen
            // dump lists each text as its path, a colon, then the text. Locked buttons are tinted
            // mid-grey, unlocked ones stay white, and a fresh install shows and stores 100 coins.
            Restart(("GameId", 6));
            string screen = Run("screen");
            Assert.Contains("Canvas/UIHall/ImageCoin/TextCoin: 100", screen);
            Assert.Contains(Games + "ButtonSnake/ImageLock/Text: Locked", screen);
            Assert.Contains(Games + "ButtonTQWZ/ImageLock/Text: Locked", screen);
            Assert.False(Shown(Games + "ButtonPuzzleBall/ImageLock"));
            Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), GameObject.Find(Games + "ButtonSnake").GetComponent<Image>().color);
            Assert.Equal(Color.white, GameObject.Find(Games + "Button2048").GetComponent<Image>().color);
            Assert.Equal(100, PlayerPrefs.GetInt("Coin"));
        }

        [Fact]
        public void UnlockedGameOpensItsScene()
        {
            BootToHall();
            Run("click " + Games + "Button2048\nwait 1");
            Assert.Equal(E_SceneType.Game2048, SceneMgr.Instance.CurrentSceneType);
            Assert.Equal("Game2048", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.False(Shown("Canvas/TipUI"));
        }

        [Fact]
        public void LockedGameIsBoughtWithCoinsAndStaysBought()
        {
            BootToHall();
            // PuzzleBall costs 60. Declining keeps 100 coins, accepting leaves 40 and removes the
            // lock, and both results survive a relaunch while Snake stays locked.
            Run("click " + Games + "ButtonPuzzleBall");
            Assert.Equal("是否花费60金币解锁该游戏", TextAt(Tip + "TextContent"));
            Run("click " + Tip + "ButtonNegative");
            Assert.False(Shown("Canvas/TipUI"));
            Assert.Equal(100, Coins);
            Run("click " + Games + "ButtonPuzzleBall\nclick " + Tip + "ButtonPositive");
            Assert.Equal(40, Coins);
            Assert.False(Shown(Games + "ButtonPuzzleBall/ImageLock"));
            Assert.False(Shown("Canvas/TipUI"));
            Restart();
            Assert.Equal(40, Coins);
            Assert.False(Shown(Games + "ButtonPuzzleBall/ImageLock"));
            Assert.True(Shown(Games + "ButtonSnake/ImageLock"));
        }

        [Fact]
        public void TooFewCoinsShowsADialogAndBuysNothing()
        {
            // 79 coins is one short of Snake's 80-coin price, the amount shown in
            // ChangedLanguageReachesTheHallPanels. The dialog has only a confirm button, and
            // nothing is bought.
            Restart(("Coin", 79));
            Run("click Canvas/MainUI/ButtonSnake");
            Assert.Equal("金币不足", TextAt(Tip + "TextContent"));
            Assert.False(Shown(Tip + "ButtonPositive"));
            Run("click " + Tip + "ButtonConfirm");
            Assert.False(Shown("Canvas/TipUI"));
            Assert.Equal(79, Coins);
            Assert.True(Shown(Games + "ButtonSnake/ImageLock"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void PriceIsReadFromTheGamesRowAndShortCoinsAreRefused()
        {
            Restart(("Coin", 55));
            // 55 coins covers Star but not PuzzleBall's 60. SubCoin runs its callback only when
            // the balance covers the amount: 60 is refused with no change, while exactly 55 is
            // paid down to 0. Calling UnLocked while short of coins leaves PuzzleBall locked.
            Assert.True(CoinSystem.instance.CheckCoin(EGameId.Star));
            Assert.False(CoinSystem.instance.CheckCoin(EGameId.PuzzleBall));
            bool paid = false;
            CoinSystem.instance.SubCoin(60, () => paid = true);
            Assert.False(paid);
            Assert.Equal(55, PlayerPrefs.GetInt("Coin"));
            CoinSystem.instance.UnLocked(EGameId.PuzzleBall);
            Assert.False(CoinSystem.instance.IfUnLocked(EGameId.PuzzleBall));
            CoinSystem.instance.SubCoin(55, () => paid = true);
            Assert.True(paid);
            Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
        }

        [Fact]
        public void DailySignInOncePerDayThenTheNextReward()
        {
            BootToHall();
            // The first sign pays 20 (100 to 120) and checks day one. A second click, or a direct
            // Signed call, on the same day pays nothing and leaves SignedCount at 1.
            Run("click Canvas/UIHall/ButtonSign\nclick " + Sign + "ButtonSign\nwait 5");
            Assert.Equal(120, Coins);
            Assert.Equal(new[] { true, false, false, false, false, false, false }, Days);
            Assert.Equal("已签到", TextAt(Sign + "ButtonSign/TextSignBtn"));
            Run("click " + Sign + "ButtonSign\nwait 5");
            SignSystem.instance.Signed(null, null);
            Assert.Equal(120, Coins);
            Assert.Equal(1, PlayerPrefs.GetInt("SignedCount"));
            // Dating the last sign to yesterday opens the next day: the second sign pays 50 (120
            // to 170) and checks two days.
            Restart(("DateTime", Yesterday));
            Run("click Canvas/UIHall/ButtonSign");
            Assert.Equal("普通签到", TextAt(Sign + "ButtonSign/TextSignBtn"));
            Run("click " + Sign + "ButtonSign\nwait 5");
            Assert.Equal(170, Coins);
            Assert.Equal(new[] { true, true, false, false, false, false, false }, Days);
            // With a different stored date string and one day signed, signing pays 50 again,
            // taking the coins from 170 to 220.
            Restart(("DateTime", "31.12.2025 10:00:00"), ("SignedCount", 1));
            Run("click Canvas/UIHall/ButtonSign\nclick " + Sign + "ButtonSign\nwait 5");
            Assert.Equal(220, Coins);
        }

        [Fact]
        public void VideoSignInDoublesThroughTheRewardedVideo()
        {
            BootToHall();
            // Signing through the video sends a key 5 message and pays 40, twice the plain
            // first-day reward, but still counts as a single sign.
            Run("click Canvas/UIHall/ButtonSign\nclick " + Sign + "ButtonVideoSign\nwait 5");
            Assert.Contains(UnityPlayer.currentActivity.Received, m => m.Key == 5);
            Assert.Equal(140, Coins);
            Assert.Equal(1, PlayerPrefs.GetInt("SignedCount"));
        }

        [Fact]
        public void FirstWeekDaysThreeFiveSevenUnlockGamesLaterWeeksPayCoins()
        {
            // Signing on day 3, 5 or 7 of the first week unlocks a game instead of paying coins:
            // the tip ends with that game's text, its lock disappears and the coins stay at 100.
            foreach (var (day, game, message) in new[] { (3, "PuzzleBall", "拼图"), (5, "Snake", "贪吃蛇"), (7, "TQWZ", "消除方块") })
            {
                Restart(("SignedCount", day - 1), ("DateTime", Yesterday), ("GameId", 5));
                Run("click Canvas/UIHall/ButtonSign\nclick " + Sign + "ButtonSign");
                Assert.EndsWith(message, TextAt(Tip + "TextContent"));
                Assert.False(Shown(Games + "Button" + game + "/ImageLock"));
                Assert.Equal(100, Coins);
                Run("click " + Tip + "ButtonConfirm");
                Assert.False(Shown("Canvas/TipUI"));
            }
            // The last pass signed day 7, so all seven toggles are on.
            Assert.Equal(Enumerable.Repeat(true, 7), Days);
            // Day 10 falls in a later week: it pays 100 coins, and PuzzleBall, locked under GameId
            // 5, stays locked.
            Restart(("SignedCount", 9), ("DateTime", Yesterday), ("GameId", 5));
            Run("click Canvas/UIHall/ButtonSign\nclick " + Sign + "ButtonSign\nwait 5");
            Assert.Equal(200, Coins);
            Assert.True(Shown(Games + "ButtonPuzzleBall/ImageLock"));
        }

        [Fact]
        public void ShopAdGivesTwentyCoinsAndClosingAsksForAds()
        {
            BootToHall();
            // Watching the shop ad pays 20, updates both coin labels and counts one of ten;
            // sharing pays nothing.
            Run("click Canvas/UIHall/ButtonStore\nclick " + Shop + "Content/ButtonAddCoin\nwait 5");
            Assert.Equal(120, Coins);
            Assert.Equal("120", TextAt(Shop + "Head/ImageCoin/TextCoin"));
            Assert.Equal("今日已获得1/10次", TextAt(Shop + "Content/ButtonAddCoin/TextLookAdCount"));
            Run("click " + Shop + "Content/ButtonShare");
            Assert.Equal(120, Coins);
            // Received is cleared so the asserts see only what closing the shop sends: messages
            // with keys 4 and 3.
            UnityPlayer.currentActivity.Received.Clear();
            Run("click " + Shop + "Head/ButtonReturn\nwait 2");
            Assert.False(Shown("Canvas/ShopUI"));
            Assert.Contains(UnityPlayer.currentActivity.Received, m => m.Key == 4);
            Assert.Contains(UnityPlayer.currentActivity.Received, m => m.Key == 3);
        }

        [Fact]
        public void ShopAdsAreCappedAtTenADayAndCountedAgainTheNextDay()
        {
            // With nine ads already watched today, the tenth pays 20 and fills the count; an
            // eleventh pays nothing and the button turns off. Dating the count to yesterday resets
            // it to 0 and re-enables the button.
            Restart(("LookAdCount", 9), ("LookAdDate", DateTime.Now.ToString()));
            Run("click Canvas/UIHall/ButtonStore\nclick " + Shop + "Content/ButtonAddCoin\nwait 5");
            Assert.Equal("今日已获得10/10次", TextAt(Shop + "Content/ButtonAddCoin/TextLookAdCount"));
            Run("click " + Shop + "Content/ButtonAddCoin\nwait 5");
            Assert.Equal(120, Coins);
            Assert.False(GameObject.Find(Shop + "Content/ButtonAddCoin").GetComponent<Button>().interactable);
            Restart(("LookAdDate", Yesterday));
            Run("click Canvas/UIHall/ButtonStore");
            Assert.Equal("今日已获得0/10次", TextAt(Shop + "Content/ButtonAddCoin/TextLookAdCount"));
            Assert.True(GameObject.Find(Shop + "Content/ButtonAddCoin").GetComponent<Button>().interactable);
        }

        [Fact]
        public void SettingsShowLoginGiveDailyCoinsOnceAndLogOutAfterAsking()
        {
            // A stored login shows the player name and pays 20 once per day, so reopening settings
            // shows no second tip and CoinEntity holds 120. Logging out must be confirmed:
            // declining keeps isLogin, while confirming clears it, restores the button label and
            // deletes the IsLogin pref.
            Restart(("IsLogin", 1), ("PlayerName", "Tom"));
            Run("click Canvas/UIHall/ButtonSetting");
            Assert.Equal("用户名：Tom", TextAt("Canvas/SettingUI/Content/ButtonLogin/TextContent"));
            Assert.Equal("登陆成功，获得20金币", TextAt(Tip + "TextContent"));
            Run("click " + Tip + "ButtonConfirm\nclick Canvas/SettingUI/Head/ButtonReturn\nclick Canvas/UIHall/ButtonSetting");
            Assert.False(Shown("Canvas/TipUI"));
            Assert.Equal(120, CoinEntity.Instance.coin);
            Run("click Canvas/SettingUI/Content/ButtonLogin");
            Assert.Equal("是否退出登陆", TextAt(Tip + "TextContent"));
            Run("click " + Tip + "ButtonNegative");
            Assert.True(ReliveData.isLogin);
            Run("click Canvas/SettingUI/Content/ButtonLogin\nclick " + Tip + "ButtonPositive");
            Assert.False(ReliveData.isLogin);
            Assert.Equal("登陆", TextAt("Canvas/SettingUI/Content/ButtonLogin/Text"));
            Assert.False(PlayerPrefs.HasKey("IsLogin"));
            Assert.False(Shown("Canvas/TipUI"));
        }

        [Fact]
        public void TipRunsEachButtonsCallbackAndDialogClosesItself()
        {
            BootToHall();
            string ran = "";
            // The tip panel is switched on directly before each event. ShowTip wires the positive
            // and negative callbacks, so the two clicks append + and then -.
            MiniGamesHall.UIHall.tipUI.gameObject.SetActive(true);
            EventDispatcher.TriggerEvent<string, string, DelPositive, DelNegative>(EMessageType.ShowTip, "T", "C", () => ran += "+", () => ran += "-");
            Run("click " + Tip + "ButtonPositive\nclick " + Tip + "ButtonNegative");
            Assert.Equal("+-", ran);
            // Null callbacks are accepted: the negative button just closes the tip.
            EventDispatcher.TriggerEvent<string, string, DelPositive, DelNegative>(EMessageType.ShowTip, "T", "C", null, null);
            Run("click " + Tip + "ButtonNegative");
            Assert.False(Shown("Canvas/TipUI"));
            MiniGamesHall.UIHall.tipUI.gameObject.SetActive(true);
            // ShowDialog shows no negative button. Confirming closes it and restores the content
            // text to its default.
            EventDispatcher.TriggerEvent<string, string, DelPositive>(EMessageType.ShowDialog, "T", "D", null);
            Assert.Equal("D", TextAt(Tip + "TextContent"));
            Assert.False(Shown(Tip + "ButtonNegative"));
            Run("click " + Tip + "ButtonConfirm");
            Assert.False(Shown("Canvas/TipUI"));
            Assert.Equal("内容", TextAt(Tip + "TextContent"));
            MiniGamesHall.UIHall.tipUI.gameObject.SetActive(true);
            // When two dialogs are raised back to back, confirming runs only the later callback,
            // so ran ends as +-2.
            EventDispatcher.TriggerEvent<string, string, DelPositive>(EMessageType.ShowDialog, "T", "D", () => ran += "1");
            EventDispatcher.TriggerEvent<string, string, DelPositive>(EMessageType.ShowDialog, "T", "D", () => ran += "2");
            Run("click " + Tip + "ButtonConfirm");
            Assert.Equal("+-2", ran);
        }

        [Fact]
        public void HallEnteredAgainListensOnlyThroughItsNewPanels()
        {
            BootToHall();
            // Opening TQWZ's unlock tip and then reloading the hall must leave no errors and the
            // same lock states. Every listener left in the router must target a live Unity object.
            // The cast uses UnityEngine.Object's equality, which treats destroyed objects as null,
            // so handlers from the previous hall's panels would fail this check.
            Run("click " + Games + "ButtonTQWZ\nclick " + Tip + "ButtonConfirm\nscene Hall\nwait 1");
            Assert.Empty(Engine.Errors);
            Assert.False(Shown(Games + "Button2048/ImageLock"));
            Assert.True(Shown(Games + "ButtonTQWZ/ImageLock"));
            Assert.All(EventDispatcher.TheRouter.Values.SelectMany(d => d.GetInvocationList()), d => Assert.True((UnityEngine.Object)d.Target != null));
            Run("click " + Games + "ButtonTQWZ\nclick " + Tip + "ButtonConfirm");
            Assert.False(Shown("Canvas/TipUI"));
        }

        [Fact]
        public void QuitPanelOpensClosesAndQuitsThroughTheChannel()
        {
            BootToHall();
            Assert.False(Shown("Canvas/QuitGamePanel"));
            // Back hides the panel; Quit sends a key 8 message and, after two frames, sets
            // Engine.QuitRequested.
            QuitGamePanel.OpenPanel();
            Assert.Equal("确定退出游戏吗？", TextAt("Canvas/QuitGamePanel/BG/Text"));
            Run("click Canvas/QuitGamePanel/BG/Back");
            Assert.False(Shown("Canvas/QuitGamePanel"));
            QuitGamePanel.OpenPanel();
            Run("click Canvas/QuitGamePanel/BG/Quit\nframes 2");
            Assert.Contains(UnityPlayer.currentActivity.Received, m => m.Key == 8);
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void ChangedLanguageReachesTheHallPanels()
        {
            BootToHall();
            // Switching to English changes the sign button and unlock texts; the finally block
            // switches back to Chinese so later tests read the original strings.
            GameMgr.Instance.ChangeLanguage("English");
            try
            {
                Run("click Canvas/UIHall/ButtonSign\nclick " + Games + "ButtonSnake");
                Assert.Equal("Claim", TextAt(Sign + "ButtonSign/TextSignBtn"));
                Assert.Equal("Spend 80 coins to unlock this game?", TextAt(Tip + "TextContent"));
            }
            finally { GameMgr.Instance.ChangeLanguage("Chinese"); }
        }
    }
}
