using UnityEngine;

public class AnimateOtherTest : MonoBehaviour 
{
	public Animation Animations;
	public string ForwardAnimationName;
	public string BackwardsAnimationName;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// With no vertical input, neither branch runs and the last cross-fade keeps playing.
		if (Input.GetAxis("Vertical") > 0)
		{
			Animations.CrossFade(ForwardAnimationName);
		}
		
		if (Input.GetAxis("Vertical") < 0)
		{
			Animations.CrossFade(BackwardsAnimationName);
		}
	}
}
