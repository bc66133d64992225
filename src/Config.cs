/// <summary>
/// Static settings read by the ad wrappers and FirebaseManager: SDK app ids, ad unit and placement
/// ids, and the database URL. MODE_TEST defaults to 0, and only the value 1 enables test-device
/// registration and logging. While FB_REWARD is empty, AdsFacebook skips the rewarded placement.
/// </summary>
public class Config
{
	public static int MODE_TEST;

	public static string ADMOB_ID_APP = "YOUR_ADMOB_APP_ID";

	public static string ADMOB_BANNER = "YOUR_ADMOB_BANNER_ID";

	public static string ADMOB_FULL = "YOUR_ADMOB_INTERSTITIAL_ID";

	public static string ADMOB_REWARD = "YOUR_ADMOB_REWARDED_ID";

	public static string FB_ID_APP = "YOUR_FB_APP_ID";

	public static string FB_BANNER = "YOUR_FB_BANNER_PLACEMENT_ID";

	public static string FB_FULL = "YOUR_FB_INTERSTITIAL_PLACEMENT_ID";

	public static string FB_REWARD = string.Empty;

	public static string UNITY_ID_APP = "YOUR_UNITY_GAME_ID";

	public static string FIREBASE_URL = "https://YOUR_FIREBASE_PROJECT.firebaseio.com/";

	public static string LINK_APP = "https://play.google.com/store/apps/details?id=com.example.game";

	public static int DAY_RW_END = 225;

	public static string GAMEID = "272";

	public static int VERSION = 101;

	public static string PLATFORM = "ANDROID";

	public static string LEADER_ID = string.Empty;
}
