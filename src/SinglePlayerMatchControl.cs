/*
 * Runs a single-player obstacle course as a state machine: an optional camera intro, then a
 * Starting reset that waits for any input and a countdown, then running inside and between
 * obstacles. FalseStart, Disqualified and Finished are timed states that fall back to Starting.
 * Awake picks the one wheelchair that matches the saved profile and deactivates the rest.
 * initializeCourses applies the selected course's obstacle swaps and ramp variant before building
 * the single obstacle list. Obstacle callbacks advance actualObstacleIndexes[0], restart a
 * per-obstacle countdown and call ChangeState, which holds every state's entry actions.
 */
using System;
using UnityEngine;

/// <summary>
/// Reglas especificas de competencia de un jugador
/// </summary>
public class SinglePlayerMatchControl : MatchControl
{
    /// <summary>
    /// Seconds compared against matchStateTimer.GetElapsed() in Update before a result state
    /// returns to Starting.
    /// </summary>
    private const int DISQUALIFIED_STATE_TIME = 3;
    private const int FALSESTART_STATE_TIME = 3;
    private const int FINISHED_STATE_TIME = 3;

    public float AudienceDelay = 2.0f;
    public float ApplauseDelay = 1f;
    public TrajectoryPathAnimation CameraIntro;
    /// <summary>
    /// Seconds passed to StartCountdown once the player presses any input during Starting.
    /// </summary>
    public int CoundownTime = 3;

    public FollowCamera PlayerCamera;
    private SinglePlayerMatchStates currentState;
    private Chronometer matchStateTimer;

    public WheelchairController PlayerController;
    /// <summary>
    /// Set false on entering RunningOutsideObstacle and latched true by Update once the chair moves
    /// forward relative to the match direction. It is checked on entering the next obstacle.
    /// </summary>
    private bool correctMoveDirectionBetweenObstacles;
    public WheelchairController[] Players;
    /// <summary>
    /// Latches the first input during Starting, so the countdown is started only once per reset.
    /// </summary>
    private bool inputPressed;
    private InputReader playerInputReader;

    #region Metodos especificos de cada modo de de juego

    /// <summary>
    /// setUpPlayerReference runs before base.Awake, so PlayerController is already chosen when
    /// base.Awake runs. The intro's PathCompleted event leads to Starting through
    /// CameraIntro_Completed.
    /// </summary>
    protected override void Awake()
    {
        setUpPlayerReference();

        if (CameraIntro)
        {
            CameraIntro.PathCompleted += this.CameraIntro_Completed;
        }

        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        GameManager.Instance.PlayMatchMusic();
        // The Introducing state either plays CameraIntro or goes straight on to Starting.
        ChangeState(SinglePlayerMatchStates.Introducing);
    }

    private void setUpPlayerReference()
    {
        // Players holds one block per sex, each as long as the WheelchairTypes names plus the
        // WheelchairManualDriveType names minus one. Inside the block the type's value is added,
        // then a drive value. For example, with two names in each enum a block spans three slots,
        // so sex value 1 starts at 3. A manual chair adds its drive value; any other type adds
        // Hand's value.
        int index = ((int) GameManager.Instance.GameConfiguration.Sex) *
                    (Enum.GetNames(typeof (WheelchairTypes)).Length +
                     Enum.GetNames(typeof (WheelchairManualDriveType)).Length - 1)
                    + (int) GameManager.Instance.GameConfiguration.WheelchairType;

        index += (int) (GameManager.Instance.GameConfiguration.WheelchairType == WheelchairTypes.Manual
                            ? GameManager.Instance.GameConfiguration.WheelchairManualDriveType
                            : WheelchairManualDriveType.Hand);

        // Every other chair object is deactivated with all its children, leaving only the selected
        // one active.
        PlayerController = Players[index];

        for (int i = 0; i < (Players.Length); i++)
        {
            if (Players[i] != PlayerController)
            {
                Players[i].gameObject.SetActiveRecursively(false);
            }
        }

        // The camera follows the CameraLook of the chosen chair's Wheelchair component.
        PlayerCamera.Target = PlayerController.GetComponent<Wheelchair>().CameraLook;

        PlayerCamera.Controller = PlayerController;
    }

