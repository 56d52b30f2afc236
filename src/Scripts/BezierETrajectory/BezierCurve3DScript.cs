/*
 * Ties a 3D Bezier curve to the patch's start and end objects. Calculate copies their world
 * positions and the two control points into the curve at that moment, so the curve does not follow
 * the objects if they move later. The Interpolate overloads return the curve point either as a
 * translation matrix or as an out position with identity rotation. Before Calculate succeeds, they
 * return identity and zero.
 */
using UnityEngine;

public class BezierCurve3DScript : BezierCurveScript
{
	[SerializeField][HideInInspector()]
	protected BezierCurve3D curve = new BezierCurve3D();

	public BezierCurve3DScript()
	{}

	public override bool Calculate()
	{
		if(InitialPoint != null && FinalPoint != null)
		{
			// Requires both endpoint objects to be present; otherwise init stays unchanged and
			// false is returned.
			curve.Calculate(InitialPoint.transform.position, FinalPoint.transform.position, ControlPoint1, ControlPoint2, this.totalTime);
			init = true;
			return true;
		}
		return false;
	}

	public override Matrix4x4 Interpolate (float time)
	{
		Vector3 pos = Vector3.zero;
		Matrix4x4 tempMatrix = Matrix4x4.identity;
		if(init) {
			pos = this.curve.Interpolate(time);
			// Only the translation column is written; the rotation block stays identity.
			tempMatrix[0,3] = pos.x;
			tempMatrix[1,3] = pos.y;
			tempMatrix[2,3] = pos.z;
		}

		return tempMatrix;
	}

	public override void ResetControlPoints ()
	{
		// Places the controls at 0.33 and 0.66 of the straight segment from start to end, so the
		// curve starts out close to a straight line. Both endpoint objects must be set.
		ControlPoint1 = InitialPoint.transform.position + (FinalPoint.transform.position - InitialPoint.transform.position) * 0.33f;
		ControlPoint2 = InitialPoint.transform.position + (FinalPoint.transform.position - InitialPoint.transform.position) * 0.66f;
	}

	public override Quaternion Interpolate (float time, out Vector3 position)
	{
		position = Vector3.zero;
		Quaternion tempRotation = Quaternion.identity;
		if(init) {
			position = this.curve.Interpolate(time);
		}
		
		return tempRotation;
	}
}
