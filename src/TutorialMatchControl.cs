/*
 * Runs the tutorial mode as a state machine, choosing a SlalomTutorial by
 * GameManager.Instance.SelectedTutorial. Entering Intro resets obstacles, timers and the camera.
 * The next Update plays the chosen tutorial and pauses it at once, leaving the match in Paused
 * until Resume is called. Timers are TutorialChronometer components. Obstacle checks,
 * disqualification and penalties are left to the tutorial, so these overrides are no-ops or
 * pass-throughs.
 */
using UnityEngine;

/// <summary>
/// Reglas especificas de una competencia en el Tutorial
/// 
/// </summary>
public class TutorialMatchControl : MatchControl
{
	private TutorialMatchStates currentState;
	public FollowCamera PlayerCamera;
	public WheelchairController PlayerController;
	public SlalomTutorial[] Tutorials;
	private SlalomTutorial currentTutorial;

    private BaseObstacleObject currentObstacle;

    public TutorialMatchStates CurrentState
	{
		get { return currentState; }
	}

	#region Metodos especificos de cada modo de de juego

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();

		GameManager.Instance.PlayTutorialsMusic();
		ChangeState(TutorialMatchStates.Intro);
	}

	protected override void Update()
	{
		base.Update();

		// Intro lasts one frame: the tutorial is started and paused straight away, so
		// currentTutorial must already have been chosen in ChangeState.
		if (currentState == TutorialMatchStates.Intro)
		{
			PlayerCamera.Snap();
			currentTutorial.Play(this);
			currentTutorial.Pause();
			ChangeState(TutorialMatchStates.Paused);
		}
	}

	protected override void restartObstacles()
	{
        BaseObstacleObject obstacleObj;
        // Obstacles without a BaseObstacleObject are skipped.
        for (int i = 0;i< Obstacles.Length;i++)
        {
            obstacleObj = Obstacles[i].GetComponent<BaseObstacleObject>();
            if(obstacleObj != null)
            {
                obstacleObj.Restart();
            }
        }
	}

	public override FollowCamera GetCamera(int playerIndex)
	{
		return PlayerCamera;
	}

	public override void SetCameraObstacle(BaseObstacleObject obstacleObject)
	{
		if (PlayerCamera != null)
        {
            // Remembers which obstacle set the camera, so the obstacle overload of RestartCamera
            // resets only for that obstacle.
            currentObstacle = obstacleObject;
			PlayerCamera.Distance = obstacleObject.CameraDistance;
			PlayerCamera.Height = obstacleObject.CameraHeight;
		}
	}

    public override void RestartCamera(BaseObstacleObject obstacle)
    {
        // Any other obstacle asking for a reset leaves the current framing alone.
        if (obstacle == currentObstacle)
        {
            RestartCamera(0);
        }
    }

    public void ChangeState(TutorialMatchStates newState)
	{
		currentState = newState;
		switch (currentState)
		{
			case TutorialMatchStates.Intro:
				
				PlayerController.enabled = false;

				restartObstacles();

				gameInfo.RestartInfo(0);
				
				obstaclesTimers[0].Stop();
				matchTimers[0].StartTime();

				RestartCamera(1);
				
				actualObstacleIndexes[0] = 0;

				//Restart the Tutorial
				if (Tutorials != null && Tutorials.Length > 0)
				{
					// SelectedTutorial must be a valid index into Tutorials.
					currentTutorial = Tutorials[GameManager.Instance.SelectedTutorial];
					currentTutorial.Restart();
				}

				// The controller is disabled during the reset and enabled again before the camera
				// snaps.
				PlayerController.enabled = true;
                PlayerCamera.Snap();
				
				break;

			case TutorialMatchStates.Paused:
				
				GameManager.Instance.PauseTutorial();
				break;

			case TutorialMatchStates.Playing:
				
				GameManager.Instance.PlayTutorial();
				break;

			case TutorialMatchStates.Finished:
				matchTimers[0].Pause();
				break;
		}
	}

	protected override void initializeCourses()
	{
		coursesObstacles = new BaseObstacleObject[1][];
		coursesObstacles[0] = new BaseObstacleObject[Obstacles.Length];

		for (int i = 0; i < Obstacles.Length; i++)
		{
			coursesObstacles[0][i] = Obstacles[i].GetComponent<BaseObstacleObject>();

			Obstacles[i].transform.position = ObstaclePlaces[i].position;
			Obstacles[i].transform.rotation = ObstaclePlaces[i].rotation;
		}
	}

	protected override void initializeTimers()
	{
		// Two obstacle timers are created whatever numPlayers is, while matchTimers gets one per
		// player; the obstacle timers report to OnCountdown_Finished.
		obstaclesTimers = new Chronometer[2]
		{
			gameObject.AddComponent<TutorialChronometer>(), gameObject.AddComponent<TutorialChronometer>()
		};
		obstaclesTimers[0].OnCountdownFinished += OnCountdown_Finished;
		obstaclesTimers[1].OnCountdownFinished += OnCountdown_Finished;

		matchTimers = new Chronometer[numPlayers];
		for (int i = 0; i < matchTimers.Length; i++)
		{
			matchTimers[i] = gameObject.AddComponent<TutorialChronometer>();
		}
	}

	public override void RestartCamera(int playerIndex)
	{
		if (PlayerCamera != null)
		{
			PlayerCamera.Height = CameraHeight;
			PlayerCamera.Distance = CameraDistance;
		}
	}

	/// <summary>
	/// Any obstacle is accepted as the correct one to start.
	/// </summary>
	public override bool CheckStartedCorrectObstacle(BaseObstacleObject obstacleObject, int playerIndex)
	{
		//El tutorial se encarga de los mismos
		return true;
	}

	public override void FinishingObstacle(BaseObstacleObject obstacleObject)
	{
		base.FinishingObstacle(obstacleObject);
	}

	public override void ObstacleEntered(BaseObstacleObject obstacleObject)
	{
		//El tutorial se encarga de las disqualificaciones
		base.ObstacleEntered(obstacleObject);
	}

	public void RestartTutorial()
	{
        ChangeState(TutorialMatchStates.Intro);
	}

	public void Pause()
	{
		ChangeState(TutorialMatchStates.Paused);
	}

	/// <summary>
	/// With normalSpeed false the state becomes Playing without the GameManager.PlayTutorial call
	/// that ChangeState would make.
	/// </summary>
	public void Resume(bool normalSpeed)
	{
		currentTutorial.Resume();
		matchTimers[0].Resume();

		if (normalSpeed){
			ChangeState(TutorialMatchStates.Playing);
		}else {
			currentState = TutorialMatchStates.Playing;
		}
			
	}

	public void TutorialFinished()
	{
		ChangeState(TutorialMatchStates.Finished);
	}

	#endregion

	#region Metodos impementados de MatchControl
	//Las penalizaciones son complicadas de implementar con la cantidad de tiempo en el tutorial, va una vacia para cuando falte se implemente
	public override void penalty3seconds(int penaltiesAmount, int playerIndex)
	{
		//Do nothing
	}

	public override void penalty5seconds(int penaltiesAmount, int playerIndex)
	{
		//Do nothing
	}

	/// <summary>
	/// Same as RestartTutorial: re-enters Intro, and the next Update replays and pauses the
	/// tutorial.
	/// </summary>
	public override void RestartMatch()
	{
        ChangeState(TutorialMatchStates.Intro);
	}

    #endregion
}
