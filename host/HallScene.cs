using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterHall()
        {
            Engine.RegisterScene("Hall", BuildHall);
        }

        static void BuildHall()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        }
    }
}
