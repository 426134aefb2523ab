/// <summary>
/// Vertical alignment choices Top, Bottom and Center, numbered 0 to 2.
/// </summary>
public enum VAlignment
{
	Top,
	Bottom,
	Center,
}
