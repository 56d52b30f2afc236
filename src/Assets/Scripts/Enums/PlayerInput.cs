/// <summary>
/// Three input schemes, JoystickOrKeyboard zero, Mouse one and OneButton two.
/// </summary>
public enum PlayerInput
{
	JoystickOrKeyboard,
	Mouse,
	OneButton
}
