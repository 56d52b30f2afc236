/// <summary>
/// Penalty flag colours, Red being zero and White one.
/// </summary>
public enum PenaltyFlagColor
{
	Red,
	White
}
