/*
 * Drives one wheelchair's motion, animation clips, wheel graphics and engine and wheel sounds from
 * the throttle and steer values a controller supplies each frame. Start sets the rigidbody centre
 * of mass, derives the acceleration rate from MaxForwardSpeed and AccelerationTime, initialises
 * the wheels, registers the animation clips and reads the length of the acceleration sound.
 * UpdateWheelchair runs animations, wheel graphics and sounds, and only then stores throttle and
 * steer as previousThrottle and previousSteer; the animation and sound code compares against those
 * stored values to detect starts, stops and reversals. Movement has two paths: with a kinematic
 * rigidbody the Translate and Move methods move the transform directly, otherwise they only record
 * CurrentSpeed, which FixedUpdate applies through MovePosition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>Wheelchair hardware & graphics management. Each wheelchair object maintains a separate data and plays control.</summary>
[RequireComponent(typeof(Rigidbody))]
public class Wheelchair : MonoBehaviour
{
	#region Variables

    /// <summary>
    /// Factor used when reversing wheelchair respect to going forward.
    /// </summary>
    public const float 
        BACKWARD_FORWARD_SPEED_RATIO = 0.5f;

	/// <summary>The look at position for the multi track camera target</summary>
    public Transform CameraLook;
    /// <summary>Position of the center of the wheelchair, to calculate change of direcction.</summary>
    public Transform CenterOfMass;
    /// <summary>Position of the right rear wheel.</summary>
    public Transform RearRightWheel;
    /// <summary>Position of the right front wheel.</summary>
    public Transform FrontRightWheel;
    /// <summary>Position of the left rear wheel.</summary>
    public Transform RearLeftWheel;
    /// <summary>Position of the left front wheel.</summary>
    public Transform FrontLeftWheel;
    /// <summary>
    /// Candidate turning pivots; WheelchairController copies one of them into RotationPivot
    /// according to the wheelchair type and the game configuration.
    /// </summary>
    public Transform RotationRearPivot;
    public Transform RotationFrontPivot;
	/// <summary>
	/// EngineAudioSource plays the acceleration, running and stop sounds chosen in UpdateSounds;
	/// WheelsSource plays the skid sound when steering starts or changes side.
	/// </summary>
	public AudioSource EngineAudioSource;
	public AudioSource WheelsSource;

    /// <summary>Wheelchair turns rotating over its rotation pivot, like a manual wheelchair.</summary>

    [HideInInspector]
	public Transform RotationPivot;

	/// <summary>Wheel class handles moving the wheels.</summary>
	public Wheel[] wheels;
	/// <summary>
	/// Speed change per second, set once in Start as |MaxForwardSpeed / AccelerationTime|; for
	/// example 2 m/s over 1 s gives 2 m/s².
	/// </summary>
	private float acceleration;

    /// <summary>
    /// Clip groups registered on AnimatableObject by initAnimations and cross-faded by the Play
    /// methods, chosen from the sign of throttle and steer.
    /// </summary>
    public AnimationParameters[] ForwardAnimations;
	public AnimationParameters[] BackwardAnimations;
	public AnimationParameters[] TurnRightAnimations;
	public AnimationParameters[] TurnLeftAnimations;
	public AnimationParameters[] IdleAnimations;
	public AnimationParameters[] RandomAnimations;

    public Animation AnimatableObject;

    /// <summary>
    /// minRandomTime is the length of the longest RandomAnimations clip and the lower bound for the
    /// wait; _randomTime counts down the seconds until the random clips play again.
    /// </summary>
    protected float minRandomTime;
    protected float _randomTime;
    public float MaxTurnRate = 1f;

    /// <summary>
    /// In m/s. After changing it, call UpdateBackwardSpeed so MaxBackwardSpeed stays at the fixed
    /// ratio.
    /// </summary>
    [HideInInspector]
    public float MaxForwardSpeed = 1f;
    [HideInInspector]
    public float MaxBackwardSpeed = Wheelchair.BACKWARD_FORWARD_SPEED_RATIO;

    public float Acceleration
    {
        get
        {
            return acceleration;
        }
    }

    /// <summary>
    /// accelerationAccTime counts down the remaining acceleration sound; when it reaches zero the
    /// running sound starts. accelerationFxTime is that sound's length, or AccelerationTime if the
    /// clip is missing. If no AudioManager is found it stays zero, so the countdown never starts.
    /// </summary>
    protected float accelerationAccTime;
    protected float accelerationFxTime;

    public float AccelerationTime = 1f;
    public float SteeringFactor = 1f;

    public float MaxRandomTime = 1f;

    /// <summary>
    /// Signed speed in m/s along the wheelchair's forward axis, where a negative value means
    /// reversing; FixedUpdate applies it when the rigidbody is not kinematic.
    /// </summary>
    public float CurrentSpeed { get; set; }
    /// <summary>
    /// Throttle and steer from the last UpdateWheelchair call; used to detect a value that has just
    /// become zero, just become non-zero or changed sign.
    /// </summary>
    protected float previousThrottle;
    protected float previousSteer;

    /// <summary>
    /// Delay used by StopWithDelayCoroutine before it calls Stop.
    /// </summary>
    private float StopWithDelayTime = 1f;//in seconds

    #endregion Variables

    protected virtual void Start()
    {
        // rigidbody.centerOfMass is in the body's local space while localPosition is relative to
        // the parent, so the two only match when CenterOfMass is a direct child of this object.
        rigidbody.centerOfMass = CenterOfMass.localPosition;

        if (CameraLook == null)
        {
            CameraLook = transform;
        }

        // Prevents a division by zero in the acceleration formula below.
        if (AccelerationTime == 0)
        {
            AccelerationTime = 1;
        }

        // Keeps MaxBackwardSpeed in step with whatever MaxForwardSpeed holds at this point.
        UpdateBackwardSpeed();
        acceleration = Mathf.Abs(MaxForwardSpeed / AccelerationTime);

        foreach (Wheel wheel in wheels)
        {
            wheel.Init();
        }

        initAnimations();

		// Reads the acceleration clip's length so UpdateSounds knows when to switch from the
		// acceleration sound to the running sound.
		AudioManager audioMgr = FindObjectOfType(typeof(AudioManager)) as AudioManager ;
		if (audioMgr)
		{
			AudioFx fx = audioMgr.GetFx(EffectTypes.ElectricWheelchair_2);
			if(fx != null)
			{	
				accelerationFxTime = fx.UnityClip.length;
			}
			else
			{
				accelerationFxTime = AccelerationTime;
			}
		}

        // Leaves the body asleep until something wakes it, so it does not simulate before it is
        // driven.
        rigidbody.Sleep();
    }

    public virtual void UpdateBackwardSpeed()
    {
        MaxBackwardSpeed = Mathf.Abs(MaxForwardSpeed * BACKWARD_FORWARD_SPEED_RATIO);
    }

    /// <summary>
    /// After rewinding and stopping all clips, UpdateAnimations with zero input plays the idle
    /// clips. Because previousThrottle and previousSteer are not reset here, a non-zero previous
    /// value also cross-fades that direction's clips at speed -1.
    /// </summary>
    public virtual void Stop()
    {
        if (AnimatableObject)
        {
            AnimatableObject.Rewind();
            AnimatableObject.Stop();
            UpdateAnimations(0, 0, 0, 1f);
        }

		if(EngineAudioSource && EngineAudioSource.isPlaying)
		{
			EngineAudioSource.Stop();
		}
		
		if(WheelsSource && WheelsSource.isPlaying)
		{
			WheelsSource.Stop();
		}
    }

    /// <summary>
    /// Physics path for a non-kinematic body: CurrentSpeed 2, fixedDeltaTime 0.02 and both game
    /// speeds at 1 move it 0.04 m per step along transform.forward.
    /// </summary>
    protected void FixedUpdate()
    {
        if (!rigidbody.isKinematic)
        {
            rigidbody.MovePosition(rigidbody.position + transform.forward * CurrentSpeed * Time.fixedDeltaTime * GameManager.Instance.GameSpeed * GameManager.Instance.AccesibilityGameSpeed);
        }
    }

    #region Animations

    /// <summary>
    /// Adds every clip under its Name and copies its layer, speed, weight, blend mode, wrap mode
    /// and enabled flag, so the Play methods can address clips by name.
    /// </summary>
    private void initAnimations()
    {
        if (AnimatableObject)
        {
            foreach (var anim in ForwardAnimations)
            {
                AnimatableObject.AddClip(anim.Clip, anim.Name);
                AnimatableObject[anim.Name].layer = anim.Layer;
                AnimatableObject[anim.Name].speed = anim.Speed;
                AnimatableObject[anim.Name].weight = anim.Weight;
                AnimatableObject[anim.Name].blendMode = anim.BlendMode;
                AnimatableObject[anim.Name].wrapMode = anim.Wrapmode;
                AnimatableObject[anim.Name].enabled = anim.Enabled;
            }

            foreach (var anim in BackwardAnimations)
            {
                AnimatableObject.AddClip(anim.Clip, anim.Name);
                AnimatableObject[anim.Name].layer = anim.Layer;
                AnimatableObject[anim.Name].speed = anim.Speed;
                AnimatableObject[anim.Name].weight = anim.Weight;
                AnimatableObject[anim.Name].blendMode = anim.BlendMode;
                AnimatableObject[anim.Name].wrapMode = anim.Wrapmode;
                AnimatableObject[anim.Name].enabled = anim.Enabled;
            }

            foreach (var anim in TurnLeftAnimations)
            {
                AnimatableObject.AddClip(anim.Clip, anim.Name);
                AnimatableObject[anim.Name].layer = anim.Layer;
                AnimatableObject[anim.Name].speed = anim.Speed;
                AnimatableObject[anim.Name].weight = anim.Weight;
                AnimatableObject[anim.Name].blendMode = anim.BlendMode;
                AnimatableObject[anim.Name].wrapMode = anim.Wrapmode;
                AnimatableObject[anim.Name].enabled = anim.Enabled;
            }

            foreach (var anim in TurnRightAnimations)
            {
                AnimatableObject.AddClip(anim.Clip, anim.Name);
                AnimatableObject[anim.Name].layer = anim.Layer;
                AnimatableObject[anim.Name].speed = anim.Speed;
                AnimatableObject[anim.Name].weight = anim.Weight;
                AnimatableObject[anim.Name].blendMode = anim.BlendMode;
                AnimatableObject[anim.Name].wrapMode = anim.Wrapmode;
                AnimatableObject[anim.Name].enabled = anim.Enabled;
            }

            foreach (var anim in IdleAnimations)
            {
                AnimatableObject.AddClip(anim.Clip, anim.Name);
                AnimatableObject[anim.Name].layer = anim.Layer;
                AnimatableObject[anim.Name].speed = anim.Speed;
                AnimatableObject[anim.Name].weight = anim.Weight;
                AnimatableObject[anim.Name].blendMode = anim.BlendMode;
                AnimatableObject[anim.Name].wrapMode = anim.Wrapmode;
                AnimatableObject[anim.Name].enabled = anim.Enabled;
            }

            // Starts at float.MinValue so the first random clip's length always replaces it; with
            // no random clips it stays float.MinValue.
            minRandomTime = float.MinValue;

            foreach (var anim in RandomAnimations)
            {
                AnimatableObject.AddClip(anim.Clip, anim.Name);
                AnimatableObject[anim.Name].layer = anim.Layer;
                AnimatableObject[anim.Name].speed = anim.Speed;
                AnimatableObject[anim.Name].weight = anim.Weight;
                AnimatableObject[anim.Name].blendMode = anim.BlendMode;
                AnimatableObject[anim.Name].wrapMode = anim.Wrapmode;
                AnimatableObject[anim.Name].enabled = anim.Enabled;

                if (anim.Clip.length > minRandomTime)
                {
                    minRandomTime = anim.Clip.length;
                }
            }

            // For example, random clips of 0.8 s and 1.5 s with MaxRandomTime 4 give a first wait
            // between 1.5 and 4 seconds.
            _randomTime = Random.Range(minRandomTime, MaxRandomTime);
        }
    }

    #endregion Animations

    #region Graphics

    /// <summary>
    /// Gets the game object that corresponds to the specified wheel.
    /// </summary>
    /// <param name="targetWheel">Wheel from which to get game object instance.</param>
    public GameObject GetWheel(WheelType targetWheel)
    {
        // When MatchControl is enabled and reports a direction other than Forward for this player,
        // the wheelchair counts as turned around, so each requested wheel maps to the diagonally
        // opposite one (front-left to rear-right). This path needs a WheelchairController on the
        // same object.
        MatchMoveDirections moveDir = MatchMoveDirections.Forward;

        MatchControl matchControl = FindObjectOfType(typeof(MatchControl)) as MatchControl;
        if (matchControl != null && matchControl.enabled)
        {
            moveDir = matchControl.GetPlayerMoveDirection(GetComponent<WheelchairController>().PlayerIndex);
        }

        switch (targetWheel)
        {
            case WheelType.FrontLeft:
                if (moveDir == MatchMoveDirections.Forward)
                {
                    return FrontLeftWheel.gameObject;
                }
                else
                {
                    return RearRightWheel.gameObject;
                }
            case WheelType.FrontRight:
                if (moveDir == MatchMoveDirections.Forward)
                {
                    return FrontRightWheel.gameObject;
                }
                else
                {
                    return RearLeftWheel.gameObject;
                }
            case WheelType.RearLeft:
                if (moveDir == MatchMoveDirections.Forward)
                {
                    return RearLeftWheel.gameObject;
                }
                else
                {
                    return FrontRightWheel.gameObject;
                }
            case WheelType.RearRight:
                if (moveDir == MatchMoveDirections.Forward)
                {
                    return RearRightWheel.gameObject;
                }
                else
                {
                    return FrontLeftWheel.gameObject;
                }
            // Any other WheelType value returns null.
            default:
                return null;
        }
    }

    public Transform[] GetWheelsTransforms()
    {
        // Always ordered front-left, front-right, rear-left, rear-right; GetWheelsGameObjects uses
        // the same order.
        return new Transform[] { FrontLeftWheel, FrontRightWheel, RearLeftWheel, RearRightWheel };
    }

    public GameObject[] GetWheelsByTag()
    {
        // Returns every active object tagged "Wheel" in the scene, not only the wheels of this
        // wheelchair.
        return GameObject.FindGameObjectsWithTag("Wheel");
    }

    public GameObject[] GetWheelsGameObjects()
    {
        return new GameObject[] { FrontLeftWheel.gameObject, FrontRightWheel.gameObject, RearLeftWheel.gameObject, RearRightWheel.gameObject };
    }

    /// <summary>
    /// When throttle falls to zero, replays the last direction's clips at negated speed so they run
    /// back toward their start; for example previousThrottle 0.7, throttle 0 and speed 1 play the
    /// forward clips at -1.
    /// </summary>
    protected virtual void throttleAnimations(float throttle, float steer, float elapsedTime, float animationSpeed)
    {
        if (throttle != 0)
        {
            if (throttle > 0)
            {
                PlayForwardAnimations(throttle, steer, elapsedTime, animationSpeed);
            }
            else
            {
                PlayBackwardsAnimations(throttle, steer, elapsedTime, animationSpeed);
            }
        }
        else
        {
            if (previousThrottle > 0)
            {
                PlayForwardAnimations(throttle, steer, elapsedTime, -animationSpeed);
            }
            else if (previousThrottle < 0)
            {
                PlayBackwardsAnimations(throttle, steer, elapsedTime, -animationSpeed);
            }
        }
    }
    /// <summary>
    /// Same rule as throttleAnimations, keyed on steer and previousSteer: releasing a turn plays
    /// that turn's clips backwards.
    /// </summary>
    protected virtual void turningAnimations(float steer, float throttle, float elapsedTime, float animationSpeed)
    {
        if (steer != 0)
        {
            if (steer > 0)
            {
                PlayTurnRightAnimations(throttle, steer, elapsedTime, animationSpeed);
            }
            else
            {
                PlayTurnLeftAnimations(throttle, steer, elapsedTime, animationSpeed);
            }
        }
        else
        {
            if (previousSteer > 0)
            {
                PlayTurnRightAnimations(throttle, steer, elapsedTime, -animationSpeed);
            }
            else if (previousSteer < 0)
            {
                PlayTurnLeftAnimations(throttle, steer, elapsedTime, -animationSpeed);
            }
        }
    }
    /// <summary>
    /// Order matters: idle, then throttle, then turning, then random. Each group is cross-faded, so
    /// where groups share a layer the one called later in this sequence takes over.
    /// </summary>
    public virtual void UpdateAnimations(float throttle, float steer, float elapsedTime, float animationSpeed)
    {
        if (AnimatableObject)
        {
            if (steer == 0 && throttle == 0)
            {
                PlayIdleAnimations(throttle, steer, elapsedTime, animationSpeed);
            }
            
            throttleAnimations(throttle, steer, elapsedTime, animationSpeed);
            turningAnimations(steer, throttle, elapsedTime, animationSpeed);
            PlayRandomAnimations(steer, throttle, elapsedTime, animationSpeed);
        }
    }

    /// <summary>
    /// previousThrottle and previousSteer are written only after animations, graphics and sounds
    /// have run, so those steps compare against the values from the last frame.
    /// </summary>
    public virtual void UpdateWheelchair(float throttle, float steer, float speed, float elapsedTime, float animationSpeed)
    {
        UpdateAnimations(throttle, steer, elapsedTime, animationSpeed);
        UpdateWheelsGraphics(speed, throttle, steer, elapsedTime);
        UpdateSounds(throttle, steer, elapsedTime);

        previousThrottle = throttle;
        previousSteer = steer;
    }

    /// <summary>
    /// Each clip gets the given speed before the cross-fade, so a negative animationSpeed plays it
    /// in reverse; the same pattern is used by the other Play methods.
    /// </summary>
    protected virtual void PlayForwardAnimations(float throttle, float steer, float elapsedTime, float animationSpeed)
    {
        for (int i = 0; i < ForwardAnimations.Length; i++)
        {
            AnimatableObject[ForwardAnimations[i].Name].speed = animationSpeed;
            AnimatableObject.CrossFade(ForwardAnimations[i].Name);
        }
    }

    protected virtual void PlayBackwardsAnimations(float throttle, float steer, float elapsedTime, float animationSpeed)
    {
        for (int i = 0; i < BackwardAnimations.Length; i++)
        {
            AnimatableObject[BackwardAnimations[i].Name].speed = animationSpeed;
            AnimatableObject.CrossFade(BackwardAnimations[i].Name);
        }
    }

    protected virtual void PlayTurnLeftAnimations(float throttle, float steer, float elapsedTime, float animationSpeed)
    {
        for (int i = 0; i < TurnLeftAnimations.Length; i++)
        {
            AnimatableObject[TurnLeftAnimations[i].Name].speed = animationSpeed;
            AnimatableObject.CrossFade(TurnLeftAnimations[i].Name);
        }
    }

    protected virtual void PlayTurnRightAnimations(float throttle, float steer, float elapsedTime, float animationSpeed)
    {
        for (int i = 0; i < TurnRightAnimations.Length; i++)
        {
            AnimatableObject[TurnRightAnimations[i].Name].speed = animationSpeed;
            AnimatableObject.CrossFade(TurnRightAnimations[i].Name);
        }
    }

    protected virtual void PlayIdleAnimations(float throttle, float steer, float elapsedTime, float animationSpeed)
    {
        for (int i = 0; i < IdleAnimations.Length; i++)
        {
            AnimatableObject[IdleAnimations[i].Name].speed = animationSpeed;
            AnimatableObject.CrossFade(IdleAnimations[i].Name);
        }
    }

    /// <summary>
    /// Counts down by |elapsedTime| so a negative time step still shortens the wait; at zero or
    /// below it cross-fades every random clip and draws a new wait between minRandomTime and
    /// MaxRandomTime.
    /// </summary>
    protected virtual void PlayRandomAnimations(float throttle, float steer, float elapsedTime, float animationSpeed)
    {
        _randomTime -= Mathf.Abs(elapsedTime);

        if (_randomTime <= 0)
        {
            for (int i = 0; i < RandomAnimations.Length; i++)
            {
                AnimatableObject[RandomAnimations[i].Name].speed = animationSpeed;
                AnimatableObject.CrossFade(RandomAnimations[i].Name);
            }

            _randomTime = Random.Range(minRandomTime, MaxRandomTime);
        }
    }

    #endregion Graphics

    #region Sounds

	/// <summary>
	/// Engine sound follows throttle: releasing it plays ElectricWheelchair_3 and cancels the
	/// countdown, pressing it plays ElectricWheelchair_2 and starts a countdown of
	/// accelerationFxTime, and when the countdown ends ElectricWheelchair_1 starts. For example,
	/// with a 1.2 s clip at 60 frames per second the switch comes after about 72 frames.
	/// </summary>
	public virtual void UpdateSounds(float throttle, float steer, float elapsedTime)
		{
			if(EngineAudioSource)
			{
				if(throttle == 0 && previousThrottle != 0)
				{
					accelerationAccTime = 0;
	                GameManager.Instance.PlayFX(EffectTypes.ElectricWheelchair_3, EngineAudioSource);
				}
				
				if(throttle != 0 && previousThrottle == 0)
				{
					accelerationAccTime = accelerationFxTime;
	                GameManager.Instance.PlayFX(EffectTypes.ElectricWheelchair_2, EngineAudioSource);
				}
				
				if(accelerationAccTime > 0)
				{
					accelerationAccTime -= Mathf.Abs(elapsedTime);
					
					if(accelerationAccTime <= 0)
					{
		                GameManager.Instance.PlayFX(EffectTypes.ElectricWheelchair_1, EngineAudioSource);
					}
				}
			}
			
			// While steering, plays a skid on a new turn or a change of side, and restarts the
			// running sound if the engine is silent.
			if(steer != 0)
			{
				if((WheelsSource && previousSteer == 0 || Mathf.Sign(steer) != Mathf.Sign(previousSteer)))
				{
	                GameManager.Instance.PlayFX(EffectTypes.WheelchairSkid_1, WheelsSource);
				}
				if((EngineAudioSource && !EngineAudioSource.isPlaying))
				{
                    GameManager.Instance.PlayFX(EffectTypes.ElectricWheelchair_1, EngineAudioSource);
				}
			}
			else
			{
				// With no input at all, stops the engine only while it is playing the
				// ElectricWheelchair_1 clip, so a stop sound already playing can finish.
				if(EngineAudioSource && throttle == 0)
				{
					if(EngineAudioSource.isPlaying)
					{
						AudioFx engineFx = GameManager.Instance.GetFx(EffectTypes.ElectricWheelchair_1);
						if(engineFx != null)
						{
					        if(engineFx.UnityClip == EngineAudioSource.clip)
							{
					            EngineAudioSource.Stop();
							}
						}
					}
				}
			}
		}

    #endregion Sounds

    #region Wheelchair

    /// <summary>
    /// Each Wheel receives MaxTurnRate along with the current input so it can turn or spin its own
    /// graphic.
    /// </summary>
    public void UpdateWheelsGraphics(float speed, float throttle, float steer, float elapsedTime)
    {
        for (int i = 0; i < wheels.Length; i++)
        {
            wheels[i].UpdateGraphic(speed, throttle, steer, MaxTurnRate, elapsedTime);
        }
    }

    /// <summary>Wheelchair turns rotating over its rotation pivot, like a manual wheelchair.</summary>
    /// <param name="axis">Axis to do the rotation</param>
    public void Rotate(Vector3 axis, float steer, float elapsedTime)
    {
        // The angle in degrees is steer × MaxTurnRate × elapsedTime; for example steer 1,
        // MaxTurnRate 90 and 0.02 s give 1.8°. RotationPivot must already be assigned.
        transform.RotateAround(RotationPivot.transform.position, axis, steer * MaxTurnRate * elapsedTime);
    }

    /// <summary>Wheelchair turns rotating over its rotation pivot, like a manual wheelchair.</summary>
    public void Turn(float steer, float elapsedTime)
    {
        transform.RotateAround(RotationPivot.transform.position, Vector3.up, steer * MaxTurnRate * elapsedTime);
    }

    /// <summary>Wheelchair turns always aiming at the specified point, like a sports wheelchair.</summary>
    /// <param name="lookAt">Position that the wheelchair must look at.</param>
    public void Turn(Vector3 lookAt)
    {
        // Snaps the forward axis straight to the target point with no turn rate.
        transform.LookAt(lookAt);
    }

    /// <summary>Wheelchair movement, like in hardware-accelerated games. Relative translation to actual wheelchair position.</summary>
    /// <param name="direction">Wheelchair direction.</param>
    /// <param name="speed">Movement speed.</param>
    public void Translate(Vector3 direction, float speed, float elapsedTime)
    {
        // CurrentSpeed is always recorded. The transform only moves here when the body is
        // kinematic; otherwise FixedUpdate moves it. direction is local and is rotated into world
        // space before moving.
        CurrentSpeed = speed;

        if (rigidbody.isKinematic)
        {
            transform.Translate(transform.rotation * direction * speed * elapsedTime, Space.World);
        }
    }

    /// <summary>Wheelchair movement, like in hardware-accelerated games. Absolute positioning.</summary>
    /// <param name="newPosition">Destination position.</param>
    public void Translate(Vector3 newPosition)
    {
        // Sets the transform directly, bypassing the rigidbody and CurrentSpeed.
        transform.position = newPosition;
    }

    public void MoveForward(float speed, float elapsedTime)
    {
        CurrentSpeed = speed;

        if (rigidbody.isKinematic)
        {
            transform.Translate(transform.forward * speed * elapsedTime, Space.World);
        }
    }

    public void MoveBack(float speed, float elapsedTime)
    {
        // speed is a magnitude: it is stored negated, and the move is along -forward.
        CurrentSpeed = -speed;

        if (rigidbody.isKinematic)
        {
            transform.Translate(-transform.forward * speed * elapsedTime, Space.World);
        }
    }

    /// <summary> Converts km/h to m/s.</summary>
    public static float kilometerHour2MeterSeconds(float kmhspeed)
    {
        // 1 km/h is 1000 m over 3600 s; for example 10 km/h becomes about 2.78 m/s.
        return kmhspeed / 3.6f;
    }

    #endregion Wheelchair

    public void StopWithDelay()
    {
        // Each call starts another coroutine, so repeated calls lead to repeated Stop calls.
        StartCoroutine("StopWithDelayCoroutine");
    }


	public IEnumerator StopWithDelayCoroutine()
	{
		// WaitForSeconds uses scaled time, so a changed Time.timeScale stretches or shortens the
		// delay.
		yield return new WaitForSeconds (StopWithDelayTime);
		Stop ();
	}
}
