/*
 * Drives the jump mini-game through the app test harness. Each test boots to the hall, seeds
 * Random, enters the JumpNew scene, then presses and releases the screen for a computed number of
 * frames and checks score labels, stage positions, panels and saved prefs. ToNext measures the gap
 * to the next stage along the current axis, Jump turns a distance into a hold length, and Panel
 * looks up the play-again panel. Most tests are therefore a chain of Jump(ToNext(offset)) calls,
 * where a zero offset lands in the centre and an offset of 0.6 is used to miss. State is read
 * through the game manager singleton, which the tests also call directly to add score, spawn
 * stages or restart.
 */
using System.Linq;
using MiniGamesJump;
using SeldeNex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using JumpMgr = MiniGamesJump.GameMgr;

namespace Games.Tests
{
    public class JumpTests : AppTest
    {
        /// <summary>
        /// These properties are read anew on every use, so they follow whatever instance the scene
        /// holds at that moment.
        /// </summary>
        static JumpMgr Mgr => JumpMgr.Instance;
        static Transform PlayerRoot => Mgr.Player.TransParent;
        /// <summary>
        /// The score is parsed from the label text, so assertions check what the player sees; a
        /// non-numeric label would throw here.
        /// </summary>
        static int Score => int.Parse(Mgr.LabelTotalScore.text);

        void EnterJump()
        {
            // Seed 7 fixes the stage sequence so the same stages and directions come up each run;
            // it is set after boot and before the scene loads.
            BootToHall();
            Random.InitState(7);
            // The script clicks the hall's jump button, then waits two seconds for the scene
            // change before the assert.
            Run("click Canvas/UIHall/Scroll View/Viewport/Content/ButtonJump\nwait 2");
            Assert.Equal("JumpNew", SceneManager.GetActiveScene().name);
        }

        /// The distance from the player to the next stage's centre along the jump, plus offset.
        static float ToNext(float offset = 0f)
        {
            // Only the component along the jump axis counts: x when IsXDirection is set, z
            // otherwise, so a sideways gap is ignored.
            var d = Mgr.NextStagePos - PlayerRoot.position;
            return (Mgr.IsXDirection ? d.x : d.z) + offset;
        }

        /// Holds for the time that carries the player the distance, releases and waits for the landing.
        void Jump(float distance)
        {
            // Converts distance to hold frames at 0.02 s each: with Factor 2 and a distance of
            // 1.2, 1.2 / 2 / 0.02 = 30 frames. At least one frame is held, so a tiny or negative
            // distance still jumps.
            int frames = Mathf.Max(1, Mathf.RoundToInt(distance / Mgr.Player.Factor / 0.02f));
            Run("press 360 900");
            // The press and the frames after it make up the hold. The holding test shows that a
            // press, 29 frames and a release carry the player 30 × 0.02 × Factor, which is why
            // frames − 1 is used here.
            Engine.Frames(frames - 1);
            // The 0.42 s wait is the time allowed for the landing before the next assertion or
            // jump.
            Run("release 360 900\nwait 0.42");
        }

        /// <summary>
        /// GameObject.Find only returns active objects, so a null here means the panel or the named
        /// child is hidden.
        /// </summary>
        static GameObject Panel(string child = "") => GameObject.Find("Canvas/UIPlayAgain" + child);

        [Fact]
        public void HoldingSquatsAndTheJumpGoesAsFarAsTheHold()
        {
            EnterJump();
            Run("press 360 900");
            Engine.Frames(29);
            // After 29 held frames, both the player and the stage it stands on are squashed below
            // 0.95 of their height.
            Assert.True(Mgr.Player.transform.localScale.y < 0.95f);
            Assert.True(Mgr.CurrentStage.transform.localScale.y < 0.95f);
            Run("release 360 900\nwait 0.5");
            // With seed 7 the first jump runs along x, so its length is checked on x to three
            // places; the player's scale is back to 1 after landing.
            Assert.Equal(30 * 0.02f * Mgr.Player.Factor, PlayerRoot.position.x, 3);
            Assert.Equal(1f, Mgr.Player.transform.localScale.y, 3);
        }

