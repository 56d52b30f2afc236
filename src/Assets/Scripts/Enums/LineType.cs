public enum LineType
{
	Straight,
	TurnLeft,
	TurnRight
}
