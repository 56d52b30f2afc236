/*
 * Holds a plane in the form n·p + D = 0. Its normal is kept unit length, and setting either Normal
 * or Point recomputes D. Evaluate then returns the signed distance: positive on the side the
 * normal points to, and zero on the plane.
 */
using System;
using UnityEngine;

[System.Serializable]public class LogicPlane
{
	private float D = 0.0f;
	private Vector3 normal = Vector3.forward;
	private Vector3 point;

	public LogicPlane(){}
	
	public Vector3 Normal
	{
		get
		{
			return normal;
		}
		set
		{
			normal = value.normalized; //guarantees normalized value
			Recalculate();
		}
	}
	
	public Vector3 Point
	{
		get
		{
			return point;
		}
		set
		{
			point = value;
			Recalculate();
		}
	}
	
	public void Recalculate()
	{
		// D is the negated dot of normal and point. With normal (0,0,1) and point (0,0,5), D is
		// -5, and evaluating (0,0,7) gives 2.
		D = normal.x * point.x + normal.y * point.y + normal.z * point.z;
		D = -D;
	}

	public float Evaluate(Vector3 pointToEvaluate)
	{
		return (normal.x * pointToEvaluate.x + normal.y * pointToEvaluate.y + normal.z * pointToEvaluate.z + D);
	}

	public float Evaluate(ref Vector3 pointToEvaluate)
	{
		return (normal.x * pointToEvaluate.x + normal.y * pointToEvaluate.y + normal.z * pointToEvaluate.z + D);
	}
}
