/*
 * Drives the in-race heads-up display: Start looks up its child pictures and labels once, and
 * callers then show or hide notices, flags, info messages and times through the public methods.
 * Timed notices set a countdown field, and Update lowers each one by frame time scaled by
 * GameManager.Instance.GameSpeed. It hides the notice when the countdown drops below zero. The
 * disqualified flag gates most Show methods, so while a disqualification is on screen, new info
 * messages, penalties and reasons are ignored until HideDisqualification or RestartGUI clears it.
 */
using UnityEngine;

[RequireComponent(typeof(BitWindow))]
public class InfoGUIScript : MonoBehaviour {
	
	/// <summary>
	/// Display durations in game-speed-scaled seconds; with GameSpeed 2 the 5-second
	/// disqualification clears after 2.5 real seconds.
	/// </summary>
	public float DisqualificationShowedTime 	= 5f;
	public float PenalizationShowedTime 		= 3f;
	public float ObstacleCompleteShowedTime 	= 2f;

	public DisqualifyWindowScript 	DisqualifyWindow;
	/// <summary>
	/// Alternate windows that Start swaps in for two-player qualifying matches; if one is left
	/// unassigned, the regular window stays in use.
	/// </summary>
	public DisqualifyWindowScript	DisqualifyWindowQualifying;
	public FinishWindowScript		FinishWindow;
	public FinishWindowScript		FinishWindowQualifying;
	
	//Controles.
	private BitWindow 		infoWindow;

	//Obstaculos.
	private	BitPicture 			disqualifiedImg;
	private	BitPicture 			obstacleClearedImg;
	private	BitPicture 			obstacleStartedImg;
	
	private	float 				disqualifiedTime;
	private	float 				obstacleCompleteTime;
	
	//Tiempos.
	private	BitLabel			courseTime;
	private	BitLabel			penalizationsTime;
	private	BitLabel			penalizationTimePlus;
	private	BitLabel			obstacleTime;
	
	//Info texts.
	private	BitLabel			infoTextLbl;
	private	BitPicture			infoTextImg;
	private	float 				infoTextTime;
	
	//Disqualification.
	private	BitLabel			disqualificationTextLbl;
	private	BitLabel			bottomInfoTextLbl;
	private	BitLabel			bottomSubinfoTextLbl;
	private	BitGroup			bottomInfoTextGroup;
	
	/// <summary>
	/// True from ShowDisqualification until its countdown expires or HideDisqualification or
	/// RestartGUI clears it.
	/// </summary>
	private	bool 				disqualified;
	
	//Penalizations
	private	float 				penalizationTime;
	/// <summary>
	/// Sum of the penalty amounts received during one penalty display; HidePenalization resets it.
	/// </summary>
	private	float 				penalizationAccumulated;
	private	bool 				isBeingPenalized;
	
	private	BitGroup 			flagsGroup;
	private	BitPicture 			flagRedImg;
	private	BitPicture 			flagWhiteImg;

	private void Start(){
		
		// The swap must happen before any Show call, since ShowDisqualification and ShowVictory
		// use whichever window is assigned here.
		if(GameManager.Instance.CurrentState == GameManager.GameStates.TwoPlayersQualifyingMatch){
			if(DisqualifyWindowQualifying != null){
				DisqualifyWindow = DisqualifyWindowQualifying;
			}
			if(FinishWindowQualifying != null){
				FinishWindow = FinishWindowQualifying;
			}
		}
		
		infoWindow = gameObject.GetComponent<BitWindow>();
		
		// Each lookup fails with a null reference if the named child path is missing, so these
		// children are required; only the penalization and obstacle time groups below are
		// optional.
		disqualifiedImg 	= transform.FindChild("Obstacle notification group/Disqualified img").GetComponent<BitPicture>();
		obstacleClearedImg 	= transform.FindChild("Obstacle notification group/Obstacle cleared img").GetComponent<BitPicture>();
		obstacleStartedImg 	= transform.FindChild("Obstacle notification group/Obstacle started img").GetComponent<BitPicture>();

		courseTime			= transform.FindChild("Group Time/Course Time").GetComponent<BitLabel>();

		// When these groups are absent the fields stay null, and every later use of them checks
		// for that.
		if(transform.FindChild("Penalization Group Time") != null){
			penalizationsTime	 = transform.FindChild("Penalization Group Time/Penalization Time").GetComponent<BitLabel>();
			penalizationTimePlus = transform.FindChild("Penalization Group Time/Penalization Time Plus").GetComponent<BitLabel>();
		}
		if(transform.FindChild("Obstacle Group Time") != null){
			obstacleTime = transform.FindChild("Obstacle Group Time/Obstacle Time").GetComponent<BitLabel>();
		}
		
		
		infoTextLbl			= transform.FindChild("Info text group/Info text lbl").GetComponent<BitLabel>();
		infoTextImg			= transform.FindChild("Info text group/Backgrownd info text img").GetComponent<BitPicture>();
		
		disqualificationTextLbl	= transform.FindChild("Info text group/Disqualification text lbl").GetComponent<BitLabel>();
		
		bottomInfoTextLbl = transform.FindChild("Bottom Info text group/Bottom Info text lbl").GetComponent<BitLabel>();
		bottomSubinfoTextLbl = transform.FindChild("Bottom Info text group/Bottom Subinfo text lbl").GetComponent<BitLabel>();
		
		bottomInfoTextGroup = transform.FindChild("Bottom Info text group").GetComponent<BitGroup>();
		
		flagsGroup 		= transform.FindChild("Flags group").GetComponent<BitGroup>();
		flagRedImg 		= transform.FindChild("Flags group/Red Flag img").GetComponent<BitPicture>();
		flagWhiteImg 	= transform.FindChild("Flags group/White Flag img").GetComponent<BitPicture>();

		// Localization runs before hiding, so every label, visible or not, has its key replaced by
		// translated text.
		localizeControls();
		HideControls();
	}
	