    /// <summary>
    /// Applies the selected course layout: swaps obstacle entries, picks the ramp variant for the
    /// division, and moves obstacles onto their ObstaclePlaces slots.
    /// </summary>
    private void initializeVariation()
    {
        int[] swaps;
        int[] course;
        RampObstacleD2 d2Ramp = FindObjectOfType(typeof (RampObstacleD2)) as RampObstacleD2;
        RampObstacle ramp = FindObjectOfType(typeof (RampObstacle)) as RampObstacle;

        // Applied only when the call returns a positive value. swaps holds index pairs: {0,3}
        // exchanges Obstacles[0] and Obstacles[3]. Each pair's objects are turned off during the
        // exchange and on again afterwards.
        if (GameManager.Instance.GetSinglePlayerCourseSelected(out course, out swaps) > 0)
        {
            GameObject firstObstacle = null;
            GameObject secondObstacle = null;

            for (int j = 0; j < swaps.Length; j += 2)
            {
                firstObstacle = Obstacles[swaps[j]];
                firstObstacle.active = false;
                secondObstacle = Obstacles[swaps[j + 1]];
                secondObstacle.active = false;
                Obstacles[swaps[j]] = Obstacles[swaps[j + 1]];
                Obstacles[swaps[j + 1]] = firstObstacle;
                firstObstacle.active = true;
                secondObstacle.active = true;
            }
        }

        // Only the first course.Length entries are repositioned; course is used here only for its
        // length.
        for (int i = 0; i < course.Length; i++)
        {
            // Whichever ramp occupies this slot, the slot gets RampObstacleD2 in division D2 and
            // RampObstacle otherwise, and the other ramp is deactivated. Both ramps are found with
            // FindObjectOfType.
            if (Obstacles[i] == ramp.gameObject || Obstacles[i] == d2Ramp.gameObject)
            {
                if (GameManager.Instance.Division == Divisions.D2)
                {
                    ramp.gameObject.SetActiveRecursively(false);
                    d2Ramp.gameObject.SetActiveRecursively(true);
                    Obstacles[i] = d2Ramp.gameObject;
                }
                else
                {
                    ramp.gameObject.SetActiveRecursively(true);
                    d2Ramp.gameObject.SetActiveRecursively(false);
                    Obstacles[i] = ramp.gameObject;
                }
            }

            Obstacles[i].transform.position = ObstaclePlaces[i].position;
            Obstacles[i].transform.rotation = ObstaclePlaces[i].rotation;
        }
    }

    protected override void initializeCourses()
    {
        // Runs the variation first so the list built below already has the swapped order and the
        // chosen ramp.
        initializeVariation();

        // Only course 0 exists; the timers, penalties and obstacle index of this mode are likewise
        // read at slot 0.
        coursesObstacles = new BaseObstacleObject[1][];
        coursesObstacles[0] = new BaseObstacleObject[Obstacles.Length];

        for (int i = 0; i < Obstacles.Length; i++)
        {
            coursesObstacles[0][i] = Obstacles[i].GetComponent<BaseObstacleObject>();
            // Each obstacle is given the controller it judges.
            coursesObstacles[0][i].PlayerController = PlayerController;
        }
    }

    protected override void initializeTimers()
    {
        base.initializeTimers();

        // A separate Chronometer on the same GameObject. Its countdown-finished event reaches
        // OnCountdown_Finished, which tells it apart from obstaclesTimers[0] by reference.
        matchStateTimer = gameObject.AddComponent<Chronometer>();
        matchStateTimer.SyncWithAccessibilityGameSpeed = false;
        matchStateTimer.OnCountdownFinished += OnCountdown_Finished;
    }

    protected override void restartObstacles()
    {
        for (int i = 0; i < Obstacles.Length; i++)
        {
            // Relies on coursesObstacles[0] having the same length as Obstacles, as built in
            // initializeCourses.
            coursesObstacles[0][i].Restart();
        }
    }

    #endregion

    #region Actualizacion

