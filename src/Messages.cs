/*
 * Holds the fixed user-facing strings for purchase confirmations, promo-code entry and sharing,
 * grouped as constants so callers reference one shared text instead of repeating literals.
 */
using UnityEngine;

public class Messages {
	public const string REMOVED_ADS_STR 		            	= "Removed ads from Castle Rush on this device";
	public const string UNLOCKED_LEVELS_5_AND_6_STR             = "Mission packs 5 and 6 now unlocked";
	public const string UNLOCKED_LEVELS_5_AND_6_DEVICE_STR      = "Mission packs 5 and 6 now unlocked on this device";
	public const string UNLOCKED_NO_ADS_AND_LEVELS_5_6_STR      = "Removed ads from Castle Rush and unlocked mission packs 5 and 6 on this device";
	/// <summary>
	/// The {0} slot sits directly after "pack" with no space, so whatever is formatted in must
	/// supply its own suffix or spacing.
	/// </summary>
	public const string UNLOCKED_LEVELS_DEVICE_STR              = "Mission pack{0} now unlocked on this device";
	public const string UNLOCKED_NO_ADS_AND_LEVELS_STR = "Removed ads from Castle Rush and unlocked mission pack{0} on this device";
	public const string PLACEHOLDER_INSERT_PROMOCODE			= "Insert Promocode";
	public const string PROMOCODE_ENTER							= "Enter Promo Code";
	public const string SHARE =  "I am currently playing Castle Rush";
	public const string SHARE_THIS_LEVEL = "I am currently playing this level in Castle Rush:";
}
