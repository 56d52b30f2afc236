using UnityEngine;

public class Square180Obstacle : SquareBaseObstacle
{
	public override int AnglesToRotate
	{
		get
		{
			return 180;
		}
	}

	/// <summary>
	/// After a 180 turn the chair leaves backwards, so a rear wheel must cross the exit plane
	/// first. Once both rear wheels are out, a front wheel still short of the plane must be inside
	/// the square.
	/// </summary>
	protected override void CheckWheelsExiting()
	{
		// Check front wheels not before both rear wheels
		if (frontLeftExit || frontRightExit)
		{
			if (!rearLeftExit && !rearRightExit)
			{
				print("Disqualified, front wheel can't exit before one rear wheel.");
				disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_FRONT_WHEELS_BEFORE"));
				return;
			}
		}

		// Check rear wheels not before two front wheels but allow at least rear wheel exit
		// If does not check the at least rear wheel
		// fill the rFront exiting and rRear wheel inside. This case will be wrong announced
		if (rearLeftExit && rearRightExit)
		{
			// Check left OR right wheels not inside
			if (!frontLeftExit || !frontRightExit)
			{
				// Check if any front wheel is inside
				if (!frontLeftInside && !frontRightInside)
				{
					print("Disqualified, wheelchair crossing exit plane without any wheel inside square");
					disqualified(GameManager.Instance.GetLocalizedText("DISQUALIFIED_NO_BETWEEN_EXIT_CYLINDERS"));
					return;
				}
			}
		}
	}
}
