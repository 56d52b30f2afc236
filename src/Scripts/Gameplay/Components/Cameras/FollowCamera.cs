using UnityEngine;

/// <summary>
/// Follow the target from a certain distance and height.
/// </summary>
[RequireComponent(typeof(Camera))]
public class FollowCamera : MonoBehaviour {

	#region Attributes
	public Transform Target;

	public float MinimumDistance = 0.01f;

	public float MaximumDistance = 5.0f;

	public float Distance = 4.0f;

	public float Height = 4.0f;

	public float HeightDamping = 1.0f;

	public float DistanceError = 0.01f;

	public float LookError = 0.1f;

	public float PositionDampFactor = 1.0f; 

	public float MaxDampTime = 1.0f;

	public WheelchairController Controller;

	public float RotationDamping = 3.0f;

	public float RotationOffset;

	public float ChangeTargetSpeed = 1.0f;

	public bool SnapAtStart;

	/// <summary>
	/// Setting this to true needs Target assigned. It recomputes _currentRotation at once, so the
	/// next orientation step uses the target's yaw plus RotationOffset.
	/// </summary>
	public bool SnapOrientation {
		get { return snapOrientation; }
		set {
			snapOrientation = value;
			if (value) {
				_currentRotation = Quaternion.Euler(0, Target.eulerAngles.y + RotationOffset, 0);
			}
		}
	}

	[SerializeField]
	private bool snapOrientation;

	private float _currentDistance;

	private float _currentRotationAngle;

	private float _currentHeight;

	private Quaternion _currentRotation;

	private Vector3 _offset;

	private bool unSnapAfterChanged;

	private bool _previousSnap;

	private Vector3 lookPosition;

	private bool targetChanged;

	private float _currentSpeed;

	private float time;

	#endregion

	#region Monobehaviour Methods

	/// <summary>
	/// Initialization of the Camera
	/// </summary>
	private void Start() {
		if (Target && SnapAtStart) {
			Snap();
		}
		// Clamped to 0..1 so the push back inside the distance bounds is never larger than one
		// unscaled step.
		PositionDampFactor = Mathf.Clamp(PositionDampFactor, 0, 1);
	}

	/// <summary>
	/// Positions the camera in the position
	/// where the camera should be.
	/// </summary>
	public void Snap() {
		// Clears the SmoothDamp velocity so the jump does not carry old momentum into the next
		// damping step.
		_currentSpeed = 0;
		
		Vector3 cameraPosition = Target.position;
		cameraPosition.y += Height;
		transform.position = cameraPosition;
		// Backs off along the target's full forward vector, so a tilted target also shifts the
		// camera vertically.
		transform.position -= Target.transform.forward * Distance;
		lookPosition = Target.position;
		transform.LookAt(lookPosition);
	}

	/// <summary>
	/// LateUpdate is called after the execution of the all Updates.
	/// This is were we put the dampting effect of the camera
	/// and lookgin at the target code.
	/// </summary>
	private void LateUpdate() {
		// The damping and look code divides by the game speed, so nothing runs while it is zero.
		if (!Target || GameManager.Instance.GetGameSpeed() == 0) {
			return;
		}

		//If wheelback is being controlled we take a look at the
		//controller attribute. Otherwise we use the target attribute.
		if(Controller && Controller.enabled && Controller.ControlledWheelchair.rigidbody.isKinematic) {
			ApplyPositionDamping(Time.deltaTime);
			ApplyOrientationDamping(Time.deltaTime);
		} else if (Target.rigidbody && Target.rigidbody.isKinematic || !Target.rigidbody) {
			ApplyPositionDamping(Time.deltaTime);
			ApplyOrientationDamping(Time.deltaTime);
		}
		// Runs last so the rotation faces the target after this frame's repositioning.
		LookAtTarget(Time.deltaTime);
	}

	private void FixedUpdate() {
		if(!Controller || GameManager.Instance.GetGameSpeed() == 0) {
			return;
		}

		if(Controller.enabled && Controller.ControlledWheelchair && !Controller.ControlledWheelchair.rigidbody.isKinematic) {
			ApplyPositionDamping(Time.fixedDeltaTime);
			ApplyOrientationDamping(Time.fixedDeltaTime);
		}
	}

	#endregion

	#region Methods 

	/// <summary>
	/// Changes the target and assign new values.
	/// </summary>
	/// <param name="newTarget">The new Target</param>
	/// <param name="snapOrientation">If set to <c>true</c> snap orientation.</param>
	/// <param name="unSnapAfterChanged">If set to <c>true</c> un snap after changed.</param>
	public void ChangeTarget(Transform newTarget, bool snapOrientation, bool unSnapAfterChanged) {
		// Captured before Target is replaced so LookAtTarget can slerp from the old target to the
		// new one.
		lookPosition = Target.position;
		Target = newTarget;
		_previousSnap = this.snapOrientation;
		// Writes the field, not the property, so _currentRotation is not recomputed here.
		// _previousSnap is restored once the look converges, if unSnapAfterChanged is set.
		this.snapOrientation = snapOrientation;
		transform.rotation = newTarget.rotation;
		this.unSnapAfterChanged = unSnapAfterChanged;
		targetChanged = true;
	}

