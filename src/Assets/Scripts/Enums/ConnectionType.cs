/// <summary>
/// Three connection modes, Normal, Backwards and Careful; Normal equals zero.
/// </summary>
public enum ConnectionType
{
	Normal,
	Backwards,
	Careful
}
