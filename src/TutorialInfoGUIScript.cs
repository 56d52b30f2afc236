/*
 * Runs the tutorial's on-screen overlay. Start finds each control by its path under this window,
 * along with the scene's TutorialMatchControl, then hides the notifications. Show methods display
 * a disqualification, a victory, a penalty flag, the obstacle-cleared image, info text or
 * time-frame highlights, and set a matching countdown. Update runs each countdown down by frame
 * time scaled by GameSpeed and TutorialSpeed, and calls the matching Hide method once it drops
 * below zero. The play, forward and rewind buttons read the match state and TutorialSpeed to
 * pause, resume, restart or change playback. The penalization and obstacle time groups are
 * optional, and the methods that touch them check for null.
 */
using UnityEngine;
using Bitverse.Unity.Gui;


/// <summary>
/// Displays information about the player and the competition.
/// </summary>
[RequireComponent(typeof(BitWindow))]
public class TutorialInfoGUIScript : MonoBehaviour
{
    /// <summary>
    /// Display durations are counted in scaled time. Example: with GameSpeed 1 and TutorialSpeed 2,
    /// the 5-second disqualification message lasts 2.5 real seconds.
    /// </summary>
    public float DisqualificationShowedTime = 5.0f;
    public float PenalizationShowedTime = 3.0f;
    public float ObstacleCompleteShowedTime = 2.0f;


    #region GUI Controls
    /// <summary>
    /// Informational window.
    /// </summary>
    private BitWindow    infoWindow;
    
    /// <summary>
	/// Image for disqualification.
	/// </summary>
    private BitPicture  disqualifiedImg;

    /// <summary>
    /// Image for obstacle cleared.
    /// </summary>
    private BitPicture  obstacleClearedImg;

    /// <summary>
    /// Image for obstacle start.
    /// </summary>
    private BitPicture  obstacleStartedImg;
    
    // Image to frame course time
    private BitPicture  courseTimeFrame;
    // Image to frame penalization
    private BitPicture  penalizationTimeFrame;

    // Image to frame obstacle
    private BitPicture  obstacleTimeFrame;


    /// <summary>
    /// Label that show course time.
    /// </summary>
    private BitLabel    courseTime;
    /// <summary>
    /// Label that show penalization time.
    /// </summary>
    private BitLabel    penalizationsTime;
    /// <summary>
    /// Label that show the added penalization time.
    /// </summary>
    private BitLabel    penalizationTimePlus;
    /// <summary>
    /// Label that show obstacle time.
    /// </summary>
    private BitLabel    obstacleTime;
    /// <summary>
    /// Texts to be shown in the informational window.
    /// </summary>
    private BitLabel    infoTextLbl;

    /// <summary>
    /// SubTexts to be shown in the informational window.
    /// </summary>
    private BitLabel    subInfoTextLbl;

    // Controls for time
    private BitButton   playBt;
    private BitButton   fwdBt;
    private BitButton   rwdBt;

    // group that contains all relevant info text labels
    private BitGroup    infoTextGroup;

    // group that contains the penalty flags
    private BitGroup    flagsGroup;

    // Image for red penalty flag.
    private BitPicture  flagRedImg;

    // Image for white penalty flag.
    private BitPicture  flagWhiteImg;
    #endregion

    /// <summary>
    /// Update and the three button handlers read CurrentState from this without a null check, so a
    /// TutorialMatchControl must be present in the scene.
    /// </summary>
    private TutorialMatchControl matchControl;

    // Time that the disqualification message will be showed
    private float       disqualifiedTime = 0.0f;

    // Time that the penalization will be showed
    private float       penalizationTime = 0.0f;

    // Time that the obstacle complete message will be showed
    private float       obstacleCompleteTime = 0.0f;

    // Time that the message will be shown
    private float       infoTextTime = 0.0f;

    // Time to highlight times on game time period
    private float       highlightTime = 0.0f;

    // Penalization time being shown
    private float       penalizationAccumulated = 0.0f;

    // says if player is being currently penalized.
    private bool        isBeingPenalized = false;


