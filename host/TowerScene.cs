/*
 * Builds the Tower stacking scene. One GameManager is given the block and effect prefabs, two
 * materials, the drop clip, two audio sources, the sound toggle and a tip UI. The UIManager is
 * given five labels and a play-again panel. That panel's relive and free-revive buttons both hold
 * the panel and the counter label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    using MiniGames.Tower;

    public static partial class Scenes
    {
        static void RegisterTower()
        {
            Engine.RegisterPrefab("Tower/Block", BuildTowerBlock);
            Engine.RegisterPrefab("Tower/PerfectFx", BuildTowerPerfect);
            Engine.RegisterScene("Tower", BuildTower);
        }

        /// A block 2 wide, 0.25 high and 2 deep whose pivot is its top left edge, as GameManager measures it.
        static GameObject BuildTowerBlock()
        {
            var block = new GameObject("Block") { tag = "Block" };
            block.AddComponent<BlockProperties>();
            block.AddComponent<BlockMovement>();
            var cube = Child(block.transform, "Cube", typeof(MeshFilter), typeof(MeshRenderer));
            // A 2 by 0.25 cube centred at (1, -0.125) has its left face at x = 0 and its top face
            // at y = 0, so the Block's own position marks that edge.
            cube.transform.localPosition = new Vector3(1f, -0.125f, 0f);
            cube.transform.localScale = new Vector3(2f, 0.25f, 2f);
            return block;
        }

        static GameObject BuildTowerPerfect()
        {
            var fx = new GameObject("PerfectFx", typeof(AudioSource));
            fx.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Tower/Perfect");
            var label = Child(fx.transform, "Label", typeof(TextMesh), typeof(MeshRenderer));
            SetField(fx.AddComponent<Perfect>(), "_labelText", label.GetComponent<TextMesh>());
            return fx;
        }

        // Script execution order: GameManager's Start loads the save and raises onGameReadyEvent before
        // LevelManager and UIManager start, so its object comes first.
        static void BuildTower()
        {
            var manager = new GameObject("GameManager").AddComponent<GameManager>();
            new GameObject("LevelManager").AddComponent<LevelManager>();
            var ui = new GameObject("UIManager").AddComponent<UIManager>();

            var camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraManager)) { tag = "MainCamera" };
            // x = 1 lines the camera up with the middle of the 0 to 2 span that blocks and base
            // cover.
            camera.transform.position = new Vector3(1f, 3f, -10f);

            var blockBase = new GameObject("Block Base", typeof(BlockProperties));
            var baseCube = Child(blockBase.transform, "Cube", typeof(MeshFilter), typeof(MeshRenderer));
            // Unlike the Block's cube, the base cube is centred vertically: one unit high at y = 0
            // spans -0.5 to 0.5, so its top is half a unit above its origin.
            baseCube.transform.localPosition = new Vector3(1f, 0f, 0f);
            baseCube.transform.localScale = new Vector3(2f, 1f, 2f);

            var highest = new GameObject("Highest Point");
            highest.transform.position = new Vector3(3.5f, -10f, 0f);
            var marker = Child(highest.transform, "Label", typeof(TextMesh), typeof(MeshRenderer));
            marker.transform.localScale = new Vector3(1f, 0.2f, 1f);

            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            ui.counterText = Label(canvas, "TextCounter", "0");
            ui.infoText = Label(canvas, "TextInfo", "点击屏幕开始");
            ui.levelText = Label(canvas, "TextLevel", "");
            ui.challengeText = Label(canvas, "TextChallenge", "");
            ui.notificationText = Label(canvas, "TextNotification", "");
            var toggle = UI(canvas, "ToggleSound", typeof(Image), typeof(Toggle));
            var home = Btn(canvas, "ButtonHome", "主页");
            home.onClick.AddListener(home.gameObject.AddComponent<HomeBtn>().OnBtnHomeClick);
            // The play-again panel is built here and reaches the UIManager through SetField.
            SetField(ui, "_goUiPlayAgain", BuildTowerPlayAgain(canvas, ui.counterText));

            manager.tipUI = BuildTipUI(canvas).transform;
            // blockBasePrefab gets the Block Base already in the scene, not one from
            // Engine.Prefab.
            manager.blockBasePrefab = blockBase;
            manager.blockPrefab = Engine.Prefab("Tower/Block");
            manager.perfectFxPrefab = Engine.Prefab("Tower/PerfectFx");
            manager.blockPrimaryMaterial = Resources.Load<Material>("Tower/BlockPrimary");
            manager.blockSecondaryMaterial = Resources.Load<Material>("Tower/BlockSecondary");
            manager.blockDropAudioClip = Resources.Load<AudioClip>("Tower/BlockDrop");
            // Two child AudioSources are made: the game-over one gets its clip here, the drop one
            // gets none, and the drop clip is stored separately in blockDropAudioClip.
            var gameOver = Child(manager.transform, "AudioGameOver", typeof(AudioSource)).GetComponent<AudioSource>();
            gameOver.clip = Resources.Load<AudioClip>("Tower/GameOver");
            SetField(manager, "_audioSourceGameOver", gameOver);
            SetField(manager, "_audioSourceDrop", Child(manager.transform, "AudioDrop", typeof(AudioSource)).GetComponent<AudioSource>());
            // The sound toggle goes to the GameManager, not the UIManager.
            SetField(manager, "SoundToggle", toggle.GetComponent<Toggle>());
        }

        /// <summary>
        /// Both revive buttons built here share the panel transform and the one counter label
        /// passed in.
        /// </summary>
        static GameObject BuildTowerPlayAgain(Transform canvas, Text counterText)
        {
            var panel = UI(canvas, "UIPlayAgain", typeof(Image));
            Btn(panel.transform, "ButtonHome", "返回大厅");
            Btn(panel.transform, "ButtonRestart", "重新开始");
            UI(panel.transform, "GoScoreCurrent");
            UI(panel.transform, "GoHighScore");
            Label(panel.transform, "TextScore", "");
            Label(panel.transform, "TextHighScore", "");
            Label(panel.transform, "TextOverHead", "");
            Label(panel.transform, "TextTips", "");

            var coins = UI(panel.transform, "ButtonRelive", typeof(Image), typeof(Button));
            var relive = coins.AddComponent<Tower_ButtonRelive>();
            relive.uiPlayAgainPanel = panel.transform;
            relive.counterText = counterText;
            relive.textContent = Label(coins.transform, "Text", "");
            // The coin count sits two levels down, on a label under the relive button's ImageCoin
            // child.
            relive.textCoins = Label(UI(coins.transform, "ImageCoin", typeof(Image)).transform, "TextCoins", "");

            var video = UI(panel.transform, "ButtonFreeRevive", typeof(Image), typeof(Button));
            video.GetComponent<Image>().material = Resources.Load<Material>("Tower/ButtonVideo");
            var free = video.AddComponent<Tower_ButtonFreeRevive>();
            free.uiPlayAgainPanel = panel.transform;
            free.counterText = counterText;
            free.imageLoading = UI(video.transform, "ImageLoading", typeof(Image)).GetComponent<Image>();
            free.imageLoadAd = UI(video.transform, "ImageLoadAd", typeof(Image)).GetComponent<Image>();
            free.textContent = Label(video.transform, "Text", "免费复活");
            return panel;
        }
    }
}
