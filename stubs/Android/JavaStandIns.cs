// Stand-ins for the Java classes of the Android plug-ins that InAppBillingPlugin and RatePopup
// reach through AndroidJavaClass: the activity holder, the store's billing (which answers
// unpaid) and the rating prompt.
using System.Collections.Generic;
using UnityEngine;

[AndroidJavaStandIn("com.unity3d.player.UnityPlayer")]
public static class UnityPlayerStandIn
{
	public static readonly AndroidJavaObject currentActivity = new AndroidJavaObject("android.app.Activity");
}

// Answers go back to the named game object through SendMessage, as the plug-in does. No
// purchase is ever paid here: only a test's own call to MarkPaid owns a product.
[AndroidJavaStandIn("de.alretec.inappbilling.InAppBillingPlugin")]
public static class BillingStandIn
{
	private static HashSet<string> paid = new HashSet<string>();
	private static string listener;

	public static void MarkPaid(string productId)
	{
		paid.Add(productId);
	}

	private static void Answer(string method, string message)
	{
		GameObject target = GameObject.Find(listener);
		if (target != null)
		{
			target.SendMessage(method, message);
		}
	}

	public static void createInAppBilling(AndroidJavaObject activity, string gameObjectName, string publicKey, bool isDebug)
	{
		listener = gameObjectName;
		Debug.Log("Billing: store opened, inventory loaded");
		Answer("OnInitInventory", "inventory,true");
	}

	public static void purchaseInApp(string productId, string payload)
	{
		bool done = paid.Contains(productId);
		Debug.Log("Billing: purchase " + productId + (done ? " paid" : " not paid"));
		Answer("OnPurchaseFinished", productId + "," + done + "," + payload);
	}

	public static bool consumePurchase(string productId)
	{
		bool consumed = paid.Remove(productId);
		Debug.Log("Billing: consume " + productId + " " + consumed);
		Answer("OnConsumeFinished", productId + "," + consumed);
		return consumed;
	}

	public static bool hasPurchased(string productId)
	{
		return paid.Contains(productId);
	}

	public static void startPlayStore()
	{
		Debug.Log("Billing: store page opened");
	}

	public static void showMessageBox(string message)
	{
		Debug.Log("MessageBox: " + message);
	}
}

[AndroidJavaStandIn("de.alretec.rating.AppRater")]
public static class AppRaterStandIn
{
	public static void app_launched(AndroidJavaObject activity)
	{
		Debug.Log("Rating: app launched");
	}

	public static void showAfterMissionPack(AndroidJavaObject activity)
	{
		Debug.Log("Rating: prompt after the first mission pack");
	}
}
