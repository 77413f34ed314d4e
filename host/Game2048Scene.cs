/*
 * Builds the 2048 scene and registers it with its tile prefab. The camera looks straight down on
 * the board, and a MaterialManager receives the tile materials in value order. The Canvas holds
 * the score labels, the tutorial, the Board carrying GameMgr2048, and the win and game-over
 * panels. Panel buttons either load a scene by name through UILoadLevel or offer one of the two
 * revives, which receive the Board object as their game manager. All children of both panels are
 * hidden once they are built.
 */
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
            // The tile is a mesh-rendered block with a TileBehavior, plus a Text child holding a
            // TextMesh.
            var go = new GameObject("Tile", typeof(MeshRenderer), typeof(TileBehavior));
            Child(go.transform, "Text", typeof(TextMesh));
            return go;
        }

        /// The board seen from above, score, best score and clock, the tutorial, and the win and game-over panels.
        static void BuildGame2048()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            // The camera sits 10 units up, pitched 90 degrees to look straight down, centred over
            // x and z 1.8.
            camera.transform.position = new Vector3(1.8f, 10f, 1.8f);
            camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

            var materials = new GameObject("MaterialManager").AddComponent<MaterialManager>();
            materials.materials = new System.Collections.Generic.List<Material>();
            // Materials are loaded in listed order, so index 0 is Tile2 and index 5 is Tile64;
            // only these six are added.
            foreach (var name in new[] { "Tile2", "Tile4", "Tile8", "Tile16", "Tile32", "Tile64" })
                materials.materials.Add(Resources.Load<Material>("Materials/" + name));

            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            var tip = BuildTipUI(canvas).transform;
            Label(canvas, "CurrentScoreLabel", "0");
            Label(canvas, "BestScoreLabel", "0");
            Label(canvas, "TimeLabel", "00:00");
            var tutorial = UI(canvas, "Tutorial", typeof(UIScreenDisplay));
            Label(tutorial.transform, "Text", "滑动屏幕移动方块，相同数字的方块相撞时合并，拼出2048！");

            var board = UI(canvas, "Board", typeof(Image));
            // GameMgr2048 lives on the Board UI object, and that same GameObject is passed to both
            // revive buttons as gameManager.
            var mgr = board.AddComponent<GameMgr2048>();
            mgr.tipUI = tip;
            mgr.tilePrefab = Engine.Prefab("Game2048/Tile");
            mgr.tileWidth = 1.2f;
            mgr.tileHeight = 1.2f;

            var win = UI(canvas, "WinPanel", typeof(UIScreenDisplay)).transform;
            Label(win, "Text", "恭喜你拼出了2048！");
            LoadLevel2048(win, "ButtonReplay", "再玩一次", "Game2048");
            LoadLevel2048(win, "ButtonHall", "返回大厅", "Hall");

            var over = UI(canvas, "GameOverPanel", typeof(UIScreenDisplay)).transform;
            // Only the game-over panel is given to the manager; the win panel is reached only
            // through its own buttons here.
            mgr.GameOverPanel = over.gameObject;
            Label(over, "Text", "游戏结束");
            Relive2048(over, board);
            FreeRevive2048(over, board);
            LoadLevel2048(over, "ButtonReplay", "再玩一次", "Game2048");
            LoadLevel2048(over, "ButtonHall", "返回大厅", "Hall");
            // Only the panels' children are deactivated; the panel objects and their
            // UIScreenDisplay components stay active.
            foreach (Transform child in win) child.gameObject.SetActive(false);
            foreach (Transform child in over) child.gameObject.SetActive(false);

            // The top-level Home button calls the manager's OnBackHomeBtnClick rather than going
            // through UILoadLevel.
            Btn(canvas, "ButtonHome", "Home").onClick.AddListener(mgr.OnBackHomeBtnClick);
        }

        static void LoadLevel2048(Transform parent, string name, string text, string level)
        {
            var button = Btn(parent, name, text);
            // Each button carries its own UILoadLevel holding the target scene name, and that
            // component's OnLoadLevel is the click handler.
            var load = button.gameObject.AddComponent<UILoadLevel>();
            load.levelName = level;
            button.onClick.AddListener(load.OnLoadLevel);
        }

        /// The revive for coins: its cost and the player's coins on it.
        static void Relive2048(Transform parent, GameObject gameManager)
        {
            // The button is created without a label; its two texts exist only as the component's
            // fields and start empty.
            var button = Btn(parent, "ButtonRelive");
            var relive = button.gameObject.AddComponent<Game2048_ButtonRelive>();
            relive.gameManager = gameManager;
            relive.textContent = Label(button.transform, "TextContent", "");
            relive.textCoins = Label(button.transform, "TextCoins", "");
        }

        /// The revive that plays a rewarded video: a spinner while it asks for a video.
        static void FreeRevive2048(Transform parent, GameObject gameManager)
        {
            var button = Btn(parent, "ButtonFreeRevive");
            // The video material is loaded from Resources and placed on the button's Image.
            button.image.material = Resources.Load<Material>("Materials/ButtonVideo");
            var revive = button.gameObject.AddComponent<Game2048_ButtonFreeRevive>();
            revive.gameManager = gameManager;
            revive.textCoin = Label(button.transform, "Text", "免费复活");
            revive.imageLoading = UI(button.transform, "ImageLoading", typeof(Image)).GetComponent<Image>();
            revive.imageLoadAd = UI(button.transform, "ImageLoadAd", typeof(Image)).GetComponent<Image>();
        }
    }
}
