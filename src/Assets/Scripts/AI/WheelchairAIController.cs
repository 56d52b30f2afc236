using UnityEngine;
using System;

[RequireComponent(typeof(SlalomSteeringBehavioursComponent), typeof(Navigator))]
public class WheelchairAIController : WheelchairController
{

    private const float MINIMUM_STEER = 0.1f;

    /// <summary>
    /// This equals 145 degrees. Its cosine, about -0.819, is the dot threshold below which the
    /// target counts as behind.
    /// </summary>
    public const float BackwardsAngle = 180f - 35f;

    public float DirectionAngleError = 10f;
    public float StopAngle = 35f;

    private SlalomSteeringBehavioursComponent steeringBehaviours;
    private Navigator navigator;

    private Vector3 steeringForce;

    // Use this for initialization
    void Awake()
    {
        matchControl = FindObjectOfType(typeof(MatchControl)) as MatchControl;

        steeringBehaviours = GetComponent<SlalomSteeringBehavioursComponent>();
        navigator = GetComponent<Navigator>();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        ControlledWheelchair.MaxForwardSpeed = kilometerHour2MeterSeconds(GameManager.Instance.DifficultyStruct.MaxSpeed);
        ControlledWheelchair.MaxBackwardSpeed = ControlledWheelchair.MaxForwardSpeed * 0.5f;
        controlledWheelchair.RotationPivot = controlledWheelchair.RotationRearPivot;
    }

    /// <summary>
    /// Calculates the path to follow.
    /// </summary>
    protected void calculatePath()
    {
        steeringBehaviours.CurrentPath = navigator.GetCompletePath();
        steeringBehaviours.FollowPath = true;

        Debug.Log("Path obtained!");
    }

    /// <summary>
    /// Restart all values. To the default ones.
    /// </summary>
    public override void ResetInputs()
    {
        base.ResetInputs();

        steeringForce = Vector3.zero;
    }

    /// <summary>
    /// Restarts everything to start a match.
    /// </summary>
    public override void Restart()
    {
        base.Restart();

        calculatePath();
    }

    /// <summary>
    /// Simulates physical effects such as acceleration, turning effect, etcetera.
    /// </summary>
    protected override void ApplyThrottle()
    {
        switch (currentState)
        {
            case ControllerStates.Accelerating:
                currentSpeed += controlledWheelchair.Acceleration * Time.deltaTime * GameManager.Instance.GameSpeed * GameManager.Instance.AccesibilityGameSpeed;

                if (currentSpeed > currentMaxSpeed)
                    currentSpeed = currentMaxSpeed;

                // The state is consumed here, so readInputs must set it again each frame or the
                // speed holds.
                currentState = ControllerStates.None;
                break;
            case ControllerStates.Decelerating:
                if (extraBoost) //If the connection was of the type 'careful' brake earlier/faster
                {
                    currentSpeed -= 2f * controlledWheelchair.Acceleration * Time.deltaTime * GameManager.Instance.GameSpeed * GameManager.Instance.AccesibilityGameSpeed;
                }
                else
                {
                    currentSpeed -= controlledWheelchair.Acceleration * Time.deltaTime * GameManager.Instance.GameSpeed * GameManager.Instance.AccesibilityGameSpeed;
                }

                // Clamping from below makes braking stop at the target instead of passing it.
                if (currentSpeed < currentMaxSpeed)
                    currentSpeed = currentMaxSpeed;

                currentState = ControllerStates.None;
                break;
        }

        //Update position
        controlledWheelchair.Translate(Vector3.forward, currentSpeed, Time.deltaTime * GameManager.Instance.GameSpeed * GameManager.Instance.AccesibilityGameSpeed);
    }

