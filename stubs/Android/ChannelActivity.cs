// Stand-in for the channel's Android activity (ads, billing, sign-in: plain stand-in). It answers the U8SDK
// bridge's codes as the channel would, one frame later, on "MarReceive": a rewarded video is watched, login
// succeeds, a payment is NOT paid unless a test's own call says so, a gift grants nothing, exit quits; a
// game-data query fetches the URL and answers its text ("" on failure); banner and big native picture keep
// whether they are shown (the picture only when its flag is set); the rest (interstitial, splash, prop
// delivered, …) is recorded.
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace com.unity3d.player
{
    public class ChannelActivity
    {
        public bool VideoFlag = true, IntersFlag = true, SupportExit = true, BigNativeFlag = true;
        public readonly List<KeyValuePair<int, string>> Received = new List<KeyValuePair<int, string>>();
        public bool BannerShown, BigNativeShown;
        bool payNextPaid;

        internal void Reset()
        {
            VideoFlag = IntersFlag = SupportExit = BigNativeFlag = true;
            payNextPaid = BannerShown = BigNativeShown = false;
            Received.Clear();
        }

        /// For tests only: the next payment is paid.
        public void PayNextForTest() => payNextPaid = true;

        public bool getVideoFlag() => VideoFlag;
        public bool getIntersFlag() => IntersFlag;
        public bool isSupportExit() => SupportExit;
        public bool getBigNativeFlag() => BigNativeFlag;

        public void ReciveMessageFromUnity(int code, string msg)
        {
            Received.Add(new KeyValuePair<int, string>(code, msg));
            switch (code)
            {
                case 1:
                    Reply(2, "");
                    break;
                case 2:
                    var order = JsonMapper.ToObject(msg);
                    var result = new JsonData();
                    result["payResult"] = payNextPaid ? 1 : 0;
                    result["productId"] = order["ProductId"].ToString();
                    result["orderId"] = "order" + Received.Count;
                    payNextPaid = false;
                    Reply(5, result.ToJson());
                    break;
                case 5:
                    Reply(7, "1");
                    break;
                case 6:
                    var gift = new JsonData();
                    gift["propNumber"] = 0;
                    gift["propType"] = "";
                    gift["msg"] = msg;
                    Reply(6, gift.ToJson());
                    break;
                case 8:
                    Engine.NextFrame(Application.Quit);
                    break;
                case 12:
                    var query = new WWW(msg);
                    Engine.NextFrame(() => AwaitGameData(query));
                    break;
                case 4:
                case 14:
                    BannerShown = code == 4;
                    break;
                case 19:
                case 16:
                    BigNativeShown = code == 19 && BigNativeFlag;
                    break;
            }
        }

        static void AwaitGameData(WWW query)
        {
            if (query.isDone) Reply(8, query.error == null ? query.text : "");
            else Engine.NextFrame(() => AwaitGameData(query));
        }

        static void Reply(int type, string msg)
        {
            var data = new JsonData();
            data["type"] = type;
            data["msg"] = msg;
            UnityPlayer.UnitySendMessage("MarReceive", "recieveMessageFromAndroid", data.ToJson());
        }
    }
}
