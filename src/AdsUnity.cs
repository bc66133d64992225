/*
 * Wraps Unity Ads. It initializes the SDK when the platform supports it and shows the
 * "rewardedVideo" placement for both full-screen and rewarded use. Each show method returns false
 * when the placement isn't ready, so AdsManager can try another network. Only the rewarded path
 * raises AdsManager's delegates.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsUnity
{
	[HideInInspector]
	public bool isShow;

	public void Start()
	{
		if (Advertisement.isSupported)
		{
			// The second argument turns test mode off.
			Advertisement.Initialize(Config.UNITY_ID_APP, false);
		}
	}

	public void ShowVideo()
	{
		Advertisement.Show();
	}

	public bool ShowFullAD()
	{
		// Uses the same placement as rewarded ads, but its result handler is empty, so no reward
		// is given.
		if (Advertisement.IsReady("rewardedVideo"))
		{
			ShowOptions showOptions = new ShowOptions();
			showOptions.resultCallback = new Action<ShowResult>(this.HandleShowResultFull);
			Advertisement.Show("rewardedVideo", showOptions);
			return true;
		}
		return false;
	}

	private void HandleShowResultFull(ShowResult result)
	{
	}

	public bool ShowRewardedAd()
	{
		if (Advertisement.IsReady("rewardedVideo"))
		{
			ShowOptions showOptions = new ShowOptions();
			showOptions.resultCallback = new Action<ShowResult>(this.HandleShowResult);
			Advertisement.Show("rewardedVideo", showOptions);
			// The start delegate fires right after Show, before any result arrives.
			if (AdsManager.OnStartBasedVideo != null)
			{
				AdsManager.OnStartBasedVideo();
			}
			return true;
		}
		return false;
	}

	private void HandleShowResult(ShowResult result)
	{
		// A reward is granted only on Finished. Skipped or Failed results still raise the close
		// delegate.
		if (result == ShowResult.Finished && AdsManager.OnRewardBasedVideo != null)
		{
			AdsManager.OnRewardBasedVideo();
		}
		if (AdsManager.OnCloseBasedVideo != null)
		{
			AdsManager.OnCloseBasedVideo();
		}
	}
}
