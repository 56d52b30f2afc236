/// <summary>
/// Single-player match states, seven values from Introducing zero to Finished six.
/// </summary>
public enum SinglePlayerMatchStates
{
	Introducing,
	Starting,
	FalseStart,
	RunningOutsideObstacle,
	RunningInsideObstacle,
	Disqualified,
	Finished
}
