/*
 * Builds the KnifeGame scene. It sets up a camera ten units back and a canvas whose
 * GeneralFunction gets the tip panel. A home button runs HomeBtn.OnBtnHomeClick. A Target sprite
 * at (0, 2) carries three trigger apples, and each apple's Apple script gets its own sprite,
 * SplatApple particles and the AppleHit clip.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterKnife()
        {
            // RegisterAll finds this method by its Register prefix and empty parameter list, so
            // renaming it drops the scene.
            Engine.RegisterScene("KnifeGame", BuildKnifeGame);
        }

        /// The apple counter: the label top right, the tip overlay, a home button and apples on the target.
        static void BuildKnifeGame()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            Child(Child(canvas.transform, "TopRightCorner", typeof(RectTransform)).transform, "Text", typeof(RectTransform), typeof(Text));
            var tip = Child(canvas.transform, "TipPanel", typeof(RectTransform), typeof(Image));
            canvas.AddComponent<GeneralFunction>().tipUI = tip.transform;
            var home = Child(canvas.transform, "ButtonHome", typeof(RectTransform), typeof(Image), typeof(Button));
            home.GetComponent<Button>().onClick.AddListener(home.AddComponent<HomeBtn>().OnBtnHomeClick);

            var target = new GameObject("Target", typeof(SpriteRenderer));
            target.transform.position = new Vector3(0, 2, 0);
            for (int i = 0; i < 3; i++)
            {
                var apple = Child(target.transform, "Apple" + i, typeof(SpriteRenderer), typeof(Rigidbody2D));
                // Rotating (0, 1.6, 0) by 0°, 120° and 240° spaces the apples evenly on a circle
                // of radius 1.6 around the target. They land at about (0, 1.6), (-1.39, -0.8) and
                // (1.39, -0.8).
                apple.transform.localPosition = Quaternion.Euler(0, 0, 120 * i) * new Vector3(0, 1.6f, 0);
                apple.AddComponent<CircleCollider2D>().isTrigger = true;
                var script = apple.AddComponent<Apple>();
                script.Sprite = apple.GetComponent<SpriteRenderer>();
                script.splatApple = Child(apple.transform, "SplatApple", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
                script.appleHitSfx = Resources.Load<AudioClip>("Sound/AppleHit");
            }
        }
    }
}
