/*
 * Shows game info for a two-player qualifying match, with one InfoGUIScript per player window.
 * Start caches those scripts and hides the second window when the CPU is playing. It then fits
 * both windows to the player viewports reported by QualifyingMatchControl. Every per-player method
 * takes a player index starting at 1 and forwards to the matching window script, skipping the call
 * when that script is missing.
 */
using UnityEngine;

public class QualifyingMatchGameInfo : GameInfo
{
	/// <summary>
	/// Parallel to InfoWindows: slot 0 is player 1 and slot 1 is player 2.
	/// </summary>
	private InfoGUIScript[] infoWnd;

	// Use this for initialization
	void Start () 
	{	
		infoWnd = new InfoGUIScript[InfoWindows.Length];
		for(int i=0; i<InfoWindows.Length; i++)
		{	
			infoWnd[i] = InfoWindows[i].GetComponent<InfoGUIScript>();
		}
		
		// The cast assumes a QualifyingMatchControl is in the scene; it is used just below for the
		// viewport sizes.
		QualifyingMatchControl qMCtrl = (QualifyingMatchControl)FindObjectOfType(typeof(QualifyingMatchControl));
		
		if( GameManager.Instance.IsCpuPlaying() )
		{
			InfoWindows[1].Visible = false;
		}
		else
		{
			InfoWindows[1].Visible = true;
		}
		
		// Requires at least two info windows; window 0 is fitted to player 1's viewport and window
		// 1 to player 2's.
		InfoWindows[0].SetAnchorsPercentage( qMCtrl.GetPlayerViewportDimensions(1) );
		InfoWindows[1].SetAnchorsPercentage( qMCtrl.GetPlayerViewportDimensions(2) );
	}
	
	public override void ShowDisqualification ( string message, int playerIndex )
	{
		// Player indexes start at 1, so player 2 maps to slot 1. The Unity bool check also skips a
		// window whose object lacks the script.
		if( infoWnd[playerIndex-1] )
		{
			infoWnd[playerIndex-1].ShowDisqualification( message );
		}
	}
	
	public override void ShowPlayerWin ( string message, int playerIndex )
	{
		if( infoWnd[playerIndex-1] )
		{
			infoWnd[playerIndex-1].ShowVictory( message,
			    GameManager.Instance.GetLocalizedText("WON_UPPER") );
		}
	}
	
	public override void ShowInfoText ( string text, int playerIndex )
	{
		if( infoWnd[playerIndex-1] )
		{
			infoWnd[playerIndex-1].ShowInfoMessage( text );   
		}
	}
	
	public override void ShowInfoText ( string text, float time, int playerIndex )
	{
		if( infoWnd[playerIndex-1] )
		{
			infoWnd[playerIndex-1].ShowInfoMessage( text, time );
		}
	}
	
	public override void RestartInfo ( int playerIndex )
	{
		if( infoWnd[playerIndex-1] )
		{
			infoWnd[playerIndex-1].RestartGUI();
		}
	}	
	
	public override void UpdateCourseTime (string time, int playerIndex)
	{
		if( infoWnd[playerIndex-1] )
		{
			infoWnd[playerIndex-1].UpdateCourseTime( time );
		}
	}
	
	
	public void HideInGameWindows()
	{
		for( int i = 0; i < infoWnd.Length; ++i )
		{
			// Closes only the windows that are open at the moment. Unlike the other methods, this
			// loop does not check for a missing script.
			if( infoWnd[i].DisqualifyWindow.window.Enabled )
			{
				infoWnd[i].DisqualifyWindow.DeactivateWindow();
			}
			
			if( infoWnd[i].FinishWindow.window.Enabled )
			{
				infoWnd[i].FinishWindow.DeactivateWindow();
			}
		}
	}

}
