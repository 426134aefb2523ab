/*
 * Event payload pairing an input kind with its value, such as the Touch that InputManager sends.
 */
using System;

public class InputEvent: EventArgs
{
	public InputEvent(InputTypes _inputtype, object _currentValue)
	{
		InputType = _inputtype;
		CurrentValue = _currentValue;
	}

	public InputTypes InputType {get; internal set;}
	public object     CurrentValue {get; internal set;}
}
