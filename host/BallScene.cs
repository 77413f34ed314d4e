/*
 * Builds the Ball TYT scene. RegisterBall turns off ball-to-ball collisions and registers the
 * scene builder, the four shape prefabs and the ball prefab with the engine. BuildBallTYT places
 * the camera, the launcher, one spawn point per spawner row, the floor, the walls, the lifts and
 * the recycler. It then hands GameMgrBall its pool, spawner, UI and game-over line, setting some
 * of them as private fields through reflection. All game states sit on one States object, and
 * InitState is the only one left enabled.
 */
using System.Collections.Generic;
using MiniGamesBall;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// Ball TYT: the launcher at the top, rows of shapes rising from the bottom, the floor with side lifts.
    public static partial class Scenes
    {
        /// The project's layer for balls: balls pass through each other (layer collision matrix).
        const int BallLayer = 11;

        static void RegisterBall()
        {
            // Collisions between two objects on the ball layer are switched off once, at
            // registration, so balls fired together pass through each other but still hit shapes,
            // walls and the floor.
            Physics2D.IgnoreLayerCollision(BallLayer, BallLayer);
            Engine.RegisterScene("BallTYT", BuildBallTYT);
            // Each factory creates a bare GameObject holding the right collider, and BallShape
            // builds the rest around it. The float is a width in world units, so 0.46 gives a
            // circle of radius 0.23.
            Engine.RegisterPrefab("Ball/Circular", () => BallShape<CircularShape>("Circular", new GameObject().AddComponent<CircleCollider2D>(), 0.46f));
            Engine.RegisterPrefab("Ball/Cross", () => BallShape<CrossShape>("Cross", new GameObject().AddComponent<BoxCollider2D>(), 0.74f));
            Engine.RegisterPrefab("Ball/Square", () => BallShape<SquareShape>("Square", new GameObject().AddComponent<BoxCollider2D>(), 0.8f));
            Engine.RegisterPrefab("Ball/Triangle", () => BallShape<TriangleShape>("Triangle", new GameObject().AddComponent<PolygonCollider2D>(), 1f));
            Engine.RegisterPrefab("Ball/Ball_1", BuildBallPrefab);
        }

        /// <summary>
        /// Turns a collider's GameObject into a shape prefab. It names it, loads the sprite
        /// "Ball/&lt;name&gt;" from Resources, sizes the collider, adds the T component and gives
        /// it a Text child with a TextMesh.
        /// </summary>
        static GameObject BallShape<T>(string name, Collider2D collider, float size) where T : Shape
        {
            var go = collider.gameObject;
            go.name = name;
            go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Ball/" + name);
            // Circles take a radius of size/2 and boxes a size-by-size square. Any other collider,
            // here the triangle's polygon, is sized by scaling the transform, because a
            // PolygonCollider2D has points rather than a size.
            if (collider is CircleCollider2D circle) circle.radius = size / 2;
            else if (collider is BoxCollider2D box) box.size = new Vector2(size, size);
            else go.transform.localScale = new Vector3(size, size, 1);
            go.AddComponent<T>();
            Child(go.transform, "Text", typeof(TextMesh));
            return go;
        }

        static GameObject BuildBallPrefab()
        {
            // The layer is set at creation so the ignore rule from RegisterBall applies to this
            // ball. The Rigidbody2D makes it a physics body, and a 0.12-radius circle is its
            // collider.
            var go = new GameObject("Ball_1", typeof(SpriteRenderer), typeof(Rigidbody2D)) { layer = BallLayer };
            go.AddComponent<CircleCollider2D>().radius = 0.12f;
            go.AddComponent<MiniGamesBall.Ball>();
            return go;
        }

        static GameObject BallBox(string name, Vector3 position, Vector2 size, bool trigger)
        {
            var go = new GameObject(name);
            go.transform.position = position;
            var box = go.AddComponent<BoxCollider2D>();
            box.size = size;
            box.isTrigger = trigger;
            return go;
        }

        static void BuildBallTYT()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.transform.position = new Vector3(0, 0, -10);
            // When the camera is orthographic, an orthographicSize of 6 is half the visible
            // height, so the view runs from y -6 to 6 around the origin.
            camera.AddComponent<Camera>().orthographicSize = 6;

            var launch = new GameObject("launch", typeof(SpriteRenderer));
            launch.transform.position = new Vector3(0, 4.6f, 0);
            // The launcher is turned 180 degrees, so LaunchPos, at local y 0.5, ends up below it
            // in world space at y 4.1. The Text child is reset to identity rotation so its text is
            // not upside down.
            launch.transform.rotation = Quaternion.Euler(0, 0, 180);
            Child(launch.transform, "line", typeof(SpriteRenderer)).SetActive(false);
            Child(launch.transform, "LaunchPos").transform.localPosition = new Vector3(0, 0.5f, 0);
            Child(launch.transform, "Text", typeof(TextMesh)).transform.rotation = Quaternion.identity;

            var spwan = new GameObject("SpwanManager").AddComponent<SpwanManager>();
            var container = Child(spwan.transform, "container");
            container.transform.position = new Vector3(-2.75f, -5.7f, 0);
            // Adds one SpawnPoint per spawner row, each with an empty shape list. Rows is read
            // from the SpwanManager just added, so its value is that component's default.
            for (int i = 0; i < spwan.Rows; i++)
                Child(container.transform, "SpawnPoint", typeof(SpawnPoint)).GetComponent<SpawnPoint>().Shapes = new List<Shape>();

            var gameOverPos = new GameObject("GameOverLine", typeof(SpriteRenderer)).transform;
            gameOverPos.position = new Vector3(0, -5.7f + 8.5f, 0);

            // Balls roll on the floor, under the thick walls, to the lifts in the lanes beyond them; a lift takes a ball
            // up to the recycler above the screen.
            BallBox("buttom", new Vector3(0, -9.5f, 0), new Vector2(9f, 8f), false);
            // Each 1-unit-wide wall at x ±3.25 has its inner face at ±2.75, and the spawn
            // container starts at x -2.75, the left inner face.
            BallBox("WallLeft", new Vector3(-3.25f, 0.4f, 0), new Vector2(1f, 11.2f), false);
            BallBox("WallRight", new Vector3(3.25f, 0.4f, 0), new Vector2(1f, 11.2f), false);
            // The lifts are triggers, so balls enter them rather than bounce off. They sit at x
            // ±4.1, outside the walls, and span y -13.5 to 6, overlapping the floor box, which
            // spans y -13.5 to -5.5 and x -4.5 to 4.5.
            BallBox("LiftL", new Vector3(-4.1f, -3.75f, 0), new Vector2(0.4f, 19.5f), true);
            BallBox("LiftR", new Vector3(4.1f, -3.75f, 0), new Vector2(0.4f, 19.5f), true);
            // The recycler trigger covers y 6 to 10, starting where the lifts end.
            BallBox("Recycle", new Vector3(0, 8f, 0), new Vector2(10f, 4f), true);

            var guide = new GameObject("Guide", typeof(SpriteRenderer));
            Child(guide.transform, "Text", typeof(TextMesh)).GetComponent<TextMesh>().text = "按住屏幕瞄准，松开发射";

            var pool = new GameObject("PoolMgr").AddComponent<PoolMgr>();
            var ui = BuildBallUI(out Button buttonHome, out Transform tipUI);

            var mgr = new GameObject("GameMgrBall").AddComponent<GameMgrBall>();
            // GameOverPos is a non-public field, so it goes through SetField; the remaining
            // references are public members assigned directly.
            SetField(mgr, "GameOverPos", gameOverPos);
            mgr.buttonHome = buttonHome;
            mgr.tipUI = tipUI;
            mgr.ObjectPoolManager = pool;
            mgr.SpwanManager = spwan;
            mgr.UIBallMgr = ui;
            mgr.cellColors = new Color[] { new Color32(90, 200, 250, 255), new Color32(76, 217, 100, 255), new Color32(255, 204, 0, 255), new Color32(255, 149, 0, 255), new Color32(255, 59, 48, 255) };
            // The six state components share one GameObject; the loop below enables only
            // InitState.
            var states = Child(mgr.transform, "States", typeof(InitState), typeof(GuideState), typeof(InputState),
                typeof(BallMoveState), typeof(CreateShapeState), typeof(GameOverState));
            SetField(states.GetComponent<InputState>(), "launch", launch);
            foreach (var s in states.GetComponents<BaseState>()) s.enabled = s is InitState;
        }

        /// <summary>
        /// Builds the Canvas with a UIManager and fills its private fields by reflection: the HUD
        /// with scores and buttons, the hidden play-again panel and the shared tip UI. The home
        /// button and the tip transform go back through out parameters for GameMgrBall.
        /// </summary>
        static MiniGamesBall.UIManager BuildBallUI(out Button buttonHome, out Transform tipUI)
        {
            var canvasGo = new GameObject("UIManager", typeof(RectTransform), typeof(Canvas));
            var canvas = canvasGo.transform;
            var ui = canvasGo.AddComponent<MiniGamesBall.UIManager>();

            var hud = UI(canvas, "HUD");
            SetField(ui, "hud", hud);
            SetField(ui, "textCurrentScore", Label(hud.transform, "TextScore", "0"));
            SetField(ui, "textBestScore", Label(hud.transform, "TextBestScore", "0"));
            // No listener is attached to the home button here; it reaches the game manager through
            // the out parameter.
            buttonHome = Btn(hud.transform, "ButtonHome", "大厅");
            Btn(hud.transform, "ButtonMenu", "菜单").onClick.AddListener(ui.OnMainMenuButton);
            var speed = Btn(hud.transform, "ButtonSpeed", "加速");
            speed.onClick.AddListener(ui.OnSpeedButton);
            SetField(ui, "buttonSpeed", speed.gameObject);
            SetField(ui, "textSpeeding", Label(hud.transform, "TextSpeeding", "加速中").gameObject);

            var again = UI(canvas, "UIPlayAgain");
            Btn(again.transform, "ButtonHome", "返回大厅");
            Btn(again.transform, "ButtonRestart", "再玩一次");
            Label(UI(again.transform, "GoScoreCurrent", typeof(Image)).transform, "Text", "得分");
            Label(UI(again.transform, "GoHighScore", typeof(Image)).transform, "Text", "新纪录");
            foreach (var name in new[] { "TextScore", "TextHighScore", "TextOverHead", "TextTips" }) Label(again.transform, name, "");
            // UIPlayAgain is added only after the panel's children exist, and the panel is then
            // hidden.
            SetField(ui, "uiPlayAgain", again.AddComponent<UIPlayAgain>());
            again.SetActive(false);

            tipUI = BuildTipUI(canvas).transform;
            return ui;
        }
    }
}
