/*
 * Boots the app through the AppTest base and checks its shell. Each test advances simulated time
 * with Engine.Wait and Engine.Frames or with scripted Run commands. It then asserts on the active
 * scene, on singleton state, on messages recorded in UnityPlayer.currentActivity.Received and on
 * Engine.Errors. Tests that need the hall start from BootToHall. The persistence test calls
 * Engine.Quit and then boots again over the same data directory and prefs.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using com.unity3d.player;
using SeldeNex;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Games.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void BootReachesTheHallAndLogsIn()
        {
            // Boot only starts the app. The hall is reached during the five-second wait that
            // follows.
            Boot();
            Assert.NotNull(GameMgr.Instance);
            Assert.NotNull(UIMgr.Instance.GetUI(E_UIType.Tip));
            // Run takes newline-separated commands. The screen command's dump is expected to begin
            // with the active scene's name.
            string screen = Run("wait 5\nscreen");
            Assert.StartsWith("Scene: Hall", screen);
            Assert.True(GameMgr.IsLoginSuccess);
            Assert.False(GameMgr.IsLogining);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void HomeButtonReturnsToHallThroughTheFader()
        {
            BootToHall();
            // Leave the hall first so the home button has a scene to return from. One second of
            // engine time lets the asynchronous load finish.
            SceneMgr.Instance.LoadSceneAsync("Start");
            Engine.Wait(1);
            Assert.Equal("Start", SceneManager.GetActiveScene().name);
            // A bare GameObject carrying HomeBtn is enough, and the click handler is called
            // directly rather than through the UI.
            new GameObject("Home").AddComponent<HomeBtn>().OnBtnHomeClick();
            Engine.Wait(1);
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
            // Going home also sends a message keyed 4 to the activity, which records it in
            // Received.
            Assert.Contains(UnityPlayer.currentActivity.Received, m => m.Key == 4);
        }

        [Fact]
        public void UnknownSceneNameIsRefused()
        {
            BootToHall();
            // SceneMgr throws for an unknown name, while the engine's own SceneManager returns
            // null. Neither call changes the active scene.
            Assert.Throws<System.ArgumentException>(() => SceneMgr.Instance.LoadSceneAsync("NoSuchScene"));
            Assert.Null(SceneManager.LoadSceneAsync("NoSuchScene"));
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void EscapeInHallExitsThroughTheChannel()
        {
            BootToHall();
            // The two frames give the key press time to be read and handled.
            Run("key Escape\nframes 2");
            Assert.Contains(UnityPlayer.currentActivity.Received, m => m.Key == 8);
            // The exit shows up as a message keyed 8 to the activity plus Engine.QuitRequested,
            // not as an actual process exit.
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void FirstInterstitialWaitsOneSecond()
        {
            BootToHall();
            // Request the ad three seconds after reaching the hall. The request must not reach the
            // activity within two frames, but it must after one more second.
            Engine.Wait(3);
            SDKManager.Instance.ShowInters();
            Engine.Frames(2);
            Assert.DoesNotContain(UnityPlayer.currentActivity.Received, m => m.Key == 3);
            Engine.Wait(1);
            Assert.Contains(UnityPlayer.currentActivity.Received, m => m.Key == 3);
        }

        /// <summary>
        /// Records its priority into the shared list on every call and returns Handles, which the
        /// bus uses to stop further delivery.
        /// </summary>
        class Listener : IEventListener
        {
            public int EventPriority { get; set; }
            public List<int> Calls;
            public bool Handles;
            public bool HandlerEvent(EventDefine id, object param1 = null, object param2 = null) { Calls.Add(EventPriority); return Handles; }
        }

        [Fact]
        public void EventBusDeliversByPriorityUntilHandled()
        {
            BootToHall();
            var calls = new List<int>();
            var id = EventDefine.Sound_UIBtnClick_Normal;
            var low = new Listener { EventPriority = 1, Calls = calls };
            var high = new Listener { EventPriority = 5, Calls = calls };
            var handler = new Listener { EventPriority = 3, Calls = calls, Handles = true };
            EventMgr.Instance.AddEventListener(id, low);
            EventMgr.Instance.AddEventListener(id, high);
            EventMgr.Instance.SendEvent(id);
            // Higher priority is delivered first. Neither listener handles the event, so both run:
            // 5, then 1.
            Assert.Equal(new[] { 5, 1 }, calls);
            EventMgr.Instance.AddEventListener(id, handler);
            calls.Clear();
            EventMgr.Instance.SendEvent(id);
            // The handler, at priority 3, sits between 5 and 1 and returns true, so the listener
            // with priority 1 is never reached.
            Assert.Equal(new[] { 5, 3 }, calls);
            // Returns true because the handler was registered. Once it is removed, delivery falls
            // back to 5, then 1.
            Assert.True(EventMgr.Instance.RemoveEventListener(id, handler));
            calls.Clear();
            EventMgr.Instance.SendEvent(id);
            Assert.Equal(new[] { 5, 1 }, calls);
        }

        [Fact]
        public void ResMgrLoadsResourcesAndBundles()
        {
            // Before booting, writes a zip archive named "common" into DataDir with a single
            // entry, common.txt. ResMgr is expected to load it as a bundle whose asset text is
            // "bundled".
            using (var zip = ZipFile.Open(Path.Combine(DataDir, "common"), ZipArchiveMode.Create))
                using (var w = new StreamWriter(zip.CreateEntry("common.txt").Open())) w.Write("bundled");
            BootToHall();
            Object fromResources = null, fromBundle = null;
            // I2Languages comes from Resources with an explicit TextAsset type. The bundle load
            // below passes no type.
            ResMgr.Instance.Load("I2Languages", a => fromResources = a, typeof(TextAsset));
            ResMgr.Instance.Load("common", a => fromBundle = a);
            // Both loads complete asynchronously, within five frames.
            Engine.Frames(5);
            Assert.Empty(Engine.Errors);
            Assert.StartsWith("Key", ((TextAsset)fromResources).text);
            Assert.Equal("bundled", ((TextAsset)fromBundle).text);
            // Resource loads are cached, so GetPreLoadAsset returns the same object the callback
            // received.
            Assert.Same(fromResources, ResMgr.Instance.GetPreLoadAsset("I2Languages"));
        }

        [Fact]
        public void ResMgrLoadsNoMoreAtOnceThanItsLimit()
        {
            BootToHall();
            // The limit comes from the machine's cores; set to 2, the three listed assets exceed it anywhere.
            typeof(ResMgr).GetField("_validProcessorCount", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ResMgr.Instance, 2);
            // With the limit at 2, the first two frames complete two of the three loads, and the
            // third finishes only in the next two frames.
            var loaded = new List<string>();
            foreach (var name in new[] { "I2Languages", "res", "ver" })
                ResMgr.Instance.Load(name, a => loaded.Add(a.name), typeof(TextAsset));
            Engine.Frames(2);
            Assert.Equal(2, loaded.Count);
            Engine.Frames(2);
            Assert.Equal(3, loaded.Count);
        }

        [Fact]
        public void SavesAndPrefsAreKeptAcrossRuns()
        {
            BootToHall();
            // Score slots 0 and 2 are set and slot 1 never is, so the saved list reads 128, 0, 64.
            PlayerState.Instance.AddScore(0, 128);
            PlayerState.Instance.AddScore(2, 64);
            SoundMgr.Sound = false;
            // Quitting and booting again simulates a second run over the same saved data and
            // prefs.
            Engine.Quit();
            BootToHall();
            Assert.False(SoundMgr.Sound);
            // Scores are read back through the serializer under the key "playerData2048".
            var scores = ValriTec.GameSerializer.Instance.GetElement<PlayerData>("playerData2048").scores;
            Assert.Equal(new[] { 128f, 0f, 64f }, scores.ConvertAll(s => s.amount));
        }

        [Fact]
        public void SingletonOutlivesADestroyedDuplicate()
        {
            BootToHall();
            // Clicking ButtonStar enters the star mini-game, which creates its MatchMgr. Three
            // seconds cover the scene load.
            Run("click Canvas/UIHall/Scroll View/Viewport/Content/ButtonStar\nwait 3");
            var first = MiniGamesStar.MatchMgr.Instance;
            Assert.NotNull(first);
            // A second MatchMgr component is created and then destroyed, and the original Instance
            // must remain in place.
            Object.Destroy(new GameObject("Duplicate").AddComponent<MiniGamesStar.MatchMgr>());
            Engine.Frames(2);
            Assert.Same(first, MiniGamesStar.MatchMgr.Instance);
        }
    }
}
