/*
 * Sphere-shaped AI obstacle whose radius serves as its size and whose center is a serialized
 * offset from the transform position, drawn as a wire sphere in the editor.
 */
using UnityEngine;

public partial class AISphereObstacle : AIObstacle
{
	[SerializeField]
	float radius;
	[SerializeField]
	Vector3 center;

	public AISphereObstacle ()
	{
		radius = 1.0f;
		center = Vector3.zero;
	}

	#region AIObstacle
	public override bool Intersects (Bounds box, Vector3 position)
	{
		return true;
	}

	public override float Size {
		get { return radius; }
	}

	public override Vector3 Center {
		get { return transform.position + center; }
	}
	#endregion

	#region Monobehaviour
	void OnDrawGizmos ()
	{
		Gizmos.DrawWireSphere (Center, radius);
	}
	#endregion
}
