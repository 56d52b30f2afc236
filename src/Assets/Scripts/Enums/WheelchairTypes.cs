/// <summary>
/// Wheelchair kinds, where Electric is zero, the default, and Manual is one.
/// </summary>
public enum WheelchairTypes
{
	Electric,
	Manual
}
