/*
 * Bridges Unity code to a Java in-app billing class on Android. Awake stores the component as a
 * static singleton, loads the Java class and keeps the object across scene loads, so it must run
 * before any other method is called. Outgoing requests are static calls into that class. The On...
 * methods parse comma-separated result strings and pass them to the delegate set through
 * setCallback, tagged "Purchase", "Consume" or "InitInventory".
 */
using UnityEngine;

public class InAppBillingPlugin : MonoBehaviour {

	public delegate void Callback(string acition, bool success, string productId);

	/// <summary>
	/// Set in Awake. GetInstance returns null until some instance has woken, and a later Awake
	/// replaces it.
	/// </summary>
	private static InAppBillingPlugin instance;

	private Callback callback;
	private AndroidJavaClass pluginClass;

	public InAppBillingPlugin()
	{
	}

	public static InAppBillingPlugin GetInstance()
	{
		return InAppBillingPlugin.instance;
	}
	
	// Use this for initialization
	void Awake () 
	{
		InAppBillingPlugin.instance = this;
		// This is the only place pluginClass is assigned, so every bridge method below needs Awake
		// to have run first.
		pluginClass = new AndroidJavaClass("de.alretec.inappbilling.InAppBillingPlugin");
		DontDestroyOnLoad(this);
	}

	
	// Use this for initialization
	void Start () 
	{
	}

	public void setCallback(Callback callback)
	{
		this.callback = callback;
	}
	
	public void CreateInAppBilling (string publicKey, bool isDebug)
	{
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		// Passes the activity, this GameObject's name, the public key and the debug flag to
		// createInAppBilling, in that order.
		pluginClass.CallStatic("createInAppBilling", new object[] {currentActivity, gameObject.name, publicKey, isDebug});
	}

	public void PurchaseInApp (string productId, string payload)
	{
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		pluginClass.CallStatic("purchaseInApp", new object[] {productId, payload});
	}

	public bool ConsumePurchase(string productId)
	{
		bool consumed = false;
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		consumed = pluginClass.CallStatic<bool>("consumePurchase", new object[] {productId});
		return consumed;
	}

	// This is not working, because of developer id, which we have to send and check.
	// if needed should be in another class and stored in binary save
	private bool VerifyDeveloperPayload(string payload)
	{
		return true;
	}

	public void OnPurchaseFinished(string message)
	{
		// With no callback set, the message is dropped without being parsed.
		if (callback != null)
		{
			// Field 0 is the product id, field 1 is "true" or "false", and field 2 is the payload.
			// For example, "coins,true,abc" yields callback("Purchase", true, "coins"). Fewer than
			// two fields, or a value in field 1 that is not a boolean, makes parsing throw. Field
			// 2 is read only when field 1 is true.
			string[] parts = message.Split(new[] { "," }, System.StringSplitOptions.None);

			if (bool.Parse(parts[1]))
			{
				if (VerifyDeveloperPayload(parts[2]))
				{
					callback("Purchase", true, parts[0]);
				}
				else
				{
					callback("Purchase", false, parts[0]);
				}
			}
			else
			{
				callback("Purchase", false, parts[0]);
			}
		}
	}

	public void OnConsumeFinished(string message)
	{
		if (callback != null)
		{
			string[] parts = message.Split(new[] { "," }, System.StringSplitOptions.None);
			
			// Same layout without a payload: "coins,false" yields callback("Consume", false,
			// "coins").
			if (bool.Parse(parts[1]))
			{
				callback("Consume", true, parts[0]);
			}
			else
			{
				callback("Consume", false, parts[0]);
			}
		}
		 

	}

	public void OnInitInventory(string message)
	{
		if (callback != null)
		{
			string[] parts = message.Split(new[] { "," }, System.StringSplitOptions.None);
			
			if (bool.Parse(parts[1]))
			{
				// Only the success flag is used, and the product id passed on is empty.
				callback("InitInventory", true, string.Empty);
			}
			else
			{
				callback("InitInventory", false, string.Empty);
			}
		}
	}

	public bool GetProductPrice(string productId)
	{
		return pluginClass.CallStatic<bool> ("getProductTitle", new object[] {productId});
	}

	public bool HasPurchasedProduct(string productId)
	{
		bool imnotsure = false;
		imnotsure = pluginClass.CallStatic<bool> ("hasPurchased", new object[] {productId});
		return imnotsure;
	}

	// Update is called once per frame
	void Update () 
	{
	}

	public void StartPlayStore()
	{
		pluginClass.CallStatic ("startPlayStore");
	}

	//for debugging purposes
	public void ShowMessageBox(string message)
	{
		pluginClass.CallStatic ("showMessageBox", new object[] {message});
	}	
}
