/// <summary>
/// Rotation sense, where ClockWise is zero and AntiClockWise is one.
/// </summary>
public enum Rotation
{
	ClockWise,
	AntiClockWise
}
