/// <summary>
/// Horizontal alignment choices Left, Right and Center, numbered 0 to 2.
/// </summary>
public enum HAlignment
{
	Left,
	Right,
	Center,
}