    protected override void Update()
    {
        base.Update();

        // Starting, RunningOutsideObstacle and the three timed result states do per-frame work;
        // RunningInsideObstacle is left to the obstacle callbacks.
        switch (currentState)
        {
            case SinglePlayerMatchStates.Starting:
                updateCountdown();
                break;

            case SinglePlayerMatchStates.RunningOutsideObstacle:
                // A single frame of forward movement between obstacles is enough, and the flag
                // stays set if the player later reverses.
                if (!correctMoveDirectionBetweenObstacles &&
                    PlayerController.GetMoveDirectionRelative() == WheelchairMoveDirection.Forward)
                {
                    correctMoveDirectionBetweenObstacles = true;
                }
                break;

            case SinglePlayerMatchStates.RunningInsideObstacle:
                break;

            case SinglePlayerMatchStates.FalseStart:
                // Each result state waits until more than three seconds have passed since
                // ChangeState started the timer, then resets the run.
                if (matchStateTimer.GetElapsed() > FALSESTART_STATE_TIME)
                {
                    ChangeState(SinglePlayerMatchStates.Starting);
                }
                break;

            case SinglePlayerMatchStates.Disqualified:
                if (matchStateTimer.GetElapsed() > DISQUALIFIED_STATE_TIME)
                {
                    ChangeState(SinglePlayerMatchStates.Starting);
                }
                break;

            case SinglePlayerMatchStates.Finished:
                if (matchStateTimer.GetElapsed() > FINISHED_STATE_TIME)
                {
                    ChangeState(SinglePlayerMatchStates.Starting);
                }
                break;
        }
    }

    /// <summary>
    /// Input is ignored while paused. Once any key is seen the countdown starts, and input is not
    /// polled again until the next reset.
    /// </summary>
    private void updateCountdown()
    {
        if (!paused && !inputPressed)
        {
            inputPressed = playerInputReader.AnyKeyPressed();

            if (inputPressed)
            {
                matchStateTimer.StartCountdown(CoundownTime);
            }
        }
    }

    protected override void updateTimers()
    {
        base.updateTimers();

        if (currentState == SinglePlayerMatchStates.Starting)
        {
            // Before any input the prompt is shown. After it, the elapsed seconds are truncated
            // and one is added, so 0.4 shows 1 and 2.7 shows 3.
            if (!inputPressed)
            {
                gameInfo.ShowInfoText(GameManager.Instance.GetLocalizedText("THROTTLE_WHEN_READY"), 1);
            }
            else
            {
                gameInfo.ShowInfoText((((int) matchStateTimer.GetElapsed()) + 1).ToString(), 1);
            }
        }
    }

    #endregion

    #region Eventos

    /// <summary>
    /// Called when the start countdown ends. The camera is disabled while the controller is enabled
    /// and its inputs cleared, then enabled again. The match timer starts and the penalty total
    /// that Finished adds to it is zeroed.
    /// </summary>
    private void StartMatch()
    {
        PlayerCamera.enabled = false;
        PlayerController.enabled = true;

        PlayerController.ResetInputs();
        PlayerCamera.enabled = true;

        // match hasta que termina el courseSelected
        matchTimers[0].StartTime();

        penaltiesSeconds[0] = 0;
    }

    /// <summary>
    /// playerIndex is ignored because there is one camera; height, distance and DistanceError go
    /// back to the match defaults.
    /// </summary>
    public override void RestartCamera(int playerIndex)
    {
        if (PlayerCamera != null)
        {
            PlayerCamera.Height = CameraHeight;
            PlayerCamera.Distance = CameraDistance;
            PlayerCamera.DistanceError = DistanceError;
        }
    }

    public override FollowCamera GetCamera(int playerIndex)
    {
        return PlayerCamera;
    }