	private void localizeControls(){
		
		// Treats each child label's current text as a lookup key and overwrites it with the
		// translation, so this must run only once; a second pass would look up already translated
		// text.
		BitLabel[] labels = GetComponentsInChildren<BitLabel>();
		if(labels != null){
			for(int k = 0; k < labels.Length; k++){
				labels[k].Content.text = GameManager.Instance.GetLocalizedText(labels[k].Content.text);
			}
		}
	}
	
	private void Update(){
		//Disqualified
		if(disqualified){
			disqualifiedTime -= Time.deltaTime * GameManager.Instance.GameSpeed;
			
			// Testing below zero rather than at zero means the hide happens on the first frame
			// past the full duration.
			if(disqualifiedTime < 0f){
				HideDisqualification();
			}
		}
		
		//Penalization
		if(isBeingPenalized){
			penalizationTime -= Time.deltaTime * GameManager.Instance.GameSpeed;;
			
			if(penalizationTime < 0f ){
				HidePenalization();
			}
		}
		
		//Obstacle complete
		if(obstacleCompleteTime > 0f){
			obstacleCompleteTime -= Time.deltaTime * GameManager.Instance.GameSpeed;;
			if(obstacleCompleteTime < 0f){
				HideObstacleComplete();
			}
		}
		
		//Info text
		if(infoTextTime > 0f){
			infoTextTime -= Time.deltaTime * GameManager.Instance.GameSpeed;
			if(infoTextTime < 0f){
				HideInfoMessage();
				infoTextTime = 0f;
			}
		}
	}
	
	/// <summary>
	/// Clears both state flags before hiding, so the next disqualification or penalty starts a
	/// fresh countdown instead of being ignored or added to the old total.
	/// </summary>
	public void RestartGUI(){
		disqualified   = false;
		isBeingPenalized = false;
		HideControls();
	}
	
	public void HideControls(){
		disqualifiedImg.Visible 		= false;
		obstacleClearedImg.Visible 		= false;
		obstacleStartedImg.Visible 		= false;
		
		infoTextImg.Visible				= false;
		infoTextLbl.Visible				= false;
		disqualificationTextLbl.Visible	= false;
		
		if(penalizationTimePlus != null){
			penalizationTimePlus.Visible = false;
		}
		
		bottomInfoTextGroup.Visible	= false;
		
		flagsGroup.Visible = false;
	}
	
	public void ShowDisqualification(string reason){
		// Repeated calls while already disqualified do nothing, so the window is activated once
		// and the countdown is not restarted.
		if(disqualified == false){
			
			obstacleClearedImg.Visible = false;
			flagsGroup.Visible = false;
			obstacleStartedImg.Visible = false;
			disqualifiedImg.Visible = false;
			
			if(DisqualifyWindow != null){
				DisqualifyWindow.ActivateWindow(reason);
			}
			
			disqualifiedTime = DisqualificationShowedTime;
			disqualified = true;

			bottomInfoTextGroup.Visible = false;
		}
	}
	
	/// <summary>
	/// Shows the cleared notice on its timed countdown, hides the bottom reason text and opens the
	/// finish window with empty text.
	/// </summary>
	public void ShowVictory(string reason, string aditionalInfo){
		
		obstacleClearedImg.Visible = true;
		
		ShowObstacleCompleted();
		bottomInfoTextGroup.Visible = false;
		FinishWindow.ActivateWindow(string.Empty);
	}
	
