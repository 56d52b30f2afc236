/*
 * Abstract base that adds two control points and an init flag to a trajectory patch. Subclasses
 * supply the curve math, and this class handles setup and editor drawing.
 */
using UnityEngine;

public abstract class BezierCurveScript : TrajectoryPatch 
{
	public Vector3 ControlPoint1;
	public Vector3 ControlPoint2;

	protected bool init;

	protected BezierCurveScript()
	{}

	/// <summary>
	/// If either object is null, the earlier endpoints, time and control points stay as they were,
	/// and only the recalculation runs.
	/// </summary>
	public bool Calculate(GameObject start, GameObject end, float time, Vector3 controlPoint1, Vector3 controlPoint2)
	{
		if(start != null && end != null)
		{
			totalTime = checkCorrectTime(time);
			InitialPoint = start;
			FinalPoint = end;
			ControlPoint1 = controlPoint1;
			ControlPoint2 = controlPoint2;
		}
		
		return this.Calculate();
	}

	protected override void checkCorrectTime()
	{
		base.checkCorrectTime();
		// After the base correction, a time of exactly zero becomes 1 so the curves never divide
		// by zero.
		if(totalTime == 0.0f)
		{
			totalTime = 1.0f;
		}
	}

	protected override float checkCorrectTime(float time)
	{
		time = base.checkCorrectTime(time);
		//correct in case of wrong value
		if(time == 0.0f) {
			time = 1.0f;
		}
		return time;
	}

	public abstract void ResetControlPoints();

	/// <summary>
	/// Draws the control polygon in the editor: start to control 1, control 1 to control 2, and
	/// control 2 to end.
	/// </summary>
	void OnDrawGizmos()
	{
		if(InitialPoint != null && FinalPoint != null)
		{
			Gizmos.DrawLine(InitialPoint.transform.position, ControlPoint1);
			Gizmos.DrawLine(ControlPoint1, ControlPoint2);
			Gizmos.DrawLine(ControlPoint2, FinalPoint.transform.position);
		}
	}
}
