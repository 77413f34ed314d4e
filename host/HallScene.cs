/*
 * Builds the hall scene and provides the UI helpers that every scene builder shown here calls.
 * BuildHall adds the hall components to a Canvas and creates one button per game, each passing a
 * key to UIHall.OnItemClick. It also creates the sign-in, shop and settings panels, which start
 * hidden and are opened by their buttons. UI, Label and Btn create nested RectTransform children
 * carrying the given components. SetField writes non-public instance fields through reflection,
 * for components that keep their references private.
 */
using System;
using MiniGamesHall;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterHall()
        {
            Engine.RegisterScene("Hall", BuildHall);
        }

        /// The hall: coin bar, game list with locks, quick menu, and the sign-in, shop, settings, tip and quit panels.
        static void BuildHall()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            new GameObject("GameExit").AddComponent<GameExit>();
            var canvasGo = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
            // The CanvasScaler receives a 720x1280 reference resolution; its other settings are
            // left at their defaults.
            canvasGo.GetComponent<CanvasScaler>().referenceResolution = new Vector2(720, 1280);
            var canvas = canvasGo.transform;

            var hallGo = UI(canvas, "UIHall");
            var hall = hallGo.transform;
            var imageCoin = UI(hall, "ImageCoin", typeof(Image)).transform;
            var uiHall = hallGo.AddComponent<UIHall>();
            var controller = hallGo.AddComponent<HallUIController>();
            controller.textCoin = Label(imageCoin, "TextCoin", "");
            hallGo.AddComponent<SignSystem>();
            var store = Btn(hall, "ButtonStore", "商店");
            var sign = Btn(hall, "ButtonSign", "签到");
            var setting = Btn(hall, "ButtonSetting", "设置");
            // Game buttons go into the Content object, nested as Scroll View, then Viewport, then
            // Content.
            var content = UI(UI(UI(hall, "Scroll View", typeof(ScrollRect)).transform, "Viewport").transform, "Content").transform;
            // Each pair holds the button-name suffix and the key passed to OnItemClick. A foreach
            // variable is fresh on every pass, so each lambda captures its own key.
            foreach (var (name, key) in new[] { ("Jump", "jump"), ("Tower", "tower"), ("TYT", "tyt"), ("2048", "2048"), ("Knife", "knife"),
                ("Star", "star"), ("PuzzleBall", "puzzleball"), ("Snake", "snake"), ("TQWZ", "tqwz") })
            {
                var button = Btn(content, "Button" + name, name);
                // Each game button gets an ImageLock child with a Text reading "Locked".
                Label(UI(button.transform, "ImageLock", typeof(Image)).transform, "Text", "Locked");
                button.onClick.AddListener(() => uiHall.OnItemClick(key));
            }
            BuildMainUI(canvas, uiHall);

            var signUI = BuildSignUI(canvas);
            var shopUI = BuildShopUI(canvas);
            var settingUI = BuildSettingUI(canvas);
            // The three hall buttons open their panels by activating them; closing is left to the
            // panels' own components.
            store.onClick.AddListener(() => shopUI.SetActive(true));
            sign.onClick.AddListener(() => signUI.SetActive(true));
            setting.onClick.AddListener(() => settingUI.SetActive(true));
            uiHall.imageCoin = imageCoin;
            // The coin effect is given the Canvas component and the hall's coin image as its coin
            // group.
            uiHall.coinEffect = BuildCoinsEffect(canvas, canvasGo.GetComponent<Canvas>(), imageCoin);
            // tipPanel is a non-public field of UIHall, so it is set by reflection.
            SetField(uiHall, "tipPanel", BuildTipUI(canvas).transform);
            BuildQuitGamePanel(canvas);
        }

        static void BuildMainUI(Transform canvas, UIHall uiHall)
        {
            var menu = UI(canvas, "MainUI");
            Btn(menu.transform, "ButtonJump", "Jump");
            Btn(menu.transform, "ButtonSnake", "Snake");
            Btn(menu.transform, "ButtonGame2048", "2048");
            Btn(menu.transform, "ButtonTower", "Tower");
            Btn(menu.transform, "ButtonMore", "更多");
            menu.AddComponent<MainUI>();
        }

        static GameObject BuildSignUI(Transform canvas)
        {
            var go = UI(canvas, "SignUI");
            var panel = UI(go.transform, "Panel").transform;
            var group = UI(panel, "ToggleGroup", typeof(ToggleGroup)).transform;
            // Holds seven daily rewards: Toggle(i+1) shows coins[i] and the day label i+1, so
            // Toggle3 shows 100.
            int[] coins = { 20, 50, 100, 120, 160, 200, 300 };
            for (int i = 0; i < coins.Length; i++)
            {
                var toggleGo = UI(group, "Toggle" + (i + 1), typeof(Toggle));
                var background = UI(toggleGo.transform, "Background", typeof(Image)).transform;
                UI(background, "ImageCoin", typeof(Image));
                Label(background, "TextCoin", coins[i].ToString());
                // The ImageGame badge is created with its label, then hidden through the label's
                // parent, because Label returns the Text rather than the image.
                Label(UI(background, "ImageGame", typeof(Image)).transform, "Text", "新游戏").transform.parent.gameObject.SetActive(false);
                var check = UI(toggleGo.transform, "Checkmark", typeof(Image));
                Label(check.transform, "Text", "已签");
                check.SetActive(false);
                Label(toggleGo.transform, "Label", "第" + (i + 1) + "天");
                var toggle = toggleGo.GetComponent<Toggle>();
                // The Checkmark image becomes the toggle's graphic. Making the toggle
                // non-interactable means the player cannot switch it on by tapping.
                toggle.graphic = check.GetComponent<Image>();
                toggle.interactable = false;
            }
            var buttonSign = Btn(panel, "ButtonSign");
            Label(buttonSign.transform, "TextSignBtn", "普通签到");
            var buttonVideo = Btn(panel, "ButtonVideoSign");
            // Only the video sign-in button receives the video material from Resources.
            buttonVideo.image.material = Resources.Load<Material>("Hall/VideoButton");
            Label(buttonVideo.transform, "TextVideoSignBtn", "视频签到 x2");
            var ui = go.AddComponent<SignUI>();
            ui.imageLoadAd = UI(buttonVideo.transform, "ImageLoadAd", typeof(Image)).GetComponent<Image>();
            ui.imageLoading = UI(buttonVideo.transform, "ImageLoading", typeof(Image)).GetComponent<Image>();
            Btn(panel, "ButtonClose", "关闭");
            // The panel is built hidden and is shown only by the hall's sign-in button.
            go.SetActive(false);
            return go;
        }

        static GameObject BuildShopUI(Transform canvas)
        {
            var go = UI(canvas, "ShopUI");
            var head = UI(go.transform, "Head").transform;
            Btn(head, "ButtonReturn", "返回");
            Label(UI(head, "ImageCoin", typeof(Image)).transform, "TextCoin", "");
            var body = UI(go.transform, "Content").transform;
            var addCoin = Btn(body, "ButtonAddCoin", "看广告得20");
            addCoin.image.material = Resources.Load<Material>("Hall/VideoButton");
            UI(addCoin.transform, "ImageCoin", typeof(Image));
            Label(addCoin.transform, "TextLookAdCount", "");
            var share = Btn(body, "ButtonShare", "分享得10");
            Label(share.transform, "TextShareCount", "");
            var ui = go.AddComponent<ShopUI>();
            ui.imageLoadAd = UI(addCoin.transform, "ImageLoadAd", typeof(Image)).GetComponent<Image>();
            ui.imageLoading = UI(addCoin.transform, "ImageLoading", typeof(Image)).GetComponent<Image>();
            go.SetActive(false);
            return go;
        }

        static GameObject BuildSettingUI(Transform canvas)
        {
            var go = UI(canvas, "SettingUI");
            Btn(UI(go.transform, "Head").transform, "ButtonReturn", "返回");
            var login = Btn(UI(go.transform, "Content").transform, "ButtonLogin");
            Label(login.transform, "TextContent", "");
            Label(login.transform, "Text", "");
            var coin = UI(login.transform, "Content").transform;
            Label(coin, "TextCoin", "+20");
            UI(coin, "ImageCoin", typeof(Image));
            go.AddComponent<SettingUI>();
            go.SetActive(false);
            return go;
        }

        static GameObject BuildCoinsEffect(Transform canvas, Canvas canvasComponent, Transform coinGroup)
        {
            var go = UI(canvas, "CoinsEffect");
            // Adds ten Coin images as children before the CoinsEffect component is attached.
            for (int i = 0; i < 10; i++) UI(go.transform, "Coin", typeof(Image));
            var effect = go.AddComponent<CoinsEffect>();
            effect.canvas = canvasComponent;
            effect.coinGroup = coinGroup;
            go.transform.localPosition = new Vector3(771, 0, 0);
            return go;
        }

        static GameObject BuildTipUI(Transform canvas)
        {
            // The tip panel is built hidden with three buttons: positive, negative and confirm. It
            // is shared by the scene builders.
            var go = UI(canvas, "TipUI", typeof(Image));
            var panel = UI(go.transform, "Panel").transform;
            Label(panel, "TextTitle", "提示");
            Label(panel, "TextContent", "内容");
            Btn(panel, "ButtonPositive", "确定");
            Btn(panel, "ButtonNegative", "取消");
            Btn(panel, "ButtonConfirm", "确定");
            go.AddComponent<TipUI>();
            go.SetActive(false);
            return go;
        }

        static void BuildQuitGamePanel(Transform canvas)
        {
            // The quit panel carries an Image and a Button of its own and, unlike the other
            // panels, is not deactivated here.
            var go = UI(canvas, "QuitGamePanel", typeof(Image), typeof(Button));
            var bg = UI(go.transform, "BG", typeof(Image)).transform;
            Label(bg, "Text", "确定退出游戏吗？");
            Btn(bg, "Back", "返回");
            Btn(bg, "Quit", "退出");
            go.AddComponent<QuitGamePanel>();
        }

        static GameObject UI(Transform parent, string name, params Type[] components)
        {
            // Every UI node starts as a RectTransform child, then receives the extra components in
            // the given order; with none, it stays a bare RectTransform.
            var go = Child(parent, name, typeof(RectTransform));
            foreach (var type in components) go.AddComponent(type);
            return go;
        }

        static Text Label(Transform parent, string name, string text)
        {
            var label = UI(parent, name, typeof(Text)).GetComponent<Text>();
            label.text = text;
            return label;
        }

        static Button Btn(Transform parent, string name, string text = null)
        {
            // The button gets an Image and then a Button. A null text leaves out the Text child,
            // while an empty string still creates one.
            var button = UI(parent, name, typeof(Image), typeof(Button)).GetComponent<Button>();
            if (text != null) Label(button.transform, "Text", text);
            return button;
        }

        static void SetField(object target, string field, object value)
        {
            // Looks up a non-public instance field by exact name on the target's runtime type;
            // private fields declared on base classes are not found this way. If no field matches,
            // GetField returns null and the SetValue call throws a NullReferenceException.
            target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
