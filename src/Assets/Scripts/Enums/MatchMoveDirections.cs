/// <summary>
/// Match movement direction, Forward being zero and Backward one.
/// </summary>
public enum MatchMoveDirections
{
	Forward,
	Backward
}
