namespace GoogleMobileAds.Api
{
  /// <summary>
  /// The Gender enum indicates the possible sexes of the signed in user.
  /// </summary>
  public enum Gender
  {
    /// <summary>
    /// For cases where the gender is unset or unknown.
    /// </summary>
    Unknown,

    /// <summary>
    /// For indicating the user is male.
    /// </summary>
    Male,

    /// <summary>
    /// For indicating the user is female.
    /// </summary>
    Female,
  }
}
