/*
 * Turns one player's input into a target speed and a steer value and drives the Wheelchair on the
 * same object. Start chooses the game configuration (the per-player entry at PlayerIndex - 1 in
 * two-player qualifying matches, the shared one otherwise), converts its km/h top speed into the
 * wheelchair's speeds, picks the rotation pivot and obtains the player's InputReader. Each frame
 * Update reads inputs and sets currentState; LateUpdate then steers, ramps currentSpeed one step
 * toward currentMaxSpeed, moves the chair if the predicted position stays in the stadium circuit,
 * updates visuals and sounds, and records the move direction.
 */
using UnityEngine;
using System;

/// <summary>
/// Base wheelchair control.
/// </summary>
[RequireComponent(typeof(Wheelchair))]
public class WheelchairController : MonoBehaviour
{
    /// <summary>
    /// One-based index: used directly for input and match control, and as PlayerIndex - 1 into
    /// GameConfigurations.
    /// </summary>
    public int PlayerIndex = 1;

    protected Wheelchair controlledWheelchair;
    public Wheelchair ControlledWheelchair
    {
        get
        {
            return controlledWheelchair;
        }
        set
        {
            controlledWheelchair = value;
        }
    }

    protected float throttle;
    public float Throttle
    {
        get
        {
            return throttle;
        }
    }

    protected float steer;
    public float Steer
    {
        get
        {
            return steer;
        }
    }
    
    /// <summary>
    /// Signed speed in m/s that is ramped toward currentMaxSpeed each frame.
    /// </summary>
    protected float currentSpeed;
    public float CurrentSpeed
    {
        get
        {
            return currentSpeed;
        }
    }

    /// <summary>
    /// This frame's target speed, throttle × MaxForwardSpeed or throttle × MaxBackwardSpeed, so it
    /// is negative when reversing.
    /// </summary>
    protected float currentMaxSpeed;

    /// <summary>
    /// Set by readInputs and reset to None by ApplyThrottle, so each read produces at most one
    /// acceleration step.
    /// </summary>
    protected ControllerStates currentState;

    protected WheelchairMoveDirection moveDirection;

    private Vector3 futurePos = Vector3.zero;

    /// <summary>
    /// Set when target and current speed have opposite signs; doubles the acceleration rate so
    /// reversing changes speed faster.
    /// </summary>
    protected bool extraBoost;

    protected GameConfiguration gameConf;

    protected InputReader inputReader;
    public InputReader Reader
    {
        get
        {
            return inputReader;
        }
    }

    protected Stadium stadium;

    /// <summary>
    /// Toggled between Running and ChangingDirection by each press of the one-button input.
    /// </summary>
    private OneButtonControllerStates currentOneButtonState;

    protected MatchControl matchControl;
    
    protected virtual void Start()
    {
        stadium = FindObjectOfType( typeof(Stadium) ) as Stadium;
        matchControl = FindObjectOfType( typeof(MatchControl) ) as MatchControl;
        if(GameManager.Instance.CurrentState == GameManager.GameStates.TwoPlayersQualifyingMatch)
        {
            gameConf = GameManager.Instance.GameConfigurations[PlayerIndex - 1];
        }
        else
        {
            gameConf = GameManager.Instance.GameConfiguration;
        }

        controlledWheelchair = GetComponent<Wheelchair>();

        inputReader = GameManager.Instance.GetPlayerInput(PlayerIndex);

        if (GameManager.Instance.CurrentState == GameManager.GameStates.TwoPlayersQualifyingMatch)
        {
            controlledWheelchair.MaxForwardSpeed = Wheelchair.kilometerHour2MeterSeconds( GameManager.Instance.GameConfigurations[PlayerIndex - 1].WheelchairMaxForwardSpeed );
        }
        else
        {
            controlledWheelchair.MaxForwardSpeed = Wheelchair.kilometerHour2MeterSeconds( GameManager.Instance.GameConfiguration.WheelchairMaxForwardSpeed );
        }

        // Keeps the backward speed at the fixed ratio to the new forward speed.
        controlledWheelchair.UpdateBackwardSpeed();

        // Manual wheelchairs always turn about the rear pivot; other types follow the
        // configuration, and any other pivot value leaves RotationPivot unchanged.
        if (gameConf.WheelchairType == WheelchairTypes.Manual)
        {
            controlledWheelchair.RotationPivot = controlledWheelchair.RotationRearPivot;
        }
        else
        {
            switch (gameConf.WheelchairRotationPivot)
            {
                case WheelchairRotationPivot.RearPivot:
                    controlledWheelchair.RotationPivot = controlledWheelchair.RotationRearPivot;
                    break;
                case WheelchairRotationPivot.FrontPivot:
                    controlledWheelchair.RotationPivot = controlledWheelchair.RotationFrontPivot;
                    break;
            }
        }

        // Falls back to the wheelchair's own transform so Rotate always has a pivot.
        if (!controlledWheelchair.RotationPivot)
        {
            controlledWheelchair.RotationPivot = controlledWheelchair.transform;
        }

        ResetInputs();
	}

