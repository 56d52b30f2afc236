/*
 * Base behaviour for an obstacle zone. A trigger collider notices the player tagged "Player"
 * entering and leaving, and ChangeState drives a high-level state machine that moves the camera
 * and raises notification events for listeners. Subclasses call ChangeState and disqualified from
 * their own judging logic, and may override the EnterLine/ExitLine collision handlers that Start
 * subscribes. HintPoint and StartGuidePoint are only valid after Start, which computes them once
 * from the transform rotation. In this class, Restart returns the obstacle to Disabled, and that
 * is the only state from which OnTriggerEnter begins a new attempt.
 */
using UnityEngine;

/// <summary>
/// The required Collider is the zone whose trigger callbacks, OnTriggerEnter and OnTriggerExit
/// below, decide entry, completion and wrong exit.
/// </summary>
[RequireComponent(typeof(Collider))]
public abstract class BaseObstacleObject : MonoBehaviour
{
    /// <summary>
    /// Raised by ChangeState for Inside, DoingObstacle, FinishingObstacle and Completed; each
    /// notifier checks for null because raising an event with no subscribers would throw.
    /// </summary>
    public event ObstacleNotification OnStartObstacle;
    public event ObstacleNotification OnEnterObstacleZone;
    public event ObstacleNotification OnCompleteObstacle;
    public event ObstacleNotification OnFinishingObstacle;

    /// <summary>
    /// Raised by enableAllDelimiters and disableAllDelimiters; Restart raises
    /// DisableDelimitersEvent first and then OnRestart.
    /// </summary>
    public event GameNotification EnableDelimitersEvent;
    public event GameNotification DisableDelimitersEvent;
    public event GameNotification OnRestart;



    // Instance parameters
    public Waypoint StartObstacleWaypoint;
    public Waypoint FinishObstacleWaypoint;

    // Status
    protected ObstacleHighLevelStates currentState;

    // Possibly needed external triggers
    public TriggerLine EnterLine;
    public TriggerLine ExitLine;

    // Reference to player controller
    public WheelchairController PlayerController;

    // Cameras settings
    [HideInInspector]
    public float HintPointMagnitude;
    [HideInInspector]
    public float StartGuidePointMagnitude;

    [HideInInspector]
    public Vector3 HintPointDirection = Vector3.forward;

    [HideInInspector]
    public Vector3 GuidePointDirection = Vector3.forward;


    /// <summary>
    /// Cached once in Start by FindObjectOfType and null when the scene has no MatchControl, which
    /// disqualified checks before use.
    /// </summary>
    protected MatchControl oMatchControl;

    public ObstacleHighLevelStates CurrentState
    {
        get
        {
            return currentState;
        }
    }

	// Distance camera
	// Camera height
	public float CameraDistance = 1.0f, CameraHeight = 2.0f;

    /// <summary>
    /// Offset relative to the obstacle, with no position added, fixed at the rotation it had in
    /// Start; GlobalHintPoint recomputes from the current transform and adds the position.
    /// </summary>
    public Vector3 HintPoint { get; private set; }

    public Vector3 StartGuidePoint { get; private set; }

    protected virtual void OnTriggerStay(Collider other)
    {

    }

    // Collides with external trigger object
    protected virtual void EnterLine_OnCollide(TriggerLine sender, GameObject collidedObject)
    {

    }

    protected virtual void ExitLine_OnCollide(TriggerLine sender, GameObject collidedObject)
    {

    }

    protected void obstacleStartedNotification()
    {
        if (OnStartObstacle != null)
        {
            OnStartObstacle(this);
        }
    }

    protected void obstacleEnterZoneNotification()
    {
        if (OnEnterObstacleZone != null)
        {
            OnEnterObstacleZone(this);
        }
    }

    protected void obstacleCompletedNotification()
    {
        if (OnCompleteObstacle != null)
        {
            OnCompleteObstacle(this);
        }
    }

    protected void onFinishingObstacleNotification()
    {
        if (OnFinishingObstacle != null)
        {
            OnFinishingObstacle(this);
        }
    }

    /// <summary>
    /// currentState is assigned before the switch so that listeners and camera code see the new
    /// state. Disabled and WrongExecution have no case, so they are only stored and raise no event.
    /// </summary>
    public virtual void ChangeState(ObstacleHighLevelStates newState)
    {
        // Specific state behaviour
        // Update state
        currentState = newState;
        switch (currentState)
        {
            case ObstacleHighLevelStates.Inside:

                // Activate lateral cams
                setCamera();

                obstacleEnterZoneNotification();
                break;
            case ObstacleHighLevelStates.DoingObstacle:
                obstacleStartedNotification();
                break;
            case ObstacleHighLevelStates.FinishingObstacle:
                restartCamera();
                onFinishingObstacleNotification();
                break;
            case ObstacleHighLevelStates.Completed:
                obstacleCompletedNotification();
                break;
        }
    }