    /// <summary>
    /// Use this to read the steering workings for the wheelchair if the connection is of the type 'backwards'.
    /// </summary>
    protected void backwardsInputs()
    {
        throttle = Mathf.Clamp(steeringForce.magnitude, 0f, 1f);

        float dot = Vector3.Dot(steeringForce.normalized, controlledWheelchair.transform.forward);
        // The operands are in the opposite order from stopAndGoInputs, so the sign of angle is
        // flipped relative to that method.
        float cross = Vector3.Cross(steeringForce.normalized, controlledWheelchair.transform.forward).y;

        float angle = Mathf.Atan2(cross, dot) * Mathf.Rad2Deg;

        // A dot under cos(145°) means the steering force is more than 145 degrees off forward, so
        // the chair reverses. Otherwise it turns in place with zero throttle.
        if (dot < Math.Cos(BackwardsAngle * Math.PI / 180f))
        {
            Debug.Log("Backwards angle: " + BackwardsAngle);
            Debug.Log("Cos: " + dot + " Backwards angle cos: " + Mathf.Cos(BackwardsAngle * Mathf.PI / 180f));
            // With the default 10, cos(170°) is about -0.985. Steer is only set between 145 and
            // 170 degrees off; nearer straight behind it keeps the zero from readInputs.
            if (dot > Mathf.Cos((180 - DirectionAngleError) * Mathf.Deg2Rad))
                steer = (dot- 1f) * (-0.5f) * Mathf.Sign(angle);
            
            throttle *= -1f;
        }
        else
        {
            Debug.Log("Turning...");
            steer = (dot + 1f) * (0.5f) * Mathf.Sign(angle);
            throttle = 0f;
        }
    }

    /// <summary>
    /// Use this to read the steering workings for the wheelchair if the connection is neither 'careful' or 'backwards'.
    /// </summary>
    protected void stopAndGoInputs()
    {
        Debug.Log("Steering force : " + steeringForce.magnitude);
        // A magnitude is never negative, so throttle lies in 0 to 1 here.
        throttle = Mathf.Clamp(steeringForce.magnitude, -1f, 1f);

        float dot = Vector3.Dot(controlledWheelchair.transform.forward, steeringForce.normalized);
        float cross = Vector3.Cross(controlledWheelchair.transform.forward, steeringForce.normalized).y;

        float angle = Mathf.Atan2(cross, dot) * Mathf.Rad2Deg;

        // Within DirectionAngleError, steer keeps the zero from readInputs. Between it and
        // StopAngle, 30 degrees gives dot 0.866 and steer about 0.067. Past StopAngle the chair
        // stops and steers fully.
        if (Mathf.Abs(angle) > DirectionAngleError)
        {
            steer = (dot - 1f) * (-0.5f) * Mathf.Sign(angle);

            if (Mathf.Abs(angle) > StopAngle)
            {
                throttle = 0f;
                steer = Mathf.Sign(angle);
            }
        }
    }

    /// <summary>
    /// Take the scenario and caluclates the steering and throttle input
    /// to get to the next waypoint.
    /// </summary>
    protected override void readInputs()
    {
        // These are reset every frame, so a null path leaves zero throttle and the chair slows
        // toward a standstill.
        throttle = 0f;
        steer = 0f;

        extraBoost = false;

        steeringForce = steeringBehaviours.CalculateForward();

        if (steeringBehaviours.CurrentPath != null)
        {

            switch (steeringBehaviours.CurrentPath.CurrentConnection().ConnectionType)
            {
                case ConnectionType.Backwards:
                    backwardsInputs();
                    break;
                case ConnectionType.Careful:
                    extraBoost = true;
                    stopAndGoInputs();
                    break;
                default: //The rest except backwards that uses a diffirent approach for driving.
                    stopAndGoInputs();
                    break;
            }

        }

        //Deccelerating or accelerating
        if (throttle >= 0f)
            currentMaxSpeed = throttle * controlledWheelchair.MaxForwardSpeed;
        else
            currentMaxSpeed = throttle * controlledWheelchair.MaxBackwardSpeed;

        // When the target equals the current speed, the state is left as ApplyThrottle reset it.
        if (currentMaxSpeed > currentSpeed)
            currentState = ControllerStates.Accelerating;
        else if (currentMaxSpeed < currentSpeed)
            currentState = ControllerStates.Decelerating;
    }
}
