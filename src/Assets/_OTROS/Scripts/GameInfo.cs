/*
 * Defines a per-player display interface for a match: course, obstacle and penalty times,
 * disqualification and win messages, guide hints and timed info text, each addressed by a player
 * index. Every method here has an empty body, so calling it on this base component does nothing
 * until a derived component overrides it. The window, button and hint-path arrays are set in the
 * Unity inspector for those overrides to use.
 */
using UnityEngine;

public class GameInfo : MonoBehaviour {
	
	protected int nextGuideIndex;
	protected int current;

    public BitWindow[] InfoWindows;
    public OneButtonUI[] OneButtonUIs;
	public StaticGuideLinesPath[] HintPaths;

	/// <summary>
	/// Times arrive already formatted as strings, so an override only displays them and does no
	/// time arithmetic of its own.
	/// </summary>
	public virtual void UpdateCourseTime(string time, int playerIndex) { }
	public virtual void UpdateObstacleTime(string time, int playerIndex) { }
	public virtual void UpdatePenalizationsTime(string time, int playerIndex) { }
	public virtual void ShowDisqualification(string message, int playerIndex) { }
	public virtual void ShowPlayerWin(string message, int playerIndex) { }
	public virtual void ShowDisqualificationReason(string message, int playerIndex) { }
	public virtual void HideDisqualificationReason(int playerIndex) { }
	public virtual void ShowGuide(int index, int playerIndex) { }
	public virtual void HideGuide(int index, int playerIndex) { }
	public virtual void ShowCurrentGuide(int playerIndex) { }
	public virtual void ShowNextGuide(int playerIndex) { }
	public virtual void HideCurrentGuide(int playerIndex) { }
	public virtual void ShowInfoText(string text, int playerIndex) { }
	public virtual void ShowInfoText(string text, float time, int playerIndex) { }
	public virtual void ShowInfoText(TimedMessage message, Timer timer) { }
	public virtual void ShowObstacleCompleted(int playerIndex) { }
	public virtual void ShowPenalizationInfo(int seconds, int playerIndex, PenaltyFlagColor flagColor) { }
	public virtual void HideInfo(int playerIndex) { }
	public virtual void RestartInfo(int playerIndex) { }
}