	public virtual void ResetInputs()
	{
        currentMaxSpeed = 0f;
        currentSpeed = 0f;
        throttle = 0f;
        steer = 0f;
	}

    public virtual void Restart()
    {
        ResetInputs();
    }

    protected virtual void Update()
    {
        readInputs();
    }

    public void UpdateWheelchairState()
    {
        // Elapsed time is scaled by both game speeds, while the animation speed uses GameSpeed
        // only.
        controlledWheelchair.UpdateWheelchair(throttle, steer, currentSpeed, Time.deltaTime * GameManager.Instance.GameSpeed * GameManager.Instance.AccesibilityGameSpeed, GameManager.Instance.GameSpeed);
    }
	
	/// <summary>
	/// Runs after Update's readInputs. Steering comes before throttle so the predicted position
	/// uses the new heading; the direction is stored last so it reflects this frame's input.
	/// </summary>
	protected virtual void LateUpdate()
	{
        ApplySteering();
        ApplyThrottle();
        UpdateWheelchairState();
		storeMoveDirection();
	}

    /// <summary>
    /// Applies the steering angle.
    /// </summary>
    protected virtual void ApplySteering()
    {
        controlledWheelchair.Rotate(Vector3.up, steer, Time.deltaTime * GameManager.Instance.GetGameSpeed() * GameManager.Instance.AccesibilityGameSpeed);
    }

    /// <summary>
    /// Applies the engine throttle.
    /// </summary>
    protected virtual void ApplyThrottle()
    {
        // For example, Acceleration 2, deltaTime 0.02 and both speeds at 1 add 0.04 m/s per frame,
        // or 0.08 with extraBoost, clamped so currentSpeed never passes currentMaxSpeed.
        switch (currentState)
        {
            case ControllerStates.Accelerating:

                if (extraBoost)
                {
                    currentSpeed += 2f * controlledWheelchair.Acceleration * Time.deltaTime * GameManager.Instance.GameSpeed * GameManager.Instance.AccesibilityGameSpeed;
                }
                else
                {
                    currentSpeed += controlledWheelchair.Acceleration * Time.deltaTime * GameManager.Instance.GameSpeed * GameManager.Instance.AccesibilityGameSpeed;
                }

                if (currentSpeed > currentMaxSpeed)
                {
                    currentSpeed = currentMaxSpeed;
                }
                
                currentState = ControllerStates.None;
            break;
            case ControllerStates.Decelerating:

                if (extraBoost)
                {
                    currentSpeed -= 2f * controlledWheelchair.Acceleration * Time.deltaTime * GameManager.Instance.GameSpeed * GameManager.Instance.AccesibilityGameSpeed;
                }
                else
                {
                    currentSpeed -= controlledWheelchair.Acceleration * Time.deltaTime * GameManager.Instance.GameSpeed * GameManager.Instance.AccesibilityGameSpeed;
                }

                if (currentSpeed < currentMaxSpeed)
                {
                    currentSpeed = currentMaxSpeed;
                }
                currentState = ControllerStates.None;
            break;
        }

        // Predicts where the wheelchair would be after one frame at currentSpeed along its current
        // heading.
        futurePos = gameObject.transform.position + controlledWheelchair.transform.rotation * Vector3.forward * currentSpeed * Time.deltaTime * GameManager.Instance.GameSpeed * GameManager.Instance.AccesibilityGameSpeed;
        
        if (stadium)
        {
            // Outside the circuit the Translate call is skipped this frame, but currentSpeed keeps
            // its value.
            if (stadium.InCircuit(gameObject, futurePos))
            {
                controlledWheelchair.Translate(Vector3.forward, currentSpeed, Time.deltaTime * GameManager.Instance.GameSpeed * GameManager.Instance.AccesibilityGameSpeed);
            }
        }
        else
        {
            controlledWheelchair.Translate(Vector3.forward, currentSpeed, Time.deltaTime * GameManager.Instance.GameSpeed * GameManager.Instance.AccesibilityGameSpeed);
        }
    }


    /// <summary> Wheelchair animation control.</summary>
    protected virtual void updateAnimations()
    {
        controlledWheelchair.UpdateAnimations(throttle, steer, Time.deltaTime * GameManager.Instance.GetGameSpeed() * GameManager.Instance.AccesibilityGameSpeed, GameManager.Instance.GetGameSpeed() * GameManager.Instance.AccesibilityGameSpeed);
    }

