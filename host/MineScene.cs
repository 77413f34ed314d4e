/*
 * Builds the mine game's menu and board. Each menu level button carries rows, columns and a bomb
 * count on a LoadGameOnClick that loads MineMap. The board's end panels carry one that loads
 * MineMenu, so the two scenes link to each other by these names. On the board, one GameManager is
 * handed both the BoardManager and the canvas's GUIManager. The BoardManager holds the cell
 * prefab. The GUIManager holds the flag and bomb labels, the flag toggle and both end panels. Each
 * cell prefab pulls the text, bomb and explosion prefabs by their registered names.
 */
using renbeRen;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterMine()
        {
            // The cell prefab asks Engine.Prefab for Mine/Text, Mine/Bomb and Mine/Explosion, so
            // those three names must stay registered alongside it.
            Engine.RegisterPrefab("Mine/Cell", BuildMineCellPrefab);
            Engine.RegisterPrefab("Mine/Text", BuildMineTextPrefab);
            Engine.RegisterPrefab("Mine/Bomb", () => new GameObject("Bomb", typeof(MeshRenderer), typeof(RotateRandom)));
            Engine.RegisterPrefab("Mine/Explosion", () => new GameObject("Explosion", typeof(ParticleSystem)));
            Engine.RegisterScene("MineMenu", BuildMineMenu);
            Engine.RegisterScene("MineMap", BuildMineMap);
        }

        /// A cell: a block one unit wide with a small gap to its neighbours, its flag mark inside.
        static GameObject BuildMineCellPrefab()
        {
            var go = new GameObject("Cell", typeof(MeshRenderer));
            go.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 0.9f);
            var cell = go.AddComponent<CellBehavior>();
            cell.textObject = Engine.Prefab("Mine/Text");
            cell.flagMark = Child(go.transform, "Flag", typeof(MeshRenderer));
            // The flag mark starts with its renderer off, so a new cell shows no flag.
            cell.flagMark.GetComponent<Renderer>().enabled = false;
            cell.bomb = Engine.Prefab("Mine/Bomb");
            cell.bombExplossion = Engine.Prefab("Mine/Explosion");
            cell.coveredMaterial = Resources.Load<Material>("Mine/Covered");
            cell.openedMaterial = Resources.Load<Material>("Mine/Opened");
            return go;
        }

        /// The count shown on an opened cell.
        static GameObject BuildMineTextPrefab()
        {
            var go = new GameObject("Count", typeof(TextMesh), typeof(ValriTec.TextBehavior));
            go.GetComponent<TextMesh>().anchor = TextAnchor.MiddleCenter;
            return go;
        }

        static void BuildMineMenu()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            Label(canvas, "Title", "扫雷");
            // Bomb density rises by level: 10 of 81 cells is about 12%, 40 of 256 about 16%, and
            // 99 of 480 (16 rows by 30 columns) about 21%.
            MineLevelButton(canvas, "ButtonEasy", "初级 9x9 10雷", 9, 9, 10);
            MineLevelButton(canvas, "ButtonMedium", "中级 16x16 40雷", 16, 16, 40);
            MineLevelButton(canvas, "ButtonHard", "高级 16x30 99雷", 16, 30, 99);
            var home = Btn(canvas, "ButtonHome", "返回大厅");
            home.onClick.AddListener(home.gameObject.AddComponent<HomeBtn>().OnBtnHomeClick);
        }

        /// The board, its camera (pan and pinch), the HUD with the flag toggle and timers, and the end panels.
        static void BuildMineMap()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.transform.position = new Vector3(0f, 0f, -10f);
            var cam = camera.AddComponent<Camera>();
            // With an orthographic camera, a size of 9 shows 18 world units top to bottom before
            // any pinch zoom.
            cam.orthographicSize = 9f;
            var pinch = camera.AddComponent<RBCameraPinchZoom>();
            pinch.selectedCamera = cam;
            pinch.panMovement = PanType.XY;
            pinch.panScale = 0.01f;
            pinch.orthoPinch = true;
            pinch.MAXSCALE = 10f;

            var gm = new GameObject("GameManager").AddComponent<renbeRen.GameManager>();
            gm.BoardMgr = new GameObject("Board").AddComponent<BoardManager>();
            gm.BoardMgr.cellPrefab = Engine.Prefab("Mine/Cell");

            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            var gui = canvas.gameObject.AddComponent<GUIManager>();
            gm.GUIMgr = gui;
            var hud = UI(canvas, "HUD").transform;
            gui.flagsLabel = Label(hud, "Flags", "0");
            gui.bombsLabel = Label(hud, "Bombs", "0");
            Label(hud, "Time", "0").gameObject.AddComponent<UpdateTime>();
            Label(hud, "TimePerBomb", "0").gameObject.AddComponent<UpdateTimePerBomb>();
            var toggle = UI(hud, "FlagToggle", typeof(Image)).AddComponent<Toggle>();
            toggle.graphic = UI(toggle.transform, "Checkmark", typeof(Image)).GetComponent<Image>();
            // The checkmark starts inactive, so the toggle first looks unset.
            toggle.graphic.gameObject.SetActive(false);
            // The toggle's new value is ignored; every change, on or off, calls gm.Mark once.
            toggle.onValueChanged.AddListener(on => gm.Mark());
            Label(toggle.transform, "Text", "插旗");
            gui.flagToggle = toggle;

            gui.gameOverPanel = MinePanel(canvas, "GameOverPanel", "踩到雷了，游戏结束");
            gui.winPanel = MinePanel(canvas, "WinPanel", "恭喜你，扫雷成功！");
        }

        /// <summary>
        /// The numbers ride on the LoadGameOnClick component, so the scene that loads reads them
        /// from there; the hard button passes 16 rows, 30 columns and 99 bombs.
        /// </summary>
        static void MineLevelButton(Transform parent, string name, string text, int rows, int cols, int bombs)
        {
            var button = Btn(parent, name, text);
            var load = button.gameObject.AddComponent<LoadGameOnClick>();
            load.rows = rows;
            load.cols = cols;
            load.bombs = bombs;
            load.levelName = "MineMap";
            button.onClick.AddListener(load.OnClick);
        }

        /// An end panel, hidden until the game shows it, with a way back to the menu.
        static GameObject MinePanel(Transform parent, string name, string text)
        {
            var panel = UI(parent, name, typeof(Image));
            Label(panel.transform, "Text", text);
            var menu = Btn(panel.transform, "ButtonMenu", "返回菜单");
            var load = menu.gameObject.AddComponent<LoadGameOnClick>();
            load.levelName = "MineMenu";
            menu.onClick.AddListener(load.OnClick);
            // The panel is deactivated only after its text and button exist, so it comes back
            // hidden with all children in place.
            panel.SetActive(false);
            return panel;
        }
    }
}
