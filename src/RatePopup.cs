/*
 * Triggers a Java rating prompt class from Unity. Each static method fetches Unity's current
 * Android activity and passes it to a different static method of that class. Nothing is cached, so
 * each call resolves the classes again.
 */
using UnityEngine;

public class RatePopup {

	public static void AppLaunched()
	{
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass activityClass = new AndroidJavaClass("de.alretec.rating.AppRater");
		// Call the static method AppRater::app_launched(AndroidJavaObject activity)
		activityClass.CallStatic("app_launched", currentActivity);
	}

	public static void AfterFirstMP ()
	{
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass activityClass = new AndroidJavaClass("de.alretec.rating.AppRater");
		// Call the static method AppRater::showAfterMissionPack(AndroidJavaObject activity)
		activityClass.CallStatic("showAfterMissionPack", currentActivity);
	}
}
