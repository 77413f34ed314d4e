/// <summary>
/// Compile-time constants holding the ad network identifiers the game uses: app, rewarded-video and
/// interstitial IDs for Unity Ads, AdMob, the Facebook Audience Network and Vungle, split by iOS
/// and Android where the name says so. Because they are const, C# copies the values into every
/// caller at compile time, so editing one requires rebuilding all code that reads it.
/// </summary>
public static class AdsIDs
{
    //Ads ID
    public const bool enableTestMode = false;

    //Unity广告
    public  const string UnityAdsIdIos = "UNITY_ADS_GAME_ID_IOS";
    public const string UnityAdsIdAndroid = "UNITY_ADS_GAME_ID_ANDROID";
    public const string UnityRewardedId = "gogo1";
    //Google
    public const string AdmobIdIos = "ca-app-pub-3940256099942544~1458002511";
    public const string AdmobVideoIDIos = "ca-app-pub-3940256099942544/1712485313";
    public const string AdmobIdAndroid = "ADMOB_APP_ID_ANDROID";
    public const string AdmobVideoIDAndroid = "ADMOB_REWARDED_ID_ANDROID";

    public const string FBIdAndroid = "FB_PLACEMENT_ID_ANDROID";
    public const string FBIdIos = "FB_PLACEMENT_ID_IOS";

    public const string VungleIdAndroid = "VUNGLE_APP_ID_ANDROID";
    public const string VungleIdIos = "VUNGLE_APP_ID_IOS";
    public const string VunglePlacementID = "VunglePlacementID";//static

    //插屏
    public const string UnityInterstitialId = "gogo3";
    public const string AdmobInterstitialIdAndroid = "ADMOB_INTERSTITIAL_ID_ANDROID";

    public const string FBInterstitialIdAndroid = "FB_PLACEMENT_ID_IOS";
}
