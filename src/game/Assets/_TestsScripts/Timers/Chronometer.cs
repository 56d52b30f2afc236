/*
 * Drives a Timer from Unity's frame loop, scaling each frame's delta time by a multiplier that by
 * default follows the game speed and the accessibility speed. It forwards the Timer's
 * countdown-finished notification as the OnCountdownFinished event, and the public methods pass
 * straight through to the Timer.
 */
using UnityEngine;

public class Chronometer : MonoBehaviour
{
	protected Timer timerObject;
	
	[SerializeField]
	private bool syncWithGameSpeed = true;
	[SerializeField]
	private bool syncWithAccessibilityGameSpeed = true;
	[SerializeField]
	private float multiplier = 1.0f;
	
	public bool SyncWithGameSpeed
	{
		get
		{
			return syncWithGameSpeed;
		}
		set
		{
			syncWithGameSpeed = value;
		}
	}
	
	public bool SyncWithAccessibilityGameSpeed
	{
		get
		{
			return syncWithAccessibilityGameSpeed;
		}
		set
		{
			syncWithAccessibilityGameSpeed = value;
		}
	}
	
	public float Multiplier
	{
		get
		{
			return multiplier;
		}
		set
		{
			multiplier = value;
		}
	}
	
	public event CountdownFinished OnCountdownFinished;
		
	public void StartTime() {
		timerObject.StartTime();
	}
	
	#region Unity Methods
	void Awake()
	{
		// Created in Awake, ahead of Start and Update, so every wrapper method below relies on
		// Awake having run.
		timerObject = new Timer( new GameNotification(this.countdownFinished) );
	}		
	
	protected virtual void Update()
	{
		if(syncWithGameSpeed) {
			// Overwritten each frame while syncing, so a value set through Multiplier holds only
			// when syncWithGameSpeed is false. For example, GameSpeed 1.5 and accessibility speed
			// 0.5 give 0.75, so a 0.02 s frame advances the timer 0.015 s.
			multiplier = GameManager.Instance.GameSpeed;
			
			if(syncWithAccessibilityGameSpeed) {			
				multiplier *= GameManager.Instance.AccesibilityGameSpeed;
			}
		}
		
		// Updates de timer!
		timerObject.Update(Time.deltaTime*multiplier);
	}
	#endregion	
	
	#region Public Methods
	public float GetElapsed() {
		return timerObject.GetElapsed();
	}
	
	public string GetTimeElapsedString() {
		return timerObject.GetTimeElapsedString();
	}
	
	public void Stop() {
		timerObject.Stop();
	}
	
	public void Pause() {
		timerObject.Pause();
	}
	
	public void Resume() {
		timerObject.Resume();
	}
	
	public void StartCountdown(float countdownTime) {
		timerObject.StartCountdown(countdownTime);
	}
	#endregion	
	
	#region Private Methods
	protected void countdownFinished() {
		// Null when nothing is subscribed; the event passes this Chronometer as its argument.
		if(OnCountdownFinished != null) {
			OnCountdownFinished(this);
		}
	}
	
	override public string ToString ()
	{
		return timerObject.GetTimeElapsedString();
	}
	#endregion
}