    private void ChangeState(SinglePlayerMatchStates newState)
    {
        currentState = newState;
        switch (currentState)
        {
            // Starting is a full reset of the camera, obstacles, info display, both input readers,
            // captions, timers, audience sounds, and the player's position and heading.
            case SinglePlayerMatchStates.Starting:

                PlayerCamera.enabled = false;

                RestartCamera(1);

                restartObstacles();

                gameInfo.RestartInfo(0);

                inputReader.Reset();

                GameManager.Instance.GetPlayerInput(1).Reset();

                GameManager.Instance.ClearClosedCaptions();

                //Reinicio los cronometros
                obstaclesTimers[0].Stop();
                matchTimers[0].Stop();
                penaltiesSeconds[0] = 0;

                //Obstaculos
                for (int i = 0; i < ObstacleAudienceSources.Length; i++)
                {
                    ObstacleAudienceSources[i].Stop();
                }

                //Reseteo la posicion del Player
                PlayerController.transform.position = new Vector3(StartPoints[0].transform.position.x,
                                                                  StartPoints[0].transform.position.y,
                                                                  StartPoints[0].transform.position.z);
                PlayerController.GetComponent<Wheelchair>().StopWithDelay();

                //Reseteo la posicion de mira
                actualObstacleIndexes[0] = 0;
                // The chair is placed at the first start point. If the course has a first
                // obstacle, the chair turns toward it on the horizontal plane only, since the look
                // target keeps the chair's own height, and the camera takes that obstacle's
                // distance and height. An empty course keeps the defaults.
                if (coursesObstacles[0].Length > 0 && coursesObstacles[0][0] != null)
                {
                    PlayerController.transform.LookAt(new Vector3(coursesObstacles[0][0].transform.position.x,
                                                                  PlayerController.transform.position.y,
                                                                  coursesObstacles[0][0].transform.position.z));

                    if (PlayerCamera != null)
                    {
                        PlayerCamera.Distance = coursesObstacles[0][0].GetComponent<BaseObstacleObject>().CameraDistance;
                        PlayerCamera.Height = coursesObstacles[0][0].GetComponent<BaseObstacleObject>().CameraHeight;
                    }
                }

                // Backward matches turn the player 180 degrees after the LookAt.
                if (matchMoveDirections[0] == MatchMoveDirections.Backward)
                {
                    TurnPlayer180(PlayerController, PlayerCamera);
                }

                inputPressed = false;
                // Taken fresh at every reset; OneButtonPause and OneButtonResume use this same
                // reader. The controller stays disabled until OnCountdown_Finished calls
                // StartMatch.
                playerInputReader = GameManager.Instance.GetPlayerInput(1);
                PlayerController.enabled = false;
                PlayerCamera.enabled = true;
                break;

            case SinglePlayerMatchStates.FalseStart:
                matchStateTimer.StartTime();
                break;

            // Disqualified and Finished both pause the timers rather than stop them, and disable
            // the controller after stopping the chair.
            case SinglePlayerMatchStates.Disqualified:
                matchStateTimer.StartTime();
                matchTimers[0].Pause();
                obstaclesTimers[0].Pause();
                PlayerController.ControlledWheelchair.StopWithDelay();
                PlayerController.enabled = false;
                break;

            case SinglePlayerMatchStates.Finished:
                matchStateTimer.StartTime();
                matchTimers[0].Pause();
                obstaclesTimers[0].Pause();
                // The score is match time plus penalty seconds, stored with the profile's
                // division. For example, 95.2 seconds elapsed with 6 penalty seconds records
                // 101.2.
                HighScore highScore = new HighScore(GameManager.Instance.GameConfiguration.Name,
                                                    matchTimers[0].GetElapsed() + penaltiesSeconds[0],
                                                    GameManager.Instance.GameConfiguration.PlayerProfile.Division);
                GameManager.Instance.HighScores.AddHighScore(highScore);

                this.GameInfo.ShowPlayerWin(GameManager.Instance.GetLocalizedText("WON_UPPER"), 0);
                PlayerController.ControlledWheelchair.StopWithDelay();
                PlayerController.enabled = false;

                break;

            case SinglePlayerMatchStates.RunningOutsideObstacle:
                correctMoveDirectionBetweenObstacles = false;
                break;

            /*
             * Cuando el player empieza un obstaculo verifica que se haya movido 
             * como se requiere entre los obstaculos
             */
            case SinglePlayerMatchStates.RunningInsideObstacle:
                // The first obstacle is exempt: the countdown puts the run straight into
                // RunningInsideObstacle with index 0, so there is no stretch between obstacles to
                // check.
                if (!correctMoveDirectionBetweenObstacles && actualObstacleIndexes[0] != 0)
                {
                    print("Player didn't move at least one time in correct match move direction between obstacles");
                    Disqualify(0, GameManager.Instance.GetLocalizedText("DISQUALIFIED_SENSE_BETWEEN_OBSTACLES"));
                }
                break;

            case SinglePlayerMatchStates.Introducing:
                PlayerController.enabled = false;
                PlayerCamera.enabled = false;
                // Backward matches turn the player here too, so the intro shows the starting
                // heading.
                if (matchMoveDirections[0] == MatchMoveDirections.Backward)
                {
                    TurnPlayer180(PlayerController, PlayerCamera);
                }
                if (CameraIntro)
                {
                    CameraIntro.enabled = true;
                    CameraIntro.Play();
                }
                else
                {
                    // With no intro path the state moves immediately to Starting.
                    CameraIntro_Completed();
                }

                for (int j = 0; j < AudienceSources.Length; j++)
                {
                    // Audience clips are staggered by j times AudienceDelay, truncated to an
                    // integer. With 2.0 the sources get 0, 2, 4 and so on.
                    GameManager.Instance.PlayFX(EffectTypes.Audience_1,
                                                AudienceSources[j],
                                                (ulong) (j*AudienceDelay));
                }
                break;
        }
    }

