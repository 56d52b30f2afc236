/*
 * Immutable record of one wall hit from a probe segment, set once by the constructor and read
 * through getters.
 */
using UnityEngine;

public struct AIRaycastResult
{
	AIWall wall;
	float penetrationDepth;
	Vector3 intersectionPoint;
	Vector3 start;
	Vector3 end;
	bool intersects;

	public AIRaycastResult (AIWall wall, float depth, Vector3 start, Vector3 end, Vector3 intersectionPoint, bool intersects)
	{
		this.wall = wall;
		this.penetrationDepth = depth;
		this.start = start;
		this.end = end;
		this.intersectionPoint = intersectionPoint;
		this.intersects = intersects;
	}

	/// <summary>
	/// IntersectingWalls builds this as start plus the caller's direction times length, while
	/// Intersetcs normalizes its own copy, so the two ends agree only for a unit direction.
	/// </summary>
	public Vector3 End {
		get {
			return end;
		}
	}

	public Vector3 IntersectionPoint {
		get {
			return intersectionPoint;
		}
	}

	public bool Intersects {
		get {
			return intersects;
		}
	}

	public float PenetrationDepth {
		get {
			return penetrationDepth;
		}
	}

	public Vector3 Start {
		get {
			return start;
		}
	}

	public AIWall Wall {
		get {
			return wall;
		}
	}
}
