/// <summary>
/// Ramp sections in order, AscendingPart, CentralPart, then DescendingPart, numbered zero to two.
/// </summary>
public enum RampObstaclesStates
{
	AscendingPart,
	CentralPart,
	DescendingPart
}
