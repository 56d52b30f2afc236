/// <summary>
/// Nine obstacle kinds, StartLine zero through ZigZag eight, numbered in sequence.
/// </summary>
public enum ObstacleTypes
{
	StartLine,
	FinishLine,
	Square180,
	CircledCylinder,
	EightFigure,
	Square360,
	Ramp,
	ReverseGate,
	ZigZag
}
