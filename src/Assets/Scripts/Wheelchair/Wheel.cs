/*
 * Animates one wheel of a wheelchair. A fixed wheel rolls about the chair's right axis at a speed
 * biased by steer, while a steer wheel rolls and also swivels its LooseWheelGuide. UpdateGraphic
 * is the per-call entry and picks the path by IsSteerWheel. Init must run first for steer wheels,
 * because it derives the roll axis and seeds desiredRotation. The steer wheel keeps goingFwd,
 * previousSteer and restoring between calls, so it trails the chair's travel direction and, after
 * a steer reversal, eases back into line before it steers again.
 */
using System;
using UnityEngine;

[Serializable]
public class Wheel
{
    public Wheelchair WheelChair;
    public Transform WheelGraphic;
    public Transform LooseWheelGuide;
    /// <summary>
    /// One full turn of the graphic covers 2πRadius of travel.
    /// </summary>
    public float Radius = 1.0f;
    /// <summary>
    /// Tolerance in degrees; the steer wheel counts as aligned at or below this.
    /// </summary>
    public float Error = 0.5f;
    public float TurnSpeed = 1.0f;

    /// <summary>
    /// Any value other than Turn.Left or Turn.Right rolls the wheel at the unmodified speed.
    /// </summary>
    public Turn WheelSide;

    public bool IsDriveWheel;

    public bool IsSteerWheel = false;

    #region Local Variables

    [SerializeField]
    private Vector3 front = Vector3.forward;

    [SerializeField]
    private Vector3 up = Vector3.up;

    /// <summary>
    /// Roll axis for the steer wheel, in the graphic's own space, replaced in Init. With the
    /// default front and up, Cross(-up, front) gives (-1, 0, 0).
    /// </summary>
    private Vector3 right = Vector3.right;

    #endregion


    #region Local Variables
    private float turn;
    private float previousSteer;
    private float previousThrottle;
    private bool senseChanged;
    /// <summary>
    /// Misalignment in degrees captured when a restore begins, and cleared if the restore is
    /// cancelled.
    /// </summary>
    private float offset;
    /// <summary>
    /// Last travel direction seen above MinimumSpeed. It chooses whether angles are measured
    /// against the chair's forward or back axis.
    /// </summary>
    private bool goingFwd;
    private float sin;
    #endregion

    public float MinimumSpeed = 0.0f;

    public void Init()
    {
        if (IsSteerWheel)
        {

            // Zero or identical axes are skipped, which leaves right at its default.
            if (front != Vector3.zero && up != Vector3.zero && front != up)
            {
                front.Normalize();
                up.Normalize();
                right = Vector3.Cross(-up, front);
            }

            // Seeds desiredRotation from the guide's current pose, so LooseWheelGuide must be
            // assigned for a steer wheel.
            desiredRotation = LooseWheelGuide.rotation;
        }
    }

    /// <summary>
    /// Rolls by travel over circumference times 360 degrees, about the chair's right axis in world
    /// space. For example, speed 1 for time 1 on radius 0.5 turns about 114.6 degrees.
    /// </summary>
    protected void updateFixedWheels(float speed, float steer, float time)
    {
		// Left adds the steer term and Right subtracts it. When moving forward the term scales
		// with speed: speed 2, steer 0.5 and SteeringFactor 1 give left 3 and right 1. At zero or
		// negative speed the term is added flat, so a stationary chair with steer 0.5 gives 0.5
		// and -0.5, which counter-rotates the pair.
		switch (WheelSide)
		{
			case Turn.Left:
				if (steer <= 0)
                {
                    if (speed > 0.0f)
                    {
                        speed += (steer * speed) * WheelChair.SteeringFactor;
                    }
                    else
                    {
                        speed += steer * WheelChair.SteeringFactor;
                    }
                }
                else
                {
                    if (speed > 0.0f)
                    {
                        speed += (steer * speed) * WheelChair.SteeringFactor;
                    }
                    else
                    {
                        speed += steer * WheelChair.SteeringFactor;
                    }
                }
				break;

			case Turn.Right:
                if (steer >= 0)
                {
                    if (speed > 0.0f)
                    {
                        speed -= (steer * speed) * WheelChair.SteeringFactor;
                    }
                    else
                    {
                        speed -= steer * WheelChair.SteeringFactor;
                    }
                }
                else
                {
                    if (speed > 0.0f)
                    {
                        speed -= (steer * speed) * WheelChair.SteeringFactor;
                    }
                    else
                    {
                        speed -= steer * WheelChair.SteeringFactor;
                    }
                }
				break;
		}

        //Update wheel rotation
        WheelGraphic.Rotate(WheelChair.transform.rotation * Vector3.right, speed * time / (2.0f * Mathf.PI * Radius) * 360.0f, Space.World);
    }

