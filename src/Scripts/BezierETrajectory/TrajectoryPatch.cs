using UnityEngine;

[ExecuteInEditMode]
public abstract class TrajectoryPatch : MonoBehaviour {
	
	public GameObject InitialPoint;
	public GameObject FinalPoint;
	
	[SerializeField]
	protected float totalTime;
	
	public float TotalTime {
		get { return totalTime; }
	}

	protected virtual void Awake()
	{
		// resets negative values for total time
		checkCorrectTime();
		Calculate();
	}
	
	protected virtual void Start()
	{
		// resets negative values for total time
		checkCorrectTime();
		Calculate();
	}
	
	/// <summary>
	/// Resets negative values for total time.
	/// </summary>
	protected virtual void checkCorrectTime()
	{
		// A negative duration is flipped rather than rejected. For example, -3 becomes 3.
		totalTime = Mathf.Abs(totalTime);
	}

	public abstract bool Calculate();
	
	public abstract Matrix4x4 Interpolate(float time);
	
	public abstract Quaternion Interpolate(float time, out Vector3 position);
	
	protected virtual float checkCorrectTime(float time)
	{
		time = Mathf.Abs(time);
		return time;
	}
}
