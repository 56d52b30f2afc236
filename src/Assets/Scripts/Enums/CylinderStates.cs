/// <summary>
/// Whether a cylinder is Inside or Outside, Inside being zero.
/// </summary>
public enum CylinderStates
{
	Inside,
	Outside
}
