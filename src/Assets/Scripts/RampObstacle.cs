/*
 * Runs a ramp obstacle for one player's wheelchair, with trigger and line callbacks moving it
 * through high-level states and LateUpdate polling the chair every frame. While the obstacle is in
 * progress, the flattened mass-center position moves a part tracker through ascending, central and
 * descending. It is also tested against the current part's delimiter planes to detect a fall, and
 * the four wheels are tested against the descending finish plane to detect completion. Entering
 * the trigger volume makes the rigidbody dynamic and narrows the camera's distance error. Leaving,
 * or being disqualified, makes the body kinematic again, at once or after a countdown.
 */
using UnityEngine;
using System.Collections.Generic;

public class RampObstacle : BaseObstacleObject
{
    /// <summary>
    /// Seconds the delayed path of deactivatePhysics waits before making the rigidbody kinematic
    /// again; at 60 frames per second, 3.0 is about 180 LateUpdate frames.
    /// </summary>
    public float DISABLE_PYSHICS_DELAY = 3.0f;
    /// <summary>
    /// Threshold on the absolute cosine between world up and the chair's up axis; with 0.2 the
    /// chair counts as overturned once it is tilted between about 78.5 and 101.5 degrees from
    /// vertical.
    /// </summary>
    public float OVERTURN_ANGLE = 0.2f;
    /// <summary>
    /// DistanceError given to this player's FollowCamera while the chair is inside the trigger
    /// volume.
    /// </summary>
    public float CameraErrorDistance = 0.05f;
    public float MinimumDistance = 0.1f;
    /// <summary>
    /// Set on trigger enter, and cleared on exit or after an overturn, so checkOverturn
    /// disqualifies at most once per entry.
    /// </summary>
    private bool overturnCheck;
    /// <summary>
    /// Kept until Restart so that the Disabled state leaves physics and the fall sound alone, and
    /// checkPhysicsDelay skips the upright reset.
    /// </summary>
    private bool overturned;
    private bool soundCheck;
    /// <summary>
    /// True while a delayed physics shutdown is counting down in timeLeft.
    /// </summary>
    private bool disablePhysics;
    private float timeLeft;
    /// <summary>
    /// Section of the ramp the mass center is in; it is reset to AscendingPart whenever the
    /// obstacle starts.
    /// </summary>
    private RampObstaclesStates rampPart;
    /// <summary>
    /// Delimiter planes per section; a point lies in a section only when every plane of that list
    /// evaluates to zero or less.
    /// </summary>
    public List<DelimiterSlalomPlane> AscendingPartPlanes;
    public List<DelimiterSlalomPlane> DescendingPartPlanes;
    public List<DelimiterSlalomPlane> CentralPartPlanes;
    /// <summary>
    /// Finish and start planes; checkRampPart treats a positive evaluation as having crossed past
    /// the plane.
    /// </summary>
    public SlalomPlane AscendingPartFinish;
    public SlalomPlane AscendingPartStart;
    public SlalomPlane DescendingPartFinish;
    public SlalomPlane CentralPartFinish;
    private Transform wheelChairMassCenter;
    private Wheelchair wheelChair;
    /// <summary>
    /// Relative move direction recorded when the obstacle was started from the enter line.
    /// </summary>
    private WheelchairMoveDirection obstacleDirection;
    /// <summary>
    /// Camera DistanceError captured in Start, before setCamera overrides it, so restartCamera can
    /// put it back.
    /// </summary>
    private float originalErrorDistance;
    AudioSource rampAudio;

    // Used variables
    float currentRampPartValue;
    Vector3 massCenterPosition;
    List<DelimiterSlalomPlane> _boundsToCheck;
    /// <summary>
    /// Chair position at the last physics activation; its height is restored when physics is
    /// switched off.
    /// </summary>
    private Vector3 entrancePosition;

    /// <summary>
    /// Captures the camera's original error distance, then caches the wheelchair and the
    /// center-of-mass transform that every per-frame check reads. It also takes an AudioSource from
    /// this object when none is set.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        FollowCamera selfCamera = oMatchControl.GetCamera(PlayerController.PlayerIndex);
        originalErrorDistance = selfCamera.DistanceError;

