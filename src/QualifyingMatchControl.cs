/*
 * Runs a two-lane qualifying race in which one competitor per lane is picked from configured pools
 * (or a random CPU for lane two), and the other pooled wheelchairs are deactivated. A match state
 * machine moves Introducing → Starting → Running → Finished or FalseStart, and Finished and
 * FalseStart fall back to Starting after three seconds. In Starting, both lanes must press a key
 * before the matchStateTimer countdown runs, and when it ends the competitors are enabled and the
 * lap timers start. Obstacle callbacks move a per-lane obstacle index forward, and lanes are
 * 1-based in every public method but 0-based in the arrays. Finishing the last obstacle, a
 * disqualification, or a second false start at the line ends the match.
 */
using UnityEngine;
using Behave.Runtime;

public class QualifyingMatchControl : MatchControl
{
    /// <summary>
    /// Seconds spent in FalseStart before Update moves back to Starting; compared against
    /// matchStateTimer's elapsed time.
    /// </summary>
    private const int FALSESTART_STATE_TIME = 3;
    /// <summary>
    /// Seconds spent in Finished before Update restarts the match by moving back to Starting.
    /// </summary>
    private const int FINISHED_STATE_TIME = 3;

    /// <summary>
    /// Optional source for the end-of-race crowd sound; when null, PlayerWin plays the sound
    /// through every ObstacleAudienceSources entry instead.
    /// </summary>
    public AudioSource AudienceMatchFinished;

    /// <summary>
    /// Optional intro flight. When set, its PathCompleted event leads to CameraIntro_Completed, and
    /// when null that handler is called directly.
    /// </summary>
    public TrajectoryPathAnimation CameraIntro;
    /// <summary>
    /// Index 0 follows lane one; index 1 follows lane two, which is the CPU view in single-player
    /// games.
    /// </summary>
    public FollowCamera[] PlayersCamera;

    /// <summary>
    /// Pools indexed by the sum of the wheelchair type and drive type enum values; the chosen entry
    /// becomes lane one's competitor.
    /// </summary>
    public WheelchairController[] FirstPlayerCompetitors_Men;
    public WheelchairController[] FirstPlayerCompetitors_Women;
    /// <summary>
    /// Row 0 holds the men's pool and row 1 the women's, so the integer value of the configured Sex
    /// selects the row.
    /// </summary>
    protected WheelchairController[][] firstPlayerCompetitors;

    public WheelchairController[] SecondPlayerCompetitors_Men;
    public WheelchairController[] SecondPlayerCompetitors_Women;
    public FenceBehaviour LeftCompetitorFence;
    public FenceBehaviour RightCompetitorFence;
    /// <summary>
    /// Same layout as firstPlayerCompetitors; setUpPlayersReference walks both with one inner loop,
    /// so each row must be at least as long as the matching first-player row.
    /// </summary>
    protected WheelchairController[][] secondPlayerCompetitors;

    /// <summary>
    /// One of these is picked at random for lane two when the CPU plays.
    /// </summary>
    public WheelchairController[] CpuCompetitors;

    /// <summary>
    /// Lane two's course; entry i is paired with Obstacles[i], so it needs at least as many entries
    /// as Obstacles.
    /// </summary>
    public GameObject[] SecondCompetitorObstacles;    

