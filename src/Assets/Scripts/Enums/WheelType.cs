/// <summary>
/// Identifies the four wheels, the front pair zero and one, the rear pair two and three.
/// </summary>
public enum WheelType
{
	FrontLeft,
	FrontRight,
	RearLeft,
	RearRight
}