        // Find the wheelchair in pyshics mode
        if (PlayerController != null)
        {
            wheelChair = PlayerController.GetComponent<Wheelchair>();
            wheelChairMassCenter = wheelChair.CenterOfMass;
        }

        if (rampAudio == null)
            rampAudio = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Runs after every Update, so it reads the chair where movement left it this frame. The
    /// shutdown countdown only advances outside DoingObstacle, so a pending shutdown waits while
    /// the obstacle is being done.
    /// </summary>
    void LateUpdate()
    {
        if (currentState == ObstacleHighLevelStates.DoingObstacle)
        {
            doLogic();
        }
        else if (disablePhysics)
            checkPhysicsDelay();

        if (overturnCheck)
            checkOverturn();

        if (soundCheck)
            checkInsideRamp();
    }

    /// <summary>
    /// Starts or stops the ramp sound. The flattened mass center is tried against the ascending,
    /// central and descending plane lists in turn, and it counts as on the ramp when all planes of
    /// any one list are non-positive and in bounds. An empty list lets its section match any point.
    /// Sound plays while throttle or steer is nonzero on the ramp, and stops otherwise.
    /// </summary>
    private void checkInsideRamp()
    {
        massCenterPosition = wheelChairMassCenter.position;
        // With height dropped, the plane tests compare horizontal position only.
        massCenterPosition.y = 0.0f;

        bool isInside = true;
        bool inBounds = false;

        // Check all planes. All the evaluations have to be negatives
        for (int i = 0; i < AscendingPartPlanes.Count; i++)
        {
            if (AscendingPartPlanes[i].Evaluate(massCenterPosition, out inBounds) > 0.0f || !inBounds)
            {
                isInside = false;
                break;
            }
        }

        // A later section is only tried when the previous one rejected the point, and isInside is
        // reset to true before each try.
        if (!isInside)
        {
            isInside = true;
            for (int i = 0; i < CentralPartPlanes.Count; i++)
            {
                if (CentralPartPlanes[i].Evaluate(massCenterPosition, out inBounds) > 0.0f || !inBounds)
                {
                    isInside = false;
                    break;
                }
            }
        }

        if (!isInside)
        {
            isInside = true;
            for (int i = 0; i < DescendingPartPlanes.Count; i++)
            {
                if (DescendingPartPlanes[i].Evaluate(massCenterPosition, out inBounds) > 0.0f || !inBounds)
                {
                    isInside = false;
                    break;
                }
            }
        }

        if ((PlayerController.Throttle != 0.0f || PlayerController.Steer != 0.0f) && isInside)
        {
            if (rampAudio != null && !rampAudio.isPlaying)
                GameManager.Instance.PlayFX(EffectTypes.RampAudio, rampAudio);
        }
        else if (rampAudio != null && rampAudio.isPlaying)
            rampAudio.Stop();
    }

    /// <summary>
    /// Fires when the chair's up axis is nearly horizontal. overturned is set before disqualified
    /// so that the Disabled state keeps the fall sound playing and skips the delayed shutdown. Both
    /// checks are then cleared so the sound and disqualification do not repeat every frame.
    /// </summary>
    private void checkOverturn()
    {
        if (Mathf.Abs(Vector3.Dot(Vector3.up, wheelChair.transform.up)) < OVERTURN_ANGLE)
        {
            overturned = true;
            if (rampAudio != null)
                GameManager.Instance.PlayFX(EffectTypes.WheelchairFall, rampAudio);

            disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_PLATFORM_FALLEN"));
            overturnCheck = false;
            soundCheck = false;
        }
    }

    /// <summary>
    /// Counts timeLeft down by frame time. On reaching zero, the chair becomes kinematic without
    /// gravity and the timer is rearmed. Unless the chair overturned, it is also put back at
    /// entrance height with pitch and roll cleared and yaw kept: rotation (10, 90, 5) becomes (0,
    /// 90, 0). Entering with timeLeft at 0 makes the shutdown happen in this call.
    /// </summary>
    private void checkPhysicsDelay(){
		timeLeft -= Time.deltaTime;

		if(timeLeft <=0.0f){
			wheelChair.rigidbody.useGravity = false;
			wheelChair.rigidbody.isKinematic = true;
			timeLeft = DISABLE_PYSHICS_DELAY;
			disablePhysics = false;
			print("Physics disabled");

            if (!overturned)
            {
                wheelChair.transform.position = new UnityEngine.Vector3(wheelChair.transform.position.x, entrancePosition.y, wheelChair.transform.position.z);
                wheelChair.transform.rotation = Quaternion.Euler(0, wheelChair.transform.rotation.eulerAngles.y, 0);
            }
		}

	}

