/*
 * A persistent singleton that owns the AdMob, Facebook and Unity ad wrappers, initializes them and
 * chooses which network shows each interstitial or rewarded video. Order lists come from
 * FirebaseManager as codes: "0" AdMob, "1" Facebook, "2" Unity. A rotation counter for each ad
 * kind moves the starting point one step on every call. Banners go through Facebook first, with
 * AdMob as fallback. The static delegates are hooks for game code and are raised by the wrappers.
 */
using System;
using Facebook.Unity;
using UnityEngine;

public class AdsManager : Singleton<AdsManager>
{
	private int countInitialization;

	private int countRewardBasedVideo;

	public AdsAdMob theAdsAdmob;

	public AdsUnity theAdsUnity;

	public AdsFacebook theAdsFacebook;

	[HideInInspector]
	public int indextWaitVideoFull = 3;

	/// <summary>
	/// Read by both banner load callbacks to decide whether a freshly loaded banner is visible.
	/// </summary>
	[HideInInspector]
	public bool isShowBanner;

	/// <summary>
	/// Raised when a reward is earned; the game assigns the handler.
	/// </summary>
	public static DelegateRewardBasedVideo OnRewardBasedVideo;

	public static DelegateRewardBasedVideo OnStartBasedVideo;

	public static DelegateRewardBasedVideo OnCloseBasedVideo;

	private void Awake()
	{
		// The first instance survives scene loads, and any later copy destroys its own GameObject.
		if (Singleton<AdsManager>.instance == null)
		{
			Singleton<AdsManager>.instance = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}
		else if (Singleton<AdsManager>.instance != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void Start()
	{
		// The wrappers are plain objects created here, so they are null until Start has run.
		this.theAdsAdmob = new AdsAdMob();
		this.theAdsFacebook = new AdsFacebook();
		this.theAdsUnity = new AdsUnity();
		this.CallAfterSecond();
	}

	private void CallAfterSecond()
	{
		this.theAdsAdmob.Awake();
		this.theAdsUnity.Start();
		this.theAdsAdmob.RequestInterstitial();
		this.theAdsAdmob.RequestRewardBasedVideo();
		this.theAdsFacebook.RequestInterstitial();
		this.theAdsFacebook.RequestRewardAD();
		// isShowBanner is cleared before requesting, so the banner that loads starts hidden.
		this.HideBanner();
		this.RequestBannerAds();
		// ActivateApp needs an initialized Facebook SDK, so it is called directly or from the Init
		// callback.
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
		}
		else
		{
			FB.Init(delegate
			{
				FB.ActivateApp();
			}, null, null);
		}
	}

	public void ShowInterstitialAds()
	{
		string[] adsOrder;
		if (Singleton<FirebaseManager>.Instance != null)
		{
			if (Singleton<FirebaseManager>.Instance.arrStringFull.Length > 0)
			{
				adsOrder = Singleton<FirebaseManager>.Instance.arrStringFull;
			}
			else
			{
				adsOrder = new string[]
				{
					"1",
					"0"
				};
			}
		}
		else
		{
			adsOrder = new string[]
			{
				"1",
				"0"
			};
		}
		bool isShown = false;
		for (int i = 0; i < adsOrder.Length; i++)
		{
			// Example with order {"1","0"} and countInitialization 1: i=0 tries index 1 ("0"), and
			// i=1 gives 2, which wraps to 0 ("1"). The modulo also keeps the index valid if a
			// remote update shortened the list.
			int index = this.countInitialization + i;
			if (index >= adsOrder.Length)
			{
				index %= adsOrder.Length;
			}
			isShown = this.SelectInterstitialAds(adsOrder[index]);
			if (isShown)
			{
				break;
			}
		}
		// If no network showed an ad, AdMob is asked once more, which also triggers its request.
		if (!isShown)
		{
			this.SelectInterstitialAds("0");
		}
		// The counter advances whether or not an ad was shown, and it resets once it reaches the
		// list length.
		this.countInitialization++;
		if (this.countInitialization >= adsOrder.Length)
		{
			this.countInitialization = 0;
		}
		// Preloads the network the next call will try first. Code "2" has no case here, so Unity
		// is never preloaded.
		this.LoadInterstitialAds(adsOrder[this.countInitialization]);
	}

	private bool SelectInterstitialAds(string numberAds)
	{
		switch (numberAds)
		{
		case "0":
			return this.theAdsAdmob.ShowInterstitial();
		case "1":
			return this.theAdsFacebook.ShowInterstitial();
		case "2":
			return this.theAdsUnity.ShowFullAD();
		default:
			return false;
		}
	}

	private void LoadInterstitialAds(string typeAds)
	{
		switch (typeAds)
		{
		case "0":
			this.theAdsAdmob.RequestInterstitial();
			break;
		case "1":
			this.theAdsFacebook.RequestInterstitial();
			break;
		}
	}

	public void ShowRewardedVideo()
	{
		string[] adsOrder;
		if (Singleton<FirebaseManager>.Instance != null)
		{
			if (Singleton<FirebaseManager>.Instance.arrStringReward.Length > 0)
			{
				adsOrder = Singleton<FirebaseManager>.Instance.arrStringReward;
			}
			else
			{
				adsOrder = new string[]
				{
					"2",
					"0"
				};
			}
		}
		else
		{
			adsOrder = new string[]
			{
				"2",
				"0"
			};
		}
		bool isShown = false;
		for (int i = 0; i < adsOrder.Length; i++)
		{
			// Same rotation as interstitials, using a separate counter and the reward order list.
			int index = this.countRewardBasedVideo + i;
			if (index >= adsOrder.Length)
			{
				index %= adsOrder.Length;
			}
			isShown = this.SelectRewardedVideo(adsOrder[index]);
			if (isShown)
			{
				break;
			}
		}
		if (!isShown)
		{
			isShown = this.SelectRewardedVideo("0");
		}
		this.countRewardBasedVideo++;
		if (this.countRewardBasedVideo >= adsOrder.Length)
		{
			this.countRewardBasedVideo = 0;
		}
		// Preloads the next rewarded network; Unity ("2") is skipped because its readiness is
		// checked at show time.
		this.LoadRewardedVideo(adsOrder[this.countRewardBasedVideo]);
	}

	private bool SelectRewardedVideo(string numberAds)
	{
		switch (numberAds)
		{
		case "0":
			return this.theAdsAdmob.ShowRewardBasedVideo();
		case "1":
			return this.theAdsFacebook.ShowRewardAD();
		case "2":
			return this.theAdsUnity.ShowRewardedAd();
		default:
			return false;
		}
	}

	private void LoadRewardedVideo(string typeAds)
	{
		switch (typeAds)
		{
		case "0":
			this.theAdsAdmob.RequestRewardBasedVideo();
			break;
		case "1":
			this.theAdsFacebook.RequestRewardAD();
			break;
		}
	}

	public void RequestBannerAds()
	{
		this.theAdsFacebook.RequestBanner();
	}

	public void HideBanner()
	{
		this.isShowBanner = false;
		this.theAdsFacebook.HideBanner();
		this.theAdsAdmob.HideBanner();
	}

	public void ShowBanner()
	{
		this.isShowBanner = true;
		// Short-circuit: AdMob is asked only when Facebook has no view. If neither has one, a
		// Facebook banner is requested, and its failure then requests AdMob.
		if (!this.theAdsFacebook.ShowBanner() && !this.theAdsAdmob.ShowBanner())
		{
			this.RequestBannerAds();
		}
	}
}
