/// <summary>
/// Obstacle progress states from Disabled through Completed, plus WrongExecution as value five.
/// </summary>
public enum ObstacleHighLevelStates
{
	Disabled,
	Inside,
	DoingObstacle,
	FinishingObstacle,
	Completed,
	WrongExecution
}
