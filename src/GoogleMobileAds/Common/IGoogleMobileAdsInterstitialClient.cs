namespace GoogleMobileAds.Common
{
  using GoogleMobileAds.Api;

  /// <summary>
  /// This models an interstitial and can be used to load, show or remove interstitial ads.
  /// </summary>
  internal interface IGoogleMobileAdsInterstitialClient
  {
    /// <summary>
    /// Creates an instance of the underlying InterstitialAd.
    /// </summary>
    void CreateInterstitialAd(string adUnitId);

    /// <summary>
    /// Calls LoadAd on the underlying InterstitialAd instance.
    /// </summary>
    void LoadAd(AdRequest request);

    /// <summary>
    /// Determines whether the interstitial has finished loading.
    /// </summary>
    /// <returns><c>true</c>, if the interstitial has loaded, <c>false</c> otherwise.</returns>
    bool IsLoaded();

    /// <summary>
    /// Shows the interstitial on the screen.
    /// </summary>
    void ShowInterstitial();

    /// <summary>
    /// Destroys the interstitial.
    /// </summary>
    void DestroyInterstitial();
  }
}
