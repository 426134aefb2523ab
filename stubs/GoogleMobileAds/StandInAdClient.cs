// Stand-in for the ad network's banner and interstitial client: no network; it logs each call
// and keeps what is shown and loaded.
namespace GoogleMobileAds.Common
{
  using GoogleMobileAds.Api;
  using UnityEngine;

  internal class StandInAdClient : IGoogleMobileAdsBannerClient, IGoogleMobileAdsInterstitialClient
  {
    public bool BannerShown { get; private set; }
    public bool Loaded { get; private set; }
    public int InterstitialsShown { get; private set; }

    public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position)
    {
      Debug.Log("Ads: banner created " + adUnitId);
    }

    public void LoadAd(AdRequest request)
    {
      Debug.Log("Ads: ad loaded");
      // Loading succeeds at once with no request sent, whereas the real client fetches an ad over
      // the network and can fail to load.
      Loaded = true;
    }

    public void ShowBannerView()
    {
      Debug.Log("Ads: banner shown");
      BannerShown = true;
    }

    public void HideBannerView()
    {
      Debug.Log("Ads: banner hidden");
      BannerShown = false;
    }

    public void DestroyBannerView()
    {
      Debug.Log("Ads: banner removed");
      BannerShown = false;
    }

    public void CreateInterstitialAd(string adUnitId)
    {
      Debug.Log("Ads: interstitial created " + adUnitId);
    }

    public bool IsLoaded()
    {
      return Loaded;
    }

    public void ShowInterstitial()
    {
      Debug.Log("Ads: interstitial shown");
      InterstitialsShown++;
      Loaded = false;
    }

    public void DestroyInterstitial()
    {
      Debug.Log("Ads: interstitial removed");
      Loaded = false;
    }
  }
}
