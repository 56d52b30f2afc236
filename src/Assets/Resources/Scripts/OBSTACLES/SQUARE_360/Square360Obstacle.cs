using UnityEngine;

/// <summary>
/// This script implements square obstacle logic
/// </summary>
public class Square360Obstacle : SquareBaseObstacle
{
	public override int AnglesToRotate
	{
		get
		{
			return 360;
		}
	}

	/// <summary>
	/// After a full turn the chair leaves forwards, so a front wheel must cross the exit plane
	/// first. Once both front wheels are out, a rear wheel still short of the plane must be inside
	/// the square.
	/// </summary>
	protected override void CheckWheelsExiting()
	{
		// Check rear wheels not before both front wheels
		if (rearLeftExit || rearRightExit)
		{
			if (!frontLeftExit && !frontRightExit)
			{
				print("Disqualified, rear wheel can't exit before one front wheel.");
				disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_REAR_WHEELS_BEFORE"));
				return;
			}
		}

		// Check front wheels not before two rear wheels but allow at least rear wheel exit
		// If does not check the at least rear wheel
		// fill the rFront exiting and rRear wheel inside. This case will be wrong announced
		if (frontLeftExit && frontRightExit)
		{
			// Check left OR right wheels not inside
			if (!rearLeftExit || !rearRightExit)
			{
				// Check if any rear wheel is inside
				if (!rearLeftInside && !rearRightInside)
				{
					print("Disqualified, wheelchair crossing exit plane without any wheel inside square");
					disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_NO_BETWEEN_EXIT_CYLINDERS"));
					return;

				}
			}
		}
	}
}
