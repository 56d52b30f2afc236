/*
 * Base for a match mode. It holds per-player penalties, timers, current obstacle indexes and
 * disqualification reasons, and leaves course building, restarts and most match reactions to
 * subclasses. Awake sizes the per-player arrays from the GameManager player count, creates
 * Chronometer components, calls the abstract initializeCourses and only then subscribes to every
 * obstacle's events. Each Update toggles pause on the pause input and copies timer and penalty
 * texts into GameInfo. Public methods take 1-based player indexes and subtract one for the arrays.
 */
using UnityEngine;

public abstract class MatchControl : MonoBehaviour
{
	public AudioSource[] AudienceSources;
	public AudioSource[] ObstacleAudienceSources;
	
	/// <summary>
	/// Serialized, but Awake overwrites it with the count from GameManager.
	/// </summary>
	[SerializeField] protected int numPlayers;
	protected MatchMoveDirections[] matchMoveDirections;
	
	public event GameNotification OnStartMatch;
	public event GameNotification OnFinishMatch;
	
	public Transform[] StartPoints;
	public GameObject[] Obstacles;
	public Transform[] ObstaclePlaces;
	/// <summary>
	/// Jagged array indexed [player-1][obstacle], filled by the subclass in initializeCourses.
	/// </summary>
	protected BaseObstacleObject[][] coursesObstacles;
	
	protected int[] penaltiesSeconds;
	/// <summary>
	/// For each player, the index into their row of coursesObstacles of the obstacle expected next.
	/// CurrentObstacle and CheckStartedCorrectObstacle read it.
	/// </summary>
	protected int[] actualObstacleIndexes;
	protected string[] disqualifyReasons;
	
	protected Chronometer[] matchTimers;
	protected Chronometer[] obstaclesTimers;
	
	protected GameInfo gameInfo;
	
	protected bool paused = false;
	public PauseWindowScript PauseWindow;
	
	protected GlobalInputReader inputReader = new GlobalInputReader();
	
	public float CameraHeight = 2.0f;
	public float CameraDistance = 3.0f;
	public float DistanceError = 0.01f;
	
	
	#region getter/setter
	public GameInfo GameInfo
	{
		get 
		{
			return gameInfo;
		}
	}
	#endregion
	
	protected virtual void Awake () 
	{
		gameInfo = FindObjectOfType (typeof(GameInfo)) as GameInfo;
		
		numPlayers = GameManager.Instance.GetNumPlayers();
		penaltiesSeconds = new int[numPlayers];
		actualObstacleIndexes = new int[numPlayers];
		disqualifyReasons = new string[numPlayers];
		matchMoveDirections = GameManager.Instance.MatchMoveDirections;
		
		gameObject.AddComponent<Chronometer>();
		
		// Courses must be built before SuscribeObstacleEvents runs, because it walks
		// coursesObstacles.
		initializeTimers();
		initializeCourses();
		
		SuscribeObstacleEvents();
	}
	
	protected virtual void Start ()
	{
	}
	
	
	protected virtual void Update () 
	{
		// The same input both starts and ends the pause, depending on paused.
		if (inputReader.Pause())
		{
			if (!paused)
			{
				StartPause();
			}
			else
			{
				EndPause();
			}
		}
		
		updateTimers();
	}
	
	protected virtual void updateTimers()
	{
		for(int i=0; i<numPlayers;i++)
		{
			// GameInfo receives 1-based player numbers, so index i is sent as i+1.
			gameInfo.UpdateCourseTime(matchTimers[i].ToString(), i+1);
			gameInfo.UpdateObstacleTime(obstaclesTimers[i].ToString(), i+1);
			gameInfo.UpdatePenalizationsTime(FormatTime.timeSecondsToString(penaltiesSeconds[i]), i+1);
		}
	}
	
	public virtual void penalty3seconds (int penaltiesAmount, int playerIndex)
	{
		// Example: penalty3seconds(2, 1) adds 6 to penaltiesSeconds[0] and shows a white 6-second
		// flag. penalty5seconds works the same way with 5 seconds and a red flag.
		penaltiesSeconds[playerIndex-1] += 3 * penaltiesAmount;
		
		gameInfo.ShowPenalizationInfo(3*penaltiesAmount, playerIndex-1, PenaltyFlagColor.White);
	}
	
	public virtual void penalty5seconds (int penaltiesAmount, int playerIndex)
	{
		penaltiesSeconds[playerIndex-1] += 5 * penaltiesAmount;
		
		gameInfo.ShowPenalizationInfo(5*penaltiesAmount, playerIndex-1, PenaltyFlagColor.Red);
	}
	
	public virtual void Disqualify(int playerIndex, string message) {}
	
	public void Disqualify(int playerIndex)
	{
		// Uses the reason stored by DisqualifyReason. If none was stored for that player, the
		// message passed on is null.
		Disqualify(playerIndex, disqualifyReasons[playerIndex-1]);
	}
	
	public virtual void DisqualifyReason(int playerIndex, string message)
	{
		disqualifyReasons[playerIndex-1] = message;
		gameInfo.ShowDisqualificationReason(message, playerIndex);
	}
	
	public void HideDisqualifyReason(int playerIndex)
	{
		gameInfo.HideDisqualificationReason (playerIndex);
	}
	
	public virtual void FalseStart(int playerIndex, string message) {}
	
	public virtual void ObstacleCompleted(BaseObstacleObject obstacleObject){}
	
