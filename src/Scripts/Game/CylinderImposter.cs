/*
 * Variant of the cylinder in which a fall sends it straight to Outside with a 5-second penalty and
 * no sound. Its reposition ignores wheelchair contacts. A negative game speed zeroes the
 * countdown, so the cylinder is reset within the same Update.
 */
using UnityEngine;

public class CylinderImposter : CylinderBehaviour
{
	protected override void Update ()
	{
		switch(currentRigidBodyState) {
		case CylinderRigidBodyStates.Standing:
			float cosAngle = Vector3.Dot (cylinderRigidBody.transform.forward, Vector3.up);
			
			if (Mathf.Abs(cosAngle) < MinCosAngle) {
				currentRigidBodyState = CylinderRigidBodyStates.Lying;
				changeState(CylinderStates.Outside);
				penalize5();
			}
			break;
		}
		switch (currentState) {
		case CylinderStates.Outside:
            if (GameManager.Instance.GetGameSpeed() < 0)
            {
                repositionTimeLeft = 0;
            }
            else
            {
                repositionTimeLeft -= Time.deltaTime * GameManager.Instance.GetGameSpeed();
            }
			
			if(repositionTimeLeft <= 0)
			{
				changeState(CylinderStates.Inside);
			}
			break;
		case CylinderStates.Inside:
			if (!collider.bounds.Contains(cylinderRigidBody.transform.position)) {
				changeState(CylinderStates.Outside);
			}
			break;
		}
	}
}
