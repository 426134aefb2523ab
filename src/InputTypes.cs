/// <summary>
/// Three kinds of touch input: a touch, a slide or a flick.
/// </summary>
public enum InputTypes
{
	TOUCHED,
	SLIDED,
	FLICKED
}