    /// <summary>
    /// Called on the first execution of the script.
    /// </summary>
	private void Start()
    {
        matchControl = FindObjectOfType( typeof( TutorialMatchControl ) ) as TutorialMatchControl;

        // RequireComponent keeps a BitWindow on this object, so this lookup finds one.
        infoWindow = gameObject.GetComponent<BitWindow>();

        // searches GUI objects and save the information accessible
        disqualifiedImg = transform.FindChild( "Obstacle notification group/Disqualified img" ).GetComponent<BitPicture>();
        obstacleClearedImg = transform.FindChild( "Obstacle notification group/Obstacle cleared img" ).GetComponent<BitPicture>();
        obstacleStartedImg = transform.FindChild( "Obstacle notification group/Obstacle started img" ).GetComponent<BitPicture>();

        courseTimeFrame = transform.FindChild( "Group Time/Course time frame" ).GetComponent<BitPicture>();
        courseTime = transform.FindChild( "Group Time/Course Time" ).GetComponent<BitLabel>();
        
        // Without this group, penalizationsTime, penalizationTimePlus and penalizationTimeFrame
        // stay null. The frame is looked up directly under this window, not inside the group.
        if( transform.FindChild( "Penalization Group Time" ) != null )
        {
            penalizationsTime = transform.FindChild( "Penalization Group Time/Penalization Time" ).GetComponent<BitLabel>();
            penalizationTimePlus = transform.FindChild( "Penalization Group Time/Penalization Time Plus" ).GetComponent<BitLabel>();
            penalizationTimeFrame = transform.FindChild( "Penalization time frame" ).GetComponent<BitPicture>();
        }

        // Without this group, obstacleTime and obstacleTimeFrame stay null, and UpdateObstacleTime
        // and the highlight methods skip them.
        if( transform.FindChild( "Obstacle Group Time" ) != null )
        {
		    obstacleTime = transform.FindChild( "Obstacle Group Time/Obstacle Time" ).GetComponent<BitLabel>();
            obstacleTimeFrame = transform.FindChild( "Obstacle Group Time/Obstacle time frame" ).GetComponent<BitPicture>();
        }
        
        infoTextLbl = transform.FindChild( "Info text group/Info text lbl" ).GetComponent< BitLabel >();
        subInfoTextLbl = transform.FindChild( "Info text group/SubInfo text lbl" ).GetComponent< BitLabel >();

        playBt = transform.FindChild( "Tutorial Time Control Group/Play Bt" ).GetComponent< BitButton >();
        playBt.MouseUp += playBt_OnClick;

        fwdBt = transform.FindChild( "Tutorial Time Control Group/Fwd Bt" ).GetComponent< BitButton >();
        fwdBt.MouseUp += fwdBt_OnClick;
        
        rwdBt = transform.FindChild( "Tutorial Time Control Group/Rwd Bt" ).GetComponent< BitButton >();
        rwdBt.MouseUp += rwdBt_OnClick;

        infoTextGroup = transform.FindChild( "Info text group" ).GetComponent< BitGroup >();

        flagsGroup = transform.FindChild( "Flags group" ).GetComponent< BitGroup >();
        flagRedImg = transform.FindChild( "Flags group/Red Flag img" ).GetComponent< BitPicture >();
        flagWhiteImg = transform.FindChild( "Flags group/White Flag img" ).GetComponent< BitPicture >();

        // Translation runs once here, before any runtime text is set. Messages passed in later are
        // shown as given.
        localizeControls();
        HideControls();

    }
   
    private void localizeControls()
    {
        BitLabel[] labels = GetComponentsInChildren< BitLabel >();

        if( labels != null )
        {
            for( int i = 0; i < labels.Length; i++ )
            {
                // Every label's current text is passed to GetLocalizedText, empty ones included.
                labels[i].Content.text = GameManager.Instance.GetLocalizedText( labels[i].Content.text );
            }
        }
    }

#region Message updates

