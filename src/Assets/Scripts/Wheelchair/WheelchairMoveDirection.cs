/// <summary>
/// Five wheelchair movement directions, with Stopped as the last value, four.
/// </summary>
public enum WheelchairMoveDirection
{
	Forward,
	Backward,
	TurningRight,
	TurningLeft,
	Stopped
}
