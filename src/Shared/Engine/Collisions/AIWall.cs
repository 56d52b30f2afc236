/*
 * Wall for AI probes: tests whether a segment crosses its plane and whether a point lies within
 * its edges.
 */
using UnityEngine;

public class AIWall : DelimiterSlalomPlane
{
	#region Properties
	public Vector3 Normal {
		get {
			return plane.Normal;
		}
	}
	#endregion

	#region Monobehaviours
	protected override void Start ()
	{
		base.Start ();
	}

	#endregion

	#region public methods
	public bool InBounds (Vector3 point)
	{
		// Taken relative to the top-left corner, the point is inside when its dot product with
		// each edge vector lies between 0 and that edge's squared length, e.g. top = (4,0,0) and
		// an offset with x = 2 give 8, within 0..16.
		point -= topleft;
		float dtop = Vector3.Dot (point, top);
		float dleft = Vector3.Dot (point, left);

		return dtop >= 0 && dleft >= 0 && dtop <= top.sqrMagnitude && dleft <= left.sqrMagnitude;
	}

	public bool Intersetcs (Vector3 point, Vector3 direction, float length, out Vector3 intersectionPoint, out float evaluation)
	{
		direction.Normalize ();
		Vector3 pathpoint = point + direction * length;

		intersectionPoint = Vector3.zero;
		evaluation = Evaluate(pathpoint);
		float objecteval = Evaluate (point);

		if (evaluation == 0) {
			intersectionPoint = pathpoint;
			return true;
		}

		if (objecteval == 0) {
			intersectionPoint = point;
			return true;
		}

		// A sign change between the start and end values means the segment crosses, and the hit is
		// reached by stepping -objecteval divided by the direction's component along the normal.
		if (Mathf.Sign (objecteval) != Mathf.Sign (evaluation)) {
			float de = -objecteval / Vector3.Dot (direction, plane.Normal);

			intersectionPoint = point + direction * de;
			return true;
		} 

		return false;
	}
	#endregion
}
