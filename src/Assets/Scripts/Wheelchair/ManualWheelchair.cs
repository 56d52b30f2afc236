/*
 * Drives a wheelchair's Animation component and wheel audio from throttle and steer input,
 * overriding hooks of the Wheelchair base class. The sign of throttle picks the forward or
 * backward clip set, and the sign of steer picks the turn sets. When an input drops back to zero
 * (checked against previousThrottle or previousSteer), the clips still playing are switched to
 * play once and cross-faded rather than cut off. UpdateSounds uses the same edge tests to start,
 * restart or stop WheelsSource, and Stop winds everything down to the idle clips.
 */
using UnityEngine;
using Behave.Runtime;

/**
 * This class controls a wheelchair. It requires a 'Forward movement animation' and a 'Turning movement animation'.
 * */
public class ManualWheelchair : Wheelchair
{
    protected override void Start()
    {
        // Runs after base.Start, so backward speed copies whatever MaxForwardSpeed holds once the
        // base setup is done.
        base.Start();
        UpdateBackwardSpeed();
    }

    protected override void throttleAnimations(float throttle, float steer, float elapsedTime, float animationSpeed)
    {
        // Only the sign of throttle is read here; its size reaches the clips only through
        // animationSpeed.
        if (throttle != 0.0f)
        {
            if (throttle > 0.0f)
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
            // The stop calls run only on the frame throttle returns to zero, not on every idle
            // frame.
            if (previousThrottle != 0.0f)
            {
                stopForwardAnimations();
                stopBackwardsAnimations();
            }
        }
    }

    protected override void turningAnimations(float steer, float throttle, float elapsedTime, float animationSpeed)
    {
        // Update turning animations
        if (steer != 0.0f)
        {
            if (steer > 0.0f)
            {
                PlayTurnRightAnimations(throttle, steer, elapsedTime, animationSpeed);
                // With no throttle the opposite set also plays, at negated speed. For example,
                // steer 0.3 at speed 1 runs the right clips at 1 and the left clips at -1. With
                // throttle the opposite set is wound down instead.
                if (throttle == 0.0f)
                {
                    PlayTurnLeftAnimations(throttle, steer, elapsedTime, -animationSpeed);
                }
                else
                {
                    stopTurnLeftAnimations();
                }
            }
            else
            {
                PlayTurnLeftAnimations(throttle, steer, elapsedTime, animationSpeed);
                if (throttle == 0.0f)
                {
                    PlayTurnRightAnimations(throttle, steer, elapsedTime, -animationSpeed);
                }
                else
                {
                    stopTurnRightAnimations();
                }
            }
        }        
        else
        {            
            if (previousSteer != 0.0f)
            {
                stopTurnRightAnimations();
                stopTurnLeftAnimations();
            }
        }
    }

    /// <summary>
    /// A clip that is playing is switched from its configured wrap mode to WrapMode.Once, so it
    /// stops repeating, and is cross-faded rather than stopped outright. Clips that are not playing
    /// are left alone. The other three stop methods do the same for their own sets.
    /// </summary>
    private void stopForwardAnimations()
    {
        for (int i = 0; i < ForwardAnimations.Length; i++)
        {
            if (AnimatableObject.IsPlaying(ForwardAnimations[i].Name))
            {
                AnimatableObject[ForwardAnimations[i].Name].wrapMode = WrapMode.Once;
                AnimatableObject.CrossFade(ForwardAnimations[i].Name);
            }
        }
    }

    private void stopBackwardsAnimations()
    {
        for (int i = 0; i < BackwardAnimations.Length; i++)
        {
            if (AnimatableObject.IsPlaying(BackwardAnimations[i].Name))
            {
                AnimatableObject[BackwardAnimations[i].Name].wrapMode = WrapMode.Once;
                AnimatableObject.CrossFade(BackwardAnimations[i].Name);
            }
        }
    }

    private void stopTurnLeftAnimations()
    {
        for (int i = 0; i < TurnLeftAnimations.Length; i++)
        {
            if (AnimatableObject.IsPlaying(TurnLeftAnimations[i].Name))
            {
                AnimatableObject[TurnLeftAnimations[i].Name].wrapMode = WrapMode.Once;
                AnimatableObject.CrossFade(TurnLeftAnimations[i].Name);
            }
        }
    }

    private void stopTurnRightAnimations()
    {
        for (int i = 0; i < TurnRightAnimations.Length; i++)
        {
            if (AnimatableObject.IsPlaying(TurnRightAnimations[i].Name))
            {
                AnimatableObject[TurnRightAnimations[i].Name].wrapMode = WrapMode.Once;
                AnimatableObject.CrossFade(TurnRightAnimations[i].Name);
            }
        }
    }