    /// <summary>
    /// Subclasses that override Start must call base.Start, or the line handlers are not subscribed
    /// and the camera points stay zero.
    /// </summary>
    protected virtual void Start()
    {
        // Get reference to control
        oMatchControl = (MatchControl)FindObjectOfType(typeof(MatchControl));

        if (EnterLine)
        {
            EnterLine.OnCollide += new OnCollideEvent(EnterLine_OnCollide);
        }

        if (ExitLine)
        {
            ExitLine.OnCollide += new OnCollideEvent(ExitLine_OnCollide);
        }

        // Calculate camera points
        StartGuidePoint = this.transform.rotation * (GuidePointDirection * StartGuidePointMagnitude);
        HintPoint = this.transform.rotation * (HintPointDirection * HintPointMagnitude);

    }

    /// <summary>
    /// The state always becomes WrongExecution, but the reason is shown only when a MatchControl
    /// exists, is enabled and confirms that this player started the right obstacle.
    /// PlayerController must be assigned.
    /// </summary>
    protected virtual void disqualified(string message)
    {
        // Update state and not check completed by default
        ChangeState(ObstacleHighLevelStates.WrongExecution);

        // Check if control and is checking for start correctly
        if (oMatchControl != null && oMatchControl.enabled && oMatchControl.CheckStartedCorrectObstacle(this, PlayerController.PlayerIndex))
        {
            // Show incorrect information
            oMatchControl.DisqualifyReason(PlayerController.PlayerIndex, message);
        }
    }

    protected void enableAllDelimiters()
    {
        if (EnableDelimitersEvent != null)
        {
            EnableDelimitersEvent();
        }
    }

    protected void disableAllDelimiters()
    {
        if (DisableDelimitersEvent != null)
        {
            DisableDelimitersEvent();
        }
    }

    // Get match control, if active hide incorrect show
    protected virtual void setCamera()
    {
        // Looks up MatchControl again on each call instead of reusing oMatchControl, so it works
        // even before Start has run.
        MatchControl oMatch = (MatchControl)FindObjectOfType(typeof(MatchControl));
        if (oMatch != null && oMatch.enabled)
        {
            oMatch.SetCameraObstacle(this);
        }
    }

    // Get match control, if active hide incorrect show
    protected virtual void restartCamera()
    {
        MatchControl oMatch = (MatchControl)FindObjectOfType(typeof(MatchControl));
        if (oMatch != null && oMatch.enabled)
        {
            oMatch.RestartCamera(PlayerController.PlayerIndex);
        }
    }

    /// <summary>
    /// Assigns currentState directly instead of calling ChangeState, so no camera change or state
    /// notification happens on a restart.
    /// </summary>
    public virtual void Restart()
    {
        // Disable delimiters
        disableAllDelimiters();

        // State
        currentState = ObstacleHighLevelStates.Disabled;

        if (OnRestart != null)
        {
            OnRestart();
        }
    }

    // Evaluate entry right detected
    protected virtual void OnTriggerEnter(Collider other)
    {
        // Ignored unless the state is Disabled, so re-entering the zone during an attempt does not
        // restart it.
        if (other.gameObject.tag == "Player" && currentState == ObstacleHighLevelStates.Disabled)
        {
            ChangeState(ObstacleHighLevelStates.Inside);

            print("Entering in the obstacle zone");
        }
    }

    // Evaluate exit/end of obstacle
    protected virtual void OnTriggerExit(Collider other)
    {
        // An exit counts only during an active attempt. Leaving from FinishingObstacle completes
        // the obstacle; leaving from Inside or DoingObstacle disqualifies.
        if (currentState != ObstacleHighLevelStates.Disabled && currentState != ObstacleHighLevelStates.Completed &&
            currentState != ObstacleHighLevelStates.WrongExecution && other.gameObject.tag == "Player")
        {
            // Check if player has exited correctly the obstacle
            if (currentState == ObstacleHighLevelStates.FinishingObstacle)
            {
                // Completed!
                print("Obstacle completed");

                ChangeState(ObstacleHighLevelStates.Completed);
            }
            else
            {
                // Wrong execution
                ChangeState(ObstacleHighLevelStates.WrongExecution);

                print("Disqualified! You havent complete the obstacle");

                disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_OBSTACLE_NO_COMPLETED"));
            }
        }
    }

    // Helper to eval hint points
    public Vector3 GlobalHintPoint
    {
        get
        {
            // Unlike HintPoint, this follows the obstacle's current position and rotation on every
            // read.
            return this.transform.rotation * (HintPointDirection * HintPointMagnitude) + this.transform.position;
        }
    }

    // Helper to eval hint points
    public Vector3 GlobalGuidePoint
    {
        get
        {
            return this.transform.rotation * (GuidePointDirection * StartGuidePointMagnitude) + this.transform.position;
        }
    }

    /// <summary>
    /// Empty so subclasses can draw editor gizmos by overriding it.
    /// </summary>
    public virtual void OnDrawGizmos()
    {
    }
}
