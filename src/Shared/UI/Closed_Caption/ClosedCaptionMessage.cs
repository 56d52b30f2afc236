/*
 * Caption data held by audio effects and shown by the caption system. Clone copies every field,
 * including the private allowMultiple, so a copy can run its own TimeLeft.
 */
using System;
using UnityEngine;

[Serializable]
public class ClosedCaptionMessage : ICloneable
{
	public bool IsValid;
	public bool RequiresLocalization = false;
	
	public string Author = string.Empty;
	public string Message = string.Empty;
	public Color TextColor = Color.white;
	
	[SerializeField]
	private bool allowMultiple = false;
	public bool AllowMultiple
	{
		get
		{
			return allowMultiple;
		}
	}
	
	// Time left to show the message
	public float TimeLeft;
	
	[HideInInspector]
	public string LocId = string.Empty; // DataID for the localized string

	public ClosedCaptionMessage()
	{
		// Field initializers run first, so LocId gets the empty Message here. ShowCCMessage fills
		// it from Message if it is still empty.
		LocId = Message;
	}
	
	#region IClonable implementation
	
	public object Clone()
	{
		ClosedCaptionMessage ccMsg = new ClosedCaptionMessage()
		{
			IsValid = IsValid,
			Author = Author,
			Message = Message,
			RequiresLocalization = RequiresLocalization,
			TextColor = TextColor,
			TimeLeft = TimeLeft,
			LocId = LocId,
			allowMultiple = allowMultiple
		};
		
		return ccMsg;
	}
	
	#endregion
}
