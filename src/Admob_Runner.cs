using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using System;

/// <summary>
/// Runs the banner, interstitial and rewarded video ads, and forwards ad callbacks to game objects
/// on the main thread.
/// </summary>
public class Admob_Runner : MonoBehaviour
{
	public bool isTesting;
	[Space(10)]
	public string AppId;
	public string _bannerId;
	public string _interstitialId;
	public string _videoId;
	private BannerView bannerView;
	private InterstitialAd interstitial;
	private RewardBasedVideoAd videoView;
	private bool isRewardActive;
	private bool isInterstitialClose;
	void Start()
	{
		if (isTesting)
		{
			// Test mode swaps in the published Google sample unit ids, so the configured ids are
			// used only when isTesting is off.
			_bannerId = "ca-app-pub-3940256099942544/6300978111";
			_interstitialId = "ca-app-pub-3940256099942544/1033173712";
			_videoId = "ca-app-pub-3940256099942544/5224354917";
		}
		MobileAds.SetiOSAppPauseOnBackground(true);
		MobileAds.Initialize(AppId);
		RequestBanner();
		RequestInterstitial();
		LoadRewardedVideoAd();
	}

	void Update()
	{
		// Ad callbacks set flags instead of touching scene objects directly, and Update acts on
		// them on the next frame.
		if (isRewardActive)
		{
			RewardedVideoManager();
			isRewardActive = false;
		}

		if (isInterstitialClose)
		{
			CloseInterstitial();
			isInterstitialClose = false;
		}
	}
	private void RequestBanner()
	{
		bannerView = new BannerView(_bannerId, AdSize.SmartBanner, AdPosition.Bottom);
		AdRequest request = new AdRequest.Builder().Build();
		bannerView.LoadAd(request);
	}

	private void RequestInterstitial()
	{
		interstitial = new InterstitialAd(_interstitialId);
		interstitial.OnAdClosed += InterstitialClosedHandle;
		AdRequest request = new AdRequest.Builder().Build();
		interstitial.LoadAd(request);
	}

	private void InterstitialClosedHandle(object sender, EventArgs e)
	{
		isInterstitialClose = true;
		// A shown interstitial has already been replaced by ShowInterstitial, so the closed one
		// is released here.
		((InterstitialAd)sender).Destroy();
	}

	private void LoadRewardedVideoAd()
	{
		videoView = RewardBasedVideoAd.Instance;
		// The instance is shared and this runs again on every close, so the handlers come off
		// before they go on and each stays subscribed once.
		videoView.OnAdRewarded -= VideoHandelReward;
		videoView.OnAdClosed -= VideoAdClosed;
		videoView.OnAdRewarded += VideoHandelReward;
		videoView.OnAdClosed += VideoAdClosed;
		AdRequest request = new AdRequest.Builder().Build();
		videoView.LoadAd(request, _videoId);
	}

	public void VideoHandelReward(object sender, Reward args)
	{
		isRewardActive = true;
		print("-------------------VIDEO REWARD----------------------");
	}

	public void VideoAdClosed(object sender, EventArgs args)
	{
		// Each time the rewarded video closes, another is loaded so the next ShowRewardedVideo has
		// one ready.
		LoadRewardedVideoAd();
		print("-------------------VIDEO CLOSED----------------------");
	}

	public void ShowInterstitial()
	{
		if (interstitial.IsLoaded())
		{
			interstitial.Show();
		}
		else
		{
			interstitial.Destroy();
		}
		// A new interstitial is requested on every call, even when the current one was not loaded
		// yet; that one is destroyed above, and a shown one when it closes.
		RequestInterstitial();
	}

	public void ShowRewardedVideo()
	{
		if (videoView.IsLoaded())
		{
			// When no video is loaded, nothing is shown and no reward is granted.
			videoView.Show();
		}
	}
	void RewardedVideoManager()
	{
		// Needs a Challenge8 in the scene. Without one, FindObjectOfType returns null and this
		// throws.
		FindObjectOfType<Challenge8>().AdsContinueGame();
	}

	void CloseInterstitial()
	{
		LevelComplite_Manager levelComplite = FindObjectOfType<LevelComplite_Manager>();
		if (levelComplite != null)
		{
			levelComplite.CloseIntertitial();
		}
	}
}