    /// <summary>
    /// Called once per frame.
    /// </summary>
    private void Update()
    {
        // A positive value means the message is showing. Mathf.Abs keeps the countdown running
        // down while the tutorial plays backwards at a negative TutorialSpeed.
        if( disqualifiedTime > 0.0f )
        {
            disqualifiedTime -= Mathf.Abs( Time.deltaTime * GameManager.Instance.GameSpeed * GameManager.Instance.TutorialSpeed );
            
            if( disqualifiedTime < 0.0f )
            {
                HideDisqualification();
            }
        }

        // The penalty countdown is gated by isBeingPenalized, which HidePenalization and
        // RestartGUI clear, rather than by its sign.
        if( isBeingPenalized )
        {
            penalizationTime -= Mathf.Abs( Time.deltaTime * GameManager.Instance.GameSpeed * GameManager.Instance.TutorialSpeed );
            
            if( penalizationTime < 0.0f )
            {
                HidePenalization();
            }
        }

        if( obstacleCompleteTime > 0.0f )
        {
            obstacleCompleteTime -= Mathf.Abs( Time.deltaTime * GameManager.Instance.GameSpeed * GameManager.Instance.TutorialSpeed );
            
            if( obstacleCompleteTime < 0.0f )
            {
                HideObstacleComplete();
            }
        }

        if( infoTextTime > 0.0f )
        {
            // infoTextTime is shared by the main and sub info labels, so one expiry hides both
            // through HideInfoMessage.
            infoTextTime -= Mathf.Abs( Time.deltaTime * GameManager.Instance.GameSpeed * GameManager.Instance.TutorialSpeed );
                
            if( infoTextTime < 0.0f )
            {
                HideInfoMessage();
                infoTextTime = 0.0f;
            }
        }

        if( highlightTime > 0.0f )
        {
            // When this expires, all highlight frames are hidden at once, whichever ones
            // HighlightTimes turned on.
            highlightTime -= Mathf.Abs( Time.deltaTime * GameManager.Instance.GameSpeed * GameManager.Instance.TutorialSpeed );
            
            if( highlightTime < 0.0f )
            {
                HideHighlights();
                highlightTime = 0.0f;
            }
        }
        
        // The play button's caption follows the match state each frame, matching what
        // playBt_OnClick will do. While playing faster than ×1 in either direction it reads
        // "Play", because a click resumes. The captions are fixed literals and are not localized.
        if( matchControl.CurrentState == TutorialMatchStates.Playing )
        {
            if( Mathf.Abs( GameManager.Instance.TutorialSpeed ) > 1 )
            {
                playBt.Content.text = "Play";
            }
            else
            {
                playBt.Content.text = "Pause";
            }
        }
        else if( matchControl.CurrentState == TutorialMatchStates.Paused )
        {
            playBt.Content.text = "Play";
        }
        else if( matchControl.CurrentState == TutorialMatchStates.Finished )
        {
            playBt.Content.text = "Restart";
            
        }
    }
    #endregion

    public void RestartGUI()
    {
        // The penalty flag is cleared first, so Update stops counting down a penalty that
        // HideControls has hidden.
        isBeingPenalized = false;
	    HideControls();
    }

    /// <summary>
    /// Hides every notification and highlight and resets the play caption. The countdown values are
    /// left as they were.
    /// </summary>
    public void HideControls()
    {
        disqualifiedImg.Visible = false;
        obstacleClearedImg.Visible = false;
        obstacleStartedImg.Visible = false;

        flagsGroup.Visible = false;
        infoTextLbl.Visible = false;
        subInfoTextLbl.Visible = false;
        infoTextGroup.Visible = false;

        if( penalizationTimePlus != null )
        {
            penalizationTimePlus.Visible = false;
        }

        HideHighlights();

        playBt.Content.text = "Play";
    }

    public void ShowDisqualification( string message )
	{
        // Uses the Inspector's DisqualificationShowedTime as the display time.
        ShowDisqualification( message, DisqualificationShowedTime );
	}
    public void ShowDisqualification( string message, float time )
    {
        // Other notification images are hidden first, so only the disqualification image shows.
        obstacleClearedImg.Visible = false;
        flagsGroup.Visible = false;
        obstacleStartedImg.Visible = false;

        subInfoTextLbl.Visible = true;
        subInfoTextLbl.Content.text = message;

        // The message label is always made visible, but the group around it is shown only for
        // non-empty text.
        if( message != string.Empty )
        {
            infoTextGroup.Visible = true;
        }

        disqualifiedImg.Visible = true;

        disqualifiedTime = time; 
    }

