/*
 * Computes a horizontal steering force for a Wheelchair. CalculateForward adds weighted path
 * following, or seek or arrive toward Target when no path is set, then obstacle avoidance and wall
 * avoidance. It zeroes y, can smooth the direction while keeping the magnitude, and clamps the
 * result to MaximumSteeringForce. Path following advances the SlalomPath cursor within
 * WaypointSqDistance of a waypoint and switches from seek to arrive at the last waypoint. Seek and
 * arrive are kept mutually exclusive.
 */
using UnityEngine;

public class SlalomSteeringBehaviours {

	public float FollowPathWeight = 1.0f;
	public float ObstacleAvoidanceWeight = 1.0f;
	public float WallAvoidanceWeight = 1.0f;

	public float DecelerationTweaker = 0.3f;
	public float MinimumDistance = 0.1f;
	private Vector3 target;
	private bool seekOn, arriveOn;

	public float BrakingWeight = 0.2f;
    public float FeelersAngles = 45;
	public float FeelersLength = 2.0f;
	private Vector3[] feelers = new Vector3[3];
	private AIObstacle[] obstacles;
	private AIObstacle closestObstacle;

	private AIRaycastResult closestWall;
	private AIRaycastResult[] wallsIntersected;

	public float WaypointSqDistance = 0.1f;

	public int NumSamplesToSmooth = 1;
	private SlalomPath path;
	private Vector3Smoother smoother;
	public float MaximumSteeringForce = 100;
	public bool FollowPath = true;
	public bool ObstacleAvoidance = true;
	public bool WallAvoidance = true;
	public bool Smooth = true;

	private Wheelchair vehicle;

	public SlalomSteeringBehaviours( Wheelchair vehicle ) {
		this.vehicle = vehicle;
		// The field initializer has just set NumSamplesToSmooth to 1, so the smoother is built
		// with one sample. Changing the field afterwards does not rebuild the smoother.
		NumSamplesToSmooth = Mathf.Clamp( NumSamplesToSmooth, 1, NumSamplesToSmooth );
		smoother = new Vector3Smoother( NumSamplesToSmooth );
	}

	public Vector3 Target {
		get {
			return target;
		}
		set {
			target = value;
        }
	}

	public bool SeekTarget {
		get {
			return seekOn;
		}
		set {
			// Turning seek on turns arrive off; ArriveTarget does the reverse.
			seekOn = value;
			if (seekOn) {
				arriveOn = false;
			}
		}
	}

	public bool ArriveTarget {
		get {
			return arriveOn;
		}
		set {
			arriveOn = value;
			if (arriveOn) {
				seekOn = false;
			}
		}
    }

	public SlalomPath CurrentPath {
		get {
			return path;
		}
		set {
			path = value;
		}
	}

	public Vector3 CalculateForward( float elapsedTime ) {
		Vector3 steeringForce = Vector3.zero;
		// A path takes precedence over Target. The arrive force is not scaled by FollowPathWeight.
		if (FollowPath && path != null) {
			steeringForce += SimpleForwardFollowPath() * FollowPathWeight;
		} else {
			if (seekOn) {
				steeringForce += SeekForward( target ) * FollowPathWeight;
			} else if (arriveOn) {
                steeringForce += ArriveForward( target, Deceleration.Normal );
			}
		}
		
		if (ObstacleAvoidance) {
			steeringForce += ForwardObstacleAvoidance() * ObstacleAvoidanceWeight;
		}

		if (WallAvoidance) {
			steeringForce += ForwardWallAvoidance() * WallAvoidanceWeight;
		}

		steeringForce.y = 0;

		if (Smooth) {
            // For a force of (3, 0, 4) the magnitude is 5: only the unit direction is averaged,
            // then it is scaled back to 5.
            float force = steeringForce.magnitude;
            smoother.AddValue( steeringForce.normalized );
            steeringForce = smoother.Smooth()*force;
        }

		steeringForce = Vector3.ClampMagnitude( steeringForce, MaximumSteeringForce );
		return steeringForce;
    }

	public Vector3 CalculateBackward( float elapsedTime ) {
		return Vector3.zero;
	}

	public Vector3 SeekForward( Vector3 Target ) {
		// The force is the desired velocity at full speed toward the target minus the current
		// velocity along forward, with y dropped from both.
		Vector3 vDesiredVelocity = (Target - vehicle.transform.position).normalized * vehicle.MaxForwardSpeed;
		vDesiredVelocity.y = 0;
		Vector3 vCurrentVelocity = vehicle.transform.forward * vehicle.CurrentSpeed;
		vCurrentVelocity.y = 0;
		return (vDesiredVelocity - vCurrentVelocity);
    }

	public Vector3 SeekBackward( Vector3 Target ) {
		// The desired velocity here points from the target toward the vehicle.
		Vector3 vDesiredVelocity = (vehicle.transform.position - Target).normalized * vehicle.MaxBackwardSpeed;
		vDesiredVelocity.y = 0;
		Vector3 vCurrentVelocity = vehicle.transform.forward * vehicle.CurrentSpeed; 
		vCurrentVelocity.y = 0;
		return (vDesiredVelocity - vCurrentVelocity);
	}

