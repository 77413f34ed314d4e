/*
 * Exercises the SDK layer against the test channel activity. The channel records every message
 * sent as a key and text pair, and exposes flags for videos, interstitials, payment and banners.
 * Tests call SDKManager, U8SDKInterface, the Google ads adapter and HttpPost, then check the
 * recorded keys, the callbacks fired and saved prefs; replies from the channel side are fed in
 * through UnitySendMessage. Network calls go to a LoopbackServer on a free local port, and
 * FramesUntil steps frames with short sleeps until the answer arrives.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using com.unity3d.player;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

namespace Games.Tests
{
    public class SdkTests : AppTest
    {
        /// <summary>
        /// Messages sent to the channel are recorded in Received as key and text pairs; Sent asks
        /// whether any of them carries the given key.
        /// </summary>
        static ChannelActivity Channel => UnityPlayer.currentActivity;

        static bool Sent(int code) => Channel.Received.Exists(m => m.Key == code);

        /// Frames until done, giving a real request on loopback the wall-clock time it needs.
        static void FramesUntil(Func<bool> done)
        {
            // Runs at most 1000 frames with a 5 ms sleep each, so a request that never answers
            // ends the loop after about five seconds and the following assertion fails.
            for (int i = 0; i < 1000 && !done(); i++)
            {
                Engine.Frame();
                Thread.Sleep(5);
            }
        }

        /// A plain server on 127.0.0.1 answering every GET with the reply of the moment (null: a 500).
        sealed class LoopbackServer : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            /// <summary>
            /// Reply is set by the test and read by the server thread on each request; Requests is
            /// changed on the server thread with Interlocked.
            /// </summary>
            public string Reply = "1";
            public int Requests;
            public readonly string Url;

            public LoopbackServer()
            {
                // Binding to port 0 makes the system pick a free port. The probe is then stopped
                // so the HttpListener can take that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Url = "http://127.0.0.1:" + port + "/";
                listener.Prefixes.Add(Url);
                listener.Start();
                // The thread is a background thread, so it does not keep the process alive.
                new Thread(Serve) { IsBackground = true }.Start();
            }

            void Serve()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // Closing the listener makes a pending GetContext throw, which ends the
                    // thread.
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    Interlocked.Increment(ref Requests);
                    // A null Reply sends the body "error" with status 500; any other reply is sent
                    // with status 200.
                    byte[] body = Encoding.UTF8.GetBytes(Reply ?? "error");
                    context.Response.StatusCode = Reply == null ? 500 : 200;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }

            public void Dispose() => listener.Close();
        }

        [Fact]
        public void RewardedVideoFromTheHallRunsTheCallersHandler()
        {
            BootToHall();
            int rewarded = 0;
            // With the video flag set, InitAd sends key 5 and runs the handler once within two
            // frames. With the flag cleared, nothing is sent and the handler does not run.
            LoadAdsFinished.instance.InitAd(() => rewarded++);
            Engine.Frames(2);
            Assert.True(Sent(5));
            Assert.Equal(1, rewarded);

            Channel.VideoFlag = false;
            Channel.Received.Clear();
            LoadAdsFinished.instance.InitAd(() => rewarded++);
            Engine.Frames(2);
            Assert.False(Sent(5));
            Assert.Equal(1, rewarded);
        }

        [Fact]
        public void InterstitialIsDroppedWhenItsFlagIsNotSet()
        {
            BootToHall();
            // The flag is still cleared when the interstitial would be sent, about a second after
            // arming, so setting it again at 1.5 s does not bring it back.
            Channel.IntersFlag = false;
            SDKManager.Instance.ShowInters();
            Engine.Wait(1.5f);
            Channel.IntersFlag = true;
            Engine.Wait(2);
            Assert.False(Sent(3));
        }

        [Fact]
        public void ArmingTheInterstitialAgainRestartsItsSecond()
        {
            BootToHall();
            SDKManager.Instance.ShowInters();
            Engine.Wait(0.6f);
            // Arming again restarts the wait. Nothing is sent 1.2 s after the first call, and
            // exactly one key 3 message appears by 1.1 s after the second, so the first arming
            // never fires.
            SDKManager.Instance.ShowInters();
            Engine.Wait(0.6f);
            Assert.False(Sent(3));
            Engine.Wait(0.5f);
            Assert.Single(Channel.Received, m => m.Key == 3);
        }

        [Fact]
        public void BannerIsShownAndHidden()
        {
            BootToHall();
            // Showing takes a frame to reach the channel; hiding clears the flag at once.
            SDKManager.Instance.ShowBanner("0");
            Engine.Frame();
            Assert.True(Channel.BannerShown);
            U8SDKInterface.Instance.HideBanner();
            Assert.False(Channel.BannerShown);
        }

        [Fact]
        public void PayBeforeLoginAsksToLogInAndIsNeverPaidUnlessTheChannelSaysSo()
        {
            // With no login handler, the first Pay only asks the channel to log in: key 1 is sent
            // and key 2 is not.
            U8SDKInterface.Instance.OnLoginSuccess = null;
            var results = new List<int>();
            U8SDKInterface.Instance.OnPayResult = (code, productId, orderId) => results.Add(code);
            SDKManager.Instance.Pay(600, "coins600", "Coins", "600 coins");
            Engine.Frames(2);
            Assert.True(Sent(1));
            Assert.False(Sent(2));
            Assert.True(U8SDKCallback.InitCallback().IsLogin);

            // A logged-in Pay reports code 0, unless PayNextForTest is called first, which makes
            // the next Pay report 1.
            SDKManager.Instance.Pay(600, "coins600", "Coins", "600 coins");
            Engine.Frames(2);
            Assert.Equal(new[] { 0 }, results);
            Channel.PayNextForTest();
            SDKManager.Instance.Pay(600, "coins600", "Coins", "600 coins");
            Engine.Frames(2);
            Assert.Equal(new[] { 0, 1 }, results);

            Channel.Received.Clear();
            // Once logged in, Login sends no further key 1.
            SDKManager.Instance.Login();
            Engine.Frames(2);
            Assert.False(Sent(1));
        }

        [Fact]
        public void GiftSplashPropDeliveredAndExitReachTheChannel()
        {
            string redeemed = null;
            int granted = -1;
            U8SDKInterface.Instance.OnRedeemResult = (number, type, msg) => { granted = number; redeemed = msg; };
            // The gift code comes back as the redeem message with number 0. The delivered order is
            // sent as key 7 with its id, and the splash as key 11.
            SDKManager.Instance.GetGift("GIFT2024");
            SDKManager.Instance.SetPropDeliveredComplete("order7");
            SDKManager.Instance.ShowSplash();
            Engine.Frames(2);
            Assert.Equal("GIFT2024", redeemed);
            Assert.Equal(0, granted);
            Assert.Contains(new KeyValuePair<int, string>(7, "order7"), Channel.Received);
            Assert.True(Sent(11));

            // Exit leads to a quit request within two frames.
            SDKManager.Instance.Exit();
            Engine.Frames(2);
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void GameDataQueryAnswersTheServersTextOrNothing()
        {
            // The server's body is passed to the handler unchanged; a 500 reply gives an empty
            // string.
            using var server = new LoopbackServer { Reply = "{\"level\":3}" };
            string data = null;
            U8SDKInterface.Instance.OnResourceResult = msg => data = msg;
            SDKManager.Instance.QueryGameData(server.Url + "data");
            FramesUntil(() => data != null);
            Assert.Equal("{\"level\":3}", data);

            data = null;
            server.Reply = null;
            SDKManager.Instance.QueryGameData(server.Url + "data");
            FramesUntil(() => data != null);
            Assert.Equal("", data);
        }

        [Fact]
        public void EachReplyTypeReachesItsHandler()
        {
            var calls = new List<string>();
            var sdk = U8SDKInterface.Instance;
            sdk.OnInitSDKSuccessful = () => calls.Add("init");
            sdk.OnInitSDKFail = () => calls.Add("initFail");
            sdk.OnLoginSuccess = () => calls.Add("login");
            sdk.OnLoginFail = () => calls.Add("loginFail");
            sdk.OnPayResult = (code, product, order) => calls.Add("pay " + code + " " + product + " " + order);
            sdk.OnRedeemResult = (number, type, msg) => calls.Add("redeem " + number + " " + type + " " + msg);
            sdk.OnRewardVideo = code => calls.Add("video " + code);
            sdk.OnResourceResult = msg => calls.Add("data " + msg);
            sdk.OnLoginOut = () => calls.Add("logout");
            sdk.OnSwitchAccount = () => calls.Add("switch");
            U8SDKCallback.InitCallback();
            // Types 0 to 3 and 5 to 10 each reach one handler, in order; 4 and 11 fire none of
            // these handlers. Type 5 is sent as a string and is still handled. The msg of types 5
            // and 6 is nested JSON that is unpacked into the handler's arguments.
            var replies = new[]
            {
                "{\"type\":0,\"msg\":\"\"}", "{\"type\":1,\"msg\":\"\"}", "{\"type\":2,\"msg\":\"\"}", "{\"type\":3,\"msg\":\"\"}",
                "{\"type\":\"5\",\"msg\":\"{\\\"payResult\\\":\\\"1\\\",\\\"productId\\\":\\\"p1\\\",\\\"orderId\\\":\\\"o1\\\"}\"}",
                "{\"type\":6,\"msg\":\"{\\\"propNumber\\\":2,\\\"propType\\\":\\\"coin\\\",\\\"msg\\\":\\\"C\\\"}\"}",
                "{\"type\":7,\"msg\":\"1\"}", "{\"type\":8,\"msg\":\"d\"}", "{\"type\":9,\"msg\":\"\"}",
                "{\"type\":10,\"msg\":\"\"}", "{\"type\":4,\"msg\":\"\"}", "{\"type\":11,\"msg\":\"\"}",
            };
            // All replies are sent first, then a single frame passes before the check.
            foreach (var reply in replies) UnityPlayer.UnitySendMessage("MarReceive", "recieveMessageFromAndroid", reply);
            Engine.Frame();
            Assert.Equal(new[] { "init", "initFail", "login", "loginFail", "pay 1 p1 o1", "redeem 2 coin C", "video 1", "data d",
                "logout", "switch" }, calls);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void GoogleRewardedVideoEndsFinishedSkippedOrFailed()
        {
            var results = new List<RewardVideoResult>();
            var ads = new GoogleAdsAdapater();
            // Each rewarded video result is collected; the first show plays to Finished after 16
            // seconds.
            ads.Initialize(null, (adapter, result) => results.Add(result));
            ads.LoadRewardVideo();
            Engine.Frame();
            Assert.True(ads.IsRewardedReady);
            ads.ShowRewardVideo();
            Engine.Wait(16);
            Assert.Equal(new[] { RewardVideoResult.Finished }, results);

            Engine.Frame();
            // A frame later the next video is ready; pressing Escape three seconds into it reports
            // Skipped.
            Assert.True(ads.IsRewardedReady);
            ads.ShowRewardVideo();
            Engine.Wait(3);
            Input.PressKey(KeyCode.Escape);
            Engine.Frame();
            Assert.Equal(new[] { RewardVideoResult.Finished, RewardVideoResult.Skipped }, results);

            // Without fill, the reload fails within a frame and reports Failed; showing while
            // failed produces no further result.
            MobileAds.HasFill = false;
            Engine.Frame();
            Assert.Equal(RewardVideoResult.Failed, results[2]);
            Assert.Equal(AbsAds.State.Failed, ads.RewardState);
            ads.ShowRewardVideo();
            Engine.Wait(16);
            Assert.Equal(3, results.Count);
        }

        [Fact]
        public void GoogleInterstitialShowsOnceAndLoadsTheNext()
        {
            var ads = new GoogleAdsAdapater();
            ads.Initialize(null, (adapter, result) => { });
            ads.InitInterstitialAds(null);
            ads.LoadInterstitialAds();
            Engine.Frame();
            Assert.True(ads.IsInterstitialReady);
            // Showing sets the state to Showing and clears ready. After 5.1 s the state is
            // Loading, while the ad already reports ready.
            ads.ShowInterstitialAds();
            Assert.Equal(AbsAds.State.Showing, ads.InterstitialState);
            Assert.False(ads.IsInterstitialReady);
            Engine.Wait(5.1f);
            Assert.Equal(AbsAds.State.Loading, ads.InterstitialState);
            Assert.True(ads.IsInterstitialReady);
            // Without fill, a load ends in Failed within a frame.
            MobileAds.HasFill = false;
            ads.LoadInterstitialAds();
            Engine.Frame();
            Assert.Equal(AbsAds.State.Failed, ads.InterstitialState);
        }

        [Fact]
        public void VersionSwitchIsAskedOnceACachedVersionAndZeroOnFailure()
        {
            using var server = new LoopbackServer { Reply = "0" };
            BootToHall();
            // The version request goes to the loopback server through the HttpPost component's ip
            // field.
            GameMgr.Instance.GetComponent<HttpPost>().ip = server.Url;
            var answers = new List<string>();
            HttpPost.GetVersionSwitch(answers.Add);
            FramesUntil(() => answers.Count == 1);
            server.Reply = "2";
            // The first answer, 0, does not stop the second call from asking the server. Its
            // answer, 2, is cached under the app version, so the third call answers 2 from the
            // cache at once and the server sees only two requests.
            HttpPost.GetVersionSwitch(answers.Add);
            FramesUntil(() => answers.Count == 2);
            server.Reply = "1";
            HttpPost.GetVersionSwitch(answers.Add);
            Assert.Equal(new[] { "0", "2", "2" }, answers);
            Assert.Equal(2, server.Requests);
            Assert.Equal("2", PlayerPrefs.GetString(Application.version));

            // With the cache cleared and the server answering 500, the switch falls back to 0.
            PlayerPrefs.DeleteKey(Application.version);
            server.Reply = null;
            HttpPost.GetVersionSwitch(answers.Add);
            FramesUntil(() => answers.Count == 4);
            Assert.Equal("0", answers[3]);
        }
    }
}
