/*
 * A wheelchair moved by the occupant's feet, animated through the legacy Animation component. The
 * signs of throttle and steer pick which clip groups to cross-fade in. To stop a group, its
 * playing clips are switched to WrapMode.Once and cross-faded so they run out instead of looping,
 * while additive turn clips and random clips are stopped at once. The maximum backward speed is
 * tied to the forward speed, and UpdateSounds does nothing.
 */
using UnityEngine;

public class ManualFeetWheelchair : Wheelchair {
	protected override void Start ()
	{
		base.Start ();
		// Runs after the base Start so that the maximum backward speed copies the forward value.
		UpdateBackwardSpeed();
	}
	
	protected override void throttleAnimations (float throttle, float steer, float elapsedTime, float animationSpeed)
	{
		// Positive throttle plays the forward clips and negative plays the backward clips. Zero
		// stops both groups, but only when previousThrottle was nonzero, so the stop happens once
		// on the change rather than every frame.
		if(throttle != 0)
		{
			if(throttle > 0)
			{
				PlayForwardAnimations(throttle, steer, elapsedTime, animationSpeed);
			} else {
				PlayBackwardsAnimations(throttle, steer, elapsedTime, animationSpeed);
			}
		} else if(previousThrottle != 0)
		{
			stopForwardAnimations();
			stopBackwardsAnimations();
		}
	}
	
	protected override void turningAnimations (float steer, float throttle, float elapsedTime, float animationSpeed)
	{
		// Steering also plays a drive group, and zero throttle counts as forward, so turning on
		// the spot plays the forward clips.
		if(steer != 0)
		{
			if(steer > 0)
			{
				PlayTurnRightAnimations(throttle, steer, elapsedTime, animationSpeed);
				if(throttle >= 0)
				{
					PlayForwardAnimations(throttle, steer, elapsedTime, animationSpeed);
				} else if(throttle < 0)
				{
					PlayBackwardsAnimations(throttle, steer, elapsedTime, animationSpeed);
				}
			} else {
				PlayTurnLeftAnimations(throttle, steer, elapsedTime, animationSpeed);
				if(throttle >= 0)
				{
					PlayForwardAnimations(throttle, steer, elapsedTime, animationSpeed);
				} else if(throttle < 0)
				{
					PlayBackwardsAnimations(throttle, steer, elapsedTime, animationSpeed);
				}
			}
		} else {
			// With no steer the turn clips stop, and the drive clips stop only when throttle is
			// also zero.
			stopTurnRightAnimations();
			stopTurnLeftAnimations();
			if(throttle == 0)
			{
				stopForwardAnimations();
				stopBackwardsAnimations();
			}
		}
	}

	private void stopForwardAnimations()
	{
		for(int i = 0; i < ForwardAnimations.Length; i++)
		{
			if(AnimatableObject.IsPlaying(ForwardAnimations[i].Name))
			{
				// WrapMode.Once lets the looping clip finish its cycle and end instead of being
				// cut off.
				AnimatableObject[ForwardAnimations[i].Name].wrapMode = WrapMode.Once;
				AnimatableObject.CrossFade(ForwardAnimations[i].Name);
			}
		}
	}
	
	
	private void stopBackwardsAnimations()
	{
		for(int i = 0; i < BackwardAnimations.Length; i++)
		{
			if(AnimatableObject.IsPlaying(BackwardAnimations[i].Name))
			{
				AnimatableObject[BackwardAnimations[i].Name].wrapMode = WrapMode.Once;
				AnimatableObject.CrossFade(BackwardAnimations[i].Name);
			}
		}
	}

	private void stopTurnLeftAnimations()
	{
		for(int i = 0; i < TurnLeftAnimations.Length; i++)
		{
			if(AnimatableObject.IsPlaying(TurnLeftAnimations[i].Name))
			{
				// Additive turn clips are stopped at once, and the others run out through
				// WrapMode.Once.
				if(TurnLeftAnimations[i].BlendMode != AnimationBlendMode.Additive)
				{
					AnimatableObject[TurnLeftAnimations[i].Name].wrapMode = WrapMode.Once;
					AnimatableObject.CrossFade(TurnLeftAnimations[i].Name);
				} else 
				{
					AnimatableObject.Stop(TurnLeftAnimations[i].Name);
				}
			}
		}
	}
	
