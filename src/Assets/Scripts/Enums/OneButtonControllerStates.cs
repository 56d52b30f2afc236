/// <summary>
/// One-button controller phases, Running at zero or ChangingDirection at one.
/// </summary>
public enum OneButtonControllerStates
{
	Running,
	ChangingDirection
}
