/*
 * Drives a Wheelchair along an animated path. After the base positions the target, the current
 * patch's throttle, steer and speed, when it is a WheelchairPatch, go to
 * Wheelchair.UpdateWheelchair. Update is emptied, so the animation advances only when other code
 * calls UpdateAnimation. GetThrottle, GetSteer and GetSpeed look up those values for an arbitrary
 * time and return 0 for patches that aren't WheelchairPatch.
 */
using UnityEngine;

public class WheelchairAnimation : TrajectoryPathAnimation {

	protected Wheelchair target;

	protected float steer;
	protected float throttle;
	protected float speed;

	private WheelchairPatch wpatch;

	protected override void Start ()
	{
		base.Start ();
		// Target must be assigned before Start runs.
		target = Target.GetComponent<Wheelchair>();
	}

	public override void Restart ()
	{		
		base.Restart ();
	}
	
	public override void Stop()
	{
		base.Stop ();
	}


	/// <summary>
	/// Turns off the per-frame self-advance of the base class.
	/// </summary>
	protected override void Update ()
	{
	}

	public override void UpdateAnimation (float elapsedTime)
	{
		base.UpdateAnimation (elapsedTime);
		// Checked after the base call, so on the frame where a non-looping path stops, the
		// wheelchair isn't updated.
		if(isPlaying && target)
		{
			wpatch = patches[currentPatch] as WheelchairPatch;
			if(wpatch)
			{
				steer = wpatch.Steer;
				throttle = wpatch.Throttle;
				speed = wpatch.Speed;
				// At zero elapsed time the wheelchair gets zero time and a speed factor of 1
				// instead of the game speed.
				if(totalElapsed > 0)
				{
					target.UpdateWheelchair(throttle, steer, speed, elapsedTime, GameManager.Instance.GetGameSpeed());
				}
				else
					target.UpdateWheelchair(throttle, steer, speed, 0, 1);
			}
		}
	}

	/// <summary>
	/// Uses a strict &gt;, so time equal to totalTime goes through the walk and lands on the last
	/// patch. The getters share the wpatch field, which UpdateAnimation reassigns before each use.
	/// </summary>
	public float GetThrottle(float time)
	{
		if(time > totalTime)
		{
			if(!RepeatLoop)
			{
				wpatch = patches[patches.Count - 1] as WheelchairPatch;
				if(wpatch)
					return wpatch.Throttle;
				else 
					return 0;
			} else {
				time %= totalTime;
				return GetThrottle(time);
			}
		} else {
			int index = 0;
			float offset = 0;
			for(int i = 0; i < patches.Count; i++)
			{
				index = i;
				// For example, with durations 2 and 3, time 4 selects index 1, and time 2 selects
				// index 0.
				if(time <= patches[i].TotalTime + offset)
					break;
				offset += patches[i].TotalTime;
			}
			wpatch = patches[index] as WheelchairPatch;
			if(wpatch)
				return wpatch.Throttle;
			else 
				return 0;
		}
	}

	/// <summary>
	/// Uses the same lookup and boundary rules as GetThrottle.
	/// </summary>
	public float GetSteer(float time)
	{
		if(time > totalTime)
		{
			if(!RepeatLoop)
			{
				wpatch = patches[patches.Count - 1] as WheelchairPatch;
				if(wpatch)
					return wpatch.Steer;
				else 
					return 0;
			} else {
				time %= totalTime;
				return GetSteer(time);
			}
		} else {
			int index = 0;
			float offset = 0;
			for(int i = 0; i < patches.Count; i++)
			{
				index = i;
				if(time <= patches[i].TotalTime + offset)
					break;
				offset += patches[i].TotalTime;
			}
			wpatch = patches[index] as WheelchairPatch;
			if(wpatch)
				return wpatch.Steer;
			else 
				return 0;
		}
	}

	/// <summary>
	/// Uses the same lookup rules again. Speed has no clamping here or in WheelchairPatch.
	/// </summary>
	public float GetSpeed(float time)
	{
		if(time > totalTime)
		{
			if(!RepeatLoop)
			{
				wpatch = patches[patches.Count - 1] as WheelchairPatch;
				if(wpatch)
					return wpatch.Speed;
				else 
					return 0;
			} else {
				time %= totalTime;
				return GetSpeed(time);
			}
		} else {
			int index = 0;
			float offset = 0;
			for(int i = 0; i < patches.Count; i++)
			{
				index = i;
				if(time <= patches[i].TotalTime + offset)
					break;
				offset += patches[i].TotalTime;
			}
			wpatch = patches[index] as WheelchairPatch;
			if(wpatch)
				return wpatch.Speed;
			else 
				return 0;
		}
	}
}
