/// <summary>
/// Turn direction, where Left is zero and Right is one.
/// </summary>
public enum Turn
{
	Left,
	Right
}
