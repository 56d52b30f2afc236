/*
 * Evaluates a 2D cubic Bezier curve against elapsed time. Calculate stores the two end points, the
 * two control points and the duration. Interpolate and GetNormTime turn time into the curve
 * parameter by multiplying by the stored reciprocal of the duration.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BezierCurve
{
	[SerializeField]
	private Vector2 p0;
	[SerializeField]
	private Vector2 p3;
	[SerializeField]
	private Vector2 c1;
	[SerializeField]
	private Vector2 c2;
	[SerializeField]
	private float time;
	[SerializeField][HideInInspector]
	private float normFactor = 1.0f; //speed up calculations

	public BezierCurve()
	{}

	public void Calculate(Vector2 init, Vector2 end, Vector2 control1, Vector2 control2, float totalTime)
	{
		// A zero or negative duration becomes 1, so the division that follows stays finite.
		if(totalTime <= 0.0f)
			totalTime = 1.0f;

		this.time = totalTime;
		this.normFactor = 1/time;

		p0 = init;
		p3 = end;

		c1 = control1;
		c2 = control2;
	}

	public Vector2 Interpolate(float elapsedTime)
	{
		// Times past the duration clamp to the end point, p3.
		if(elapsedTime > time)
			elapsedTime = time;

		elapsedTime *= normFactor;

		// Bernstein form of the cubic; at t = 0.5 the weights of p0, c1, c2 and p3 are 0.125,
		// 0.375, 0.375 and 0.125.
		Vector2 interp = p0 * Mathf.Pow(1 - elapsedTime, 3) + 
			3 * c1 * elapsedTime * Mathf.Pow((1 - elapsedTime), 2) +
			3 * c2 * elapsedTime *elapsedTime * (1 - elapsedTime) +
			p3 * Mathf.Pow(elapsedTime, 3);

		return interp;
	}
	
	public float GetNormTime(float time)
	{
		if(time > this.time)
			time = this.time;
		return time * normFactor;
	}
}
