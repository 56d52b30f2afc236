using UnityEngine;

public partial class AISphereObstacle
{
	#region AIObstacle
	//The sphere touches the collider's bounds when the bounds' closest point is within the radius
	public override bool Intersects (Collider col)
	{
		// Clamping the centre into the box gives the box point closest to it. Comparing squared
		// distances avoids a square root.
		Vector3 closest = Vector3.Min (Vector3.Max (Center, col.bounds.min), col.bounds.max);
		return (closest - Center).sqrMagnitude <= radius * radius;
	}

	//The other obstacle is taken as a sphere of its Size around its Center
	public override bool Intersects (IObstacle obstacle)
	{
		// For example, radius 1 and Size 2 touch when the centres are at most 3 apart.
		float distance = radius + obstacle.Size;
		return (obstacle.Center - Center).sqrMagnitude <= distance * distance;
	}
	#endregion
}
