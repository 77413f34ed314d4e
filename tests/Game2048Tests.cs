/*
 * Drives the 2048 scene end to end through the app's script runner: each test boots to the hall,
 * enters the game, then checks tiles, labels, panels and coins. SetBoard overwrites the manager's
 * private grid and tile map by reflection, so a test can start from a drawn layout. Swipe drags
 * across the board, and AssertBoard compares the resulting TileBehavior objects with a drawn
 * layout. After a revive, replay or hall round trip reloads the scene, a test reassigns mgr from
 * GameMgr2048.instance so SetBoard works on the manager of the current scene.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.unity3d.player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    public class Game2048Tests : AppTest
    {
        /// <summary>
        /// Set by Start2048 or by a test after a scene load; SetBoard and AssertBoard read
        /// tilePrefab and tileWidth from it.
        /// </summary>
        GameMgr2048 mgr;

        /// <summary>
        /// xUnit builds a new instance of the class for every test, so this reset runs before each
        /// one.
        /// </summary>
        public Game2048Tests()
        {
            // The app keeps these for the whole run; each test is a new run.
            ReliveData.isGame2048Relive = false;
            ReliveData.game2048Score = 0;
            ReliveData.isRelive = false;
            ReliveData.reliveTime = 1;
        }

        /// <summary>
        /// Enters the game through SceneMgr rather than the hall button, and fails early if the
        /// active scene is not Game2048 before caching the manager.
        /// </summary>
        void Start2048()
        {
            BootToHall();
            SceneMgr.Instance.LoadSceneAsync(E_SceneType.Game2048);
            Engine.Wait(1);
            Assert.Equal("Game2048", SceneManager.GetActiveScene().name);
            mgr = GameMgr2048.instance;
        }

        /// <summary>
        /// GameObject.Find only finds active objects, so the labelled object must be visible; a
        /// missing object or Text component throws.
        /// </summary>
        static string Label(string path) => GameObject.Find(path).GetComponent<Text>().text;
        /// <summary>
        /// Panels stay active and show or hide through their first child, so this checks that child
        /// and not the panel itself.
        /// </summary>
        static bool Shown(string panel) => GameObject.Find(panel).transform.GetChild(0).gameObject.activeSelf;
        /// <summary>
        /// Read fresh on each call; FindObjectsOfType skips inactive objects.
        /// </summary>
        static List<TileBehavior> Tiles() => Object.FindObjectsOfType<TileBehavior>().ToList();

        /// Lays tiles out as drawn: the first line is the top row (row 3), "." an empty cell.
        void SetBoard(params string[] lines)
        {
            // The grid is indexed [col, row] and holds a tile ID, or -1 for an empty cell. The
            // game sees the drawn board because the writes go into the same array and dictionary
            // the manager owns.
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            var cells = (int[,])typeof(GameMgr2048).GetField("tilePositions", flags).GetValue(mgr);
            var spawned = (Dictionary<int, GameObject>)typeof(GameMgr2048).GetField("spawnedTiles", flags).GetValue(mgr);
            // DestroyImmediate removes the old tiles at once rather than at the end of the frame,
            // so none of them is still found as a TileBehavior once the drawn tiles are placed.
            foreach (var go in spawned.Values) Object.DestroyImmediate(go);
            spawned.Clear();
            for (int row = 0; row < 4; row++)
            {
                // Drawn lines run top to bottom while rows count up from the bottom, so row 0
                // reads lines[3]. Words are split on single spaces, and every line needs four of
                // them.
                var words = lines[3 - row].Split(' ');
                for (int col = 0; col < 4; col++)
                {
                    // Every cell is reset first, so a drawn "." also clears whatever the manager
                    // had in that cell.
                    cells[col, row] = -1;
                    if (words[col] == ".") continue;
                    // The world position matches what AssertBoard expects: x comes from the column
                    // and z from the row, each times tileWidth; for column 2, row 1 that is (2w,
                    // 0, w).
                    var tile = Object.Instantiate(mgr.tilePrefab, new Vector3(col * mgr.tileWidth, 0, row * mgr.tileWidth), Quaternion.identity);
                    var tb = tile.GetComponent<TileBehavior>();
                    // IDs come from the manager so they cannot collide with tiles it spawns later;
                    // the same ID keys both the grid cell and spawnedTiles.
                    tb.tileID = mgr.GetNewID();
                    tb.currentCol = col;
                    tb.currentRow = row;
                    // Any word other than "." must parse as an integer, or int.Parse throws.
                    tb.tileAmount = int.Parse(words[col]);
                    cells[col, row] = tb.tileID;
                    spawned.Add(tb.tileID, tile);
                }
            }
            Engine.Frame();
        }

        /// <summary>
        /// Negative dx drags left and positive dy drags up, as the tests below show; the one-second
        /// wait runs before the caller reads the board.
        /// </summary>
        void Swipe(float dx, float dy) => Run($"drag Canvas/Board {dx} {dy}\nwait 1");

        /// The board holds the tiles drawn, plus at most `spawned` new tiles in cells drawn empty.
        void AssertBoard(int spawned, params string[] lines)
        {
            // Only drawn cells are checked, each for exactly one tile with the right amount, label
            // text and resting position. Cells drawn empty are left free for spawned tiles, and
            // the count check below limits how many there may be.
            var tiles = Tiles();
            for (int row = 0; row < 4; row++)
            {
                var words = lines[3 - row].Split(' ');
                for (int col = 0; col < 4; col++)
                {
                    var here = tiles.Where(t => t.currentCol == col && t.currentRow == row).ToList();
                    if (words[col] != ".")
                    {
                        Assert.Single(here);
                        Assert.Equal(words[col], here[0].tileAmount.ToString());
                        Assert.Equal(words[col], here[0].GetComponentInChildren<TextMesh>().text);
                        Assert.Equal(new Vector3(col * mgr.tileWidth, 0, row * mgr.tileWidth), here[0].transform.position);
                    }
                }
            }
            // Worked example: in SwipeSlidesMergesScoresAndSpawns the after board draws two tiles
            // and spawned is 1, so exactly three TileBehavior objects must exist.
            int drawn = lines.Sum(l => l.Split(' ').Count(w => w != "."));
            Assert.Equal(drawn + spawned, tiles.Count);
        }

        [Fact]
        public void StartShowsTwoTilesBestScoreAndARunningClock()
        {
            BootToHall();
            // Adding 512 before entering makes the best-score label read 512 when the game starts.
            PlayerState.Instance.AddScore(0, 512);
            Run("click Canvas/UIHall/Scroll View/Viewport/Content/Button2048\nwait 1");
            Assert.Equal("Game2048", SceneManager.GetActiveScene().name);
            mgr = GameMgr2048.instance;
            Assert.Equal(2, Tiles().Count);
            Assert.All(Tiles(), t => Assert.Contains(t.tileAmount, new[] { 2, 4, 8 }));
            Assert.Equal("512", Label("Canvas/BestScoreLabel"));
            float time = mgr.currentGameTime;
            Run("wait 2");
            // The clock is compared to two decimal places. The label check assumes the elapsed
            // time stays under a minute, because it builds the text as 00 plus floored seconds.
            Assert.Equal(time + 2, mgr.currentGameTime, 2);
            Assert.Equal($"00:{Mathf.Floor(time + 2):00}", Label("Canvas/TimeLabel"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ClockTurnsOverToTheNextMinute()
        {
            Start2048();
            // Starting half a second before a minute shows that the label floors the seconds and
            // rolls 59 over into 01:00.
            mgr.currentGameTime = 59.5f;
            Engine.Frame();
            Assert.Equal("00:59", Label("Canvas/TimeLabel"));
            Engine.Wait(0.5f);
            Assert.Equal("01:00", Label("Canvas/TimeLabel"));
        }

        [Fact]
        public void SwipeSlidesMergesScoresAndSpawns()
        {
            Start2048();
            // A left swipe packs each row toward column 0: the two 2s in the bottom row merge into
            // 4 across the gap, and the 4 above slides on its own.
            SetBoard(". . . .",
                     ". . . .",
                     ". 4 . .",
                     "2 . 2 .");
            Swipe(-100, 0);
            AssertBoard(1, ". . . .",
                           ". . . .",
                           "4 . . .",
                           "4 . . .");
            Assert.Equal("8", Label("Canvas/CurrentScoreLabel"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ShortDragOrAMoveThatMovesNothingAddsNoTile()
        {
            Start2048();
            SetBoard(". . . .",
                     ". . . .",
                     "4 . . .",
                     "2 8 . .");
            // Drags of 30 and 40 fall short of a swipe, so nothing moves. The board is already
            // packed left and down, so the full swipes move nothing either, and a move that moves
            // nothing spawns no tile.
            Swipe(-30, 0);
            Swipe(0, -40);
            AssertBoard(0, ". . . .", ". . . .", "4 . . .", "2 8 . .");
            Swipe(-100, 0);
            Swipe(0, -100);
            AssertBoard(0, ". . . .", ". . . .", "4 . . .", "2 8 . .");
        }

        /// <summary>
        /// Merges run from the edge the swipe moves toward, and a tile made by a merge does not
        /// merge again in the same move. So 2 2 2 2 gives 4 4, not 8, and 2 4 4 4 pushed left
        /// merges the two 4s nearest column 1 while the last 4 slides up behind them.
        /// </summary>
        [Theory]
        [InlineData(-100, 0, "2 2 2 2", "4 4 . .")]
        [InlineData(100, 0, "2 2 2 2", ". . 4 4")]
        [InlineData(-100, 0, "2 2 4 .", "4 4 . .")]
        [InlineData(100, 0, ". 4 2 2", ". . 4 4")]
        [InlineData(-100, 0, "4 4 8 .", "8 8 . .")]
        [InlineData(-100, 0, "2 4 4 4", "2 8 4 .")]
        public void RowsMergeFromTheEdgeOnceAMove(float dx, float dy, string before, string after)
        {
            Start2048();
            SetBoard(". . . .", ". . . .", ". . . .", before);
            Swipe(dx, dy);
            AssertBoard(1, ". . . .", ". . . .", ". . . .", after);
        }

        [Fact]
        public void ColumnsMergeFromTheEdgeOnceAMove()
        {
            Start2048();
            // Up swipe: column 0 reads 2, 2, 4, empty from the top and becomes 4, 4; column 3
            // reads 4, 4, empty, 8 and becomes 8, 8.
            SetBoard("2 . . 4",
                     "2 . . 4",
                     "4 . . .",
                     ". . . 8");
            Swipe(0, 100);
            AssertBoard(1, "4 . . 8",
                           "4 . . 8",
                           ". . . .",
                           ". . . .");
            // A down swipe merges from the bottom first: column 0 (2, 2, 4, 4 from the top)
            // becomes 8 at row 0 and 4 at row 1. The lone 2 in column 3 already sits at the
            // bottom.
            SetBoard("2 . . .",
                     "2 . . .",
                     "4 . . .",
                     "4 . . 2");
            Swipe(0, -100);
            AssertBoard(1, ". . . .",
                           ". . . .",
                           "4 . . .",
                           "8 . . 2");
        }

        [Fact]
        public void ReachingTheTargetWinsAndKeepsTheBestScore()
        {
            Start2048();
            // The two 1024s make 2048. Reaching it shows the win panel, spawns no tile and freezes
            // the board, so the later right swipe leaves 2048 in column 0; a message with key 3
            // also reaches the activity.
            SetBoard(". . . .", ". . . .", ". . . .", "1024 1024 . .");
            Assert.False(Shown("Canvas/WinPanel"));
            Swipe(-100, 0);
            Assert.True(Shown("Canvas/WinPanel"));
            AssertBoard(0, ". . . .", ". . . .", ". . . .", "2048 . . .");
            Swipe(100, 0);
            AssertBoard(0, ". . . .", ". . . .", ". . . .", "2048 . . .");
            Assert.Contains(UnityPlayer.currentActivity.Received, m => m.Key == 3);

            // Replay starts a fresh game with two tiles and carries 2048 over as the best score.
            Run("click Canvas/WinPanel/ButtonReplay\nwait 2");
            Assert.Equal("2048", Label("Canvas/BestScoreLabel"));
            Assert.Equal(2, Tiles().Count);
        }

        [Fact]
        public void AFullBoardThatCannotMoveIsGameOver()
        {
            Start2048();
            // This checkerboard has no empty cell and no equal neighbours, so the left swipe moves
            // nothing and ends the game as a loss rather than a win.
            string[] full = { "2 4 2 4", "4 2 4 2", "2 4 2 4", "4 2 4 2" };
            SetBoard(full);
            Swipe(-100, 0);
            Assert.True(Shown("Canvas/GameOverPanel"));
            Assert.False(Shown("Canvas/WinPanel"));
            Swipe(100, 0);
            AssertBoard(0, full);
            Run("click Canvas/GameOverPanel/ButtonHall\nwait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            // Re-entering through the scene command shows the lost game's 48 as the best score.
            Run("scene Game2048\nwait 1");
            Assert.Equal("48", Label("Canvas/BestScoreLabel"));
        }

        [Fact]
        public void AFullBoardWithNeighboursThatCanMergePlaysOn()
        {
            Start2048();
            // The board is full and the up swipe moves nothing, but the bottom row's 8 8 can still
            // merge, so play goes on. The left swipe then makes 16 and spawns one tile in the
            // freed cell.
            SetBoard("2 4 2 4", "4 2 4 2", "2 4 2 4", "8 8 4 2");
            Swipe(0, 100);
            Assert.False(Shown("Canvas/GameOverPanel"));
            Swipe(-100, 0);
            AssertBoard(1, "2 4 2 4", "4 2 4 2", "2 4 2 4", "16 4 2 .");
        }

        /// <summary>
        /// Also called after a scene reload, so the caller must reassign mgr first; the drawn
        /// checkerboard cannot move.
        /// </summary>
        void LoseWithScore48()
        {
            SetBoard("2 4 2 4", "4 2 4 2", "2 4 2 4", "4 2 4 2");
            Swipe(-100, 0);
            Assert.True(Shown("Canvas/GameOverPanel"));
        }

        [Fact]
        public void CoinReviveAsksTakesTheDoublingCostAndKeepsTheScore()
        {
            Start2048();
            LoseWithScore48();
            // Starting from 100 coins, the first revive costs 20. Confirming leaves 80 and reloads
            // the game with the score kept and two new tiles.
            Assert.Equal("花费20金币用于复活", Label("Canvas/GameOverPanel/ButtonRelive/TextContent"));
            Assert.Equal("100", Label("Canvas/GameOverPanel/ButtonRelive/TextCoins"));
            Run("click Canvas/GameOverPanel/ButtonRelive");
            Assert.Equal("是否花费20(100)金币进行复活", Label("Canvas/TipUI/Panel/TextContent"));
            Run("click Canvas/TipUI/Panel/ButtonPositive\nwait 2");
            Assert.Equal(80, PlayerPrefs.GetInt("Coin"));
            Assert.Equal("Game2048", SceneManager.GetActiveScene().name);
            Assert.Equal("48", Label("Canvas/CurrentScoreLabel"));
            Assert.Equal(2, Tiles().Count);

            mgr = GameMgr2048.instance;
            // A second loss in the same run costs 40, double the last price, and leaves 40 coins.
            // The score carries over again: 48 plus 48 is 96.
            LoseWithScore48();
            Assert.Equal("花费40金币用于复活", Label("Canvas/GameOverPanel/ButtonRelive/TextContent"));
            Run("click Canvas/GameOverPanel/ButtonRelive\nclick Canvas/TipUI/Panel/ButtonPositive\nwait 2");
            Assert.Equal(40, PlayerPrefs.GetInt("Coin"));
            Assert.Equal("96", Label("Canvas/CurrentScoreLabel"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void CoinReviveWithTooFewCoinsTakesNothing()
        {
            Start2048();
            LoseWithScore48();
            // Declining closes the tip. On the second try the balance drops to 10 between opening
            // the tip and confirming, so the 20-coin cost cannot be paid. A dialog replaces the
            // question, and after it closes the coins and the game-over panel are unchanged.
            Run("click Canvas/GameOverPanel/ButtonRelive\nclick Canvas/TipUI/Panel/ButtonNegative");
            Assert.Null(Host.HostApp.Find("Canvas/TipUI"));
            Run("click Canvas/GameOverPanel/ButtonRelive");
            CoinSystem.instance.SubCoin(90);
            Run("click Canvas/TipUI/Panel/ButtonPositive");
            Assert.Equal("金币不足", Label("Canvas/TipUI/Panel/TextContent"));
            Run("click Canvas/TipUI/Panel/ButtonConfirm\nwait 2");
            Assert.Null(Host.HostApp.Find("Canvas/TipUI"));
            Assert.Equal(10, PlayerPrefs.GetInt("Coin"));
            Assert.True(Shown("Canvas/GameOverPanel"));

            // After a replay, 10 coins is below the cost, so the revive button is disabled and
            // clicking it opens no tip.
            Run("click Canvas/GameOverPanel/ButtonReplay\nwait 2");
            mgr = GameMgr2048.instance;
            LoseWithScore48();
            Assert.False(GameObject.Find("Canvas/GameOverPanel/ButtonRelive").GetComponent<Button>().interactable);
            Run("click Canvas/GameOverPanel/ButtonRelive");
            Assert.Null(Host.HostApp.Find("Canvas/TipUI"));
            Assert.Equal(10, PlayerPrefs.GetInt("Coin"));
        }

        [Fact]
        public void FreeReviveWatchesAVideoAndKeepsTheScore()
        {
            Start2048();
            LoseWithScore48();
            // Before any revive, the free button shows no loading image, is clickable and has a
            // material.
            var button = GameObject.Find("Canvas/GameOverPanel/ButtonFreeRevive");
            Assert.False(button.transform.Find("ImageLoading").gameObject.activeSelf);
            Assert.True(button.GetComponent<Button>().interactable);
            Assert.NotNull(button.GetComponent<Image>().material);
            // The click sends a message with key 5 and reloads the game with 48 kept; the 2 2
            // merge then adds 4, making 52.
            Run("click Canvas/GameOverPanel/ButtonFreeRevive\nwait 2");
            Assert.Contains(UnityPlayer.currentActivity.Received, m => m.Key == 5);
            Assert.Equal("Game2048", SceneManager.GetActiveScene().name);
            Assert.Equal("48", Label("Canvas/CurrentScoreLabel"));
            Assert.Equal(2, Tiles().Count);
            mgr = GameMgr2048.instance;
            SetBoard(". . . .", ". . . .", ". . . .", "2 2 . .");
            Swipe(-100, 0);
            Assert.Equal("52", Label("Canvas/CurrentScoreLabel"));
            // Clearing Received isolates the second loss: by then the free revive is disabled and
            // sends no key 5 message.
            UnityPlayer.currentActivity.Received.Clear();
            LoseWithScore48();
            Run("click Canvas/GameOverPanel/ButtonFreeRevive\nwait 2");
            Assert.False(GameObject.Find("Canvas/GameOverPanel/ButtonFreeRevive").GetComponent<Button>().interactable);
            Assert.DoesNotContain(UnityPlayer.currentActivity.Received, m => m.Key == 5);
        }

        [Fact]
        public void FreeReviveWithoutAVideoStaysOff()
        {
            Start2048();
            // With VideoFlag off, waiting past loadAdLimitTime leaves the button showing its
            // fallback text. Clicking it then sends nothing and keeps the game-over panel up.
            UnityPlayer.currentActivity.VideoFlag = false;
            SetBoard("2 4 2 4", "4 2 4 2", "2 4 2 4", "4 2 4 2");
            Swipe(-100, 0);
            Engine.Wait(ReliveData.loadAdLimitTime + 1);
            Assert.Equal("无可用视频", Label("Canvas/GameOverPanel/ButtonFreeRevive/Text"));
            Run("click Canvas/GameOverPanel/ButtonFreeRevive\nwait 2");
            Assert.DoesNotContain(UnityPlayer.currentActivity.Received, m => m.Key == 5);
            Assert.True(Shown("Canvas/GameOverPanel"));
        }

        [Fact]
        public void HomeButtonReturnsToTheHallAndEndsARevivedGame()
        {
            // Setting the relive flags before entering makes the game start revived at 48. Going
            // home and entering again starts from 0, since one 2 2 merge then makes the score 4.
            ReliveData.isGame2048Relive = true;
            ReliveData.game2048Score = 48;
            Start2048();
            Assert.Equal("48", Label("Canvas/CurrentScoreLabel"));
            Run("click Canvas/ButtonHome\nwait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Run("click Canvas/UIHall/Scroll View/Viewport/Content/Button2048\nwait 1");
            mgr = GameMgr2048.instance;
            SetBoard(". . . .", ". . . .", ". . . .", "2 2 . .");
            Swipe(-100, 0);
            Assert.Equal("4", Label("Canvas/CurrentScoreLabel"));
        }
    }
}
