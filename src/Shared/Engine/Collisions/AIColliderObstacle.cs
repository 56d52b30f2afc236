/*
 * Adapts the Collider on the same object into an AI obstacle, answering overlap and size queries
 * from that collider's world-space axis-aligned bounds.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class AIColliderObstacle : AIObstacle, IObstacle
{
	#region Monobehaviours
	void Start()
	{

	}

	#endregion

	#region AIObstacle
	public override bool Intersects(Collider col)
	{
		return collider.bounds.Intersects(col.bounds);
	}

	public override bool Intersects(Bounds box, Vector3 position)
	{
		return collider.bounds.Intersects(box) || box.Intersects(collider.bounds);
	}

	public override bool Intersects(IObstacle obstacle)
	{
		return false;
	}

	public override float Size
	{
		get 
		{ 
			// Half the diagonal of the bounds' x-z footprint, e.g. a 6 by 8 box gives sqrt(9 + 16)
			// = 5.
			return Mathf.Sqrt(collider.bounds.size.x * collider.bounds.size.x / 4 + collider.bounds.size.z * collider.bounds.size.z / 4); 
		}
	}

	public override Vector3 Center
	{
		get { return collider.bounds.center; }
	}

	Vector3 IObstacle.Position
	{
		get { return Position; }
	}
	#endregion
}
