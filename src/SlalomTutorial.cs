using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A tutorial: plays the wheelchair along its trajectory and shows its timed subtitles,
/// at the speed of the tutorial (play, pause, forward and rewind).
/// TutorialMatchControl restarts it, plays it and is told when it has finished.
/// </summary>
public class SlalomTutorial : MonoBehaviour
{
	/// <summary>
	/// Trajectory that moves the wheelchair (its Target).
	/// </summary>
	public WheelchairAnimation TrajectoryAnimation;

	/// <summary>
	/// XML file with the subtitles of the tutorial (read by Utils.GetSubtitlesFromXml),
	/// relative to the game's folder.
	/// </summary>
	public string SubtitlesFile;

	private TutorialMatchControl matchControl;
	private List<TimedMessage> subtitles;

	// Time of the tutorial, shared with the game info to show the subtitles
	private Timer timer = new Timer();
	private bool started = false;
	private bool finished = false;
	private bool listening = false;
	private bool rewinding = false;

	void Update()
	{
		if(!started || finished)
			return;

		float elapsedTime = Time.deltaTime * GameManager.Instance.GetGameSpeed();
		if(elapsedTime == 0)
			return;

		float previous = timer.GetElapsed();
		timer.Update(elapsedTime);
		if(TrajectoryAnimation)
			TrajectoryAnimation.UpdateAnimation(elapsedTime);

		updateSubtitles(previous, timer.GetElapsed());
	}

	public void Play(TutorialMatchControl control)
	{
		matchControl = control;

		if(subtitles == null)
			loadSubtitles();

		if(TrajectoryAnimation)
		{
			if(!listening)
			{
				TrajectoryAnimation.PathCompleted += trajectory_Completed;
				listening = true;
			}
			TrajectoryAnimation.Play();
		}

		timer.StartTime();
		started = true;
		finished = false;

		//Los subtitulos del inicio
		updateSubtitles(-1.0f, 0.0f);
	}

	public void Pause()
	{
		if(TrajectoryAnimation)
			TrajectoryAnimation.Pause();
		timer.Pause();
	}

	public void Resume()
	{
		if(!started)
			return;

		finished = false;
		if(TrajectoryAnimation)
			TrajectoryAnimation.Resume();
		timer.Resume();
	}

	public void Restart()
	{
		started = false;
		finished = false;
		timer.Stop();

		if(subtitles != null)
		{
			for(int i = 0; i < subtitles.Count; i++)
				subtitles[i].Showed = false;
		}

		if(TrajectoryAnimation)
		{
			if(!TrajectoryAnimation.IsInitialized)
				TrajectoryAnimation.BuildTrajectory();
			TrajectoryAnimation.Restart();
		}

		if(matchControl && matchControl.GameInfo)
			matchControl.GameInfo.HideCurrentGuide(0);
	}

	private void loadSubtitles()
	{
		subtitles = new List<TimedMessage>();
		if(string.IsNullOrEmpty(SubtitlesFile))
			return;

		string path = SubtitlesFile;
		if(!Path.IsPathRooted(path))
			path = Path.Combine(System.AppContext.BaseDirectory, path);

		try {
			subtitles = Utils.GetSubtitlesFromXml(path);
		} catch (System.Exception e) {
			Debug.Log("Subtitles not loaded: " + path + " " + e.Message);
		}
		subtitles.Sort(new TimedMessageComparer());
	}

	/// <summary>
	/// Shows the subtitles whose start time was reached between previous and current time
	/// (or, when rewinding, the ones whose showing time was entered again). When the tutorial
	/// turns round, the subtitles on screen are shown again to count towards the other end of their span.
	/// </summary>
	private void updateSubtitles(float previous, float current)
	{
		if(matchControl == null || matchControl.GameInfo == null || subtitles == null)
			return;

		bool turned = (current < previous) != rewinding;
		rewinding = current < previous;
		TimedMessage message;
		if(current > previous)
		{
			for(int i = 0; i < subtitles.Count; i++)
			{
				message = subtitles[i];
				if(!message.Showed && message.StartTime <= current)
				{
					message.Showed = true;
					if(message.ShowingTime <= 0 || current < message.StartTime + message.ShowingTime)
					{
						matchControl.GameInfo.ShowInfoText(message, timer);
						if(message.PauseGame)
							matchControl.Pause();
					}
				}
				else if(turned && message.Showed && current < message.StartTime + message.ShowingTime)
				{
					matchControl.GameInfo.ShowInfoText(message, timer);
				}
			}
		}
		else
		{
			for(int i = 0; i < subtitles.Count; i++)
			{
				message = subtitles[i];
				if(message.StartTime >= current)
				{
					message.Showed = false;
				}
				else if(current < message.StartTime + message.ShowingTime &&
				        (turned || previous >= message.StartTime + message.ShowingTime))
				{
					matchControl.GameInfo.ShowInfoText(message, timer);
				}
			}
		}
	}

	private void trajectory_Completed()
	{
		if(!started)
			return;

		finished = true;
		timer.Pause();

		TutorialGameInfo info = matchControl.GameInfo as TutorialGameInfo;
		if(info)
			info.TutorialFinished();
		matchControl.TutorialFinished();
	}
}
