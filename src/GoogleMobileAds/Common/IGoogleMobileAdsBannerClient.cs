namespace GoogleMobileAds.Common
{
  using GoogleMobileAds.Api;

  /// <summary>
  /// This models a BannerView and can be used to load, remove, hide, or show banner ads.
  /// </summary>
  internal interface IGoogleMobileAdsBannerClient
  {
    /// <summary>
    /// Creates an instance of the underlying BannerView.
    /// </summary>
    void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

    /// <summary>
    /// Calls LoadAd on the BannerView instance.
    /// </summary>
    void LoadAd(AdRequest request);

    /// <summary>
    /// Shows the banner view.
    /// </summary>
    void ShowBannerView();

    /// <summary>
    /// Hides the banner view.
    /// </summary>
    void HideBannerView();

    /// <summary>
    /// Destroys the banner.
    /// </summary>
    void DestroyBannerView();
  }
}
