/*
 * Routes store billing into saved game state. Start passes OnBillingResult to the plugin as its
 * callback and then opens billing. The button methods start purchases, consumptions or the store
 * page, and every answer comes back through OnBillingResult. On a successful inventory load, each
 * product the plugin reports as owned is applied again; a successful purchase applies the bought
 * product. ApplyPurchase stores the flags, saves them, and tells the ad manager or the event's
 * listeners.
 */
using UnityEngine;

/// <summary>
/// Joins the game to the store's billing through InAppBillingPlugin: buys no-ads and mission
/// packs 5 and 6, and applies only the purchases the store reports as made.
/// </summary>
public class InAppBillingManager : MonoBehaviour {

	public delegate void UnlockMissionPack56Handler();
	public event UnlockMissionPack56Handler UnlockMissionPack56Result;

	public const string PRODUCT_NO_ADS = "no_ads";
	public const string PRODUCT_MISSION_PACK_56 = "mission_pack_5_6";

	// The app's licence key from the store belongs here; this is a placeholder.
	private const string PUBLIC_KEY = "PUBLIC_KEY_PLACEHOLDER";

	/// <summary>
	/// Set in Awake, so GetInstance returns null before any manager has woken, and afterwards
	/// returns the last one to wake.
	/// </summary>
	private static InAppBillingManager instance;

	private InAppBillingPlugin plugin;

	public static InAppBillingManager GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		plugin = InAppBillingPlugin.GetInstance();
		// The callback is set before CreateInAppBilling so that results of the billing opened next
		// can reach OnBillingResult.
		plugin.setCallback(OnBillingResult);
		plugin.CreateInAppBilling(PUBLIC_KEY, false);
	}

	public void ClickBuyNoAdsButton()
	{
		plugin.PurchaseInApp(PRODUCT_NO_ADS, string.Empty);
	}

	public void ClickBuyMissionButton()
	{
		plugin.PurchaseInApp(PRODUCT_MISSION_PACK_56, string.Empty);
	}

	public void ClickRemoveMission56Button()
	{
		// Consumes both products at the store; the flags ApplyPurchase saved are left as they are.
		plugin.ConsumePurchase(PRODUCT_NO_ADS);
		plugin.ConsumePurchase(PRODUCT_MISSION_PACK_56);
	}

	public void ClickCommingSoonButton()
	{
		plugin.StartPlayStore();
	}

	public void ShowMessageBox(string message)
	{
		plugin.ShowMessageBox(message);
	}

	void OnBillingResult(string action, bool success, string productId)
	{
		Debug.Log("Billing " + action + " " + productId + ": " + success);
		// Other actions, a failed inventory load and consume results do nothing beyond the log
		// line.
		if (action == "InitInventory" && success)
		{
			if (plugin.HasPurchasedProduct(PRODUCT_NO_ADS))
			{
				ApplyPurchase(PRODUCT_NO_ADS);
			}
			if (plugin.HasPurchasedProduct(PRODUCT_MISSION_PACK_56))
			{
				ApplyPurchase(PRODUCT_MISSION_PACK_56);
			}
		}
		else if (action == "Purchase")
		{
			if (success)
			{
				ApplyPurchase(productId);
			}
			else
			{
				ShowMessageBox("The purchase was not completed");
			}
		}
	}

	void ApplyPurchase(string productId)
	{
		// A product id that matches neither constant is ignored.
		if (productId == PRODUCT_NO_ADS)
		{
			StorageManager.setNoAds(true);
			StorageManager.save();
			AdvertisingManager.GetInstance().OnDisplayNoAdsResult();
		}
		else if (productId == PRODUCT_MISSION_PACK_56)
		{
			StorageManager.setMissionPackUnlocked(5, true);
			StorageManager.setMissionPackUnlocked(6, true);
			StorageManager.save();
			// When no listener is attached, the event is skipped; packs 5 and 6 are saved either
			// way.
			if (UnlockMissionPack56Result != null)
			{
				UnlockMissionPack56Result();
			}
		}
	}
}
