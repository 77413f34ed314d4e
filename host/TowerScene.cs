using System.Reflection;
using MiniGames.Tower;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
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
            cube.transform.localPosition = new Vector3(1f, -0.125f, 0f);
            cube.transform.localScale = new Vector3(2f, 0.25f, 2f);
            return block;
        }

        static GameObject BuildTowerPerfect()
        {
            var fx = new GameObject("PerfectFx", typeof(AudioSource));
            fx.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Tower/Perfect");
            var label = Child(fx.transform, "Label", typeof(TextMesh), typeof(MeshRenderer));
            TowerSet(fx.AddComponent<Perfect>(), "_labelText", label.GetComponent<TextMesh>());
            return fx;
        }

        // Script execution order: GameManager's Start loads the save and raises onGameReadyEvent before
        // LevelManager and UIManager start, so its object comes first.
        static void BuildTower()
        {
            var manager = new GameObject("GameManager").AddComponent<GameManager>();
            var levelManager = new GameObject("LevelManager").AddComponent<LevelManager>();
            var ui = new GameObject("UIManager").AddComponent<UIManager>();

            var camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraManager)) { tag = "MainCamera" };
            camera.transform.position = new Vector3(1f, 3f, -10f);

            var blockBase = new GameObject("Block Base", typeof(BlockProperties));
            var baseCube = Child(blockBase.transform, "Cube", typeof(MeshFilter), typeof(MeshRenderer));
            baseCube.transform.localPosition = new Vector3(1f, 0f, 0f);
            baseCube.transform.localScale = new Vector3(2f, 1f, 2f);

            var highest = new GameObject("Highest Point");
            highest.transform.position = new Vector3(3.5f, -10f, 0f);
            var marker = Child(highest.transform, "Label", typeof(TextMesh), typeof(MeshRenderer));
            marker.transform.localScale = new Vector3(1f, 0.2f, 1f);

            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            ui.counterText = TowerText(canvas, "TextCounter", "0");
            ui.infoText = TowerText(canvas, "TextInfo", "点击屏幕开始");
            ui.levelText = TowerText(canvas, "TextLevel", "");
            ui.challengeText = TowerText(canvas, "TextChallenge", "");
            ui.notificationText = TowerText(canvas, "TextNotification", "");
            var toggle = Child(canvas, "ToggleSound", typeof(RectTransform), typeof(Image), typeof(Toggle));
            var home = Child(canvas, "ButtonHome", typeof(RectTransform), typeof(Image), typeof(Button));
            home.GetComponent<Button>().onClick.AddListener(home.AddComponent<HomeBtn>().OnBtnHomeClick);
            TowerSet(ui, "_goUiPlayAgain", BuildTowerPlayAgain(canvas, ui.counterText));

            manager.tipUI = BuildTowerTip(canvas);
            manager.blockBasePrefab = blockBase;
            manager.blockPrefab = Engine.Prefab("Tower/Block");
            manager.perfectFxPrefab = Engine.Prefab("Tower/PerfectFx");
            manager.blockPrimaryMaterial = Resources.Load<Material>("Tower/BlockPrimary");
            manager.blockSecondaryMaterial = Resources.Load<Material>("Tower/BlockSecondary");
            manager.blockDropAudioClip = Resources.Load<AudioClip>("Tower/BlockDrop");
            var gameOver = Child(manager.transform, "AudioGameOver", typeof(AudioSource)).GetComponent<AudioSource>();
            gameOver.clip = Resources.Load<AudioClip>("Tower/GameOver");
            TowerSet(manager, "_audioSourceGameOver", gameOver);
            TowerSet(manager, "_audioSourceDrop", Child(manager.transform, "AudioDrop", typeof(AudioSource)).GetComponent<AudioSource>());
            TowerSet(manager, "SoundToggle", toggle.GetComponent<Toggle>());
        }

        static GameObject BuildTowerPlayAgain(Transform canvas, Text counterText)
        {
            var panel = Child(canvas, "UIPlayAgain", typeof(RectTransform), typeof(Image));
            Child(panel.transform, "ButtonHome", typeof(RectTransform), typeof(Image), typeof(Button));
            Child(panel.transform, "ButtonRestart", typeof(RectTransform), typeof(Image), typeof(Button));
            Child(panel.transform, "GoScoreCurrent", typeof(RectTransform));
            Child(panel.transform, "GoHighScore", typeof(RectTransform));
            TowerText(panel.transform, "TextScore", "");
            TowerText(panel.transform, "TextHighScore", "");
            TowerText(panel.transform, "TextOverHead", "");
            TowerText(panel.transform, "TextTips", "");

            var video = Child(panel.transform, "ButtonFreeRevive", typeof(RectTransform), typeof(Image), typeof(Button));
            video.GetComponent<Image>().material = Resources.Load<Material>("Tower/ButtonVideo");
            var free = video.AddComponent<Tower_ButtonFreeRevive>();
            free.uiPlayAgainPanel = panel.transform;
            free.counterText = counterText;
            free.imageLoading = Child(video.transform, "ImageLoading", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
            free.imageLoadAd = Child(video.transform, "ImageLoadAd", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
            free.textContent = TowerText(video.transform, "Text", "免费复活");
            return panel;
        }

        /// The shared tip overlay the revive buttons open (TipUI's children).
        static Transform BuildTowerTip(Transform canvas)
        {
            var tip = Child(canvas, "TipUI", typeof(RectTransform));
            var panel = Child(tip.transform, "Panel", typeof(RectTransform), typeof(Image)).transform;
            TowerText(panel, "TextTitle", "提示");
            TowerText(panel, "TextContent", "内容");
            foreach (var name in new[] { "ButtonPositive", "ButtonNegative", "ButtonConfirm" })
                TowerText(Child(panel, name, typeof(RectTransform), typeof(Image), typeof(Button)).transform, "Text", "");
            return tip.transform;
        }

        static Text TowerText(Transform parent, string name, string text)
        {
            var label = Child(parent, name, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            label.text = text;
            return label;
        }

        /// An inspector value of a [SerializeField] private field.
        static void TowerSet(object target, string field, object value)
            => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
