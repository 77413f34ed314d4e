/*
 * Builds the TQWZ ball scene and its prefabs. Five brick kinds and a level-up cell share one
 * builder, which sets the sprite, collider, rotation and an upright TextMesh and writes Cell's
 * private sprite and text fields by reflection. The player is kinematic and on the ball layer, and
 * it gets the ball and dot prefabs. The CCBAN GameManager gets brick prefabs with their odds,
 * colours, four walls, the UI manager, the player and audio.
 */
using System.Reflection;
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
        /// <summary>
        /// brickPrefabs is filled in this order, and brickProbabilities lists odds in the same
        /// order: Square 0.6 and each triangle 0.1, summing to 1.
        /// </summary>
        static readonly string[] TqwzBricks = { "Square", "Triangle0", "Triangle90", "Triangle180", "Triangle270" };

        static void RegisterTqwz()
        {
            Engine.RegisterScene("BallTQWZ", BuildBallTQWZ);
            foreach (var name in TqwzBricks)
            {
                // The angle comes from the name's tail: Triangle270 gives int.Parse("270") = 270
                // and Triangle0 gives 0, while Square is set to 0 directly.
                int angle = name == "Square" ? 0 : int.Parse(name.Substring("Triangle".Length));
                // name and angle are fresh on each iteration, so each lambda builds its own brick
                // kind.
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
            // Names starting with Triangle get a PolygonCollider2D; Square and LevelUp get a
            // BoxCollider2D.
            if (name.StartsWith("Triangle")) go.AddComponent<PolygonCollider2D>();
            else go.AddComponent<BoxCollider2D>();
            go.transform.rotation = Quaternion.Euler(0, 0, angle);
            var cell = go.AddComponent<T>();
            var text = Child(go.transform, "Text", typeof(TextMesh));
            // The child takes on the parent's rotation; resetting its world rotation to identity
            // keeps the number upright on, say, Triangle90.
            text.transform.rotation = Quaternion.identity;
            foreach (var (field, value) in new (string, object)[] { ("sprite", sprite), ("text", text.GetComponent<TextMesh>()) })
                typeof(Cell).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(cell, value);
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
            // A kinematic body is not moved by forces, so the ball's motion comes from script; the
            // ball shares BallLayer with the player.
            go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            var ball = go.AddComponent<TalroDor.BallX.Ball>();
            SetField(ball, "source", go.AddComponent<AudioSource>());
            SetField(ball, "hitBrick", Resources.Load<AudioClip>("TQWZ/HitBrick"));
            SetField(ball, "hitPickable", Resources.Load<AudioClip>("TQWZ/HitPickable"));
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
            // The player is kinematic and its collider is a trigger, so physics never pushes it.
            player.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
            var gfx = Child(player.transform, "Gfx", typeof(SpriteRenderer));
            var level = Child(player.transform, "Level", typeof(TextMesh));
            SetField(player, "level", level.GetComponent<TextMesh>());
            SetField(player, "gfx", gfx.transform);
            SetField(player, "ballPrefab", Engine.Prefab("TQWZ/Ball").GetComponent<TalroDor.BallX.Ball>());
            SetField(player, "dotPrefab", Engine.Prefab("TQWZ/Dot"));

            var bottom = TqwzWall("BottomWall");
            // Only the bottom wall is a trigger with the floor tag; the left, right and top walls
            // keep solid default box colliders.
            bottom.isTrigger = true;
            bottom.tag = Constants.FLOOR_TAG;

            var ui = BuildTqwzUI(out Transform tipUI);
            var mgr = new GameObject("GameManager").AddComponent<GameManager>();
            mgr.tipUI = tipUI;
            // Five colours run from light blue through green, yellow and orange to red.
            SetField(mgr, "cellColors", new Color[] { new Color32(90, 200, 250, 255), new Color32(76, 217, 100, 255), new Color32(255, 204, 0, 255), new Color32(255, 149, 0, 255), new Color32(255, 59, 48, 255) });
            var bricks = new Cell[TqwzBricks.Length];
            for (int i = 0; i < bricks.Length; i++) bricks[i] = Engine.Prefab("TQWZ/" + TqwzBricks[i]).GetComponent<Cell>();
            SetField(mgr, "brickPrefabs", bricks);
            SetField(mgr, "brickProbabilities", new[] { 0.6f, 0.1f, 0.1f, 0.1f, 0.1f });
            SetField(mgr, "levelUpPrefab", Engine.Prefab("TQWZ/LevelUp").GetComponent<LevelUpCell>());
            SetField(mgr, "addCoinPrefab", Engine.Prefab("TQWZ/Coin").GetComponent<AddCoin>());
            SetField(mgr, "leftWall", TqwzWall("LeftWall"));
            SetField(mgr, "rightWall", TqwzWall("RightWall"));
            SetField(mgr, "topWall", TqwzWall("TopWall"));
            SetField(mgr, "bottomWall", bottom);
            SetField(mgr, "uiManager", ui);
            SetField(mgr, "player", player);
            SetField(mgr, "source", mgr.gameObject.AddComponent<AudioSource>());
            SetField(mgr, "gameOver", Resources.Load<AudioClip>("TQWZ/GameOver"));
        }

        /// <summary>
        /// The UIManager sits on the canvas object itself; the game-over panel is fully wired and
        /// then hidden, and the tip UI is built last.
        /// </summary>
        static TalroDor.BallX.UIManager BuildTqwzUI(out Transform tipUI)
        {
            var canvasGo = new GameObject("UIManager", typeof(RectTransform), typeof(Canvas));
            var canvas = canvasGo.transform;
            var ui = canvasGo.AddComponent<TalroDor.BallX.UIManager>();

            var hud = UI(canvas, "HUD");
            SetField(ui, "hud", hud);
            SetField(ui, "hudCoins", Label(hud.transform, "TextCoins", "0"));
            SetField(ui, "hudBestScore", Label(hud.transform, "TextBestScore", "0"));
            SetField(ui, "hudCurrentScore", Label(hud.transform, "TextScore", "0"));

            var over = UI(canvas, "GameOverPanel");
            SetField(ui, "gameOver", over);
            SetField(ui, "gameOverBestScore", Label(over.transform, "TextBestScore", "0"));
            SetField(ui, "gameOverCurrentScore", Label(over.transform, "TextScore", "0"));
            Btn(over.transform, "ButtonReplay", "再玩一次").onClick.AddListener(ui.OnReplayButton);
            Btn(over.transform, "ButtonMenu", "返回大厅").onClick.AddListener(ui.OnMainMenuButton);

            // Btn must give the relive button a child named Text; both revive buttons hold the
            // game-over panel and the canvas object.
            var relive = Btn(over.transform, "ButtonRelive", "").gameObject.AddComponent<BallTQWZ_ButtonRelive>();
            relive.textContent = relive.transform.Find("Text").GetComponent<Text>();
            relive.textCoins = Label(relive.transform, "TextCoins", "");
            relive.uiPlayAgainPanel = over;
            relive.canvas = canvasGo;
            var video = Btn(over.transform, "ButtonFreeRevive", "免费复活");
            video.image.material = new Material { name = "Video" };
            var free = video.gameObject.AddComponent<BallTQWZ_ButtonFreeRevive>();
            free.textContent = video.transform.Find("Text").GetComponent<Text>();
            free.imageLoading = UI(video.transform, "ImageLoading", typeof(Image)).GetComponent<Image>();
            free.imageLoadAd = UI(video.transform, "ImageLoadAd", typeof(Image)).GetComponent<Image>();
            free.uiPlayAgainPanel = over;
            free.canvas = canvasGo;
            over.SetActive(false);

            tipUI = BuildTipUI(canvas).transform;
            return ui;
        }
    }
}
