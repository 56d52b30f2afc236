/*
 * Judges a square obstacle. Crossing the enter line while not moving backward starts an attempt;
 * then Update samples the four wheel positions each frame against the square's bounding planes and
 * the exit plane, and runs a sub-state machine from EnteringSquare to InsideSquare to
 * ExitingSquare. While inside, CheckRotation adds up yaw changes until the heading has turned
 * about AnglesToRotate degrees, which opens the exit delimiter. Derived classes supply
 * AnglesToRotate and the wheel exit-order rules in CheckWheelsExiting. After a disqualification,
 * driving all four wheels past the retry plane puts the obstacle back in Inside for another try.
 */
using UnityEngine;

public abstract class SquareBaseObstacle : BaseObstacleObject
{
	// Configuration
	public StaticGuideLinesPath Guides;

	// Debug info
	protected bool frontLeftInside;
	protected bool frontRightInside;
	protected bool rearLeftInside;
	protected bool rearRightInside;
	protected bool frontLeftExit;
	protected bool frontRightExit;
	protected bool rearLeftExit;
	protected bool rearRightExit;

	// Configuration
	public Waypoint SquareCenterWaypoint;
	public SlalomPlane retryPlane;
	public SlalomPlane enterPlane;
	public SlalomPlane leftPlane;
	public SlalomPlane rightPlane;
	public SlalomPlane exitPlane;
	/// <summary>
	/// Start subscribes leftLine, rightLine and exitLine here. Entry arrives through the base
	/// EnterLine field, and the InsideSquare case polls the base ExitLine field with
	/// IsHittingSomething.
	/// </summary>
	public TriggerLine enterLine;
	public TriggerLine leftLine;
	public TriggerLine rightLine;
	public TriggerLine exitLine;
	public ObstacleDelimiterPlane leftDelimiterPlane;
	public ObstacleDelimiterPlane rightDelimiterPlane;
	public ObstacleDelimiterPlane enterDelimiterPlane;
	public ObstacleDelimiterPlane exitDelimiterPlane;

	protected SquareBaseStates logicState;
	protected bool rotationDone;
	protected float lastAngles;
	/// <summary>
	/// Signed running total of yaw since entering InsideSquare, so turns in opposite directions
	/// cancel out.
	/// </summary>
	private float anglesRotated;
	public abstract int AnglesToRotate { get; }
    /// <summary>
    /// With 360 and the defaults, the rotation counts as done when the absolute total is between
    /// 290 and 430, and disqualifies above 710 (2*360-10). For 180, the window is 110 to 250 and
    /// the limit is 350.
    /// </summary>
    public int anglesMarginToCompleteRotation = 70;
	public int anglesMarginToDisqualify = 10;

	public SquareBaseStates LogicState
	{
		get
		{
			return logicState;
		}
	}

	public bool RotationDone
	{
		get
		{
			return rotationDone;
		}
	}

	protected override void Start()
	{
		// Add collision behaviours
		base.Start();
		// These subscriptions are added on top of the ones made in base.Start, which must run
		// first.
		if(leftLine)
		leftLine.OnCollide += new OnCollideEvent(LeftLine_OnCollide);

		if(rightLine)
		rightLine.OnCollide += new OnCollideEvent(RightLine_OnCollide);

		if(exitLine)
		exitLine.OnCollide += new OnCollideEvent(ExitLine_OnCollide);

		
		if(Guides)
		{
			// Hide all obstacle complexity
			Guides.Hide(true);
		}
	}