    /// <summary>
    /// Reads the keyboard or joysitck input.
    /// </summary>
    protected virtual void readInputs()
    {
        // While paused nothing is read, so throttle, steer and currentState keep their last
        // values.
        if (!GameManager.Instance.IsGamePaused)
        {
            // On a one-button reader each press toggles the player between being paused and
            // resumed by the match control.
            if (inputReader is OneButtonInputReader)
            {
                switch(currentOneButtonState)
                {
                    case OneButtonControllerStates.Running:
                        if(((OneButtonInputReader)inputReader).StopAndGoButtonPressed())
                        {
                            matchControl.OneButtonPause(PlayerIndex);
                            currentOneButtonState = OneButtonControllerStates.ChangingDirection;
                        }
                        break;
                    case OneButtonControllerStates.ChangingDirection:
                        if(((OneButtonInputReader)inputReader).StopAndGoButtonPressed())
                        {
                            matchControl.OneButtonResume(PlayerIndex);
                            currentOneButtonState = OneButtonControllerStates.Running;
                        }
                        break;
                }
            }

            // The axes are scaled by per-axis sensitivity from the configuration.
            throttle = inputReader.AxisY() * gameConf.ControlYaxisSensitivity;
            steer = inputReader.AxisX() * gameConf.ControlXaxisSensitivity;
            extraBoost = false;

            // For example, throttle 0.5 and MaxForwardSpeed 2.78 give a target of 1.39, while
            // throttle -0.5 with MaxBackwardSpeed 1.39 gives -0.695.
            if (throttle >= 0)
            {
                currentMaxSpeed = throttle * controlledWheelchair.MaxForwardSpeed;
            }
            else
            {
                currentMaxSpeed = throttle * controlledWheelchair.MaxBackwardSpeed;
            }

            // When target and current speed are equal, currentState is left unchanged.
            if (currentMaxSpeed > currentSpeed)
            {
                currentState = ControllerStates.Accelerating;
            }
            else if (currentMaxSpeed < currentSpeed)
            {
                currentState = ControllerStates.Decelerating;
            }

            // Mathf.Sign returns 1 for zero, so a negative target while standing still also sets
            // extraBoost; for example currentSpeed 1 and target -1 take the boosted step.
            if (Mathf.Sign(currentMaxSpeed) != Mathf.Sign(currentSpeed))
            {
                extraBoost = true;
            }
        }
    }

    private void storeMoveDirection()
    {
        // Throttle outranks steer: any non-zero throttle gives Forward or Backward, and only a
        // pure turn gives TurningRight or TurningLeft.
        if(steer == 0 && throttle == 0)
        {
            moveDirection = WheelchairMoveDirection.Stopped;
        }
        else if(throttle < 0)
        {
            moveDirection = WheelchairMoveDirection.Backward;
        }
        else if(throttle > 0)
        {
            moveDirection = WheelchairMoveDirection.Forward;
        }
		else if(steer > 0 && throttle == 0)
		{
			moveDirection = WheelchairMoveDirection.TurningRight;
		}
		else
		{
			moveDirection = WheelchairMoveDirection.TurningLeft;
		}
    }

    /// <summary>
    /// Gets the wheelchair absolute move direction.
    /// </summary>
    /// <returns>The wheelchair absolute move direction.</returns>
    public WheelchairMoveDirection GetMoveDirectionAbsolute()
    {
        return moveDirection;
    }

    /// <summary>
    /// Gets the wheelchair relative move direction.
    /// Relative move direction depends on the wheelchair passive player direction.
    /// </summary>
    /// <returns>The wheelchair receptor relative move direction.</returns>
    public WheelchairMoveDirection GetMoveDirectionRelative()
    {
        // When MatchControl is enabled and reports a direction other than Forward for this player,
        // Forward and Backward are swapped; stopped and turning values are returned unchanged.
        if(moveDirection == WheelchairMoveDirection.Forward)
        {
            MatchControl matchControl = FindObjectOfType(typeof(MatchControl)) as MatchControl;
            if(matchControl != null && matchControl.enabled)
            {
                if(matchControl.GetPlayerMoveDirection(PlayerIndex) == MatchMoveDirections.Forward)
                {
                    return WheelchairMoveDirection.Forward;
                }
                else
                {
                    return WheelchairMoveDirection.Backward;
                }
            }
            else
            {
                return moveDirection;
            }
        }
        else if(moveDirection == WheelchairMoveDirection.Backward)
        {
            MatchControl matchControl = FindObjectOfType(typeof(MatchControl)) as MatchControl;
            if(matchControl != null && matchControl.enabled)
            {
                if(matchControl.GetPlayerMoveDirection(PlayerIndex) == MatchMoveDirections.Forward)
                {
                    return WheelchairMoveDirection.Backward;
                }
                else
                {
                    return WheelchairMoveDirection.Forward;
                }
            }
            else
            {
                return moveDirection;
            }
        }
        else
        {
            return moveDirection;
        }
    }

    protected virtual void OnDisable()
    {
        controlledWheelchair = GetComponent<Wheelchair>();
        // Zeroes the wheelchair's speed so FixedUpdate stops moving the body once this controller
        // is disabled.
        GetComponent<Wheelchair>().CurrentSpeed = 0;
    }

    /// <summary> Converts km/h to m/s.</summary>
    public static float kilometerHour2MeterSeconds(float kmhspeed)
    {
        return kmhspeed / 3.6f;
    }
}

/// <summary>
/// Wheelchair AI decisions, AI control type.
/// </summary>
public enum AIDecisions
{
    Worst,
    Random,
    Best,
}
