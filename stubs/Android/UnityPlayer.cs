// Stand-in for the Android player class com.unity3d.player.UnityPlayer: its currentActivity is the channel
// activity stand-in, and UnitySendMessage delivers a reply to a named object on the next frame.
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static ChannelActivity currentActivity { get; } = new ChannelActivity();

        static UnityPlayer() => Engine.ResetStatics += currentActivity.Reset;

        public static void UnitySendMessage(string objectName, string method, string message)
            => Engine.NextFrame(() => GameObject.Find(objectName)?.SendMessage(method, message));
    }
}
