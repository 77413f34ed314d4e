/*
 * Drives the TQWZ ball shooter from the hall. The constructor resets the static revive state, and
 * OpenTqwz stores the game id in prefs, boots, seeds Random and enters the BallTQWZ scene. Tests
 * steer the player by moving the pointer to world points and running frames. They read or
 * overwrite private GameManager and Player fields by reflection to slow bricks, force spawns or
 * inspect counters. Die drops a brick on the player to end the round, and results are read from
 * the screen dump, Text labels, PlayerPrefs and the objects left in the scene.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using Host;
using com.unity3d.player;
using TalroDor.BallX;
using TalroDor.CCBAN;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Ball = TalroDor.BallX.Ball;

namespace Games.Tests
{
    using GameManager = TalroDor.CCBAN.GameManager;

    public class TqwzTests : AppTest
    {
        /// <summary>
        /// Each property queries the scene again on every access, so destroyed objects drop out of
        /// the lists.
        /// </summary>
        static GameManager Mgr => GameManager.instance;
        static Player Player => Object.FindObjectOfType<Player>();
        static List<Cell> Cells => Object.FindObjectsOfType<Cell>().ToList();
        static List<Ball> Balls => Object.FindObjectsOfType<Ball>().ToList();

        /// <summary>
        /// Finds only non-public instance fields. For an unknown name GetField returns null, and
        /// the GetValue or SetValue call then throws.
        /// </summary>
        static FieldInfo FieldOf(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        static T Get<T>(object o, string name) => (T)FieldOf(o, name).GetValue(o);
        static void Set(object o, string name, object value) => FieldOf(o, name).SetValue(o, value);

        /// <summary>
        /// Statics persist between tests in the same process, and xUnit builds a new instance for
        /// each test. Resetting here starts every test with the first revive price and no revive
        /// used.
        /// </summary>
        public TqwzTests()
        {
            ReliveData.reliveTime = 1;
            ReliveData.isRelive = ReliveData.isBallTQWZRelive = false;
        }

        /// From the hall, with the game bought.
        void OpenTqwz(int seed = 1)
        {
            PlayerPrefs.SetInt("GameId", (int)EGameId.TQWZ);
            BootToHall();
            // Seeded after booting, so the brick layout and random choices repeat for a given
            // seed.
            Random.InitState(seed);
            Run("click Canvas/UIHall/Scroll View/Viewport/Content/ButtonTQWZ\nwait 2");
            Assert.Equal("BallTQWZ", SceneManager.GetActiveScene().name);
        }

        void Die()
        {
            // A Square brick at (0.3, 0, 0) reaches the player within two frames. It is then
            // destroyed, and the game-over panel must be showing.
            var brick = Object.Instantiate(Engine.Prefab("TQWZ/Square"));
            brick.transform.position = new Vector3(0.3f, 0, 0);
            Engine.Frames(2);
            Object.Destroy(brick);
            Assert.Contains("UIManager/GameOverPanel [panel]", Run("screen"));
        }

        /// <summary>
        /// GameObject.Find only returns active objects, so the label must be visible.
        /// </summary>
        static string Label(string path) => GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;

        /// Bricks crawl (an inspector value), so the round lasts while a test plays it.
        static void SlowBricks() => Set(Mgr, "brickTravelingTime", 1000f);

        static void AimAt(Vector3 world)
        {
            // Converts the world point to screen coordinates through the main camera and moves the
            // simulated pointer there.
            var p = Camera.main.WorldToScreenPoint(world);
            Input.Move(p.x, p.y);
        }

        /// Keeps the pointer on a target while frames run, until done or the time is up.
        static void ShootAt(Component target, System.Func<bool> done, float seconds = 5)
        {
            // Runs up to seconds / Step frames, for example 300 for 5 s at 1/60. The done check
            // runs before each frame. The pointer is re-aimed every frame while the target still
            // exists; once it is destroyed, frames keep running without aiming.
            for (int i = 0; i < seconds / Engine.Step && !done(); i++)
            {
                if (target != null) AimAt(target.transform.position);
                Engine.Frame();
            }
        }

        [Fact]
        public void ThePlayerAimsAtThePointerWithDotsAndFiresAtTheInterval()
        {
            OpenTqwz();
            SlowBricks();
            AimAt(new Vector3(1.2f, 1.6f, 0));
            Engine.Frames(2);
            var gfx = Player.transform.Find("Gfx");
            // Aiming at (1.2, 1.6) gives atan2(1.6, 1.2) ≈ 53.13°. The ten aiming dots share that
            // angle, and the last one sits on the pointer.
            Assert.Equal(53.13f, gfx.eulerAngles.z, 1);
            var dots = Player.GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("Dot")).ToList();
            Assert.Equal(10, dots.Count);
            Assert.Equal(1.2f, dots[9].position.x, 3);
            Assert.Equal(1.6f, dots[9].position.y, 3);
            Assert.All(dots, d => Assert.Equal(53.13f, d.eulerAngles.z, 1));
            var fired = new List<Vector3>();
            var before = Balls;
            for (int i = 0; i < 50; i++)
            {
                Engine.Frame();
                var now = Balls;
                // A ball counts as new when it appears in this frame's scene list but not in the
                // previous one. Over 50 frames four are fired, each along the barrel's right
                // vector.
                fired.AddRange(now.Except(before).Select(b => b.Direction));
                before = now;
            }
            Assert.Equal(4, fired.Count);
            Assert.All(fired, d => Assert.Equal(gfx.right, d));
        }

        [Fact]
        public void BallsBounceOffTheWallsAndLeaveAtTheFloor()
        {
            OpenTqwz();
            SlowBricks();
            AimAt(new Vector3(2, 0.5f, 0));
            Engine.Wait(0.3f);
            // Takes the right-moving ball nearest the origin. After 0.6 s its x direction must
            // have flipped.
            var ball = Balls.Where(b => b.Direction.x > 0).OrderBy(b => b.transform.position.magnitude).First();
            Engine.Wait(0.6f);
            Assert.True(ball.Direction.x < 0);
            AimAt(new Vector3(0, -2, 0));
            Engine.Wait(1);
            ball = Balls.OrderBy(b => b.transform.position.y).First();
            Engine.Wait(0.4f);
            // A ball reaching the floor is deactivated rather than destroyed.
            Assert.False(ball.gameObject.activeSelf);
        }

        [Fact]
        public void ABallHitLowersABricksCountAndAtZeroItGoesAndScoresOne()
        {
            OpenTqwz();
            SlowBricks();
            var cell = Cells.First();
            // Killing the cell's tweens keeps it where it is placed. At count 3 one hit shows 2
            // and the score stays 0. Destroying the cell adds 1.
            DOTween.Kill(cell.transform);
            cell.transform.position = new Vector3(0, 2, 0);
            cell.SetCount(3);
            ShootAt(cell, () => cell._count < 3);
            Assert.Equal("2", cell.GetComponentInChildren<TextMesh>().text);
            Assert.Contains("UIManager/HUD/TextScore: 0", Run("screen"));
            ShootAt(cell, () => cell == null);
            Assert.True(cell == null);
            Assert.Contains("UIManager/HUD/TextScore: 1", Run("screen"));
        }

        [Fact]
        public void BricksKeepComingWithRisingCounts()
        {
            OpenTqwz();
            SlowBricks();
            AimAt(new Vector3(0, -4, 0));
            // Aiming at the floor means no bricks are hit. After nine seconds the count limits
            // have risen and some brick exceeds 4.
            Engine.Wait(9);
            Assert.InRange(Cells.Count, 4, 12);
            Assert.Equal(3, Get<int>(Mgr, "currentMinCellCount"));
            Assert.InRange(Get<int>(Mgr, "currentMaxCellCount"), 21, 23);
            Assert.Contains(Cells, c => c._count > 4);
        }

        [Fact]
        public void ALevelUpPickupRaisesTheLevelAndTheFireRate()
        {
            OpenTqwz();
            SlowBricks();
            // Shortening the spawn timer brings a level-up cell within a second. Shooting it shows
            // Lv. 2 and sets the fire interval to 0.2.
            Set(Mgr, "currentTimeToSpawnLevelUp", 0.5f);
            Engine.Wait(1);
            var levelUp = Cells.OfType<LevelUpCell>().Single();
            ShootAt(levelUp, () => levelUp == null);
            Assert.Equal("Lv. 2", Player.transform.Find("Level").GetComponent<TextMesh>().text);
            Assert.Equal(0.2f, Player.SpawnFrequency, 3);
        }

        [Fact]
        public void CoinPickupsAddCoins()
        {
            OpenTqwz();
            SlowBricks();
            PlayerPrefs.SetInt("TQSW_COINS", 7);
            // The field name is spelled as the game declares it. Shooting the spawned coin takes
            // the count from 7 to 8.
            Set(Mgr, "currenTimeToSpawnCoin", 0.5f);
            Engine.Wait(1);
            var coin = Object.FindObjectOfType<AddCoin>();
            Assert.NotNull(coin);
            ShootAt(coin, () => coin == null);
            Assert.Equal(8, PlayerPrefs.GetInt("TQSW_COINS"));
            Assert.Contains("UIManager/HUD/TextCoins: 8", Run("screen"));
        }

        [Fact]
        public void ABrickReachingThePlayerEndsTheGameAndKeepsTheBest()
        {
            OpenTqwz();
            // Bricks are not slowed, so they reach the player within twelve seconds. The score of
            // 0–4 stays below the stored best of 5, so the best is unchanged.
            PlayerPrefs.SetInt("TQSW_BEST_SCORE", 5);
            AimAt(new Vector3(0, -4, 0));
            Engine.Wait(12);
            int score = Get<int>(Mgr, "nCellDestroyed");
            Assert.InRange(score, 0, 4);
            string screen = Run("screen");
            Assert.Contains("UIManager/GameOverPanel [panel]", screen);
            Assert.Contains("UIManager/GameOverPanel/TextScore: " + score, screen);
            Assert.Contains("UIManager/GameOverPanel/TextBestScore: 5", screen);
            Assert.DoesNotContain("UIManager/HUD", screen);
            Assert.Null(GameObject.Find("Player"));
            Assert.Empty(Cells);
            Assert.Equal(5, PlayerPrefs.GetInt("TQSW_BEST_SCORE"));
        }

        [Fact]
        public void ReplayStartsAFreshRoundAndTheMenuGoesToTheHall()
        {
            OpenTqwz();
            AimAt(new Vector3(0, -4, 0));
            Engine.Wait(12);
            Run("click UIManager/GameOverPanel/ButtonReplay");
            string screen = Run("screen");
            Assert.DoesNotContain("GameOverPanel", screen);
            Assert.Contains("UIManager/HUD/TextScore: 0", screen);
            Assert.Contains("Player/Level: Lv. 1", screen);
            // The replay starts with a score of 0, level 1 and a single brick.
            Assert.Single(Cells);
            Engine.Wait(12);
            Run("click UIManager/GameOverPanel/ButtonMenu\nwait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheLevelUpTimerStartsAgainWithEachRound()
        {
            OpenTqwz();
            SlowBricks();
            // With the level-up count reset and every tween stopped, bricks stay where they are.
            // After twenty seconds one brick is moved onto the player to end the round. For five
            // seconds after the replay, no level-up cell may appear.
            Set(Mgr, "levelUpTimes", 0);
            foreach (var c in Cells) DOTween.Kill(c.transform);
            Engine.Wait(20);
            var cell = Cells.First();
            DOTween.Kill(cell.transform);
            cell.transform.position = Vector3.zero;
            Engine.Frames(2);
            Run("click UIManager/GameOverPanel/ButtonReplay");
            Engine.Wait(5);
            Assert.Empty(Cells.OfType<LevelUpCell>());
        }

        [Fact]
        public void BricksAreChosenByTheirProbabilities()
        {
            OpenTqwz();
            SlowBricks();
            // All the weight is on the third brick type. Every cell except one must then be a
            // Triangle90 clone.
            Set(Mgr, "brickProbabilities", new[] { 0f, 0f, 1f, 0f, 0f });
            AimAt(new Vector3(0, -4, 0));
            Engine.Wait(10);
            Assert.True(Cells.Count > 3);
            Assert.All(Cells.Skip(1), c => Assert.Equal("Triangle90(Clone)", c.name));
        }

        [Fact]
        public void FinishedBallsGoBackToThePoolAndAreReused()
        {
            OpenTqwz();
            SlowBricks();
            AimAt(new Vector3(0, -4, 0));
            Engine.Wait(20);
            Assert.InRange(Balls.Count, 1, 5);
            Assert.All(Balls, b => Assert.NotEqual("ball_101", b.name));
            var queue = Get<Queue<Ball>>(Player, "_queueUnusedBall");
            // After twenty seconds the active balls and the distinct queued balls add up to 50.
            // The queue holds no duplicates, and no active ball is named ball_101.
            Assert.Equal(50, Balls.Count + queue.Distinct().Count());
            Assert.Equal(queue.Count, queue.Distinct().Count());
        }

        [Fact]
        public void OnlyNonPickableContactsEndTheGame()
        {
            OpenTqwz();
            SlowBricks();
            // A coin touching the player leaves the round running, while a brick in Die ends it.
            var coin = Object.Instantiate(Engine.Prefab("TQWZ/Coin"));
            coin.transform.position = Vector3.zero;
            Engine.Frames(2);
            Assert.NotNull(GameObject.Find("Player"));
            Die();
            Assert.Null(GameObject.Find("Player"));
        }

        const string Panel = "UIManager/GameOverPanel/";

        [Fact]
        public void ReviveWithCoinsStartsAgainAndDoublesThePrice()
        {
            OpenTqwz();
            Die();
            // The first coin revive costs 20 of 100 coins. Confirming it closes both panels,
            // brings the player back and leaves 80 coins. The next death asks for 40.
            Assert.Equal("花费20金币用于复活", Label(Panel + "ButtonRelive/Text"));
            Assert.Equal("100", Label(Panel + "ButtonRelive/TextCoins"));
            Run("click " + Panel + "ButtonRelive");
            Assert.Equal("是否花费20(100)金币进行复活", Label("UIManager/TipUI/Panel/TextContent"));
            Run("click UIManager/TipUI/Panel/ButtonPositive");
            Assert.Null(HostApp.Find("UIManager/TipUI"));
            Assert.Null(HostApp.Find("UIManager/GameOverPanel"));
            Assert.NotNull(GameObject.Find("Player"));
            Assert.Equal(80, PlayerPrefs.GetInt("Coin"));
            Die();
            Assert.Equal("花费40金币用于复活", Label(Panel + "ButtonRelive/Text"));
        }

        [Fact]
        public void CoinReviveIsOffWhenCoinsFallShort()
        {
            // 19 coins is below the 20-coin price, so the coin revive button is disabled.
            PlayerPrefs.SetInt("Coin", 19);
            OpenTqwz();
            Die();
            Assert.False(GameObject.Find(Panel + "ButtonRelive").GetComponent<UnityEngine.UI.Button>().interactable);
        }

        [Fact]
        public void ReviveByVideoOnceStartsAgain()
        {
            OpenTqwz();
            Die();
            // Waits a second before clicking the free revive. It sends a message keyed 5 and
            // leaves the coins at 100. After the next death that button is gone.
            Run("wait 1\nclick " + Panel + "ButtonFreeRevive\nwait 1");
            Assert.Contains(UnityPlayer.currentActivity.Received, m => m.Key == 5);
            Assert.Null(HostApp.Find("UIManager/GameOverPanel"));
            Assert.NotNull(GameObject.Find("Player"));
            Assert.Equal(100, PlayerPrefs.GetInt("Coin"));
            Die();
            Assert.Null(HostApp.Find(Panel + "ButtonFreeRevive"));
        }
    }
}
