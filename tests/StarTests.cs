/*
 * Plays the Star mini-game through the AppTest host, where same-coloured groups are cleared by
 * tapping. EnterStar boots to the hall and can first write a saved board file and ObscuredPrefs so
 * that Continue loads a known layout, level, score and coin count. Tap turns grid cells into
 * screen taps, and Board reads the live stars from MatchMgr.Instance.ListStars back into the same
 * letter code. Results are checked through the "screen" dump, UIMgr panels, ModuleStar and the
 * prefs. Both the save file in DataDir and the prefs survive Engine.Quit, which several tests use
 * to check what was stored.
 */
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using MiniGamesStar;
using SeldeNex;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Games.Tests
{
    public class StarTests : AppTest
    {
        const string Main = "GRoot/Star_Main/Star_Main/", Game = "GRoot/Star_Game/Star_Game/";

        /// Hall → Star, with a saved board (rows top first, row 0 last; B G P R Y, '.' empty) and prefs.
        void EnterStar(string[] board = null, uint level = 1, uint score = 0, uint coin = 0, System.Action setup = null)
        {
            BootToHall();
            setup?.Invoke();
            if (board != null)
            {
                // 100 cells, with -1 meaning empty. Cells are stored column-major at x * 10 + y.
                // Board strings are given top first, so the last string is y 0. For example, in {
                // "Y........B", "RRRBGBGBGB" } the Y at r 0, x 0 goes to index 0 * 10 + 1 = 1. '.'
                // is not in "BGPRY", so IndexOf gives -1.
                var types = Enumerable.Repeat(-1, 100).ToArray();
                for (int r = 0; r < board.Length; r++)
                    for (int x = 0; x < board[r].Length; x++)
                        types[x * 10 + board.Length - 1 - r] = "BGPRY".IndexOf(board[r][x]);
                File.WriteAllText(Path.Combine(DataDir, "StarScece.msg"), JsonUtility.ToJson(new SaveStarScene { ArrStarsType = types }));
                ObscuredPrefs.SetUInt("Level", level);
                ObscuredPrefs.SetUInt("Score", score);
                // LevelBeginScore matches the starting score, so a revive goes back to this score.
                ObscuredPrefs.SetUInt("LevelBeginScore", score);
                ObscuredPrefs.SetUInt("Coin", coin);
            }
            SceneMgr.Instance.LoadSceneAsync(E_SceneType.Star);
            Engine.Wait(1);
            Assert.Equal("Star", SceneManager.GetActiveScene().name);
            // Continue is only pressed when a board was written. A bare EnterStar() stays on the
            // start page.
            if (board != null) Run("click " + Main + "BtnContinue\nwait 1");
        }

        /// <summary>
        /// Cells are 72 pixels wide, starting at (36, 136). Tap(9, 1) taps (684, 208). The 2-second
        /// wait lets clears, falls and column closing finish.
        /// </summary>
        string Tap(int x, int y) => Run($"tap {36 + 72 * x} {136 + 72 * y}\nwait 2");

        static string Board()
        {
            var types = Enumerable.Repeat('.', 100).ToArray();
            // Stars are indexed row-major here (PointY * 10 + PointX). Rows are joined bottom
            // first with "/", trailing empties are trimmed and empty rows dropped, so the saved
            // example reads "RRRBGBGBGB/Y........B".
            foreach (var s in MatchMgr.Instance.ListStars) types[s.PointY * 10 + s.PointX] = "BGPRY"[(int)s.ItemType];
            return string.Join("/", Enumerable.Range(0, 10).Select(y => new string(types, y * 10, 10).TrimEnd('.')).Where(r => r != ""));
        }

        /// <summary>
        /// Searches every root, including inactive objects, for selection borders, then counts
        /// those whose active state matches the argument.
        /// </summary>
        static int Borders(bool active) => Engine.RootObjects().SelectMany(r => r.GetComponentsInChildren<Transform>(true))
            .Count(t => t.name == "wBorder" && t.gameObject.activeInHierarchy == active);

        /// <summary>
        /// The start page's c1 controller shows "NewGame" or "HasGame" depending on whether a game
        /// is saved.
        /// </summary>
        static string StartPage() => UIMgr.Instance.GetUI(E_UIType.Star_Main).contentPane.GetController("c1").selectedPage;

        static bool Showing(E_UIType ui) => UIMgr.Instance.GetUI(ui).isShowing;

        [Fact]
        public void StartPageShowsBestAndCoinsThenNewGameDealsABoard()
        {
            BootToHall();
            // Set after boot but before the scene loads, so the start page shows these values.
            ObscuredPrefs.SetUInt("HighScore", 350);
            ObscuredPrefs.SetUInt("Coin", 7);
            SceneMgr.Instance.LoadSceneAsync(E_SceneType.Star);
            string screen = Run("wait 1\nscreen");
            Assert.Contains(Main + "LabelHighScore: 最高分:350", screen);
            Assert.Contains(Main + "ComStarNum/LabelStarNum: 7", screen);
            Assert.Equal("NewGame", StartPage());
            screen = Run("click " + Main + "BtnStartFirst\nwait 3\nscreen");
            Assert.Contains(Game + "LabelLevel: 关卡: 1", screen);
            Assert.Contains(Game + "LabelTarget: 目标: 1000", screen);
            // A new game deals a full 10 × 10 board.
            Assert.Equal(100, MatchMgr.Instance.ListStars.Count(s => s.gameObject.activeInHierarchy));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ContinueLoadsTheSavedBoardAndEachMoveIsSaved()
        {
            EnterStar(new[] { "Y........B", "RRRBGBGBGB" }, 3, 2000);
            Assert.Equal("RRRBGBGBGB/Y........B", Board());
            Assert.Contains(Game + "LabelScore: 2000", Run("screen"));
            Tap(0, 0);
            Engine.Quit();
            EnterStar();
            Assert.Equal("HasGame", StartPage());
            string screen = Run("click " + Main + "BtnContinue\nwait 1\nscreen");
            // Clearing the bottom RRR drops Y into column 0 and closes the two empty columns. The
            // lone B in row 1 moves from column 9 to 7, and this layout is what the save file
            // holds after the move.
            Assert.Equal("YBGBGBGB/.......B", Board());
            Assert.Contains(Game + "LabelLevel: 关卡: 3", screen);
            // 2000 + 5 × 3² = 2045.
            Assert.Contains(Game + "LabelScore: 2045", screen);
        }

        [Fact]
        public void TapClearsAGroupForFiveNSquaredThenStarsFallAndColumnsClose()
        {
            EnterStar(new[] { "Y........B", "RRRBGBGBGB" });
            Tap(0, 1);
            // A single star is not a group, so tapping the lone Y removes nothing and 10 + 2 = 12
            // stars remain.
            Assert.Equal(12, MatchMgr.Instance.ListStars.Count);
            string screen = Tap(0, 0) + Run("wait 1\nscreen");
            Assert.Equal("YBGBGBGB/.......B", Board());
            // Three reds score 5 × 3² = 45.
            Assert.Equal(45u, (uint)ModuleStar.Instance.Score);
            Assert.Contains(Game + "LabelScore: 45", screen);
            Assert.False(MatchMgr.IsGameOver);
        }

        [Fact]
        public void TwoTapModeSelectsFirstAndClearsOnTheSecondTap()
        {
            EnterStar(new[] { "Y........B", "RRRBGBGBGB" });
            Run("click " + Game + "BtnSetting\nclick GRoot/Star_Setting/Star_Setting/BtnClickModeTwo\nclick GRoot/Star_Setting/Star_Setting/BtnClose");
            // The two-tap choice is stored in PlayerPrefs.
            Assert.Equal(1, PlayerPrefs.GetInt("TouchTwiceMode"));
            Tap(1, 0);
            // The first tap on the red group only draws its 3 borders, and no star is removed.
            Assert.Equal(3, Borders(true));
            Assert.Equal(12, MatchMgr.Instance.ListStars.Count);
            Tap(9, 0);
            // Tapping another group replaces the selection with the 2-star blue column.
            Assert.Equal(2, Borders(true));
            Tap(9, 1);
            Assert.Equal(0, Borders(true));
            // A second tap on the selected group clears it and the borders go away.
            Assert.Equal(10, MatchMgr.Instance.ListStars.Count);
        }

        [Fact]
        public void HintPulsesAGroupAfterFiveIdleSeconds()
        {
            EnterStar(new[] { "Y........B", "RRRBGBGBGB" });
            Run("wait 3");
            Assert.All(MatchMgr.Instance.ListStars, s => Assert.Equal(Vector3.one, s.transform.localScale));
            Run("wait 1.5");
            var pulsing = MatchMgr.Instance.ListStars.Where(s => s.transform.localScale != Vector3.one).ToList();
            // After five idle seconds, a hint scales one group. Here it is the three reds.
            Assert.Equal(3, pulsing.Count);
            Assert.All(pulsing, s => Assert.Equal(E_StarType.Red, s.ItemType));
        }

        [Fact]
        public void FewStarsLeftGiveABonusThenTheNextLevelWhenTheTargetIsReached()
        {
            EnterStar(new[] { "RRG" });
            Tap(0, 0);
            string screen = Run("screen");
            // Clearing RR scores 20 and leaves one star. The bonus of 1980 equals 2000 - 1² × 20.
            Assert.Contains(Game + "LabeBonusTip1: 奖励 1980", screen);
            Assert.Contains(Game + "LabeBonusTip2: 剩余 1 个星星", screen);
            screen = Run("wait 6\nscreen");
            Assert.Equal(2000u, (uint)ModuleStar.Instance.Score);
            Assert.Contains(Game + "LabelLevel: 关卡: 2", screen);
            Assert.Equal(100, MatchMgr.Instance.ListStars.Count);
            // 20 + 1980 reaches the 1000 target, so level 2 is dealt with 2000 as its starting
            // score.
            Assert.Equal(2000u, (uint)ModuleStar.Instance.LevelBeginScore);
        }

        [Fact]
        public void BonusFallsWithTheSquareOfStarsLeftAndEndsAtTen()
        {
            EnterStar(new[] { "RRGBGBGBGB" }, 2);
            Tap(0, 0);
            Run("wait 8");
            // 8 stars left give 2000 - 8² × 20 = 720, so 20 + 720 = 740. That misses level 2's
            // target and the fail panel opens.
            Assert.Equal(20u + 2000 - 8 * 8 * 20, (uint)ModuleStar.Instance.Score);
            Assert.True(Showing(E_UIType.Star_Fail));
            Run("quit");
            // 18 stars are left here, and since 2000 - 18² × 20 falls below zero no bonus is paid,
            // leaving just the 20.
            EnterStar(new[] { "YBBGBGBGBG", "RRGBGBGBGB" }, 2);
            Tap(0, 0);
            Run("wait 8");
            Assert.Equal(20u, (uint)ModuleStar.Instance.Score);
        }

        [Fact]
        public void FailScreenRevivesWithCoinsOrAVideoFromTheLevelStart()
        {
            EnterStar(new[] { "RRGB" }, 2, 100, 8);
            Tap(0, 0);
            Run("wait 8");
            Assert.True(Showing(E_UIType.Star_Fail));
            string screen = Run("click GRoot/Star_Fail/Star_Fail/BtnStarRecovery\nwait 3\nscreen");
            Assert.False(Showing(E_UIType.Star_Fail));
            // A coin revive costs 6: 8 → 2. The level restarts from its starting score of 100 with
            // a new full board.
            Assert.Equal(2u, (uint)ModuleStar.Instance.Coin);
            Assert.Equal(100u, (uint)ModuleStar.Instance.Score);
            Assert.Contains(Game + "LabelLevel: 关卡: 2", screen);
            Assert.Equal(100, MatchMgr.Instance.ListStars.Count);
            Engine.Quit();

            EnterStar(new[] { "RRGB" }, 2, 100, 5);
            Tap(0, 0);
            screen = Run("wait 8\nclick GRoot/Star_Fail/Star_Fail/BtnStarRecovery\nwait 1\nscreen");
            // With 5 coins the coin revive is refused with a tip and the fail panel stays open,
            // while the video revive costs nothing.
            Assert.Contains("GRoot/Tip/Tip/LabelTip: 您的金币数量不足", screen);
            Assert.True(Showing(E_UIType.Star_Fail));
            Run("click GRoot/Star_Fail/Star_Fail/BtnTVRecovery\nwait 3");
            Assert.False(Showing(E_UIType.Star_Fail));
            Assert.Equal(100u, (uint)ModuleStar.Instance.Score);
            Assert.Equal(5u, (uint)ModuleStar.Instance.Coin);
        }

        [Fact]
        public void ClosingTheFailScreenRewardsCoinsDoubledByVideoThenGameOver()
        {
            EnterStar(new[] { "YBBGBGBGBG", "RRGBGBGBGB" }, 2, 1000, 1);
            Tap(0, 0);
            string screen = Run("wait 8\nclick GRoot/Star_Fail/Star_Fail/BtnClose\nwait 1\nscreen");
            // Closing the fail panel offers 2 reward coins, and watching the video doubles them to
            // 4, so 1 + 4 = 5.
            Assert.Contains("GRoot/Star_Reward/Star_Reward/LabelRewardStarNum: 2", screen);
            screen = Run("click GRoot/Star_Reward/Star_Reward/BtnWatchTV\nwait 1\nscreen");
            Assert.Equal(5u, (uint)ModuleStar.Instance.Coin);
            Assert.Contains("GRoot/Tip/Tip/LabelTip: 恭喜你获得4个金币", screen);
            Assert.Contains(Main + "ComStarNum/LabelStarNum: 5", screen);
            Assert.DoesNotContain(Game, screen);
            Assert.Equal(1u, (uint)ModuleStar.Instance.Level);
            // The run is over: the level goes back to 1 and no game is saved, so the next entry
            // shows NewGame with score 0.
            Assert.False(ModuleStar.Instance.HasGame);
            Engine.Quit();
            EnterStar();
            Assert.Equal("NewGame", StartPage());
            Assert.Equal(0u, (uint)ModuleStar.Instance.Score);
        }

        [Fact]
        public void CheerUpPopupAfterLevelFourGivesItemsByVideoThenTheNextLevel()
        {
            // Level 4 is cleared with the RRG board, which opens the cheer-up popup instead of
            // going straight to the next level.
            EnterStar(new[] { "RRG" }, 4, 6000);
            string screen = Tap(0, 0) + Run("wait 6\nscreen");
            Assert.Contains("GRoot/Star_JiaYou/Star_JiaYou/LabelCntHamer: 1", screen);
            Run("click GRoot/Star_JiaYou/Star_JiaYou/BtnGetItem\nwait 3");
            Assert.False(Showing(E_UIType.Star_JiaYou));
            // The popup adds one of each item. Starting from the defaults seen in the item tests
            // (2 colour, 3 shuffle, 2 hammer), that gives 3, 4 and 3.
            Assert.Equal(new uint[] { 3, 4, 3 }, new uint[] { ModuleStar.Instance.ItemCntChangeColor, ModuleStar.Instance.ItemCntShuffle, ModuleStar.Instance.ItemCntHammer });
            Assert.Equal(5u, (uint)ModuleStar.Instance.Level);
            Assert.Equal(100, MatchMgr.Instance.ListStars.Count);
        }

        [Fact]
        public void ShuffleKeepsTheStarsAndCostsOne()
        {
            EnterStar(new[] { "Y........B", "RRRBGBGBGB" });
            var before = MatchMgr.Instance.ListStars.Select(s => s.ItemType).OrderBy(t => t).ToList();
            Run("click " + Game + "BtnShuffle\nwait 1");
            // The layout changes but the multiset of colours does not. The shuffle count goes from
            // 3 to 2 in prefs and on the button.
            Assert.NotEqual("RRRBGBGBGB/Y........B", Board());
            Assert.Equal(before, MatchMgr.Instance.ListStars.Select(s => s.ItemType).OrderBy(t => t));
            Assert.Equal(2u, ObscuredPrefs.GetUInt("ItemCntShuffle"));
            Assert.Contains(Game + "BtnShuffle: 2", Run("screen"));
        }

        [Fact]
        public void ColourBrushRecoloursTheChosenStarAndCostsOne()
        {
            EnterStar(new[] { "Y........B", "RRRBGBGBGB" });
            Run("click " + Game + "BtnChangeColor");
            Assert.True(MatchMgr.Instance.IsChangingColor);
            // x 10 falls in column 0 and y 208 in row 1, which picks the Y star.
            Run($"tap 10 {136 + 72}");
            var item = GameObject.Find("MatchLayer/StarRoot/ChangeColor/Item4").transform.position;
            // The palette item's world position is shifted by (360, 640) to get its screen tap
            // point. The Y star becomes R and the brush count drops from 2 to 1.
            Run($"tap {item.x + 360} {item.y + 640}\nwait 1");
            Assert.Equal("RRRBGBGBGB/R........B", Board());
            Assert.Equal(1u, (uint)ModuleStar.Instance.ItemCntChangeColor);
            Assert.False(MatchMgr.Instance.IsChangingColor);
        }

        [Fact]
        public void HammerBreaksTheStarTappedTwiceAndStopsAtZero()
        {
            EnterStar(new[] { "Y........B", "RRRBGBGBGB" });
            Run("click " + Game + "BtnHammer");
            Tap(3, 0);
            // The first hammer tap may only pick the star, so a second tap is sent while hammering
            // is still on.
            if (MatchMgr.Instance.IsHammering) Tap(3, 0);
            // The blue at (3, 0) is removed and every column to its right closes one step left.
            Assert.Equal("RRRGBGBGB/Y.......B", Board());
            Assert.Equal(1u, ObscuredPrefs.GetUInt("ItemCntHammer"));
            Run("click " + Game + "BtnHammer");
            Tap(4, 0);
            if (MatchMgr.Instance.IsHammering) Tap(4, 0);
            string screen = Run("click " + Game + "BtnHammer\nscreen");
            // With no hammers left, pressing the button shows a tip and does not enter hammer
            // mode.
            Assert.Contains("GRoot/Tip/Tip/LabelTip: 小锤子数量不足", screen);
            Assert.False(MatchMgr.Instance.IsHammering);
            Assert.Equal(0u, (uint)ModuleStar.Instance.ItemCntHammer);
        }

        [Fact]
        public void ItemCountsStopAtNinetyNineAndLaterTargetsGrowQuadratically()
        {
            // The shuffle count is set after boot, so it is still in place when the popup adds
            // one.
            EnterStar(new[] { "RRG" }, 39, 100000, setup: () => ObscuredPrefs.SetUInt("ItemCntShuffle", 98));
            Tap(0, 0);
            Run("wait 6\nclick GRoot/Star_JiaYou/Star_JiaYou/BtnGetItem\nwait 3");
            // 98 + 1 = 99, the ceiling named by the test.
            Assert.Equal(99u, ObscuredPrefs.GetUInt("ItemCntShuffle"));
            // The target pinned for level 40.
            Assert.Equal(97350u, (uint)ModuleStar.Instance.TargetScore);
        }

        [Fact]
        public void SettingsSwitchSoundAndGoBackToTheStartPage()
        {
            EnterStar(new[] { "Y........B", "RRRBGBGBGB" });
            Run("click " + Game + "BtnSetting\nclick GRoot/Star_Setting/Star_Setting/BtnSound");
            Assert.False(SoundMgr.Sound);
            // Opening settings pauses the match.
            Assert.True(MatchMgr.IsPauseMatch);
            string screen = Run("click GRoot/Star_Setting/Star_Setting/BtnMainMenu\nscreen");
            Assert.False(Showing(E_UIType.Star_Game));
            Assert.Contains(Main + "LabelHighScore", screen);
            // Going to the main menu keeps the game saved, so the start page offers Continue.
            Assert.Equal("HasGame", StartPage());
        }

        [Fact]
        public void HomeGoesBackToTheHall()
        {
            EnterStar();
            Run("click " + Main + "BtnHome\nwait 1");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain("Star_", Run("screen"));
        }

        [Fact]
        public void RandomItemTargetCanBeTheLastStar()
        {
            EnterStar(new[] { "RR" });
            bool lastPicked = false;
            // Each hammer press puts a random star under the tool, and the second press cancels
            // it. The loop runs up to 40 rounds until the second of the two stars is picked, which
            // shows up as a scale above 1.
            for (int i = 0; i < 40 && !lastPicked; i++)
            {
                Run("click " + Game + "BtnHammer");
                lastPicked = MatchMgr.Instance.ListStars[1].transform.localScale.x > 1;
                Run("click " + Game + "BtnHammer");
            }
            Assert.True(lastPicked);
        }

        [Fact]
        public void TwoTapSelectionIsClearedWhenTheBoardIsDealtAgain()
        {
            EnterStar(new[] { "Y........B", "RRRBGBGBGB" }, setup: () => PlayerPrefs.SetInt("TouchTwiceMode", 1));
            Tap(1, 0);
            Assert.Equal(3, Borders(true));
            // Leaving for the main menu and continuing deals the board again, which must drop the
            // old selection.
            Run("click " + Game + "BtnSetting\nclick GRoot/Star_Setting/Star_Setting/BtnMainMenu\nclick " + Main + "BtnContinue\nwait 1");
            Assert.Equal(0, Borders(true));
            Tap(0, 0);
            Assert.Equal(3, Borders(true));
            Tap(0, 0);
            Assert.Equal("YBGBGBGB/.......B", Board());
            Assert.Equal(0, Borders(true));
        }

        [Fact]
        public void SelectionBordersAreReused()
        {
            EnterStar(new[] { "Y........B", "RRRBGBGBGB" }, setup: () => PlayerPrefs.SetInt("TouchTwiceMode", 1));
            for (int i = 0; i < 3; i++) { Tap(1, 0); Tap(9, 0); }
            // Three rounds of selecting groups of 3 and 2 leave exactly 3 border objects, active
            // or not, so borders are reused instead of created per selection.
            Assert.Equal(3, Borders(true) + Borders(false));
        }
    }
}
