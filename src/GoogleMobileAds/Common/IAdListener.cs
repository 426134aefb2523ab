namespace GoogleMobileAds.Common
{
  /// <summary>
  /// This models ad events that the client must implement.
  /// </summary>
  internal interface IAdListener
  {
    /// <summary>
    /// Called when an ad is loaded.
    /// </summary>
    void FireAdLoaded();

    /// <summary>
    /// Called when an ad could not be loaded.
    /// </summary>
    void FireAdFailedToLoad(string message);

    /// <summary>
    /// Called when an ad opens.
    /// </summary>
    void FireAdOpened();

    /// <summary>
    /// Called when the user is about to return to the application after tapping on an ad.
    /// </summary>
    void FireAdClosing();

    /// <summary>
    /// Called when an Ad is about to leave the application.
    /// </summary>
    void FireAdLeftApplication();

    /// <summary>
    /// Called when an Interstitial ad is closed.
    /// </summary>
    void FireAdClosed();
  }
}