	/// <summary>
	/// Wheel flags are sampled before the switch so that every branch, and CheckWheelsExiting in
	/// derived classes, judges the same frame.
	/// </summary>
	void Update()
	{
		// Don't do anything if current state is not in range
		if (currentState == ObstacleHighLevelStates.DoingObstacle)
		{
			// Evaluate inside
			frontLeftInside = InsideSquare(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontLeft).transform.position);
			frontRightInside = InsideSquare(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontRight).transform.position);
			rearLeftInside = InsideSquare(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearLeft).transform.position);
			rearRightInside = InsideSquare(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearRight).transform.position);

			// Evaluate past exit
			frontLeftExit = exitPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontLeft).transform.position) > 0;
			frontRightExit = exitPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontRight).transform.position) > 0;
			rearLeftExit = exitPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearLeft).transform.position) > 0;
			rearRightExit = exitPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearRight).transform.position) > 0;

			switch (logicState)
			{
				case SquareBaseStates.EnteringSquare:
					// Check wrong entry
					if (rearLeftInside || rearRightInside)
					{
						// A rear wheel inside while either front wheel is still outside means the
						// square was entered rear first.
						if (!frontLeftInside || !frontRightInside)
						{
							print("Disqualified, a rear wheel have entered square before front wheels.");
							disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_REAR_WHEELS_BEFORE"));
							return;
						}
					}

					// Check all wheels inside
					if (rearLeftInside && rearRightInside && frontLeftInside && frontRightInside)
					{
						ChangeLogicState(SquareBaseStates.InsideSquare);
						print("Inside square");
					}
					break;
				// Rotation is updated before the exit checks, so a turn finished this frame can
				// already allow ExitingSquare. The all-wheels-out disqualification has no return,
				// so the delimiter check below still runs that frame.
				case SquareBaseStates.InsideSquare:
					// Check rotation and update informatino
					CheckRotation();

					// Check exiting
					if (rotationDone && ExitLine.IsHittingSomething())
					{
						ChangeLogicState(SquareBaseStates.ExitingSquare);
					}

					// Check if player has skipped the rotation
					if (!rotationDone && frontLeftExit && frontRightExit && rearLeftExit && rearRightExit)
					{
						print("Disqualified, all wheels have crossed exit plane before doing rotation.");
						disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_SQUARE_NO_ROTATION_DONE"));
						return;
					}

					// Check all wheels from rear going out
					if (!frontLeftInside && !frontRightInside && !rearLeftInside && !rearRightInside)
					{
						print("Disqualified, all wheels are outside square.");
						disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_SQUARE_WHEELS_OUT"));
					}

					// Enable enter plane if wheels are inside the square
					if (!enterDelimiterPlane.Enabled && frontLeftInside && frontRightInside && rearLeftInside && rearRightInside)
					{
						// The enter delimiter is raised only once all four wheels are inside,
						// closing the square behind the chair.
						enterDelimiterPlane.Enabled = true;
					}

					break;

				// CheckRotation keeps running until every wheel is past the exit plane, so an
				// extra turn while exiting still hits the double-rotation limit.
				case SquareBaseStates.ExitingSquare:
					// Check wheels exiting
					CheckWheelsExiting();

					// Check if already all wheels are outside
					if (rearLeftExit && rearRightExit && frontLeftExit && frontRightExit)
					{
						hideObstacleGuides();

						// FinishingObstacle lets the base OnTriggerExit mark the obstacle
						// Completed when the player leaves the zone.
						ChangeState(ObstacleHighLevelStates.FinishingObstacle);
						print("Exiting of the obstacle zone");
					}
					else
					{
						CheckRotation();
					}
					break;
			}
		}

		// Check retry plane exit if wrong obstacle and show the reason, and reset the state for retry
		if (currentState == ObstacleHighLevelStates.WrongExecution)
		{
			// A retry needs all four wheels past retryPlane. The reset writes the fields directly
			// instead of calling ChangeState, so no camera change or event fires. rotationDone is
			// set again when InsideSquare is next entered.
			if (retryPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontLeft).transform.position) > 0 &&
					retryPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontRight).transform.position) > 0 &&
					retryPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearLeft).transform.position) > 0 &&
					retryPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearRight).transform.position) > 0)
			{
				print("Retrying obstacle");

				// Reset state for next try
				anglesRotated = 0;
				logicState = SquareBaseStates.EnteringSquare;
				currentState = ObstacleHighLevelStates.Inside;

				// Hide depedending on player index
				oMatchControl.HideDisqualifyReason(PlayerController.PlayerIndex);
			}
		}
	}

	// Check rotation angles done
	private void CheckRotation()
	{
		// Get angle rotated
		float newAngles = PlayerController.transform.rotation.eulerAngles.y;
		// Euler Y wraps at 360. For example, going from 350 to 10 gives a raw -340, which becomes
		// 360-350+10 = 20; going from 10 to 350 gives 340, which becomes -(360-350+10) = -20. A
		// real turn of over 200 degrees in one frame would be misread.
		float angleRotation = newAngles - lastAngles;

		// Avoid clock wise to counter clock wise case
		if (Mathf.Abs(angleRotation) > 200)
		{
			if (angleRotation < 0)
			{
				angleRotation = 360 - lastAngles + newAngles;
			}
			else
			{
				angleRotation = -(360 - newAngles + lastAngles);
			}
		}

		// Update
		anglesRotated += angleRotation;
		// lastAngles must be updated on every call so the next frame measures only its own change.
		lastAngles = newAngles;


		// See if rotation already completed
		if (!rotationDone && Mathf.Abs(anglesRotated) > AnglesToRotate - anglesMarginToCompleteRotation && Mathf.Abs(anglesRotated) < AnglesToRotate + anglesMarginToCompleteRotation)
		{
			print(AnglesToRotate + " rotation done.");

			rotationDone = true;

			// Disable last delimiter plane
			exitDelimiterPlane.Enabled = false;
		}

		// Check if double rotation
		if (Mathf.Abs(anglesRotated) > AnglesToRotate * 2 - anglesMarginToDisqualify)
		{
			// No return follows the rotation-done block, so both checks can fire on the same call
			// if a huge total is reached at once.
			print("Disqualified, more than one " + AnglesToRotate + " rotation.");

			disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_MORE_THAN_ONE_ROTATION") + " " + AnglesToRotate + ".");
			return;
		}
	}

	/// <summary>
	/// Only acts in the Inside state. Any direction other than Backward starts the attempt, and the
	/// sub-state is reset before DoingObstacle so that the first judging frame sees EnteringSquare.
	/// </summary>
	protected override void EnterLine_OnCollide(TriggerLine sender, GameObject collidedObject)
	{
		base.EnterLine_OnCollide(sender, collidedObject);

		if (currentState == ObstacleHighLevelStates.Inside)
		{
			// Check Direction to disqulify
			WheelchairMoveDirection movingDirection = PlayerController.GetMoveDirectionRelative();

			if (movingDirection != WheelchairMoveDirection.Backward)
			{
				print("Doing obstacle");

				// Reset logic
				ChangeLogicState(SquareBaseStates.EnteringSquare);

				ChangeState(ObstacleHighLevelStates.DoingObstacle);
			}
			else
			{
				print("Disqualified, you have to do this obstacle in the same sense of the march, CASE (1)");

				disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_NO_SAME_MATCH_SENSE"));
			}
		}
	}

	// Logical state machine for square
	void ChangeLogicState(SquareBaseStates newState)
	{
		// Update state
		logicState = newState;

		// Reset
		switch (logicState)
		{
			case SquareBaseStates.InsideSquare:
				// The baseline yaw is taken here, so rotation is measured from the heading held
				// when all wheels got inside. Guides are shown only when the exact runtime type is
				// Square360Obstacle, because GetType comparison also excludes further subclasses.
				lastAngles = PlayerController.transform.eulerAngles.y;
				anglesRotated = 0;
				rotationDone = false;
				leftDelimiterPlane.Enabled = true;
				rightDelimiterPlane.Enabled = true;
				exitDelimiterPlane.Enabled = true;

				// Activate delimiter for 360
				if (GetType() == typeof(Square360Obstacle))
				{
					// Show guide line
					showObstacleGuides();
				}

				break;
			case SquareBaseStates.ExitingSquare:
				break;
		}
	}

	/// <summary>
	/// Guides are shown only if the player enabled hint lines and a guide path is assigned;
	/// hideObstacleGuides applies the same condition.
	/// </summary>
	protected void showObstacleGuides()
	{
		// Check if player want's show hint line
		if (GameManager.Instance.GameConfiguration.ShowHintLines && Guides)
		{
			// Show obstacle help
			Guides.ShowPath(false);
			Guides.StartMarkAnimation();
		}
	}

	// Hide hint lines
	protected void hideObstacleGuides()
	{
		// Check if player want's show hint line
		if (GameManager.Instance.GameConfiguration.ShowHintLines && Guides)
		{
			// Hide obstacle help
			Guides.Hide(false);
		}
	}

	// Evaluate if inside square
	bool InsideSquare(Vector3 evaluatePosition)
	{
		// A point counts as inside when no bounding plane evaluates positive, so a point exactly
		// on a plane (0) is inside.
		bool inside = true;
		if (enterPlane.Evaluate(evaluatePosition) > 0 ||
					exitPlane.Evaluate(evaluatePosition) > 0 ||
					leftPlane.Evaluate(evaluatePosition) > 0 ||
					rightPlane.Evaluate(evaluatePosition) > 0)
		{
			inside = false;
		}

		return inside;
	}

	// Check sides strict enter
	void LeftLine_OnCollide(TriggerLine sender, GameObject collidedObject)
	{
		// The side lines disqualify only in the Inside state, before the attempt has started;
		// crossings during DoingObstacle are ignored here.
		if (currentState == ObstacleHighLevelStates.Inside)
		{
			print("Disqualified, you cant enter square from left side");
			disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_SQUARE_LEFT_ENTER"));
		}
	}

	void RightLine_OnCollide(TriggerLine sender, GameObject collidedObject)
	{
		if (currentState == ObstacleHighLevelStates.Inside)
		{
			print("Disqualified, you cant enter square from right side");
			disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_SQUARE_RIGHT_ENTER"));
		}
	}

	protected override void ExitLine_OnCollide(TriggerLine sender, GameObject collidedObject)
	{
		if (currentState == ObstacleHighLevelStates.Inside)
		{
			print("Disqualified, you cant enter square from exit side");
			disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_SQUARE_EXIT_ENTER"));
		}
	}

	protected virtual void CheckWheelsExiting()
	{

	}

	/// <summary>
	/// Only the rotation total is cleared here; logicState and rotationDone are set again by
	/// ChangeLogicState on the next attempt.
	/// </summary>
	public override void Restart()
	{
		base.Restart();

		// Restart square variables
		anglesRotated = 0;

		// Restart debug info
		if (Guides)
		{
			Guides.Hide(true);
		}
	}

	/// <summary>
	/// Sub-states used only while the high-level state is DoingObstacle.
	/// </summary>
	public enum SquareBaseStates
	{
		EnteringSquare,
		InsideSquare,
		ExitingSquare,
	}
}
