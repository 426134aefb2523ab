public enum MissionType
{
	CollectColors,
	ReachPoint,
	CollectMore,
	CollectColorsCompletely,
	CollectAll,
	/// <summary>
	/// While it stays last, Count equals the number of real mission types: five.
	/// </summary>
	Count					// DO NOT USE (internal use only)
}
