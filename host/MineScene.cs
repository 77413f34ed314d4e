using renbeRen;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterMine()
        {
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
            MineLabel(canvas, "Title", "Minesweeper");
            MineLevelButton(canvas, "ButtonEasy", "Easy 9x9, 10 bombs", 9, 9, 10);
            MineLevelButton(canvas, "ButtonMedium", "Medium 16x16, 40 bombs", 16, 16, 40);
            MineLevelButton(canvas, "ButtonHard", "Hard 16x30, 99 bombs", 16, 30, 99);
            var home = Child(canvas, "ButtonHome", typeof(RectTransform), typeof(Image), typeof(Button), typeof(HomeBtn));
            home.GetComponent<Button>().onClick.AddListener(home.GetComponent<HomeBtn>().OnBtnHomeClick);
            MineLabel(home.transform, "Text", "Hall");
        }

        static void BuildMineMap()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.transform.position = new Vector3(0f, 0f, -10f);
            var cam = camera.AddComponent<Camera>();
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
            var hud = Child(canvas, "HUD", typeof(RectTransform)).transform;
            gui.flagsLabel = MineLabel(hud, "Flags", "0").GetComponent<Text>();
            gui.bombsLabel = MineLabel(hud, "Bombs", "0").GetComponent<Text>();
            MineLabel(hud, "Time", "0").AddComponent<UpdateTime>();
            MineLabel(hud, "TimePerBomb", "0").AddComponent<UpdateTimePerBomb>();
            var toggle = Child(hud, "FlagToggle", typeof(RectTransform), typeof(Image)).AddComponent<Toggle>();
            toggle.graphic = Child(toggle.transform, "Checkmark", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
            toggle.graphic.gameObject.SetActive(false);
            toggle.onValueChanged.AddListener(on => gm.Mark());
            MineLabel(toggle.transform, "Text", "Flag");
            gui.flagToggle = toggle;

            gui.gameOverPanel = MinePanel(canvas, "GameOverPanel", "Boom! Game over");
            gui.winPanel = MinePanel(canvas, "WinPanel", "You cleared the field!");
        }

        static GameObject MineLabel(Transform parent, string name, string text)
        {
            var go = Child(parent, name, typeof(RectTransform), typeof(Text));
            go.GetComponent<Text>().text = text;
            return go;
        }

        static void MineLevelButton(Transform parent, string name, string text, int rows, int cols, int bombs)
        {
            var go = Child(parent, name, typeof(RectTransform), typeof(Image), typeof(Button));
            var load = go.AddComponent<LoadGameOnClick>();
            load.rows = rows;
            load.cols = cols;
            load.bombs = bombs;
            load.levelName = "MineMap";
            go.GetComponent<Button>().onClick.AddListener(load.OnClick);
            MineLabel(go.transform, "Text", text);
        }

        /// An end panel, hidden until the game shows it, with a way back to the menu.
        static GameObject MinePanel(Transform parent, string name, string text)
        {
            var panel = Child(parent, name, typeof(RectTransform), typeof(Image));
            MineLabel(panel.transform, "Text", text);
            var menu = Child(panel.transform, "ButtonMenu", typeof(RectTransform), typeof(Image), typeof(Button));
            var load = menu.AddComponent<LoadGameOnClick>();
            load.levelName = "MineMenu";
            menu.GetComponent<Button>().onClick.AddListener(load.OnClick);
            MineLabel(menu.transform, "Text", "Menu");
            panel.SetActive(false);
            return panel;
        }
    }
}
