/*
 * Penalizes the owning player 3 seconds each time one of the wheelchair's tagged wheel objects
 * enters this trigger while the box is enabled. The belonging obstacle enables and disables the
 * box through its delimiter events, and each re-enable clears the records. insideWheels blocks a
 * second penalty for the same wheel until it exits.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObstaclePenalizationBox : MonoBehaviour {
    public BaseObstacleObject BelongingObstacle;
    protected bool isEnabled = false;
    private List<GameObject> outsideWheels = new List <GameObject>();
	private List<GameObject> insideWheels = new List <GameObject>();
    private GameObject[] wheels;

    private WheelchairController playerController;
    private MatchControl matchControl;

    #region getter/setters
    public bool Enabled 
    { 
        get 
        {
            return isEnabled;
        } 
        set 
        {
            if (value && !isEnabled)
            {
                outsideWheels.Clear();
				insideWheels.Clear();
            }
            isEnabled = value;
        } 
    }
    #endregion

    void Start () 
    {
        isEnabled = false;

		matchControl = FindObjectOfType (typeof(MatchControl)) as MatchControl;

        if (BelongingObstacle != null)
        {
			BelongingObstacle.EnableDelimitersEvent += OnEnableDelimiter;
			BelongingObstacle.DisableDelimitersEvent += OnDisableDelimiter;

			playerController = BelongingObstacle.PlayerController;
			wheels = playerController.GetComponent<Wheelchair>().GetWheelsByTag();
		}
    }
	protected void OnEnableDelimiter()
	{
		Enabled = true;
	}
	protected void OnDisableDelimiter()
	{
		Enabled = false;
	}

	protected void penalize()
	{
		if (matchControl != null && matchControl.enabled == true)
			matchControl.penalty3seconds (1,playerController.PlayerIndex);
	}

    //Si la rueda esta en dentro y no estaba como dentro avisar
    //Si la rueda esta en fuera y no estaba como fuera avisar
    void OnTriggerEnter(Collider collider)
    {
        // Each wheel counts on its own, so two wheels entering separately add 6 seconds in total.
        if (isEnabled && System.Array.Exists(wheels, e => e == collider.gameObject) && !insideWheels.Contains(collider.gameObject))
        {
            insideWheels.Add(collider.gameObject);
			penalize();
        }
    }

    void OnTriggerExit(Collider collider)
    {
        // Exits are recorded even while the box is disabled, so a wheel that leaves meanwhile can
        // penalize again on its next entry.
        if (System.Array.Exists(wheels, e => e == collider.gameObject))
        {
			insideWheels.Remove(collider.gameObject);
        }
    }

}