    /// <summary>
    /// The part must be updated first, because hasFallen picks its plane list from rampPart and
    /// reads the flattened position that checkRampPart stores. The finish is only tested when no
    /// fall was found.
    /// </summary>
    private void doLogic()
    {
        checkRampPart();

        // If the wheelchair has fallen from the ramp
        if (hasFallen())
        {
            print("Disqualified! You have fallen from the platform");
            disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_PLATFORM_FALLEN"));
        }
        else
            checkFinish();
    }

    /// <summary>
    /// Disables the obstacle before notifying the match, so delimiters are turned off, and, unless
    /// the chair overturned, the physics shutdown is scheduled even when no enabled MatchControl
    /// exists.
    /// </summary>
    protected override void disqualified(string message)
    {
        ChangeState(ObstacleHighLevelStates.Disabled);

        if (oMatchControl != null && oMatchControl.enabled)
            oMatchControl.Disqualify(PlayerController.PlayerIndex, message);
    }

    /// <summary>
    /// Check if the ramp has been completed
    /// </summary>
    protected virtual void checkFinish()
    {
        // Finish requires the descending part and all four wheels, not only the mass center, to be
        // on the positive side of DescendingPartFinish.
        if (rampPart == RampObstaclesStates.DescendingPart
            && DescendingPartFinish.Evaluate(PlayerController.ControlledWheelchair.FrontLeftWheel.position) > 0.0f
            && DescendingPartFinish.Evaluate(PlayerController.ControlledWheelchair.FrontRightWheel.position) > 0.0f
            && DescendingPartFinish.Evaluate(PlayerController.ControlledWheelchair.RearLeftWheel.position) > 0.0f
            && DescendingPartFinish.Evaluate(PlayerController.ControlledWheelchair.RearRightWheel.position) > 0.0f)
        {
            print("Ramp finished");
            ChangeState(ObstacleHighLevelStates.FinishingObstacle);
        }
    }

    /// <summary>
    /// Check the state of the ramp
    /// </summary>
    private void checkRampPart()
    {
        // Moves rampPart at most one step per frame. Ascending goes to central once past
        // AscendingPartFinish. Central goes back to ascending when behind it again, or on to
        // descending once past CentralPartFinish. Descending goes back to central when behind
        // CentralPartFinish.
        massCenterPosition = wheelChairMassCenter.position;
        massCenterPosition.y = 0.0f;

        switch (rampPart)
        {
            case RampObstaclesStates.AscendingPart:
                {
                    currentRampPartValue = AscendingPartFinish.Evaluate(massCenterPosition);
                    if (currentRampPartValue > 0.0f)
                    {
                        print("Ascension completed, the player is now in the central part");
                        rampPart = RampObstaclesStates.CentralPart;
                    }

                    // The sound stops while the mass center is on the positive side of
                    // AscendingPartStart, the side where hasFallen skips the bounds check, and
                    // plays otherwise.
                    if (AscendingPartStart.Evaluate(massCenterPosition) > 0.0f)
                    {
                        if (rampAudio != null && rampAudio.isPlaying)
                            rampAudio.Stop();
                    }
                    else
                    {
                        if (rampAudio != null && !rampAudio.isPlaying)
                            GameManager.Instance.PlayFX(EffectTypes.RampAudio, rampAudio);
                    }
                }
                break;
            case RampObstaclesStates.CentralPart:
                {
                    // Both planes are evaluated up front, and the backward check wins when both
                    // would apply.
                    float ascendingFinishEvaluation = AscendingPartFinish.Evaluate(massCenterPosition);
                    float centralFinishEvaluation = CentralPartFinish.Evaluate(massCenterPosition);

                    // Check if the wheelchair is still in ascending part
                    if (ascendingFinishEvaluation < 0.0f)
                    {
                        currentRampPartValue = ascendingFinishEvaluation;
                        print("The player has returned to the ascending part");
                        rampPart = RampObstaclesStates.AscendingPart;
                    }
                    // Check if the wheelchair is descending
                    else if (centralFinishEvaluation > 0.0f)
                    {
                        currentRampPartValue = centralFinishEvaluation;
                        print("Starting the descent");
                        rampPart = RampObstaclesStates.DescendingPart;
                    }
                }
                break;
            case RampObstaclesStates.DescendingPart:
                {
                    currentRampPartValue = CentralPartFinish.Evaluate(massCenterPosition);
                    if (currentRampPartValue < 0.0f)
                    {
                        print("Back to the central part");
                        rampPart = RampObstaclesStates.CentralPart;
                    }
                }
                break;
        }
    }

