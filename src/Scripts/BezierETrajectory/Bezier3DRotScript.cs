/*
 * Gives the 3D Bezier trajectory an orientation that turns from the start object's facing to the
 * end object's facing. Calculate computes one angle-axis rotation from the two endpoint rotations
 * as they are at that call. Both Interpolate overloads then scale that angle by the normalized
 * curve time. Until Calculate succeeds and sets init, they return only what the base gives.
 */
using UnityEngine;

public class Bezier3DRotScript : BezierCurve3DScript
{
	float angle;
	Vector3 axis;
	Quaternion rotation;
	
	public Bezier3DRotScript () {
	}

	public override bool Calculate ()
	{
		if(base.Calculate())
		{
			// FromToRotation only aligns the forward vectors and leaves the roll about forward
			// free, so the up vectors are checked next.
			rotation = Quaternion.FromToRotation(InitialPoint.transform.rotation * Vector3.forward, FinalPoint.transform.rotation * Vector3.forward);
			rotation.ToAngleAxis(out angle, out axis);

			// When the carried-over up differs from the final up, the rotation is pre-multiplied
			// by a roll about the final forward. The roll's angle is the angle between the two up
			// vectors, and its sign says whether their cross product points along that forward.
			// Angle and axis are then taken again from the combined rotation.
			Vector3 FinalUpV = FinalPoint.transform.rotation * Vector3.up;
			Vector3 CurrentUpV = rotation * InitialPoint.transform.rotation * Vector3.up;

			/* find the circumstances under which this matches the desired final orientation */
			if(CurrentUpV != FinalUpV)
			{
				//Get the required rotation to correct it, it will be at right angles to the facing
				rotation = Quaternion.AngleAxis(Vector3.Angle (FinalUpV, CurrentUpV) * Mathf.Sign(Vector3.Dot(Vector3.Cross(CurrentUpV, FinalUpV), FinalPoint.transform.forward)), FinalPoint.transform.forward ) * rotation;
				rotation.ToAngleAxis(out angle, out axis);
			}

			return true;
		}
		return false;
	}

	public override Matrix4x4 Interpolate (float time)
	{
		Matrix4x4 TempRot = base.Interpolate(time);
		Quaternion NewRotation = Quaternion.identity;
		if (init) {
			// Normalized time runs from 0 to 1 (clamped at the total time), so a time of 0.5 gives
			// half the total angle about the same axis.
			time = curve.GetNormTime(time);
			NewRotation = Quaternion.AngleAxis(time * angle,axis);
		}
		
		// This is the unit quaternion to rotation matrix formula written into the upper-left 3x3
		// block, keeping the translation column set by the base. Before init, NewRotation is
		// identity and the block stays identity.
		TempRot[0,0] = 1.0f - 2.0f * NewRotation.y * NewRotation.y - 2.0f * NewRotation.z * NewRotation.z;
		TempRot[0,1] = 2.0f * NewRotation.x * NewRotation.y - 2.0f * NewRotation.z * NewRotation.w;
		TempRot[0,2] = 2.0f * NewRotation.x * NewRotation.z + 2.0f * NewRotation.y * NewRotation.w;
		
		TempRot[1,0] = 2.0f * NewRotation.x * NewRotation.y + 2.0f * NewRotation.z * NewRotation.w;
		TempRot[1,1] = 1.0f - 2.0f * NewRotation.x * NewRotation.x - 2.0f * NewRotation.z * NewRotation.z;
		TempRot[1,2] = 2.0f * NewRotation.y * NewRotation.z - 2.0f * NewRotation.x * NewRotation.w;
		
		TempRot[2,0] = 2.0f * NewRotation.x * NewRotation.z - 2.0f * NewRotation.y * NewRotation.w;
		TempRot[2,1] = 2.0f * NewRotation.y * NewRotation.z + 2.0f * NewRotation.x * NewRotation.w;
		TempRot[2,2] = 1.0f - 2.0f * NewRotation.x * NewRotation.x - 2.0f * NewRotation.y * NewRotation.y;
		
		return TempRot;
		
	}

	public override Quaternion Interpolate (float time, out Vector3 position)
	{
		Quaternion tempRotation = base.Interpolate(time, out position);
		
		if(init) {
			time = curve.GetNormTime(time);
			// The base's identity rotation is replaced by the rotation from the start orientation;
			// the start object's own rotation is not applied to it.
			tempRotation = Quaternion.AngleAxis(time * angle, axis);
		}

		return tempRotation;
	}
}