    #region cameras
    /// <summary>
    /// Configured viewport rects are measured from the top of the screen; activatePlayersCameras
    /// flips them to Unity's bottom-up viewport space before applying them.
    /// </summary>
    public Rect FirstPlayerCameraRect;
    public Rect SecondPlayerCameraRect;
    public Rect CpuCameraRect;
    [SerializeField]
    private bool showCpuCamera;
    /// <summary>
    /// Changing this at run time only affects the camera when the CPU is playing; turning it off
    /// also hides every screen separator overlay.
    /// </summary>
    public bool ShowCPUCamera
    {
        get { return this.showCpuCamera; }
        set
        {
            this.showCpuCamera = value;
            if (GameManager.Instance.IsCpuPlaying())
            {
                this.PlayersCamera[1].gameObject.active = this.showCpuCamera;
                if (!this.showCpuCamera)
                {
                    this.screenSperator.HideAll();                    
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// The two active wheelchairs, lane one at index 0 and lane two at index 1, chosen once in
    /// Awake.
    /// </summary>
    private WheelchairController[] currentCompetitors = new WheelchairController[GameManager.MAX_PLAYERS];
    
    /// <summary>
    /// Only assigned when the CPU plays.
    /// </summary>
    private AIWorld aiworld;

    /// <summary>
    /// Times both the 3-second FalseStart/Finished waits and the pre-race countdown; created in
    /// initializeTimers.
    /// </summary>
    private Chronometer matchStateTimer;
    private ScreenSeparatorScript screenSperator;
    private QualifyingMatchStates currentMatchState;

    private Rect fullScreen = new Rect(0, 0, 1.0f, 1.0f);

    /// <summary>
    /// Seconds handed to matchStateTimer.StartCountdown once both lanes are ready.
    /// </summary>
    public int CoundownTime = 3;
    /// <summary>
    /// Per-lane state kept by changeCompetitorState and read by Disqualify, ObstacleStarted and
    /// ObstacleCompleted to decide outcomes.
    /// </summary>
    private PlayerMatchStates[] competitorsCurrentMatchState = new PlayerMatchStates[GameManager.MAX_PLAYERS];
    /// <summary>
    /// Ensures StartCountdown is called only once per Starting phase even though updateCountdown
    /// runs every frame.
    /// </summary>
    private bool countdownStarted;

    /// <summary>
    /// Latched per Starting phase: once a lane presses, it stays ready until
    /// ChangeMatchState(Starting) clears it.
    /// </summary>
    private bool[] inputPressed = new bool[GameManager.MAX_PLAYERS];
    /// <summary>
    /// Index 1 stays null when the CPU plays, so every use of it is guarded by IsCpuPlaying.
    /// </summary>
    private InputReader[] playersInputReader = new InputReader[GameManager.MAX_PLAYERS];

    protected override void Awake()
    {
        base.Awake();

        if (this.CameraIntro != null)
        {
            // The intro must report completion before the race can leave Introducing.
            this.CameraIntro.PathCompleted += new GameNotification(CameraIntro_Completed);
        }

        // playersCompetitors builds the pool arrays that setUpPlayersReference indexes, so it has
        // to run first; setUpPlayersReference also reads coursesObstacles, which initializeCourses
        // fills.
        this.playersCompetitors();
        this.setUpPlayersReference();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        GameManager.Instance.PlayMatchMusic();     
        for (int i = 0; i < AudienceSources.Length; i++)
        {
            GameManager.Instance.PlayFX(EffectTypes.Audience_1, AudienceSources[i]);
        }

        // May find nothing; the Starting branch checks for null before showing the split bar or
        // CPU shadow.
        this.screenSperator = (ScreenSeparatorScript)UnityEngine.Object.FindObjectOfType(typeof(ScreenSeparatorScript));

        this.playersInputReader[0] = GameManager.Instance.GetPlayerInput(1);
        if (!GameManager.Instance.IsCpuPlaying())
        {
            this.playersInputReader[1] = GameManager.Instance.GetPlayerInput(2);
        }

        // Entering Introducing either plays the intro or, without one, runs straight through
        // CameraIntro_Completed into Starting.
        ChangeMatchState(QualifyingMatchStates.Introducing);
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        // Running needs no per-frame work here; obstacle callbacks and the countdown event drive
        // it.
        switch (this.currentMatchState)
        {
            case(QualifyingMatchStates.Starting):
                this.updateCountdown();            
                break;
            case(QualifyingMatchStates.Finished):
                // After the finish pause the match loops back to Starting, so a qualifying match
                // restarts instead of ending.
                if (this.matchStateTimer.GetElapsed() > FINISHED_STATE_TIME)
                {
                    this.ChangeMatchState(QualifyingMatchStates.Starting);
                }                
                break;
            case(QualifyingMatchStates.FalseStart):
                if (this.matchStateTimer.GetElapsed() > FALSESTART_STATE_TIME)
                {
                    this.ChangeMatchState(QualifyingMatchStates.Starting);
                }
                break;
        }
    }

    public QualifyingMatchStates CurrentMatchState
    {
        get { return this.currentMatchState; }
    }

    /// <summary>
    /// Sets the new state first, then runs its entry actions; callers rely on that, since
    /// ShowOtherPlayerFinish and the Finished wait read currentMatchState.
    /// </summary>
    private void ChangeMatchState(QualifyingMatchStates newState)
    {
        this.currentMatchState = newState;

        switch (this.currentMatchState)
        {            
            case QualifyingMatchStates.Introducing:
                // Lanes that run backward start turned around before the intro plays.
                if (this.matchMoveDirections[0] == MatchMoveDirections.Backward)
                {
                    TurnPlayer180(this.currentCompetitors[0], this.PlayersCamera[0]);
                }

                if (this.matchMoveDirections[1] == MatchMoveDirections.Backward)
                {
                    TurnPlayer180(this.currentCompetitors[1], this.PlayersCamera[1]);
                }

                if (this.CameraIntro != null)
                {
                    this.CameraIntro.Play();
                }
                else
                {
                    this.CameraIntro_Completed();
                }                
                break;
            // Resets the course, timers, inputs, audio and both competitors to the start line,
            // then waits for both lanes to press a key.
            case QualifyingMatchStates.Starting:
               // Follow cameras are switched off while competitors are moved and turned, and
               // switched back on once they are placed.
               this.PlayersCamera[0].enabled = false;
               this.PlayersCamera[1].enabled = false;
	
               this.restartObstacles();
               this.gameInfo.RestartInfo(1);
               this.gameInfo.RestartInfo(2);
	
               this.playersInputReader[0].Reset();
               if (!GameManager.Instance.IsCpuPlaying())
               {
                   this.playersInputReader[1].Reset();
               }
	
               // Stop, unlike Pause, discards the time, so each new attempt starts its timers from
               // zero.
               this.obstaclesTimers[0].Stop();
               this.obstaclesTimers[1].Stop();
	
               this.matchTimers[0].Stop();
               this.matchTimers[1].Stop();
	
               for (int i = 0; i < ObstacleAudienceSources.Length; i++)
               {
                   this.ObstacleAudienceSources[i].Stop();
               }
               if (this.AudienceMatchFinished != null)
               {
                   this.AudienceMatchFinished.Stop();
               }                
	
               // RestartCamera sets the default distance and height; if the course has obstacles
               // these are overwritten below with the first obstacle's values.
               this.RestartCamera(1);
               this.RestartCamera(2);
	
               this.currentCompetitors[0].GetComponent<Wheelchair>().StopWithDelay();
               this.currentCompetitors[1].GetComponent<Wheelchair>().StopWithDelay();
	
               this.actualObstacleIndexes[0] = 0;
               this.actualObstacleIndexes[1] = 0;

               // Placement uses lane one's obstacle count for both lanes; with an empty course the
               // competitors stay where they are.
               if(this.coursesObstacles[0].Length > 0)
                {
                   this.currentCompetitors[0].transform.position = 
                       new Vector3(this.StartPoints[0].transform.position.x, 
                           this.StartPoints[0].transform.position.y,
                           this.StartPoints[0].transform.position.z);

                   this.currentCompetitors[1].transform.position = 
                       new Vector3(this.StartPoints[1].transform.position.x, 
                           this.StartPoints[1].transform.position.y,
                           this.StartPoints[1].transform.position.z);

                   // The look target takes the competitor's own y, so only yaw changes and the
                   // chair stays level while facing its first obstacle.
                   this.currentCompetitors[0].transform.LookAt(
                       new Vector3(this.coursesObstacles[0][0].transform.position.x,
                           this.currentCompetitors[0].transform.position.y,
                           this.coursesObstacles[0][0].transform.position.z));
                   this.currentCompetitors[1].transform.LookAt(
                       new Vector3(this.coursesObstacles[1][0].transform.position.x,
                           this.currentCompetitors[1].transform.position.y,
                           this.coursesObstacles[1][0].transform.position.z));
	
                   this.PlayersCamera[0].Distance = this.coursesObstacles[0][0].CameraDistance;
                   this.PlayersCamera[0].Height = this.coursesObstacles[0][0].CameraHeight;
	
                   this.PlayersCamera[1].Distance = this.coursesObstacles[1][0].CameraDistance;
                   this.PlayersCamera[1].Height = this.coursesObstacles[1][0].CameraHeight;
	
                }
               // For lane two under CPU control this also restarts the CPU controller.
               this.changeCompetitorState(PlayerMatchStates.Starting, 1);
               this.changeCompetitorState(PlayerMatchStates.Starting, 2);
               this.PlayersCamera[0].enabled = true;
               this.PlayersCamera[1].enabled = true;
	
               // Applied after LookAt so the backward lanes end up facing away from their first
               // obstacle.
               if (this.matchMoveDirections[0] == MatchMoveDirections.Backward)
               {
                   TurnPlayer180(this.currentCompetitors[0], this.PlayersCamera[0]);
               }
               if (this.matchMoveDirections[1] == MatchMoveDirections.Backward)
               {
                   TurnPlayer180(this.currentCompetitors[1], this.PlayersCamera[1]);
               }

               // Clearing these forces a fresh key press from each lane before the next countdown
               // can begin.
               this.inputPressed[0] = this.inputPressed[1] = false;
               this.countdownStarted = false;

               // Controllers stay disabled until StartMatch, so input during the countdown cannot
               // move the chairs.
               this.currentCompetitors[0].enabled = false;
               this.currentCompetitors[1].enabled = false;

               switch (GameManager.Instance.CurrentState)
               {
                   case GameManager.GameStates.TwoPlayersQualifyingMatch:
                       if (this.screenSperator != null)
                       {
                           this.screenSperator.ShowScreenSplitBar();
                       }
                       break;
                   case GameManager.GameStates.SinglePlayerQualifyingMatch:
                       // The CPU shadow is shown only when the CPU view is visible.
                       if (this.screenSperator != null && showCpuCamera)
                       {
                           this.screenSperator.ShowCpuScreenShadow();
                       }
                       break;
               }
                break;
            case QualifyingMatchStates.FalseStart:
                // Both lanes are stopped and their lap timers reset, whichever lane jumped the
                // start.
                this.changeCompetitorState(PlayerMatchStates.FalseStart, 1);
                this.changeCompetitorState(PlayerMatchStates.FalseStart, 2);
                this.currentCompetitors[0].enabled = false;
                this.currentCompetitors[1].enabled = false;
                // Begins the 3-second wait that Update checks before returning to Starting.
                this.matchStateTimer.StartTime();


                this.FinishMatchNotification();
 
                break;
            case QualifyingMatchStates.Running:
                break;
            case QualifyingMatchStates.Finished:
                // In two-player games the finished lanes were already disabled by
                // changeCompetitorState; only the CPU controller needs disabling here.
                if (GameManager.Instance.IsCpuPlaying())
                {
                    this.currentCompetitors[1].enabled = false;
                }
                // Pause keeps the recorded times on screen, unlike Stop in the Starting branch.
                this.matchTimers[0].Pause();
                this.matchTimers[1].Pause();


                this.FinishMatchNotification();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Runs every frame in Starting. Each lane's flag latches true on its first key press, and the
    /// CPU lane counts as ready at once. When both are true the countdown starts a single time;
    /// OnCountdown_Finished then starts the race. Nothing is read while paused.
    /// </summary>
    private void updateCountdown()
    {
        if (!this.paused)
        {
            if (!this.inputPressed[0])
            {
                this.inputPressed[0] = this.playersInputReader[0].AnyKeyPressed();
            }
            if (!this.inputPressed[1])
            {
                if (!GameManager.Instance.IsCpuPlaying())
                {
                    this.inputPressed[1] = this.playersInputReader[1].AnyKeyPressed();
                }
                else
                {
                    this.inputPressed[1] = true;
                }
			        }
            if (!this.countdownStarted && this.inputPressed[0] && this.inputPressed[1])
            {
                this.countdownStarted = true;
                this.matchStateTimer.StartCountdown(this.CoundownTime);
            }
        }
    }

    /// <summary>
    /// playerIndex is 1-based. FalseStart stops (resets) the lane's lap timer, while Finished and
    /// Disqualified pause it so the time stays visible, and also stop the wheelchair with a delay.
    /// </summary>
    private void changeCompetitorState(PlayerMatchStates newState, int playerIndex)
    {
        this.competitorsCurrentMatchState[playerIndex - 1] = newState;
        switch (newState)
        {
            case PlayerMatchStates.Starting:
                // Only lane two can be CPU-controlled, so only it gets Restart here.
                if(playerIndex > 1 && GameManager.Instance.IsCpuPlaying())
                {
                    this.currentCompetitors[1].Restart();
                }
                this.currentCompetitors[playerIndex - 1].ResetInputs();                
                break;
            case PlayerMatchStates.FalseStart:
                this.currentCompetitors[playerIndex - 1].enabled = false;                
			    this.matchTimers[playerIndex - 1].Stop();
                break;
            case PlayerMatchStates.Finished:
                this.currentCompetitors[playerIndex - 1].enabled = false;
			    this.matchTimers[playerIndex - 1].Pause();
                this.currentCompetitors[playerIndex - 1].GetComponent<Wheelchair>().StopWithDelay();
                break;
            case PlayerMatchStates.Disqualified:
                this.currentCompetitors[playerIndex - 1].enabled = false;
                this.matchTimers[playerIndex - 1].Pause();
                this.currentCompetitors[playerIndex - 1].GetComponent<Wheelchair>().StopWithDelay();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Builds two parallel courses: lane one from Obstacles and lane two from
    /// SecondCompetitorObstacles, taking the BaseObstacleObject component of each object.
    /// </summary>
    protected override void initializeCourses()
    {
        this.coursesObstacles = new BaseObstacleObject[2][];
        this.coursesObstacles[0] = new BaseObstacleObject[this.Obstacles.Length];
        this.coursesObstacles[1] = new BaseObstacleObject[this.Obstacles.Length];
        for (int i = 0; i < this.Obstacles.Length; i++)
        {
            this.coursesObstacles[0][i] = this.Obstacles[i].GetComponent<BaseObstacleObject>();
            this.coursesObstacles[1][i] = this.SecondCompetitorObstacles[i].GetComponent<BaseObstacleObject>();
        }
    }

    protected override void initializeTimers()
    {
        base.initializeTimers();

        // The state timer is a separate Chronometer on this object; OnCountdown_Finished tells it
        // apart from the other timers by reference.
        this.matchStateTimer = this.gameObject.AddComponent<Chronometer>();
        // Turning off SyncWithAccessibilityGameSpeed keeps the 3-second waits and the countdown
        // apart from that setting.
        this.matchStateTimer.SyncWithAccessibilityGameSpeed = false;
        this.matchStateTimer.OnCountdownFinished += this.OnCountdown_Finished;
    }

    protected override void restartObstacles()
    {
        // Loops over lane one's length for both lanes, relying on initializeCourses having made
        // them equal.
        for (int i = 0; i < this.coursesObstacles[0].Length; i++)
        {
            this.coursesObstacles[0][i].Restart();
            this.coursesObstacles[1][i].Restart();
        }
    }

    /// <summary>
    /// playerIndex is 1-based; applies the base class default camera distance and height.
    /// </summary>
    public override void RestartCamera(int playerIndex)
    {
        PlayersCamera[playerIndex - 1].Height = CameraHeight;
        PlayersCamera[playerIndex - 1].Distance = CameraDistance;
    }

   
   
    /// <summary>
    /// Called from CameraIntro_Completed. It binds both follow cameras to their competitors'
    /// CameraLook and controllers, then sets viewports: full screen plus an optional inset for the
    /// CPU, or two split views for two players.
    /// </summary>
    private void activatePlayersCameras()
    {
        this.PlayersCamera[0].gameObject.active = true;
        this.PlayersCamera[0].camera.enabled = true;
        this.PlayersCamera[0].enabled = true;
        this.PlayersCamera[0].Target = currentCompetitors[0].GetComponent<Wheelchair>().CameraLook;
        this.PlayersCamera[0].Controller = currentCompetitors[0];


        this.PlayersCamera[1].Target = currentCompetitors[1].GetComponent<Wheelchair>().CameraLook;
        this.PlayersCamera[1].Controller = currentCompetitors[1];
        if (GameManager.Instance.IsCpuPlaying())
        {
            this.PlayersCamera[0].camera.rect = fullScreen;
            this.PlayersCamera[0].camera.enabled = true;
            this.PlayersCamera[0].enabled = true;

            Rect cpuCameraRect = this.CpuCameraRect;
            
            // Flips a top-measured rect to Unity's bottom-up viewport, whose top edge is 1 - y.
            // Example: height 0.3 and y 0.05 give viewport y = -0.3 + 1 - 0.05 = 0.65.
            cpuCameraRect.y = -this.CpuCameraRect.height + 1 - this.CpuCameraRect.y;
            this.PlayersCamera[1].camera.rect = cpuCameraRect;
            // The CPU view's visibility follows the ShowCPUCamera setting.
            this.PlayersCamera[1].camera.enabled = this.showCpuCamera;
            this.PlayersCamera[1].gameObject.active = this.showCpuCamera;
            this.PlayersCamera[1].enabled = true;

        }
        else
        {
            Rect playerCameraRect = this.FirstPlayerCameraRect;
            // Sets the bottom edge to 1 minus the configured height and the height to 1 minus the
            // configured y. Example: y 0 and height 0.5 give viewport y 0.5 and height 1.
            playerCameraRect.y = -this.FirstPlayerCameraRect.height + 1;
            playerCameraRect.height = -this.FirstPlayerCameraRect.y + 1;            
            this.PlayersCamera[0].camera.rect = playerCameraRect;
            this.PlayersCamera[0].camera.enabled = true;
            this.PlayersCamera[0].enabled = true;

            playerCameraRect = this.SecondPlayerCameraRect;
            // Same flip as the CPU inset: y 0.5 and height 0.5 give viewport y = -0.5 + 1 - 0.5 =
            // 0.
            playerCameraRect.y = -this.SecondPlayerCameraRect.height + 1 - this.SecondPlayerCameraRect.y;
            this.PlayersCamera[1].camera.rect = playerCameraRect;
            this.PlayersCamera[1].camera.enabled = true;
            this.PlayersCamera[1].gameObject.active = true;
            this.PlayersCamera[1].enabled = true;
        }
    }


    /// <summary>
    /// Returns the configured top-measured rects, not the flipped ones given to the cameras; in CPU
    /// games lane one gets the full screen.
    /// </summary>
    public Rect GetPlayerViewportDimensions(int playerIndex)
    {
        if (GameManager.Instance.IsCpuPlaying())
        {
            if (playerIndex > 1)
            {
                return this.CpuCameraRect;
            }
            else
            {
                return this.fullScreen;
            }
        }
        else
        {
            if (playerIndex > 1)
            {
                return this.SecondPlayerCameraRect;
            }
            else
            {
                return this.FirstPlayerCameraRect;
            }
        }
    }

    /// <summary>
    /// Groups the serialized pools into [sex][index] tables for setUpPlayersReference.
    /// </summary>
    private void playersCompetitors()
    {
        this.firstPlayerCompetitors = new WheelchairController[][]
        {
            this.FirstPlayerCompetitors_Men,
            this.FirstPlayerCompetitors_Women
        };

        this.secondPlayerCompetitors = new WheelchairController[][]
        {
            this.SecondPlayerCompetitors_Men,
            this.SecondPlayerCompetitors_Women
        };


    }

    /// <summary>
    /// Picks the active competitor for each lane, deactivates every other pooled wheelchair, and
    /// points every obstacle, the stadium and both fences at the chosen pair. Both controllers are
    /// left disabled until StartMatch.
    /// </summary>
    private void setUpPlayersReference()
    {
        int p1sex = (int)GameManager.Instance.GameConfiguration.Sex;
        int p1Wheelchair = (int)GameManager.Instance.GameConfiguration.WheelchairType;
        // Only manual wheelchairs use the configured drive type; other types add the value of
        // Hand, so the pool index is the type value plus that drive value.
        int p1manwdrive = (int)(GameManager.Instance.GameConfiguration.WheelchairType == WheelchairTypes.Manual ?
            GameManager.Instance.GameConfiguration.WheelchairManualDriveType : WheelchairManualDriveType.Hand);
        this.currentCompetitors[0] = this.firstPlayerCompetitors[p1sex][p1Wheelchair + p1manwdrive];

        WheelchairController secondCompetitor = null;
        if (GameManager.Instance.IsCpuPlaying())
        {
            // Random.Range with int arguments excludes the upper bound, so any CpuCompetitors
            // index can be drawn.
            int cpuIndex = Random.Range(0, this.CpuCompetitors.Length);
            secondCompetitor = this.CpuCompetitors[cpuIndex];
            this.aiworld = AIWorld.Instance;
            
        }
        else
        {
            int p2sex = (int)GameManager.Instance.GameConfigurations[1].Sex;
            int p2Wheelchair = (int)GameManager.Instance.GameConfigurations[1].WheelchairType;
            int p2manwdrive = (int)(GameManager.Instance.GameConfigurations[1].WheelchairType == WheelchairTypes.Manual ?
                GameManager.Instance.GameConfigurations[1].WheelchairManualDriveType : WheelchairManualDriveType.Hand);
            secondCompetitor = this.secondPlayerCompetitors[p2sex][p2Wheelchair + p2manwdrive];
        }
        this.currentCompetitors[1] = secondCompetitor;

        // Fixed at two rows for the two sexes; the inner loop reads the second-player pool with
        // the first pool's length.
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < this.firstPlayerCompetitors[i].Length; j++)
            {
                if (this.firstPlayerCompetitors[i][j] != this.currentCompetitors[0])
                {
                    this.firstPlayerCompetitors[i][j].gameObject.SetActiveRecursively(false);
                }
                if (this.secondPlayerCompetitors[i][j] != this.currentCompetitors[1])
                {
                    this.secondPlayerCompetitors[i][j].gameObject.SetActiveRecursively(false);
                }
            }
        }

        for (int cpu = 0; cpu < this.CpuCompetitors.Length; cpu++)
        {
            if (this.CpuCompetitors[cpu] != this.currentCompetitors[1])
            {
                this.CpuCompetitors[cpu].gameObject.SetActiveRecursively(false);
            }            
        }

        // Each obstacle stores its lane's controller; the obstacle callbacks below read
        // PlayerController.PlayerIndex to find which lane's state and index to update.
        for (int o = 0; o < this.coursesObstacles[0].Length; o++)
        {
            this.coursesObstacles[0][o].PlayerController = currentCompetitors[0];
            this.coursesObstacles[1][o].PlayerController = currentCompetitors[1];
        }

        Stadium stadium = UnityEngine.Object.FindObjectOfType(typeof(Stadium)) as Stadium;
        if (stadium != null)
        {
            stadium.CurrentCompetitors(new GameObject[]
            {
                this.currentCompetitors[0].gameObject,
                this.currentCompetitors[1].gameObject
            });
        }

        this.LeftCompetitorFence.Targets = new GameObject[] { this.currentCompetitors[0].gameObject };
        this.RightCompetitorFence.Targets = new GameObject[] { this.currentCompetitors[1].gameObject };

        // Kept disabled until the countdown ends; StartMatch enables them.
        this.currentCompetitors[0].enabled = false;
        this.currentCompetitors[1].enabled = false;
    }

    public override GameObject GetWheelchair(int playerIndex)
    {
        return this.currentCompetitors[playerIndex - 1].gameObject;
    }

    /// <summary>
    /// Ignored once the match is Finished, so a second report cannot end it again. If the lane was
    /// on the course (inside or outside an obstacle), both lanes are stopped as disqualified and
    /// the other lane is declared winner. Messages aimed at the CPU lane are skipped in
    /// single-player, and no win is shown for the CPU. In every case the match then moves to
    /// Finished and restarts after the wait.
    /// </summary>
    public override void Disqualify(int playerIndex, string message)
    {
        if (this.currentMatchState != QualifyingMatchStates.Finished)
        {
            base.Disqualify(playerIndex, message);
            if (this.competitorsCurrentMatchState[playerIndex - 1] == PlayerMatchStates.InsideObstacle ||
                this.competitorsCurrentMatchState[playerIndex - 1] == PlayerMatchStates.OutsideObstacle)
            {
                if (playerIndex != 2 ||
                    GameManager.Instance.CurrentState != GameManager.GameStates.SinglePlayerQualifyingMatch)
                {
                    this.gameInfo.ShowDisqualification(message, playerIndex);
                }
                this.changeCompetitorState(PlayerMatchStates.Disqualified, 1);
                this.changeCompetitorState(PlayerMatchStates.Disqualified, 2);
                // A lane-one disqualification credits lane two only in two-player games; a CPU win
                // is not announced.
                if (playerIndex == 1)
                {
                    if (GameManager.Instance.CurrentState == GameManager.GameStates.TwoPlayersQualifyingMatch)
                    {
                        this.gameInfo.ShowPlayerWin(GameManager.Instance.GetLocalizedText("OTHER_PLAYER_DISCUALIFIED"), 2);
                    }
                }
                else
                {
                    this.gameInfo.ShowPlayerWin(GameManager.Instance.GetLocalizedText("OTHER_PLAYER_DISCUALIFIED"), 1);
                }
            }
            this.ChangeMatchState(QualifyingMatchStates.Finished);
        }
    }

    public override void DisqualifyReason(int playerIndex, string message)
    {
        this.Disqualify(playerIndex, message);
    }

    /// <summary>
    /// Shows the first-finisher message, except for the CPU lane in single-player. If losers may
    /// not finish, the other lane is told it is over and the match ends at once; otherwise the
    /// match stays Running until the other lane finishes. The crowd sound uses
    /// AudienceMatchFinished when set, or else every obstacle audience source.
    /// </summary>
    private void PlayerWin(int playerIndex, string message)
    {
        if (playerIndex != 2 ||
            GameManager.Instance.CurrentState != GameManager.GameStates.SinglePlayerQualifyingMatch)
        {
            this.gameInfo.ShowPlayerWin(GameManager.Instance.GetLocalizedText("FIRST_TO_ARRIVE"), playerIndex);
        }
        if (!GameManager.Instance.AllowLooserFinishOnQualifying)
        {
            if (playerIndex == 1)
            {
                this.ShowOtherPlayerFinish(2);
            }
            else
            {
                this.ShowOtherPlayerFinish(1);
            }
        }

        if (this.AudienceMatchFinished == null)
        {
            for (int i = 0; i < ObstacleAudienceSources.Length; i++)
            {
                GameManager.Instance.PlayFX(EffectTypes.Audience_2, ObstacleAudienceSources[i]);
            }
        }
        else
        {
            GameManager.Instance.PlayFX(EffectTypes.Audience_2, this.AudienceMatchFinished);
        }
    }

    /// <summary>
    /// playerIndex names the lane shown the message. Moves to Finished only once, so the timers are
    /// paused and FinishMatchNotification fires a single time, even when both this and
    /// ObstacleCompleted reach it.
    /// </summary>
    private void ShowOtherPlayerFinish(int playerIndex)
    {
        if (playerIndex != 2 ||
            GameManager.Instance.CurrentState != GameManager.GameStates.SinglePlayerQualifyingMatch)
        {
            this.gameInfo.ShowDisqualification(GameManager.Instance.GetLocalizedText("OTHER_PLAYER_FINISH"), playerIndex);
        }
        if (this.currentMatchState != QualifyingMatchStates.Finished)
        {
            this.ChangeMatchState(QualifyingMatchStates.Finished);
        }        
    }

    /// <summary>
    /// Shows the given message to the offending lane and a generic notice to the other, then enters
    /// FalseStart, which stops both lanes and returns to Starting after the wait.
    /// </summary>
    public override void FalseStart(int playerIndex, string message)
    {
        base.FalseStart(playerIndex, message);        
        this.gameInfo.ShowInfoText(message, playerIndex);
        if (playerIndex == 1)
        {
            this.gameInfo.ShowInfoText(GameManager.Instance.GetLocalizedText("OTHER_PLAYER_FALSE_START"), 2);
        }
        else
        {
            this.gameInfo.ShowInfoText(GameManager.Instance.GetLocalizedText("OTHER_PLAYER_FALSE_START"), 1);
        }
        this.ChangeMatchState(QualifyingMatchStates.FalseStart);
    }

    /// <summary>
    /// Lane is taken from the obstacle's controller, so the lane's camera takes that obstacle's
    /// distance and height.
    /// </summary>
    public override void SetCameraObstacle(BaseObstacleObject obstacle)
    {
        this.PlayersCamera[obstacle.PlayerController.PlayerIndex - 1].Distance = obstacle.CameraDistance;
        this.PlayersCamera[obstacle.PlayerController.PlayerIndex - 1].Height = obstacle.CameraHeight;
    }

    /// <summary>
    /// If the lane is past its first obstacle and the obstacle it is on was executed wrongly,
    /// entering another obstacle disqualifies it. Otherwise, entering any obstacle not yet
    /// completed marks the lane as inside an obstacle.
    /// </summary>
    public override void ObstacleEntered(BaseObstacleObject obstacleObject)
    {
        int o = this.actualObstacleIndexes[obstacleObject.PlayerController.PlayerIndex - 1];
        if (this.actualObstacleIndexes[obstacleObject.PlayerController.PlayerIndex - 1] != 0 &&
            this.coursesObstacles[obstacleObject.PlayerController.PlayerIndex - 1][o].GetComponent<BaseObstacleObject>().CurrentState ==
            ObstacleHighLevelStates.WrongExecution)
        {
            this.Disqualify(obstacleObject.PlayerController.PlayerIndex);
        }
        else
            if (obstacleObject.CurrentState != ObstacleHighLevelStates.Completed)
            {
                this.changeCompetitorState(PlayerMatchStates.InsideObstacle, obstacleObject.PlayerController.PlayerIndex);
            }
    }

 

    /// <summary>
    /// Counts only for a non-empty course, the obstacle CheckStartedCorrectObstacle accepts, and a
    /// lane not already inside an obstacle.
    /// </summary>
    public override void ObstacleStarted(BaseObstacleObject obstacleObject)
    {
        if (this.coursesObstacles[obstacleObject.PlayerController.PlayerIndex - 1].Length > 0 &&
            this.CheckStartedCorrectObstacle(obstacleObject, obstacleObject.PlayerController.PlayerIndex) &&
            this.competitorsCurrentMatchState[obstacleObject.PlayerController.PlayerIndex - 1] != PlayerMatchStates.InsideObstacle)
        {
            this.changeCompetitorState(PlayerMatchStates.InsideObstacle, obstacleObject.PlayerController.PlayerIndex);
			// Hides the guide for the index just before the current one; at index 0 that is -1.
			this.gameInfo.HideGuide(actualObstacleIndexes[obstacleObject.PlayerController.PlayerIndex - 1]-1, obstacleObject.PlayerController.PlayerIndex);
        }
    }

    /// <summary>
    /// Only the obstacle at the lane's current index counts, so completing obstacles out of order
    /// or twice has no effect. Example with 4 obstacles: completing index 3 raises the index to 4,
    /// which equals the length and finishes the lane. A lane finishing while the other has not
    /// wins; one finishing after it is only told it finished.
    /// </summary>
    public override void ObstacleCompleted(BaseObstacleObject obstacleObject)
    {
        if (this.coursesObstacles[obstacleObject.PlayerController.PlayerIndex - 1].Length > 0)
        {
            int o = this.actualObstacleIndexes[obstacleObject.PlayerController.PlayerIndex - 1];            
            if (obstacleObject == this.coursesObstacles[obstacleObject.PlayerController.PlayerIndex - 1][o])
            {
                this.obstaclesTimers[obstacleObject.PlayerController.PlayerIndex - 1].Stop();
                this.obstaclesTimers[obstacleObject.PlayerController.PlayerIndex - 1].StartCountdown(120f); // reset the timer to stop the effects when 2 minutes
                this.actualObstacleIndexes[obstacleObject.PlayerController.PlayerIndex - 1]++;
                
                this.gameInfo.ShowObstacleCompleted(obstacleObject.PlayerController.PlayerIndex);
                if (actualObstacleIndexes[obstacleObject.PlayerController.PlayerIndex - 1] >= this.coursesObstacles[obstacleObject.PlayerController.PlayerIndex - 1].Length)
                {
                    this.changeCompetitorState(PlayerMatchStates.Finished, obstacleObject.PlayerController.PlayerIndex);
                    // Compares against the other lane's stored state: index 1 for lane one, index
                    // 0 for lane two.
                    bool otherPlayerFinished = false;
                    switch (obstacleObject.PlayerController.PlayerIndex)
                    {
                        case 1:
                            if (this.competitorsCurrentMatchState[1] == PlayerMatchStates.Finished)
                            {
                                otherPlayerFinished = true;
                            }
                            break;
                        case 2:
                            if (this.competitorsCurrentMatchState[0] == PlayerMatchStates.Finished)
                            {
                                otherPlayerFinished = true;
                            }
                            break;
                    }

                    if (!otherPlayerFinished)
                    {
                        this.PlayerWin(obstacleObject.PlayerController.PlayerIndex, GameManager.Instance.GetLocalizedText("FIRST_TO_ARRIVE"));
                    }
                    else
                    {
                        this.ShowOtherPlayerFinish(obstacleObject.PlayerController.PlayerIndex);
                    }
                }
                else
                {
                    // A mid-course completion plays the crowd cheer and puts the lane back outside
                    // an obstacle.
                    for (int i = 0; i < ObstacleAudienceSources.Length; i++)
                    {
                        GameManager.Instance.PlayFX(EffectTypes.Audience_3, ObstacleAudienceSources[i]);
                    }
                    this.changeCompetitorState(PlayerMatchStates.OutsideObstacle, obstacleObject.PlayerController.PlayerIndex);
                }
            }
        }
    }

    /// <summary>
    /// Called when the countdown ends, right after the state becomes Running. Re-activates and
    /// enables both competitors, clears leftover input, rebinds the cameras, starts both lap timers
    /// from zero penalties, and sends the start notification.
    /// </summary>
    private void StartMatch()
    {
        this.PlayersCamera[0].enabled = false;
        this.PlayersCamera[1].enabled = false;

        this.currentCompetitors[0].gameObject.active = true;
        this.currentCompetitors[1].gameObject.active = true;

        this.currentCompetitors[0].enabled = true;
        this.currentCompetitors[1].enabled = true;

        this.currentCompetitors[0].ResetInputs();
        this.currentCompetitors[1].ResetInputs();

        this.PlayersCamera[0].Controller = currentCompetitors[0];
        this.PlayersCamera[1].Controller = currentCompetitors[1];

        this.PlayersCamera[0].enabled = true;
        this.PlayersCamera[1].enabled = true;
        

        this.matchTimers[0].StartTime();
        this.penaltiesSeconds[0] = 0;
        this.matchTimers[1].StartTime();
        this.penaltiesSeconds[1] = 0;
        this.StartMatchNotification();
    }

    /// <summary>
    /// Handles both the intro's PathCompleted event and the no-intro path; it sets up the player
    /// cameras before Starting, because the Starting branch moves and re-enables them.
    /// </summary>
    protected void CameraIntro_Completed()
    {
        this.activatePlayersCameras();
        if (this.CameraIntro != null)
        {
            // Disables the intro camera so it no longer renders over the player views.
            this.CameraIntro.Target.camera.enabled = false;
            this.CameraIntro.Target.active = false;
            this.CameraIntro.enabled = false;
        }

        this.ChangeMatchState(QualifyingMatchStates.Starting);
    }

    /// <summary>
    /// playerIndex is 1-based.
    /// </summary>
    public PlayerMatchStates GetPlayerCurrentState(int playerIndex)
    {
        return this.competitorsCurrentMatchState[playerIndex - 1];
    }

    /// <summary>
    /// Without a CPU this reports Finished, so callers see no CPU lane still racing.
    /// </summary>
    public PlayerMatchStates GetCpuMatchState()
    {
        if (GameManager.Instance.IsCpuPlaying())
        {
            return this.competitorsCurrentMatchState[1];
        }
        else
        {
            return PlayerMatchStates.Finished;
        }
    }

    #region old penalty methods
    /// <summary>
    /// A penalty before the lane's first obstacle is complete (index 0) counts as a false start;
    /// afterwards it disqualifies.
    /// </summary>
    public override void penalty3seconds(int penaltiesAmount, int playerIndex)
    {
        if (this.actualObstacleIndexes[playerIndex - 1] == 0)
        {
            this.penaltyFalseStart(playerIndex, GameManager.Instance.GetLocalizedText("3SECOND_PENALTY"));
        }
        else
        {
            this.Disqualify(playerIndex, GameManager.Instance.GetLocalizedText("3SECOND_PENALTY"));
        }
    }

    public override void penalty5seconds(int penaltiesAmount, int playerIndex)
    {
        if (this.actualObstacleIndexes[playerIndex - 1] == 0)
        {
            this.penaltyFalseStart(playerIndex, GameManager.Instance.GetLocalizedText("5SECOND_PENALTY"));
        }
        else
        {
            this.Disqualify(playerIndex, GameManager.Instance.GetLocalizedText("5SECOND_PENALTY"));
        }
    }

    /// <summary>
    /// Acts at most once per start attempt: it returns at once if the start-line obstacle is
    /// already Disabled. The first false start raises that obstacle's counter and restarts via
    /// FalseStart; the second resets the counter and disqualifies. The lane's first obstacle must
    /// be a StartLineObstacle, or the cast throws.
    /// </summary>
    private void penaltyFalseStart(int playerIndex, string message)
    {
        if (this.coursesObstacles[playerIndex - 1][0].CurrentState != ObstacleHighLevelStates.Disabled)
        {
            this.coursesObstacles[playerIndex - 1][0].ChangeState(ObstacleHighLevelStates.Disabled);            
            if (((StartLineObstacle)this.coursesObstacles[playerIndex - 1][0]).falseStarts >= 1)
            {
                ((StartLineObstacle)this.coursesObstacles[playerIndex - 1][0]).falseStarts = 0;
                this.Disqualify(playerIndex, GameManager.Instance.GetLocalizedText("DISQUALIFIED_TWO_FALSE_STARTS") + " " + message);
            }
            else
            {
                ((StartLineObstacle)this.coursesObstacles[playerIndex - 1][0]).falseStarts++;
                this.FalseStart(playerIndex, GameManager.Instance.GetLocalizedText("FALSE_START") + " " + message);
            }           
        }
    }
    #endregion

    /// <summary>
    /// Called by the base timer loop. It refreshes each lane's course time, and during Starting
    /// shows either the countdown number or a prompt for each lane that has not pressed yet.
    /// </summary>
    protected override void updateTimers()
    {
        for (int i = 0; i < this.numPlayers; i++)
        {
            this.gameInfo.UpdateCourseTime(this.matchTimers[i].ToString(), i + 1);      
        }

        if (this.currentMatchState == QualifyingMatchStates.Starting)
        {
            if (this.inputPressed[0] && this.inputPressed[1])
            {
                // Shows the elapsed value truncated, plus one: 1.4 shows "2".
                this.gameInfo.ShowInfoText(((int)this.matchStateTimer.GetElapsed() + 1).ToString(), 1);
                this.gameInfo.ShowInfoText(((int)this.matchStateTimer.GetElapsed() + 1).ToString(), 2);
            }
            else
            {
                if (!this.inputPressed[0])
                {
                    this.gameInfo.ShowInfoText(GameManager.Instance.GetLocalizedText("THROTTLE_WHEN_READY"), 1);
                }
                if (!this.inputPressed[1])
                {
                    this.gameInfo.ShowInfoText(GameManager.Instance.GetLocalizedText("THROTTLE_WHEN_READY"), 2);
                }
            }            
        }
    }

    /// <summary>
    /// The base class gets every finished countdown first. Only the state timer finishing during
    /// Starting begins the race: the state changes to Running, StartMatch runs, then "GO" shows on
    /// both lanes for one second.
    /// </summary>
    protected override void OnCountdown_Finished(Chronometer chronoFinished)
    {
        base.OnCountdown_Finished(chronoFinished);
        if (chronoFinished == this.matchStateTimer)
        {
            if (this.CurrentMatchState == QualifyingMatchStates.Starting)
            {
                this.ChangeMatchState(QualifyingMatchStates.Running);
                this.StartMatch();
                this.gameInfo.ShowInfoText(GameManager.Instance.GetLocalizedText("GO"), 1f, 1);
                this.gameInfo.ShowInfoText(GameManager.Instance.GetLocalizedText("GO"), 1f, 2);
            }
        }
    }

    /// <summary>
    /// Ignored during Introducing, since intro completion moves to Starting itself; otherwise
    /// closes the in-game windows and resets both lanes to the start.
    /// </summary>
    public override void RestartMatch()
    {
        if (this.currentMatchState != QualifyingMatchStates.Introducing)
        {
            ((QualifyingMatchGameInfo)this.gameInfo).HideInGameWindows();
            this.ChangeMatchState(QualifyingMatchStates.Starting);
        }
    }

    /// <summary>
    /// The lane's input reader must be a OneButtonInputReader for the cast. Clearing LastInput and
    /// the controller's inputs keeps the chair from moving on stale input while the one-button UI
    /// is shown.
    /// </summary>
    public override void OneButtonPause(int playerIndex)
    {
        base.OneButtonPause(playerIndex);
        if (GameManager.Instance.IsCpuPlaying())
        {
            GameManager.Instance.PauseAccesibility();
        }
        ((OneButtonInputReader)this.playersInputReader[playerIndex - 1]).LastInput = UnityEngine.Vector2.zero;
        this.currentCompetitors[playerIndex - 1].ResetInputs();
        this.GameInfo.OneButtonUIs[playerIndex - 1].ShowUI();

    }

    /// <summary>
    /// Feeds the selection made on the one-button UI back in as the reader's last input before
    /// hiding the UI.
    /// </summary>
    public override void OneButtonResume(int playerIndex)
    {
        base.OneButtonResume(playerIndex);
        if (GameManager.Instance.IsCpuPlaying())
        {
            GameManager.Instance.ResumeAccesibility();
        }
        ((OneButtonInputReader)this.playersInputReader[playerIndex - 1]).LastInput = this.GameInfo.OneButtonUIs[playerIndex - 1].GetInputs();
        this.GameInfo.OneButtonUIs[playerIndex - 1].HideUI();

    }
}
