/// <summary>
/// Side of a plane, Positive at zero or Negative at one.
/// </summary>
public enum PlanePart
{
	Positive,
	Negative
}
