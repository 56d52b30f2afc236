/*
 * Judges a gate that the wheelchair crosses with its rear wheels first. While the obstacle is
 * being done, it tests each frame which side of LinePlane each of the four wheels is on, and
 * disqualifies when a front wheel is over the line ahead of the rear ones. EnterLine_OnCollide
 * moves the obstacle from Inside to DoingObstacle. LateUpdate then tracks the crossing and, once
 * all four wheels are over, finishes only if at least one wheel crossed inside CylindersArea.
 * After a wrong execution, driving all four wheels past retryPlane restarts the obstacle in the
 * Inside state.
 */
using UnityEngine;

public class ReverseGateObstacle : BaseObstacleObject
{
	public SlalomPlane LinePlane;
	public Waypoint GatePassedWaypoint;
	public SlalomPlane retryPlane;
	
	public Collider CylindersArea;
	
	// Booleans which indicates each controlled wheelchair wheels position
	private bool frontLeftPassed,frontRightPassed,rearLeftPassed,rearRightPassed;
	
	/// <summary>
	/// Each check flag lets the cylinder test for its wheel run once per crossing. It is cleared on
	/// the first frame the wheel is past the plane and set again whenever the wheel is back behind
	/// it, so a wheel that backs out and recrosses is tested again.
	/// </summary>
	private bool doFrontLeftCheck = true;
	private bool doFrontRightCheck = true;
	private bool doRearLeftCheck = true;
	private bool doRearRightCheck = true;
	
	/// <summary>
	/// True if one wheel between cylinders
	/// </summary>
	private bool oneWheelBetweenCylinders;
	
	#region Unity Methods
	protected override void Start() {
		base.Start();
	}
	
