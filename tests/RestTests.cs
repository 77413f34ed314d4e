/*
 * Covers the knife game, language switching and several library scripts: I2 localization helpers,
 * plus NGUI example and utility scripts built on bare GameObjects. The knife tests fire a tagged
 * knife straight up with a 2D rigidbody and watch the apple counter and the apple. The NGUI tests
 * make their own camera where input is needed and drive it with press, move and release scripts.
 * Language tests go through GameMgr.ChangeLanguage and read back I2, FairyGUI and the game's
 * IsChinese flag.
 */
using System.Collections;
using FairyGUI;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    public class RestTests : AppTest
    {
        void BootToKnife()
        {
            BootToHall();
            // Two frames let the knife scene start before the test reads it.
            Run("scene KnifeGame\nframes 2");
        }

        static GameObject ThrowKnife()
        {
            // The knife is recognised by its tag. A 2D box collider plus a gravity-free body
            // moving up at 20 carries it from the origin into the target.
            var knife = new GameObject("Knife", typeof(BoxCollider2D)) { tag = "Knife" };
            knife.AddComponent<Rigidbody2D>().velocity = new Vector2(0, 20);
            knife.GetComponent<Rigidbody2D>().gravityScale = 0;
            return knife;
        }

        [Fact]
        public void KnifeInAnAppleCountsItAndTheAppleSplitsAndGoes()
        {
            BootToKnife();
            int before = GameManager.Apple;
            // The screen dump lists the top-right counter text, so the count is checked as
            // displayed.
            Assert.Contains("Canvas/TopRightCorner/Text: " + before, Run("screen"));
            var apple = GameObject.Find("Target/Apple0").GetComponent<Apple>();
            ThrowKnife();
            Engine.Wait(0.5f);
            // A hit adds one apple, detaches the apple from the target, hides its sprite and plays
            // its splat effect.
            Assert.Equal(before + 1, (int)GameManager.Apple);
            Assert.Contains("Canvas/TopRightCorner/Text: " + (before + 1), Run("screen"));
            Assert.Null(apple.transform.parent);
            Assert.False(apple.Sprite.enabled);
            Assert.True(apple.splatApple.isPlaying);

            // A second knife started one unit below the detached apple does not count it again.
            ThrowKnife().transform.position = apple.transform.position - Vector3.up;
            Engine.Wait(0.5f);
            Assert.Equal(before + 1, (int)GameManager.Apple);
            // About three seconds after the hit, the apple is destroyed and Apple1 is under
            // Target.
            Engine.Wait(2.5f);
            Assert.True(apple == null);
            Assert.NotNull(GameObject.Find("Target/Apple1"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void LanguageSwitchesBetweenChineseAndEnglishAndRefusesAnUnknownName()
        {
            BootToHall();
            // English switches I2's language, FairyGUI's strings and default font, and clears
            // IsChinese.
            GameMgr.Instance.ChangeLanguage("English");
            Assert.Equal("English", LocalizationManager.CurrentLanguage);
            Assert.Equal("Start", UIPackage.stringsSource.GetNode("string").text);
            Assert.Equal("Arial", UIConfig.defaultFont);
            Assert.False(GameMgr.Instance.IsChinese);

            // An unknown language name leaves every setting as it was.
            GameMgr.Instance.ChangeLanguage("Klingon");
            Assert.Equal("English", LocalizationManager.CurrentLanguage);
            Assert.Equal("Start", UIPackage.stringsSource.GetNode("string").text);
            Assert.Equal("Arial", UIConfig.defaultFont);

            GameMgr.Instance.ChangeLanguage("Chinese");
            Assert.Equal("Chinese", LocalizationManager.CurrentLanguage);
            Assert.Equal("开始游戏", UIPackage.stringsSource.GetNode("string").text);
            Assert.Equal("minijz", UIConfig.defaultFont);
            Assert.True(GameMgr.Instance.IsChinese);
        }

        [Fact]
        public void I2CoroutineManagerRunsACoroutineOnItsHiddenHost()
        {
            BootToHall();
            int steps = 0;
            // Counts 1 at start and one more each second, so steps reaches 3 after the two-second
            // wait. This shows the coroutine kept running across the load into KnifeGame.
            IEnumerator Count()
            {
                while (true) { steps++; yield return new WaitForSeconds(1); }
            }
            CoroutineManager.Start(Count());
            Run("scene KnifeGame\nwait 2");
            Assert.Equal(3, steps);
            // The host object carries HideAndDontSave, so it is hidden and kept out of saves.
            Assert.Equal(HideFlags.HideAndDontSave, GameObject.Find("_Coroutiner").hideFlags);
        }

        [Fact]
        public void I2LocalizeCallbackFiresOnALanguageChangeWhileEnabled()
        {
            BootToHall();
            // The callback counts language changes. While its object is inactive a change does not
            // fire it; once reactivated, it fires again.
            var callback = new GameObject("Localized").AddComponent<CustomLocalizeCallback>();
            int fired = 0;
            callback._OnLocalize.AddListener(() => fired++);
            GameMgr.Instance.ChangeLanguage("English");
            Assert.Equal(1, fired);
            callback.gameObject.SetActive(false);
            GameMgr.Instance.ChangeLanguage("Chinese");
            Assert.Equal(1, fired);
            callback.gameObject.SetActive(true);
            GameMgr.Instance.ChangeLanguage("English");
            Assert.Equal(2, fired);
        }

        [Fact]
        public void I2EventCallbackSendsItsMessage()
        {
            BootToKnife();
            var home = GameObject.Find("Canvas/ButtonHome").GetComponent<HomeBtn>();
            // Execute calls the named method on the target, here the home button's click handler,
            // which returns to the hall within a second.
            new EventCallback { Target = home, MethodName = "OnBtnHomeClick" }.Execute();
            Engine.Wait(1);
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void NguiAnimatedScriptsCopyTheirValuesEachFrame()
        {
            // UIPanel and UIWidget sit on the same object that the animated scripts drive.
            var go = new GameObject("Widget", typeof(UIWidget), typeof(UIPanel));
            var alpha = go.AddComponent<AnimatedAlpha>();
            var color = go.AddComponent<AnimatedColor>();
            var size = go.AddComponent<AnimatedWidget>();
            alpha.alpha = 0.25f;
            size.width = 2.5f;
            size.height = 3.5f;
            // One frame copies the values: alpha 0.25 to the panel, width 2.5 to 2 and height 3.5
            // to 4. These widths match rounding a half to the even integer.
            Engine.Frame();
            Assert.Equal(0.25f, go.GetComponent<UIPanel>().alpha);
            Assert.Equal(2, go.GetComponent<UIWidget>().width);
            Assert.Equal(4, go.GetComponent<UIWidget>().height);
            color.color = Color.red;
            Engine.Frame();
            Assert.Equal(Color.red, go.GetComponent<UIWidget>().color);
        }

        static Camera NguiCamera()
        {
            // NGUI input needs a UICamera; at z −10 it looks at objects at z 0.
            var cam = new GameObject("UI Camera", typeof(Camera), typeof(UICamera));
            cam.transform.position = new Vector3(0, 0, -10);
            return cam.GetComponent<Camera>();
        }

        [Fact]
        public void NguiDragDropPlacesACopyOnTheSurfaceOrGoesBack()
        {
            NguiCamera();
            var surface = new GameObject("Surface", typeof(BoxCollider), typeof(ExampleDragDropSurface));
            surface.transform.position = new Vector3(0, 2, 0);
            surface.transform.localScale = new Vector3(4, 1, 1);
            var item = new GameObject("Item", typeof(BoxCollider)).AddComponent<ExampleDragDropItem>();
            item.transform.position = new Vector3(0, -2, 0);
            item.prefab = new GameObject("Placed");

            // A drag that ends away from the surface puts the item back at (0, −2, 0).
            Run("press 360 384\nmove 360 600\nmove 100 100\nrelease 100 100");
            Assert.Equal(new Vector3(0, -2, 0), item.transform.position);
            // A drag ending over the surface destroys the item and leaves a copy of its prefab
            // under the surface at (0, 2, −0.5), with the surface's scale. The extra frame lets
            // the destroy take effect.
            Run("press 360 384\nmove 360 600\nmove 360 896\nrelease 360 896\nframes 1");
            Assert.True(item == null);
            var placed = surface.transform.Find("Placed(Clone)");
            Assert.True(Vector3.Distance(new Vector3(0, 2, -0.5f), placed.position) < 1e-4f);
            Assert.Equal(surface.transform.localScale, placed.localScale);
        }

        [Fact]
        public void NguiAttachmentPointSwapsTheModel()
        {
            var point = new GameObject("Hand").AddComponent<InvAttachmentPoint>();
            point.transform.position = new Vector3(1, 2, 3);
            var sword = new GameObject("Sword");
            sword.transform.localScale = Vector3.one * 3;
            // Attach clones the prefab under the point, at its position and with unit local scale;
            // attaching the same prefab again returns that copy.
            var first = point.Attach(sword);
            Assert.Same(point.transform, first.transform.parent);
            Assert.Equal(new Vector3(1, 2, 3), first.transform.position);
            Assert.Equal(Vector3.one, first.transform.localScale);
            Assert.Same(first, point.Attach(sword));
            // A different prefab replaces the copy. The old one is gone after a frame, and the new
            // one is named as a clone.
            var second = point.Attach(new GameObject("Axe"));
            Engine.Frame();
            Assert.True(first == null);
            Assert.Equal("Axe(Clone)", second.name);
        }

        [Fact]
        public void NguiPanWithMouseTiltsTowardThePointer()
        {
            NguiCamera();
            var pan = new GameObject("Pan").AddComponent<PanWithMouse>();
            // Moving the pointer and waiting two seconds tilts the object 5 degrees about y and
            // none about x.
            Run("move 720 640\nwait 2");
            Assert.Equal(5f, pan.transform.localRotation.eulerAngles.y, 1);
            Assert.Equal(0f, pan.transform.localRotation.eulerAngles.x, 1);
        }

        [Fact]
        public void NguiColorPickerAndProgressBarRunTheirCallbacks()
        {
            var picker = new GameObject("Picker").AddComponent<UIColorPicker>();
            var swatch = new GameObject("Swatch", typeof(UIWidget)).AddComponent<SetColorPickerColor>();
            // The persistent listener calls SetToCurrent on the swatch when the picker's value
            // changes, so the widget turns red; calling SetToCurrent directly gives the same
            // colour.
            picker.onChange.AddPersistentListener(swatch, "SetToCurrent");
            picker.value = Color.red;
            Assert.Equal(Color.red, swatch.GetComponent<UIWidget>().color);
            swatch.SetToCurrent();
            Assert.Equal(Color.red, swatch.GetComponent<UIWidget>().color);

            var bar = new GameObject("Bar").AddComponent<UIProgressBar>();
            var tutorial = new GameObject("Tutorial").AddComponent<Tutorial5>();
            var tween = new GameObject("Tween", typeof(UITweener));
            tween.transform.SetParent(tutorial.transform);
            // Setting the bar to 0.5 runs SetDurationToCurrentProgress, which sets the child
            // tween's duration to 1.25.
            bar.onChange.AddPersistentListener(tutorial, "SetDurationToCurrentProgress");
            bar.value = 0.5f;
            Assert.Equal(1.25f, tween.GetComponent<UITweener>().duration);
        }
    }
}
