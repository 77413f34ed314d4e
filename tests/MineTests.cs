/*
 * Plays the minesweeper scenes. Play boots to the hall, opens MineMenu, seeds Random, clicks a
 * level button and maps every CellBehavior by its rounded world x and y, so neighbours are found
 * by coordinate. Tests then tap cells at their screen positions, read HUD labels and cell fields,
 * and check the flood fill, flags, bomb explosions, winning, timers, camera panning and pinch
 * zoom. Around and Find only work on the cells map, which Play must fill first.
 */
using System.Collections.Generic;
using System.Linq;
using renbeRen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    public class MineTests : AppTest
    {
        /// <summary>
        /// Keyed by rounded world position, so cells must sit on integer coordinates; two cells
        /// rounding to the same key would make ToDictionary throw.
        /// </summary>
        Dictionary<(int x, int y), CellBehavior> cells;

        void Play(string level, int seed = 1)
        {
            BootToHall();
            Run("scene MineMenu");
            // The seed is set after the menu loads and before the level starts, which fixes where
            // the bombs go.
            Random.InitState(seed);
            Run($"click Canvas/{level}\nwait 1");
            Assert.Equal("MineMap", SceneManager.GetActiveScene().name);
            cells = Object.FindObjectsOfType<CellBehavior>().ToDictionary(
                c => (Mathf.RoundToInt(c.transform.position.x), Mathf.RoundToInt(c.transform.position.y)));
        }

        static string Label(string path) => GameObject.Find(path).GetComponent<Text>().text;
        static bool Active(string path) => Host.HostApp.Find(path) != null;

        /// <summary>
        /// Yields the up to eight neighbours that exist in the map: a corner has 3, an edge cell 5
        /// and an inner cell 8.
        /// </summary>
        IEnumerable<CellBehavior> Around((int x, int y) at)
        {
            for (int dx = -1; dx <= 1; dx++)
                for (int dy = -1; dy <= 1; dy++)
                    if ((dx != 0 || dy != 0) && cells.TryGetValue((at.x + dx, at.y + dy), out var c)) yield return c;
        }

        void Tap(CellBehavior cell, float wait = 3)
        {
            // Taps the cell's screen point under the main camera, then waits, three seconds by
            // default, for any opening or explosion to finish.
            var p = Camera.main.WorldToScreenPoint(cell.transform.position);
            Run($"tap {p.x} {p.y}\nwait {wait}");
        }

        (int x, int y) Find(System.Func<CellBehavior, bool> test) => cells.First(kv => test(kv.Value)).Key;

        [Theory]
        [InlineData("ButtonEasy", 9, 9, 10)]
        [InlineData("ButtonMedium", 16, 16, 40)]
        public void ChosenLevelBuildsTheBoardAndCountsNeighbouringBombs(string level, int rows, int cols, int bombs)
        {
            Play(level);
            // Easy is 9 × 9 with 10 bombs and medium is 16 × 16 with 40; the HUD shows the bomb
            // total.
            Assert.Equal(rows * cols, cells.Count);
            Assert.Equal(bombs, cells.Values.Count(c => c.hasBomb));
            Assert.Equal(bombs.ToString(), Label("Canvas/HUD/Bombs"));
            // Each cell's bombsAround must equal the bombs among its neighbours as counted here.
            foreach (var kv in cells)
                Assert.Equal(Around(kv.Key).Count(c => c.hasBomb), kv.Value.bombsAround);
            // Cells with 3 and with 5 neighbours confirm the board has corner and edge cells.
            Assert.Contains(cells.Keys, k => Around(k).Count() == 3);
            Assert.Contains(cells.Keys, k => Around(k).Count() == 5);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TapOpensACellAndShowsItsCount()
        {
            Play("ButtonEasy");
            // A numbered safe cell opens alone: one count label appears and uncovered is 1.
            var at = Find(c => !c.hasBomb && c.bombsAround > 0);
            Tap(cells[at]);
            Assert.False(cells[at].covered);
            var count = Object.FindObjectsOfType<TextMesh>().Single();
            Assert.Equal(cells[at].bombsAround.ToString(), count.text);
            Assert.Equal(1, Object.FindObjectOfType<renbeRen.GameManager>().uncovered);
        }

        [Fact]
        public void ACellWithoutBombsAroundOpensItsNeighboursUpToTheNumberedOnes()
        {
            Play("ButtonEasy");
            // Tapping a safe cell with no bombs around starts a flood fill.
            var at = Find(c => !c.hasBomb && c.bombsAround == 0);
            Tap(cells[at]);
            var open = cells.Where(kv => !kv.Value.covered).ToList();
            Assert.True(open.Count > 1);
            Assert.All(open, kv => Assert.False(kv.Value.hasBomb));
            foreach (var kv in open)
            {
                // Every open zero cell has all its neighbours open, and every other open cell
                // borders an open zero cell. So the fill stops at the ring of numbered cells and
                // reaches nothing beyond it.
                if (kv.Value.bombsAround == 0) Assert.All(Around(kv.Key), n => Assert.False(n.covered));
                if (!kv.Key.Equals(at)) Assert.Contains(Around(kv.Key), n => !n.covered && n.bombsAround == 0);
            }
            // uncovered matches the open cells, and there is one count label per open numbered
            // cell.
            Assert.Equal(open.Count, Object.FindObjectOfType<renbeRen.GameManager>().uncovered);
            Assert.Equal(open.Count(kv => kv.Value.bombsAround > 0), Object.FindObjectsOfType<TextMesh>().Length);
        }

        [Fact]
        public void FlagModeFlagsAndUnflagsAndAFlaggedCellStaysShut()
        {
            Play("ButtonEasy");
            var a = cells[Find(c => c.hasBomb)];
            var b = cells[Find(c => !c.hasBomb && c.bombsAround > 0)];
            // Flag mode is toggled on; two frames let the toggle take effect before tapping.
            Run("click Canvas/HUD/FlagToggle\nframes 2");
            Tap(a, 0.1f);
            Tap(b, 0.1f);
            Assert.True(a.marked && b.marked);
            Assert.True(a.flagMark.GetComponent<Renderer>().enabled);
            // The Flags label counts the current marks: 2 after marking both cells, 1 after
            // unmarking b.
            Assert.Equal("2", Label("Canvas/HUD/Flags"));
            Tap(b, 0.1f);
            Assert.False(b.marked);
            Assert.Equal("1", Label("Canvas/HUD/Flags"));
            Run("click Canvas/HUD/FlagToggle\nframes 2");
            // With flag mode off, tapping a flagged bomb neither opens it nor ends the game, while
            // the unflagged safe cell opens.
            Tap(a);
            Assert.True(a.covered);
            Assert.False(Active("Canvas/GameOverPanel"));
            Tap(b);
            Assert.False(b.covered);
        }

        [Fact]
        public void TappingABombExplodesEveryBombOnceAndEndsTheGame()
        {
            Play("ButtonEasy");
            var bomb = cells[Find(c => c.hasBomb)];
            // One second after a bomb is tapped, the game-over panel is not yet up; it shows
            // within 1.5 s more.
            Tap(bomb, 1);
            Assert.False(Active("Canvas/GameOverPanel"));
            Run("wait 1.5");
            Assert.True(Active("Canvas/GameOverPanel"));
            // Every bomb cell gets exactly one Bomb(Clone) child, and no safe cell gets one.
            Assert.All(cells.Values.Where(c => c.hasBomb), c => Assert.Single(c.transform.Cast<Transform>(), t => t.name == "Bomb(Clone)"));
            Assert.All(cells.Values.Where(c => !c.hasBomb), c => Assert.DoesNotContain(c.transform.Cast<Transform>(), t => t.name == "Bomb(Clone)"));
            string time = Label("Canvas/HUD/Time");
            var safe = cells[Find(c => !c.hasBomb)];
            // After game over, taps open nothing and the time label stops changing.
            Tap(safe, 2);
            Assert.True(safe.covered);
            Assert.Equal(time, Label("Canvas/HUD/Time"));
            Run("click Canvas/GameOverPanel/ButtonMenu\nwait 1");
            Assert.Equal("MineMenu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void OpeningEverySafeCellWins()
        {
            Play("ButtonEasy");
            // The safe cells are listed up front. Cells already opened by an earlier flood fill
            // are skipped, and the win panel must stay hidden until the last one.
            foreach (var cell in cells.Values.Where(c => !c.hasBomb).ToList())
            {
                if (!cell.covered) continue;
                Assert.False(Active("Canvas/WinPanel"));
                Tap(cell, 0.5f);
            }
            Run("wait 0.5");
            Assert.True(Active("Canvas/WinPanel"));
            // Winning leaves every bomb covered.
            Assert.All(cells.Values.Where(c => c.hasBomb), c => Assert.True(c.covered));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TimersCountSecondsAndSecondsPerBomb()
        {
            Play("ButtonEasy");
            Run("wait 5");
            var time = Object.FindObjectOfType<renbeRen.GameManager>().playingTime;
            // Five seconds of play gives 5 to 6.1 s. Time shows whole seconds and TimePerBomb
            // divides by the 10 bombs of easy, so 5.3 s shows 5 and 0.5.
            Assert.InRange(time, 5, 6.1f);
            Assert.Equal(time.ToString("0"), Label("Canvas/HUD/Time"));
            Assert.Equal((time / 10).ToString("0.0"), Label("Canvas/HUD/TimePerBomb"));
        }

        [Fact]
        public void DraggingPansTheCameraWithinTheBoard()
        {
            Play("ButtonMedium");
            var camera = Camera.main.transform;
            // A 100-pixel drag leaves the camera at (1, 1). The long drags then pin it at −3 and
            // 3, the limits on a medium board.
            Run("press 360 640\nmove 260 540\nrelease 260 540");
            Assert.Equal(new Vector3(1f, 1f, -10f), camera.position);
            Run("press 360 640\nmove 1360 640\nmove 1360 1640\nrelease 1360 1640");
            Assert.Equal(new Vector3(-3f, -3f, -10f), camera.position);
            Run("press 360 640\nmove -3000 -3000\nrelease -3000 -3000");
            Assert.Equal(new Vector3(3f, 3f, -10f), camera.position);
            // Drags are not taps: after waiting, every cell is still covered and no game is over.
            Run("wait 2");
            Assert.All(cells.Values, c => Assert.True(c.covered));
            Assert.False(Active("Canvas/GameOverPanel"));
        }

        [Fact]
        public void AfterAPinchTheFingerLeftDownPansByItsOwnMove()
        {
            Play("ButtonMedium");
            // Two touches are held and spread, then the second lifts. The first finger's later
            // 10-pixel move pans the camera to x 0.1, so the pinch itself is not counted as a pan.
            Input.Press(360, 640); Input.SecondTouch(new Vector2(460, 640)); Engine.Frame();
            Input.Move(260, 640); Input.SecondTouch(new Vector2(560, 640)); Engine.Frame();
            Input.SecondTouch(null); Engine.Frame();
            Run("move 250 640\nrelease 250 640");
            Assert.Equal(0.1f, Camera.main.transform.position.x, 3);
        }

        [Fact]
        public void PinchingZoomsTheCameraWithinItsLimits()
        {
            Play("ButtonEasy");
            var camera = Camera.main;
            float size = camera.orthographicSize;
            // The pinch from 100 to 500 shrinks orthographicSize. Four pinches the other way grow
            // it past the starting size, but never above 10.
            Run("pinch 360 640 100 500");
            Assert.True(camera.orthographicSize < size);
            Run("pinch 360 640 500 100\npinch 360 640 500 100\npinch 360 640 500 100\npinch 360 640 500 100");
            Assert.True(camera.orthographicSize > size);
            Assert.True(camera.orthographicSize <= 10f);
        }
    }
}