    #endregion

    #region Metodos impementados de MatchControl

    /// <summary>
    /// Ignored outside the two running states, so a call during Starting, or a repeated one while
    /// already Disqualified, does not restart the state timer. playerIndex is not used.
    /// </summary>
    public override void Disqualify(int playerIndex, string message)
    {
        if (coursesObstacles[0].Length > 0)
        {
            if ((currentState == SinglePlayerMatchStates.RunningInsideObstacle ||
                 currentState == SinglePlayerMatchStates.RunningOutsideObstacle))
            {
                gameInfo.ShowDisqualification(message, 0);
                ChangeState(SinglePlayerMatchStates.Disqualified);
            }
        }
    }

    /// <summary>
    /// Entering FalseStart starts the state timer; three seconds later Update returns to Starting.
    /// </summary>
    public override void FalseStart(int playerIndex, string message)
    {
        base.FalseStart(playerIndex, message);
        gameInfo.ShowInfoText(message, 0);
        ChangeState(SinglePlayerMatchStates.FalseStart);
    }

    public override void SetCameraObstacle(BaseObstacleObject obstacleObject)
    {
        if (PlayerCamera != null)
        {
            PlayerCamera.Distance = obstacleObject.CameraDistance;
            PlayerCamera.Height = obstacleObject.CameraHeight;
        }
    }

    public override void ObstacleStarted(BaseObstacleObject obstacleObject)
    {
        // Enters RunningInsideObstacle only for an obstacle the base check accepts, and not while
        // already inside one. The guide hidden is the one for the previous index.
        if (coursesObstacles[0].Length > 0
            && CheckStartedCorrectObstacle(obstacleObject, 1)
            && currentState != SinglePlayerMatchStates.RunningInsideObstacle)
        {
            gameInfo.HideGuide(actualObstacleIndexes[0] - 1, 0);
            ChangeState(SinglePlayerMatchStates.RunningInsideObstacle);
        }
    }

    public override void ObstacleEntered(BaseObstacleObject obstacleObject)
    {
        // Past the first obstacle, a current obstacle that reports WrongExecution disqualifies the
        // player through the single-argument Disqualify.
        if (actualObstacleIndexes[0] != 0 &&
            coursesObstacles[0][actualObstacleIndexes[0]].CurrentState == ObstacleHighLevelStates.WrongExecution)
        {
            Disqualify(PlayerController.PlayerIndex);
        }
    }

