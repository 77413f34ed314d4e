using System.Reflection;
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

        /// Sets a serialized field (private ones too), as the inspector does.
        static void Inspect(object target, string field, object value)
            => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

        static GameObject SnakeSprite(string name)
        {
            var go = new GameObject(name);
            go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Snake/" + name);
            return go;
        }

        static TextMesh SnakeLabel(Transform parent, string name)
        {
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
            collider.radius = 15;
            collider.isTrigger = true;
            SnakeLabel(go.transform, "Num").transform.localPosition = new Vector3(0, 30, 0);
            return go;
        }

        static GameObject BuildSnakeWall()
        {
            var go = SnakeSprite("Wall");
            go.AddComponent<BoxCollider2D>().size = new Vector2(4, 100);
            return go;
        }

        static Text SnakeText(Transform parent, string name, string text)
        {
            var label = Child(parent, name, typeof(RectTransform)).AddComponent<Text>();
            label.text = text;
            return label;
        }

        static Button SnakeButton(Transform parent, string name, string text)
        {
            var go = Child(parent, name, typeof(RectTransform), typeof(Image));
            SnakeText(go.transform, "Text", text);
            return go.AddComponent<Button>();
        }

        static void BuildSnake()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            camera.orthographicSize = 640;
            camera.transform.position = Vector3.back * 10;
            new GameObject("Body");
            new GameObject("BlockContainer");

            var player = new GameObject("Player");
            var body = player.AddComponent<Rigidbody2D>();
            body.gravityScale = 0;
            body.freezeRotation = true;
            player.AddComponent<CircleCollider2D>().radius = 15;
            Child(player.transform, "Circle").AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Snake/Circle");
            SnakeLabel(player.transform, "Num").transform.localPosition = new Vector3(0, 30, 0);

            var pool = new GameObject("PoolMgr").AddComponent<PoolMgr>();
            Inspect(pool, "PrefabSnake", Engine.Prefab("Snake/SnakeBody"));
            Inspect(pool, "PrefabBlock", Engine.Prefab("Snake/Block"));
            Inspect(pool, "PrefabFood", Engine.Prefab("Snake/Food"));
            Inspect(pool, "PrefabWall", Engine.Prefab("Snake/Wall"));

            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            var score = SnakeText(canvas, "TextScore", "0");
            var tip = SnakeText(canvas, "TextTip", "点击屏幕开始");
            var panel = Child(canvas, "UIPlayAgain", typeof(RectTransform));
            var again = panel.AddComponent<UIPlayAgain>();
            SnakeButton(panel.transform, "ButtonHome", "首页");
            var restart = SnakeButton(panel.transform, "ButtonRestart", "重新开始");
            SnakeText(Child(panel.transform, "GoScoreCurrent", typeof(RectTransform)).transform, "Text", "得分");
            SnakeText(Child(panel.transform, "GoHighScore", typeof(RectTransform)).transform, "Text", "新纪录");
            SnakeText(panel.transform, "TextScore", "0");
            SnakeText(panel.transform, "TextHighScore", "");
            SnakeText(panel.transform, "TextOverHead", "");

            //RELIVE
            var video = SnakeButton(panel.transform, "ButtonFreeRevive", "免费复活");
            video.image.material = new Material { name = "Video" };
            var free = video.gameObject.AddComponent<Snake_ButtonFreeRevive>();
            free.textContent = video.transform.Find("Text").GetComponent<Text>();
            free.imageLoading = Child(video.transform, "ImageLoading", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
            free.imageLoadAd = Child(video.transform, "ImageLoadAd", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
            free.uiPlayAgainPanel = panel;
            panel.SetActive(false);

            var tipUI = BuildTipUI(canvas);

            var mgr = new GameObject("GameMgrSnake").AddComponent<GameMgrSnake>();
            Inspect(mgr, "BlockContainer", GameObject.Find("BlockContainer").transform);
            Inspect(mgr, "_player", player.AddComponent<Player>());
            Inspect(mgr, "_transCamera", camera.transform);
            Inspect(mgr, "_uiPlayAgain", again);
            Inspect(mgr, "_labelScore", score);
            Inspect(mgr, "_goTipLabel", tip.gameObject);
            mgr.tipUI = tipUI;
            mgr.cellColors = new[] { new Color(0.4f, 0.8f, 0.4f), new Color(0.9f, 0.8f, 0.2f), new Color(0.9f, 0.4f, 0.2f), new Color(0.8f, 0.1f, 0.3f) };
            restart.onClick.AddListener(mgr.ReStartGame);
        }

        /// The shared tip dialog (TipUI), hidden until a button opens it.
        static Transform BuildTipUI(Transform canvas)
        {
            var go = Child(canvas, "TipUI", typeof(RectTransform));
            var panel = Child(go.transform, "Panel", typeof(RectTransform)).transform;
            SnakeText(panel, "TextTitle", "提示");
            SnakeText(panel, "TextContent", "内容");
            SnakeButton(panel, "ButtonPositive", "确定");
            SnakeButton(panel, "ButtonNegative", "取消");
            SnakeButton(panel, "ButtonConfirm", "确定");
            //go.AddComponent<TipUI>();
            go.SetActive(false);
            return go.transform;
        }
    }
}
