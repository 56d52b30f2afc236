/*
 * Wraps the SlalomPlane on the same object, exposes its Evaluate, and adds a test of whether a
 * point falls inside a Width by Height rectangle on that plane. Awake caches the SlalomPlane.
 * Start then builds the rectangle: an in-plane X/Y basis, four corners around LPlane.Point, and
 * the top and left edge vectors. inBounds shifts a point along the plane normal by its evaluation
 * and measures it against those edges, so the rectangle must be built before any in-bounds query.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(SlalomPlane))]
public class DelimiterSlalomPlane : MonoBehaviour
{
	protected SlalomPlane plane;

	protected Vector3 Y;

	protected Vector3 X;

	protected Vector3 topleft;

	protected Vector3 bottomleft;

	protected Vector3 topright;

	protected Vector3 bottomright;

	protected Vector3 top;

	protected Vector3 left;

	public SlalomPlane SlalomPlane
	{
		get
		{
			return this.plane;
		}
	}

	protected virtual void Awake()
	{
		this.plane = base.gameObject.GetComponent<SlalomPlane>();
	}

	protected virtual void Start()
	{
		this.createBoundingRectangle();
	}

	public float Evaluate(Vector3 pointToEvaluate)
	{
		return this.plane.Evaluate(pointToEvaluate);
	}

	public float Evaluate(Vector3 pointToEvaluate, out bool inBounds)
	{
		// The evaluation is computed once and reused for the bounds test.
		float result = this.plane.Evaluate(pointToEvaluate);
		inBounds = this.inBounds(pointToEvaluate, result);
		return result;
	}

	protected bool inBounds(ref Vector3 point, float evaluation)
	{
		Vector3 projected;
		if (evaluation > 0f)
		{
			projected = point - this.plane.LPlane.Normal * evaluation;
		}
		else if (evaluation < 0f)
		{
			projected = point + this.plane.LPlane.Normal * evaluation;
		}
		else
		{
			projected = point;
		}
		projected -= this.topleft;
		// A dot product with an unnormalized edge runs from 0 to that edge's squared length inside
		// the rectangle. For example, Width 4 gives a top edge of length 4, so a point 1 unit
		// along it gives 4, which lies within 0..16.
		float alongTop = Vector3.Dot(projected, this.top);
		float alongLeft = Vector3.Dot(projected, this.left);
		return alongTop >= 0f && alongLeft >= 0f && alongTop <= this.top.sqrMagnitude && alongLeft <= this.left.sqrMagnitude;
	}

	protected bool inBounds(Vector3 point, float evaluation)
	{
		Vector3 projected;
		if (evaluation > 0f)
		{
			projected = point - this.plane.LPlane.Normal * evaluation;
		}
		else if (evaluation < 0f)
		{
			projected = point + this.plane.LPlane.Normal * evaluation;
		}
		else
		{
			projected = point;
		}
		projected -= this.topleft;
		float alongTop = Vector3.Dot(projected, this.top);
		float alongLeft = Vector3.Dot(projected, this.left);
		return alongTop >= 0f && alongLeft >= 0f && alongTop <= this.top.sqrMagnitude && alongLeft <= this.left.sqrMagnitude;
	}

	protected void createBoundingRectangle()
	{
		// Recalculate runs first so that LPlane's normal and point are current before the basis is
		// derived from them.
		this.plane.Recalculate();
		this.Y = Vector3.Cross(Vector3.right, this.plane.LPlane.Normal);
		// Crossing with world right gives zero when the normal lies along the X axis, so world up
		// is used instead. Either branch ends with X and Y both perpendicular to the normal and to
		// each other.
		if (this.Y == Vector3.zero)
		{
			this.X = Vector3.Cross(Vector3.up, this.plane.LPlane.Normal);
			this.Y = Quaternion.AngleAxis(-90f, this.X) * this.plane.LPlane.Normal;
			this.X = Vector3.Cross(this.Y, this.plane.LPlane.Normal);
		}
		else
		{
			this.X = Vector3.Cross(this.Y, this.plane.LPlane.Normal);
			this.Y = Quaternion.AngleAxis(-90f, this.X) * this.plane.LPlane.Normal;
		}
		this.Y.Normalize();
		this.X.Normalize();
		this.topleft = -this.plane.Width / 2f * this.X + this.plane.Height / 2f * this.Y;
		this.topleft += this.plane.LPlane.Point;
		this.bottomleft = -this.plane.Width / 2f * this.X + -this.plane.Height / 2f * this.Y;
		this.bottomleft += this.plane.LPlane.Point;
		this.topright = this.plane.Width / 2f * this.X + this.plane.Height / 2f * this.Y;
		this.topright += this.plane.LPlane.Point;
		this.bottomright = this.plane.Width / 2f * this.X + -this.plane.Height / 2f * this.Y;
		this.bottomright += this.plane.LPlane.Point;
		this.top = this.topright - this.topleft;
		this.left = this.bottomleft - this.topleft;
	}

	private void OnDrawGizmos()
	{
	}
}
