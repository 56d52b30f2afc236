/// <summary>
/// Three ramp zones, Out zero, StraightPart one and TurnPart two.
/// </summary>
public enum RampObstacleD2Zones
{
	Out,
	StraightPart,
	TurnPart
}
