/*
 * Builds the Snake scene and its four pooled prefabs. Blocks, food and walls are sized at 100
 * units per cell. PoolMgr receives the body, block, food and wall prefabs. GameMgrSnake receives
 * the block container, player, camera, score label, tip label, play-again panel and tip UI, most
 * of them through SetField by name. The play-again panel is wired and then hidden before the
 * manager is made.
 */
using MiniGames.Snake;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterSnake()
        {
            Engine.RegisterScene("Snake", BuildSnake);
            Engine.RegisterPrefab("Snake/SnakeBody", () => SnakeSprite("SnakeBody"));
            Engine.RegisterPrefab("Snake/Block", BuildSnakeBlock);
            Engine.RegisterPrefab("Snake/Food", BuildSnakeFood);
            Engine.RegisterPrefab("Snake/Wall", BuildSnakeWall);
        }

        static GameObject SnakeSprite(string name)
        {
            var go = new GameObject(name);
            // The sprite path is Snake/ plus the object's name, so SnakeBody, Food and Wall each
            // need a sprite resource of that name.
            go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Snake/" + name);
            return go;
        }

        static TextMesh SnakeLabel(Transform parent, string name)
        {
            // The MeshRenderer is added on the child before the TextMesh, and the text is centred
            // on that child.
            var label = Child(parent, name, typeof(MeshRenderer)).AddComponent<TextMesh>();
            label.anchor = TextAnchor.MiddleCenter;
            return label;
        }

        // Prefabs are 100 units a cell; GameMgrSnake scales them to the column width.
        static GameObject BuildSnakeBlock()
        {
            var go = new GameObject("Block");
            go.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
            Child(go.transform, "Square").AddComponent<SpriteRenderer>().size = new Vector2(100, 100);
            SnakeLabel(go.transform, "Count");
            return go;
        }

        static GameObject BuildSnakeFood()
        {
            var go = SnakeSprite("Food");
            var collider = go.AddComponent<CircleCollider2D>();
            // A radius of 15 makes the food a trigger 30 units across inside a 100-unit cell; its
            // number sits 30 units above the centre.
            collider.radius = 15;
            collider.isTrigger = true;
            SnakeLabel(go.transform, "Num").transform.localPosition = new Vector3(0, 30, 0);
            return go;
        }

        static GameObject BuildSnakeWall()
        {
            var go = SnakeSprite("Wall");
            // The wall collider is a strip 4 units wide and one 100-unit cell tall.
            go.AddComponent<BoxCollider2D>().size = new Vector2(4, 100);
            return go;
        }

        static void BuildSnake()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            // An orthographic size of 640 is a half-height of 640 units, so about 12.8 cells of
            // 100 fit top to bottom.
            camera.orthographicSize = 640;
            camera.transform.position = Vector3.back * 10;
            new GameObject("Body");
            var container = new GameObject("BlockContainer").transform;

            var player = new GameObject("Player");
            var body = player.AddComponent<Rigidbody2D>();
            // Zero gravity and frozen rotation leave the player's motion to scripts; its 15-unit
            // collider radius matches the food's.
            body.gravityScale = 0;
            body.freezeRotation = true;
            player.AddComponent<CircleCollider2D>().radius = 15;
            Child(player.transform, "Circle").AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Snake/Circle");
            SnakeLabel(player.transform, "Num").transform.localPosition = new Vector3(0, 30, 0);

            var pool = new GameObject("PoolMgr").AddComponent<PoolMgr>();
            SetField(pool, "PrefabSnake", Engine.Prefab("Snake/SnakeBody"));
            SetField(pool, "PrefabBlock", Engine.Prefab("Snake/Block"));
            SetField(pool, "PrefabFood", Engine.Prefab("Snake/Food"));
            SetField(pool, "PrefabWall", Engine.Prefab("Snake/Wall"));

            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            var score = Label(canvas, "TextScore", "0");
            var tip = Label(canvas, "TextTip", "点击屏幕开始");
            var panel = UI(canvas, "UIPlayAgain");
            var again = panel.AddComponent<UIPlayAgain>();
            Btn(panel.transform, "ButtonHome", "首页");
            var restart = Btn(panel.transform, "ButtonRestart", "重新开始");
            Label(UI(panel.transform, "GoScoreCurrent").transform, "Text", "得分");
            Label(UI(panel.transform, "GoHighScore").transform, "Text", "新纪录");
            Label(panel.transform, "TextScore", "0");
            Label(panel.transform, "TextHighScore", "");
            Label(panel.transform, "TextOverHead", "");

            // These Find calls depend on Btn giving each button a child named Text that holds a
            // Text component.
            var relive = Btn(panel.transform, "ButtonRelive", "").gameObject.AddComponent<Snake_ButtonRelive>();
            relive.textContent = relive.transform.Find("Text").GetComponent<Text>();
            relive.textCoins = Label(relive.transform, "TextCoins", "");
            relive.uiPlayAgainPanel = panel;
            var video = Btn(panel.transform, "ButtonFreeRevive", "免费复活");
            video.image.material = new Material { name = "Video" };
            var free = video.gameObject.AddComponent<Snake_ButtonFreeRevive>();
            free.textContent = video.transform.Find("Text").GetComponent<Text>();
            free.imageLoading = UI(video.transform, "ImageLoading", typeof(Image)).GetComponent<Image>();
            free.imageLoadAd = UI(video.transform, "ImageLoadAd", typeof(Image)).GetComponent<Image>();
            free.uiPlayAgainPanel = panel;
            // The panel is hidden only after every child and script is attached, so it starts off
            // with everything in place.
            panel.SetActive(false);

                        var mgr = new GameObject("GameMgrSnake").AddComponent<GameMgrSnake>();
            SetField(mgr, "BlockContainer", container);
            SetField(mgr, "_player", player.AddComponent<Player>());
            SetField(mgr, "_transCamera", camera.transform);
            SetField(mgr, "_uiPlayAgain", again);
            SetField(mgr, "_labelScore", score);
            SetField(mgr, "_goTipLabel", tip.gameObject);
            // The tip UI is built on the same canvas after the panel, and only its Transform is
            // kept.
            mgr.tipUI = BuildTipUI(canvas).transform;
            // Four colours, from green through yellow and orange to a deep red, go to the manager
            // as cellColors.
            mgr.cellColors = new[] { new Color(0.4f, 0.8f, 0.4f), new Color(0.9f, 0.8f, 0.2f), new Color(0.9f, 0.4f, 0.2f), new Color(0.8f, 0.1f, 0.3f) };
            restart.onClick.AddListener(mgr.ReStartGame);
        }
    }
}