    /// <summary>
    /// Two-text form: the reason goes to the sub label and the additional info to the main label.
    /// The group is shown if either text is non-empty.
    /// </summary>
    public void ShowDisqualification( string reason, string aditionalInfo )
    {
        infoTextLbl.Visible = true;
        infoTextLbl.Content.text = aditionalInfo;

        subInfoTextLbl.Visible = true;
        subInfoTextLbl.Content.text = reason;

        if( reason != string.Empty || aditionalInfo != string.Empty )
        {
            infoTextGroup.Visible = true;
        }

        disqualifiedImg.Visible = true;
        disqualifiedTime = DisqualificationShowedTime;
    }

    /// <summary>
    /// Same as the two-text form, except the caller sets how long the message stays.
    /// </summary>
    public void ShowDisqualification( string reason, string aditionalInfo, float time )
    {
        infoTextLbl.Visible = true;
        infoTextLbl.Content.text = aditionalInfo;

        subInfoTextLbl.Visible = true;
        subInfoTextLbl.Content.text = reason;

        if( reason != string.Empty || aditionalInfo != string.Empty )
        {
            infoTextGroup.Visible = true;
        }

        disqualifiedImg.Visible = true;
        disqualifiedTime = time;
    }
    
    /// <summary>
    /// Uses the disqualification countdown to expire the texts, but the obstacle-cleared image has
    /// its own shorter timer. Example: with defaults, the image goes after 2 scaled seconds and the
    /// texts after 5.
    /// </summary>
    public void ShowVictory( string reason, string aditionalInfo )
    {
        infoTextLbl.Visible = true;
        infoTextLbl.Content.text = aditionalInfo;

        subInfoTextLbl.Visible = true;
        subInfoTextLbl.Content.text = reason;

        if( reason != string.Empty || aditionalInfo != string.Empty )
        {
            infoTextGroup.Visible = true;
        }

        obstacleClearedImg.Visible = true;
        ShowObstacleCompleted();

        disqualifiedTime = DisqualificationShowedTime;
    }

    /// <summary>
    /// Also hides both info labels and their group, so a running info message disappears with the
    /// disqualification.
    /// </summary>
    public void HideDisqualification()
    {
        infoTextLbl.Visible = false;
        subInfoTextLbl.Visible = false;
        infoTextGroup.Visible = false;
        disqualifiedImg.Visible = false;

        disqualifiedTime = 0.0f;
    }

    public void ShowDisqualificationReason( string reason, string aditionalInfo )
    {
    }
    
    public void HideDisqualificationReason()
    {
    }

    /// <summary>
    /// A time of zero turns off the automatic hide, so the message stays until a Hide method runs.
    /// Any pending timed hide is cancelled.
    /// </summary>
    public void ShowInfoMessage( string message )
    {
        infoTextLbl.Visible = true;
        infoTextLbl.Content.text = message;

        if( message != string.Empty )
        {
            infoTextGroup.Visible = true;
        }

        infoTextTime = 0.0f;
    }


    /// <summary>
    /// Same as ShowInfoMessage but writes to the sub label. It also resets the shared timer to
    /// zero.
    /// </summary>
    public void ShowSubInfoMessage( string message )
    {
        subInfoTextLbl.Visible = true;
        subInfoTextLbl.Content.text = message;

        if( message != string.Empty )
        {
            infoTextGroup.Visible = true;
        }

        infoTextTime = 0.0f;
    }

    /// <summary>
    /// Unlike the untimed form, this hides the sub label first, so only the main message shows
    /// until the time runs out.
    /// </summary>
    public void ShowInfoMessage( string message, float time )
    {
        subInfoTextLbl.Visible = false;
        infoTextLbl.Visible = true;
        infoTextLbl.Content.text = message;

        if( message != string.Empty )
        {
            infoTextGroup.Visible = true;
        }

        infoTextTime = time;
    }