    private bool marchingInTheCorrectDirection()
    {
        switch (obstacleDirection)
        {
            case WheelchairMoveDirection.Backward:
                return PlayerController.GetMoveDirectionRelative() == WheelchairMoveDirection.Forward ? false : true;
            case WheelchairMoveDirection.Forward:
                return PlayerController.GetMoveDirectionRelative() == WheelchairMoveDirection.Backward ? false : true;
        }
        return true;
    }

    /// <summary>
    /// Check if the wheelchair has fallen from the platform
    /// </summary>
    private bool hasFallen()
    {
        // Picks the delimiter list for the current part and reports a fall when the mass center is
        // on the positive side of any of its planes. While ascending, nothing is checked until
        // AscendingPartStart evaluates negative, so the chair can approach the ramp foot without
        // being judged. Unlike checkInsideRamp, the in-bounds flag is not consulted.
        _boundsToCheck = null;
        switch (rampPart)
        {
            case RampObstaclesStates.AscendingPart:
                {
                    if (AscendingPartStart.Evaluate(massCenterPosition) < 0.0f)
                        _boundsToCheck = AscendingPartPlanes;
                }break;
            case RampObstaclesStates.CentralPart:
                _boundsToCheck = CentralPartPlanes;
                break;
            case RampObstaclesStates.DescendingPart:
                _boundsToCheck = DescendingPartPlanes;
                break;
        }

        // Should check
        if (_boundsToCheck != null)
        {
            for (int i = 0; i < _boundsToCheck.Count; i++)
            {
                // The wheelchair is out of range, fall
                if (_boundsToCheck[i].Evaluate(wheelChairMassCenter.position) > 0.0f)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only the player's colliders get past the tag test. Re-entering while Inside refreshes the
    /// mass-center reference, then physics and camera are switched on and the overturn and sound
    /// checks start.
    /// </summary>
    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        if (other.gameObject.tag != "Player")
            return;

        if (currentState == ObstacleHighLevelStates.Inside)
            wheelChairMassCenter = wheelChair.CenterOfMass;

        activatePhysics();
        setCamera();

        overturnCheck = true;
        soundCheck = true;
    }

    /// <summary>
    /// Leaving the volume shuts physics off at once rather than after the countdown, and restores
    /// the camera.
    /// </summary>
    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);

        if (other.gameObject.tag == "Player")
        {
            deactivatePhysics(true);
            restartCamera();
            overturnCheck = false;
            soundCheck = false;
        }
    }

    /// <summary>
    /// From Inside, crossing the enter line starts the obstacle only when the chair is not turning
    /// on the spot, and records that direction. From FinishingObstacle, the same line completes the
    /// obstacle.
    /// </summary>
    protected override void EnterLine_OnCollide(TriggerLine sender, GameObject collidedObject)
    {
        base.EnterLine_OnCollide(sender, collidedObject);

        if (currentState == ObstacleHighLevelStates.Inside)
        {
            if (PlayerController != null && PlayerController.GetMoveDirectionRelative() != WheelchairMoveDirection.TurningLeft && PlayerController.GetMoveDirectionRelative() != WheelchairMoveDirection.TurningRight)
            {
                obstacleDirection = PlayerController.GetMoveDirectionRelative();

                print("The player has started the obstacle");
                ChangeState(ObstacleHighLevelStates.DoingObstacle);
            }
        }
        else if (currentState == ObstacleHighLevelStates.FinishingObstacle)
        {
            print("The player has finished the obstacle");
            ChangeState(ObstacleHighLevelStates.Completed);
        }
    }

