/*
 * Plays the Snake mini-game through the AppTest host. Each test boots to the hall and clicks into
 * the Snake scene. It then drives input with Run scripts ("tap", "press"/"move"/"release" drags,
 * "key") or steps single frames with Engine.Frame, and reads the player transform, the segment
 * counter, the score label and pooled items. The helpers take items from PoolMgr and put them a
 * set distance above the player, so contact comes at a predictable time. Static ReliveData,
 * PlayerPrefs and the GameMgrSnake and PoolMgr singletons carry state between steps, so the
 * constructor resets the revive fields first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.unity3d.player;
using Host;
using MiniGames.Snake;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    public class SnakeTests : AppTest
    {
        /// <summary>
        /// Looked up by name on every access. GameObject.Find only returns active objects, so this
        /// fails once the player is hidden at game over; tests that need the player then cache it
        /// first.
        /// </summary>
        Transform Player => GameObject.Find("Player").transform;
        static string Label(string path) => GameObject.Find(path).GetComponent<Text>().text;
        /// <summary>
        /// The segment count is the number drawn on the player's TextMesh, so int.Parse throws if
        /// that text is not a plain integer.
        /// </summary>
        static int Segments => int.Parse(GameObject.Find("Player/Num").GetComponent<TextMesh>().text);
        /// <summary>
        /// Reads the in-play HUD label, which is removed at game over; after death the score is
        /// read from the play-again panel instead.
        /// </summary>
        static int Score => int.Parse(Label("Canvas/TextScore"));

        /// <summary>
        /// Ends in a slash so child names can be appended directly.
        /// </summary>
        const string Panel = "Canvas/UIPlayAgain/";

        public SnakeTests()
        {
            // ReliveData is static and outlives a test instance, so it is reset here. With
            // reliveTime 1, the revive tests expect the first death to cost 20 coins and the next
            // one 40.
            ReliveData.reliveTime = 1;
            ReliveData.isRelive = ReliveData.isGameSnakeRelive = false;
        }

        /// From the hall, with the snake bought.
        void StartSnake()
        {
            // The Snake id is stored before booting, and the click below must land in the Snake
            // scene or the assertion fails.
            PlayerPrefs.SetInt("GameId", (int)EGameId.Snake);
            BootToHall();
            Run("click Canvas/UIHall/Scroll View/Viewport/Content/ButtonSnake\nwait 2");
            Assert.Equal("Snake", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        /// Dies with 4 + food segments spent on a large block.
        void DieWithScore(int food)
        {
            // The tap starts the climb. Food at 40 is met before the block at 150, and a 50-count
            // block outlasts the snake's 4 starting segments plus the food, so the snake dies with
            // score 4 + food. For example, food 3 gives the score of 7 checked after the coin
            // revive.
            Run("tap 360 900");
            if (food > 0) Place<Food>(E_GoType.Food, 40).SetNum(food);
            PlaceBlock(150, 50);
            // Bounded at 2000 frames and not asserted, so callers check IsGameOver or the panel
            // themselves.
            FramesUntil(() => GameMgrSnake.Instance.IsGameOver);
        }

        /// An item from the pool, set in the snake's path dy above it as a row would hold it.
        T Place<T>(E_GoType type, float dy) where T : Item
        {
            var go = PoolMgr.Instance.Get(type);
            go.transform.localScale = Vector3.one * 1.38f;
            // The offset is taken from where the player is now, so a smaller dy is met sooner
            // while the snake climbs.
            go.transform.position = Player.position + Vector3.up * dy;
            return go.GetComponent<T>();
        }

        Block PlaceBlock(float dy, int num)
        {
            var block = Place<Block>(E_GoType.Block, dy);
            block.Num = num;
            return block;
        }

        /// <summary>
        /// Steps one engine frame at a time until the condition holds and returns how many frames
        /// that took. The cap of 2000 stops a hung loop, so a return of 2000 can also mean the
        /// condition never came true; timing tests bound the count with InRange.
        /// </summary>
        int FramesUntil(System.Func<bool> done)
        {
            int frames = 0;
            while (!done() && frames < 2000) { Engine.Frame(); frames++; }
            return frames;
        }

        [Fact]
        public void FirstTapStartsTheClimbSteeredByDragAndKeys()
        {
            StartSnake();
            Run("wait 1");
            // Before the first tap the player has not moved and the tip text is on screen.
            Assert.Equal(0f, Player.position.y);
            Assert.Contains("Canvas/TextTip", Run("screen"));
            Run("tap 360 900\nwait 1");
            Assert.DoesNotContain("Canvas/TextTip", Run("screen"));
            // One second of climbing covers roughly 50 to 70 units, and the camera tracks the
            // player to within 2.
            Assert.InRange(Player.position.y, 50, 70);
            Assert.InRange(Camera.main.transform.position.y, Player.position.y - 2, Player.position.y + 2);

            // An 80-pixel rightward drag moves the player past x 20. A and D then step it left and
            // right from there.
            Run("press 360 900\nmove 400 900\nmove 440 900\nrelease 440 900");
            float x = Player.position.x;
            Assert.True(x > 20);
            Run("key A\nkey A");
            Assert.True(Player.position.x < x);
            Run("key D\nkey D\nkey D");
            Assert.True(Player.position.x > x);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void FoodAddsSegmentsAndBlocksWearDownToNothing()
        {
            StartSnake();
            Run("tap 360 900");
            var food = Place<Food>(E_GoType.Food, 60);
            food.SetNum(3);
            var block = PlaceBlock(200, 5);
            Run("wait 1.5");
            // 4 starting segments + 3 food = 7.
            Assert.Equal(7, Segments);
            Assert.False(food.gameObject.activeSelf);
            Run("wait 2.5");
            Assert.False(block.gameObject.activeSelf);
            // The 5-count block takes 5 segments: 7 - 5 = 2. Each segment spent scores one point,
            // hence score 5.
            Assert.Equal(2, Segments);
            Assert.Equal(5, Score);
            float y = Player.position.y;
            Run("wait 1");
            // With the block gone, the climb resumes at normal speed.
            Assert.True(Player.position.y > y + 50);
        }

        [Fact]
        public void ContactSpendsAtOnceThenEveryIntervalAndStopsWhenTheSnakeLeaves()
        {
            StartSnake();
            Run("tap 360 900");
            // 4 + 5 food gives 9 segments before the 20-count block.
            Place<Food>(E_GoType.Food, 40).SetNum(5);
            var block = PlaceBlock(150, 20);
            // The first spend comes as soon as the snake touches the block: Num 20→19, segments
            // 9→8, score 1.
            Assert.InRange(FramesUntil(() => block.Num < 20), 1, 100);
            Assert.Equal((8, 1), (Segments, Score));
            // Reaching Num 17 takes two more spends in 29 to 30 frames, about 15 frames apart,
            // leaving segments 6 and score 3.
            Assert.InRange(FramesUntil(() => block.Num < 18), 29, 30);
            Assert.Equal((6, 3), (Segments, Score));
            float y = Player.position.y;
            Run("wait 0.2");
            // While the snake is on the block it does not climb.
            Assert.Equal(y, Player.position.y, 0.5f);
            // Six 40-pixel drags move the snake sideways past x 90, off the block's column, so
            // spending stops and the climb goes on.
            for (int i = 0; i < 6; i++) Run("press 300 900\nmove 340 900\nrelease 340 900");
            Assert.True(Player.position.x > 90);
            int left = block.Num;
            Run("wait 1");
            Assert.Equal(left, block.Num);
            Assert.True(Player.position.y > y + 40);
        }

        [Fact]
        public void RowsKeepComingOneRowAheadAndPassedOnesAreRecycled()
        {
            StartSnake();
            var container = GameObject.Find("BlockContainer").transform;
            var firstRows = container.GetComponentsInChildren<Item>().ToList();
            // With its collider off, the snake passes through every item and climbs without
            // stopping, so only row spawning and recycling are measured.
            Player.GetComponent<Collider2D>().enabled = false;
            Run("tap 360 900");
            var ahead = new List<float>();
            float top = firstRows.Max(i => i.transform.position.y);
            for (int frame = 0; frame < 2000; frame++)
            {
                Engine.Frame();
                // The container's last child is taken to be the newest row's item. Each time the
                // top rises, its distance ahead of the player is recorded.
                float newTop = container.GetChild(container.childCount - 1).position.y;
                if (newTop > top) ahead.Add(newTop - Player.position.y);
                top = newTop;
            }
            // The first row comes as the climb starts; each one after it when the snake has climbed one row.
            Assert.True(ahead.Count > 8);
            // After the first row, every new row appears at nearly the same lead over the player
            // (within 2 units).
            Assert.InRange(ahead.Skip(1).Max() - ahead.Skip(1).Min(), 0, 2);
            // Items from the first rows that are more than 896 units below the player have been
            // deactivated back to the pool.
            Assert.All(firstRows.Where(i => i.transform.position.y < Player.position.y - 896), i => Assert.False(i.gameObject.activeSelf));
            Assert.Contains(firstRows, i => !i.gameObject.activeSelf);
        }

        [Fact]
        public void NoSegmentLeftShowsGameOverWithScoreBestAndBeatLine()
        {
            StartSnake();
            // Cached while still active, since Player stops finding the object once it is hidden.
            var player = Player.gameObject;
            Run("tap 360 900");
            Place<Food>(E_GoType.Food, 40).SetNum(5);
            Place<Food>(E_GoType.Food, 80).SetNum(5);
            // 4 + 5 + 5 = 14 segments, all spent on the 50-count block, so the final score is 14.
            PlaceBlock(200, 50);
            Run("wait 8");
            Assert.True(GameMgrSnake.Instance.IsGameOver);
            Assert.False(player.activeSelf);
            string screen = Run("screen");
            Assert.Contains("Canvas/UIPlayAgain/TextScore: 14", screen);
            Assert.Contains("Canvas/UIPlayAgain/TextHighScore: 历史最高得分:14", screen);
            Assert.Contains("Canvas/UIPlayAgain/TextOverHead: 超越了16.4%的小伙伴", screen);
            // No best score was stored before, so 14 counts as a new record and is saved under
            // SNAKE_BEST_SCORE.
            Assert.Contains("Canvas/UIPlayAgain/GoHighScore/Text: 新纪录", screen);
            Assert.DoesNotContain("Canvas/TextScore", screen);
            Assert.Equal(14, PlayerPrefs.GetInt("SNAKE_BEST_SCORE"));
        }

        [Fact]
        public void BestScoreIsKeptUnlessBeatenAndTheBeatLineStartsAtTen()
        {
            // Set before the game so the stored best is higher than the score this run can reach.
            PlayerPrefs.SetInt("SNAKE_BEST_SCORE", 30);
            StartSnake();
            Run("tap 360 900");
            // Without food the snake dies with its 4 starting segments, so the score is 4.
            PlaceBlock(100, 50);
            Run("wait 2");
            string screen = Run("screen");
            Assert.Contains("Canvas/UIPlayAgain/TextScore: 4", screen);
            Assert.Contains("历史最高得分:30", screen);
            // The panel shows the current-score badge instead of the new-record one, and with a
            // score of 4 the beat-line label is absent.
            Assert.Contains("Canvas/UIPlayAgain/GoScoreCurrent/Text", screen);
            Assert.DoesNotContain("GoHighScore", screen);
            Assert.DoesNotContain("TextOverHead", screen);
            // Quitting and booting again shows that the best of 30 was kept on disk and not
            // overwritten by 4.
            Engine.Quit();
            Boot();
            Assert.Equal(30, PlayerPrefs.GetInt("SNAKE_BEST_SCORE"));
        }

        [Fact]
        public void ReviveWithCoinsGoesOnWithTheScoreKept()
        {
            StartSnake();
            DieWithScore(3);
            // The coin balance shown is 100, so the coin total starts at 100 in these tests.
            Assert.Equal("花费20金币用于复活", Label(Panel + "ButtonRelive/Text"));
            Assert.Equal("100", Label(Panel + "ButtonRelive/TextCoins"));
            Run("click " + Panel + "ButtonRelive");
            Assert.Equal("是否花费20(100)金币进行复活", Label("Canvas/TipUI/Panel/TextContent"));
            Run("click Canvas/TipUI/Panel/ButtonPositive\nwait 1");
            Assert.Null(HostApp.Find("Canvas/TipUI"));
            Assert.Null(HostApp.Find("Canvas/UIPlayAgain"));
            // Confirming pays 20 coins: 100 - 20 = 80.
            Assert.Equal(80, PlayerPrefs.GetInt("Coin"));
            Assert.False(GameMgrSnake.Instance.IsGameOver);
            // The score of 7 is kept and the snake comes back with 4 segments.
            Assert.Equal((7, 4), (Score, Segments));
            Assert.True(Player.position.y > 40);
            DieWithScore(0);
            // The second death doubles the cost to 40. The score goes on from 7 to 7 + 4 = 11.
            Assert.Equal("花费40金币用于复活", Label(Panel + "ButtonRelive/Text"));
            Assert.Equal("11", Label(Panel + "TextScore"));
        }

        [Fact]
        public void ReviveByVideoOnceGoesOnWithTheScoreKept()
        {
            StartSnake();
            DieWithScore(2);
            Run("wait 1\nclick " + Panel + "ButtonFreeRevive\nwait 1");
            Assert.Contains(UnityPlayer.currentActivity.Received, m => m.Key == 5);
            Assert.Null(HostApp.Find("Canvas/UIPlayAgain"));
            Assert.False(GameMgrSnake.Instance.IsGameOver);
            // 4 starting segments + 2 food.
            Assert.Equal(6, Score);
            Assert.Equal(100, PlayerPrefs.GetInt("Coin"));
            DieWithScore(0);
            // After one video revive, the free-revive button is disabled for the rest of the game.
            Assert.False(GameObject.Find(Panel + "ButtonFreeRevive").GetComponent<Button>().interactable);
        }

        [Fact]
        public void CoinReviveIsOffWhenCoinsFallShort()
        {
            // One coin short of the 20 that the first coin revive costs.
            PlayerPrefs.SetInt("Coin", 19);
            StartSnake();
            DieWithScore(0);
            Assert.False(GameObject.Find(Panel + "ButtonRelive").GetComponent<Button>().interactable);
            Assert.Equal("19", Label(Panel + "ButtonRelive/TextCoins"));
        }

        [Fact]
        public void RestartPlaysAgainAtOnceAndHomeGoesBackToTheHall()
        {
            StartSnake();
            DieWithScore(2);
            Run("click " + Panel + "ButtonRestart\nwait 1");
            Assert.Null(HostApp.Find("Canvas/UIPlayAgain"));
            Assert.False(GameMgrSnake.Instance.IsGameOver);
            // Restart clears the score to 0 and resets the snake to 4 segments.
            Assert.Equal((0, 4), (Score, Segments));
            Assert.InRange(Player.position.y, 30, 60);
            DieWithScore(0);
            // The trip back to the hall is given 6 seconds before the scene is checked.
            Run("click " + Panel + "ButtonHome\nwait 6");
            Assert.Equal("Hall", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheBlockThatEndedAGameIsWornDownWhenMetAgain()
        {
            StartSnake();
            Run("tap 360 900");
            // A 20-count block against 4 segments ends the game on this block.
            var block = PlaceBlock(150, 20);
            FramesUntil(() => GameMgrSnake.Instance.IsGameOver);
            // The block is handed back to the pool before restarting, as the game would do with
            // it.
            GameMgrSnake.Instance.ReturnItem(block);
            Run("click " + Panel + "ButtonRestart\nwait 0.5");
            // The pool hands the same block out again.
            block.gameObject.SetActive(true);
            block.transform.position = Player.position + Vector3.up * 100;
            Run("wait 1");
            // The pair asserted here shows the block's count from the first game was kept and worn
            // down further, not reset to 20.
            Assert.Equal((12, 1), (block.Num, Segments));
        }

        [Fact]
        public void SixColumnsSetInTheInspectorGiveFullRowsOfSix()
        {
            // BuildSnake is private, so it is called through reflection inside a scene
            // registration that also sets the private column count to 6 before the scene runs.
            var build = typeof(Scenes).GetMethod("BuildSnake", BindingFlags.Static | BindingFlags.NonPublic);
            var columns = typeof(GameMgrSnake).GetField("_numberOfColumn", BindingFlags.Instance | BindingFlags.NonPublic);
            PlayerPrefs.SetInt("GameId", (int)EGameId.Snake);
            BootToHall();
            Engine.RegisterScene("Snake", () => { build.Invoke(null, null); columns.SetValue(GameObject.Find("GameMgrSnake").GetComponent<GameMgrSnake>(), 6); });
            Run("click Canvas/UIHall/Scroll View/Viewport/Content/ButtonSnake\nwait 2");
            var blocks = GameObject.Find("BlockContainer").GetComponentsInChildren<Block>();
            Assert.Empty(Engine.Errors);
            // Counts the blocks in the lowest row, which must number exactly six.
            Assert.Equal(6, blocks.Count(b => b.transform.position.y == blocks.Min(m => m.transform.position.y)));
        }

        [Fact]
        public void FirstRowsHoldFoodThenAFullRowOfSmallBlocksAndFoodKeepsItsWeight()
        {
            StartSnake();
            // A fixed seed makes the ten random layouts the same on every run.
            Random.InitState(7);
            var cells = new List<(int game, int row, int col, E_GoType type, int num)>();
            for (int game = 0; game < 10; game++)
            {
                // Each restart deals fresh rows. The 0.3 s wait lets them be placed before they
                // are read.
                GameMgrSnake.Instance.ReStartGame();
                Run("wait 0.3");
                foreach (var item in GameObject.Find("BlockContainer").GetComponentsInChildren<Item>())
                {
                    var p = item.transform.localPosition;
                    // Rows are 142 units apart, starting at y 2. Columns use the same spacing,
                    // with walls offset from 7 and other items from 76. For example, a block at
                    // local (360, 570) falls in row 4, column 2.
                    int row = Mathf.RoundToInt((p.y - 2) / 142f), col = Mathf.RoundToInt((p.x - (item is Wall ? 7 : 76)) / 142f);
                    // Only the first ten rows are kept, and the item's count is read from Block or
                    // Food, or 0 for anything else.
                    if (row < 10) cells.Add((game, row, col, item.GoType, (item as Block)?.Num ?? (item as Food)?.Num ?? 0));
                }
            }
            // Rows 0 to 3 hold nothing but food.
            Assert.All(cells.Where(c => c.row < 4), c => Assert.Equal(E_GoType.Food, c.type));
            var full = cells.Where(c => c.row == 4).ToList();
            // Row 4 is full: 5 blocks per game over 10 games gives 50.
            Assert.Equal(50, full.Count(c => c.type == E_GoType.Block));
            Assert.All(full, c => Assert.InRange(c.num, 1, 2));
            Assert.All(cells.Where(c => c.type == E_GoType.Block), c => Assert.InRange(c.num, 1, 50));
            Assert.All(cells.Where(c => c.type == E_GoType.Food), c => Assert.InRange(c.num, 1, 5));
            // Walls are never placed in column 0.
            Assert.All(cells.Where(c => c.type == E_GoType.Wall), c => Assert.NotEqual(0, c.col));
            var blocks = cells.Where(c => c.type == E_GoType.Block).Select(c => (c.game, c.row, c.col)).ToHashSet();
            // Above row 4, no block sits directly over another block in the same column.
            Assert.DoesNotContain(blocks, b => b.row > 4 && blocks.Contains((b.game, b.row - 1, b.col)));
            // Food wins its roll first: 20 of the 100 row weight, over 10 games x 9 rows x 5 columns.
            Assert.InRange(cells.Count(c => c.row != 4 && c.type == E_GoType.Food), 65, 115);
        }
    }
}