        [Fact]
        public void LandingOnTheNextStageScoresAndMovesOn()
        {
            EnterJump();
            // The next stage's position is captured before the jump; after the landing it is the
            // current stage and a new next position has been drawn.
            var first = Mgr.NextStagePos;
            Jump(ToNext());
            // A centre landing on the first stage is worth 2.
            Assert.Equal(2, Score);
            Assert.NotEqual(first, Mgr.NextStagePos);
            Assert.True(Vector3.Distance(first, Mgr.CurrentStage.transform.position) < 0.01f);
            Run("wait 1");
            // After a second, a centre marker sits 0.46 above the new next stage.
            var marker = GameObject.Find("JumpArriveCenter(Clone)");
            Assert.NotNull(marker);
            Assert.Equal(Mgr.NextStagePos + Vector3.up * 0.46f, marker.transform.position);
            // The camera settles at a fixed offset from the stage just reached, and the offset
            // depends on the new jump axis.
            var offset = Mgr.IsXDirection ? new Vector3(-1.5f, 2.2f, -2f) : new Vector3(-2f, 2.2f, -1f);
            Assert.Equal(first + offset, Camera.main.transform.position);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void CentreLandingsScoreTwoFourSixAndAnyOtherLandingOne()
        {
            EnterJump();
            // Consecutive centre landings score 2, 4 and 6, for 12. The 0.15 offset lands off
            // centre for 1 (13) and restarts the streak, so the next centre landing scores 2 again
            // (15).
            Jump(ToNext());
            Jump(ToNext());
            Jump(ToNext());
            Assert.Equal(2 + 4 + 6, Score);
            Jump(ToNext(0.15f));
            Assert.Equal(13, Score);
            Run("wait 1");
            // No centre marker is shown after an off-centre landing.
            Assert.Null(GameObject.Find("JumpArriveCenter(Clone)"));
            Jump(ToNext());
            Assert.Equal(15, Score);
        }

        /// The bonus of each special stage, found by landing on stages until each has come up.
        [Fact]
        public void SpecialStagesGiveTheirBonusAfterIdling()
        {
            EnterJump();
            // Special stages only appear once the score reaches 20, so 20 points are added up
            // front.
            Mgr.AddScore(20);
            var bonus = new System.Collections.Generic.Dictionary<E_StageType, int>();
            // Jumps until all three special types have been landed on. A missed landing would end
            // the game, and the cap of 100 turns that into a failure.
            for (int jumps = 0; bonus.Count < 3; jumps++)
            {
                Assert.True(jumps < 100, "the special stages did not all come up: a landing missed");
                Jump(ToNext());
                var type = Mgr.CurrentStage.GetComponent<StageBase>().StageType;
                // Ordinary stages are skipped; only the three special types are measured.
                if (type != E_StageType.MoFang && type != E_StageType.Piano && type != E_StageType.Robot) continue;
                int before = Score;
                // Idling 3.1 s on a special stage pays its bonus, which is measured as the score
                // change.
                Run("wait 3.1");
                bonus[type] = Score - before;
                // While only one type has been measured, a second idle checks that the bonus is
                // paid once and not again.
                if (bonus.Count > 1) continue;
                Run("wait 3.1");
                Assert.Equal(before + bonus[type], Score);
            }
            // MoFang pays 20, Piano 30 and Robot 10.
            Assert.Equal(20, bonus[E_StageType.MoFang]);
            Assert.Equal(30, bonus[E_StageType.Piano]);
            Assert.Equal(10, bonus[E_StageType.Robot]);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void SpecialStagesComeOnlyFromTwentyPoints()
        {
            EnterJump();
            // Below 20 points, no spawned stage index reaches 27; at 20 points, indexes 27, 28, 29
            // and 32 all show up within 300 spawns.
            Assert.True(SpawnedStages(300).Max() < 27);
            Mgr.AddScore(20);
            var seen = SpawnedStages(300);
            Assert.Contains(27, seen);
            Assert.Contains(28, seen);
            Assert.Contains(29, seen);
            Assert.Contains(32, seen);
        }

        static System.Collections.Generic.HashSet<int> SpawnedStages(int count)
        {
            var seen = new System.Collections.Generic.HashSet<int>();
            var root = GameObject.Find("StageRoot").transform;
            for (int i = 0; i < count; i++)
            {
                // Each new stage is found as the active child of StageRoot sitting 5 units above
                // NextStagePos, where the test expects a freshly spawned stage.
                Mgr.SpawnNextStage();
                var spawned = root.Cast<Transform>().First(t => t.gameObject.activeSelf && t.position == Mgr.NextStagePos + Vector3.up * 5);
                // Indexes go into a set, so repeats count once.
                seen.Add(spawned.GetComponent<StageBase>().Index);
            }
            return seen;
        }

        [Fact]
        public void RobotStageMovesAgainAfterARestart()
        {
            EnterJump();
            // Single asserts the scene holds exactly one robot stage, inactive ones included.
            var robot = GameObject.Find("StageRoot").GetComponentsInChildren<StageRobot>(true).Single();
            var middle = robot.transform.Find("Box_029_up");
            robot.gameObject.SetActive(true);
            // ChangeMode makes the middle box grow above 1.05 of its height within 0.2 s; the
            // second half checks the same after ReStartGame and Reset.
            robot.ChangeMode();
            Run("wait 0.2");
            Assert.True(middle.localScale.y > 1.05f);
            Mgr.ReStartGame();
            robot.Reset();
            robot.ChangeMode();
            Run("wait 0.2");
            Assert.True(middle.localScale.y > 1.05f);
        }

        [Fact]
        public void GameOverPanelShowsScoreBestAndBeatPercent()
        {
            EnterJump();
            Jump(ToNext());
            Jump(ToNext());
            Jump(ToNext());
            // Three centre landings make 12 and the 0.6 overshoot misses; the panel only appears
            // after the 0.5 s wait.
            Jump(ToNext(0.6f));
            Assert.Null(Panel());
            Run("wait 0.5");
            Assert.Equal("12", Panel("/TextScore").GetComponent<Text>().text);
            // A new best shows the high-score badge rather than the current-score one, and 12 is
            // saved under Jump_HighScore.
            Assert.NotNull(Panel("/GoHighScore"));
            Assert.Null(Panel("/GoScoreCurrent"));
            Assert.Equal("历史最高得分:12", Panel("/TextHighScore").GetComponent<Text>().text);
            Assert.Equal("超越了39.1%的小伙伴", Panel("/TextOverHead").GetComponent<Text>().text);
            Assert.Equal(12, PlayerPrefs.GetInt("Jump_HighScore"));

            // Restarting clears the score to 0 and puts the player back at (0, 0.66, 0).
            Run("click Canvas/UIPlayAgain/ButtonRestart\nwait 1.5");
            Assert.Null(Panel());
            Assert.Equal(0, Score);
            Assert.Equal(new Vector3(0, 0.66f, 0), PlayerRoot.position);
            Jump(ToNext());
            Jump(ToNext(0.6f));
            Run("wait 0.5");
            Assert.Equal("2", Panel("/TextScore").GetComponent<Text>().text);
            // A score of 2, below the best of 12, shows the current-score badge, keeps the saved
            // best text and hides the beat-percent line.
            Assert.NotNull(Panel("/GoScoreCurrent"));
            Assert.Equal("历史最高得分:12", Panel("/TextHighScore").GetComponent<Text>().text);
            Assert.Null(Panel("/TextOverHead"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void LandingOnTheSameStageScoresNothingAndTheGameGoesOn()
        {
            EnterJump();
            var next = Mgr.NextStagePos;
            // A 0.1 hold lands back on the same stage: no score, the next stage stays, and the
            // game goes on.
            Jump(0.1f);
            Assert.Equal(0, Score);
            Assert.Equal(next, Mgr.NextStagePos);
            Assert.False(Mgr.IsGameOver);
            Jump(ToNext());
            Assert.Equal(2, Score);
        }

        [Fact]
        public void MissingTheStageEndsTheGameOnceThoughThePlayerThenHitsTheGround()
        {
            EnterJump();
            // Banner messages sent to the channel are counted by key 4 before the miss, so the
            // check can see exactly one more after it.
            var banners = com.unity3d.player.UnityPlayer.currentActivity.Received;
            int before = banners.Count(m => m.Key == 4);
            Jump(ToNext(0.6f));
            Assert.True(Mgr.IsGameOver);
            float lowest = 1f;
            // Steps 100 frames and keeps the lowest height the player reaches. It must drop below
            // 0.05, reaching the ground after the miss, yet game over is still signalled only
            // once.
            for (int i = 0; i < 100; i++, Engine.Frame()) lowest = Mathf.Min(lowest, Mgr.Player.transform.position.y);
            Assert.True(lowest < 0.05f);
            Assert.NotNull(Panel());
            Assert.Equal(before + 1, banners.Count(m => m.Key == 4));
        }

        [Fact]
        public void FallingOntoTheGroundEndsTheGame()
        {
            EnterJump();
            Jump(ToNext());
            // Pushing the player one unit back after a landing takes it off the stage; within a
            // second it falls to the ground and the game ends.
            Mgr.Player.transform.position += Vector3.back;
            Run("wait 1");
            Assert.True(Mgr.IsGameOver);
            Assert.NotNull(Panel());
        }

        [Fact]
        public void SoundToggleIsKeptAndExitGoesToTheHall()
        {
            EnterJump();
            Assert.True(SoundMgr.Sound);
            Run("click Canvas/SoundToggle");
            // The toggle turns Sound off. After leaving to the hall and reloading JumpNew, the
            // setting survives and the toggle comes back on.
            Assert.False(SoundMgr.Sound);
            Run("click Canvas/ExitBtn\nwait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            SceneMgr.Instance.LoadSceneAsync(E_SceneType.JumpNew);
            Run("wait 2");
            Assert.True(GameObject.Find("Canvas/SoundToggle").GetComponent<Toggle>().isOn);
            Assert.False(SoundMgr.Sound);
        }

        void MissAfterOneLanding()
        {
            // Makes one revive available with none used, before the scene loads. The helper then
            // scores 2 and misses, leaving the play-again panel up.
            ReliveData.reliveTime = 1;
            ReliveData.isRelive = false;
            EnterJump();
            Jump(ToNext());
            Jump(ToNext(0.6f));
            Run("wait 0.5");
            Assert.NotNull(Panel());
        }

        [Fact]
        public void ReviveWithCoinsKeepsScoreAndStagesAndDoublesThePrice()
        {
            MissAfterOneLanding();
            var next = Mgr.NextStagePos;
            // The coin revive costs 20. The confirm text also shows 100, which matches the coin
            // balance before paying; the balance is 80 afterwards.
            Assert.Equal("花费20金币用于复活", Panel("/ButtonRelive/TextContent").GetComponent<Text>().text);
            Run("click Canvas/UIPlayAgain/ButtonRelive");
            Assert.Equal("是否花费20(100)金币进行复活", GameObject.Find("Canvas/TipUI/Panel/TextContent").GetComponent<Text>().text);
            Run("click Canvas/TipUI/Panel/ButtonPositive\nwait 1.5");
            Assert.Null(Panel());
            Assert.Null(GameObject.Find("Canvas/TipUI"));
            Assert.Equal(80, PlayerPrefs.GetInt("Coin"));
            Assert.Equal(2, Score);
            // Reviving keeps the score of 2 and the same next stage, and play continues.
            Assert.Equal(next, Mgr.NextStagePos);
            Jump(ToNext());
            Assert.True(Score > 2);
            Jump(ToNext(0.6f));
            Run("wait 0.5");
            // After a second miss, the price has doubled to 40.
            Assert.Equal("花费40金币用于复活", Panel("/ButtonRelive/TextContent").GetComponent<Text>().text);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ReviveByVideoWorksOnce()
        {
            MissAfterOneLanding();
            Run("click Canvas/UIPlayAgain/ButtonFreeRevive\nwait 1.5");
            Assert.Null(Panel());
            Assert.Equal(2, Score);
            // The video revive spends no coins. Once used, its button stays shown but is not
            // interactable.
            Assert.Equal(100, PlayerPrefs.GetInt("Coin"));
            Jump(ToNext());
            Assert.True(Score > 2);
            Jump(ToNext(0.6f));
            Run("wait 0.5");
            Assert.False(Panel("/ButtonFreeRevive").GetComponent<Button>().interactable);
        }
    }
}
