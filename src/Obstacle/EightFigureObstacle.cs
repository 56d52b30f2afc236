/*
 * Judges a figure-eight weave across three lines by watching the wheelchair cross LinePlane back
 * and forth. The enter line starts the run from Inside, unless the chair is moving backward, and
 * picks a FromLeft or FromRight logic state depending on the side of LinePlane the player is on.
 * Each Update in DoingObstacle checks whether all four wheels have reached the opposite side and,
 * if so, advances along a fixed six-step route counted by logicStatesChangesCont, ending in
 * FinishingObstacle. The three line callbacks disqualify when anything other than a rear wheel
 * touches a line that does not match the current logic state, and WrongExecution waits behind
 * retryPlane before resetting the run.
 */
using UnityEngine;

public class EightFigureObstacle : BaseObstacleObject
{
    /// <summary>
    /// Per-frame side-test results; all four wheel flags must be true before the route advances.
    /// </summary>
    bool frontLeftPassed;
    bool frontRightPassed;
    bool rearLeftPassed;
    bool rearRightPassed;
    bool wheelchairCenterPassed;

    public SlalomPlane retryPlane;
    public SlalomPlane LinePlane;

    public TriggerLine firstLine;
    public TriggerLine secondLine;
    public TriggerLine thirdLine;

    /// <summary>
    /// Current leg of the weave: which line it belongs to and the side of LinePlane the chair is
    /// coming from.
    /// </summary>
    EightFigureLogicState logicState;
    EightFigureLogicState logicStatePrevious;

