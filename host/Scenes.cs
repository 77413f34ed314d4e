using System.Reflection;
using UnityEngine;

namespace Host
{
    /// The scenes and prefabs the code names, built as their files would hold them; art is blank.
    public static partial class Scenes
    {
        public static void RegisterAll()
        {
            Engine.RegisterPrefab("GameMgr", BuildGameMgrPrefab);
            Engine.RegisterPrefab("GoEventMgr", () => new GameObject("GoEventMgr"));
            Engine.RegisterScene("Start", BuildStart);
            // Each game's file adds a static Register… method that registers its scenes and prefabs.
            foreach (var m in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.NonPublic))
                if (m.Name.StartsWith("Register") && m.GetParameters().Length == 0) m.Invoke(null, null);
        }

        static GameObject BuildGameMgrPrefab()
        {
            var go = new GameObject("GameMgr");
            var mgr = go.AddComponent<GameMgr>();
            mgr.GoEventMgr = Engine.Prefab("GoEventMgr");
            mgr.AudioBtnClick = Resources.Load<AudioClip>("Sound/BtnClick");
            go.AddComponent<HttpPost>().ip = "http://127.0.0.1:8080/game/";
            return go;
        }

        static void BuildStart()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            new GameObject("Login");
            var start = new GameObject("StartGame").AddComponent<StartGame>();
            start.GameManagerPrefab = Engine.Prefab("GameMgr");
            start.gameObject.AddComponent<GotoHall>();
        }

        /// A child object at a path under parent, made with the components given.
        public static GameObject Child(Transform parent, string name, params System.Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent, false);
            return go;
        }
    }
}