    /// <summary>
    /// The timed sub message leaves the main label's visibility as it is. It replaces the shared
    /// expiry for both labels.
    /// </summary>
    public void ShowSubInfoMessage( string message, float time )
    {
        subInfoTextLbl.Visible = true;
        subInfoTextLbl.Content.text = message;

        if( message != string.Empty )
        {
            infoTextGroup.Visible = true;
        }

        infoTextTime = time;
    }

    public void HideInfoMessage()
    {
        infoTextLbl.Visible = false;
        subInfoTextLbl.Visible = false;
        infoTextGroup.Visible = false;

        infoTextTime = 0.0f;
    }

    /// <summary>
    /// The shown amount replaces any earlier value instead of adding to it. Example: passing 5
    /// shows "+ 5". Any colour other than Red shows the white flag.
    /// </summary>
    public void ShowPenalization( int penalizationTime, float showingTime, PenaltyFlagColor flagColor )
    {
        isBeingPenalized = true;
        penalizationAccumulated = penalizationTime;

        this.penalizationTime = showingTime;
        
        if( flagColor == PenaltyFlagColor.Red )
        {
            flagRedImg.Visible = true;
            flagWhiteImg.Visible = false;
        }
        else
        {
            flagRedImg.Visible = false;
            flagWhiteImg.Visible = true;
        }

        flagsGroup.Visible = true;

        if( penalizationTimePlus != null )
        {
            penalizationTimePlus.Text = "+ " + penalizationAccumulated.ToString();
            penalizationTimePlus.Visible = true;
        } 
    }

    /// <summary>
    /// Same as the overload above, using PenalizationShowedTime as the display time.
    /// </summary>
    public void ShowPenalization( int penalizationTime, PenaltyFlagColor flagColor )
    {
        isBeingPenalized = true;
        penalizationAccumulated = penalizationTime;

        this.penalizationTime = PenalizationShowedTime;      

        if( flagColor == PenaltyFlagColor.Red )
        {
            flagRedImg.Visible = true;
            flagWhiteImg.Visible = false;
        }
        else
        {
            flagRedImg.Visible = false;
            flagWhiteImg.Visible = true;
        }

        flagsGroup.Visible = true;

        if( penalizationTimePlus != null )
        {
            penalizationTimePlus.Text = "+ " + penalizationAccumulated.ToString();
            penalizationTimePlus.Visible = true;
        }
    }

    /// <summary>
    /// Clearing isBeingPenalized stops Update's penalty countdown until the next ShowPenalization.
    /// </summary>
    public void HidePenalization()
    {
        flagsGroup.Visible = false;
        penalizationAccumulated = 0f;
        isBeingPenalized = false;

        if( penalizationTimePlus != null )
        {
            penalizationTimePlus.Visible = false;
        }
    }

    /// <summary>
    /// Each call restarts the full ObstacleCompleteShowedTime, even if the image is already
    /// showing.
    /// </summary>
    public void ShowObstacleCompleted()
    {
        obstacleClearedImg.Visible = true;
        obstacleCompleteTime = ObstacleCompleteShowedTime;
    }

    public void HideObstacleComplete()
    {
        obstacleClearedImg.Visible = false;
        obstacleCompleteTime = 0.0f;
    }

    public void ShowObstacleStarted()
    {
    }

    public void UpdateCourseTime( float time )
    {
        // The float overloads format seconds through FormatTime.timeSecondsToString. The string
        // overloads show the text as given.
        courseTime.Content.text = FormatTime.timeSecondsToString( time );
    }

    public void UpdateCourseTime( string time )
    {
        courseTime.Content.text = time;
    }
    
    /// <summary>
    /// The penalization label is optional, so updates are dropped when it was not found at Start.
    /// </summary>
    public void UpdatePenalizationsTime( float time )
    {
        if( penalizationsTime != null )
        {
            penalizationsTime.Content.text = FormatTime.timeSecondsToString( time );
        }
    }
    
    public void UpdatePenalizationsTime( string time )
    {
        if( penalizationsTime != null )
        {
            penalizationsTime.Content.text = time;
        }
    }

