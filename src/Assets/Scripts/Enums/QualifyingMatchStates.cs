/// <summary>
/// Qualifying match phases in order, Introducing zero to Finished four.
/// </summary>
public enum QualifyingMatchStates
{
	Introducing,
	Starting,
	FalseStart,
	Running,
	Finished
}
