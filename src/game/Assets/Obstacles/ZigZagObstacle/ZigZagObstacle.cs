/*
 * Tracks a zig-zag course made of two trigger lines and one plane, LinePlane, which the
 * wheelchair's centre must cross back and forth. EnterLine_OnCollide picks a FromLeft or FromRight
 * path by which side of LinePlane the player is on, then starts DoingObstacle. Update advances the
 * logic state when the centre crosses the plane, and the two line handlers allow each line to be
 * touched only in certain logic states. Any out-of-order touch disables the obstacle and
 * disqualifies. From WrongExecution, moving all four wheels past retryPlane resets to NotStarted
 * and Inside.
 */
using UnityEngine;

public class ZigZagObstacle : BaseObstacleObject
{
	/// <summary>
	/// Left stages expect the centre on the zero-or-more side of LinePlane and count it as passed
	/// once it goes negative; Right stages work the other way round.
	/// </summary>
	private enum ZigZagLogicState {
		NotStarted,
		FirstLineFromLeft,
		FirstLineFromRight,
		SecondLineFromLeft,
		SecondLineFromRight,
		FinishingFromLeft,
		FinishingFromRight,
	}
	
	public Waypoint LeftStartPoint;
	public Waypoint RightStartPoint;
	public SlalomPlane retryPlane;
	
	// Will indicate when a wheelchair's center passes the LinePlane
	private bool wheelchairCenterPassed;
	
	public SlalomPlane LinePlane;
	
	public TriggerLine firstLine;
	public TriggerLine secondLine;
	
	private ZigZagLogicState logicState;
	/// <summary>
	/// Kept by ChangeLogicState so FirstLine_OnCollide can tell a touch right after the first
	/// crossing from a later one.
	/// </summary>
	private ZigZagLogicState logicStatePrevious;
	
	#region Unity Methods
	protected override void Start() {
		base.Start();
		
		if(firstLine) {
			firstLine.OnCollide += FirstLine_OnCollide;
		}
		if(secondLine) {
			secondLine.OnCollide += SecondLine_OnCollide;
		}
	}
	
