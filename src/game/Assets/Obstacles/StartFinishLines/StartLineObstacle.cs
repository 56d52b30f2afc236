/*
 * Start line that reuses the shared crossing rules but forgives one failure: the first rule break
 * is reported as a false start, and the second disqualifies. OnTriggerStay arms the obstacle,
 * moving it to Inside the first time a Player-tagged collider stays in the trigger. After a
 * successful crossing, LateUpdate keeps calling checkComingBack, which sends the obstacle back to
 * DoingObstacle if any wheel returns behind the line. Restart clears the entered flag so the
 * trigger can arm again.
 */
using UnityEngine;

public class StartLineObstacle : StartFinishLineObstacle
{
    public const int MAX_FALSE_STARTS = 2;

    /// <summary>
    /// Counts false starts. The base doObstacle sets it back to 0 when all four wheels cross, and a
    /// disqualification also resets it.
    /// </summary>
    public int falseStarts;
    protected DelimiterSlalomPlane delimiterPlane;

    protected bool entered;
    protected bool comingBack;

    #region Unity Methods
    protected override void Start()
    {
        base.Start();

        // Null when LinePlane's object has no DelimiterSlalomPlane; checkComingBack then uses
        // LinePlane alone.
        delimiterPlane = LinePlane.GetComponent<DelimiterSlalomPlane>();
    }
    #endregion

    #region protected Methods	
    protected override void disqualified(string message)
    {
        // With falseStarts at 0, the call counts a false start; with 1, the call disqualifies. For
        // example, a first rule break moves 0 to 1 and reports FalseStart, and a second finds 1,
        // resets to 0 and calls Disqualify.
        if (falseStarts >= 1) // it will be disqualified at the second misstake!! ***
        {
            falseStarts = 0;
            this.ChangeState(ObstacleHighLevelStates.Disabled);
            if (oMatchControl != null && oMatchControl.enabled)
            {
                oMatchControl.Disqualify(
                    PlayerController.PlayerIndex,
                    GameManager.Instance.GetLocalizedText("DISQUALIFIED_TWO_FALSE_STARTS") + " " + message);
            }
        }
        else
        {
            falseStarts++;
            print("false start");
            // This local MatchControl is looked up in the scene at call time and hides the
            // inherited oMatchControl inside this branch.
            MatchControl oMatchControl = (MatchControl)GameObject.FindObjectOfType(typeof(MatchControl));
            if (oMatchControl != null && oMatchControl.enabled)
            {
                oMatchControl.FalseStart(
                    PlayerController.PlayerIndex,
                    GameManager.Instance.GetLocalizedText("FALSE_START") + " " + message);
            }

            this.ChangeState(ObstacleHighLevelStates.Disabled);
        }
    }

    protected void checkComingBack()
    {
        // Defaults to true, so without a delimiter plane any wheel not past LinePlane counts as
        // coming back. With a delimiter plane, Evaluate's out value decides.
        bool frontLeftBack = true;
        bool frontRightBack = true;
        bool rearLeftBack = true;
        bool rearRightBack = true;

        if (delimiterPlane == null)
        {
            // Strict greater-than here, while doObstacle uses zero or more, so a wheel resting
            // exactly on the plane counts as not passed in this check.
            frontLeftPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.FrontLeftWheel.position) > 0.0f;
            frontRightPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.FrontRightWheel.position) > 0.0f;
            rearLeftPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.RearLeftWheel.position) > 0.0f;
            rearRightPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.RearRightWheel.position) > 0.0f;
        }
        else
        {
            frontLeftPassed = delimiterPlane.Evaluate(PlayerController.ControlledWheelchair.FrontLeftWheel.position, out frontLeftBack) > 0.0f;
            frontRightPassed = delimiterPlane.Evaluate(PlayerController.ControlledWheelchair.FrontRightWheel.position, out frontRightBack) > 0.0f;
            rearLeftPassed = delimiterPlane.Evaluate(PlayerController.ControlledWheelchair.RearLeftWheel.position, out rearLeftBack) > 0.0f;
            rearRightPassed = delimiterPlane.Evaluate(PlayerController.ControlledWheelchair.RearRightWheel.position, out rearRightBack) > 0.0f;
        }

        bool isComingBack = false;

        if (!frontLeftPassed && frontLeftBack)
        {
            // Clearing the cylinder flag makes doObstacle test this wheel against CylindersArea
            // again when it recrosses.
            frontLeftBetweenCylinders = false;
            isComingBack = true;
        }
        if (!frontRightPassed && frontRightBack)
        {
            frontRightBetweenCylinders = false;
            isComingBack = true;
        }
        if (!rearLeftPassed && rearLeftBack)
        {
            rearLeftBetweenCylinders = false;
            isComingBack = true;
        }
        if (!rearRightPassed && rearRightBack)
        {
            rearRightBetweenCylinders = false;
            isComingBack = true;
        }

        if (isComingBack)
        {
            print("Coming back");
            // Returning to DoingObstacle makes LateUpdate resume doObstacle on the next frame,
            // with its full ordering and cylinder rules.
            this.ChangeState(ObstacleHighLevelStates.DoingObstacle);
        }
    }
    #endregion

    #region Unity Methods
    void LateUpdate()
    {
        if (currentState == ObstacleHighLevelStates.DoingObstacle)
        {
            doObstacle();
        }
        else if (currentState == ObstacleHighLevelStates.FinishingObstacle)
        {
            checkComingBack();
        }
    }

    protected override void OnTriggerStay(Collider other)
    {
        base.OnTriggerStay(other);
        // OnTriggerStay fires every physics step, so the entered flag limits the camera setup and
        // the switch to Inside to once until Restart.
        if (!entered && other.gameObject.tag == "Player")
        {
            setCamera();

            entered = true;
            ChangeState(ObstacleHighLevelStates.Inside);
        }
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        // Setting entered while Inside or Disabled stops later OnTriggerStay calls from re-arming
        // the obstacle. After a false start has left it Disabled, only Restart clears the flag.
        if (currentState == ObstacleHighLevelStates.Inside || currentState == ObstacleHighLevelStates.Disabled)
        {
            entered = true;
        }
    }

    public override void Restart()
    {
        base.Restart();

        entered = false;
    }
    #endregion
}
