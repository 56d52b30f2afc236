/*
 * Judges a wheelchair driving a full circle around a cylinder by tracking the angle of its
 * horizontal offset from the cylinder centre. Crossing the enter line while Inside switches to
 * DoingObstacle, and ChangeState then records the starting direction and zeroes the angles;
 * LateUpdate then calls doObstacle every frame. doObstacle waits until the chair has swung more
 * than SelectingSenseAngle either way to fix a rotation sense. After that it measures a 0 to 360
 * angle in that sense, disqualifying on a sudden wrap-around or on too much backward driving, and
 * moves to FinishingObstacle once RoundCompletedAngle is exceeded. Crossing the enter line again
 * completes the obstacle, while WrongExecution waits for all four wheels to clear retryPlane
 * before allowing a retry.
 */
using UnityEngine;

public class CircledCylinderAtan : BaseObstacleObject
{
    /// <summary>
    /// Largest rise in the measured angle accepted between two frames; it is also the lower bound
    /// that Start clamps RoundCompletedAngle to.
    /// </summary>
    public const float ANGLE_STEP_DISQUALIFICATION = 300f;
    /// <summary>
    /// Degrees of angle gained on backward-moving frames, summed with no forward frame in between,
    /// beyond which the run is disqualified.
    /// </summary>
    public const float MAX_ANGLE_BACKWARDS = 30f;

    /// <summary>
    /// Angle in degrees past which the round counts as done; Start clamps it to between
    /// ANGLE_STEP_DISQUALIFICATION and 360.
    /// </summary>
    public float RoundCompletedAngle = 340f;
    /// <summary>
    /// Swing in degrees either way from the start direction that must be exceeded before a rotation
    /// sense is fixed.
    /// </summary>
    public float SelectingSenseAngle = 30f;
    public Waypoint ClockwiseWaypoint;
    public Waypoint AnticlockwiseWaypoint;
    public SlalomPlane retryPlane;

    //GameObject that defines the our unit circumference origin (this wont move unless your cylinder are moving)
    public Transform CylinderPosition;

    //Vectors to track movement
    private Vector3 originDirection;
    /// <summary>
    /// doObstacle writes only x and z, and y starts at zero and is reset to zero, so y stays zero
    /// and the dot and cross products work in the horizontal plane.
    /// </summary>
    private Vector3 currentPosition;

    //Our angles
    private float previousAngle;
    private float currentAngle;
    /// <summary>
    /// Sum of the angle gained on consecutive backward-moving frames; any frame that gains angle
    /// without moving backward resets it to zero.
    /// </summary>
    private float accumulatedAngle;

    //Wheelchair
    private GameObject wheelChair;

    //Our immutable selected rotation sense
    private Rotation rotationSense;
    private bool rotationSenseSelected;

    protected override void Start()
    {
        base.Start();

        // Without an assigned centre, the obstacle's own transform is used as the circle origin.
        if (!CylinderPosition)
            CylinderPosition = transform;

        // Example: an inspector value of 250 becomes 300, and 400 becomes 360.
        RoundCompletedAngle = Mathf.Clamp(RoundCompletedAngle, ANGLE_STEP_DISQUALIFICATION, 360f);

        wheelChair = PlayerController.gameObject;
    }

