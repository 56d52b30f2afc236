/*
 * Penalizes the owning player 3 seconds each time one of the wheelchair's wheels crosses this
 * plane onto the side named by NotifyingPart. It runs only while enabled, which the belonging
 * obstacle switches through its delimiter events. Every frame, checkLimits evaluates each wheel
 * against the plane and moves it between insideWheels and outsideWheels, so a wheel must be seen
 * on the allowed side before a crossing counts. With checkBounds set, wheel positions that
 * inBounds rejects count as neither side.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObstacleDelimiterPlane : DelimiterSlalomPlane {
    protected bool isEnabled = false;
    public PlanePart NotifyingPart;
    public BaseObstacleObject BelongingObstacle;
    private List<Transform> outsideWheels = new List <Transform>();
	private List<Transform> insideWheels = new List <Transform>();
	private Transform[] wheels;
    
	private WheelchairController playerController;
    private MatchControl matchControl;
	
	/*
	Esta variable es utilizada para las delimitaciones con estados de dentro/fuera y 
	que no necesitan chequear si están dentro picando, pero que sí se requiere limitar una zona del plano negativo.
	 */
	[SerializeField] protected bool checkBounds = true;

	#region getter/setters
    public bool Enabled 
    { 
        get 
        {
            return isEnabled;
        } 
        set 
        {
            // Records are cleared only on the off-to-on transition. A wheel already on the
            // penalized side when the plane is enabled is not penalized until it has first been
            // recorded inside.
            if (value && !isEnabled)
            {
                outsideWheels.Clear();
				insideWheels.Clear();
            }
            isEnabled = value;
        } 
    }
	#endregion

	protected override void Start () {
        isEnabled = false;

        plane = gameObject.GetComponent<SlalomPlane>();

		matchControl = FindObjectOfType (typeof(MatchControl)) as MatchControl;


		if (BelongingObstacle != null) 
		{
            BelongingObstacle.EnableDelimitersEvent += OnEnableDelimiter;
            BelongingObstacle.DisableDelimitersEvent += OnDisableDelimiter;

			playerController = BelongingObstacle.PlayerController;
			// Wheels are looked up only when BelongingObstacle is set, and checkLimits iterates
			// over this array.
			wheels = playerController.GetComponent<Wheelchair>().GetWheelsTransforms();
		}


		if (checkBounds) {
			createBoundingRectangle();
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


	void Update () {
		if (isEnabled) {
			checkLimits();
		}
	}

	protected void penalize()
	{
		if (matchControl != null && matchControl.enabled == true)
			matchControl.penalty3seconds (1,playerController.PlayerIndex);
	}

	//Si la rueda esta en dentro y no estaba como dentro avisar
	//Si la rueda esta en fuera y no estaba como fuera avisar
	private void checkLimits()
	{
		float evaluation;
		bool boundariesCheck;

        for (int i = 0; i < wheels.Length; i++)
        {
            evaluation = plane.Evaluate(wheels[i].position);

            if (checkBounds) 
            {
                boundariesCheck = inBounds(wheels[i].position, evaluation);
            }
            else
            {
                boundariesCheck = true;
            }

            switch(NotifyingPart)
            {
                case PlanePart.Positive:
                    // Example for Positive: a wheel at evaluation -0.1 is recorded inside. If it
                    // is at +0.2 on the next frame, it moves to outsideWheels and one penalty is
                    // applied. It must return to evaluation <= 0 before another crossing can
                    // penalize. Each wheel is tracked and penalized on its own.
                    if(evaluation > 0 && !outsideWheels.Contains(wheels[i]) && insideWheels.Contains(wheels[i]) && boundariesCheck)
                    {
                        outsideWheels.Add(wheels[i]);
                        insideWheels.Remove(wheels[i]);
						penalize();
                    }
                    else if(evaluation <= 0 && boundariesCheck &&  !insideWheels.Contains(wheels[i]))
                    {
                        insideWheels.Add(wheels[i]);
                        outsideWheels.Remove(wheels[i]);
                    }
                    else if(!boundariesCheck)
                    {
                        insideWheels.Remove(wheels[i]);
                        outsideWheels.Remove(wheels[i]);
                    }
                    break;
                case PlanePart.Negative:
                    // Mirror of the Positive case: the negative side is penalized here, and
                    // evaluation >= 0 counts as inside.
                    if(evaluation < 0 && !outsideWheels.Contains(wheels[i]) && insideWheels.Contains(wheels[i]) && boundariesCheck)
                    {
                        outsideWheels.Add(wheels[i]);
                        insideWheels.Remove(wheels[i]);
						penalize();
                    }
                    else if(evaluation >= 0 && boundariesCheck &&  !insideWheels.Contains(wheels[i]))
                    {
                        insideWheels.Add(wheels[i]);
                        outsideWheels.Remove(wheels[i]);
                    }
                    else if (!boundariesCheck)
                    {
                        insideWheels.Remove(wheels[i]);
                        outsideWheels.Remove(wheels[i]);
                    }
                    break;
            }
        }
	}


}
