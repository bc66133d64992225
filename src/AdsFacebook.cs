/*
 * Wraps Facebook Audience Network banner, interstitial and a rewarded placement that is driven
 * through the interstitial API. Each Request method builds one ad object while its field is null,
 * registers it with the AdsManager GameObject, wires callbacks and loads it. The load callbacks
 * set isLoadedFull or isLoadedReward, and the Show methods rely on these flags instead of asking
 * the SDK. A failed banner load hands banner duty to AdMob. Hiding moves the banner off-screen
 * instead of destroying it.
 */
using AudienceNetwork;
using UnityEngine;

public class AdsFacebook
{
	public AdView adView;

	public AdPosition currentAdViewPosition;

	public InterstitialAd interstitialAd;

	public InterstitialAd rewardAd;

	/// <summary>
	/// Set only by the interstitial load callback and cleared when the ad is shown, so it guards
	/// ShowInterstitial against showing an unloaded ad.
	/// </summary>
	public bool isLoadedFull;

	/// <summary>
	/// Same role as isLoadedFull, for the rewarded placement.
	/// </summary>
	public bool isLoadedReward;

	public void RequestBanner()
	{
		// The test device is registered on every call, even when a banner already exists and the
		// method returns early.
		if (Config.MODE_TEST == 1)
		{
			string deviceTestFb = GameHelper.GetDeviceTestFb();
			if (deviceTestFb.Length > 0)
			{
				Debug.Log("=====IdTest FacebookBanner: " + deviceTestFb);
				AdSettings.AddTestDevice(deviceTestFb);
			}
		}
		if (this.adView != null)
		{
			return;
		}
		this.adView = new AdView(Config.FB_BANNER, AdSize.BANNER_HEIGHT_50);
		this.adView.Register(Singleton<AdsManager>.Instance.gameObject);
		this.adView.AdViewDidLoad = delegate
		{
			if (Singleton<AdsManager>.Instance.isShowBanner)
			{
				this.adView.Show(AdPosition.BOTTOM);
			}
			else
			{
				// Vertical position 10000 keeps the loaded banner out of view while isShowBanner
				// is false.
				this.adView.Show(10000.0);
			}
		};
		this.adView.AdViewDidFailWithError = delegate(string error)
		{
			if (Config.MODE_TEST == 1)
			{
				Debug.Log("=====FBBanner Loi: " + error);
			}
			// AdMob becomes the fallback banner, and its own load handler applies isShowBanner.
			// The failed view is then disposed and nulled.
			Singleton<AdsManager>.Instance.theAdsAdmob.RequestBanner();
			this.adView.Dispose();
			this.adView = null;
		};
		this.adView.AdViewWillLogImpression = delegate
		{
		};
		this.adView.AdViewDidClick = delegate
		{
		};
		this.adView.LoadAd();
	}

	public void HideBanner()
	{
		if (this.adView)
		{
			this.currentAdViewPosition = AdPosition.CUSTOM;
			// Moving the banner to y 10000 hides it while keeping the loaded view for a later
			// ShowBanner.
			this.adView.Show(10000.0);
		}
	}

	public bool ShowBanner()
	{
		if (this.adView)
		{
			this.adView.Show(AdPosition.BOTTOM);
			return true;
		}
		return false;
	}

	public void RequestInterstitial()
	{
		if (Config.MODE_TEST == 1)
		{
			string deviceTestFb = GameHelper.GetDeviceTestFb();
			if (deviceTestFb.Length > 0)
			{
				Debug.Log("=====IdTest Facebook Full: " + deviceTestFb);
				AdSettings.AddTestDevice(deviceTestFb);
			}
		}
		if (this.interstitialAd != null)
		{
			return;
		}
		this.interstitialAd = new InterstitialAd(Config.FB_FULL);
		this.interstitialAd.Register(Singleton<AdsManager>.Instance.gameObject);
		this.interstitialAd.InterstitialAdDidLoad = delegate
		{
			this.isLoadedFull = true;
		};
		this.interstitialAd.InterstitialAdDidFailWithError = delegate(string error)
		{
			if (Config.MODE_TEST == 1)
			{
				Debug.Log("=====FBFull Loi: " + error);
			}
			// The load flag stays false, so the next ShowInterstitial call creates a new
			// interstitial.
			this.interstitialAd.Dispose();
			this.interstitialAd = null;
		};
		this.interstitialAd.InterstitialAdWillLogImpression = delegate
		{
		};
		this.interstitialAd.InterstitialAdDidClick = delegate
		{
		};
		this.interstitialAd.InterstitialAdDidClose = delegate
		{
			// Closing disposes the used ad and immediately preloads the next one.
			this.interstitialAd.Dispose();
			this.interstitialAd = null;
			this.RequestInterstitial();
		};
		this.interstitialAd.LoadAd();
	}

	public bool ShowInterstitial()
	{
		if (this.isLoadedFull)
		{
			this.interstitialAd.Show();
			this.isLoadedFull = false;
			return true;
		}
		this.RequestInterstitial();
		return false;
	}

	public void RequestRewardAD()
	{
		if (Config.MODE_TEST == 1)
		{
			string deviceTestFb = GameHelper.GetDeviceTestFb();
			if (deviceTestFb.Length > 0)
			{
				Debug.Log("=====IdTest FacebookReward: " + deviceTestFb);
				AdSettings.AddTestDevice(deviceTestFb);
			}
		}
		// While FB_REWARD is empty, no rewarded object is created and ShowRewardAD keeps returning
		// false.
		if (Config.FB_REWARD.Length == 0)
		{
			return;
		}
		if (this.rewardAd != null)
		{
			return;
		}
		this.rewardAd = new InterstitialAd(Config.FB_REWARD);
		this.rewardAd.Register(Singleton<AdsManager>.Instance.gameObject);
		this.rewardAd.InterstitialAdDidLoad = delegate
		{
			this.isLoadedReward = true;
		};
		this.rewardAd.InterstitialAdDidFailWithError = delegate(string error)
		{
			this.rewardAd.Dispose();
			this.rewardAd = null;
		};
		this.rewardAd.InterstitialAdWillLogImpression = delegate
		{
		};
		this.rewardAd.InterstitialAdDidClick = delegate
		{
		};
		// This placement goes through the interstitial API, which gives no reward event here, so
		// the reward delegate fires when the ad closes. No close delegate is raised by this class.
		this.rewardAd.InterstitialAdDidClose = delegate
		{
			if (AdsManager.OnRewardBasedVideo != null)
			{
				AdsManager.OnRewardBasedVideo();
			}
			this.rewardAd.Dispose();
			this.rewardAd = null;
			this.RequestRewardAD();
		};
		this.rewardAd.LoadAd();
	}

	public bool ShowRewardAD()
	{
		if (this.isLoadedReward)
		{
			// The flag is cleared right away so a second call cannot show the same ad, and the
			// start delegate fires as soon as Show returns.
			this.rewardAd.Show();
			this.isLoadedReward = false;
			if (AdsManager.OnStartBasedVideo != null)
			{
				AdsManager.OnStartBasedVideo();
			}
			return true;
		}
		this.RequestRewardAD();
		return false;
	}
}