    public void UpdateObstacleTime( float time )
    {
        if( obstacleTime != null )
        {
            obstacleTime.Content.text = FormatTime.timeSecondsToString( time );
        }
    }

    public void UpdateObstacleTime( string time )
    {
        if( obstacleTime != null )
        {
            obstacleTime.Content.text = time;
        }
    }
    
    /// <summary>
    /// Each existing frame's visibility is set to the matching flag. The highlight then lasts for
    /// time in scaled seconds; a time of zero turns off the automatic hide.
    /// </summary>
    public void HighlightTimes( bool courseTime, bool penalizationTime, bool obstacleTime, bool cleanPrevious, float time )
    {
        if( cleanPrevious )
        {
            HideHighlights();
        }
    
        // A Unity object tests false when it is null or destroyed, so absent optional frames are
        // skipped.
        if( courseTimeFrame ) { courseTimeFrame.Visible = courseTime; }
        if( obstacleTimeFrame ) { obstacleTimeFrame.Visible = obstacleTime; }
        if( penalizationTimeFrame ) { penalizationTimeFrame.Visible = penalizationTime; }
    
        highlightTime = time;
    }

    public void HideHighlights()
    {
        if( courseTimeFrame ) { courseTimeFrame.Visible = false; }
        if( obstacleTimeFrame ) { obstacleTimeFrame.Visible = false; }
        if( penalizationTimeFrame ) { penalizationTimeFrame.Visible = false; }
    }

    /// <summary>
    /// The faster-than-×1 check must come before the plain Playing case, or a click during fast
    /// playback would pause. Paused resumes, normal Playing pauses, and any other state restarts
    /// the tutorial.
    /// </summary>
    private void playBt_OnClick( object sender, MouseEventArgs e )
    {
        if( matchControl.CurrentState == TutorialMatchStates.Playing &&
            Mathf.Abs( GameManager.Instance.TutorialSpeed ) > 1 )
        {
            matchControl.Resume( true );
        }
        else if( matchControl.CurrentState == TutorialMatchStates.Paused )
        {
            matchControl.Resume( true );
        }
        else if( matchControl.CurrentState == TutorialMatchStates.Playing )
        {
            matchControl.Pause();
        }
        else
        {
            matchControl.RestartTutorial();
            
        }
    }

    private void fwdBt_OnClick( object sender, MouseEventArgs e )
    {
        // Positive speed goes straight to FwdTutorial(2.0f). Zero or negative speed first calls
        // PlayTutorial, so the zero and negative branches do the same thing.
        if( GameManager.Instance.TutorialSpeed != 0 )
        {
            if( GameManager.Instance.TutorialSpeed > 0 )
            {
                GameManager.Instance.FwdTutorial( 2.0f );
            }
            else
            {
                GameManager.Instance.PlayTutorial();
                GameManager.Instance.FwdTutorial( 2.0f );
            }              
        }
        else
        {
            GameManager.Instance.PlayTutorial();
            GameManager.Instance.FwdTutorial( 2.0f );
        }
    }
    
    private void rwdBt_OnClick( object sender, MouseEventArgs e )
    {
        // While playing faster than ×1, PlayTutorial is called before rewinding. A paused match is
        // resumed first. A finished match is played, rewound and then resumed with false. Any
        // other state ignores the click.
        if( matchControl.CurrentState == TutorialMatchStates.Playing )
        {
            if( GameManager.Instance.TutorialSpeed > 1.0f )
            {
                GameManager.Instance.PlayTutorial();
                GameManager.Instance.RewindTutorial( -2.0f );
            }
            else
            {
                GameManager.Instance.RewindTutorial( -2.0f );
            }
        }
        else if( matchControl.CurrentState == TutorialMatchStates.Paused )
        {
            matchControl.Resume( true );
            GameManager.Instance.RewindTutorial( -2.0f );
        }
        else if ( matchControl.CurrentState == TutorialMatchStates.Finished )
        {
            GameManager.Instance.PlayTutorial();
            GameManager.Instance.RewindTutorial( -2.0f );
            matchControl.Resume( false );
        }
    }
}
