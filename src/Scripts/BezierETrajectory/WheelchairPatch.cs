/*
 * A Bezier patch that also carries a throttle, a steer and a speed. Start clamps throttle and
 * steer to [-1, 1] before the base Start runs.
 */
using UnityEngine;

public class WheelchairPatch : Bezier3DRotScript 
{
	public float Throttle;
	public float Steer;

	public float Speed;

	protected override void Start ()
	{
		Steer = Mathf.Clamp(Steer, -1, 1);
		Throttle = Mathf.Clamp(Throttle, -1, 1);
		base.Start ();
	}
}