    /// <summary>
    /// Number of ChangeLogicState calls since the run began. The first leg makes it 1, and the
    /// values 2 and 5 choose the turn at the second and first lines.
    /// </summary>
    int logicStatesChangesCont;
    /// <summary>
    /// Subscribes to each assigned line; a line left unset is skipped and can never disqualify.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        if (firstLine)
        {
            firstLine.OnCollide += FirstLine_OnCollide;
        }
        if (secondLine)
        {
            secondLine.OnCollide += SecondLine_OnCollide;
        }
        if (thirdLine)
        {
            thirdLine.OnCollide += ThirdLine_OnCollide;
        }
    }

    void Update()
    {
        if (currentState == ObstacleHighLevelStates.DoingObstacle)
        {

            //We check for every case of the logicState, only of them are correct and therefore we check if there are not near or far from the plane
            //(using negatives for checking and due to the positions of the slalom object) instead of checking with concrete plane/states
            if (logicState == EightFigureLogicState.FirstLineFromLeft ||
                logicState == EightFigureLogicState.SecondLineFromLeft ||
                logicState == EightFigureLogicState.ThirdLineFromLeft ||
                logicState == EightFigureLogicState.FourthLineFromLeft)
            {
                // FromLeft legs begin on the non-negative side of LinePlane, so a wheel has passed
                // once it evaluates negative.
                frontLeftPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontLeft).transform.position) < 0;
                frontRightPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontRight).transform.position) < 0;
                rearLeftPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearLeft).transform.position) < 0;
                rearRightPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearRight).transform.position) < 0;
                wheelchairCenterPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.transform.position) < 0;
            }
            else
            {
                // FromRight legs, and NotStarted, use the opposite test, so a wheel has passed
                // once it evaluates non-negative.
                frontLeftPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontLeft).transform.position) >= 0;
                frontRightPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontRight).transform.position) >= 0;
                rearLeftPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearLeft).transform.position) >= 0;
                rearRightPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearRight).transform.position) >= 0;
                wheelchairCenterPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.transform.position) >= 0;
            }

            // Every wheel must be across, so a chair straddling the plane stays on its current
            // leg.
            if (frontLeftPassed && frontRightPassed && rearLeftPassed && rearRightPassed)
            {
                print("wheelchair center have passed, change to next logic obstacle state");
                // The route when starting from the left, with the counter after each change, is
                // FirstLineFromLeft 1, SecondLineFromRight 2, ThirdLineFromLeft 3,
                // SecondLineFromRight 4, FirstLineFromLeft 5, FourthLineFromRight 6, then
                // FinishingObstacle. Starting from the right swaps every Left and Right.
                switch (logicState)
                {
                    case EightFigureLogicState.FirstLineFromLeft:
                        // A counter of 5 marks the return visit to the first line, so the route
                        // heads for the fourth line instead of going out again.
                        if (logicStatesChangesCont == 5)
                        {
                            ChangeLogicState(EightFigureLogicState.FourthLineFromRight);
                        }
                        else
                        {
                            ChangeLogicState(EightFigureLogicState.SecondLineFromRight);
                        }
                        break;
                    case EightFigureLogicState.FirstLineFromRight:
                        if (logicStatesChangesCont == 5)
                        {
                            ChangeLogicState(EightFigureLogicState.FourthLineFromLeft);
                        }
                        else
                        {
                            ChangeLogicState(EightFigureLogicState.SecondLineFromLeft);
                        }
                        break;
                    case EightFigureLogicState.SecondLineFromLeft:
                        // A counter of 2 marks the outbound visit, so the route turns at the third
                        // line; on the return visit, when the counter is 4, it goes back to the
                        // first line.
                        if (logicStatesChangesCont == 2)
                        {
                            ChangeLogicState(EightFigureLogicState.ThirdLineFromRight);
                        }
                        else
                        {
                            ChangeLogicState(EightFigureLogicState.FirstLineFromRight);
                        }
                        break;
                    case EightFigureLogicState.SecondLineFromRight:
                        if (logicStatesChangesCont == 2)
                        {
                            ChangeLogicState(EightFigureLogicState.ThirdLineFromLeft);
                        }
                        else
                        {
                            ChangeLogicState(EightFigureLogicState.FirstLineFromLeft);
                        }
                        break;
                    // The third line is always the turning point and leads back to the second line
                    // from the opposite side.
                    case EightFigureLogicState.ThirdLineFromLeft:
                        ChangeLogicState(EightFigureLogicState.SecondLineFromRight);
                        break;
                    case EightFigureLogicState.ThirdLineFromRight:
                        ChangeLogicState(EightFigureLogicState.SecondLineFromLeft);
                        break;
                    case EightFigureLogicState.FourthLineFromLeft:
                        // Both fourth-line legs hand off to FinishingObstacle, after which Update
                        // stops routing because it only advances in DoingObstacle.
                        ChangeState(ObstacleHighLevelStates.FinishingObstacle);
                        print("Exiting of the obstacle zone");
                        break;
                    case EightFigureLogicState.FourthLineFromRight:
                        ChangeState(ObstacleHighLevelStates.FinishingObstacle);
                        print("Exiting of the obstacle zone");
                        break;
                }
            }
            print("State: " + logicState + ". Front Left->" + frontLeftPassed + " Front Right->" + frontRightPassed + " Rear Left->" + rearLeftPassed + " Rear Right->" + rearRightPassed);
        }

        if (currentState == ObstacleHighLevelStates.WrongExecution)
        {
            // The retry needs all four wheels on the positive side of retryPlane. logicState goes
            // back to NotStarted and the state is assigned directly as Inside, so the enter line
            // has to be crossed again.
            if (retryPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontLeft).transform.position) > 0f &&
                retryPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontRight).transform.position) > 0f &&
                retryPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearLeft).transform.position) > 0f &&
                retryPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearRight).transform.position) > 0f)
            {
                print("Retrying obstacle");
                Restart();
                logicState = EightFigureLogicState.NotStarted;
                currentState = ObstacleHighLevelStates.Inside;
                oMatchControl.HideDisqualifyReason(PlayerController.PlayerIndex);
            }
        }
    }

    protected override void EnterLine_OnCollide(TriggerLine sender, GameObject collidedObject)
    {
        // The base handler runs first; only the Inside state is handled here.
        base.EnterLine_OnCollide(sender, collidedObject);

        if (currentState == ObstacleHighLevelStates.Inside)
        {
            if (PlayerController.GetMoveDirectionRelative() != WheelchairMoveDirection.Backward)
            {
                // The counter is zeroed before the first ChangeLogicState so the route checks see
                // 1 on the first leg. The logic state is set before DoingObstacle so the first
                // Update already tests the correct side.
                logicStatesChangesCont = 0;
                // A non-negative value for the player position counts as the left side, so on the
                // first leg the wheels must cross to the negative side.
                if (LinePlane.Evaluate(PlayerController.transform.position) >= 0f)
                {
                    ChangeLogicState(EightFigureLogicState.FirstLineFromLeft);
                    print("Starting from left");
                }
                else
                {
                    ChangeLogicState(EightFigureLogicState.FirstLineFromRight);
                    print("Starting from right");
                }

                ChangeState(ObstacleHighLevelStates.DoingObstacle);
            }
            else
            {
                // Entering while moving backward disqualifies immediately.
                print("Disqualified, you have to do this obstacle in the same sense of the march, CASE (1)");
                ChangeState(ObstacleHighLevelStates.Disabled);
                disqualified(GameManager.Instance.GetLocalizedText("NO_SAME_MATCH_SENSE"));
            }
        }
    }
    /// <summary>
    /// Every change bumps the counter that the route in Update depends on; logicStatePrevious keeps
    /// the leg being left.
    /// </summary>
    private void ChangeLogicState(EightFigureLogicState newState)
    {
        logicStatePrevious = logicState;
        logicState = newState;
        logicStatesChangesCont++;
    }

    /// <summary>
    /// During the run, touching the first line is allowed only on a first-line leg, and contact by
    /// either rear wheel is ignored. Outside DoingObstacle this handler does nothing.
    /// </summary>
    private void FirstLine_OnCollide(TriggerLine sender, GameObject collidedObject)
    {
        if (currentState == ObstacleHighLevelStates.DoingObstacle)
        {
            if (logicState != EightFigureLogicState.FirstLineFromLeft &&
                logicState != EightFigureLogicState.FirstLineFromRight &&
                (collidedObject != PlayerController.ControlledWheelchair.GetWheel(WheelType.RearLeft)) &&
                (collidedObject != PlayerController.ControlledWheelchair.GetWheel(WheelType.RearRight)))
            {
                print("Disqualified, first line collision while being in logic state: " + logicState);
                ChangeState(ObstacleHighLevelStates.Disabled);
                disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_EIGHT_FIRST_LINE"));
                return;
            }
        }
    }

    /// <summary>
    /// Applies the same rule to the second line; in addition, touching it while still Inside
    /// disqualifies, so the run cannot start from this line.
    /// </summary>
    private void SecondLine_OnCollide(TriggerLine sender, GameObject collidedObject)
    {
        if (currentState == ObstacleHighLevelStates.DoingObstacle)
        {
            if (logicState != EightFigureLogicState.SecondLineFromLeft &&
                logicState != EightFigureLogicState.SecondLineFromRight &&
                (collidedObject != PlayerController.ControlledWheelchair.GetWheel(WheelType.RearLeft)) &&
                (collidedObject != PlayerController.ControlledWheelchair.GetWheel(WheelType.RearRight)))
            {
                print("Disqualified, second line collision while being in logic state: " + logicState);
                ChangeState(ObstacleHighLevelStates.Disabled);
                disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_EIGHT_SECOND_LINE"));
                return;
            }
        }
        else if (currentState == ObstacleHighLevelStates.Inside)
        {
            print("Disqualified, player can't enter from second line");
            ChangeState(ObstacleHighLevelStates.Disabled);
            disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_EIGHT_SECOND_LINE"));
            return;
        }
    }

    /// <summary>
    /// Applies the same rule to the third line, including the disqualification while Inside.
    /// </summary>
    private void ThirdLine_OnCollide(TriggerLine sender, GameObject collidedObject)
    {
        if (currentState == ObstacleHighLevelStates.DoingObstacle)
        {
            if (logicState != EightFigureLogicState.ThirdLineFromLeft &&
                logicState != EightFigureLogicState.ThirdLineFromRight &&
                (collidedObject != PlayerController.ControlledWheelchair.GetWheel(WheelType.RearLeft)) &&
                (collidedObject != PlayerController.ControlledWheelchair.GetWheel(WheelType.RearRight)))
            {
                print("Disqualified, third line collision while being in logic state: " + logicState);
                ChangeState(ObstacleHighLevelStates.Disabled);
                disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_EIGHT_THIRD_LINE"));
                return;
            }
        }
        else if (currentState == ObstacleHighLevelStates.Inside)
        {
            print("Disqualified, player can't enter from third line");
            ChangeState(ObstacleHighLevelStates.Disabled);
            disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_EIGHT_THIRD_LINE"));
            return;
        }
    }

    /// <summary>
    /// Each value pairs a line with the side of LinePlane the chair approaches it from. NotStarted
    /// is the default and the value restored on retry.
    /// </summary>
    private enum EightFigureLogicState
    {
        NotStarted = 0,
        FirstLineFromLeft = 1,
        FirstLineFromRight = 2,
        SecondLineFromLeft = 3,
        SecondLineFromRight = 4,
        ThirdLineFromLeft = 5,
        ThirdLineFromRight = 6,
        FourthLineFromLeft = 7,
        FourthLineFromRight = 8,
    }
}
