/*
 * Strings WheelchairPatch components into one timeline, using the same scheme as TrajectoryPath,
 * but as a plain MonoBehaviour rather than a patch. BuildTrajectory calculates each valid patch
 * and sums the durations. Interpolate finds the patch and local time for a global time, multiplies
 * in the end rotations of finished patches, and takes the position from the current patch. At
 * least one patch must exist before interpolating.
 */
using UnityEngine;
using System.Collections.Generic;

public class WheelchairTrajectoryPath : MonoBehaviour 
{

	public GameObject[] Patches;
	
	public bool RepeatLoop;
	
	/// <summary>
	/// Has no SerializeField, so BuildTrajectory is the only place it is set.
	/// </summary>
	protected float totalTime;
	public float TotalTime {
		get { return totalTime; }
	}

	protected List<WheelchairPatch> patches = new List<WheelchairPatch>();

	protected Matrix4x4 interpolation = Matrix4x4.identity;

	public virtual void Start()
	{
		BuildTrajectory();
	}
	
	public bool IsInitialized
	{
		get { return patches.Count > 0; }
	}
	
	public Quaternion InitialRotation
	{
		get { return patches[0].InitialPoint.transform.rotation; }
	}
	
	public void BuildTrajectory()
	{
		if(Patches != null)
		{
			patches.Clear();
			totalTime = 0;
			WheelchairPatch patch;
			for(int i = 0; i < Patches.Length; i++)
			{
				// Entries without a WheelchairPatch are skipped without any log.
				patch = Patches[i] ? Patches[i].GetComponent<WheelchairPatch>() : null;				
				if(patch != null)
				{
					patch.Calculate();
					patches.Add(patch);
				}
			}
			for(int i = 0; i < patches.Count; i++)
			{
				totalTime += patches[i].TotalTime;
			}
		}
	}

	/// <summary>
	/// Uses the same quaternion-to-matrix conversion as TrajectoryPath, with the translation in the
	/// last column.
	/// </summary>
	public virtual Matrix4x4 Interpolate (float time)
	{
		// row zero
		Vector3 position;
		Quaternion rotation = Interpolate(time, out position);
		interpolation[0,0] = 1 - 2 * rotation.y * rotation.y - 2 * rotation.z * rotation.z;
		interpolation[0,1] = 2 * rotation.x * rotation.y - 2 * rotation.z * rotation.w;
		interpolation[0,2] = 2 * rotation.x * rotation.z + 2 * rotation.y * rotation.w;
		interpolation[0,3] = position.x;
		// row one
		interpolation[1,0] = 2 * rotation.x * rotation.y + 2 * rotation.z * rotation.w;
		interpolation[1,1] = 1 - 2 * rotation.x * rotation.x - 2 * rotation.z * rotation.z;
		interpolation[1,2] = 2 * rotation.y * rotation.z - 2 * rotation.x * rotation.w;
		interpolation[1,3] = position.y;
		//row two
		interpolation[2,0] = 2 * rotation.x * rotation.z - 2 * rotation.y * rotation.w;
		interpolation[2,1] = 2 * rotation.y * rotation.z + 2 * rotation.x * rotation.w;
		interpolation[2,2] = 1 - 2 * rotation.x * rotation.x - 2 * rotation.y * rotation.y;
		interpolation[2,3] = position.z;
		return interpolation;
	}
	
	public virtual Quaternion Interpolate (float time, out Vector3 position)
	{
		Quaternion rotation = Quaternion.identity;
		position = Vector3.zero;
		
		float localTime = 0;
		int patchIndex = 0;
		// Uses a strict > and doesn't clamp negative times. Time equal to totalTime goes through
		// the walk and ends at the last patch's end. A negative time reaches the first patch as a
		// negative local time.
		if (time > totalTime) 
		{
			if(!RepeatLoop)
			{
				patchIndex = patches.Count - 1;
				localTime = patches[patchIndex].TotalTime;
				// full trajectory
				for(int i = 0; i < patchIndex; i++)
				{
					rotation = patches[i].Interpolate(patches[i].TotalTime, out position) * rotation;
				}
			} else {
				// For example, with totalTime 5 and time 12, this wraps to 2.
				time %= totalTime;
				return Interpolate(time, out position);
			}
		} else {
			// patch only
			float offset = 0;
			for(	int i = 0; 
					i < patches.Count; 
					i++)
			{
				patchIndex = i;
				// Boundary times go to the earlier patch. With durations 2 and 3, time 4 gives
				// patch 1 at local 2.
				if(time <= patches[i].TotalTime + offset)
				{
					localTime = time - offset;
					break;
				}
				offset += patches[i].TotalTime;
				rotation = patches[i].Interpolate(patches[i].TotalTime, out position) * rotation;
			}
		}
		// Only this patch's position is returned, and the earlier calls served only to collect
		// their rotations.
		rotation = patches[patchIndex].Interpolate(localTime, out position) * rotation;
		return rotation;
	}
}
