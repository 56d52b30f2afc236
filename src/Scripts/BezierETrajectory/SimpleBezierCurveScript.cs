/*
 * Builds a flat cubic Bezier path for one patch. Calculate takes the start point, the end point
 * and the two control points, keeps only their x and z, and hands them to a BezierCurve together
 * with totalTime. Both Interpolate overloads turn the curve's 2D result back into 3D at the start
 * point's height. Calculate must succeed before interpolation because init gates it; until then
 * callers get identity or zero.
 */
using UnityEngine;

public class SimpleBezierCurveScript : BezierCurveScript
{

	private Vector2 p0, p1, c1, c2;
	private float height;
	
	[SerializeField, HideInInspector] 
	protected BezierCurve curve = new BezierCurve();

	public override void ResetControlPoints()
	{
		// Places the control points at about one third and two thirds of the straight XZ line
		// between the end points, leaving their y alone. For example, start x 0 and final x 9
		// gives control x values of 2.97 and 5.94.
		ControlPoint1.x = InitialPoint.transform.position.x + (FinalPoint.transform.position.x - InitialPoint.transform.position.x) * 0.33f;
		ControlPoint1.z = InitialPoint.transform.position.z + (FinalPoint.transform.position.z - InitialPoint.transform.position.z) * 0.33f;
		ControlPoint2.x = InitialPoint.transform.position.x + (FinalPoint.transform.position.x - InitialPoint.transform.position.x) * 0.66f;
		ControlPoint2.z = InitialPoint.transform.position.z + (FinalPoint.transform.position.z - InitialPoint.transform.position.z) * 0.66f;
	}
	
	public override bool Calculate ()
	{
		if(InitialPoint != null && FinalPoint != null)
		{
			// The whole curve stays at the initial point's height, and the final point's y is
			// ignored.
			height = InitialPoint.transform.position.y;
			p0 = new Vector2(InitialPoint.transform.position.x, InitialPoint.transform.position.z);
			p1 = new Vector2(FinalPoint.transform.position.x, FinalPoint.transform.position.z);
			// The Vector2 y component holds world z.
			c1.x = ControlPoint1.x;
			c1.y = ControlPoint1.z;
			c2.x = ControlPoint2.x;
			c2.y = ControlPoint2.z;
			curve.Calculate(p0, p1, c1, c2, totalTime);
			init = true;
			return true;
		}
		return false;
	}

	public override Matrix4x4 Interpolate (float time)
	{
		Vector2 point = Vector2.zero;
		Matrix4x4 mat = Matrix4x4.identity;
		if(init)
		{
			point = curve.Interpolate(time);
			mat[0, 3] = point.x;
			mat[1, 3] = height;
			mat[2, 3] = point.y;
		}
		return mat;
	}

	public override Quaternion Interpolate (float time, out Vector3 position)
	{
		position = Vector3.zero;
		Quaternion rot = Quaternion.identity;
		if(init)
		{
			Vector2 point = curve.Interpolate(time);
			position.x = point.x;
			position.y = height;
			position.z = point.y;
		}
		// Rotation is always identity here, so this patch adds no turn when a path chains it.
		return rot;
	}
}
