/// <summary>
/// Pivot for wheelchair rotation, RearPivot at zero as the default or FrontPivot.
/// </summary>
public enum WheelchairRotationPivot
{
	RearPivot,
	FrontPivot
}
