// Stand-in for the ad plug-in's request and size types: the members AdvertisingManager uses.
namespace GoogleMobileAds.Api
{
  public class AdSize
  {
    public static readonly AdSize SmartBanner = new AdSize();
  }

  public class AdRequest
  {
    public class Builder
    {
      public AdRequest Build()
      {
        return new AdRequest();
      }
    }
  }
}