	private void stopTurnRightAnimations()
	{
		for(int i = 0; i < TurnRightAnimations.Length; i++)
		{
			if(AnimatableObject.IsPlaying(TurnRightAnimations[i].Name))
			{
				if(TurnRightAnimations[i].BlendMode != AnimationBlendMode.Additive)
				{
					AnimatableObject[TurnRightAnimations[i].Name].wrapMode = WrapMode.Once;
					AnimatableObject.CrossFade(TurnRightAnimations[i].Name);
				} else 
				{
					AnimatableObject.Stop(TurnRightAnimations[i].Name);
				}
			}
		}
	}

	private void stopIdleAnimations()
	{
		for(int i = 0; i < IdleAnimations.Length; i++)
		{
			if(AnimatableObject.IsPlaying(IdleAnimations[i].Name))
			{
				// Idle clips are set to ClampForever, so they hold their last frame instead of
				// ending.
				AnimatableObject[IdleAnimations[i].Name].wrapMode = WrapMode.ClampForever;
				AnimatableObject.CrossFade(IdleAnimations[i].Name);
			}
		}
	}

	private void stopRandomAnimations()
	{
		for(int i = 0; i < RandomAnimations.Length; i++)
		{
			// Stops every random clip without first checking whether it is playing.
			AnimatableObject.Stop(RandomAnimations[i].Name);
		}
	}
	
	protected override void PlayForwardAnimations(float throttle, float steer, float elapsedTime, float animationSpeed)
	{
		for(int i = 0; i < ForwardAnimations.Length; i++)
		{
			// Restores the clip's configured wrap mode, which undoes any WrapMode.Once set when it
			// was stopped, and scales playback by animationSpeed.
			AnimatableObject[ForwardAnimations[i].Name].speed = animationSpeed;
			AnimatableObject[ForwardAnimations[i].Name].wrapMode = ForwardAnimations[i].Wrapmode;
			AnimatableObject.CrossFade(ForwardAnimations[i].Name);
		}
	}
	
	protected override void PlayBackwardsAnimations(float throttle, float steer, float elapsedTime, float animationSpeed)
	{
		for(int i = 0; i < BackwardAnimations.Length; i++)
		{
			AnimatableObject[BackwardAnimations[i].Name].speed = animationSpeed;
			AnimatableObject[BackwardAnimations[i].Name].wrapMode = BackwardAnimations[i].Wrapmode;
			AnimatableObject.CrossFade(BackwardAnimations[i].Name);
		}
	}

	protected override void PlayTurnLeftAnimations(float throttle, float steer, float elapsedTime, float animationSpeed)
	{
		for(int i = 0; i < TurnLeftAnimations.Length; i++)
		{
			AnimatableObject[TurnLeftAnimations[i].Name].speed = animationSpeed;
			AnimatableObject[TurnLeftAnimations[i].Name].wrapMode = TurnLeftAnimations[i].Wrapmode;
			AnimatableObject.CrossFade(TurnLeftAnimations[i].Name);
		}
	}
	
	protected override void PlayTurnRightAnimations(float throttle, float steer, float elapsedTime, float animationSpeed)
	{
		for(int i = 0; i < TurnRightAnimations.Length; i++)
		{
			AnimatableObject[TurnRightAnimations[i].Name].speed = animationSpeed;
			AnimatableObject[TurnRightAnimations[i].Name].wrapMode = TurnRightAnimations[i].Wrapmode;
			AnimatableObject.CrossFade(TurnRightAnimations[i].Name);
		}
	}
	
	public override void UpdateSounds (float throttle, float steer, float elapsedTime)
	{
	}

	public override void Stop ()
	{
		// Works only when an Animation component exists and is playing. It stops every clip group,
		// then sends neutral input at speed 1 through UpdateAnimations.
		if(AnimatableObject && AnimatableObject.isPlaying)
		{
			stopIdleAnimations();
			stopRandomAnimations();
			stopForwardAnimations();
			stopBackwardsAnimations();
			stopTurnLeftAnimations();
			stopTurnRightAnimations();
			UpdateAnimations(0, 0, 0, 1);
			AnimatableObject.enabled = false;
			AnimatableObject.enabled = true;

		}
	}

	public override void UpdateBackwardSpeed ()
	{
		// Backward driving gets the same top speed as forward driving.
		MaxBackwardSpeed = MaxForwardSpeed;
	}
}
