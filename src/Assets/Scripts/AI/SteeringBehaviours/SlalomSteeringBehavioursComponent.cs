/*
 * Builds a horizontal steering vector for a wheelchair by summing weighted behaviours. Path
 * following comes first; seek or arrive toward Target is used only when there is no valid path.
 * Obstacle avoidance reacts to obstacles that AIWorld reports inside a box around the vehicle, and
 * wall avoidance casts three raycast feelers. CalculateForward and CalculateBackward flatten the
 * sum to y = 0, optionally smooth its direction while keeping its length, and clamp it to
 * MaximumSteeringForce. Awake must run first, since it caches the Wheelchair and builds the
 * smoother. The last force, queried obstacles and feeler hits stay in fields for OnDrawGizmos.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Runtime.CompilerServices;

[RequireComponent(typeof(Wheelchair))]
public class SlalomSteeringBehavioursComponent : MonoBehaviour
{
    /// <summary>
    /// Delegate called when a path has been processed.
    /// </summary>
    public event GameNotificationDelegate OnArrive;

    //Seek or arrive targets
    private Vector3 target;

    /// <summary>
    /// Kept mutually exclusive by the SeekTarget and ArriveTarget setters, and read only when path
    /// following is off or the path is null or invalid.
    /// </summary>
    private bool seekOn;
    private bool arriveOn;

    /// <summary>
    /// MyProperty for setting or getting the steering target.
    /// </summary>
    public Vector3 Target
    {
        set { target = value; }
        get { return target; }
    }

    /// <summary>
    /// MyProperty for specifying the seek steering behaviour.
    /// </summary>
    public bool SeekTarget
    {
        set
        {
            seekOn = value;
            // Setting true switches arrive off; setting false leaves arrive untouched, so both
            // flags can be off at once.
            if (value)
                arriveOn = false;
        }
        get { return seekOn; }
    }

    /// <summary>
    /// MyProperty for specifying the arrive movement.
    /// </summary>
    public bool ArriveTarget
    {
        set
        {
            arriveOn = value;
            // Setting true switches seek off; both flags true at once is never reachable through
            // the properties.
            if (value)
                seekOn = false;
        }
        get { return arriveOn; }
    }

    /// <summary>
    /// Wether the closest obstacles is evaluated or simply if intersects we avoid it.
    /// </summary>
    public bool ClosestObstacle = false;

    /// <summary>
    /// All obstacles over the world obtained
    /// </summary>
    private AIObstacle[] obstacles;

    /// <summary>
    /// Scratch state from the latest avoidance pass, kept in fields so OnDrawGizmos can highlight
    /// the closest obstacle.
    /// </summary>
    private AIObstacle closestObstacle;
    private AIRaycastResult closestWall;
    private AIRaycastResult[] wallsIntersected;

    private SlalomPath path;

    /// <summary>
    /// Built once in Awake from NumSamplesToSmooth and shared by the forward and backward
    /// calculations.
    /// </summary>
    private Vector3Smoother smoother;

    /// <summary>
    /// Cached in Awake; it supplies the speeds used by seek and arrive and the size of the obstacle
    /// query box.
    /// </summary>
    private Wheelchair vehicle;

    /// <summary>
    /// Weights used for the different steering behaviours.
    /// </summary>
    public float FollowPathWeight = 1.0f, ObstacleAvoidanceWeight = 1.0f, WallAvoidanceWeight = 1.0f;

    /// <summary>
    /// Divisor factor in ArriveForward: with Normal (2) and 0.3, a target 1.2 units away gives a
    /// desired speed of 1.2 / 0.6 = 2, capped at MaxForwardSpeed.
    /// </summary>
    public float DecelerationTweaker = 0.3f;
    /// <summary>
    /// Seek and arrive both return zero within this horizontal distance, which also keeps
    /// ArriveForward from dividing by zero.
    /// </summary>
    public float MinimumDistance = 0.01f; //Minimum distance to consider it as arrived

    private Vector3 steeringForce;
    /// <summary>
    /// Scales only the local z (ahead/behind) part of the obstacle push; the sideways part uses a
    /// multiplier derived from the obstacle's x offset instead.
    /// </summary>
    public float BrakingWeight = 0.2f;

    /// <summary>
    /// The two side feelers are rotated this many degrees each way around the vehicle's up axis.
    /// </summary>
    public float FeelersAngles = 45f;
    public float FeelersLength = 2f;

    /// <summary>
    /// Index 0 is straight ahead (or behind) and 1 and 2 are the rotated feelers; after a wall pass
    /// each holds its direction scaled to FeelersLength, for drawing.
    /// </summary>
    private Vector3[] feelers = new Vector3[3];
    private bool[] isFeelerContacting = new bool[3];

    //Enumeration for the different decelerations types
    /// <summary>
    /// Deceleration types used in the Arrive steering behaviour
    /// </summary>
    public enum Deceleration
    {
        /// <summary>
        /// The integer value multiplies DecelerationTweaker in ArriveForward, so Slow gives the
        /// lowest desired speed for the same distance and Fast the highest.
        /// </summary>
        Slow = 3,
        Normal = 2,
        Fast = 1
    }

    /// <summary>
    /// The square distance the agent has to be from a waypoint
    /// in order to consider it as arrived to that waypoint.
    /// </summary>
    public float WaypointSqDistance = 0.1f;

    public Deceleration DecelerationPower = Deceleration.Normal;

    /// <summary>
    /// Read only once in Awake to size the smoother; values below 1 are raised to 1 there.
    /// </summary>
    public int NumSamplesToSmooth = 1;

    /// <summary>
    /// Upper bound on the returned vector's length, applied after smoothing.
    /// </summary>
    public float MaximumSteeringForce = 100f;

    /// <summary>
    /// Switches for the different steering behaviours.
    /// </summary>
    public bool FollowPath = true;
    /// <summary>
    /// Each switch adds or removes one term from the sum in CalculateForward and CalculateBackward.
    /// </summary>
    public bool ObstacleAvoidance = true;
    public bool WallAvoidance = true;
    public bool Smooth = true;

    /// <summary>
    /// Properties for specifying the path to follow
    /// </summary>
    public SlalomPath CurrentPath
    {
        // Assigning a path does not enable FollowPath, and the path is followed only while IsValid
        // is true.
        set { path = value; }
        get { return path; }
    }

    //Use this for initialization
    void Awake()
    {
        vehicle = GetComponent<Wheelchair>();

        // Using the value itself as the upper bound means the clamp only enforces a minimum of 1.
        NumSamplesToSmooth = Mathf.Clamp(NumSamplesToSmooth, 1, NumSamplesToSmooth);
        smoother = new Vector3Smoother(NumSamplesToSmooth);
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Send notification to delegate about game event
    /// </summary>
    private void notifyArrival()
    {
        // The null check skips the call when nothing has subscribed.
        if (OnArrive != null)
            OnArrive(this); //Invoke delegate passing in this
    }

    /// <summary>
    /// Overload that passes zero elapsed time; WheelchairAIController.readInputs calls this form.
    /// </summary>
    public Vector3 CalculateForward()
    {
        return CalculateForward(0f);
    }

    /// <summary>
    /// Calculate the forward steering combining various steering behaviours.
    /// </summary>
    /// <returns>The forward steering behaviour.</returns>
    public Vector3 CalculateForward(float elapsedTime)
    {
        // Reset because the field persists between calls and OnDrawGizmos also reads it.
        steeringForce = Vector3.zero;

        // Only one goal-seeking term contributes: a valid path wins over seek, and seek over
        // arrive. The arrive result is added without FollowPathWeight.
        if (FollowPath && path != null && path.IsValid)
            steeringForce += SimpleForwardFollowPath() * FollowPathWeight;
        else if (seekOn)
            steeringForce += SeekForward(target) * FollowPathWeight;
        else if (arriveOn)
            steeringForce += ArriveForward(target, Deceleration.Normal);
        
        // ClosestObstacle chooses between pushing away from only the nearest obstacle ahead and
        // summing a push from every obstacle ahead.
        if (ObstacleAvoidance)
        {
            if (ClosestObstacle)
                steeringForce += ForwardClosestObstacleAvoidance() * ObstacleAvoidanceWeight;
            else
                steeringForce += ForwardObstacleAvoidance() * ObstacleAvoidanceWeight;
                

        }

        if (WallAvoidance)
            steeringForce += ForwardWallAvoidance() * WallAvoidanceWeight;

        // Flattened before smoothing and clamping so the result stays in the ground plane.
        steeringForce.y = 0f;

        if (Smooth)
        {
            // The smoother receives only unit directions, and this step's length m is reapplied to
            // its output, so earlier steps shape the direction while the strength follows this
            // step.
            float m = steeringForce.magnitude;
            smoother.AddValue(steeringForce.normalized);
            steeringForce = smoother.Smooth() * m;
        }

        // Clamping keeps the direction; a force of length 150 with the default limit of 100 is
        // scaled down to 100.
        steeringForce = Vector3.ClampMagnitude(steeringForce, MaximumSteeringForce);

        return steeringForce;
    }

    /// <summary>
    /// Runs the same pipeline as CalculateForward, but obstacle and wall avoidance look behind the
    /// vehicle. The goal term still comes from the forward path, seek and arrive methods.
    /// </summary>
    public Vector3 CalculateBackward(float elapsedTime)
    {
        steeringForce = Vector3.zero;

        if (FollowPath && path != null && path.IsValid)
            steeringForce += SimpleForwardFollowPath() * FollowPathWeight;
        else if (seekOn)
            steeringForce += SeekForward(target) * FollowPathWeight;
        else if (arriveOn)
            steeringForce += ArriveForward(target, Deceleration.Normal);

        if (ObstacleAvoidance)
        {
            if (ClosestObstacle)
                steeringForce += BackwardClosestObstacleAvoidance() * ObstacleAvoidanceWeight;
            else
                steeringForce += BackwardObstacleAvoidance() * ObstacleAvoidanceWeight;
        }

        if (WallAvoidance)
            steeringForce += BackwardWallAvoidance() * WallAvoidanceWeight;

        steeringForce.y = 0f;

        if (Smooth)
        {
            float m = steeringForce.magnitude;
            smoother.AddValue(steeringForce.normalized);
            steeringForce = smoother.Smooth() * m;
        }

        steeringForce = Vector3.ClampMagnitude(steeringForce, MaximumSteeringForce);
        
        return steeringForce;
    }

    /// <summary>
    /// Seek the forward vector to the indicated target.
    /// </summary>
    /// <returns>The steering forward vector force.</returns>
    /// <param name="Target">Target.</param>
    public Vector3 SeekForward(Vector3 Target)
    {
        // The horizontal distance only decides whether the target counts as reached.
        Vector3 diff = Target - this.transform.position;
        diff.y = 0f;
        float distance = diff.magnitude;

        if (distance > MinimumDistance)
        {
            Vector3 result = Target - transform.position;
            result.y = 0f;
            // The desired velocity is full forward speed toward the target, and the current
            // velocity is taken as facing direction times CurrentSpeed. For a target straight
            // ahead with MaxForwardSpeed 3 and CurrentSpeed 1, the result is 2 along forward.
            result = result.normalized * vehicle.MaxForwardSpeed;
            Vector3 veloc = this.transform.forward;
            veloc.y = 0f;
            veloc *= vehicle.CurrentSpeed;
            return (result - veloc);
        }
        else
        {       
            return Vector3.zero;
        }
    }

    public Vector3 SeekBackward(Vector3 Target)
    {
        // The desired velocity points away from Target at MaxBackwardSpeed, with no
        // minimum-distance check. At Target, normalizing the zero vector yields zero, leaving only
        // minus the current velocity.
        Vector3 result = this.transform.position - Target;
        result.y = 0f;
        result = result.normalized * vehicle.MaxBackwardSpeed;
        Vector3 veloc = this.transform.forward;
        veloc.y = 0f;
        veloc *= vehicle.CurrentSpeed;
        return (result - veloc);
    }

    /// <summary>
    /// Arrive steering behaviour for moving forward
    /// </summary>
    /// <param name="Target">Target.</param>
    /// <param name="deceleration">Deceleration.</param>
    public Vector3 ArriveForward(Vector3 Target, Deceleration deceleration)
    {
        Vector3 diff = Target - this.transform.position;
        diff.y = 0f;
        float distance = diff.magnitude;

        if (distance > MinimumDistance)
        {
            // With distance 0.9, Normal (2) and tweaker 0.3, speed = 0.9 / 0.6 = 1.5. Far targets
            // saturate at MaxForwardSpeed, so arrive acts like seek until the vehicle gets close.
            float speed = distance / ((int)deceleration * DecelerationTweaker);

            speed = Mathf.Min(speed, vehicle.MaxForwardSpeed);
            // Dividing diff by distance gives the unit direction, scaled to the chosen speed;
            // distance exceeds MinimumDistance here, so the division is defined.
            var desiredVelocity = diff * speed / distance;
            var veloc = this.transform.forward;
            veloc.y = 0f;
            veloc *= vehicle.CurrentSpeed;
            return (desiredVelocity - veloc);
        }
        else
        {       
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Wall avoidance for moving forward.
    /// </summary>
    /// <returns>The wall avoidance.</returns>
    public Vector3 ForwardWallAvoidance()
    {
        // Feelers are rebuilt from the current orientation on every call, so they follow the
        // vehicle's turning.
        feelers[0] = transform.forward;
        feelers[1] = Quaternion.AngleAxis(FeelersAngles, transform.up) * transform.forward;
        feelers[2] = Quaternion.AngleAxis(-FeelersAngles, transform.up) * transform.forward;

        Vector3 steeringForceWalls = Vector3.zero;
        float distToClosestWall, distance;

        for (int i = 0; i < feelers.Length; i++)
        {
            // Per-feeler reset: a feeler with no hits leaves closestWall with a null Wall and adds
            // nothing.
            isFeelerContacting[i] = false;
            closestWall = new AIRaycastResult();
            distToClosestWall = float.MaxValue;
            
            wallsIntersected = null;
            // The feeler is cast while still unit length, with its length passed separately; it is
            // scaled afterwards only for gizmo drawing.
            wallsIntersected = AIWorld.Instance.IntersectingWalls(transform.position, feelers[i], FeelersLength);
            feelers[i] *= FeelersLength;

            for (int j = 0; j < wallsIntersected.Length; j++)
            {
                // Hits are ranked by the distance from the ray start to the intersection, so only
                // the nearest wall per feeler contributes.
                distance = (wallsIntersected[j].IntersectionPoint - wallsIntersected[j].Start).magnitude;

                if (distance < distToClosestWall)
                {
                    distToClosestWall = distance;
                    closestWall = wallsIntersected[j];
                }
            }

            if (closestWall.Wall != null)
            {
                isFeelerContacting[i] = true;

                // The push along the wall normal is proportional to the distance from the hit
                // point to the ray's End, so deeper penetration pushes harder; the pushes from all
                // three feelers add up.
                var overshoot = closestWall.End - closestWall.IntersectionPoint;

                steeringForceWalls += closestWall.Wall.Normal * overshoot.magnitude;
            }
        }

        return steeringForceWalls;
    }

    /// <summary>
    /// Wall avoidance for moving backwards.
    /// </summary>
    /// <returns>The wall avoidance.</returns>
    public Vector3 BackwardWallAvoidance()
    {
        // Mirrors ForwardWallAvoidance with the feelers pointing behind, overwriting the same
        // feeler and contact arrays.
        feelers[0] = -transform.forward;
        feelers[1] = Quaternion.AngleAxis(FeelersAngles, transform.up) * -transform.forward;
        feelers[2] = Quaternion.AngleAxis(-FeelersAngles, transform.up) * -transform.forward;

        Vector3 steeringForceWalls = Vector3.zero;
        float distToClosestWall, distance;

        for (int i = 0; i < feelers.Length; i++)
        {
            isFeelerContacting[i] = false;
            closestWall = new AIRaycastResult();
            distToClosestWall = float.MaxValue;

            wallsIntersected = null;
            wallsIntersected = AIWorld.Instance.IntersectingWalls(transform.position, feelers[i], FeelersLength);
            feelers[i] *= FeelersLength;

            for (int j = 0; j < wallsIntersected.Length; j++)
            {
                distance = (wallsIntersected[j].IntersectionPoint - wallsIntersected[j].Start).magnitude;

                if (distance < distToClosestWall)
                {
                    distToClosestWall = distance;
                    closestWall = wallsIntersected[j];
                }
            }

            if (closestWall.Wall != null)
            {
                isFeelerContacting[i] = true;

                var overshoot = closestWall.End - closestWall.IntersectionPoint;

                steeringForceWalls += closestWall.Wall.Normal * overshoot.magnitude;
            }
        }

        return steeringForceWalls;
    }

    /// <summary>
    /// Where obstacle avoidance is performed for all obstacles in the direction of the wheelchair.
    /// </summary>
    public Vector3 ForwardObstacleAvoidance()
    {
        closestObstacle = null;
        obstacles = null;

        Vector3 brakingForce = Vector3.zero;
        Vector3 closestObstacleLocalPos = Vector3.zero;
        Vector3 localPosObstacle = Vector3.zero;
        float distance = float.MaxValue;

        bool obstaclesIntersect = false;

        // The query box is a cube of side MaxForwardSpeed centred on the vehicle, so faster chairs
        // look further ahead; the closest-obstacle variants add one unit to the side.
        Bounds bnds = new Bounds(transform.position, Vector3.one * vehicle.MaxForwardSpeed);

        // The out flag, not the array, decides whether any force is computed; the array stays in a
        // field for the gizmos.
        obstacles = AIWorld.Instance.IntersectingObstacles(vehicle, bnds, out obstaclesIntersect);

        if (obstaclesIntersect)
        {

            Debug.Log("Obstacles in my direction");
            for (int i = 0; i < obstacles.Length; ++i)
            {
                localPosObstacle = transform.InverseTransformPoint(obstacles[i].Position);
                // The local height is replaced with the vehicle's localPosition.y before distances
                // are compared.
                localPosObstacle.y = transform.localPosition.y;

                if (localPosObstacle.z >= 0f) //Checks that the obstacle lies in front of the vehicle
                {
                    // The sideways multiplier is 1 + (MaxForwardSpeed - x) / MaxForwardSpeed. With
                    // speed 2, an obstacle at x = 0.5 gives 1.75 and one at x = -0.5 gives 2.25.
                    float multiplier = 1f + (vehicle.MaxForwardSpeed - localPosObstacle.x)/ vehicle.MaxForwardSpeed;

                    // Each obstacle ahead adds a local -z push scaled by BrakingWeight and an x
                    // push toward the side opposite the obstacle.
                    brakingForce.z += (-localPosObstacle.z) * BrakingWeight;
                    brakingForce.x += (-localPosObstacle.x) * multiplier;

                    // The nearest obstacle is recorded only for the gizmo highlight; the force
                    // still sums over all obstacles ahead.
                    if (localPosObstacle.magnitude < distance)
                    {
                        closestObstacle = obstacles[i];
                        closestObstacleLocalPos = localPosObstacle;
                        distance = localPosObstacle.magnitude;
                    }
                }
            }

            // TransformDirection rotates the local push into world space without adding the
            // position.
            return transform.TransformDirection(brakingForce);
        }
        else
        {
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Reacts only to the nearest obstacle with local z &gt;= 0 inside a cube of side 1 +
    /// MaxForwardSpeed, and returns zero when no obstacle lies ahead.
    /// </summary>
    public Vector3 ForwardClosestObstacleAvoidance()
    {
        closestObstacle = null;
        obstacles = null;

        Vector3 brakingForce = Vector3.zero;
        Vector3 closestObstacleLocalPos = Vector3.zero;
        float distance = float.MaxValue;

        bool obstaclesIntersect = false;

        Bounds bnds = new Bounds(transform.position, Vector3.one + Vector3.one * vehicle.MaxForwardSpeed);

        obstacles = AIWorld.Instance.IntersectingObstacles(vehicle, bnds, out obstaclesIntersect);

        if (obstaclesIntersect)
        {

            Debug.Log("Obstacles in my direction");

            Vector3 localPosObstacle = Vector3.zero;

            for (int i = 0; i < obstacles.Length; ++i)
            {
                localPosObstacle = transform.InverseTransformPoint(obstacles[i].Position);
                localPosObstacle.y = transform.localPosition.y;

                if (localPosObstacle.z >= 0f && localPosObstacle.magnitude < distance) 
                {
                    closestObstacle = obstacles[i];
                    closestObstacleLocalPos = localPosObstacle;
                    distance = localPosObstacle.magnitude;
                }
            }

            if (closestObstacle != null)
            {
                Vector3 localPosBrakingForce = Vector3.zero;

                // Example: MaxForwardSpeed 2, obstacle at local x 0.5 and z 1, Size 0.5,
                // BrakingWeight 0.2. The multiplier is 1 + 2.5 / 3 ≈ 1.83, the z force is (0.5 -
                // 1) * 0.2 = -0.1 and the x force is (0.5 - 0.5) * 1.83 = 0.
                float multiplier = 1f + (1f + vehicle.MaxForwardSpeed - closestObstacleLocalPos.x) / (1f+vehicle.MaxForwardSpeed);
                localPosBrakingForce.z = (closestObstacle.Size - closestObstacleLocalPos.z) * BrakingWeight;
                localPosBrakingForce.x = (closestObstacle.Size - closestObstacleLocalPos.x) * multiplier;

                return transform.TransformDirection(localPosBrakingForce);
            }
            else
            {
                return Vector3.zero;
            }
        }
        else
        {
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Sums over obstacles with local z &lt;= 0, so the -z term points forward, away from obstacles
    /// behind. An obstacle level with the vehicle (z = 0) counts in both directions.
    /// </summary>
    public Vector3 BackwardObstacleAvoidance()
    {
        closestObstacle = null;
        obstacles = null;

        Vector3 brakingForce = Vector3.zero;
        Vector3 closestObstacleLocalPos = Vector3.zero;
        Vector3 localPosObstacle = Vector3.zero;
        float distance = float.MaxValue;

        bool obstaclesIntersect = false;

        Bounds bnds = new Bounds(transform.position, Vector3.one * vehicle.MaxForwardSpeed);

        obstacles = AIWorld.Instance.IntersectingObstacles(vehicle, bnds, out obstaclesIntersect);

        if (obstaclesIntersect)
        {

            Debug.Log("Obstacles in my direction");
            for (int i = 0; i < obstacles.Length; ++i)
            {
                localPosObstacle = transform.InverseTransformPoint(obstacles[i].Position);
                localPosObstacle.y = transform.localPosition.y;

                if (localPosObstacle.z <= 0f) //Checks that the obstacle lies behind the vehicle
                {
                    float multiplier = 1f + (vehicle.MaxForwardSpeed - localPosObstacle.x) / vehicle.MaxForwardSpeed;

                    brakingForce.z += (-localPosObstacle.z) * BrakingWeight;
                    brakingForce.x += (-localPosObstacle.x) * multiplier;

                    if (localPosObstacle.magnitude < distance)
                    {
                        closestObstacle = obstacles[i];
                        closestObstacleLocalPos = localPosObstacle;
                        distance = localPosObstacle.magnitude;
                    }
                }
            }

            return transform.TransformDirection(brakingForce);
        }
        else
        {
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Nearest-only variant for obstacles behind, using the same formula as
    /// ForwardClosestObstacleAvoidance.
    /// </summary>
    public Vector3 BackwardClosestObstacleAvoidance()
    {
        closestObstacle = null;
        obstacles = null;

        Vector3 brakingForce = Vector3.zero;
        Vector3 closestObstacleLocalPos = Vector3.zero;
        float distance = float.MaxValue;

        bool obstaclesIntersect = false;

        Bounds bnds = new Bounds(transform.position, Vector3.one + Vector3.one * vehicle.MaxForwardSpeed);

        obstacles = AIWorld.Instance.IntersectingObstacles(vehicle, bnds, out obstaclesIntersect);

        if (obstaclesIntersect)
        {

            Debug.Log("Obstacles in my direction");

            Vector3 localPosObstacle = Vector3.zero;

            for (int i = 0; i < obstacles.Length; ++i)
            {
                localPosObstacle = transform.InverseTransformPoint(obstacles[i].Position);
                localPosObstacle.y = transform.localPosition.y;

                if (localPosObstacle.z <= 0f && localPosObstacle.magnitude < distance)
                {
                    closestObstacle = obstacles[i];
                    closestObstacleLocalPos = localPosObstacle;
                    distance = localPosObstacle.magnitude;
                }
            }

            if (closestObstacle != null)
            {
                Vector3 localPosBrakingForce = Vector3.zero;

                float multiplier = 1f + (1f + vehicle.MaxForwardSpeed - closestObstacleLocalPos.x) / (1f + vehicle.MaxForwardSpeed);
                localPosBrakingForce.z = (closestObstacle.Size - closestObstacleLocalPos.z) * BrakingWeight;
                localPosBrakingForce.x = (closestObstacle.Size - closestObstacleLocalPos.x) * multiplier;

                return transform.TransformDirection(localPosBrakingForce);
            }
            else
            {
                return Vector3.zero;
            }
        }
        else
        {
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Each call can advance the path by one waypoint. Within the squared horizontal
    /// WaypointSqDistance the next waypoint is selected, and OnArrive fires first if the path was
    /// already on its final waypoint.
    /// </summary>
    public Vector3 SimpleForwardFollowPath()
    {
        if (path == null)
            return Vector3.zero;

        Vector3 diff = path.CurrentWaypoint().transform.position - this.transform.position;
       
        diff.y = 0f;

        // Squared distances avoid a square root; the default of 0.1 means within about 0.32 units.
        if (diff.sqrMagnitude < WaypointSqDistance)
        {
            Debug.Log("Arrive at waypoint");
            if (path.Finished())
                notifyArrival();
            path.SetNextWaypoint();
        }

        // Finished is checked again after advancing. The final waypoint and Careful connections
        // are approached with arrive, which slows down; other connections use seek at full speed.
        if (path.Finished())
        {
            Debug.Log("Going to the last waypoint");

            return ArriveForward(path.CurrentWaypoint().transform.position, DecelerationPower);
        }
        else
        {
            Debug.Log("Going to a waypoint");
            if (path.CurrentConnection().ConnectionType == ConnectionType.Careful)
            {
                return ArriveForward(path.CurrentWaypoint().transform.position, DecelerationPower);
            }
            else
            {
                return SeekForward(path.CurrentWaypoint().transform.position);
            }
        }
    }

    /// <summary>
    /// Same logic as SimpleForwardFollowPath; both calculation methods call the forward one
    /// instead.
    /// </summary>
    public Vector3 SimpleFollowPath()
    {
        if (path == null)
            return Vector3.zero;

        Vector3 diff = path.CurrentWaypoint().transform.position - this.transform.position;

        diff.y = 0f;

        if (diff.sqrMagnitude < WaypointSqDistance)
        {
            Debug.Log("Arrive at waypoint");
            if (path.Finished())
                notifyArrival();
            path.SetNextWaypoint();
        }

        if (path.Finished())
        {
            Debug.Log("Going to the last waypoint");

            return ArriveForward(path.CurrentWaypoint().transform.position, DecelerationPower);
        }
        else
        {
            Debug.Log("Going to a waypoint");
            if (path.CurrentConnection().ConnectionType == ConnectionType.Careful)
            {
                return ArriveForward(path.CurrentWaypoint().transform.position, DecelerationPower);
            }
            else
            {
                return SeekForward(path.CurrentWaypoint().transform.position);
            }
        }
    }

    /// <summary>
    /// Draws the last steering force in black, the current waypoint radius in yellow, and lines to
    /// queried obstacles with the closest in red. It also draws the query cube and each feeler,
    /// magenta when touching a wall and blue otherwise, restoring the gizmo colour after each.
    /// </summary>
    void OnDrawGizmos()
    {
        Color startColor = Gizmos.color;

        if (vehicle != null)
        {
            Gizmos.color = Color.black;

            Gizmos.DrawLine(vehicle.transform.position, vehicle.transform.position + steeringForce);
        }

        Gizmos.color = startColor;

        if (FollowPath && path != null && path.IsValid)
        {
            Gizmos.color = Color.yellow;

            Gizmos.DrawWireSphere(path.CurrentWaypoint().transform.position, path.CurrentWaypoint().Radius);
        }

        Gizmos.color = startColor;

        // obstacles keeps the result of the last avoidance query until the next query replaces it.
        if (obstacles != null)
        {

            for (int i = 0; i < obstacles.Length; ++i)
            {
                if (obstacles[i] == closestObstacle)
                {
                    Gizmos.color = Color.red;
                    Gizmos.DrawLine(vehicle.transform.position, obstacles[i].Position);
                    Gizmos.color = startColor;
                }
                else
                {
                    Gizmos.DrawLine(vehicle.transform.position, obstacles[i].Position);
                }
            }
        }

        if (ObstacleAvoidance && vehicle != null)
        {

            // Uses side 1 + MaxForwardSpeed, matching the query box of the closest-obstacle
            // variants.
            Gizmos.DrawWireCube(vehicle.transform.position, Vector3.one + Vector3.one * vehicle.MaxForwardSpeed);
        }

        if (vehicle != null)
        {
            for (int i = 0; i < feelers.Length; i++)
            {
                if (isFeelerContacting[i])
                {
                    Gizmos.color = Color.magenta;
                    Gizmos.DrawLine(vehicle.transform.position, vehicle.transform.position + feelers[i]);
                    Gizmos.color = startColor;
                }
                else
                {
                    Gizmos.color = Color.blue;
                    Gizmos.DrawLine(vehicle.transform.position, vehicle.transform.position + feelers[i]);
                    Gizmos.color = startColor;
                }
            }
        }
    }
}
