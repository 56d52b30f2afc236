/*
 * Runs either as a count-up chronometer or as a countdown, advanced only when the caller passes
 * elapsed time to Update. When a countdown runs out, the callback fires and Stop resets the timer.
 * Pause and Resume only toggle the active flag, so accumulated time is kept.
 */
using UnityEngine;

public class Timer
{
	private bool countdown = false;
	private bool chronometerActive = false;
	private float time;
	private float countdownTime;
	float _currentCdTime;

	private GameNotification delegateFunc;

	public Timer()
	{ }

	public Timer(GameNotification delegateFunc)
		: this()
	{
		this.delegateFunc = delegateFunc;
	}

	public void Update(float elapsedTime)
	{
		if (chronometerActive)
		{
			if (countdown)
			{
				// The countdown uses the absolute elapsed time, clamped to the range 0 to
				// countdownTime.
				_currentCdTime += Mathf.Abs(elapsedTime);
				_currentCdTime = Mathf.Clamp(_currentCdTime, 0, countdownTime);

				// A negative step makes time report the amount used instead of the amount left.
				// For a 10 second countdown, 3 seconds used gives 7 with positive steps and 3 with
				// negative ones.
				if (elapsedTime < 0)
					time = _currentCdTime;
				else
					time = countdownTime - _currentCdTime;

				// The callback runs before Stop, which clears the countdown mode and sets time to
				// 0.
				if (countdownTime - _currentCdTime <= 0)
				{
					time = 0.0f;
					countdownFinished();
					Stop();
				}
			}
			else
			{
				time += elapsedTime;
				// In chronometer mode, negative steps can lower the time but never below zero.
				time = Mathf.Max(time, 0);
			}

		}
	}

	/// <summary>
	/// Leaves the countdown flag unchanged, so it starts a plain chronometer only when no countdown
	/// is running.
	/// </summary>
	public void StartTime()
	{
		time = 0;
		chronometerActive = true;
	}

	public float GetElapsed()
	{
		return time;
	}

	public string GetTimeElapsedString()
	{
		return FormatTime.timeSecondsToString(time);
	}

	public void Stop()
	{
		chronometerActive = false;
		countdown = false;
		time = 0;
	}

	public void Pause()
	{
		chronometerActive = false;
	}

	public void Resume()
	{
		chronometerActive = true;
	}

	public void StartCountdown(float countdownTime)
	{
		// Time starts at the full countdown and falls as Update is called.
		time = this.countdownTime = countdownTime;
		_currentCdTime = 0;
		countdown = true;
		chronometerActive = true;
	}

	protected void countdownFinished()
	{
		// With no callback, a countdown simply ends silently.
		if (delegateFunc != null)
			delegateFunc();
	}


	/// <summary>
	/// Returns a <see cref="System.String"/> that represents the current <see cref="Timer"/>.
	/// </summary>
	/// <returns>A <see cref="System.String"/> that represents the current <see cref="Timer"/>.</returns>
	public override string ToString()
	{
		return FormatTime.timeSecondsToString(time);
	}
}
