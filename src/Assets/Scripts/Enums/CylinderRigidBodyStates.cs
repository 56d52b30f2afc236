/// <summary>
/// Physical pose of a cylinder body, standing upright or lying down.
/// </summary>
public enum CylinderRigidBodyStates
{
	Standing,
	Lying
}
