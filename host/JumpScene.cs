/*
 * Builds the Jump scene. It registers the scene, an arrive-center marker prefab and one stage
 * prefab for each number from 1 to JumpPoolStage.STAGE_CNT. WithRenderer gives each visible piece
 * a MeshRenderer with a new material named after the object. BuildJump creates the perspective
 * camera, the ground, the trail, the shadow pool, the stage root and the player with its collider,
 * rigidbody and particle children. The Canvas labels, buttons and audio sources go to the GameMgr,
 * and the play-again panel's revive buttons receive the panel and the player's parent transform.
 */
using MiniGamesJump;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterJump()
        {
            Engine.RegisterScene("JumpNew", BuildJump);
            Engine.RegisterPrefab("Jump/JumpArriveCenter", () => WithRenderer(new GameObject("JumpArriveCenter")));
            for (int i = 1; i <= JumpPoolStage.STAGE_CNT; i++)
            {
                // A for-loop variable is shared by all iterations, so copying it into n gives each
                // lambda its own stage number instead of the value after the loop.
                int n = i;
                Engine.RegisterPrefab("Jump/Stage/Stage_" + n, () => BuildJumpStage(n));
            }
        }

        static GameObject WithRenderer(GameObject go)
        {
            // Each call creates a fresh Material named after the object.
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = go.name };
            return go;
        }

        /// Stage_1…5 are the plain first stages, 6…27 the everyday ones, 28…30 the bonus stages
        /// (their middle parts Box_028_up…Box_030_up) and 31…33 the rarer shapes shown from 20 points.
        /// Stages are on their own layer: the landing ray skips Default, where the player and the ground are.
        static GameObject BuildJumpStage(int n)
        {
            // The tag and layer are set in the initializer, before the renderer and collider are
            // added.
            var go = WithRenderer(new GameObject("Stage_" + n) { tag = "Jump_Stage", layer = LayerMask.NameToLayer("Stage") });
            var box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(0.75f, 0.9f, 0.75f);
            StageBase stage;
            // Stages 28, 29 and 30 get their own StageBase subclass plus a rendered middle child;
            // all other numbers get a plain StageBase.
            if (n == 28) stage = JumpStageWithMiddle<StageMofang>(go, "Box_028_up");
            else if (n == 29) stage = JumpStageWithMiddle<StageRobot>(go, "Box_029_up");
            else if (n == 30) stage = JumpStageWithMiddle<StagePiano>(go, "Box_030_up");
            else
            {
                stage = go.AddComponent<StageBase>();
                E_StageType[] types = { E_StageType.CubeNormal, E_StageType.CylinderNormal, E_StageType.CubeSpecial,
                    E_StageType.CylinderSpecial, E_StageType.Chair, E_StageType.Unbrella, E_StageType.Cup };
                // For n up to 5, n%2 picks CubeNormal for even n and CylinderNormal for odd n, so
                // Stage_3 is a cylinder. Beyond 5, n%7 indexes the array: Stage_9 gives
                // CubeSpecial, Stage_14 CubeNormal and Stage_31 CylinderSpecial.
                stage.StageType = types[n <= 5 ? n % 2 : n % types.Length];
            }
            return go;
        }

        static T JumpStageWithMiddle<T>(GameObject go, string middle) where T : StageBase
        {
            // The middle child receives its renderer before the stage component is added to the
            // root.
            WithRenderer(Child(go.transform, middle));
            return go.AddComponent<T>();
        }

        static void BuildJump()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>().orthographic = false;
            camera.transform.position = new Vector3(0.2f, 2.2f, -2f);
            camera.transform.eulerAngles = new Vector3(41f, 37f, 0f);
            new GameObject("EventSystem", typeof(EventSystem));

            var env = new GameObject("Env");
            var plane = WithRenderer(Child(env.transform, "Plane"));
            plane.tag = "Jump_Ground";
            // Zero height makes the ground collider a flat 10 by 10 box with no thickness.
            plane.AddComponent<BoxCollider>().size = new Vector3(10f, 0f, 10f);

            var trailRoot = new GameObject("TrailRoot");
            WithRenderer(Child(trailRoot.transform, "Trail"));

            var shadowRoot = new GameObject("StageShadowRoot");
            shadowRoot.AddComponent<JumpPoolShadow>();
            foreach (var name in new[] { "ShadowCube", "ShadowCylinder", "ShadowUmbrella", "ShadowChair", "ShadowCup" })
                WithRenderer(Child(shadowRoot.transform, name)).SetActive(false);

            new GameObject("StageRoot");

            var playerParent = new GameObject("PlayerRoot");
            var playerGo = WithRenderer(Child(playerParent.transform, "Player"));
            // The player sits 0.21 below its root, and its collider is centred 0.21 up, so the
            // 0.42-tall box spans root y -0.21 to 0.21 with the player's pivot at its feet.
            // TrailTarget, at local y 0.21, sits at the box centre.
            playerGo.transform.localPosition = new Vector3(0f, -0.21f, 0f);
            var body = playerGo.AddComponent<BoxCollider>();
            body.center = new Vector3(0f, 0.21f, 0f);
            body.size = new Vector3(0.3f, 0.42f, 0.3f);
            playerGo.AddComponent<Rigidbody>();
            var player = playerGo.AddComponent<JumpPlayer>();
            player.Factor = 2f;
            WithRenderer(Child(playerGo.transform, "AnimArriveCenter")).SetActive(false);
            Child(playerGo.transform, "TrailTarget").transform.localPosition = new Vector3(0f, 0.21f, 0f);
            Child(playerGo.transform, "ParticleReadyJump", typeof(ParticleSystem));
            Child(playerGo.transform, "ParticleArrive", typeof(ParticleSystem));
            Child(playerGo.transform, "ParticlePiano", typeof(ParticleSystem));

            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            var mgrGo = new GameObject("JumpMgr");
            var mgr = mgrGo.AddComponent<MiniGamesJump.GameMgr>();
            mgr.TransCamera = camera.transform;
            mgr.Player = player;
            mgr.LabelTotalScore = Label(canvas, "TextTotalScore", "0");
            mgr.LabelScore = Label(canvas, "TextScore", "");
            mgr.LabelJumpInfo = Label(canvas, "TextJumpInfo", "");
            // The jump-info label starts hidden.
            mgr.LabelJumpInfo.gameObject.SetActive(false);
            mgr.SoundToggle = UI(canvas, "SoundToggle", typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
            mgr.ExitBtn = Btn(canvas, "ExitBtn");
            mgr.SoundStart = Resources.Load<AudioClip>("Jump/Sound/start");
            mgr.SoundEnd = Resources.Load<AudioClip>("Jump/Sound/end");
            mgr.SoundDunxia = Resources.Load<AudioClip>("Jump/Sound/dunxia");
            // The music source gets no clip here; the two sound sources load theirs from
            // Resources.
            mgr.AudioMusic = JumpAudio(mgrGo, "AudioMusic", null);
            mgr.AudioArriveCenter = JumpAudio(mgrGo, "AudioArriveCenter", "Jump/Sound/center");
            mgr.AudioStageDown = JumpAudio(mgrGo, "AudioStageDown", "Jump/Sound/stagedown");
            var again = BuildJumpPlayAgain(canvas, playerParent.transform);
            // GoUIPlayAgain is non-public and is set by reflection, while tipUI is assigned
            // directly.
            SetField(mgr, "GoUIPlayAgain", again);
            mgr.tipUI = BuildTipUI(canvas).transform;
        }

        /// The game over panel: scores, restart and home, and the two revive buttons.
        static GameObject BuildJumpPlayAgain(Transform canvas, Transform playerParent)
        {
            var again = UI(canvas, "UIPlayAgain", typeof(Image));
            Btn(again.transform, "ButtonHome", "主页");
            Btn(again.transform, "ButtonRestart", "再玩一次");
            Label(UI(again.transform, "GoScoreCurrent").transform, "Text", "本局得分");
            Label(UI(again.transform, "GoHighScore").transform, "Text", "新纪录");
            foreach (var name in new[] { "TextScore", "TextHighScore", "TextOverHead", "TextTips" }) Label(again.transform, name, "");

            // The relive button is made without a label; its two texts are added under the button,
            // which is where the component lives.
            var relive = Btn(again.transform, "ButtonRelive").gameObject.AddComponent<JumpNew_ButtonRelive>();
            relive.textContent = Label(relive.transform, "TextContent", "");
            relive.textCoins = Label(relive.transform, "TextCoins", "");
            relive.uiPlayerAgainPanel = again.transform;
            relive.playerParent = playerParent;

            var video = Btn(again.transform, "ButtonFreeRevive");
            // The free-revive button gets a new, empty material named VideoButton rather than one
            // loaded from Resources.
            video.image.material = new Material { name = "VideoButton" };
            var free = video.gameObject.AddComponent<JumpNew_ButtonFreeRevive>();
            free.textContent = Label(video.transform, "TextContent", "免费复活");
            free.imageLoading = UI(video.transform, "ImageLoading", typeof(Image)).GetComponent<Image>();
            free.imageLoadAd = UI(video.transform, "ImageLoadAd", typeof(Image)).GetComponent<Image>();
            free.uiPlayerAgainPanel = again.transform;
            free.playerParent = playerParent;
            return again;
        }

        static AudioSource JumpAudio(GameObject owner, string name, string clip)
        {
            // Each sound is a child AudioSource of the manager with playOnAwake off, so nothing
            // plays until code starts it. A null clip leaves the source without a clip.
            var source = Child(owner.transform, name, typeof(AudioSource)).GetComponent<AudioSource>();
            source.playOnAwake = false;
            if (clip != null) source.clip = Resources.Load<AudioClip>(clip);
            return source;
        }
    }
}