	void LateUpdate()
	{
		if(currentState == ObstacleHighLevelStates.DoingObstacle) {
			// LateUpdate runs after every Update, so these positions reflect the wheelchair's
			// movement for the current frame.
			frontLeftPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontLeft).transform.position)>=0.0f;
			frontRightPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontRight).transform.position)>=0.0f;
			rearLeftPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearLeft).transform.position)>=0.0f;
			rearRightPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearRight).transform.position)>=0.0f;
			
			// Called before the per-wheel checks so that, once all four wheels are back behind the
			// plane, cylinder credit from an earlier attempt is dropped and must be earned again.
			raiseDownFlag();
			// Rear left wheel
			if(!rearLeftPassed) {
				doRearLeftCheck = true;
				
				// Rear-left is not over yet, so a front wheel being over is a fault only if
				// rear-right is not over either. For example, FL passed with RL and RR not passed
				// disqualifies here and returns before the front-wheel branches run that frame.
				if( frontLeftPassed || frontRightPassed ) 
				{ 
					if(!rearRightPassed)
					{
						print ("Disqualified, front wheels have passed but the rear ones not. CASE (3)");
						disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_FRONT_WHEELS_BEFORE"));return;
					}
				}
			} else {
				if(doRearLeftCheck) {
					doRearLeftCheck = false;
					// Accumulates with OR, so one wheel found inside CylindersArea at its crossing
					// is enough, and later wheels outside the area never clear it.
					oneWheelBetweenCylinders = isInside(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearLeft)) || oneWheelBetweenCylinders;
				}
			}
			
			// Rear right wheel
			if(!rearRightPassed) {
				doRearRightCheck = true;
				if( frontLeftPassed || frontRightPassed ) 
				{ 
					if(!rearLeftPassed)
					{
						print ("Disqualified, front wheels have passed but the rear ones not. CASE (3)");
						disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_FRONT_WHEELS_BEFORE"));return;
					}
				}
			} else {
				if(doRearRightCheck) {
					doRearRightCheck = false;
					oneWheelBetweenCylinders = isInside(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearRight)) || oneWheelBetweenCylinders;
				}
			}
			
			// Front left wheel
			if(frontLeftPassed) {
				// Front-left over while both rear wheels are still behind is a fault. With at
				// least one rear wheel over, the front wheel's crossing is tested against the
				// cylinders once.
				if(!rearLeftPassed && !rearRightPassed) {
					print("Disqualified, front wheels before rear. CASE (2)");
					disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_FRONT_WHEELS_BEFORE"));return;
				} else {
					if(doFrontLeftCheck) {
						doFrontLeftCheck = false;
						oneWheelBetweenCylinders = isInside(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontLeft)) || oneWheelBetweenCylinders;
					}
				}
			} else {
				doFrontLeftCheck = true;
			}
			
			// Front right wheel
			if(frontRightPassed) {
				if(!rearLeftPassed && !rearRightPassed) {
					print("Disqualified, front wheels before rear. CASE (2)");
					disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_FRONT_WHEELS_BEFORE"));return;
				} else {
					if(doFrontRightCheck) {
						doFrontRightCheck = false;
						oneWheelBetweenCylinders = isInside(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontRight)) || oneWheelBetweenCylinders;
					}
				}
			} else {
				doFrontRightCheck = true;
			}
			
			// All wheels have passed
			if(frontLeftPassed && frontRightPassed && rearLeftPassed && rearRightPassed) {
				if(oneWheelBetweenCylinders) {
					print ("all wheels have passed and at least one between cylinders, finishing the obstacle");
					this.ChangeState(ObstacleHighLevelStates.FinishingObstacle);
				} else {
					print("Disqualified, any wheel has passed between cylinders. CASE (4)");
					disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_NO_WHEEL_BETWEEN_CYLINDERS"));return;
				}
			}
			else {
				print ("State: Front Left->" + frontLeftPassed + " Front Right->" + frontRightPassed + " Rear Left->" + rearLeftPassed + " Rear Right->" + rearRightPassed);
			}
		}
		else if(currentState == ObstacleHighLevelStates.WrongExecution) {
			// Uses strict greater-than, so a wheel exactly on retryPlane does not count, and all
			// four wheels must be past it in the same frame.
			if(  retryPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontLeft).transform.position)>0.0f 
			  && retryPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontRight).transform.position)>0.0f
			  && retryPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearLeft).transform.position)>0.0f
			  && retryPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearRight).transform.position)>0.0f
			 ) 
			{
				print("Retrying obstacle");
				this.Restart();
				// Set after Restart so the obstacle waits in Inside for a new EnterLine collision
				// before tracking wheels again.
				this.currentState = ObstacleHighLevelStates.Inside;
				oMatchControl.HideDisqualifyReason(PlayerController.PlayerIndex);
			}
		}
	}
	#endregion
	
	#region private
	// Raise down flag if needed (when wheelchair doesn't pass corresponding plane)
	void raiseDownFlag() {
		if( !frontLeftPassed && !frontRightPassed && !rearLeftPassed && !rearRightPassed ) 
		{
			oneWheelBetweenCylinders = false;
		}
	}
	
	bool isInside(GameObject wheel) {
		// Collider.bounds is the world-space axis-aligned box around the collider, so the wheel's
		// pivot position is tested against that box rather than against the collider's exact
		// shape.
		return CylindersArea.bounds.Contains(wheel.transform.position);
	}
	
	protected override void EnterLine_OnCollide(TriggerLine sender, GameObject collidedObject) {
		
		// The base handler runs first. The state check then limits everything below to an obstacle
		// in Inside; in any other state nothing more happens here.
		base.EnterLine_OnCollide(sender, collidedObject);
		
		// Player can enter only in ObstacleHighLevelStates.Inside state...
		if(this.currentState == ObstacleHighLevelStates.Inside) {
			// ReverseGateObstacles not need same sense MOVE FORWARD of players wheelchair ***						
			if(PlayerController.GetMoveDirectionRelative() != WheelchairMoveDirection.Stopped) {
				// The only direction rejected by this branch is Stopped, so any moving direction
				// reaches this point and starts the obstacle.
				print ("Doing obstacle...");
				// rear left + rear right wheels passed at enter green line!
				rearLeftPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearLeft).transform.position)>=0.0f; 
				// Rear wheel sides are seeded at entry before switching to DoingObstacle. From
				// then on, LateUpdate recomputes all four each frame.
				rearRightPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearRight).transform.position)>=0.0f;
				
				this.ChangeState(ObstacleHighLevelStates.DoingObstacle);
			} else {
				print ("Disqualified, you have to do this obstacle in the opposite sense of the march, CASE (1)");
				disqualified(GameManager.Instance.GetLocalizedText("NO_OPPOSITE_MATCH_SENSE"));
			}
		}
	}
	
	#endregion
}