	void Update()
	{
		if(currentState == ObstacleHighLevelStates.DoingObstacle) {
			
			// No importa qué rueda mire
			if( logicState == ZigZagLogicState.FirstLineFromLeft ||
			    logicState == ZigZagLogicState.SecondLineFromLeft ||
			    logicState == ZigZagLogicState.FinishingFromLeft  ){
				// Checks if the wheelchair center passed the obstacle plane 
				wheelchairCenterPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.transform.position)<0.0f;
			}
			else {
				// Checks if the wheelchair center passed the obstacle plane 
				wheelchairCenterPassed = LinePlane.Evaluate(PlayerController.ControlledWheelchair.transform.position)>=0.0f;
			}
						
			// Worked path: enter on the zero-or-more side, giving FirstLineFromLeft; the centre
			// goes negative, giving SecondLineFromRight; the second line is touched while still
			// negative, giving FinishingFromRight; the centre returns to zero or more, giving
			// FinishingObstacle.
			if(wheelchairCenterPassed) {
				print ("wheelchair center have passed, change to next logic obstacle state");
				
				// The SecondLine states have no case here because they advance only through
				// SecondLine_OnCollide, so crossing the plane in those states changes nothing.
				switch(logicState) {
					case ZigZagLogicState.FirstLineFromLeft:
						ChangeLogicState(ZigZagLogicState.SecondLineFromRight);
						break;
					case ZigZagLogicState.FirstLineFromRight:
						ChangeLogicState(ZigZagLogicState.SecondLineFromLeft);
						break;
					case ZigZagLogicState.FinishingFromLeft:
						ChangeState(ObstacleHighLevelStates.FinishingObstacle);
						print("Exiting of the obstacle zone");
						break;
					case ZigZagLogicState.FinishingFromRight:
						ChangeState(ObstacleHighLevelStates.FinishingObstacle);
						print ("Exiting of the obstacle zone");
						break;
				}
			}
		}
		// This is a separate if, not an else-if, so it is also checked in the same frame after the
		// DoingObstacle block.
		if(currentState == ObstacleHighLevelStates.WrongExecution) {
			if(  retryPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontLeft).transform.position)>0.0f 
			  && retryPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.FrontRight).transform.position)>0.0f
			  && retryPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearLeft).transform.position)>0.0f
			  && retryPlane.Evaluate(PlayerController.ControlledWheelchair.GetWheel(WheelType.RearRight).transform.position)>0.0f
			 ) 
			{
				print("Retrying obstacle");
				this.Restart();
				// Reset after Restart so the next EnterLine collision picks a fresh starting side.
				this.logicState = ZigZagLogicState.NotStarted;
				this.currentState = ObstacleHighLevelStates.Inside;
				oMatchControl.HideDisqualifyReason(PlayerController.PlayerIndex);
			}
		}
	}
	#endregion
	
	#region Private Methods		
	protected override void EnterLine_OnCollide(TriggerLine sender, GameObject collidedObject) {		
		// Player needs same sense MOVE FORWARD of players wheelchair ***	
		base.EnterLine_OnCollide(sender,collidedObject);
		
		// Player can enter only in ObstacleHighLevelStates.Inside state...
		if(this.currentState == ObstacleHighLevelStates.Inside) {
			if(PlayerController.GetMoveDirectionRelative() != WheelchairMoveDirection.Backward) {			
				// The side is taken from the PlayerController's own transform here, while Update
				// and SecondLine_OnCollide use the controlled wheelchair's transform.
				if(LinePlane.Evaluate(PlayerController.transform.position)>=0.0f) {
					ChangeLogicState(ZigZagLogicState.FirstLineFromLeft);
					print ("Starting from left");
				} else {
					ChangeLogicState(ZigZagLogicState.FirstLineFromRight);
					print ("Starting from right");
				}
				
				ChangeState(ObstacleHighLevelStates.DoingObstacle);
				
			} else {
				print ("Disqualified, you have to do this obstacle in the same sense of the march, CASE (1)");
				// Disabled is set before disqualified, the same order every disqualification in
				// this class uses.
				ChangeState(ObstacleHighLevelStates.Disabled);
				disqualified(GameManager.Instance.GetLocalizedText("NO_SAME_MATCH_SENSE"));
			}
		}
	}
		
	void ChangeLogicState(ZigZagLogicState newState) {
		logicStatePrevious = logicState;
		logicState = newState;
	}
	#endregion
	
	#region Logic Zone Colliders Events
	
	void FirstLine_OnCollide (TriggerLine sender, GameObject collidedObject)
	{
		if(currentState == ObstacleHighLevelStates.DoingObstacle) {
			// Allowed touches are any FirstLine state, or a SecondLine state reached straight from
			// a FirstLine state, when the chair is still on the first line just after crossing the
			// plane. For example, SecondLineFromRight after FirstLineFromLeft passes, but
			// FinishingFromRight after SecondLineFromRight disqualifies.
			if( logicState!=ZigZagLogicState.FirstLineFromLeft &&
				logicState!=ZigZagLogicState.FirstLineFromRight &&
			  ((logicStatePrevious!=ZigZagLogicState.FirstLineFromLeft && logicStatePrevious!=ZigZagLogicState.FirstLineFromRight) ||
			  (	logicState!=ZigZagLogicState.SecondLineFromLeft &&
				logicState!=ZigZagLogicState.SecondLineFromRight) ))
			{
				print ("Disqualified, first line collision while being in logic state: " + logicState);
				ChangeState(ObstacleHighLevelStates.Disabled);
				disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_EIGHT_FIRST_LINE"));
				return;
			}
		}		
	}
	
	void SecondLine_OnCollide (TriggerLine sender, GameObject collidedObject)
	{
		if(currentState == ObstacleHighLevelStates.DoingObstacle) {
			// Touching the second line before the first plane crossing (NotStarted or a FirstLine
			// state) disqualifies. Finishing states fall through unchanged, so repeat touches
			// while finishing are tolerated.
			if(			logicState != ZigZagLogicState.SecondLineFromLeft &&
						logicState != ZigZagLogicState.SecondLineFromRight &&
						logicState != ZigZagLogicState.FinishingFromLeft &&
						logicState != ZigZagLogicState.FinishingFromRight
			) 
			{
				print ("Disqualified, second line collision while being in logic state: " + logicState);
				ChangeState(ObstacleHighLevelStates.Disabled);
				disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_EIGHT_SECOND_LINE"));return;
			}
			
			if(logicState == ZigZagLogicState.SecondLineFromLeft) {
				// SecondLineFromLeft is reached only from a Right start, so the centre must be
				// strictly positive at the touch; zero counts as the wrong side here.
				if(LinePlane.Evaluate(PlayerController.ControlledWheelchair.transform.position)>0.0f) {
					ChangeLogicState(ZigZagLogicState.FinishingFromLeft);
				} else {
					// Trigger atravesado en sentido contrario!	
					print ("Disqualified, entered second line from opsite side");
					ChangeState(ObstacleHighLevelStates.Disabled);
					disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_EIGHT_SECOND_LINE"));return;
				}
			}
			else if(logicState == ZigZagLogicState.SecondLineFromRight) {
				// The mirror of the left case: from a Left start the centre must be strictly
				// negative when the second line is touched.
				if(LinePlane.Evaluate(PlayerController.ControlledWheelchair.transform.position)<0.0f) {
					ChangeLogicState(ZigZagLogicState.FinishingFromRight);
				} else {
					// Trigger atravesado en sentido contrario!	
					print ("Disqualified, entered second line from opsite side");
					ChangeState(ObstacleHighLevelStates.Disabled);
					disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_EIGHT_SECOND_LINE"));return;
				}
			}
		}
		// Usuario sólo puede entrar desde la primera línea... 
		else if(currentState == ObstacleHighLevelStates.Inside) {
			// In Inside the first line has not started the obstacle yet, so touching the second
			// line first disqualifies.
			print ("Disqualified, player can't enter from second line");
			ChangeState(ObstacleHighLevelStates.Disabled);
			disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_EIGHT_SECOND_LINE"));return;
		}
	}
	
	#endregion
}
