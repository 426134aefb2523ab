public enum PackTypes
{
	/// <summary>
	/// NONE is 0, the value of an unset PackTypes field.
	/// </summary>
	NONE,							// DO NOT USE
	MISSION,
	SINGLEPLAYER,
	VSCOMP,
	VSHUMAN,

}
