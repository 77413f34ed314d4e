using TalroDor;
using TalroDor.BallX;
using TalroDor.CCBAN;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    using GameManager = TalroDor.CCBAN.GameManager;

    /// TQWZ ball shooter: the player in the middle shoots at the pointer; bricks close in from every side.
    public static partial class Scenes
    {
        static readonly string[] TqwzBricks = { "Square", "Triangle0", "Triangle90", "Triangle180", "Triangle270" };

        static void RegisterTqwz()
        {
            Engine.RegisterScene("BallTQWZ", BuildBallTQWZ);
            foreach (var name in TqwzBricks)
            {
                int angle = name == "Square" ? 0 : int.Parse(name.Substring("Triangle".Length));
                Engine.RegisterPrefab("TQWZ/" + name, () => TqwzCell<Cell>(name, angle));
            }
            Engine.RegisterPrefab("TQWZ/LevelUp", () => TqwzCell<LevelUpCell>("LevelUp", 0));
            Engine.RegisterPrefab("TQWZ/Coin", BuildTqwzCoin);
            Engine.RegisterPrefab("TQWZ/Ball", BuildTqwzBall);
            Engine.RegisterPrefab("TQWZ/Dot", () => new GameObject("Dot", typeof(SpriteRenderer)));
        }

        static GameObject TqwzCell<T>(string name, int angle) where T : Cell
        {
            var go = new GameObject(name) { tag = Constants.HITABLE_TAG };
            var sprite = go.AddComponent<SpriteRenderer>();
            sprite.sprite = Resources.Load<Sprite>("TQWZ/" + name);
            if (name.StartsWith("Triangle")) go.AddComponent<PolygonCollider2D>();
            else go.AddComponent<BoxCollider2D>();
            go.transform.rotation = Quaternion.Euler(0, 0, angle);
            var cell = go.AddComponent<T>();
            BallField(cell, "sprite", sprite);
            var text = Child(go.transform, "Text", typeof(TextMesh));
            text.transform.rotation = Quaternion.identity;
            BallField(cell, "text", text.GetComponent<TextMesh>());
            return go;
        }

        static GameObject BuildTqwzCoin()
        {
            var go = new GameObject("Coin", typeof(SpriteRenderer)) { tag = Constants.PICKABLE_TAG };
            go.AddComponent<CircleCollider2D>().isTrigger = true;
            go.AddComponent<AddCoin>();
            return go;
        }

        static GameObject BuildTqwzBall()
        {
            var go = new GameObject("Ball", typeof(SpriteRenderer), typeof(CircleCollider2D)) { tag = Constants.BALL_TAG, layer = BallLayer };
            go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            var ball = go.AddComponent<TalroDor.BallX.Ball>();
            BallField(ball, "source", go.AddComponent<AudioSource>());
            BallField(ball, "hitBrick", Resources.Load<AudioClip>("TQWZ/HitBrick"));
            BallField(ball, "hitPickable", Resources.Load<AudioClip>("TQWZ/HitPickable"));
            return go;
        }

        static BoxCollider2D TqwzWall(string name)
        {
            return new GameObject(name).AddComponent<BoxCollider2D>();
        }

        static void BuildBallTQWZ()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>().orthographicSize = 5;

            var player = new GameObject("Player", typeof(Rigidbody2D)) { layer = BallLayer }.AddComponent<Player>();
            player.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            player.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
            var gfx = Child(player.transform, "Gfx", typeof(SpriteRenderer));
            var level = Child(player.transform, "Level", typeof(TextMesh));
            BallField(player, "level", level.GetComponent<TextMesh>());
            BallField(player, "gfx", gfx.transform);
            BallField(player, "ballPrefab", Engine.Prefab("TQWZ/Ball").GetComponent<TalroDor.BallX.Ball>());
            BallField(player, "dotPrefab", Engine.Prefab("TQWZ/Dot"));

            var bottom = TqwzWall("BottomWall");
            bottom.isTrigger = true;
            bottom.tag = Constants.FLOOR_TAG;

            var ui = BuildTqwzUI(out Transform tipUI);
            var mgr = new GameObject("GameManager").AddComponent<GameManager>();
            mgr.tipUI = tipUI;
            BallField(mgr, "cellColors", new Color[] { new Color32(90, 200, 250, 255), new Color32(76, 217, 100, 255), new Color32(255, 204, 0, 255), new Color32(255, 149, 0, 255), new Color32(255, 59, 48, 255) });
            var bricks = new Cell[TqwzBricks.Length];
            for (int i = 0; i < bricks.Length; i++) bricks[i] = Engine.Prefab("TQWZ/" + TqwzBricks[i]).GetComponent<Cell>();
            BallField(mgr, "brickPrefabs", bricks);
            BallField(mgr, "brickProbabilities", new[] { 0.6f, 0.1f, 0.1f, 0.1f, 0.1f });
            BallField(mgr, "levelUpPrefab", Engine.Prefab("TQWZ/LevelUp").GetComponent<LevelUpCell>());
            BallField(mgr, "addCoinPrefab", Engine.Prefab("TQWZ/Coin").GetComponent<AddCoin>());
            BallField(mgr, "leftWall", TqwzWall("LeftWall"));
            BallField(mgr, "rightWall", TqwzWall("RightWall"));
            BallField(mgr, "topWall", TqwzWall("TopWall"));
            BallField(mgr, "bottomWall", bottom);
            BallField(mgr, "uiManager", ui);
            BallField(mgr, "player", player);
            BallField(mgr, "source", mgr.gameObject.AddComponent<AudioSource>());
            BallField(mgr, "gameOver", Resources.Load<AudioClip>("TQWZ/GameOver"));
        }

        static TalroDor.BallX.UIManager BuildTqwzUI(out Transform tipUI)
        {
            var canvas = new GameObject("UIManager", typeof(RectTransform), typeof(Canvas));
            var ui = canvas.AddComponent<TalroDor.BallX.UIManager>();

            var hud = Child(canvas.transform, "HUD", typeof(RectTransform));
            BallField(ui, "hud", hud);
            BallField(ui, "hudCoins", BallText(hud.transform, "TextCoins", "0"));
            BallField(ui, "hudBestScore", BallText(hud.transform, "TextBestScore", "0"));
            BallField(ui, "hudCurrentScore", BallText(hud.transform, "TextScore", "0"));

            var over = Child(canvas.transform, "GameOverPanel", typeof(RectTransform));
            BallField(ui, "gameOver", over);
            BallField(ui, "gameOverBestScore", BallText(over.transform, "TextBestScore", "0"));
            BallField(ui, "gameOverCurrentScore", BallText(over.transform, "TextScore", "0"));
            BallButton(over.transform, "ButtonReplay", "再玩一次").onClick.AddListener(ui.OnReplayButton);
            BallButton(over.transform, "ButtonMenu", "返回大厅").onClick.AddListener(ui.OnMainMenuButton);
            over.SetActive(false);

            var tip = Child(canvas.transform, "TipUI", typeof(RectTransform));
            tip.SetActive(false);
            tipUI = tip.transform;
            return ui;
        }
    }
}