    /// <summary>
    /// LooseWheelGuide is not checked here.
    /// </summary>
    public void UpdateGraphic(float speed, float throttle, float steer, float turnSpeed, float time)
    {
        if (WheelGraphic != null && WheelChair != null)
        {
            if (IsSteerWheel == false)
            {
                updateFixedWheels(speed, steer, time);
            }
            else
            {
                updateLooseWheels(speed, throttle, steer, turnSpeed, time);
            }
        }
    }

    /// <summary>
    /// Adds sign*angle along up to the guide's current Euler angles, so the target is always
    /// measured from where the guide is now.
    /// </summary>
    protected Quaternion getDesiredRotation(float angle, int sign)
    {
        return (Quaternion.Euler(LooseWheelGuide.rotation.eulerAngles + sign * up * angle));
    }

    /// <summary>
    /// Swivels by steer only while the signed misalignment from the travel axis (Atan2 of cross.y
    /// and dot) is under MaxTurnRate. Reversing makes the sign -1, so the same steer yaws the other
    /// way. Quaternion.Lerp clamps its factor at 1.
    /// </summary>
    protected void updateWheelSteer(float turnSpeed, float steer, float offset, float time)
    {
        turn = turnSpeed * steer;

        if (goingFwd)
        {
            float cos = Vector3.Dot(LooseWheelGuide.rotation * front, WheelChair.transform.rotation * Vector3.forward);
            float sin = Vector3.Cross(LooseWheelGuide.rotation * front, WheelChair.transform.rotation * Vector3.forward).y;
            var sign = 1;
            var atan = Mathf.Atan2(sin, cos) * Mathf.Rad2Deg;

            if (Mathf.Abs(atan) < WheelChair.MaxTurnRate)
            {
                desiredRotation = getDesiredRotation(turn + offset, sign);
                LooseWheelGuide.rotation = Quaternion.Lerp(LooseWheelGuide.rotation, desiredRotation, Mathf.Abs(steer) * TurnSpeed * time);
            }
        }
        else
        {
            float cos = Vector3.Dot(LooseWheelGuide.rotation * front, WheelChair.transform.rotation * Vector3.back);
            float sin = Vector3.Cross(LooseWheelGuide.rotation * front, WheelChair.transform.rotation * Vector3.back).y;
            var sign = -1;
            var atan = Mathf.Atan2(sin, cos) * Mathf.Rad2Deg;
            if (Mathf.Abs (atan) < WheelChair.MaxTurnRate) 
            {
                desiredRotation = getDesiredRotation(turn + offset, sign);
                LooseWheelGuide.rotation = Quaternion.Lerp(LooseWheelGuide.rotation, desiredRotation, Mathf.Abs(steer) * TurnSpeed * time);
            }
        }
    }

    protected void updateLooseWheels(float speed, float throttle, float steer, float turnSpeed, float time)
    {      
        var wheelSpeed = speed;

        // At rest, both branches give |steer|*SteeringFactor, so steer -0.5 or 0.5 with factor 1
        // both spin the wheel at 0.5.
        if (steer <= 0 && wheelSpeed == 0.0f)
        {
            wheelSpeed -= (steer * WheelChair.SteeringFactor);
        }
        else if (steer >= 0 && wheelSpeed == 0.0f)
        {
            wheelSpeed += (steer * WheelChair.SteeringFactor);
        }

        //Update wheel rotation
        WheelGraphic.Rotate(right, wheelSpeed * time / (2.0f * Mathf.PI * Radius) * 360.0f, Space.Self);

        //Update wheel direction
        if (Mathf.Abs(speed) > MinimumSpeed)
        {
            // Above MinimumSpeed the wheel trails the travel direction. Once the angle to the
            // chair's forward axis (back when reversing) exceeds Error, it yaws toward it at a
            // rate set by |throttle|.
            if (speed > 0.0f)    //Move forward
            {
                /*
                 * cos(alpha) = a * b / (|a|*|b|) , but director is normalized
                 * cos(alpha) = a * b
                 * alpha = acos(a * b)
                 */
                var angle = Vector3.Angle(LooseWheelGuide.rotation * front, WheelChair.transform.rotation * Vector3.forward);
                var sign = Vector3.Cross(LooseWheelGuide.rotation * front, WheelChair.transform.rotation * Vector3.forward).y >= 0 ? 1 : -1;

                if (angle > Error)
                {
                    Quaternion desiredRotation = getDesiredRotation(angle, sign);
                    LooseWheelGuide.rotation = Quaternion.Lerp(LooseWheelGuide.rotation, desiredRotation, Mathf.Abs(throttle) * TurnSpeed * time);
                }

                // Below MinimumSpeed goingFwd keeps its last value.
                goingFwd = true;                
            }
            else if (speed < 0.0f)   //Move backwards
            {
                /*
                 * cos(alpha) = a * b / (|a|*|b|) , but director is normalized
                 * cos(alpha) = a * b
                 * alpha = acos(a * b)
                 */
                
                float angle = Vector3.Angle(LooseWheelGuide.rotation * front, WheelChair.transform.rotation * Vector3.back);
                var sign = Vector3.Cross(LooseWheelGuide.rotation * front, WheelChair.transform.rotation * Vector3.back).y >= 0 ? 1 : -1;

                if (Mathf.Abs(angle) > Error)
                {
                    Quaternion desiredRotation = getDesiredRotation(angle, sign);
                    LooseWheelGuide.rotation = Quaternion.Lerp(LooseWheelGuide.rotation, desiredRotation, Mathf.Abs(throttle) * TurnSpeed * time);
                }

                goingFwd = false;
            }
        }

        //Update wheel turn if required
        if (steer != 0.0f)
        {
            // Steering acts only while |steer| holds or grows. Easing off leaves previousSteer at
            // its peak: after 0.8 then 0.5, steering resumes only when |steer| reaches 0.8 again.
            if (Mathf.Abs(steer) >= Mathf.Abs(previousSteer))
            {
                if (restoring)
                {
                    restoreOffset(steer, time);
                }
                else
                {
                    updateWheelSteer(turnSpeed, steer, 0.0f, time);
                }
                previousSteer = steer;
            }
            else
            {
                // A reversal to a smaller magnitude, such as 0.8 then -0.5, starts a restore, and
                // a second such reversal cancels it. A reversal such as 0.5 then -1 takes the
                // branch above instead.
                senseChanged = !(Mathf.Sign(previousSteer) == Mathf.Sign(steer));
                if (senseChanged)
                {
                    if (restoring == false)
                    {
                        offset = calculateOffset();
                        sin = calculateSin();
                        desiredRotation = getDesiredRotation(offset, -(int)Mathf.Sign(sin));
                        restoring = true;
                    }
                    else
                    {
                        offset = 0.0f;
                        restoring = false;
                    }
                    previousSteer = steer;
                }
            }
        }
    }

