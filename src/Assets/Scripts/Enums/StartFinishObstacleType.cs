/// <summary>
/// Distinguishes start-line obstacles from finish-line ones; StartLine is the zero default.
/// </summary>
public enum StartFinishObstacleType
{
	StartLine,
	FinishLine
}
