/// <summary>
/// Per-player match states, from Starting at zero up to Finished at five.
/// </summary>
public enum PlayerMatchStates
{
	Starting,
	FalseStart,
	OutsideObstacle,
	InsideObstacle,
	Disqualified,
	Finished
}
