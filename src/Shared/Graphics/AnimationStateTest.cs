/*
 * Registers the forward and backward clip sets on the Animation component with their inspector
 * parameters, then blends between the two sets from the vertical input axis.
 */
using UnityEngine;

/// <summary>
/// Per-clip settings copied onto the AnimationState registered under Name. Weight is also the
/// target used when blending that clip in.
/// </summary>
[System.Serializable]
public class AnimationParameters
{
	public AnimationClip Clip;
	public float Weight;
	public WrapMode Wrapmode;
	public string Name;
	public AnimationBlendMode BlendMode;
	public bool Enabled = true;
	public float Speed = 1.0f;
	public int Layer = 1;
}

[RequireComponent(typeof(Animation))]
public class AnimationStateTest : MonoBehaviour 
{
	public AnimationState[] AnimationStates;

	public AnimationParameters[] AnimationsPsFwd;
	public AnimationParameters[] AnimationsPsBwd;

	// Use this for initialization
	void Start () 
	{
		// Each clip is added under its Name and its state is then configured by that name, so two
		// entries sharing a Name configure the same state.
		for (int i = 0; i < AnimationsPsFwd.Length; i++)
		{
			animation.AddClip(AnimationsPsFwd[i].Clip, AnimationsPsFwd[i].Name);
			animation[AnimationsPsFwd[i].Name].blendMode = AnimationsPsFwd[i].BlendMode;
			animation[AnimationsPsFwd[i].Name].speed = AnimationsPsFwd[i].Speed;
			animation[AnimationsPsFwd[i].Name].layer = AnimationsPsFwd[i].Layer;
			animation[AnimationsPsFwd[i].Name].wrapMode = AnimationsPsFwd[i].Wrapmode;
			animation[AnimationsPsFwd[i].Name].enabled = AnimationsPsFwd[i].Enabled;
			animation[AnimationsPsFwd[i].Name].weight = AnimationsPsFwd[i].Weight;
		}

		for (int i = 0; i < AnimationsPsBwd.Length; i++)
		{
			animation.AddClip(AnimationsPsBwd[i].Clip, AnimationsPsBwd[i].Name);
			animation[AnimationsPsBwd[i].Name].blendMode = AnimationsPsBwd[i].BlendMode;
			animation[AnimationsPsBwd[i].Name].speed = AnimationsPsBwd[i].Speed;
			animation[AnimationsPsBwd[i].Name].layer = AnimationsPsBwd[i].Layer;
			animation[AnimationsPsBwd[i].Name].wrapMode = AnimationsPsBwd[i].Wrapmode;
			animation[AnimationsPsBwd[i].Name].enabled = AnimationsPsBwd[i].Enabled;
			animation[AnimationsPsBwd[i].Name].weight = AnimationsPsBwd[i].Weight;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Positive input fades the forward clips toward their weights and the backward clips
		// toward zero, and negative input does the reverse. With the axis at zero neither branch
		// runs, so the last blend persists.
		if (Input.GetAxis("Vertical") > 0)
		{
			for (int i = 0; i < AnimationsPsFwd.Length; i++)
			{
				animation.Blend(AnimationsPsFwd[i].Name, AnimationsPsFwd[i].Weight);
			}
			for (int i = 0; i < AnimationsPsBwd.Length; i++)
			{
				animation.Blend(AnimationsPsBwd[i].Name, 0f);
			}
		}
		
		if (Input.GetAxis("Vertical") < 0)
		{
			for (int i = 0; i < AnimationsPsFwd.Length; i++)
			{
				animation.Blend(AnimationsPsFwd[i].Name, 0f);
			}
			for (int i = 0; i < AnimationsPsBwd.Length; i++)
			{
				animation.Blend(AnimationsPsBwd[i].Name, AnimationsPsBwd[i].Weight);
			}
		}
	}
}