    public override void ObstacleCompleted(BaseObstacleObject obstacleObject)
    {
        // Only the obstacle at the current index counts; completions of any other obstacle are
        // ignored.
        if (coursesObstacles[0].Length > 0 && obstacleObject == coursesObstacles[0][actualObstacleIndexes[0]])
        {
            obstaclesTimers[0].Stop();

            // Per-obstacle time limit: when this countdown ends, OnCountdown_Finished disqualifies
            // with the time-up text.
            obstaclesTimers[0].StartCountdown(120.99f);

            actualObstacleIndexes[0]++;

            gameInfo.ShowObstacleCompleted(0);

            // After the last obstacle the index equals the course length and the match finishes.
            // Otherwise applause starts, staggered by i times ApplauseDelay truncated, giving 0,
            // 1, 2 with the default of 1.
            if (actualObstacleIndexes[0] >= coursesObstacles[0].Length)
            {
                for (int i = 0; i < ObstacleAudienceSources.Length; i++)
                {
                    GameManager.Instance.PlayFX(EffectTypes.Audience_2, ObstacleAudienceSources[i]);
                }

                ChangeState(SinglePlayerMatchStates.Finished);
            }
            else
            {
                for (int i = 0; i < ObstacleAudienceSources.Length; i++)
                {
                    GameManager.Instance.PlayFX(EffectTypes.Audience_3, ObstacleAudienceSources[i],
                                                (ulong) (i*ApplauseDelay));
                }

                ChangeState(SinglePlayerMatchStates.RunningOutsideObstacle);
            }
        }
    }

    public override void FinishingObstacle(BaseObstacleObject obstacleObject)
    {
        ShowCurrentGuide();
    }

    public override GameObject GetWheelchair(int playerIndex)
    {
        return PlayerController.gameObject;
    }

    protected override void OnCountdown_Finished(Chronometer chronoFinished)
    {
        base.OnCountdown_Finished(chronoFinished);

        // The obstacle timer's countdown disqualifies. The state timer's countdown starts the run
        // only while in Starting and is otherwise ignored.
        if (chronoFinished == obstaclesTimers[0])
        {
            Disqualify(0, GameManager.Instance.GetLocalizedText("DISQUALIFIED_TIME_UP"));
        }
        else if (chronoFinished == matchStateTimer && currentState == SinglePlayerMatchStates.Starting)
        {
            StartMatch();
            ChangeState(SinglePlayerMatchStates.RunningInsideObstacle);
            gameInfo.ShowInfoText(GameManager.Instance.GetLocalizedText("GO"), 1, 1);
        }
    }

    /// <summary>
    /// Reached from the intro's PathCompleted event, or called directly when there is no intro.
    /// </summary>
    protected void CameraIntro_Completed()
    {
        if (CameraIntro)
        {
            CameraIntro.enabled = false;
        }

        ChangeState(SinglePlayerMatchStates.Starting);
    }

    /// <summary>
    /// A restart during Starting is ignored, so a pending countdown and prompt are not reset.
    /// </summary>
    public override void RestartMatch()
    {
        if (currentState != SinglePlayerMatchStates.Starting)
        {
            ChangeState(SinglePlayerMatchStates.Starting);
        }
    }

    public override void ShowCurrentGuide()
    {
        gameInfo.ShowGuide(actualObstacleIndexes[0], 0);
    }

    /// <summary>
    /// Clears the reader's last input and the controller's inputs so nothing carries through the
    /// pause, then shows the one-button UI. The reader taken in Starting must be a
    /// OneButtonInputReader for the cast.
    /// </summary>
    public override void OneButtonPause(int playerIndex)
    {
        base.OneButtonPause(playerIndex);

        GameManager.Instance.PauseAccesibility();

        ((OneButtonInputReader) this.playerInputReader).LastInput = Vector2.zero;

        this.PlayerController.ResetInputs();
        this.GameInfo.OneButtonUIs[0].ShowUI();
    }

    /// <summary>
    /// On resume, the reader's input is taken from the one-button UI rather than restored from
    /// before the pause.
    /// </summary>
    public override void OneButtonResume(int playerIndex)
    {
        base.OneButtonResume(playerIndex);

        GameManager.Instance.ResumeAccesibility();

        ((OneButtonInputReader) this.playerInputReader).LastInput = this.GameInfo.OneButtonUIs[0].GetInputs();

        this.GameInfo.OneButtonUIs[0].HideUI();
    }

    #endregion
}
