/*
 * Steers a Wheelchair each LateUpdate using the force from a SlalomSteeringBehavioursComponent,
 * after Start plans a Navigator path from this object to Target and logs its connections.
 */
using UnityEngine;

public class NavigationTest : MonoBehaviour 
{	
	public Transform Target;
	public float DirectionAngleError = 0.1f;

	public SlalomSteeringBehavioursComponent behaviours;

	Navigator navigator;
	SlalomPath path;
	Wheelchair chair;

	Vector3 steering;

	void Start() 
	{
		navigator = GetComponent<Navigator>();

		if (Target && navigator)
		{
			bool found;
			path = navigator.GetPath(gameObject, Target.gameObject, out found);
			if (found)
			{
				for (int i = 0; i < path.Connections; i++)
				{
					Debug.Log(path[i].From.Name + " - " + path[i].To.Name);
				}
			}
		}

		if (behaviours)
		{
			chair = behaviours.GetComponent<Wheelchair>();

			behaviours.CurrentPath = path;
		}
	}

	void LateUpdate ()
	{
		if (!behaviours)
			return;

		steering = behaviours.CalculateForward(Time.deltaTime);

		float throttle = Mathf.Clamp(steering.magnitude, 0.0f, chair.MaxForwardSpeed);

		Vector3 forward = chair.transform.forward;
		forward.y = 0;
		float dot = Vector3.Dot(forward.normalized, steering.normalized);
		
		float angle = Vector3.Cross(forward.normalized, steering.normalized).y;
		
		// Alpha is in radians here, so the default DirectionAngleError of 0.1 is about 5.7°.
		// Beyond it the chair turns by (1 − dot)/2, which is 0 straight ahead and 1 when the force
		// points backward.
		float alpha = Mathf.Atan2(angle, dot);
		
		if (Mathf.Abs(alpha) > DirectionAngleError)
		{
			float steer = (dot - 1) * -0.5f;
			chair.Rotate(chair.transform.rotation * Vector3.up, steer * Mathf.Sign(alpha), Time.deltaTime);
			chair.UpdateWheelsGraphics(throttle, 1.0f, steer * Mathf.Sign(alpha), Time.deltaTime);
		}
		else
		{
			chair.UpdateWheelsGraphics(throttle, 1.0f, 0.0f, Time.deltaTime);
		}

		chair.MoveForward(throttle, Time.deltaTime);
	}
}
