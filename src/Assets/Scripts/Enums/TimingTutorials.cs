/// <summary>
/// Tutorial choices with explicit gaps, since the values skip four and seven, so Ramp is eight and
/// RampD2 is eleven.
/// </summary>
public enum TimingTutorials
{
	Complete,
	StartLine = 1,
	Square180,
	CircledCylinder,
	EightFigure = 5,
	Square360,
	Ramp = 8,
	ReverseGate,
	FinishLine,
	RampD2
}
