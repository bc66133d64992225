/*
 * Static helpers for the system language, opening URLs, and calls into the Android Java class
 * com.helper.GameHelper through AndroidJavaClass. The Java-backed helpers need that class on an
 * Android device. The ad wrappers call the test-device getters when MODE_TEST is 1 and treat an
 * empty string as no test device.
 */
using UnityEngine;

public class GameHelper
{
	public static void OpenUrl(string url)
	{
		Application.OpenURL(url);
	}

	public static string GetLanguage()
	{
		// Every language other than Vietnamese falls back to "EN".
		if (Application.systemLanguage == SystemLanguage.Vietnamese)
		{
			return "VI";
		}
		return "EN";
	}

	public static void ShareApp(string url)
	{
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.helper.GameHelper");
		androidJavaClass.CallStatic("ShareText", new object[]
		{
			url
		});
	}

	public static int GetHeightBanner()
	{
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.helper.GameHelper");
		// The string must match the Java method name exactly as spelled there.
		return androidJavaClass.CallStatic<int>("GetHeighBanner", new object[0]);
	}

	public static int GetWidthBanner()
	{
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.helper.GameHelper");
		return androidJavaClass.CallStatic<int>("GetWithBanner", new object[0]);
	}

	public static string GetDeviceTestAdmob()
	{
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.helper.GameHelper");
		// Callers check the returned id's Length to decide whether to register it.
		return androidJavaClass.CallStatic<string>("GetDeviceTestAdmob", new object[0]);
	}

	public static string GetDeviceTestFb()
	{
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.helper.GameHelper");
		return androidJavaClass.CallStatic<string>("GetDeviceTestFb", new object[0]);
	}
}
