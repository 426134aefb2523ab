// Stand-in for the ad plug-in's request and size types: the members AdvertisingManager uses.
namespace GoogleMobileAds.Api
{
  public class AdSize
  {
    public static readonly AdSize SmartBanner = new AdSize(0, 0);

    public int Width { get; private set; }
    public int Height { get; private set; }

    public AdSize(int width, int height)
    {
      Width = width;
      Height = height;
    }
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