	public virtual void ObstacleStarted(BaseObstacleObject obstacleObject){}
	
	public virtual void ObstacleEntered(BaseObstacleObject obstacleObject){}
	
	public virtual void FinishingObstacle(BaseObstacleObject obstacleObject){}
	
	#region initializations
	
	protected void StartMatchNotification()
	{
		if (OnStartMatch != null)
			OnStartMatch();
	}
	
	protected void FinishMatchNotification()
	{
		if (OnFinishMatch != null)
			OnFinishMatch();
	}
	
	protected virtual void SuscribeObstacleEvents()
	{
		// Subscription is skipped when the subclass left coursesObstacles null. Otherwise it needs
		// at least numPlayers rows.
		if (coursesObstacles != null)
		{
			for(int i=0; i<numPlayers; i++)
			{
				for(int j=0; j<coursesObstacles[i].Length; j++)
				{
					coursesObstacles[i][j].OnStartObstacle += ObstacleStarted;
					coursesObstacles[i][j].OnEnterObstacleZone += ObstacleEntered;
					coursesObstacles[i][j].OnCompleteObstacle += ObstacleCompleted;
					
					coursesObstacles[i][j].OnFinishingObstacle += FinishingObstacle;
					
					
				}
			}	
		}
	}
	
	protected virtual void initializeTimers()
	{
		// The obstacle timer array always has two entries, both reporting to OnCountdown_Finished.
		// The match timers get one entry per player.
		obstaclesTimers = new Chronometer[2] { gameObject.AddComponent<Chronometer>(), gameObject.AddComponent<Chronometer>() };
		obstaclesTimers[0].OnCountdownFinished += OnCountdown_Finished;
		obstaclesTimers[1].OnCountdownFinished += OnCountdown_Finished;
		
		matchTimers = new Chronometer[numPlayers];
		for(int i=0; i<matchTimers.Length; i++)
		{
			matchTimers[i] = gameObject.AddComponent<Chronometer>();
		}
	}
	protected virtual void OnCountdown_Finished (Chronometer chronoFinished)
	{}
	
	protected abstract void initializeCourses();
	
	public virtual void RestartCamera(int playerIndex) { }
	
	public virtual void RestartCamera(BaseObstacleObject obstacle) {  }
	
	public virtual void SetCameraObstacle(BaseObstacleObject obstacle) {  }
	
	
	public virtual FollowCamera GetCamera(int playerIndex)
	{
		return null;
	}
	
	public virtual GameObject GetWheelchair(int playerIndex)
	{
		return null;
	}
	#endregion
	
	/// <summary>
	/// Move direction assigned to the specified player.
	/// </summary>
	/// <param name="playerIndex">Player index.</param>
	public virtual MatchMoveDirections GetPlayerMoveDirection(int playerIndex)
	{
		return matchMoveDirections[playerIndex-1];
	}
	
	public abstract void RestartMatch();
	
	protected abstract void restartObstacles();
	
	public BaseObstacleObject CurrentObstacle(int playerIndex) {
		int obstacleIndex = actualObstacleIndexes[playerIndex - 1];
		
		return coursesObstacles[playerIndex - 1][obstacleIndex];
	}
	
	/// <summary>
	/// Gets the specified obstacle from the specified course and player.
	/// </summary>
	/// <returns>The obstacle <c>null</c> if invalid index.</returns>
	/// <param name="playerIndex">Player index.</param>
	/// <param name="obstacleIndex">Obstacle index.</param>
	public BaseObstacleObject GetObstacle(int playerIndex, int obstacleIndex)
	{
		// Only the obstacle index is range-checked, so playerIndex must still lie between 1 and
		// numPlayers.
		if ((obstacleIndex >= 0) && (obstacleIndex < coursesObstacles[playerIndex-1].Length))
		{
			return coursesObstacles[playerIndex - 1][obstacleIndex];
		}
		else
		{
			return null;
		}
	}
	
	public virtual bool CheckStartedCorrectObstacle(BaseObstacleObject obstacleObject, int playerIndex)
	{
		// If the obstacle differs from the expected one, the player is disqualified with a
		// localized message and false is returned.
		if(obstacleObject != coursesObstacles[playerIndex - 1][actualObstacleIndexes[playerIndex - 1]])
		{
			print("Player started obstacle that is not wich must to be started");
			Disqualify(playerIndex, GameManager.Instance.GetLocalizedText("DISQUALIFIED_STARTED_WRONG_OBSTACLE"));
			return false;
		}
		
		return true;
	}
	
	public virtual void StartPause()
	{
		paused = true;
		GameManager.Instance.PauseGame();
		PauseWindow.ActivateWindow();
	}
	
	public virtual void EndPause()
	{
		paused = false;
		GameManager.Instance.ResumeGame();
		PauseWindow.DeactivateWindow();
	}
	public virtual void OneButtonPause(int playerIndex)
	{
		
	}
	public virtual void OneButtonResume(int playerIndex)
	{
	}
	
	public virtual void ShowCurrentGuide()
	{}
	
	protected void TurnPlayer180(WheelchairController playerController, FollowCamera playerCamera)
	{	
		// Transform.Rotate with an axis rotates in local space by default, turning the wheelchair
		// about its own up axis. The camera's offset is set to 180, not added to.
		playerController.transform.Rotate(Vector3.up, 180);
		
		if (playerCamera != null)
		{
			playerCamera.RotationOffset = 180;
		}
	}
	
}
