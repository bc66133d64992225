// Resets the stand-ins' own state for a fresh world (Engine.Reset).
namespace UnityEngine
{
    internal static class Stand
    {
        internal static void ResetServices()
        {
            Advertisements.Advertisement.isInitialized = false;
            Advertisements.Advertisement.result = Advertisements.ShowResult.Finished;
            Facebook.Unity.FB.IsInitialized = false;
            GoogleMobileAds.Api.RewardBasedVideoAd.instance = null;
            AudienceNetwork.AdSettings.testDevices.Clear();
        }
    }
}
