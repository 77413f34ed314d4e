using UnityEngine;
using UnityEngine.UI;
using ValriTec;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterGame2048()
        {
            Engine.RegisterPrefab("Game2048/Tile", BuildTile2048Prefab);
            Engine.RegisterScene("Game2048", BuildGame2048);
        }

        /// A tile: a block with the value written on it.
        static GameObject BuildTile2048Prefab()
        {
            var go = new GameObject("Tile", typeof(MeshRenderer), typeof(TileBehavior));
            Child(go.transform, "Text", typeof(TextMesh));
            return go;
        }

        static void BuildGame2048()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(1.8f, 10f, 1.8f);
            camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

            var materials = new GameObject("MaterialManager").AddComponent<MaterialManager>();
            materials.materials = new System.Collections.Generic.List<Material>();
            foreach (var name in new[] { "Tile2", "Tile4", "Tile8", "Tile16", "Tile32", "Tile64" })
                materials.materials.Add(Resources.Load<Material>("Materials/" + name));

            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            var tip = Tip2048(canvas);
            Label2048(canvas, "CurrentScoreLabel", "0");
            Label2048(canvas, "BestScoreLabel", "0");
            Label2048(canvas, "TimeLabel", "00:00");
            var tutorial = Child(canvas, "Tutorial", typeof(RectTransform), typeof(UIScreenDisplay));
            Label2048(tutorial.transform, "Text", "Swipe to slide the tiles; two equal tiles merge into one. Reach 2048!");

            var board = Child(canvas, "Board", typeof(RectTransform), typeof(Image));
            var mgr = board.AddComponent<GameMgr2048>();
            mgr.tipUI = tip;
            mgr.tilePrefab = Engine.Prefab("Game2048/Tile");
            mgr.tileWidth = 1.2f;
            mgr.tileHeight = 1.2f;

            var win = Child(canvas, "WinPanel", typeof(RectTransform), typeof(UIScreenDisplay)).transform;
            Label2048(win, "Text", "You reached 2048!").SetActive(false);
            LoadLevel2048(win, "ButtonReplay", "Play again", "Game2048").SetActive(false);
            LoadLevel2048(win, "ButtonHall", "Hall", "Hall").SetActive(false);

            var over = Child(canvas, "GameOverPanel", typeof(RectTransform), typeof(UIScreenDisplay)).transform;
            mgr.GameOverPanel = over.gameObject;
            Label2048(over, "Text", "Game over").SetActive(false);
            FreeRevive2048(over, board).SetActive(false);
            LoadLevel2048(over, "ButtonReplay", "Play again", "Game2048").SetActive(false);
            LoadLevel2048(over, "ButtonHall", "Hall", "Hall").SetActive(false);

            var home = Child(canvas, "ButtonHome", typeof(RectTransform), typeof(Image), typeof(Button));
            home.GetComponent<Button>().onClick.AddListener(mgr.OnBackHomeBtnClick);
            Label2048(home.transform, "Text", "Home");
        }

        static GameObject Label2048(Transform parent, string name, string text)
        {
            var go = Child(parent, name, typeof(RectTransform), typeof(Text));
            go.GetComponent<Text>().text = text;
            return go;
        }

        static GameObject LoadLevel2048(Transform parent, string name, string text, string level)
        {
            var go = Child(parent, name, typeof(RectTransform), typeof(Image), typeof(Button), typeof(UILoadLevel));
            var load = go.GetComponent<UILoadLevel>();
            load.levelName = level;
            go.GetComponent<Button>().onClick.AddListener(load.OnLoadLevel);
            Label2048(go.transform, "Text", text);
            return go;
        }

        /// The revive button that plays a rewarded video: a spinner while it asks for a video.
        static GameObject FreeRevive2048(Transform parent, GameObject gameManager)
        {
            var go = Child(parent, "ButtonFreeRevive", typeof(RectTransform), typeof(Image), typeof(Button));
            go.GetComponent<Image>().material = Resources.Load<Material>("Materials/ButtonVideo");
            var revive = go.AddComponent<Game2048_ButtonFreeRevive>();
            revive.gameManager = gameManager;
            revive.textCoin = Label2048(go.transform, "Text", "Free revive").GetComponent<Text>();
            revive.imageLoading = Child(go.transform, "ImageLoading", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
            revive.imageLoadAd = Child(go.transform, "ImageLoadAd", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
            return go;
        }

        /// The confirm dialog (TipUI's layout), shown over the board by the coin revive.
        static Transform Tip2048(Transform parent)
        {
            var tip = Child(parent, "TipUI", typeof(RectTransform));
            var panel = Child(tip.transform, "Panel", typeof(RectTransform), typeof(Image)).transform;
            Label2048(panel, "TextTitle", "");
            Label2048(panel, "TextContent", "");
            foreach (var (name, text) in new[] { ("ButtonPositive", "OK"), ("ButtonNegative", "Cancel"), ("ButtonConfirm", "OK") })
                Label2048(Child(panel, name, typeof(RectTransform), typeof(Image), typeof(Button)).transform, "Text", text);
            return tip.transform;
        }
    }
}
