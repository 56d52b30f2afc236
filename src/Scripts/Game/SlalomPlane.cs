/*
 * Places a LogicPlane using this object's transform. The serialized local normal is rotated into
 * world space, and the plane passes through the object's position. Recalculate has to run after
 * the transform or normal changes. Start, SetNormal and OnDrawGizmos call it, while Evaluate uses
 * whatever was last computed.
 */
using UnityEngine;

public class SlalomPlane : MonoBehaviour
{
	public float Height = 3.0f;
	public float Width = 3.0f;
	[SerializeField]
	Vector3 normal = Vector3.forward;
	[SerializeField][HideInInspector]
	LogicPlane plane = new LogicPlane();
	
	public SlalomPlane()
	{}

	public Vector3 Normal
	{
		get
		{
			return plane.Normal;
		}
	}
	
	public LogicPlane LPlane
	{
		get
		{
			return plane;
		}
	}
	
	protected virtual void Start()
	{
		Recalculate();
	}
	
	void Update()
	{
	}

	public void SetNormal(Vector3 newNormal)
	{
		normal = newNormal;
		Recalculate();
	}
	
	public void Recalculate()
	{
		// Normalizes the stored field as well, so the inspector value settles to unit length.
		normal = normal.normalized;
		// Converts the local-space normal to world space with the object's rotation.
		plane.Normal = transform.rotation * normal;
		plane.Point = transform.position;
	}

	public float Evaluate(Vector3 pointToEvaluate)
	{
		return plane.Evaluate(pointToEvaluate);
	}

	public float Evaluate(ref Vector3 pointToEvaluate)
	{
		return plane.Evaluate(ref pointToEvaluate);
	}

	/// <summary>
	/// Builds two axes lying in the plane, draws a Width by Height rectangle centred on the plane
	/// point, and draws a unit line along the normal.
	/// </summary>
	protected virtual void OnDrawGizmos()
	{
		Recalculate();
		Vector3 normP;
		Vector3 perp;
		
		// This cross product is zero when the normal lies along the x axis, so up is used as the
		// reference instead.
		normP = Vector3.Cross(Vector3.right, plane.Normal);

		if(normP == Vector3.zero)
		{
			perp = Vector3.Cross(Vector3.up, plane.Normal);
			normP = Quaternion.AngleAxis(-90.0f, perp) * plane.Normal;
			perp = Vector3.Cross(normP, plane.Normal);
		}else{
			perp = Vector3.Cross(normP, plane.Normal);
			// Rotates the normal by -90 degrees about perp, giving an in-plane vector at right
			// angles to perp.
			normP = Quaternion.AngleAxis(-90.0f, perp) * plane.Normal;
		}

		perp.Normalize();
		normP.Normalize();
		
		// The four corners sit at plus or minus half Width along perp and plus or minus half
		// Height along normP.
		Vector3 W = -Width / 2.0f * perp + Height / 2.0f * normP;
		W += plane.Point;
		
		Vector3 X = -Width / 2.0f * perp + -Height / 2.0f * normP;
		X += plane.Point;
		
		Vector3 Y = Width / 2.0f * perp + Height / 2.0f * normP;
		Y += plane.Point;
		
		Vector3 Z = Width / 2.0f * perp + -Height / 2.0f * normP;
		Z += plane.Point;

		Gizmos.DrawLine(W, Y);
		Gizmos.DrawLine(Y, Z);
		Gizmos.DrawLine(Z, X);
		Gizmos.DrawLine(X, W);

		Gizmos.DrawLine(plane.Point, plane.Normal + plane.Point);
	}
}
