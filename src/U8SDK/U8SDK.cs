/*
 * Defines the integer codes of the bridge with the Android side. FromAndroid lists the types that
 * U8SDKCallback.Dowork switches on for incoming messages. SendAndroid lists the codes that
 * SDKInterfaceAndroid sends through ReciveMessageFromUnity.
 */
namespace U8SDK
{   //接收方法的标签
    public class FromAndroid
    {
        public const int InitSDKSuccessful = 0;
        public const int InitSDKFail = 1;
        public const int LoginSuccess = 2;
        public const int LoginFail = 3;
        public const int Exit = 4;
        /// <summary>
        /// Dowork matches this value as the literal 5 and expects msg to hold its own JSON.
        /// </summary>
        public const int PayResult = 5;
        public const int onRedeemResult = 6;
        public const int onResult = 7;
        public const int onResourceResult = 8;
        public const int LogOut = 9;
        public const int onSwitchAccount = 10;
    }

    //发送方法的标签
    public class SendAndroid
    {
        public const int InitSDK = 0;      //初始化SDK
        public const int Login = 1;     //登录
        public const int Pay = 2;       //支付
        public const int ShowInterVideo = 3;       //显示插屏
        public const int BannerAD = 4;      //显示Banner
        public const int ShowRewardedVideo = 5;        //显示激励视频

        public const int Gift = 6;      //游戏兑换码兑换

        /// <summary>
        /// SetPropDeliveredComplete sends this value as the literal 7.
        /// </summary>
        public const int payOK = 7;     //支付成功后发放道具回调

        public const int Exit = 8;      //退出游戏

        public const int ShowSplash = 11;

        public const int queryGameData = 12;
        public const int OpenMoment = 13;

        public const int HideBanner = 14;

        /// <summary>
        /// The Android interface does not send this code; it reads the flag by calling the Java
        /// method of the same name.
        /// </summary>
        public const int getBigNativeFlag = 15;

        public const int hideBigNative = 16;

        public const int checkBigNative = 17;

        public const int OpenMoreGame = 18;

        public const int showBigNative = 19;
    }
}
