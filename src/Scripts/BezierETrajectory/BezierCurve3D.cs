/*
 * Same cubic Bezier as the 2D curve but in 3D, with its reciprocal duration also readable through
 * NormFactor. Calculate must run before Interpolate gives a point on the curve; until then the
 * parameter factor is 1 and all points are zero.
 */
using UnityEngine;

[System.Serializable]
public class BezierCurve3D
{
	[SerializeField]
	private Vector3 p0;
	[SerializeField]
	private Vector3 p3;
	[SerializeField]
	private Vector3 c1;
	[SerializeField]
	private Vector3 c2;
	[SerializeField]
	private float time;
	[SerializeField][HideInInspector]
	private float normFactor = 1.0f;

	public BezierCurve3D()
	{}

	public float NormFactor
	{
		get
		{
			return this.normFactor;
		}
	}

	public void Calculate(Vector3 init, Vector3 end, Vector3 control1, Vector3 control2, float totalTime)
	{
		if(totalTime <= 0.0f)
			totalTime = 1.0f;

		this.time = totalTime;
		// Stored as a reciprocal so each evaluation multiplies; with a duration of 4, elapsed time
		// 1 gives t = 0.25.
		this.normFactor = 1/time;

		p0 = init;
		p3 = end;

		c1 = control1;
		c2 = control2;
	}

	public Vector3 Interpolate(float elapsedTime)
	{
		// Clamped so times beyond the duration return the end point.
		if(elapsedTime > time)
			elapsedTime = time;

		elapsedTime *= normFactor;

		Vector3 interp = p0 * Mathf.Pow(1 - elapsedTime, 3) + 
			3 * c1 * elapsedTime * Mathf.Pow((1 - elapsedTime), 2) +
			3 * c2 * elapsedTime *elapsedTime * (1 - elapsedTime) +
			p3 * Mathf.Pow(elapsedTime, 3);

		return interp;
	}
	
	/// <summary>
	/// The rotating trajectory uses this same time-to-parameter mapping to scale its turn angle, so
	/// position and rotation stay in step.
	/// </summary>
	public float GetNormTime(float time)
	{
		if(time > this.time)
			time = this.time;
		return time * normFactor;
	}

}
