/*
 * Tracks a physics-driven cylinder on an obstacle course. It penalizes the owning player when the
 * cylinder tips over or when their wheelchair touches it, and puts it back after it leaves its
 * home area. Update runs two state machines: the rigid-body state detects a fall once per standing
 * period, and the Inside/Outside state watches this object's collider bounds and drives the
 * reposition countdown. changeState applies each state's side effects, and Restart, wired to the
 * parent obstacle's OnRestart in Start, forces the Inside state. The trigger callbacks keep a
 * contact count that picks the penalty and delays repositioning.
 */
using UnityEngine;

public class CylinderBehaviour : MonoBehaviour
{
    AudioSource cylinderAudioSource;
    protected CylinderStates currentState;
    protected CylinderRigidBodyStates currentRigidBodyState;
    public BaseObstacleObject ParentObstacle;
    public GameObject cylinderRigidBody;
    public GameObject cylinderAlpha;
	protected float repositionTimeLeft;
	/// <summary>
	/// Threshold on the absolute cosine of the angle between the cylinder's forward axis and world
	/// up. With 0.2 the cylinder counts as fallen once that angle lies between about 78.5 and 101.5
	/// degrees.
	/// </summary>
	public float MinCosAngle = 0.2F;
	public float RepositionTime = 5.0F;

	protected Quaternion cylinderIntiRotation; 
	protected Vector3 cylinderIntiPosition;
	protected MatchControl oMatchControl;	
    
	protected virtual void Start()
	{
		oMatchControl = (MatchControl)FindObjectOfType(typeof(MatchControl));
        // The starting pose is stored once here and restored every time the cylinder returns to
        // the Inside state.
        cylinderIntiRotation = cylinderRigidBody.transform.rotation;
        cylinderIntiPosition = cylinderRigidBody.transform.position;

        cylinderAudioSource = GetComponent<AudioSource>();

        ParentObstacle.OnRestart += Obstacle_OnRestarted;
	}
	protected virtual void  penalize5 ()
	{
		if (oMatchControl != null && oMatchControl.enabled == true)
			oMatchControl.penalty5seconds (1, ParentObstacle.PlayerController.PlayerIndex);
	}

	protected virtual void Update() {

		
		switch(currentRigidBodyState) {
		case CylinderRigidBodyStates.Standing:
			// Only checked while Standing, so a fall plays the sound and costs 5 seconds once. The
			// state stays Lying until changeState(Inside) sets Standing again.
			float cosAngle = Vector3.Dot (cylinderRigidBody.transform.forward, Vector3.up);
			
			if (Mathf.Abs(cosAngle) < MinCosAngle) 
            {                
                // Play FX
                if (cylinderAudioSource)
                {
                    GameManager.Instance.PlayFX(EffectTypes.FallenCylinder, cylinderAudioSource);
                }
				currentRigidBodyState = CylinderRigidBodyStates.Lying;
				penalize5();
			}
			break;
		}

		switch (currentState) {
		case CylinderStates.Outside:
			//After 5 seconds the cylinder position is restablished
			repositionTimeLeft -= Time.deltaTime * GameManager.Instance.GameSpeed;
			
			// The countdown is scaled by GameSpeed. With RepositionTime 5 and speed 1 the cylinder
			// returns after 5 s, and at speed 0.5 it takes 10 s. If the wheelchair is still
			// touching, the full countdown restarts instead.
			if(repositionTimeLeft <= 0)
			{
				//Only reposition if no wheelchair collision is currently happening
				if(wheelchairCollidersIn == 0)
				{
					changeState(CylinderStates.Inside);
				}else
				{
					repositionTimeLeft = RepositionTime;
				}
			}
			break;
		case CylinderStates.Inside:
			// The cylinder leaves Inside as soon as its rigid body's position falls outside this
			// object's collider bounds, which starts the countdown.
			if (!collider.bounds.Contains(cylinderRigidBody.transform.position)) {
				changeState(CylinderStates.Outside);
			}
			break;
		}
	}

	protected virtual void penalize3() 
	{
        if (oMatchControl != null && oMatchControl.enabled == true)
           oMatchControl.penalty3seconds(1, ParentObstacle.PlayerController.PlayerIndex);
	}

	/// <summary>
	/// Number of the player's wheelchair colliders currently inside this trigger, raised on enter
	/// and lowered on exit.
	/// </summary>
	protected int wheelchairCollidersIn = 0;
	private void OnTriggerEnter(Collider collider) {
		
		// Only colliders whose parent is the obstacle's player controller are counted, so other
		// objects never change the count or cause a penalty.
		if(collider.transform.parent.transform == ParentObstacle.PlayerController.transform)
		{
			wheelchairCollidersIn++;
			// Penalizes only on the 0 to 1 transition, so a wheelchair with several colliders
			// costs one penalty per contact. It costs 3 s while the cylinder is Inside and 5 s
			// once it has been knocked Outside.
			if(wheelchairCollidersIn == 1)
			{
                if (currentState == CylinderStates.Inside)
                {
                    penalize3();
                }
                else
                {
                    penalize5();
                }
                         

			}
		}
	}
	private void OnTriggerExit(Collider collider) {
		
		if(collider.transform.parent.transform == ParentObstacle.PlayerController.transform)
		{
			wheelchairCollidersIn--;
		}

	}
	private void OnDrawGizmos()
	{
		Gizmos.DrawWireCube (collider.bounds.center, collider.bounds.size);
	}
	protected virtual void changeState(CylinderStates newState)
	{
		currentState = newState;
		switch (currentState) {
		case CylinderStates.Outside:
			// Entering Outside restarts the countdown and shows the alpha renderer.
			repositionTimeLeft = RepositionTime;
			cylinderAlpha.renderer.enabled = true;
			break;
		case CylinderStates.Inside:
			// Velocities are zeroed before the pose is restored so the body does not keep moving
			// away from the reset position.
			cylinderRigidBody.rigidbody.velocity = new Vector3(0f, 0f, 0f);
			cylinderRigidBody.rigidbody.angularVelocity = new Vector3(0f, 0f, 0f);
			cylinderRigidBody.transform.rotation = cylinderIntiRotation;
			cylinderRigidBody.transform.position = cylinderIntiPosition;
			currentRigidBodyState = CylinderRigidBodyStates.Standing;
			cylinderAlpha.renderer.enabled = false;
			break;
		}
	}
	protected void Obstacle_OnRestarted()
	{
		Restart(); 
	}
	/// <summary>
	/// Returns the cylinder home through the Inside state and stops any fall sound that is still
	/// playing.
	/// </summary>
	public void Restart() {
		changeState(CylinderStates.Inside);


        if(cylinderAudioSource)
        {
            cylinderAudioSource.Stop();
        }
	}
}