    /// <summary>
    /// Crossing the exit line while the obstacle is in progress counts as finishing. Reaching it in
    /// any other state except finishing or completed, such as Inside, disqualifies.
    /// </summary>
    protected override void ExitLine_OnCollide(TriggerLine sender, GameObject collidedObject)
    {
        if (currentState == ObstacleHighLevelStates.DoingObstacle)
        {
            print("The player has finished the obstacle");
            ChangeState(ObstacleHighLevelStates.FinishingObstacle);
        }
        else if (currentState != ObstacleHighLevelStates.Completed && currentState != ObstacleHighLevelStates.FinishingObstacle)
        {
            print("Disqualified! You havent complete the obstacle");
            disqualified(GameManager.Instance.GetLocalizedText("OBSTACLE_NO_COMPLETED"));
        }
    }

    /// <summary>
    /// Records the entry position used later to restore height, and cancels a pending delayed
    /// shutdown by clearing disablePhysics.
    /// </summary>
    private void activatePhysics()
    {
        disablePhysics = false;
        entrancePosition = wheelChair.transform.position;
        wheelChair.rigidbody.useGravity = true;
		wheelChair.rigidbody.isKinematic = false;
    }
	
	/// <summary>
	/// True shuts physics off within this call; false arms the countdown that LateUpdate advances
	/// outside the DoingObstacle state.
	/// </summary>
	private void deactivatePhysics(bool inmediatly)
    {
        if (inmediatly)
        {
            timeLeft = 0.0f;
            checkPhysicsDelay();
        }
        else
        {
            timeLeft = DISABLE_PYSHICS_DELAY;
            disablePhysics = true;
        }
		
	}

    /// <summary>
    /// Stores the state, then applies its side effects. Starting the obstacle seeds the part
    /// tracker at AscendingPart. Disabled after an overturn leaves audio and physics untouched, so
    /// the fall sound finishes and the chair stays where it fell.
    /// </summary>
    public override void ChangeState(ObstacleHighLevelStates newState)
    {
        currentState = newState;

        switch (currentState)
        {
            case ObstacleHighLevelStates.Inside:
                setCamera();
                obstacleEnterZoneNotification();
                activatePhysics();
                break;
            case ObstacleHighLevelStates.DoingObstacle:
                obstacleStartedNotification();
                enableAllDelimiters();

				rampPart = RampObstaclesStates.AscendingPart;
				currentRampPartValue = AscendingPartFinish.Evaluate(wheelChairMassCenter.position);
                break;
            case ObstacleHighLevelStates.FinishingObstacle:
                onFinishingObstacleNotification();
                if (rampAudio != null)
                    rampAudio.Stop();
                disableAllDelimiters();
                break;
            case ObstacleHighLevelStates.Completed:
                obstacleCompletedNotification();
                if (rampAudio != null)
                    rampAudio.Stop();
                disableAllDelimiters();
                break;
            case ObstacleHighLevelStates.Disabled:
                if(!overturned)
                    if(rampAudio != null)
                        rampAudio.Stop();
                disableAllDelimiters();
                if(!overturned)
                    deactivatePhysics(false);
                break;
        }
    }

    private GameObject getWheelChair(GameObject wheelChair)
    {
        Transform parent = wheelChair.transform.parent;

        if (parent != null && parent.gameObject.tag == "Player")
            return getWheelChair(parent.gameObject);
        else return wheelChair;
    }

    public override void Restart()
    {
        base.Restart();
        // Leaves the chair kinematic and clears the fall and countdown state, so a new attempt
        // begins without gravity.
        PlayerController.rigidbody.useGravity = false;
        PlayerController.rigidbody.isKinematic = true;
        timeLeft = DISABLE_PYSHICS_DELAY;
        if (rampAudio != null)
            rampAudio.Stop();
        disablePhysics = false;
        overturned = false;
        overturnCheck = false;
    }

    /// <summary>
    /// Looks up the MatchControl in the scene on each call, and only changes the camera when it is
    /// enabled.
    /// </summary>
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

    /// <summary>
    /// Hands the camera back to the match and restores the DistanceError captured in Start.
    /// </summary>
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

}