    void LateUpdate()
    {
        if (currentState == ObstacleHighLevelStates.DoingObstacle)
        {
            doObstacle();
        }
        else if (currentState == ObstacleHighLevelStates.WrongExecution)
        {
            // A retry is allowed only when every wheel is on the positive side of retryPlane.
            // Restart clears the angles, and the state is assigned directly rather than through
            // ChangeState, so the enter line must be crossed again to start.
            if (retryPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontLeft).transform.position) > 0f &&
                retryPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontRight).transform.position) > 0f &&
                retryPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearLeft).transform.position) > 0f &&
                retryPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearRight).transform.position) > 0f)
            {
                print("Retrying obstacle");
                Restart();
                currentState = ObstacleHighLevelStates.Inside;
                oMatchControl.HideDisqualifyReason(PlayerController.PlayerIndex);
            }
        }
    }

    /// <summary>
    /// Builds a signed angle from -180 to 180 between the start direction and the current one,
    /// using the dot product as cosine and the y of the cross product as sine of two unit vectors.
    /// Once its magnitude exceeds SelectingSenseAngle, the sign picks the sense: a negative angle
    /// selects ClockWise and a positive one AntiClockWise, and previousAngle is seeded with the
    /// matching 0 to 360 angle. Example: with the default 30, an angle of -31 selects ClockWise.
    /// </summary>
    protected void checkRotationSelection()
    {
        //The dot product will tell us the angle we are with respect to our origin vector
        float cosAngle = Vector3.Dot(originDirection, currentPosition);
        //sin(angle) = cross/|origin||new|
        float sinAngle = Vector3.Cross(currentPosition, originDirection).y;

        currentAngle = Mathf.Atan2(sinAngle, cosAngle) * Mathf.Rad2Deg;

        if (Mathf.Abs(currentAngle) > SelectingSenseAngle)
        {
            rotationSenseSelected = true;
            if (currentAngle < 0f)
            {
                print("Clockwise rotation");
                rotationSense = Rotation.ClockWise;
                previousAngle = calculateRighthandedAngle();
            }
            else
            {
                print("Anticlockwise rotation");
                rotationSense = Rotation.AntiClockWise;
                previousAngle = calculateLefthandedAngle();
            }
        }
        print("Current angle cos: " + cosAngle + " sin: " + sinAngle + " Angle: " + currentAngle);
    }

    void doObstacle()
    {
        //Normalize relative position.
        currentPosition.x = wheelChair.transform.position.x - CylinderPosition.position.x;
        currentPosition.z = wheelChair.transform.position.z - CylinderPosition.position.z;
        // Normalizing makes the later dot and cross products equal to the cosine and sine of the
        // angle.
        currentPosition = currentPosition.normalized;

        if (!rotationSenseSelected)
        {
            checkRotationSelection();
        }
        //rotation selected
        else
        {
            switch (rotationSense)
            {
                case Rotation.ClockWise:
                    //Cross product between current position and our origin direction will tell us the angle withe respect our rotation sense. Right-handed. CW
                    currentAngle = calculateRighthandedAngle();
                    break;
                case Rotation.AntiClockWise:
                    //Cross product between origin direction and our current position angle withe withe respect our rotation sense. Left-handed. AntiCW
                    currentAngle = calculateLefthandedAngle();
                    break;
            }
            //Validate the one step angle, if it is too much something wrong it happened, disqualified.
            if (currentAngle - previousAngle > ANGLE_STEP_DISQUALIFICATION)
            {
                print("Disqualified, changing the rotation sense once its established is not allowed");
                disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_CHANGE_ROTATION_SENSE"));
                return;
            }
            //Check complete round obstacle complete
            else if (currentAngle > RoundCompletedAngle)
            {
                print("Round complete, you can leave the obstacle");
                ChangeState(ObstacleHighLevelStates.FinishingObstacle);
                return;
            }

            print("Current angle: " + currentAngle);
        }
        //validate round incompletion, check for back direction tolerance
        //We only check if difference between rounded angles is positive
        if (Mathf.Abs(currentAngle) - Mathf.Abs(previousAngle) > 0)
        {
            //We accumulate when the user is keeping direction, forward or backward
            if (PlayerController.GetMoveDirectionRelative() == WheelchairMoveDirection.Backward)
            {
                accumulatedAngle += Mathf.Abs(currentAngle) - Mathf.Abs(previousAngle);
            }
            else
            {
                accumulatedAngle = 0;
            }

            if (accumulatedAngle > MAX_ANGLE_BACKWARDS)
            {
                print("Disqualified, you have to do this obstacle FORWARD");
                disqualified(GameManager.Instance.GetLocalizedText("NO_SAME_MATCH_SENSE"));
                return;
            }
        }
        // Reached only when no disqualification or finish returned early, so the next frame
        // compares against this frame's angle.
        previousAngle = currentAngle;

    }

    /// <summary>
    /// Converts Mathf.Atan2 from the -180 to 180 range to 0 to 360 degrees; for example, -90
    /// becomes 270 and 180 stays 180.
    /// </summary>
    float atan2(float y, float x)
    {
        // arc tan 360 ranged
        float angle = Mathf.Atan2(y, x) * Mathf.Rad2Deg;
        if (angle < 0)
        {
            angle += 360;
        }
        return angle;
    }

    /// <summary>
    /// Measures the angle of the current direction from the start direction, from 0 to 360.
    /// calculateLefthandedAngle swaps the cross product operands, which negates the sine, so the
    /// two methods return angles that add to 360 for the same position; for example, 90 here gives
    /// 270 there.
    /// </summary>
    float calculateRighthandedAngle()
    {
        return atan2(Vector3.Cross(originDirection, currentPosition).y, Vector3.Dot(originDirection, currentPosition));
    }

    float calculateLefthandedAngle()
    {
        return atan2(Vector3.Cross(currentPosition, originDirection).y, Vector3.Dot(originDirection, currentPosition));
    }

    /// <summary>
    /// The same enter line starts the attempt from Inside and completes it from FinishingObstacle;
    /// other states ignore it.
    /// </summary>
    protected override void EnterLine_OnCollide(TriggerLine sender, GameObject collidedObject)
    {
        if (currentState == ObstacleHighLevelStates.Inside)
        {
            print("The player has started the obstacle");
            ChangeState(ObstacleHighLevelStates.DoingObstacle);
        }
        else if (currentState == ObstacleHighLevelStates.FinishingObstacle)
        {
            print("The player has finished the obstacle");
            ChangeState(ObstacleHighLevelStates.Completed);
        }
    }

    /// <summary>
    /// Entering DoingObstacle captures the wheelchair's current XZ direction from the cylinder as
    /// the zero-degree reference that every later angle is measured against, and clears the sense
    /// so it is chosen again.
    /// </summary>
    public override void ChangeState(ObstacleHighLevelStates newState)
    {
        base.ChangeState(newState);
        switch (newState)
        {
            case ObstacleHighLevelStates.DoingObstacle:
                {
                    originDirection.x = wheelChair.transform.position.x - CylinderPosition.position.x;
                    originDirection.z = wheelChair.transform.position.z - CylinderPosition.position.z;
                    originDirection = originDirection.normalized;
                    accumulatedAngle = previousAngle = currentAngle = 0f;
                    rotationSenseSelected = false;
                }
                break;
        }
    }

    /// <summary>
    /// Clears the reference and the sense so a retry starts blank; a new reference is taken when
    /// DoingObstacle is entered again.
    /// </summary>
    public override void Restart()
    {
        base.Restart();

        originDirection = Vector3.zero;
        currentPosition = Vector3.zero;
        previousAngle = 0f;
        currentAngle = 0f;
        accumulatedAngle = 0f;
        rotationSenseSelected = false;
    }
}
