/// <summary>
/// Manual wheelchair propulsion method, where Hand is zero and Foot is one.
/// </summary>
public enum WheelchairManualDriveType
{
	Hand,
	Foot
}
