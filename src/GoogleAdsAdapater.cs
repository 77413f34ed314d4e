/*
 * Wraps Google Mobile Ads rewarded video and interstitial ads behind AbsAds. Initialize must run
 * first: it builds the shared AdRequest, starts the SDK and hooks the rewarded-video singleton's
 * events. InitInterstitialAds must likewise run before any interstitial call, because it creates
 * the ad those calls use. SDK callbacks move RewardState and InterstitialState and report results
 * to the handler given to Initialize. After an ad closes it is loaded again, so it is ready for
 * the next show. onDispose unhooks the events and drops the references.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GA的广告
/// </summary>
public class GoogleAdsAdapater : AbsAds
{
	#region 私有
	///appid
	private string appID = string.Empty;
	///videoID
	private string videoID = string.Empty;
	/// <summary>
	/// 视频广告的对象
	/// </summary>
	private RewardBasedVideoAd rewardBasedVideo;
	/// <summary>
	/// 申请广告
	/// </summary>
	private AdRequest request;
	/// <summary>
	/// 是否已经奖励
	/// </summary>
	private bool isRewarded = false;

	private bool isReady = false;

	public override bool IsRewardedReady
	{
		// True only after the load callback; a failed, showing or finished video reads false until
		// a new load completes.
		get { return RewardState == State.Loaded; }
	}
	#endregion

	public override E_AdProvider Provider => E_AdProvider.GoogleAdmob;

	/// <summary>
	/// 初始化
	/// </summary>
	public override void Initialize(GameObject owner,System.Action<IRewardVideoAdapater,RewardVideoResult> resultHandler)
	{
		base.Initialize(owner,resultHandler);
		
		appID = "ca-app-pub-0000000000000000~0000000000";
		videoID = "ca-app-pub-0000000000000000/0000000000";
		
		request = new AdRequest.Builder().Build();
		MobileAds.Initialize(appID);
		
		rewardBasedVideo = RewardBasedVideoAd.Instance;
		//加载成功
		rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
		//失败
		rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
		//用户奖励
		rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
		//广告关闭
		rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
	}

	private void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
	{
		RewardState = State.Loaded;
	}

	/// <summary>
	/// 关闭广告
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void HandleRewardBasedVideoClosed(object sender, System.EventArgs e)
	{
		// A close with no reward callback before it is reported as Skipped. Finished was already
		// reported when the reward arrived, so after a reward the flag is only cleared for the
		// next video.
		if(!isRewarded)
		{
			//中断
			_resultHandle(this, RewardVideoResult.Skipped);
		}
		else
		{
			isRewarded = false;
		}
		// The state is marked finished, then a new video is requested so one is ready for the next
		// show.
		RewardState = State.Finish;
		//再次load
		LoadRewardVideo();
	}

	/// <summary>
	/// 成功
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void HandleRewardBasedVideoRewarded(object sender, Reward e)
	{
		if (_resultHandle!=null)
		{
			_resultHandle(this, RewardVideoResult.Finished);
		}

		// This flag is read when the ad closes to tell a watched video from a skipped one.
		isRewarded = true;
	}

	/// <summary>
	/// 未成功
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs e)
	{
		if (_resultHandle!=null)
		{
			_resultHandle(this, RewardVideoResult.Failed);
		}
		
		RewardState = State.Failed;
	}
	/// <summary>
	/// LOAD视频
	/// </summary>
	public override void LoadRewardVideo()
	{
		// Uses the request built in Initialize, so Initialize must have run first.
		rewardBasedVideo.LoadAd(request, videoID);
		RewardState = State.Loading;
	}
	
	/// <summary>
	/// 显示视频
	/// </summary>
	public override void ShowRewardVideo()
	{
		// If no video is loaded this does nothing, and the state stays as it was.
		if (rewardBasedVideo.IsLoaded())
		{
			rewardBasedVideo.Show();
			RewardState = State.Showing;
		}
	
	}

	/// <summary>
	/// 释放
	/// </summary>
	protected override void onDispose()
	{
		rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
		rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
		rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
		rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
		
		// The interstitial exists only if InitInterstitialAds ran, hence the null check before
		// unhooking and destroying it.
		if (ad != null)
		{
			ad.OnAdFailedToLoad -= OnAdFailedToLoad;
			ad.OnAdClosed -= OnAdClosed;
			ad.Destroy();
			ad = null;
		}
		rewardBasedVideo = null;
		appID = null;
		videoID = null;
		request = null;
	}

	
	/// <summary>
	/// 插屏广告
	/// </summary>
	private InterstitialAd ad;
	public override bool IsInterstitialReady
	{
		get { return ad.IsLoaded(); }
	}
	
	/// <summary>
	/// 初始化插屏
	/// </summary>
	public override void InitInterstitialAds(GameObject owner)
	{
		ad = new InterstitialAd("ca-app-pub-0000000000000000/0000000001");
		ad.OnAdFailedToLoad += (OnAdFailedToLoad);
		ad.OnAdClosed += (OnAdClosed);
		InterstitialState = State.Init;
	}
	/// <summary>
	/// 广告关闭
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void OnAdClosed (object sender, System.EventArgs e)
	{
		// Each close triggers a new load so the next ShowInterstitialAds can find an ad ready.
		LoadInterstitialAds();
	}
	
	/// <summary>
	/// 失败
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
	{
		Debug.Log("OnAdFailedToLoad:>>>>>"+e.Message);
		
		InterstitialState = State.Failed;
	}
	
	/// <summary>
	/// load 广告
	/// </summary>
	public override void LoadInterstitialAds()
	{
		// Reuses the AdRequest from Initialize; both Initialize and InitInterstitialAds must have
		// run.
		ad.LoadAd(request);
		InterstitialState = State.Loading;
	}
	
	/// <summary>
	/// 显示广告
	/// </summary>
	public override void ShowInterstitialAds()
	{
		if (ad.IsLoaded())
		{
			ad.Show();
			Debug.Log("googleadsSuccess");
			InterstitialState = State.Showing;
		}
		else
		{
			Debug.Log("not Loaded.");
		}
		
	}
}
