/*
 * Plays a TrajectoryPath on a Target object. Each frame Update feeds UpdateAnimation the frame
 * time scaled by the game speed. UpdateAnimation adds it to totalElapsed, rebuilds the accumulated
 * rotation from the first patch, and places the Target. At the end it either stops or restarts,
 * raising PathCompleted in both cases. Pause and Resume only flip isPlaying, and Play resets the
 * progress only when the animation isn't already playing.
 */
using UnityEngine;

public class TrajectoryPathAnimation : TrajectoryPath {

	public GameObject Target;
	
	protected bool isPlaying;
	protected Vector3 position;
	protected float totalElapsed;
	protected float currentPatchElapsedTime;
	protected int currentPatch;
	protected Quaternion accumulatedRotation = Quaternion.identity;

	public bool IsPlaying
	{
		get { return isPlaying; }
	}

	public Quaternion AccumulatedRotation
	{
		get {
			return accumulatedRotation;
		}
	}

	protected override void Start ()
	{
		base.Start ();
	}

	public void Play()
	{
		if(!isPlaying)
		{
			currentPatch = 0;
			totalElapsed = 0;
			currentPatchElapsedTime = 0;
			accumulatedRotation = Quaternion.identity;
			isPlaying = true;
		}
	}

	public void Pause()
	{
		isPlaying = false;
	}
	
	public void Resume()
	{
		isPlaying = true;
	}
	
	public virtual void Stop()
	{
		if(isPlaying)
		{
			isPlaying = false;
			// Snaps progress to the end and poses the Target there before raising PathCompleted.
			totalElapsed = TotalTime;
			currentPatch = patches.Count - 1;
			
			if(Target)
			{
				Vector3 position;
				// The final orientation is the path rotation multiplied by the first patch's
				// initial-point rotation.
				Target.transform.rotation = Interpolate(totalElapsed, out position) * InitialRotation;
				Target.transform.position = position;
			}

			trajectoryEnded();
		}
	}
	
	/// <summary>
	/// Puts the Target at the start pose and leaves it paused, so Play must follow to run again.
	/// </summary>
	public virtual void Restart()
	{
		currentPatch = 0;
		totalElapsed = 0;
		currentPatchElapsedTime = 0;
		accumulatedRotation = Quaternion.identity;
		
		if(Target)
		{
			Vector3 position;
			Target.transform.rotation = Interpolate(0, out position) * InitialRotation;
			Target.transform.position = position;
		}
		isPlaying = false;
	}

	public TrajectoryPatch CurrentPatch
	{
		get {
			return patches[currentPatch];
		}
	}

	protected virtual void Update()
	{
		if(isPlaying)
		{	
			if(Target)
				UpdateAnimation(Time.deltaTime * GameManager.Instance.GetGameSpeed());
		}
	}

	public virtual void UpdateAnimation(float elapsedTime)
	{
		if(isPlaying)
		{
			// Only totalElapsed carries over between calls, and everything else is rebuilt from
			// the start of the path every time.
			accumulatedRotation = Quaternion.identity;
			position = Vector3.zero;
			totalElapsed += elapsedTime;
			currentPatchElapsedTime = 0;
			currentPatch = 0;
			// Overshoot is dropped. For example, with totalTime 5, 4.9 + 0.3 clamps to 5, and a
			// looping run then restarts at 0 rather than 0.2.
			totalElapsed = Mathf.Clamp(totalElapsed, 0, totalTime);
			if (totalElapsed >= totalTime) 
			{
				if(RepeatLoop)
				{
					// Restart clears isPlaying, so the following Play performs a full reset and
					// starts again.
					trajectoryEnded();
					Restart();
					Play();
				} else {
					Stop();
				}
			} else {
				float offset = 0;
				for(int i = 0; i < patches.Count; i++)
				{
					currentPatch = i;
					if(totalElapsed <= patches[i].TotalTime + offset)
					{
						currentPatchElapsedTime = totalElapsed - offset;
						break;
					}
					offset += patches[i].TotalTime;
					accumulatedRotation = patches[i].Interpolate(patches[i].TotalTime, out position) * accumulatedRotation;
				}
				Quaternion rotation = patches[currentPatch].Interpolate(currentPatchElapsedTime, out position);
				accumulatedRotation = rotation * accumulatedRotation;
				// For a nested animation patch, that patch's own Target gets the patch-local
				// rotation, and this Target isn't moved.
				if(patches[currentPatch] is TrajectoryPathAnimation)
				{
					((TrajectoryPathAnimation)patches[currentPatch]).Target.transform.position = position;
					((TrajectoryPathAnimation)patches[currentPatch]).Target.transform.rotation = rotation;
				} else {
					Target.transform.position = position;
					Target.transform.rotation = accumulatedRotation * InitialRotation;
				}
			}
		}
	}
	
	/// <summary>
	/// Raised at every loop end and on Stop.
	/// </summary>
	public event GameNotification PathCompleted;
	protected virtual void trajectoryEnded()
	{
		if(PathCompleted != null)
			PathCompleted();
	}
}