	public void HideDisqualification(){
		infoTextLbl.Visible = false;
		infoTextImg.Visible = false;
		disqualificationTextLbl.Visible = false;
		disqualifiedImg.Visible = false;
		
		disqualifiedTime = 0f;
		disqualified = false;
	}
	
	/// <summary>
	/// Ignored once disqualified; the additional info goes on the main bottom label and the reason
	/// goes on the sub label.
	/// </summary>
	public void ShowDisqualificationReason(string reason, string aditionalInfo){
		if(disqualified == false){
			bottomInfoTextLbl.Content.text = aditionalInfo;
			bottomSubinfoTextLbl.Content.text = reason;
			bottomInfoTextGroup.Visible = true;
			disqualifiedImg.Visible = true;
		}
	}
	
	public void HideDisqualificationReason(){
		bottomInfoTextGroup.Visible = false;
		disqualifiedImg.Visible = false;
	}
	
	public void ShowInfoMessage(string message){
		if(disqualified == false){
			infoTextLbl.Visible = true;
			infoTextImg.Visible = true;
			
			infoTextLbl.Content.text = message;
			infoTextTime = 0f;
		}
	}
	
	public void ShowInfoMessage(string message, float time){
		if(disqualified == false){
			infoTextLbl.Visible = true;
			infoTextImg.Visible = true;
			
			infoTextLbl.Content.text = message;
			infoTextTime = time;
		}
	}
	
	public void HideInfoMessage(){
		infoTextLbl.Visible = false;
		infoTextImg.Visible = false;
		infoTextTime = 0f;
	}
	
	/// <summary>
	/// The first penalty in a display window starts the countdown and sets the total; later ones
	/// before it expires only add to the total and do not restart the timer. Example:
	/// ShowPenalization(4, false, Red) and then ShowPenalization(3, false, White) one second later
	/// show "+ 7" with the white flag, and both hide PenalizationShowedTime seconds after the first
	/// call.
	/// </summary>
	public void ShowPenalization(int time, bool showPreviousText, PenaltyFlagColor flagColor){
		if(disqualified == false){
			if(isBeingPenalized == false){
				isBeingPenalized 		= true;
				penalizationAccumulated = time;
				penalizationTime 		= PenalizationShowedTime;
			} else {
				penalizationAccumulated += time;
			}
			
			if(flagColor == PenaltyFlagColor.Red){
				flagRedImg.Visible = true;
				flagWhiteImg.Visible = false;
			}else{
				flagRedImg.Visible = false;
				flagWhiteImg.Visible = true;
			}
			flagsGroup.Visible = true;

			// Passing true for showPreviousText stops the plus label from being updated or shown,
			// while the flag still appears.
			if(showPreviousText == false){
				if(penalizationTimePlus != null){
					penalizationTimePlus.Text = "+ "+ penalizationAccumulated.ToString();
					penalizationTimePlus.Visible = true;
				}
			}

		}
	}
	
	public void HidePenalization(){
		flagsGroup.Visible = false;
		
		penalizationAccumulated = 0f;
		isBeingPenalized = false;
		
		// While disqualified, the plus label is left as it is.
		if(disqualified == false){
			if(penalizationTimePlus != null){
				penalizationTimePlus.Visible = false;
			}
		}
	}
	
	public void ShowObstacleCompleted(){
		obstacleClearedImg.Visible = true;
		obstacleCompleteTime = ObstacleCompleteShowedTime;
	}
	
	public void HideObstacleComplete(){
		obstacleClearedImg.Visible = false;
		obstacleCompleteTime = 0f;
	}
	
	public void ShowObstacleStarted(){
		
	}
	
	
	/// <summary>
	/// The float overloads format seconds through FormatTime; the string overloads write the given
	/// text unchanged.
	/// </summary>
	public void UpdateCourseTime(float time){
		courseTime.Content.text = FormatTime.timeSecondsToString(time);
	}
	
	public void UpdateCourseTime(string time){
		courseTime.Content.text = time;
	}

	/// <summary>
	/// This label may be null when its group is absent, and then the call does nothing.
	/// </summary>
	public void UpdatePenalizationsTime(float time){
		if(penalizationsTime != null){
			penalizationsTime.Content.text = FormatTime.timeSecondsToString(time);
		}
	}
	
	public void UpdatePenalizationsTime(string time){
		if(penalizationsTime != null){
			penalizationsTime.Content.text = time;
		}
	}
	
	public void UpdateObstacleTime(float time){
		if(obstacleTime != null){
			obstacleTime.Content.text = FormatTime.timeSecondsToString(time);
		}
	}
	
	public void UpdateObstacleTime(string time){
		if(obstacleTime != null){
			obstacleTime.Content.text = time;
		}
	}

}