    /// <summary>
    /// Speed and the configured wrap mode are set again before every cross-fade, because the stop
    /// methods leave the clips set to WrapMode.Once.
    /// </summary>
    protected override void PlayForwardAnimations(float throttle, float steer, float elapsedTime, float animationSpeed)
    {
        for (int i = 0; i < ForwardAnimations.Length; i++)
        {
            AnimatableObject[ForwardAnimations[i].Name].speed = animationSpeed;
            AnimatableObject[ForwardAnimations[i].Name].wrapMode = ForwardAnimations[i].Wrapmode;
            AnimatableObject.CrossFade(ForwardAnimations[i].Name);
        }
    }

    protected override void PlayBackwardsAnimations(float throttle, float steer, float elapsedTime, float animationSpeed)
    {
        for (int i = 0; i < BackwardAnimations.Length; i++)
        {
            AnimatableObject[BackwardAnimations[i].Name].speed = animationSpeed;
            AnimatableObject[BackwardAnimations[i].Name].wrapMode = BackwardAnimations[i].Wrapmode;
            AnimatableObject.CrossFade(BackwardAnimations[i].Name);
        }
    }

    protected override void PlayTurnLeftAnimations(float throttle, float steer, float elapsedTime, float animationSpeed)
    {
        for (int i = 0; i < TurnLeftAnimations.Length; i++)
        {
            AnimatableObject[TurnLeftAnimations[i].Name].speed = animationSpeed;
            AnimatableObject[TurnLeftAnimations[i].Name].wrapMode = TurnLeftAnimations[i].Wrapmode;
            AnimatableObject.CrossFade(TurnLeftAnimations[i].Name);
        }
    }

    protected override void PlayTurnRightAnimations(float throttle, float steer, float elapsedTime, float animationSpeed)
    {
        for (int i = 0; i < TurnRightAnimations.Length; i++)
        {
            AnimatableObject[TurnRightAnimations[i].Name].speed = animationSpeed;
            AnimatableObject[TurnRightAnimations[i].Name].wrapMode = TurnRightAnimations[i].Wrapmode;
            AnimatableObject.CrossFade(TurnRightAnimations[i].Name);
        }
    }

	/// <summary>
	/// Every action keys off a change between this call's input and the previous one, and nothing
	/// runs while WheelsSource is unassigned.
	/// </summary>
	public override void UpdateSounds(float throttle, float steer, float elapsedTime)
    {
        if (WheelsSource)
        {
            if (throttle == 0.0f && previousThrottle != 0.0f)
            {
                accelerationAccTime = 0;
                WheelsSource.Stop();
            }

            if (throttle != 0.0f && previousThrottle == 0.0f)
            {
                GameManager.Instance.PlayFX(EffectTypes.Wheelchair_1, WheelsSource);
            }

            if (steer != 0.0f)
            {
                // A skid plays when steering starts or reverses. Mathf.Sign returns 1 for 0, so
                // going from previousSteer 0 to steer -0.5 also passes the sign test.
                if ((WheelsSource && previousSteer == 0.0f) || (Mathf.Sign(steer) != Mathf.Sign(previousSteer)))
                {
                    GameManager.Instance.PlayFX(EffectTypes.WheelchairSkid_1, WheelsSource);
                }
                // Turning in place with no throttle still needs the rolling sound, so it is
                // restarted whenever the source has gone quiet.
                if (WheelsSource && !WheelsSource.isPlaying)
                {
                    GameManager.Instance.PlayFX(EffectTypes.Wheelchair_1, WheelsSource);
                }
            }
            else
            {
                // The source stops only when both inputs are zero; throttle alone keeps it going.
                if (WheelsSource && throttle == 0.0f && WheelsSource.isPlaying)
                {
                    WheelsSource.Stop();
                }
            }
        }
    }


    /// <summary>
    /// Acts on the animation only while something is playing. The idle clips are cross-faded with
    /// ClampForever so they hold their last frame, every movement set is wound down, and
    /// UpdateAnimations runs with zero input at speed 1.
    /// </summary>
    public override void Stop()
    {
        if (AnimatableObject && AnimatableObject.isPlaying)
        {          
            for (int i = 0; i < IdleAnimations.Length; i++)
            {
                AnimatableObject[IdleAnimations[i].Name].wrapMode = WrapMode.ClampForever;
                AnimatableObject.CrossFade(IdleAnimations[i].Name);
            }
            stopForwardAnimations();
            stopBackwardsAnimations();
            stopTurnLeftAnimations();
            stopTurnRightAnimations();
            UpdateAnimations(0, 0, 0, 1.0f);         
            AnimatableObject.enabled = false;
            AnimatableObject.enabled = true;

        }        
        
        
        if (WheelsSource && WheelsSource.isPlaying)
        {
            WheelsSource.Stop();
        }
    }

    /// <summary>
    /// Ties reverse top speed to forward top speed; for example, MaxForwardSpeed 2 gives
    /// MaxBackwardSpeed 2.
    /// </summary>
    public override void UpdateBackwardSpeed()
    {
        MaxBackwardSpeed = MaxForwardSpeed;
    }
}
