/*
 * Runs a ramp obstacle made of a straight section followed by a turn, tracked by three planes
 * evaluated at the wheelchair's position in each LateUpdate. While Inside, the obstacle starts
 * when the entry-plane value crosses from zero or above to below zero within the plane's bounds.
 * checkZone then walks Out, StraightPart and TurnPart, and once both sections are passed the state
 * becomes FinishingObstacle. Trigger enter makes the rigidbody dynamic but frozen in height and
 * rotation, and narrows the camera. Trigger exit starts a coroutine that makes the body kinematic
 * again after a delay, and restores the camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RampObstacleD2 : BaseObstacleObject
{
    /// <summary>
    /// A positive value places the chair outside the ramp for the entry plane, and marks progress
    /// for the intermediate and exit planes.
    /// </summary>
    public DelimiterSlalomPlane EnterRampPlane;
    public DelimiterSlalomPlane ExitRampPlane;
    public DelimiterSlalomPlane IntermediatePlane;

    public float DISABLE_PYSHICS_DELAY = 3.0f;
    public float CameraErrorDistance = 0.1f;

    private Wheelchair wheelChair;

    private RampObstacleD2Zones currentZone;

    private float originalMinimumDistance;
    private float originalErrorDistance;

    private bool disablePhysics;
	private float timeLeft;

    /// <summary>
    /// Entry edge detection compares this frame's value with previousEvaluation: 0.3 then -0.1
    /// while in bounds starts the straight part, but 0.3 then 0.2, or -0.1 then -0.2, does not.
    /// </summary>
    private float currentEvaluation;
    private float _evaluation;
    private float previousEvaluation;

    private bool inBounds;

    /// <summary>
    /// Set when each section is completed; the straight flag is cleared on going back from the
    /// turn, and Inside clears both flags.
    /// </summary>
    private bool straightZonePassed;
    private bool turningZonePassed;
    private Vector3 entrancePosition;

    protected override void Start()
    {
        base.Start();

        if (PlayerController != null)
            wheelChair = PlayerController.GetComponent<Wheelchair>();

        FollowCamera selfCamera = oMatchControl.GetCamera(PlayerController.PlayerIndex);
        originalMinimumDistance = selfCamera.MinimumDistance;
        originalErrorDistance = selfCamera.DistanceError;
    }

    protected override void setCamera()
    {
        MatchControl match = GameObject.FindObjectOfType(typeof(MatchControl)) as MatchControl;
        if (match != null && match.enabled)
        {
            match.SetCameraObstacle(this);
            FollowCamera selfCamera = match.GetCamera(PlayerController.PlayerIndex);
            selfCamera.DistanceError = CameraErrorDistance;
        }
    }

    protected override void restartCamera()
    {
        MatchControl match = GameObject.FindObjectOfType(typeof(MatchControl)) as MatchControl;
        if (match != null && match.enabled)
        {
            match.RestartCamera(PlayerController.PlayerIndex);
            FollowCamera selfCamera = match.GetCamera(PlayerController.PlayerIndex);
            selfCamera.DistanceError = originalErrorDistance;
        }
    }

    /// <summary>
    /// previousEvaluation is updated on every Inside frame, so a crossing is only seen on the frame
    /// it happens.
    /// </summary>
    void LateUpdate()
    {
		if(currentState == ObstacleHighLevelStates.Inside){
            currentEvaluation = EnterRampPlane.Evaluate(wheelChair.transform.position,out inBounds);
            if (inBounds && currentEvaluation < 0.0f && previousEvaluation >= 0.0f)
            {
                print("Starting the obstacle");
                currentZone = RampObstacleD2Zones.StraightPart;
                ChangeState(ObstacleHighLevelStates.DoingObstacle);
            }
            previousEvaluation = currentEvaluation;
        }
		else if(currentState == ObstacleHighLevelStates.DoingObstacle)
        {
			checkZone();
			// Completing the turn sets the second flag while the first is still set, so finishing
			// happens on the same frame the exit plane is crossed.
			if(straightZonePassed && turningZonePassed){
                print("Finishing the obstacle");
				ChangeState(ObstacleHighLevelStates.FinishingObstacle);
			}
        }
    }

    /// <summary>
    /// Advances at most one zone per call. In StraightPart, falling back behind the entry plane
    /// returns to Out, and storing that positive value lets Out detect the next re-entry edge. In
    /// TurnPart, going back behind the intermediate plane returns to StraightPart and withdraws the
    /// straight-zone credit.
    /// </summary>
    private void checkZone()
    {
        switch (currentZone)
        {
            case RampObstacleD2Zones.StraightPart:
                _evaluation = EnterRampPlane.Evaluate(wheelChair.transform.position);
                currentEvaluation = IntermediatePlane.Evaluate(wheelChair.transform.position, out inBounds);
                if (_evaluation > 0.0f)
                {
                    print("Back to out zone");
					currentZone = RampObstacleD2Zones.Out;
                    previousEvaluation = _evaluation;
                }
				else if (inBounds && currentEvaluation > 0.0f)
                {
                	previousEvaluation = currentEvaluation;
                    currentZone = RampObstacleD2Zones.TurnPart;
                    straightZonePassed = true;
                    print("Straight zone completed");
                }
                break;
            case RampObstacleD2Zones.TurnPart:
                _evaluation = IntermediatePlane.Evaluate(wheelChair.transform.position);
                currentEvaluation = ExitRampPlane.Evaluate(wheelChair.transform.position, out inBounds);
                if (_evaluation < 0.0f)
                {
                    straightZonePassed = false;
                    previousEvaluation = _evaluation;
                    print("Coming back to staright zone");
                    currentZone = RampObstacleD2Zones.StraightPart;
                }
                else if (inBounds && currentEvaluation > 0.0f)
                {
                    previousEvaluation = currentEvaluation;
                    currentZone = RampObstacleD2Zones.Out;
                    turningZonePassed = true;
                    print("Turning zone completed");
                }
                break;
            // Out only returns to the straight part on a fresh downward crossing of the entry
            // plane within its bounds.
            case RampObstacleD2Zones.Out:
                currentEvaluation = EnterRampPlane.Evaluate(wheelChair.transform.position, out inBounds);
                if (inBounds && currentEvaluation < 0.0f && previousEvaluation >= 0.0f)
                {
                    print("Straigth part");
                    currentZone = RampObstacleD2Zones.StraightPart;
                }
                previousEvaluation = currentEvaluation;
                break;
        }
    }

    /// <summary>
    /// Leaves the body kinematic and free of the constraints and drag that activatePhysics applied.
    /// </summary>
    public override void Restart()
    {
        base.Restart();
        wheelChair.rigidbody.useGravity = false;
        wheelChair.rigidbody.isKinematic = true;
        wheelChair.rigidbody.constraints = RigidbodyConstraints.None;
        wheelChair.rigidbody.drag = 0;
    }

    /// <summary>
    /// Only the player's colliders switch physics and camera on.
    /// </summary>
    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        if (other.gameObject.tag != "Player")
            return;

        activatePhysics();
        setCamera();
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);

        // A shutdown that is already pending is not restarted, so repeated exits do not extend the
        // delay.
        if(!disablePhysics)
            deactivatePhysics();

        restartCamera();
    }

    private void changeZone(RampObstacleD2Zones zone)
    {

    }

    public override void ChangeState(ObstacleHighLevelStates newState)
    {
        currentState = newState;

        switch (currentState)
        {
            case ObstacleHighLevelStates.Inside:
                obstacleEnterZoneNotification();
                enableAllDelimiters();
                // Seeding both values with the current entry-plane value keeps the first Inside
                // frame from seeing a false crossing.
                currentEvaluation = previousEvaluation = EnterRampPlane.Evaluate(wheelChair.transform.position);
                inBounds = false;
                straightZonePassed = turningZonePassed = false;
                break;
            case ObstacleHighLevelStates.DoingObstacle:
                obstacleStartedNotification();
                break;
            case ObstacleHighLevelStates.FinishingObstacle:
                onFinishingObstacleNotification();
                break;
            case ObstacleHighLevelStates.Completed:
                obstacleCompletedNotification();
                disableAllDelimiters();
                break;
        }
    }

    /// <summary>
    /// Stopping coroutines cancels a pending delayed shutdown, so re-entering within the delay
    /// keeps physics on. The body gets gravity but cannot move vertically or rotate, and the huge
    /// drag damps any velocity it gains.
    /// </summary>
    private void activatePhysics()
    {
        StopAllCoroutines();
        disablePhysics = false;
        entrancePosition = wheelChair.transform.position;
        wheelChair.rigidbody.useGravity = true;
        wheelChair.rigidbody.isKinematic = false;
        wheelChair.rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        wheelChair.rigidbody.drag = float.MaxValue;
    }

    /// <summary>
    /// disablePhysics stays true until the coroutine finishes.
    /// </summary>
    private void deactivatePhysics()
    {
        timeLeft = DISABLE_PYSHICS_DELAY;
        disablePhysics = true;

        StartCoroutine(checkPhysicsDelayCoroutine());
    }

    private void checkPhysicsDelay()
    {
        timeLeft -= Time.deltaTime;

        if (timeLeft <= 0.0f)
        {
            wheelChair.rigidbody.useGravity = false;
            wheelChair.rigidbody.isKinematic = true;
            wheelChair.rigidbody.constraints = RigidbodyConstraints.None;
            wheelChair.rigidbody.drag = 0;

            timeLeft = DISABLE_PYSHICS_DELAY;
            disablePhysics = false;
            print("Physics disabled");
            wheelChair.transform.position = new UnityEngine.Vector3(wheelChair.transform.position.x, entrancePosition.y, wheelChair.transform.position.z);
        }
    }

    /// <summary>
    /// Waits timeLeft seconds of scaled time, then makes the body kinematic, clears constraints and
    /// drag, rearms the timer and puts the chair back at the height it had when physics was
    /// activated.
    /// </summary>
    private IEnumerator checkPhysicsDelayCoroutine()
    {
        yield return new WaitForSeconds(timeLeft);
        wheelChair.rigidbody.useGravity = false;
        wheelChair.rigidbody.isKinematic = true;
        wheelChair.rigidbody.constraints = RigidbodyConstraints.None;
        wheelChair.rigidbody.drag = 0;
        timeLeft = DISABLE_PYSHICS_DELAY;
        disablePhysics = false;
        print("Physics disabled");

        wheelChair.transform.position = new Vector3(wheelChair.transform.position.x, entrancePosition.y, wheelChair.transform.position.z);
    }
}
