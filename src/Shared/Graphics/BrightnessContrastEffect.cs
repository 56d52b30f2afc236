/*
 * Post-process image effect for a camera: each rendered frame is blitted through a material built
 * from MyShader, with Brightness and Contrast passed as shader properties. Start disables the
 * component when image effects or the shader are unsupported, and picks the values from
 * GameManager's per-player configuration for the current game state. The material is created by
 * whichever of Awake, OnEnable, Start or OnRenderImage finds it missing, and is destroyed in
 * OnDisable.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class BrightnessContrastEffect : MonoBehaviour 
{
	// Graphic shader to apply
	public Shader MyShader;
	
	// The material, built from the graphic shader
	private Material material;
	
	// A value from -1.0 (all black) to 1.0 (all white)
	public float Brightness;
	
	// A value from 0.0 (flat grey) to 2.0 (twice the contrast)
	public float Contrast = 1.0f;
	
	/// <summary>
	/// This index is 1-based: camera 1 reads GameConfigurations[0] and camera 2 reads [1], in the
	/// states handled first in Start.
	/// </summary>
	public int PlayerCameraIndex = 1;
	
	void Awake()
	{
		if (!material && MyShader)
		{
			material = new Material (MyShader);            
			// HideAndDontSave keeps this runtime material hidden and unsaved, so OnDisable must
			// destroy it explicitly.
			material.hideFlags = HideFlags.HideAndDontSave;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		if (!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;
		}
		
		if (!MyShader || !MyShader.isSupported)
		{
			enabled = false;
			return;
		}
		
		if (!material)
		{
			material = new Material (MyShader);            
			material.hideFlags = HideFlags.HideAndDontSave;
		}
		
		if (GameManager.Instance.CurrentState == GameManager.GameStates.SinglePlayerTimingEvent ||
			GameManager.Instance.CurrentState == GameManager.GameStates.Tutorials ||
			GameManager.Instance.CurrentState == GameManager.GameStates.TwoPlayersQualifyingMatch)
		{
			Brightness = GameManager.Instance.GameConfigurations[PlayerCameraIndex-1].Brightness;
			Contrast = GameManager.Instance.GameConfigurations[PlayerCameraIndex-1].Contrast;
		}
		else if (GameManager.Instance.CurrentState == GameManager.GameStates.SinglePlayerQualifyingMatch)
		{
			Brightness = GameManager.Instance.GameConfigurations[0].Brightness;
			Contrast = GameManager.Instance.GameConfigurations[0].Contrast;
		}
		else
		{
			Brightness = 0.0f;
			Contrast = 1.0f;
		}
	}
	
	void OnRenderImage (RenderTexture source, RenderTexture destination) 
	{
		if (!material)
		{
			material = new Material(MyShader);
			material.hideFlags = HideFlags.HideAndDontSave;
		}
		
		material.SetFloat("_Brightness", Brightness);
		material.SetFloat("_Contrast", Contrast);
		material.SetTexture("_MainTex", source);
		
		Graphics.Blit(source, destination, material);
	}
	
	void OnEnable()
	{
		if (!material && MyShader)
		{
			material = new Material (MyShader);            
			material.hideFlags = HideFlags.HideAndDontSave;
		}
	}
	
	void OnDisable ()
	{
		if (material)
		{
			DestroyImmediate(material);
		}
	}
}