	/// <summary>
	/// Look at the target
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	public void LookAtTarget(float deltaTime) {
		if(!targetChanged) {
			lookPosition = Target.position;
		} else {
			lookPosition = Vector3.Slerp(lookPosition, Target.position, deltaTime * ChangeTargetSpeed / Mathf.Abs(GameManager.Instance.GetGameSpeed()));

			// Within LookError the look locks onto the target and the transition ends.
			if(Mathf.Abs((lookPosition - Target.position).magnitude) < LookError) {
				targetChanged = false;
				lookPosition = Target.position;
				if(unSnapAfterChanged) {
					SnapOrientation = _previousSnap;
					unSnapAfterChanged = false;
				}
			}
		}

		transform.LookAt(lookPosition);
	}

	/// <summary>
	/// Applies the orientation dampening.
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	public void ApplyOrientationDamping(float deltaTime) {
		float wantedRotationAngle = Target.eulerAngles.y + RotationOffset;

		if (!snapOrientation) {
			// Reads the yaw back from the transform because LookAtTarget rewrites the rotation
			// every frame.
			_currentRotationAngle = transform.eulerAngles.y;
			_currentRotationAngle = Mathf.LerpAngle(
				_currentRotationAngle, 
				wantedRotationAngle, 
				RotationDamping * deltaTime * Mathf.Abs(GameManager.Instance.GetGameSpeed())
			);
			_currentRotation = Quaternion.Euler(0, _currentRotationAngle, 0);
		} else {
			_currentRotation = Quaternion.Euler(0, wantedRotationAngle, 0);
		}

		Vector3 result = Target.position;
		result.y = _currentHeight;
		transform.position = result;

		// The camera sits at the target's horizontal position and the damped height, then backs
		// off _currentDistance along the damped yaw.
		transform.position -= _currentRotation * Vector3.forward * _currentDistance;
	}

	/// <summary>
	/// Apply the dampening effect on the position of the camera.
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	public void ApplyPositionDamping(float deltaTime) {
		float wantedHeight = Target.position.y + Height;

		_currentHeight = transform.position.y;

		if (Mathf.Abs(wantedHeight - _currentHeight) < DistanceError) {
			_currentHeight = wantedHeight;
		} else {
			_currentHeight = Mathf.Lerp(_currentHeight, wantedHeight, HeightDamping * deltaTime / Mathf.Abs(GameManager.Instance.GetGameSpeed()));
		}

		// Distance is measured on the horizontal plane only. Height is damped separately above.
		_offset = transform.position - Target.position;
		_offset.y = 0;

		_currentDistance = _offset.magnitude;
		// Close enough counts as arrived. The velocity is reset so SmoothDamp does not later
		// overshoot.
		if (Mathf.Abs(_currentDistance - Distance) < DistanceError) {
			_currentDistance = Distance;
			_currentSpeed = 0f;
			return;
		}
		// Out-of-range distances are pulled just inside the bound by one step, scaled by the
		// wheelchair's top speed when a controller drives it.
		if (_currentDistance < MinimumDistance) {
			if(Controller != null && Controller.enabled) {
				_currentDistance = MinimumDistance + Mathf.Abs(Controller.ControlledWheelchair.MaxBackwardSpeed) * deltaTime * PositionDampFactor * Mathf.Abs(GameManager.Instance.GetGameSpeed());
			}  else {
				_currentDistance = MinimumDistance + deltaTime * PositionDampFactor * Mathf.Abs(GameManager.Instance.GetGameSpeed());
			}
			_currentSpeed = 0f;
		} 
		if (_currentDistance > MaximumDistance) {
			if(Controller != null && Controller.enabled) {
				_currentDistance = MaximumDistance - Mathf.Abs(Controller.ControlledWheelchair.MaxForwardSpeed) * deltaTime * PositionDampFactor * Mathf.Abs(GameManager.Instance.GetGameSpeed());
			} else {
				_currentDistance = MaximumDistance - deltaTime * PositionDampFactor * Mathf.Abs(GameManager.Instance.GetGameSpeed());
			}
		} 

		// Smoothing time grows with the gap to Distance. With Distance 4, current 5, bounds
		// 0.01..5 and MaxDampTime 1, it gives 1/4.99, about 0.2 s.
		time = Mathf.Clamp(
			Mathf.Abs(Distance - _currentDistance) * MaxDampTime / (MaximumDistance - MinimumDistance), 
			0.0f,
			MaxDampTime
		);

		_currentDistance = Mathf.SmoothDamp(_currentDistance, Distance, ref _currentSpeed, time / Mathf.Abs(GameManager.Instance.GetGameSpeed()));
	}
	#endregion

}
