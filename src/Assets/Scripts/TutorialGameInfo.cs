/*
 * Drives the tutorial's info display and hint paths from timed messages. Start caches the first
 * window's TutorialInfoGUIScript and hides every hint path immediately. The timed-message overload
 * localizes the text and turns the timer into the time the message has left. That remaining time
 * drives the info or sub-info line, penalty and disqualification notices, and the time highlights.
 * Each message also shows its hint path or hides the current one. Guide methods act on HintPaths
 * regardless of configuration, with bounds checks on the index. The remaining calls forward to the
 * window script when it exists.
 */
using UnityEngine;

public class TutorialGameInfo : GameInfo
{
	private TutorialInfoGUIScript infoWnd;
	
	
	// Use this for initialization
	void Start () 
	{	
		if(InfoWindows!=null && InfoWindows.Length>0)
			infoWnd = InfoWindows[0].GetComponent<TutorialInfoGUIScript>();
		// HintPaths is used without a null check here, so it must be assigned.
		for(int i=0; i<HintPaths.Length; i++)
			HintPaths[i].Hide(true);
	}
	
	public override void HideInfo ( int playerIndex )
	{
		if( infoWnd )
		{
			infoWnd.HideControls();
		}
	}
	
	public override void RestartInfo ( int playerIndex )
	{
		if(infoWnd)
		{
			infoWnd.RestartGUI();
		}
	}
	
	public override void ShowDisqualification ( string message, int playerIndex )
	{
		if(infoWnd)
		{
			infoWnd.ShowDisqualification( message, GameManager.Instance.GetLocalizedText("DISQUALIFIED_UPPER") );  
		}
	}
	
	public override void ShowDisqualificationReason ( string message, int playerIndex )
	{
		if(infoWnd)
		{
			infoWnd.ShowDisqualificationReason( message, GameManager.Instance.GetLocalizedText("DISQUALIFIED_REASON_NOTICE") );  
		}
	}
	
	public override void HideDisqualificationReason ( int playerIndex )
	{
		if(infoWnd)
		{
			infoWnd.HideDisqualificationReason();  
		}
	}

	public override void ShowInfoText ( string text, int playerIndex ) 
	{
		if(infoWnd)
		{
			infoWnd.ShowInfoMessage(text);   
		}
    }
	
	public override void ShowInfoText ( string text, float time, int playerIndex ) 
	{
		if(infoWnd)
		{
			infoWnd.ShowInfoMessage(text, time);
		}
    }
	
	public override void ShowInfoText ( TimedMessage message, Timer timer )
	{
		if(infoWnd)
		{	
			// Localizes into a local variable, so the message keeps its original text for later
			// calls.
			string localized = message.Message;
			if( message.RequiresLocalization )
				localized = GameManager.Instance.GetLocalizedText( message.Message );
			float elapsed = timer.GetElapsed();
			// A negative tutorial speed means time runs backward, so the remaining time counts
			// down toward the message's start.
			if(GameManager.Instance.TutorialSpeed<0.0f)
			{
				// Example when running backward: timer at 12 and StartTime 10 leave 2 seconds
				// until the start is reached.
				elapsed = elapsed - message.StartTime;
			}
			else
			{
				// Example when running forward: StartTime 10, ShowingTime 4 and timer at 12 give
				// 10 + 4 - 12 = 2 seconds left.
				elapsed = message.StartTime + message.ShowingTime - elapsed;
			}
			// Messages flagged for the next line go to the secondary text line instead of the main
			// one.
			if(message.UseNextLine)
				infoWnd.ShowSubInfoMessage(localized, elapsed);
			else
				infoWnd.ShowInfoMessage(localized, elapsed);
			
			if( message.ShowPenalizationInfo )
			{
				// The two penalty flags choose the flag color, white or red; both notices appear
				// if both flags are set.
				infoWnd.ShowPenalization( (int)message.PenalizationTime, elapsed, PenaltyFlagColor.White );
			}
			if( message.ShowPenalizationInfo5 )
			{
				infoWnd.ShowPenalization( (int)message.PenalizationTime, elapsed, PenaltyFlagColor.Red );
			}
			if( message.ShowDisqualification )
			{
				// Shows the disqualification notice with an empty text for the message's full
				// showing time, not the remaining time.
				infoWnd.ShowDisqualification( string.Empty, message.ShowingTime );
			}	

			// Each message decides the guide state: it shows its own path or hides whichever path
			// is current.
			if( message.ShowGuideLines )
			{
				ShowGuide( message.GuideLinesIndex, 0 );
			}
            else
            {
                HideCurrentGuide( 0 );
            }
			
			// The last argument is the remaining time computed above, so the highlights last as
			// long as the message.
			infoWnd.HighlightTimes( message.MarkTotalTime, message.MarkPenalizationTime, 
			                        message.MarkObstacleTime, true, elapsed );
		}
	}
	
	public override void ShowObstacleCompleted ( int playerIndex )
	{
		if(infoWnd)
		{
			infoWnd.ShowObstacleCompleted();
		}
	}
	
	public override void ShowPenalizationInfo (int seconds, int playerIndex, PenaltyFlagColor flagColor)
	{
		if( infoWnd )
		{
			infoWnd.ShowPenalization( seconds, flagColor );
		}		
	}
	
	public override void UpdateCourseTime(string time, int playerIndex)
	{
		if(infoWnd)
		{
			infoWnd.UpdateCourseTime(time);
		}
	}
	
	public override void UpdateObstacleTime(string time, int playerIndex)
	{
		if(infoWnd)
		{
			infoWnd.UpdateObstacleTime(time);
		}
	}
	
	public override void UpdatePenalizationsTime(string time, int playerIndex)
	{
		if(infoWnd)
		{
			infoWnd.UpdatePenalizationsTime(time);
		}
	}

	public override void ShowGuide ( int index, int playerIndex )
	{	
		// Skipped when the path is already visible, so repeated messages for the same guide do not
		// restart its fade.
		if( index>=0 && index<HintPaths.Length && !HintPaths[index].PathVisible)
		{
			HintPaths[index].ShowPath(false);
			HintPaths[index].StartMarkAnimation();
            current = index;
		}
	}
	
	public override void HideGuide ( int index, int playerIndex )
	{
        if (index >= 0 && index < HintPaths.Length && HintPaths[index].PathVisible)
        {
            HintPaths[index].Hide(false);
		}
	}
	
	public override void ShowCurrentGuide(int playerIndex)
	{
        // Bounds-checked, unlike the single-player version, so an unset or out-of-range current
        // does nothing.
        if (current >= 0 && current < HintPaths.Length)
        {
            HintPaths[current].ShowPath(false);
            HintPaths[current].StartMarkAnimation();
		}
	}
	
	public override void HideCurrentGuide( int playerIndex )
	{
        if (current >= 0 && current < HintPaths.Length && HintPaths[current].PathVisible)
        {
            HintPaths[current].Hide(false);
		}
	}
	
	public void TutorialFinished()
	{
		if(infoWnd)
		{
		}
	}
}
