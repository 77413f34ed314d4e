/*
 * Tests the ball-and-brick game end to end through the host. Each test boots to the hall with a
 * fixed random seed and clicks into the BallTYT scene. It then drives the game with pointer input
 * and frame steps, or by calling the game manager directly to place shapes, drop balls or enable
 * states. The phase is read from which state components under the manager's "States" child are
 * enabled: InputState for aiming, BallMoveState while balls fly, GameOverState at the end.
 * ActiveRows, the spawn points that are active and hold shapes, is the usual view of the board.
 */
using System.Linq;
using MiniGamesBall;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    public class BallTests : AppTest
    {
        static GameMgrBall Mgr => GameMgrBall.Instance;
        static Transform States => Mgr.transform.Find("States");
        static T State<T>() where T : BaseState => States.GetComponent<T>();
        /// <summary>
        /// A row counts only if its GameObject is active and its Shapes list is non-null and
        /// non-empty, so released or empty rows drop out.
        /// </summary>
        static SpawnPoint[] ActiveRows => Mgr.SpwanManager.Spwans.Where(s => s.gameObject.activeSelf && s.Shapes != null && s.Shapes.Count > 0).ToArray();

        void OpenBall(int seed = 1)
        {
            BootToHall();
            // The seed is set after booting and before entering the scene, so the rows spawned on
            // loading come from a repeatable sequence.
            Random.InitState(seed);
            Run("click Canvas/UIHall/Scroll View/Viewport/Content/ButtonTYT\nwait 2");
            Assert.Equal("BallTYT", SceneManager.GetActiveScene().name);
        }

        static Vector3 ScreenOf(Vector3 world) => Camera.main.WorldToScreenPoint(world);

        /// Holds the pointer at a world point (the press also leaves the guide), moves it a little and releases.
        static void Shoot(Vector3 target)
        {
            var p = ScreenOf(target);
            // Press, a one-pixel move and release each get their own Engine.Frame, so the game
            // sees them in separate frames.
            Input.Press(p.x, p.y); Engine.Frame();
            Input.Move(p.x + 1, p.y); Engine.Frame();
            Input.Release(p.x + 1, p.y); Engine.Frame();
        }

        /// Runs frames until the next aim turn (or game over), at most the given seconds.
        static void WaitForTurn(float seconds = 30)
        {
            int i = 0;
            // Both loops share i, so the two phases together run at most seconds / Engine.Step
            // frames. The first loop waits while aiming is still enabled, that is, until the shot
            // takes over.
            for (; i < seconds / Engine.Step && State<InputState>().enabled; i++) Engine.Frame();
            // The second loop waits until aiming comes back, meaning the next turn, or until
            // GameOverState is enabled.
            for (; i < seconds / Engine.Step && !State<InputState>().enabled && !State<GameOverState>().enabled; i++) Engine.Frame();
        }

        static Ball DropBall(Vector3 from)
        {
            // Takes a ball from the pool and registers it with the manager as in use. It is then
            // given the start point and a zero direction, so the callers rely on it falling onto
            // the shape placed below.
            var ball = Mgr.ObjectPoolManager.Get("Ball").GetComponent<Ball>();
            Mgr.AddUsingBall(ball.gameObject);
            ball.SetDir(from, Vector2.zero);
            return ball;
        }

        static Shape PutShape(SpawnPoint row, ShapeType type, int count)
        {
            // The row is emptied and respawned with a single type, so Shapes[0] is the new shape.
            // The shape is then given the count and centred at x = 0 at the row's height.
            row.Release();
            row.Spwan(new[] { type }, Mgr.SpwanManager);
            var shape = row.Shapes[0];
            shape.SetScores(count);
            shape.transform.position = new Vector3(0, row.transform.position.y, 0);
            shape.EndMove();
            return shape;
        }

        [Fact]
        public void LoadingFillsThreeRowsShowsTheGuideAndATapStartsAiming()
        {
            OpenBall();
            // Loading fills rows 1, 2 and 3, each with 2 to 6 shapes.
            Assert.Equal(new[] { 1, 2, 3 }, ActiveRows.Select(r => r.Index).OrderBy(i => i));
            Assert.All(ActiveRows, r => Assert.InRange(r.Shapes.Count, 2, 6));
            Assert.True(GameObject.Find("Guide").activeSelf);
            Assert.True(State<GuideState>().enabled);
            Run("press 360 640");
            Assert.True(State<InputState>().enabled);
            // Find returns null for an inactive object, so this shows the guide was hidden or
            // removed by the press.
            Assert.Null(GameObject.Find("Guide"));
            Assert.Equal("1", GameObject.Find("launch/Text").GetComponent<TextMesh>().text);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AimAndReleaseFiresTheTurnsBallsOneAfterAnother()
        {
            OpenBall();
            // With three balls, one shot fires them in sequence. Right after release, one ball is
            // active and moving left (target x = -2), and the counter drops from 3 to 2. After 0.6
            // s the counter reads 0 and all three are active. After another 0.2 s the ball-moving
            // state is on.
            Mgr.Balls = 3;
            Shoot(new Vector3(-2, -3, 0));
            var launch = GameObject.Find("launch");
            // An aim up and to the left gives the launcher a z angle between 100 and 180 degrees.
            Assert.InRange(launch.transform.eulerAngles.z, 100, 180);
            var fired = Object.FindObjectsOfType<Ball>().Where(b => b.gameObject.activeInHierarchy).ToList();
            Assert.Single(fired);
            Assert.True(fired[0].GetComponent<Rigidbody2D>().velocity.x < 0);
            Assert.Equal("2", launch.GetComponentInChildren<TextMesh>().text);
            Engine.Wait(0.6f);
            Assert.Equal("0", launch.GetComponentInChildren<TextMesh>().text);
            Assert.Equal(3, Object.FindObjectsOfType<Ball>().Count(b => b.gameObject.activeInHierarchy));
            Engine.Wait(0.2f);
            Assert.True(State<BallMoveState>().enabled);
        }

        [Fact]
        public void ABallHittingABrickLowersItsCountScoresAndAtZeroTheBrickLeaves()
        {
            OpenBall();
            // A square with count 2 goes on the highest row and a ball drops 1.5 units above it.
            // The first hit leaves count 1, and score and HUD read 1. Within two more seconds a
            // second hit brings the count to 0, and the shape is deactivated and removed from its
            // row.
            var row = ActiveRows.OrderBy(r => r.Index).Last();
            var shape = PutShape(row, ShapeType.Square, 2);
            DropBall(shape.transform.position + new Vector3(0, 1.5f, 0));
            Engine.Wait(0.6f);
            Assert.Equal("1", shape.Text.text);
            Assert.Equal(1, Mgr.Score);
            Assert.Equal("1", GameObject.Find("UIManager/HUD/TextScore").GetComponent<Text>().text);
            Engine.Wait(2);
            Assert.False(shape.gameObject.activeSelf);
            Assert.DoesNotContain(shape, row.Shapes);
        }

        [Fact]
        public void ACrossSplitsTheBallAndAddsABallToLaterTurns()
        {
            OpenBall();
            // A cross with count 1 disappears after one hit. It raises Balls from 1 to 2 and sends
            // two balls out, one moving right and one moving left.
            var cross = PutShape(ActiveRows.OrderBy(r => r.Index).Last(), ShapeType.Cross, 1);
            DropBall(cross.transform.position + new Vector3(0, 1.5f, 0));
            Engine.Wait(0.6f);
            Assert.False(cross.gameObject.activeSelf);
            Assert.Equal(2, Mgr.Balls);
            var balls = Object.FindObjectsOfType<Ball>().Where(b => b.gameObject.activeInHierarchy).ToList();
            Assert.Equal(2, balls.Count);
            Assert.Contains(balls, b => b.GetComponent<Rigidbody2D>().velocity.x > 0);
            Assert.Contains(balls, b => b.GetComponent<Rigidbody2D>().velocity.x < 0);
        }

        [Fact]
        public void WhenAllBallsAreBackTheRowsAdvanceAndTheNextTurnStarts()
        {
            OpenBall();
            // Each row's index is recorded before the turn, so the check afterwards can show that
            // every row moved up exactly one.
            var before = ActiveRows.ToDictionary(r => r, r => r.Index);
            Shoot(new Vector3(-2.5f, 4, 0));
            WaitForTurn();
            Assert.True(State<InputState>().enabled);
            Assert.All(before, p => Assert.Equal(p.Value + 1, p.Key.Index));
            // The three loaded rows plus one new row make four. The maximum count of 8 is the
            // loading value 6 plus 2 for this move, as
            // DifficultyRisesByTwoAMoveAndByOneEveryFourthMove shows.
            Assert.Equal(4, ActiveRows.Length);
            Assert.Equal(2, Mgr.SpwanManager.moveCount);
            Assert.Equal(8, Mgr.SpwanManager.currentMaxCellCount);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ABrickPastTheLineEndsTheGameAndReplayStartsAgain()
        {
            OpenBall();
            // Five forced moves take the top row from index 3 to 8. The other rows are then
            // emptied, and the top row's counts are set to 99 so the shot cannot clear them. When
            // the turn ends, that row reaches the line and the game is over.
            for (int i = 0; i < 5; i++) Mgr.SpwanManager.MoveNext(null, true);
            var top = ActiveRows.OrderBy(r => r.Index).Last();
            Assert.Equal(8, top.Index);
            foreach (var row in ActiveRows.Where(r => r != top)) row.Release();
            foreach (var shape in top.Shapes) shape.SetScores(99);
            Shoot(new Vector3(-2.5f, 4, 0));
            WaitForTurn();
            Assert.True(State<GameOverState>().enabled);
            string screen = Run("screen");
            // The screen dump shows the replay panel and its best-score label, and it no longer
            // lists the HUD score.
            Assert.Contains("UIManager/UIPlayAgain [panel]", screen);
            Assert.Contains("UIManager/UIPlayAgain/TextHighScore: 历史最高得分:" + Mgr.Score, screen);
            Assert.DoesNotContain("UIManager/HUD/TextScore", screen);

            // Restart resets score to 0 and balls to 1, returns to aiming and refills only rows 1
            // to 3.
            Run("click UIManager/UIPlayAgain/ButtonRestart");
            Assert.False(GameObject.Find("UIManager").transform.Find("UIPlayAgain").gameObject.activeSelf);
            Assert.Equal(0, Mgr.Score);
            Assert.Equal(1, Mgr.Balls);
            Assert.True(State<InputState>().enabled);
            Assert.Equal(new[] { 1, 2, 3 }, ActiveRows.Where(r => r.Shapes.Count > 0).Select(r => r.Index).OrderBy(i => i));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ATurnLongerThanFiveSecondsSpeedsUpUntilItEnds()
        {
            OpenBall();
            Shoot(new Vector3(-2.5f, 4, 0));
            var ball = Object.FindObjectsOfType<Ball>().Single(b => b.gameObject.activeInHierarchy);
            // With physics off, the ball never returns, so the turn keeps running. At 3 s the time
            // scale is 1.3, and at 4.5 s it is 2.5 with the speeding label shown. Once the turn
            // ends, the scale is back to 1 and the label is gone.
            ball.GetComponent<Rigidbody2D>().simulated = false;
            Engine.Wait(3);
            Assert.Equal(1.3f, Time.timeScale);
            Engine.Wait(1.5f);
            Assert.Equal(2.5f, Time.timeScale);
            Assert.Contains("UIManager/HUD/TextSpeeding: 加速中", Run("screen"));
            ball.GetComponent<Rigidbody2D>().simulated = true;
            WaitForTurn();
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain("TextSpeeding", Run("screen"));
        }

        [Fact]
        public void ABallStuckWithoutScoringIsRecycledWhenItsTurnEnds()
        {
            OpenBall();
            // Two balls are queued but the first is frozen. The turn still ends and aiming
            // returns, with the frozen ball deactivated.
            Mgr.Balls = 2;
            Shoot(new Vector3(-2.5f, 4, 0));
            var stuck = Object.FindObjectsOfType<Ball>().Single(b => b.gameObject.activeInHierarchy);
            stuck.GetComponent<Rigidbody2D>().simulated = false;
            WaitForTurn();
            Assert.True(State<InputState>().enabled);
            Assert.False(stuck.gameObject.activeSelf);
        }

        [Fact]
        public void ReplayingTwiceHandsEachPooledBallOutOnce()
        {
            OpenBall();
            // A ball left in use across two restarts must go back to the pool only once. Otherwise
            // two of the 40 items taken from the pool would be the same object.
            DropBall(new Vector3(0, 0, 0));
            for (int i = 0; i < 2; i++)
            {
                State<GameOverState>().enabled = true;
                Run("click UIManager/UIPlayAgain/ButtonRestart");
            }
            var handed = Enumerable.Range(0, 40).Select(_ => Mgr.ObjectPoolManager.Get("Ball")).ToList();
            Assert.Equal(40, handed.Distinct().Count());
        }

        [Fact]
        public void HomeGoesToTheHallAndTheMenuThroughTheStart()
        {
            OpenBall();
            Run("click UIManager/HUD/ButtonHome\nwait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            SceneMgr.Instance.LoadSceneAsync(E_SceneType.BallTYT);
            // The menu button takes longer than the home button to reach the hall, so the test
            // waits 6 s instead of 2.
            Run("wait 2\nclick UIManager/HUD/ButtonMenu\nwait 6");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void BrickCountsComeFromTheRangeAndColoursBlendWithinTheirBand()
        {
            OpenBall();
            // Shapes other than crosses load with counts from 1 to 4.
            Assert.All(ActiveRows.SelectMany(r => r.Shapes).Where(s => s.Type != ShapeType.Cross), s => Assert.InRange(s.Scores, 1, 4));
            var shape = ActiveRows.SelectMany(r => r.Shapes).First(s => s.Type != ShapeType.Cross);
            var colors = new[] { Color.black, Color.white, Color.red };
            // Three colours with a band of 10 mean a count of 5 sits halfway from black to white,
            // and 15 sits halfway from white to red. A count of 25, past the last band, stays red.
            shape.SetColors(colors, 10);
            shape.SetScores(5);
            Assert.Equal(Color.Lerp(Color.black, Color.white, 0.5f), shape.Color);
            shape.SetScores(15);
            Assert.Equal(Color.Lerp(Color.white, Color.red, 0.5f), shape.Color);
            shape.SetScores(25);
            Assert.Equal(Color.red, shape.Color);
        }

        [Fact]
        public void DifficultyRisesByTwoAMoveAndByOneEveryFourthMove()
        {
            OpenBall();
            var spwan = Mgr.SpwanManager;
            // Loading starts at minimum 1 and maximum 6. Three forced moves raise the maximum by 2
            // each to 12. The minimum goes to 2 because, with loading counted as the first move,
            // the third forced move is the fourth move overall.
            Assert.Equal((1, 6), (spwan.currentMinCellCount, spwan.currentMaxCellCount));
            for (int i = 0; i < 3; i++) spwan.MoveNext(null, true);
            Assert.Equal((2, 12), (spwan.currentMinCellCount, spwan.currentMaxCellCount));
        }

        [Fact]
        public void OnlyAShapeAtTheLineEndsTheGameWhileACrossThereIsRecycled()
        {
            OpenBall();
            var line = GameObject.Find("GameOverLine").transform.position.y;
            var top = ActiveRows.OrderBy(r => r.Index).Last();
            var cross = PutShape(top, ShapeType.Cross, 1);
            // A cross at the line is recycled and does not end the game. A square 0.01 below the
            // line does not end it either, but the same square exactly at the line does.
            cross.transform.position = new Vector3(0, line, 0);
            Assert.False(Mgr.CheckGameOver());
            Assert.False(cross.gameObject.activeSelf);
            var square = PutShape(top, ShapeType.Square, 1);
            square.transform.position = new Vector3(0, line - 0.01f, 0);
            Assert.False(Mgr.CheckGameOver());
            square.transform.position = new Vector3(0, line, 0);
            Assert.True(Mgr.CheckGameOver());
        }

        [Fact]
        public void TheBestScoreIsKeptOnlyWhenBeaten()
        {
            OpenBall();
            // A saved best of 50 survives a score of 40, and the current-score panel is shown.
            // After restarting, a score of 60 replaces it, the best-score panel is shown and the
            // current-score panel is hidden.
            PlayerPrefs.SetInt("TYT_BEST_SCORE", 50);
            Mgr.Score = 40;
            State<GameOverState>().enabled = true;
            Assert.Equal(50, PlayerPrefs.GetInt("TYT_BEST_SCORE"));
            string screen = Run("screen");
            Assert.Contains("UIPlayAgain/TextScore: 40", screen);
            Assert.Contains("UIPlayAgain/TextHighScore: 历史最高得分:50", screen);
            Assert.True(GameObject.Find("UIManager/UIPlayAgain/GoScoreCurrent").activeSelf);

            Run("click UIManager/UIPlayAgain/ButtonRestart");
            Mgr.Score = 60;
            State<GameOverState>().enabled = true;
            Assert.Equal(60, PlayerPrefs.GetInt("TYT_BEST_SCORE"));
            Assert.True(GameObject.Find("UIManager/UIPlayAgain/GoHighScore").activeSelf);
            Assert.Null(GameObject.Find("UIManager/UIPlayAgain/GoScoreCurrent"));
        }
    }
}
