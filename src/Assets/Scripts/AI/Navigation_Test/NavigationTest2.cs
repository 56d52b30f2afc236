/*
 * Drives a Wheelchair along a waypoint path with no player input. Start and OnEnable disable any
 * WheelchairController, set speed limits from DebugMaxSpeed, and ask Navigator for a depth-first
 * path from the nearest waypoint to Target, handing it to the steering component. Each Update,
 * readInputs turns the steering force into throttle and steer, choosing a strategy by the current
 * connection type, and then the chair is translated and rotated. MatchControl's start and finish
 * events toggle enabled.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SlalomSteeringBehavioursComponent))]
[RequireComponent(typeof(Navigator))]
[RequireComponent(typeof(Wheelchair))]
public class NavigationTest2 : MonoBehaviour 
{	
	public Waypoint Target;

	public AIDecisions DecisionType;

	public float HeuristicAngleWeight = 1.5f;
	/// <summary>
	/// Angles in degrees: inside DirectionAngleError no steering is applied, past StopAngle a
	/// normal connection turns in place, and a backwards connection reverses only when the force
	/// lies beyond BackwardsAngle from forward.
	/// </summary>
	public float DirectionAngleError = 10.0f;
	public float StopAngle = 35.0f;
	public float BackwardsAngle = 150.0f;

	public float DebugMaxSpeed = 20.0f;
	/// <summary>
	/// Rebuilt every frame by readInputs: throttle in -1..1 scales the forward or backward speed
	/// limit, and steer in -1..1 goes to Wheelchair.Rotate.
	/// </summary>
	protected float throttle;
	protected float steer;

	protected float currentSpeed;
	protected float currentMaxSpeed;

	SlalomSteeringBehavioursComponent steeringBehaviours;
	Navigator navigator;

	Vector3 steeringForce;

	Wheelchair wheelchair;

	public float CurrentSpeed
	{
		get
		{
			return currentSpeed;
		}
	}

	void Awake()
	{
		GameManager.Instance.ChangeState(GameManager.GameStates.SinglePlayerQualifyingMatch);
		
		MatchControl mControl = FindObjectOfType(typeof(MatchControl)) as MatchControl;
		
		if (mControl)
		{
			mControl.OnStartMatch += new GameNotification(OnMatch_Started);
			mControl.OnFinishMatch += new GameNotification(OnMatch_Finished);
		}
	}

	void OnDestroy()
	{
		MatchControl mControl = FindObjectOfType(typeof(MatchControl)) as MatchControl;

		if (mControl)
		{
			mControl.OnStartMatch -= new GameNotification(OnMatch_Started);
			mControl.OnFinishMatch -= new GameNotification(OnMatch_Finished);
		}
	}

	protected void Start ()
	{
		if (!gameObject.active)
		{
			return;
		}

		WheelchairController player1 = this.GetComponent<WheelchairController>();

		if (player1)
		{
			player1.ControlledWheelchair = wheelchair;
			player1.enabled = false;
		}

		wheelchair = GetComponent<Wheelchair>();

		wheelchair.MaxForwardSpeed = WheelchairController.kilometerHour2MeterSeconds(DebugMaxSpeed);
		// The backward limit is half the forward one, so throttle -1 reverses at half the speed of
		// throttle 1.
		wheelchair.MaxBackwardSpeed = wheelchair.MaxForwardSpeed * 0.5f;

		wheelchair.RotationPivot = wheelchair.RotationRearPivot;

		steeringBehaviours = GetComponent<SlalomSteeringBehavioursComponent>();
		navigator = GetComponent<Navigator>();

		Waypoint start = navigator.NearestWaypoint(wheelchair.gameObject);
		bool found;
		steeringBehaviours.CurrentPath = navigator.GetPathDFS(start, Target, new List<Waypoint>(), out found);
		steeringBehaviours.FollowPath = true;
	}

	protected void stopAndGoInputs()
	{
		Debug.Log("Steering force : " + steeringForce.magnitude);
		
		throttle = Mathf.Clamp(steeringForce.magnitude, 0.0f, 1.0f);
		
		float dot = Vector3.Dot(wheelchair.transform.forward, steeringForce.normalized);
		
		float cross = Vector3.Cross(wheelchair.transform.forward, steeringForce.normalized).y;
		
		// Signed angle to the force. Example: 20° off gives dot ≈ 0.94 and steer ≈ ±(1 − 0.94)/2 =
		// ±0.03 at full throttle, while 60°, past the default 35° StopAngle, gives throttle 0 and
		// steer ±1.
		float angle = Mathf.Atan2(cross, dot) * Mathf.Rad2Deg;
		
		if (Mathf.Abs(angle) > DirectionAngleError)
		{
			
			steer = (dot - 1) * -0.5f * Mathf.Sign(angle);
			
			if (Mathf.Abs(angle) > StopAngle)
			{
				throttle = 0.0f;
				steer = Mathf.Sign(angle);
			}
		}
	}
	
	protected void backwardsInputs()
	{
		throttle = Mathf.Clamp(steeringForce.magnitude, 0.0f, 1.0f);
		
		float dot = Vector3.Dot(steeringForce.normalized, wheelchair.transform.forward);
		
		float cross = Vector3.Cross(steeringForce.normalized, wheelchair.transform.forward).y;
		
		float angle = Mathf.Atan2(cross, dot) * Mathf.Rad2Deg;
		
		// With the default 150°, dot must be below about −0.87 to reverse; otherwise the chair
		// turns in place with steer (dot+1)/2. The cross operands are swapped relative to
		// stopAndGoInputs, which flips the angle's sign.
		if (dot < Mathf.Cos(BackwardsAngle * Mathf.Deg2Rad))
		{
			if (dot > Mathf.Cos((180.0f - DirectionAngleError) * Mathf.Deg2Rad))
			{
				steer = (dot - 1) * -0.5f * Mathf.Sign(angle);
			} 
			
			throttle *= -1.0f;
		}
		else
		{
			steer = (dot + 1) * 0.5f * Mathf.Sign(angle);
			
			throttle = 0.0f;
		}
	}

	private void readInputs (float elapsedTime) 
	{        
		// Reset our inputs.
		throttle = 0.0f;
		steer = 0.0f;
		
		steeringForce = steeringBehaviours.CalculateForward(elapsedTime);
		
		if (steeringBehaviours.CurrentPath != null)
		{
			// Other connection types leave throttle and steer at zero, so the chair stands still.
			switch (steeringBehaviours.CurrentPath.CurrentConnection().ConnectionType)
			{
			case ConnectionType.Normal:
				stopAndGoInputs();
				break;
			case ConnectionType.Backwards:
				backwardsInputs();
				break;
			}
		}
	}

	// Issue any actual movement...
	private void Update() 
	{
		// Read the player's inputs.
		readInputs(Time.deltaTime);
		
		if (throttle >= 0.0f)
		{
			currentSpeed = throttle * wheelchair.MaxForwardSpeed;
		}
		else
		{
			currentSpeed = throttle * wheelchair.MaxBackwardSpeed;
		}
			
		Debug.Log("Current speed: " + currentSpeed + ", MaxSpeed: " + wheelchair.MaxForwardSpeed);
			
		wheelchair.Translate(Vector3.forward, currentSpeed, Time.deltaTime);
			
		wheelchair.Rotate(Vector3.up, steer, Time.deltaTime);
	}
	
	private void OnEnable()
	{
		if (!gameObject.active)
		{
			return;
		}
		
		wheelchair = GetComponent<Wheelchair>();
		
		WheelchairController player1 = this.GetComponent<WheelchairController>();
		
		if (player1)
		{
			player1.ControlledWheelchair = wheelchair;
			player1.enabled = false;
		}
		
		wheelchair.MaxForwardSpeed = WheelchairController.kilometerHour2MeterSeconds(DebugMaxSpeed);
		wheelchair.MaxBackwardSpeed = wheelchair.MaxForwardSpeed * 0.5f;
		
		wheelchair.RotationPivot = wheelchair.RotationRearPivot;
		
		steeringBehaviours = GetComponent<SlalomSteeringBehavioursComponent>();
		navigator = GetComponent<Navigator>();
		
		Waypoint start = navigator.NearestWaypoint(wheelchair.gameObject);
		bool found;
		// Runs on every enable, including when OnMatch_Started enables the component, so the path
		// is replanned from the current nearest waypoint.
		steeringBehaviours.CurrentPath = navigator.GetPathDFS(start, Target, new List<Waypoint>(), out found);
		steeringBehaviours.FollowPath = true;
	}
	
	void OnMatch_Started()
	{
		if (gameObject.active)
		{
			enabled = true;
		} 
		else 
		{
			enabled = false;
		}
	}
	
	void OnMatch_Finished()
	{
		enabled = false;
	}
}