    /// <summary>
    /// Unsigned angle, from 0 to 180 degrees, against the axis for the current travel direction.
    /// </summary>
    private float calculateOffset()
    {
        float angle;
        if (goingFwd)
        {
            angle = Vector3.Angle(LooseWheelGuide.rotation * front, WheelChair.transform.rotation * Vector3.forward);
        }
        else
        {
            angle = Vector3.Angle(LooseWheelGuide.rotation * front, WheelChair.transform.rotation * Vector3.back);
        }

        return angle;
    }

    /// <summary>
    /// Only the sign of this value is used, to pick the side for the offset.
    /// </summary>
    private float calculateSin()
    {
        float sin;
        if (goingFwd)
        {
            sin = Vector3.Cross(LooseWheelGuide.rotation * front, WheelChair.transform.rotation * Vector3.forward).y;
        }
        else
        {
            sin = Vector3.Cross(LooseWheelGuide.rotation * front, WheelChair.transform.rotation * Vector3.back).y;
        }

        return sin;
    }

    /// <summary>
    /// Yaws by the signed misalignment at rate |steer|*TurnSpeed*time, using sign +1 in both
    /// directions. It clears restoring once the misalignment is within Error, which hands steering
    /// back to updateWheelSteer.
    /// </summary>
    private void restoreOffset(float steer, float time)
    {
        if (goingFwd)
        {
            float cos = Vector3.Dot(LooseWheelGuide.rotation * front, WheelChair.transform.rotation * Vector3.forward);
            float sin = Vector3.Cross(LooseWheelGuide.rotation * front, WheelChair.transform.rotation * Vector3.forward).y;
            var sign = 1;
            var atan = Mathf.Atan2(sin, cos) * Mathf.Rad2Deg;
            if (Mathf.Abs(atan) <= Error)
            {
                restoring = false;
            }
            else
            {
                Quaternion desiredRotation = getDesiredRotation(atan, sign);
                LooseWheelGuide.rotation = Quaternion.Lerp(LooseWheelGuide.rotation, desiredRotation, Mathf.Abs(steer) * TurnSpeed * time);
            }
        }
        else
        {
            float cos = Vector3.Dot(LooseWheelGuide.rotation * front, WheelChair.transform.rotation * Vector3.back);
            float sin = Vector3.Cross(LooseWheelGuide.rotation * front, WheelChair.transform.rotation * Vector3.back).y;
            var sign = 1;
            var atan = Mathf.Atan2(sin, cos) * Mathf.Rad2Deg;
            if (Mathf.Abs(atan) <= Error)
            {
                restoring = false;
            }
            else
            {
                Quaternion desiredRotation = getDesiredRotation(atan, sign);
                LooseWheelGuide.rotation = Quaternion.Lerp(LooseWheelGuide.rotation, desiredRotation, Mathf.Abs(steer) * TurnSpeed * time);
            }
        }
    }

    /// <summary>
    /// While true, steering input drives restoreOffset instead of updateWheelSteer.
    /// </summary>
    private bool restoring = false;
    private Quaternion desiredRotation;
}
