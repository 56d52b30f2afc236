/// <summary>
/// Controller motion states; None is zero, the default for unset fields.
/// </summary>
public enum ControllerStates
{
	None,
	Accelerating,
	Decelerating
}
