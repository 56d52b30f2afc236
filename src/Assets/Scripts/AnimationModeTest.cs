/*
 * Applies the chosen wrap mode to the JoyAdelante and JoyAtras states, then cross-fades to the
 * first while the vertical axis is positive and to the second while it is negative.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class AnimationModeTest : MonoBehaviour 
{
	public WrapMode SelectedWrapMode;

	// Use this for initialization
	void Start () 
	{
		animation["JoyAdelante"].wrapMode = SelectedWrapMode;
		Debug.Log(animation["JoyAdelante"].weight);
		animation["JoyAtras"].wrapMode = SelectedWrapMode;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetAxis("Vertical") > 0)
		{
			animation.CrossFade("JoyAdelante");
		}
		
		if (Input.GetAxis("Vertical") < 0)
		{
			animation.CrossFade("JoyAtras");
		}
	}
}
