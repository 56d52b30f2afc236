using UnityEngine;

//A subtitle of a tutorial: its text, when it shows and for how long, and what it highlights
//(Utils.GetSubtitlesFromXml fills it, the GameInfo classes show it)
[System.Serializable]
public class TimedMessage {

	public string Message;

	public float StartTime;
	public float ShowingTime;

	public bool MarkTotalTime;
	public bool MarkObstacleTime;
	public bool MarkPenalizationTime;

	public bool PauseGame;
	public bool RequiresLocalization;
	public bool UseNextLine;

	public bool ShowGuideLines;
	public int GuideLinesIndex;

	//Penalization shown with the white flag (ShowPenalizationInfo) or the red one (ShowPenalizationInfo5)
	public bool ShowPenalizationInfo;
	public bool ShowPenalizationInfo5;
	public float PenalizationTime;

	public bool ShowDisqualification;

	//Set when the message has been shown; not part of the subtitles
	[HideInInspector]
	public bool Showed;
}
