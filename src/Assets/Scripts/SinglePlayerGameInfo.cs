/*
 * Routes single-player game info to one InfoGUIScript and controls the hint paths for the course.
 * Start caches the first info window's script and hides every hint path immediately. It also
 * records whether hints may be shown at all, which needs the configuration flag and at least one
 * path. ShowNextGuide reveals paths in order and advances nextGuideIndex, while current remembers
 * the path shown last. HideCurrentGuide and RestartInfo rely on those two indexes to hide or reset
 * that progress. Most info calls are forwarded unchanged to the window script and ignore the
 * player index.
 */
using UnityEngine;

public class SinglePlayerGameInfo : GameInfo
{
	private InfoGUIScript infoWnd;
	/// <summary>
	/// Fixed at Start; when false, ShowGuide, HideGuide, ShowCurrentGuide and ShowNextGuide do
	/// nothing.
	/// </summary>
	private bool canShowHintLines;
	
	private void initPaths()
	{
		// Hints need the configuration flag and at least one path, so a null or empty array
		// disables them even when the flag is on.
		canShowHintLines = GameManager.Instance.GameConfiguration.ShowHintLines && HintPaths!=null && HintPaths.Length>0;
		if(HintPaths!=null)
		{
			// Every path starts hidden, even when hints are disabled.
			for(int i=0;i<HintPaths.Length; i++)
				HintPaths[i].Hide(true);
		}
	}
	

	// Use this for initialization
	void Start () 
	{	
		if(InfoWindows!=null && InfoWindows.Length>0)
			infoWnd = InfoWindows[0].GetComponent<InfoGUIScript>();
		
		initPaths();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public override void HideInfo ( int playerIndex )
	{
		if(infoWnd)
		{
			infoWnd.HideControls();
		}
	}
	
	public override void RestartInfo ( int playerIndex )
	{
		if(canShowHintLines)
		{
			// Resets the ordered guide sequence so the next ShowNextGuide starts again from the
			// first path.
			for(int i=0;i<HintPaths.Length; i++)
				HintPaths[i].Hide(true);
		}
		nextGuideIndex = 0;
		if(infoWnd)	
		{
			infoWnd.RestartGUI();
		}
	}
	
	public override void ShowDisqualification (string message, int playerIndex)
	{
		if(infoWnd)
		{
			infoWnd.ShowDisqualification(message);  
		}
	}
	
	public override void ShowDisqualificationReason (string message, int playerIndex)
	{
		if(infoWnd)
		{
			infoWnd.ShowDisqualificationReason(message, GameManager.Instance.GetLocalizedText("DISQUALIFIED_REASON_NOTICE") );  
		}
	}
	
	public override void HideDisqualificationReason (int playerIndex)
	{
		if(infoWnd)
		{
			infoWnd.HideDisqualificationReason();  
		}
	}
	
	public override void ShowGuide ( int index, int playerIndex )
	{
		// Bounds-checked and skipped when the path is already visible, so repeated calls do not
		// restart its fade.
		if( canShowHintLines && index>=0 && index<HintPaths.Length && !HintPaths[index].PathVisible)
		{
			HintPaths[index].ShowPath(false);
			HintPaths[index].StartMarkAnimation();
			// Remembered so ShowCurrentGuide and HideCurrentGuide act on this path later.
			current = index;
		}
	}
	
	public override void HideGuide ( int index, int playerIndex )
	{
		if( canShowHintLines && index>=0 && index<HintPaths.Length && HintPaths[index].PathVisible)
		{
			HintPaths[index].Hide(false);
		}
	}

	public override void ShowCurrentGuide(int playerIndex)
	{
		if(canShowHintLines)
		{
			// Uses current without a bounds check and restarts the fade and mark even if the path
			// is already visible.
			HintPaths[current].ShowPath(false);
			HintPaths[current].StartMarkAnimation();
		}
	}
	
	public override void ShowNextGuide( int playerIndex )
	{
		//prepared to show in order
		if(canShowHintLines && nextGuideIndex<HintPaths.Length && !HintPaths[nextGuideIndex].PathVisible)
		{
			// Example: after paths 0 and 1 were shown, nextGuideIndex is 2, so this shows path 2
			// and sets current to 2.
			HintPaths[nextGuideIndex].ShowPath(false);
			HintPaths[nextGuideIndex].StartMarkAnimation();
			current = nextGuideIndex;
			nextGuideIndex++;
		}
	}
	
	public override void HideCurrentGuide( int playerIndex )
	{
		
		// nextGuideIndex above 0 means ShowNextGuide has shown at least one path since the last
		// restart. This check does not use canShowHintLines.
		if(nextGuideIndex>0 && HintPaths[current].PathVisible)
		{
			HintPaths[current].Hide(false);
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
			if( message.RequiresLocalization )
				message.Message = GameManager.Instance.GetLocalizedText( message.Message );
			if(message.UseNextLine)
				infoWnd.ShowInfoMessage(message.Message, message.ShowingTime);
			else
				infoWnd.ShowInfoMessage(message.Message, message.ShowingTime);
			// Marks the message as displayed on the message object itself.
			message.Showed = true;
			
		}
	}
	
	public override void ShowObstacleCompleted ( int playerIndex )
	{
		if(infoWnd)
		{
			infoWnd.ShowObstacleCompleted();
		}
	}
	
	public override void ShowPenalizationInfo ( int seconds, int playerIndex, PenaltyFlagColor flagColor )
	{
		if( infoWnd )
		{
			infoWnd.ShowPenalization( seconds, false, flagColor);
		}		
	}
	
	public override void UpdateCourseTime (string time, int playerIndex)
	{
		if(infoWnd)
		{
			infoWnd.UpdateCourseTime(time);
		}
	}
	
	public override void UpdateObstacleTime (string time, int playerIndex)
	{
		if(infoWnd)
		{
			infoWnd.UpdateObstacleTime(time);
		}
	}
	
	public override void UpdatePenalizationsTime (string time, int playerIndex)
	{
		if(infoWnd)
		{
			infoWnd.UpdatePenalizationsTime(time);
		}
	}

    public override void ShowPlayerWin(string message, int playerIndex)
    {
        if (infoWnd)
        {
            infoWnd.ShowVictory(message, GameManager.Instance.GetLocalizedText("WON_UPPER"));
        }
    }
}
