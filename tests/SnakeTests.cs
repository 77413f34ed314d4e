using System.Collections.Generic;
using System.Linq;
using MiniGames.Snake;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    public class SnakeTests : AppTest
    {
        Transform Player => GameObject.Find("Player").transform;
        static string Label(string path) => GameObject.Find(path).GetComponent<Text>().text;
        static int Segments => int.Parse(GameObject.Find("Player/Num").GetComponent<TextMesh>().text);
        static int Score => int.Parse(Label("Canvas/TextScore"));

        void StartSnake()
        {
            BootToHall();
            Run("scene Snake\nwait 1");
        }

        /// An item from the pool, set in the snake's path dy above it as a row would hold it.
        T Place<T>(E_GoType type, float dy) where T : Item
        {
            var go = PoolMgr.Instance.Get(type);
            go.transform.localScale = Vector3.one * 1.38f;
            go.transform.position = Player.position + Vector3.up * dy;
            return go.GetComponent<T>();
        }

        Block PlaceBlock(float dy, int num)
        {
            var block = Place<Block>(E_GoType.Block, dy);
            block.Num = num;
            return block;
        }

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
            Assert.Equal(0f, Player.position.y);
            Assert.Contains("Canvas/TextTip", Run("screen"));
            Run("tap 360 900\nwait 1");
            Assert.DoesNotContain("Canvas/TextTip", Run("screen"));
            Assert.InRange(Player.position.y, 50, 70);
            Assert.InRange(Camera.main.transform.position.y, Player.position.y - 2, Player.position.y + 2);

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
            Assert.Equal(7, Segments);
            Assert.False(food.gameObject.activeSelf);
            Run("wait 2.5");
            Assert.False(block.gameObject.activeSelf);
            Assert.Equal(2, Segments);
            Assert.Equal(5, Score);
            float y = Player.position.y;
            Run("wait 1");
            Assert.True(Player.position.y > y + 50);
        }

        [Fact]
        public void ContactSpendsAtOnceThenEveryIntervalAndStopsWhenTheSnakeLeaves()
        {
            StartSnake();
            Run("tap 360 900");
            Place<Food>(E_GoType.Food, 40).SetNum(5);
            var block = PlaceBlock(150, 20);
            Assert.InRange(FramesUntil(() => block.Num < 20), 1, 100);
            Assert.Equal((8, 1), (Segments, Score));
            Assert.InRange(FramesUntil(() => block.Num < 18), 29, 30);
            Assert.Equal((6, 3), (Segments, Score));
            float y = Player.position.y;
            Run("wait 0.2");
            Assert.Equal(y, Player.position.y, 0.5f);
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
            Player.GetComponent<Collider2D>().enabled = false;
            Run("tap 360 900");
            var ahead = new List<float>();
            float top = firstRows.Max(i => i.transform.position.y);
            for (int frame = 0; frame < 2000; frame++)
            {
                Engine.Frame();
                float newTop = container.GetChild(container.childCount - 1).position.y;
                if (newTop > top) ahead.Add(newTop - Player.position.y);
                top = newTop;
            }
            // The first row comes as the climb starts; each one after it when the snake has climbed one row.
            Assert.True(ahead.Count > 8);
            Assert.InRange(ahead.Skip(1).Max() - ahead.Skip(1).Min(), 0, 2);
            Assert.All(firstRows.Where(i => i.transform.position.y < Player.position.y - 896), i => Assert.False(i.gameObject.activeSelf));
            Assert.Contains(firstRows, i => !i.gameObject.activeSelf);
        }

        [Fact]
        public void NoSegmentLeftShowsGameOverWithScoreBestAndBeatLine()
        {
            StartSnake();
            var player = Player.gameObject;
            Run("tap 360 900");
            Place<Food>(E_GoType.Food, 40).SetNum(5);
            Place<Food>(E_GoType.Food, 80).SetNum(5);
            PlaceBlock(200, 50);
            Run("wait 8");
            Assert.True(GameMgrSnake.Instance.IsGameOver);
            Assert.False(player.activeSelf);
            string screen = Run("screen");
            Assert.Contains("Canvas/UIPlayAgain/TextScore: 14", screen);
            Assert.Contains("Canvas/UIPlayAgain/TextHighScore: 历史最高得分:14", screen);
            Assert.Contains("Canvas/UIPlayAgain/TextOverHead: 超越了16.4%的小伙伴", screen);
            Assert.Contains("Canvas/UIPlayAgain/GoHighScore/Text: 新纪录", screen);
            Assert.DoesNotContain("Canvas/TextScore", screen);
            Assert.Equal(14, PlayerPrefs.GetInt("SNAKE_BEST_SCORE"));
        }

        [Fact]
        public void BestScoreIsKeptUnlessBeatenAndTheBeatLineStartsAtTen()
        {
            PlayerPrefs.SetInt("SNAKE_BEST_SCORE", 30);
            StartSnake();
            Run("tap 360 900");
            PlaceBlock(100, 50);
            Run("wait 2");
            string screen = Run("screen");
            Assert.Contains("Canvas/UIPlayAgain/TextScore: 4", screen);
            Assert.Contains("历史最高得分:30", screen);
            Assert.Contains("Canvas/UIPlayAgain/GoScoreCurrent/Text", screen);
            Assert.DoesNotContain("GoHighScore", screen);
            Assert.DoesNotContain("TextOverHead", screen);
            Engine.Quit();
            Boot();
            Assert.Equal(30, PlayerPrefs.GetInt("SNAKE_BEST_SCORE"));
        }
    }
}
