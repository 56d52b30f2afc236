/*
 * Draws an editor gizmo at this object's position, using the chosen color, a sphere or cube shape,
 * and a solid or wire style.
 */
using UnityEngine;

public class GizmoPosition : MonoBehaviour
{
	public enum GizmoPositionColor
	{
		White,
		Black,
		Blue,
		Grey,
		Green,
		Red,
		Yellow
	}

	public enum GizmoPositionShape
	{
		Sphere,
		Cube
	}

	public GizmoPosition.GizmoPositionColor GizmoColor;

	public GizmoPosition.GizmoPositionShape Shape;

	public bool Wired;

	/// <summary>
	/// Used as the radius for the sphere and as the edge length for the cube.
	/// </summary>
	public float Size = 0.1f;

	private void OnDrawGizmos()
	{
		// Each enum value maps to the built-in Unity color of the same name.
		switch (this.GizmoColor)
		{
		case GizmoPosition.GizmoPositionColor.White:
			Gizmos.color = Color.white;
			break;
		case GizmoPosition.GizmoPositionColor.Black:
			Gizmos.color = Color.black;
			break;
		case GizmoPosition.GizmoPositionColor.Blue:
			Gizmos.color = Color.blue;
			break;
		case GizmoPosition.GizmoPositionColor.Grey:
			Gizmos.color = Color.grey;
			break;
		case GizmoPosition.GizmoPositionColor.Green:
			Gizmos.color = Color.green;
			break;
		case GizmoPosition.GizmoPositionColor.Red:
			Gizmos.color = Color.red;
			break;
		case GizmoPosition.GizmoPositionColor.Yellow:
			Gizmos.color = Color.yellow;
			break;
		}
		switch (this.Shape)
		{
		case GizmoPosition.GizmoPositionShape.Sphere:
			if (!this.Wired)
			{
				Gizmos.DrawSphere(base.transform.position, this.Size);
			}
			else
			{
				Gizmos.DrawWireSphere(base.transform.position, this.Size);
			}
			break;
		case GizmoPosition.GizmoPositionShape.Cube:
			if (!this.Wired)
			{
				Gizmos.DrawCube(base.transform.position, new Vector3(this.Size, this.Size, this.Size));
			}
			else
			{
				Gizmos.DrawWireCube(base.transform.position, new Vector3(this.Size, this.Size, this.Size));
			}
			break;
		}
		// The shared Gizmos color is set back to white so that gizmos drawn afterwards by other
		// scripts don't inherit this one's color.
		Gizmos.color = Color.white;
	}
}
