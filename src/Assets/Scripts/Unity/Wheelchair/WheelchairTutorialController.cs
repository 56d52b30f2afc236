/*
 * Drives a wheelchair for the tutorial, using a TutorialInputReader whose play/pause input only
 * controls the tutorial match state. Start skips the configuration and speed setup of the base
 * class and always turns about the rear pivot, falling back to the transform. readInputs here does
 * not set throttle or steer, so the inherited LateUpdate runs with the zero values left by
 * ResetInputs.
 */
using UnityEngine;

public class WheelchairTutorialController : WheelchairController {

	// Use this for initialization
    protected override void Start()
    {
        stadium = FindObjectOfType(typeof(Stadium)) as Stadium;
        
        controlledWheelchair = GetComponent<Wheelchair>();

        inputReader = new TutorialInputReader();

        matchControl = FindObjectOfType(typeof(TutorialMatchControl)) as TutorialMatchControl;

        controlledWheelchair.RotationPivot = controlledWheelchair.RotationRearPivot;

        if (!controlledWheelchair.RotationPivot)
        {
            controlledWheelchair.RotationPivot = controlledWheelchair.transform;
        }

        ResetInputs();
	}

    /// <summary>
    /// Left empty, so this hook does no animation update for the tutorial.
    /// </summary>
    protected override void updateAnimations() 
    {
        
    }


    /// <summary>
    /// Reads the keyboard or joysitck input.
    /// </summary>
    protected override void readInputs() 
    {
        // Each press pauses a playing tutorial, resumes a paused one and restarts it in any other
        // state; while playing with a TutorialSpeed magnitude above 1, the press calls
        // Resume(true) instead of pausing.
        if(((TutorialInputReader)inputReader).PlayPauseTutorial())
        {
            if(((TutorialMatchControl)matchControl).CurrentState == TutorialMatchStates.Playing)
            {
                if(Mathf.Abs(GameManager.Instance.TutorialSpeed) > 1)
                {
                    ((TutorialMatchControl)matchControl).Resume(true);
                }
                else
                {
                    ((TutorialMatchControl)matchControl).Pause();
                }
            }
            else if(((TutorialMatchControl)matchControl).CurrentState == TutorialMatchStates.Paused)
            {
                ((TutorialMatchControl)matchControl).Resume(true);
            }
            else
            {
                ((TutorialMatchControl)matchControl).RestartTutorial();
            }
        }
    }
}
