/*
 * Base for AI obstacles: position comes from the transform, and subclasses supply intersection
 * tests, size and center.
 */
using UnityEngine;

public abstract class AIObstacle : MonoBehaviour
{
	public Vector3 Position {
		get {
			return transform.position;
		}
	}

	public abstract bool Intersects (Collider col);

	public abstract bool Intersects (Bounds box, Vector3 position);

	public abstract bool Intersects (IObstacle obstacle);

	public abstract float Size {
		get;
	}
	
	public abstract Vector3 Center {
		get;
	}
}
