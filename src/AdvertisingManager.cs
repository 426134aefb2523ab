/*
 * Keeps one lazily created AdvertisingManager that owns a banner and an interstitial client.
 * CreateAdsAndInterstitialsIfNotNoAds builds both unless no-ads is stored, loads the banner and
 * tries to show it; the interstitial is only created there and must be loaded with
 * LoadInterstitial before ShowInterstitial does anything. Every show, hide and load checks for a
 * null client, so after OnDisplayNoAdsResult clears both, these calls do nothing until clients are
 * built again.
 */
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using UnityEngine;

/// <summary>
/// Banner and interstitial ads, none once no-ads is bought.
/// </summary>
public class AdvertisingManager
{
	private const string BANNER_AD_UNIT_ID = "banner-ad-unit";
	private const string INTERSTITIAL_AD_UNIT_ID = "interstitial-ad-unit";

	private static AdvertisingManager instance;

	internal IGoogleMobileAdsBannerClient banner;
	internal IGoogleMobileAdsInterstitialClient interstitial;

	public static AdvertisingManager GetInstance()
	{
		if (instance == null)
		{
			instance = new AdvertisingManager();
		}
		return instance;
	}

	public void CreateAdsAndInterstitialsIfNotNoAds()
	{
		if (StorageManager.isNoAds())
		{
			return;
		}
		banner = new StandInAdClient();
		banner.CreateBannerView(BANNER_AD_UNIT_ID, AdSize.SmartBanner, AdPosition.Bottom);
		banner.LoadAd(new AdRequest.Builder().Build());
		interstitial = new StandInAdClient();
		interstitial.CreateInterstitialAd(INTERSTITIAL_AD_UNIT_ID);
		ShowBannerAd();
	}

	public void ShowBannerAd()
	{
		// The banner shows only while no-ads is not set and GUIBase reports that the current state
		// allows ads.
		if (banner != null && !StorageManager.isNoAds() && GUIBase.getGUIBase().ShowAdsInCurrentState())
		{
			banner.ShowBannerView();
		}
	}

	public void HideBannerAd()
	{
		if (banner != null)
		{
			banner.HideBannerView();
		}
	}

	public void LoadInterstitial()
	{
		if (interstitial != null)
		{
			interstitial.LoadAd(new AdRequest.Builder().Build());
		}
	}

	public void ShowInterstitial()
	{
		if (interstitial != null && interstitial.IsLoaded())
		{
			interstitial.ShowInterstitial();
		}
	}

	/// <summary>
	/// No-ads now holds: the banner and the interstitial are removed.
	/// </summary>
	public void OnDisplayNoAdsResult()
	{
		if (banner != null)
		{
			banner.DestroyBannerView();
			banner = null;
		}
		if (interstitial != null)
		{
			interstitial.DestroyInterstitial();
			interstitial = null;
		}
	}
}
