/*
 * Builds the Star scene. A GameMgrStar has its audio source, clips, nine particle prefabs and
 * score label prefab set field by field. A StarRoot under a MatchLayer holds a row of
 * colour-change items and a hammer. The main camera's GameCamera is pointed at StarRoot.
 */
using MiniGamesStar;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Each name here becomes a Star/Particles/ prefab, and BuildStar fetches the same nine
        /// names, so both lists must agree.
        /// </summary>
        static readonly string[] StarParticles = { "Blue", "Red", "Yellow", "Green", "Purple", "Star", "Point", "RewardBg", "Rain" };

        static void RegisterStar()
        {
            Resources.RegisterSheet("Star/Sprites/AtlasItem", "Blue", "Green", "Purple", "Red", "Yellow", "block_select");
            foreach (var name in StarParticles)
                Engine.RegisterPrefab("Star/Particles/" + name, () => new GameObject("Particle" + name, typeof(ParticleSystem)));
            Engine.RegisterPrefab("Star/ScoreLabel", () => new GameObject("ScoreLabel", typeof(MeshRenderer), typeof(TextMesh)));
            Engine.RegisterScene("Star", BuildStar);
        }

        static void BuildStar()
        {
            var mgrGo = new GameObject("GameMgrStar", typeof(AudioSource));
            var mgr = mgrGo.AddComponent<GameMgrStar>();
            mgr.AudioBtnClick = Resources.Load<AudioClip>("Star/Audio/BtnClick");
            mgr.AudioFall = Resources.Load<AudioClip>("Star/Audio/Fall");
            mgr.AudioSourceFall = mgrGo.GetComponent<AudioSource>();
            mgr.ParticleBlueBlockItem = Engine.Prefab("Star/Particles/Blue");
            mgr.ParticleRedBlockItem = Engine.Prefab("Star/Particles/Red");
            mgr.ParticleYellowBlockItem = Engine.Prefab("Star/Particles/Yellow");
            mgr.ParticleGreenBlockItem = Engine.Prefab("Star/Particles/Green");
            mgr.ParticlePurpleBlockItem = Engine.Prefab("Star/Particles/Purple");
            mgr.ParticleStar = Engine.Prefab("Star/Particles/Star");
            mgr.ParticlePoint = Engine.Prefab("Star/Particles/Point");
            mgr.ParticleRewardBg = Engine.Prefab("Star/Particles/RewardBg");
            mgr.ParticleRain = Engine.Prefab("Star/Particles/Rain");
            mgr.ScorePreb = Engine.Prefab("Star/ScoreLabel");

            var starRoot = Child(new GameObject("MatchLayer").transform, "StarRoot");
            var changeColor = Child(starRoot.transform, "ChangeColor");
            for (int i = 0; i < 5; i++)
                Child(changeColor.transform, "Item" + (i + 1), typeof(SpriteRenderer)).transform.localPosition = new Vector3(-144 + 72 * i, 72, 0);
            Child(changeColor.transform, "Arrow", typeof(SpriteRenderer));
            Child(starRoot.transform, "Hammer", typeof(SpriteRenderer));

            var cameraGo = new GameObject("GameCamera") { tag = "MainCamera" };
            // Ten units back puts the camera behind objects at z = 0.
            cameraGo.transform.position = new Vector3(0, 0, -10);
            cameraGo.AddComponent<Camera>();
            cameraGo.AddComponent<GameCamera>().TransStarRoot = starRoot.transform;
        }
    }
}