	public Vector3 ArriveForward( Vector3 Target, Deceleration deceleration ) {
		Vector3 ToTarget = Target - vehicle.transform.position;
		ToTarget.y = 0;
        float dist = ToTarget.magnitude;

		// Inside MinimumDistance no force is produced.
		if (dist > MinimumDistance) {
			// With Normal (2) and DecelerationTweaker 0.3 the divisor is 0.6, so a distance of 3
			// gives speed 5, capped at MaxForwardSpeed.
			float speed = dist / ( ((int)deceleration) * DecelerationTweaker );
			speed = Mathf.Min( speed, vehicle.MaxForwardSpeed );
			// Dividing ToTarget by dist makes a unit vector, so the result has length speed.
			Vector3 DesiredVelocity = ToTarget * speed / dist;
			Vector3 currentVelocity = vehicle.transform.forward * vehicle.CurrentSpeed;
			currentVelocity.y = 0;
			return (DesiredVelocity - currentVelocity);
		}
		return Vector3.zero;
	}

	public Vector3 ForwardWallAvoidance() {
		feelers[0] = vehicle.transform.forward;
		// The side feelers are the forward vector rotated by plus and minus FeelersAngles about
		// the vehicle's up axis.
		feelers[1] = Quaternion.AngleAxis( FeelersAngles, vehicle.transform.up ) * vehicle.transform.forward;
		feelers[2] = Quaternion.AngleAxis( -FeelersAngles, vehicle.transform.up ) * vehicle.transform.forward;

		closestWall = new AIRaycastResult();
		float minDistance = float.MaxValue;
		wallsIntersected = null;
		for (int i = 0; i < feelers.Length; i++) {
			wallsIntersected = AIWorld.Instance.IntersectingWalls( vehicle.transform.position, feelers[i], FeelersLength );
			// Scaling happens after the query, which takes the length as its own argument.
			feelers[i] *= FeelersLength;
			for (int j = 0; j < wallsIntersected.Length; j++) {
				float dist = (wallsIntersected[j].IntersectionPoint - wallsIntersected[j].Start).magnitude;
                // Keeps the nearest hit across all three feelers.
                if (dist < minDistance) {
					minDistance = dist;
					closestWall = wallsIntersected[j];
                }
			}
        }

		// A default result has no Wall, meaning nothing was hit. Otherwise the push follows the
		// wall normal, scaled by how far the feeler end passes the wall.
		if (closestWall.Wall != null) {
			Vector3 vOverShoot = closestWall.End - closestWall.IntersectionPoint;
			return closestWall.Wall.Normal * vOverShoot.magnitude;
		}
        
		return Vector3.zero;
	}

	public Vector3 ForwardObstacleAvoidance() {
		closestObstacle = null;
		obstacles = null;
		Vector3 obstacleLocalPos = Vector3.zero;
		Vector3 obstacleLocalPosNew = Vector3.zero;
		float distToClosestObstacle = float.MaxValue;
		bool obstaclesAround = false;

		// The query box is centred on the vehicle and has sides of MaxForwardSpeed.
		Bounds aabb = new Bounds( vehicle.transform.position, Vector3.one * vehicle.MaxForwardSpeed );

		obstacles = AIWorld.Instance.IntersectingObstacles( vehicle, aabb, out obstaclesAround );
		if (obstaclesAround) {
			Debug.Log( "Obstacles in my direction" );
			for (int i = 0; i < obstacles.Length; i++) {
				obstacleLocalPosNew = vehicle.transform.InverseTransformPoint( obstacles[i].Position );
				obstacleLocalPosNew.y = vehicle.transform.localPosition.y;
				// Only obstacles ahead, with local z ≥ 0, count, and the nearest by local distance
				// wins.
				if (obstacleLocalPosNew.z >= 0 && obstacleLocalPosNew.magnitude < distToClosestObstacle) {
					closestObstacle = obstacles[i];
					obstacleLocalPos = obstacleLocalPosNew;
					distToClosestObstacle = obstacleLocalPosNew.magnitude;
				}
			}
			if (closestObstacle != null) {
                Debug.Log( "Obstacle local: " + obstacleLocalPos.ToString() );
				Vector3 localSteeringForce = Vector3.zero;
				// The multiplier grows as the obstacle gets closer: with MaxForwardSpeed 4 and z =
				// 1 it is 1 + 4/5 = 1.8, reaching 2 at z = 0.
				float multiplier = 1.0f + (1.0f + vehicle.MaxForwardSpeed - obstacleLocalPos.z) / (1.0f + vehicle.MaxForwardSpeed);
				// Brakes in proportion to the obstacle's local distance ahead.
				localSteeringForce.z = -obstacleLocalPos.z * BrakingWeight;
				localSteeringForce.x = (closestObstacle.Size - obstacleLocalPos.x) * multiplier;
				// Converts the local force back to a world direction.
				return vehicle.transform.TransformDirection( localSteeringForce );
			}
        } else {
			return Vector3.zero;
		}
		return Vector3.zero;
    }

	public Vector3 SimpleForwardFollowPath() {
		if (path == null) {
			return Vector3.zero;
		}
		// Compares squared distance, so WaypointSqDistance is a squared threshold.
		if (((path.CurrentWaypoint().transform.position - vehicle.transform.position).sqrMagnitude < WaypointSqDistance) ) {
			Debug.Log( "Arrive at waypoint" );
			path.SetNextWaypoint();
		}

		// The final waypoint uses arrive so the vehicle slows down; earlier waypoints use seek at
		// full speed.
		if (path.Finished()) {
			Debug.Log( "Going to the last waypoint" );
			return ArriveForward( path.CurrentWaypoint().transform.position, Deceleration.Normal );
		} else {
            Debug.Log( "Going to a waypoint" );
			return SeekForward( path.CurrentWaypoint().transform.position );
		}
	}

	/// <summary>
	/// Each value is a divisor in ArriveForward, so a larger value gives a lower speed.
	/// </summary>
	public enum Deceleration {
		Slow = 3, Normal = 2, Fast = 1
	}
}
