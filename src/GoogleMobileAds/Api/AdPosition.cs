namespace GoogleMobileAds.Api
{
  /// <summary>
  /// The AdPosition enumeration indicates the horizontal and vertical layouts of a BannerView Ad.
  /// </summary>
  public enum AdPosition
  {
    /// <summary>
    /// Indicates that BannerView Ad will be placed at the top of the screen.
    /// </summary>
    Top,

    /// <summary>
    /// Indicates that BannerView Ad will be placed at the bottom of the screen.
    /// </summary>
    Bottom,
  }
}
