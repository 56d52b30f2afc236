/*
 * Holds game-wide state behind one instance built by the static constructor: the screen state, up
 * to two player profiles, pause and tutorial speeds, input readers and the fixed table of
 * single-player course variations. Construction loads the Guest profile into the player 1 slot,
 * builds the variation tables and loads or creates the high-score file. ChangeState first frees
 * what the old state used and then records the From/To pair in Navigation; the Load and
 * BackToMainMenu methods call it before loading a scene. Music and effect requests made before an
 * audio manager is handed in are remembered and replayed in SetAudioManager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class GameManager
{

    /// <summary>
    /// Tutorials makes GetGameSpeed return the tutorial speed, and only the two qualifying states
    /// count as two-player in GetNumPlayers.
    /// </summary>
    public enum GameStates { MainMenu, SinglePlayerTimingEvent, SinglePlayerQualifyingMatch, TwoPlayersQualifyingMatch, Tutorials, MainMenuProfileSelection, Splash };

    /// <summary>
    /// Assigned once by the static constructor and exposed through Instance.
    /// </summary>
    private static GameManager instance;

    private HighScores highScores;
    private GameConfiguration[] gameConfigurations;
    /// <summary>
    /// Profile name loaded into the player 1 slot during construction; the setter only changes the
    /// name used by SaveGameConfiguration and DeleteActualProfileFile and reloads nothing.
    /// </summary>
    private string _configurationFile = "Guest";

	//This is the same as the indexes of each player
    public const int MAX_PLAYERS = 2;
    /// <summary>
    /// ChangeState copies this into previousState before overwriting it.
    /// </summary>
    private GameManager.GameStates currentState = GameStates.MainMenuProfileSelection;
    private GameManager.GameStates previousState = GameStates.MainMenuProfileSelection;
    private StorageManager storageManager;
    /// <summary>
    /// One entry per player at player index minus one, refreshed from the profile whenever that
    /// profile is loaded or saved.
    /// </summary>
    private MatchMoveDirections[] matchMoveDirections;
    /// <summary>
    /// Slot 0 belongs to player 1 and slot 1 to player 2; filled by ResetPlayerInput.
    /// </summary>
    private InputReader[] playersInputs = new InputReader[MAX_PLAYERS];    
    private bool gamePaused = false;
    private AudioManager audioManager;
    /// <summary>
    /// Set when a music method is called before an audio manager exists; only the fact is kept, so
    /// SetAudioManager picks the track from the state current at that moment.
    /// </summary>
    private bool musicRequested = false;
    public const float MAX_TUTORIAL_SPEED = 8;
    private ClosedCaptionSystem ccsystem;
    public NavigationParams Navigation;
    private bool allowLooserFinishOnQualifying = true;
    private ILocalizationManager localizationManager;
    /// <summary>
    /// Effects requested while no audio manager is set, stored as name plus optional source and
    /// played in order by SetAudioManager.
    /// </summary>
    private List<KeyValuePair<string, AudioSource>> fxPetitions = new List<KeyValuePair<string, AudioSource>>();

    public GameDifficultyType Difficulty = GameDifficultyType.Normal;
    public GameDifficulty DifficultyStruct = new GameDifficulty(GameDifficultyType.Normal);



    public const int TIMING_EVENT_OBSTACLES = 10;
    public const int QUALIFYING_EVENT_OBSTACLES = 6;

    
    //SINGLE PLAYER TUTORIAL 2 VARIATIONS
    private float tutorialSpeed = 0;
    /// <summary>
    /// Row n is OPTION_n, a course of ten entries; swapsMat row n is the matching four-entry VAR_n.
    /// Both are filled by initializeSinglePlayerCourseVariations.
    /// </summary>
    private int[][] optionsMat;
    private int[][] swapsMat;
    #region SinglePlayerCourseVariations
    /// <summary>
    /// Matches the 28 OPTION/VAR pairs below; SinglePlayerSetVariation clamps with the literal 27,
    /// the last valid row.
    /// </summary>
    public const int TIMING_EVENTS_VARIATIONS = 28;
    public const int TIMING_EVENTS_OBSTACLES = 10;
    /// <summary>
    /// Every OPTION row holds TIMING_EVENTS_OBSTACLES (ten) entries and every VAR row four, the
    /// lengths the copying overloads of GetSinglePlayerCourseSelected rely on.
    /// </summary>
    readonly int[] OPTION_0 = { 0, 2, 3, 2, 4, 5, 2, 6, 7, 1 };
    readonly int[] VAR_0 = { 0, 0, 0, 0 };	//special variation
    readonly int[] OPTION_1 = { 0, 3, 2, 5, 4, 2, 2, 6, 7, 1 }; 
    readonly int[] VAR_1 = { 1, 2, 3, 5 };
    readonly int[] OPTION_2 = { 0, 3, 2, 7, 4, 5, 2, 6, 2, 1 }; 
    readonly int[] VAR_2 = { 1, 2, 3, 8 };
    readonly int[] OPTION_3 = { 0, 3, 2, 2, 4, 2, 5, 6, 7, 1 }; 
    readonly int[] VAR_3 = { 1, 2, 5, 6 };
    readonly int[] OPTION_4 = { 0, 3, 2, 2, 4, 7, 2, 6, 5, 1 }; 
    readonly int[] VAR_4 = { 1, 2, 5, 8 };
    readonly int[] OPTION_5 = { 0, 3, 2, 2, 4, 5, 7, 6, 2, 1 }; 
    readonly int[] VAR_5 = { 1, 2, 6, 8 };
    readonly int[] OPTION_6 = { 0, 5, 2, 3, 4, 2, 2, 6, 7, 1 }; 
    readonly int[] VAR_6 = { 1, 5, 2, 3 };
    readonly int[] OPTION_7 = { 0, 5, 2, 2, 4, 2, 3, 6, 7, 1 }; 
    readonly int[] VAR_7 = { 1, 5, 2, 6 };
    readonly int[] OPTION_8 = { 0, 5, 7, 2, 4, 2, 2, 6, 3, 1 }; 
    readonly int[] VAR_8 = { 1, 5, 2, 8 };
    readonly int[] OPTION_9 = { 0, 5, 3, 7, 4, 2, 2, 6, 2, 1 }; 
    readonly int[] VAR_9 = { 1, 5, 3, 8 };
    readonly int[] OPTION_10 = { 0, 5, 3, 2, 4, 2, 7, 6, 2, 1 }; 
    readonly int[] VAR_10 = { 1, 5, 6, 8 };
    readonly int[] OPTION_11 = { 0, 7, 2, 3, 4, 5, 2, 6, 2, 1 }; 
    readonly int[] VAR_11 = { 1, 8, 2, 3 };
    readonly int[] OPTION_12 = { 0, 7, 5, 2, 4, 3, 2, 6, 2, 1 }; 
    readonly int[] VAR_12 = { 1, 8, 2, 5 };
    readonly int[] OPTION_13 = { 0, 7, 2, 2, 4, 5, 3, 6, 2, 1 }; 
    readonly int[] VAR_13 = { 1, 8, 2, 6 };
    readonly int[] OPTION_14 = { 0, 7, 3, 5, 4, 2, 2, 6, 2, 1 }; 
    readonly int[] VAR_14 = { 1, 8, 3, 5 };
    readonly int[] OPTION_15 = { 0, 7, 3, 2, 4, 2, 5, 6, 2, 1 }; 
    readonly int[] VAR_15 = { 1, 8, 5, 6 };
    readonly int[] OPTION_16 = { 0, 2, 2, 3, 4, 2, 5, 6, 7, 1 }; 
    readonly int[] VAR_16 = { 2, 3, 5, 6 };
    readonly int[] OPTION_17 = { 0, 2, 2, 3, 4, 7, 2, 6, 5, 1 }; 
    readonly int[] VAR_17 = { 2, 3, 5, 8 };
    readonly int[] OPTION_18 = { 0, 2, 2, 3, 4, 5, 7, 6, 2, 1 }; 
    readonly int[] VAR_18 = { 2, 3, 6, 8 };
    readonly int[] OPTION_19 = { 0, 2, 5, 7, 4, 3, 2, 6, 2, 1 }; 
    readonly int[] VAR_19 = { 2, 5, 3, 8 };
    readonly int[] OPTION_20 = { 0, 2, 5, 2, 4, 3, 7, 6, 2, 1 }; 
    readonly int[] VAR_20 = { 2, 5, 6, 8 };
    readonly int[] OPTION_21 = { 0, 2, 2, 5, 4, 2, 3, 6, 7, 1 }; 
    readonly int[] VAR_21 = { 2, 6, 3, 5 };
    readonly int[] OPTION_22 = { 0, 2, 2, 7, 4, 5, 3, 6, 2, 1 }; 
    readonly int[] VAR_22 = { 2, 6, 3, 8 };
    readonly int[] OPTION_23 = { 0, 2, 2, 2, 4, 7, 3, 6, 5, 1 }; 
    readonly int[] VAR_23 = { 2, 6, 5, 8 };
    readonly int[] OPTION_24 = { 0, 2, 7, 5, 4, 2, 2, 6, 3, 1 }; 
    readonly int[] VAR_24 = { 2, 8, 3, 5 };
    readonly int[] OPTION_25 = { 0, 2, 7, 2, 4, 2, 5, 6, 3, 1 }; 
    readonly int[] VAR_25 = { 2, 8, 5, 6 };
    readonly int[] OPTION_26 = { 0, 2, 3, 5, 4, 2, 7, 6, 2, 1 }; 
    readonly int[] VAR_26 = { 3, 5, 6, 8 };
    readonly int[] OPTION_27 = { 0, 2, 3, 7, 4, 2, 5, 6, 2, 1 }; 
    readonly int[] VAR_27 = { 3, 8, 5, 6 };
    
    /// <summary>
    /// Row index into both tables, kept within 0 to 27 by SinglePlayerSetVariation; starts at 0.
    /// </summary>
    private int variationSelected;
    
    #endregion SinglePlayerCourseVariations

    /// <summary>
    /// Order matters: the variation tables and per-player arrays must exist before
    /// LoadGameConfiguration writes into them. It runs with no audio or localization manager set
    /// and before instance is assigned, so the player 1 branch of LoadGameConfiguration skips
    /// volumes and text reloading. A missing high-score file is created empty and saved at once.
    /// </summary>
    private GameManager()
    {
        this.storageManager = new StorageManager();
        this.initializeSinglePlayerCourseVariations();
        this.matchMoveDirections = new MatchMoveDirections[MAX_PLAYERS];
		this.gameConfigurations = new GameConfiguration[MAX_PLAYERS];
        this.LoadGameConfiguration(_configurationFile, 1);

        if (this.storageManager.FileExists("highscores", "highscores"))
        {
            this.highScores = this.storageManager.LoadObject<HighScores>("highscores", "highscores");
        }
        else
        {
            this.highScores = new HighScores();
            this.storageManager.Save<HighScores>(this.highScores, "highscores", "highscores");
        }
    }

    /// <summary>
    /// Builds the single instance the first time the GameManager type is touched.
    /// </summary>
    static GameManager()
    {
        instance = new GameManager();
    }

    public GameManager.GameStates CurrentState
    {
        get
        {
            return this.currentState;
        }
    }    
    /// <summary>
    /// freeResources runs first because it switches on currentState, which is still the state being
    /// left; for example, going from SinglePlayerQualifyingMatch to MainMenu destroys the AI world.
    /// Entering Tutorials resets tutorial playback to stopped (speed 0), and Navigation is updated
    /// last with the old and new states.
    /// </summary>
    public void ChangeState(GameManager.GameStates newState)
    {
        this.freeResources();

        this.previousState = this.currentState;
        this.currentState = newState;
        switch (this.currentState)
        {
        	case GameStates.Tutorials:
				this.tutorialSpeed = 0.0f;
				break;
        	default:
				break;
        }
		Navigation.From = this.previousState;
		Navigation.To = this.currentState;

    }

    public static GameManager Instance
    {
        get
        {
            return instance;
        }
    }
    public HighScores HighScores
    {
        get
        {
            return this.highScores;
        }
    }
    /// <summary>
    /// The player 1 profile; speeds, volumes, language and division all read from this slot.
    /// </summary>
    public GameConfiguration GameConfiguration
    {
        get
        {
            return this.gameConfigurations[0];
        }
    }
	public GameConfiguration[] GameConfigurations
	{
		get
		{
			return this.gameConfigurations;
		}
	}

    public string ConfigurationFile
    {
        get
        {
            return _configurationFile;
        }
        set 
        {
            _configurationFile = value;
        }
    
    }
    public Divisions Division
    {
        get
        {
            return this.GameConfiguration.PlayerDivision;
        }
    }

    public MatchMoveDirections[] MatchMoveDirections
    {
        get
        {
            return this.matchMoveDirections;
        }
        set
        {
            this.matchMoveDirections = value;
        }
    }
    /// <summary>
    /// playerIndex is 1-based: 1 reads slot 0 and 2 reads slot 1.
    /// </summary>
    public InputReader GetPlayerInput(int playerIndex)
    {
        return this.playersInputs[playerIndex - 1];
    }

    public bool AllowLooserFinishOnQualifying
    {
        get
        {
            return this.allowLooserFinishOnQualifying;
        }
        set
        {
            this.allowLooserFinishOnQualifying = value;
        }
    }

    /// <summary>
    /// Last player index passed to PauseGame(int), starting at 1.
    /// </summary>
    private int playerIndex = 1;

    /// <summary>
    /// Zero while paused, otherwise the player 1 profile's speed as applied at load, save or
    /// resume.
    /// </summary>
    public float GameSpeed
    {
        get;
        private set;
    }

    public float AccesibilityGameSpeed
    {
        get;
        private set;
    }

    public bool IsGamePaused
    {
        get
        {
            return gamePaused;
        }
    }

    /// <summary>
    /// Records the pausing player and returns true only when the game was running; a second call
    /// while paused keeps the first player's index and returns false.
    /// </summary>
    public bool PauseGame(int playerIndex)
    {
        if (!gamePaused)
        {
            this.playerIndex = playerIndex;
            pauseGame();
            return true;
        }
        return false;
    }

	/// <summary>
	/// Unlike the overload above, this does not change the recorded pausing player.
	/// </summary>
	public void PauseGame()
    {
        if (!gamePaused)
        {
            pauseGame();
        }
    }


    public void ResumeGame()
    {
        if (gamePaused)
        {
            resumeGame();
        }
    }

    private void pauseGame()
    {
        this.GameSpeed = 0;
        this.gamePaused = true;        
    }

    /// <summary>
    /// Restores speed from the player 1 profile, not from the value held before pausing.
    /// </summary>
    private void resumeGame()
    {
        this.GameSpeed = this.GameConfiguration.GameSpeed;
        this.gamePaused = false;
    }

    /// <summary>
    /// Independent of the game pause: IsGamePaused and GameSpeed are untouched.
    /// </summary>
    public void PauseAccesibility()
    {
        this.AccesibilityGameSpeed = 0;
    }

    /// <summary>
    /// Like resumeGame, reads the speed back from the player 1 profile.
    /// </summary>
    public void ResumeAccesibility()
    {
        this.AccesibilityGameSpeed = this.GameConfiguration.AccessibilityGameSpeed;
    }

    /// <summary>
    /// In Tutorials the tutorial playback speed replaces GameSpeed, so pausing the game does not
    /// change the value returned there.
    /// </summary>
    public float GetGameSpeed()
    {
        if (this.currentState == GameStates.Tutorials)
        {
            return tutorialSpeed;
        }
        return this.GameSpeed;
    }

    public AudioManager AudioManager
    {
        get
        {
            return this.audioManager;
        }
    }

    /// <summary>
    /// True when any loaded profile has closed captions on; empty slots, such as player 2 before a
    /// second profile is loaded, are skipped, and the loop stops at the first match.
    /// </summary>
    public bool ClosedCaptionsActive
    {
        get
        {
            bool active = false;
            
            int i = 0;
            
            while (!active && i < GameConfigurations.Length)
            {
                if (gameConfigurations[i] != null && gameConfigurations[i].ClosedCaptions)
                {
                    active = true;
                }
                i++; 
            }

            return active;
        }
        // The private setter discards its value; the result is always computed from the profiles.
        private set{}
    }

    public ClosedCaptionSystem ClosedCaptionsSystem
    {
        get
        {
            return this.ccsystem;
        }
    }

    public void SetCCSystem(ClosedCaptionSystem ccsystem)
    {
        this.ccsystem = ccsystem;
    }

    public void ClearClosedCaptions()
    {
        // The truth test skips the call when no caption system has been set.
        if (ccsystem)
        {
            ccsystem.ClearCCMessages();
        }
    }

    /// <summary>
    /// Replays deferred audio: if music was requested earlier, the track is chosen from the current
    /// state (main menu, tutorials or match; Splash plays nothing), then each queued effect is
    /// played in request order and the queue is emptied. Queue entries hold no delay, so a delay
    /// given before the manager existed is not applied.
    /// </summary>
    public void SetAudioManager(AudioManager am)
    {
        this.audioManager = am;

        if(this.musicRequested)
        {
            this.musicRequested = false;

            switch(this.currentState)
            {
                case GameStates.MainMenu:
                    this.PlayMainMenuMusic();
                    break;
                case GameStates.Tutorials:
                    this.PlayTutorialsMusic();
                    break;
                case GameStates.MainMenuProfileSelection:
                    this.PlayMainMenuMusic();
                    break;
                case GameStates.SinglePlayerQualifyingMatch:
                    this.PlayMatchMusic();
                    break;
                case GameStates.TwoPlayersQualifyingMatch:
                    this.PlayMatchMusic();
                    break;
                case GameStates.SinglePlayerTimingEvent:
                    this.PlayMatchMusic();
                    break;
            }
        }

        if (fxPetitions.Count > 0)
        {
            for (int i = 0; i < fxPetitions.Count; i++)
            {
                // Entries with a source play through it; entries queued by the source-less
                // overloads go to the name-only PlayFX.
                if (fxPetitions[i].Value != null)
                {
                    audioManager.PlayFX(fxPetitions[i].Key, fxPetitions[i].Value);
                }
                else
                {
                    audioManager.PlayFX(fxPetitions[i].Key);
                }
            }
            fxPetitions.Clear();
        }
    }

    /// <summary>
    /// Without an audio manager only a flag is set; the track is decided later by state in
    /// SetAudioManager, so calling this while in a match state still yields match music then.
    /// </summary>
    public void PlayMainMenuMusic()
    {
        if(this.audioManager)
        {
            this.audioManager.PlayMusic("Main_Menu", false);
        }
        else
        {
            this.musicRequested = true;
        }
    }

    public void PlayTutorialsMusic()
    {
        if (this.audioManager)
        {
            this.audioManager.PlayMusic("Tutorials", false);
        }
        else
        {
            this.musicRequested = true;
        }
    }

    public void PlayMatchMusic()
    {
        if (this.audioManager)
        {
            // Match music comes from the manager's generated list rather than a named track.
            this.audioManager.PlayGeneratedAudioList();
        }
        else
        {
            this.musicRequested = true;
        }
    }

    /// <summary>
    /// Returns null when no audio manager is set; unlike PlayFX, nothing is queued.
    /// </summary>
    public AudioFx GetFx(string name)
    {
        if (this.audioManager)
        {
            return this.audioManager.GetFx(name);
        }
        return null;
    }

    public AudioFx GetFx(EffectTypes type)
    {
        if (this.audioManager)
        {
            return this.audioManager.GetFx(type);
        }
        return null;
    }

    public void PlayFX(string name)
    {
        if (this.audioManager)
        {
            this.audioManager.PlayFX(name);
        }
        else
        {
            fxPetitions.Add(new KeyValuePair<string,AudioSource>(name, null));
        }
    }

    public void PlayFX(EffectTypes type)
    {
        if (this.audioManager)
        {
            this.audioManager.PlayFX(type); 
        }
        else
        {
            // Queued under the enum name and later replayed through the manager's string overload
            // of PlayFX.
            fxPetitions.Add(new KeyValuePair<string, AudioSource>(type.ToString(), null));
        }
    }

    public void PlayFX(string name, AudioSource source, ulong delay)
    {
        if (this.audioManager)
        {
            this.audioManager.PlayFX(name, source, delay);
        }
        else
        {
            fxPetitions.Add(new KeyValuePair<string, AudioSource>(name, source));
        }
    }

    /// <summary>
    /// Delegates with zero delay, so it shares the queueing path above.
    /// </summary>
    public void PlayFX(string name, AudioSource source)
    {
        this.PlayFX(name, source, 0);
    }

    public void PlayFX(EffectTypes type, AudioSource source, ulong delay)
    {
        if (this.audioManager)
        {
            this.audioManager.PlayFX(type, source, delay);
        }
        else
        {
            fxPetitions.Add(new KeyValuePair<string, AudioSource>(type.ToString(), source));
        }
    }

    public void PlayFX(EffectTypes type, AudioSource source)
    {
        this.PlayFX(type, source, 0);
    }

    /// <summary>
    /// This and the pause, resume and stop calls below do nothing without an audio manager; they
    /// are not queued.
    /// </summary>
    public void StopAllEffects()
    {
        if (this.audioManager)
        {
            this.audioManager.StopAllEffects();
        }
    }

    public void PauseAllEffects()
    {
        if (this.audioManager)
        {
            this.audioManager.PauseAllEffects();
        }
    }

    public void ResumeAllEffects()
    {
        if (this.audioManager)
        {
            this.audioManager.ResumeAllEffects();
        }
    }

    public void StopCurrentEffect()
    {
        if (this.audioManager)
        {
            this.audioManager.StopCurrentEffect();
        }
    }

    public void PauseCurrentEffect()
    {
        if (this.audioManager)
        {
            this.audioManager.PauseCurrentEffect();
        }
    }

    public void ResumeCurrentEffect()
    {
        if (this.audioManager)
        {
            this.audioManager.ResumeCurrentEffect();
        }
    }

    /// <summary>
    /// Null and the already-set manager are ignored, so passing null never clears an existing
    /// manager.
    /// </summary>
    public void SetLocalizationManager(ILocalizationManager newLocMng)
    {
        if (newLocMng != null && newLocMng != localizationManager)
        {
            this.localizationManager = newLocMng;
        }
    }
        
    public SystemLanguage CurrentLanguage
    {
        get
        {
            //The language is forced in GameConfiguration
            return GameConfiguration.Language;
        }
    }

    /// <summary>
    /// Falls back to the marked Id when no manager is set or the lookup fails; for example, Id
    /// "MENU_START" with no entry yields "(!LOC) MENU_START". The fallback inside the if is needed
    /// because the out argument overwrites ret even when the lookup fails.
    /// </summary>
    public string GetLocalizedText(string Id)
    {
        string ret = "(!LOC) " + Id;
        if (localizationManager != null)
        {
            if (!localizationManager.GetString(Id, out ret))
                return "(!LOC) " + Id; 
            
            return ret;
        }
        return ret;
    }

    /// <summary>
    /// Assumes a localization manager has been set; LoadGameConfiguration checks that before
    /// calling it.
    /// </summary>
    public void ReloadLocalizatedText()
    {
        localizationManager.LoadLocalizatedTexts();
    }

    /// <summary>
    /// The state is changed before the loading scene is requested, so it is already MainMenu when
    /// that scene starts.
    /// </summary>
    public void BackToMainMenu()
    {
        this.ChangeState(GameStates.MainMenu);
        Application.LoadLevelAsync("LoadingScreen");
    }

    /// <summary>
    /// Reads currentState before ChangeState overwrites it, so it cleans up after the state being
    /// left: all music stops, and leaving a single-player qualifying match also destroys the AI
    /// world.
    /// </summary>
    private void freeResources()
    {
        if(this.audioManager)
        {
            this.audioManager.StopAllMusic();
        }

        switch(this.currentState)
        {
            case GameStates.SinglePlayerQualifyingMatch:
                AIWorld.DestroyWorld();
                break;
            case GameStates.TwoPlayersQualifyingMatch:
                break;
            case GameStates.MainMenu:
                break;
        }
    }

    /// <summary>
    /// When run as a coroutine, waits until the given asynchronous load completes.
    /// </summary>
    IEnumerator loadLevel(AsyncOperation loading)
    {
        yield return loading;
    }

    /// <summary>
    /// Same pattern as BackToMainMenu: set the target state, then open the loading scene
    /// asynchronously.
    /// </summary>
    public void LoadSinglePlayerTimingEventGame()
    {
        this.ChangeState(GameStates.SinglePlayerTimingEvent);
        Application.LoadLevelAsync("LoadingScreen");
    }

    public void LoadQualifyingMatch(bool twoPlayers)
    {
        if (twoPlayers)
        {
            this.ChangeState(GameStates.TwoPlayersQualifyingMatch);
        }
        else
        {            
            this.ChangeState(GameStates.SinglePlayerQualifyingMatch);
        }
        Application.LoadLevelAsync("LoadingScreen");
    }

    /// <summary>
    /// Tutorial scenes load synchronously and directly, without the loading screen; entering
    /// Tutorials also resets tutorial speed to 0.
    /// </summary>
    public void LoadSinglePlayerTimingEventTutorial()
    {
        this.ChangeState(GameStates.Tutorials);
        Application.LoadLevel("VariableCourseMatchTutorial");
    }

    public void LoadSinglePlayerQualifyingEventTutorial()
    {
        this.ChangeState(GameStates.Tutorials);
        Application.LoadLevel("QualifyingMatchTutorial");
    }

    /// <summary>
    /// Writes the in-memory scores to the same folder and file the constructor reads.
    /// </summary>
    public void SaveHighScores()
    {
        this.storageManager.Save<HighScores>(this.highScores, "highscores", "highscores");
    }

    /// <summary>
    /// playerIndexToLoad is 1-based. Only a missing Guest profile is created with defaults before
    /// loading; any other missing name goes straight to LoadObject. Loading player 1 also applies
    /// speeds, volumes and texts globally, and either player then gets a fresh input reader and its
    /// move direction copied into matchMoveDirections.
    /// </summary>
    public void LoadGameConfiguration(string configurationFileName, int playerIndexToLoad)
    {
        if (!this.storageManager.FileExists("profiles", configurationFileName) && configurationFileName == "Guest")
        {
            this.storageManager.Save<GameConfiguration>(new GameConfiguration(), "profiles", configurationFileName); //Si no existe, lo guardamos por defecto
        }

		GameConfigurations[playerIndexToLoad-1] = this.storageManager.LoadObject<GameConfiguration>("profiles", configurationFileName);
        if (playerIndexToLoad == PlayerConstants.PLAYER_1)
        {

            this.GameSpeed = this.GameConfiguration.GameSpeed;
            this.AccesibilityGameSpeed = this.GameConfiguration.AccessibilityGameSpeed;

            // During construction both managers are still unset, so these steps are skipped then.
            if (this.AudioManager != null)
            {
                this.AudioManager.setFxVolume(this.GameConfiguration.FxVolume);
                this.AudioManager.setMusicVolume(this.GameConfiguration.MusicVolume);
            }

            if (localizationManager != null)
            {
                GameManager.Instance.ReloadLocalizatedText();
            }
        }
        
        // Must follow the assignment above, since ResetPlayerInput reads the newly loaded profile.
        this.ResetPlayerInput(playerIndexToLoad);

        this.matchMoveDirections[playerIndexToLoad - 1] = GameConfigurations[playerIndexToLoad-1].MatchMoveDirection;
    }


    /// <summary>
    /// Saves only the player 1 profile, under the current ConfigurationFile name, then reapplies
    /// its speeds, input reader and move direction so edits take effect without a reload.
    /// </summary>
    public void SaveGameConfiguration()
    {
        int playerindextosave = PlayerConstants.PLAYER_1;

        this.storageManager.Save<GameConfiguration>(this.GameConfiguration, "profiles", this.ConfigurationFile);
        this.GameSpeed = this.GameConfiguration.GameSpeed;
        this.AccesibilityGameSpeed = this.GameConfiguration.AccessibilityGameSpeed;



        this.ResetPlayerInput(playerindextosave);

        this.matchMoveDirections[playerindextosave - 1] = GameConfigurations[playerindextosave-1].MatchMoveDirection;
    }


    /// <summary>
    /// Returns profile names without folder or extension. For an entry "profiles/Guest" plus the
    /// extension, the start is 8 + 1 = 9 and the length is the entry length minus the extension
    /// minus 9, leaving "Guest"; each entry must begin with the folder name and a one-character
    /// separator.
    /// </summary>
    public String[] DirProfiles()
    {
        String[] ret;

        ret = this.storageManager.DirFiles("profiles");

        Debug.Log("Listing profiles...");

        for (int i = 0; i < ret.Length; i++)
        {
            //Quitamos la carpeta con su barra y la extensión del xml
            ret[i] = ret[i].Substring("profiles".Length + 1, (ret[i].Length - StorageManager.EXTENSION.Length) - ("profiles".Length+1)); 
        }

        return ret;
    }

    /// <summary>
    /// Deletes the file named by ConfigurationFile; the loaded profile objects stay in memory.
    /// </summary>
    public void DeleteActualProfileFile()
    {
        this.storageManager.DeleteFile("profiles", ConfigurationFile);
    }

    /// <summary>
    /// Only the single-player qualifying match has a computer opponent.
    /// </summary>
    public bool IsCpuPlaying()
    {
        if (this.currentState == GameStates.SinglePlayerQualifyingMatch)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Both qualifying modes report two players, including the one against the CPU; every other
    /// state reports one.
    /// </summary>
    public int GetNumPlayers()
    {
        if (this.currentState == GameStates.SinglePlayerQualifyingMatch ||
            this.currentState == GameStates.TwoPlayersQualifyingMatch)
        {
            return MAX_PLAYERS;
        }
        else
        {
            return MAX_PLAYERS - 1;
        }
    }

    /// <summary>
    /// Builds the reader for a 1-based player slot from that player's profile. Player 2 checks
    /// player 1's input type, so player 1 must be loaded first. An unlisted input type leaves
    /// whatever reader the slot already held.
    /// </summary>
    private void ResetPlayerInput(int playerIndex)
    {
        
        switch (GameConfigurations[playerIndex-1].playerInput)
        {
            case PlayerInput.JoystickOrKeyboard:
                {
					playersInputs[playerIndex-1] = new InputReader();
					// When both players use joystick or keyboard, player 2 moves to controller 2
					// so the two do not read the same device.
					if (playerIndex == PlayerConstants.PLAYER_2 
						&& GameConfigurations[PlayerConstants.PLAYER_1-1].playerInput == PlayerInput.JoystickOrKeyboard)
					{

						playersInputs[playerIndex-1].ControllerIndex = 2;
					}

                    break;
                }
            case PlayerInput.Mouse:
                {
                    // Only one mouse reader is made: a second mouse player gets a plain
                    // InputReader instead.
                    if (playerIndex == PlayerConstants.PLAYER_2 
						&& GameConfigurations[PlayerConstants.PLAYER_1-1].playerInput == PlayerInput.Mouse)
                    {
                        //This situation shouldn't be possible, but...
                        playersInputs[playerIndex-1] = new InputReader(); 
                    }
                    else
                    {
                        playersInputs[playerIndex-1] = new MouseInputReader();
                    }
                    break;
                }

            case PlayerInput.OneButton:
                {
                    playersInputs[playerIndex-1] = new OneButtonInputReader();
                    // One-button readers take the player index itself as their controller index.
                    playersInputs[playerIndex-1].ControllerIndex = playerIndex;
                    break;
                }

            default:
                break;
        }
    }


    public int SelectedTutorial { get; set; }

    public float TutorialSpeed
    {
        get {return tutorialSpeed; }
    }

    public void PauseTutorial()
    {
        this.tutorialSpeed = 0;
    }

    /// <summary>
    /// Normal playback speed; FwdTutorial and RewindTutorial scale from the current value and stay
    /// at 0 when starting from 0.
    /// </summary>
    public void PlayTutorial()
    {
        this.tutorialSpeed = 1;
    }

    /// <summary>
    /// The factor is forced negative and applied to the speed's magnitude, then clamped to [-8, 0].
    /// For example, speed 2 and factor 2 give -4, a second call gives -8, and a third gives -16,
    /// clamped to -8.
    /// </summary>
    public void RewindTutorial(float negativeFactor)
    {
        if (negativeFactor > 0)
        {
            negativeFactor *= -1;
        }
        tutorialSpeed = Mathf.Clamp(Mathf.Abs(tutorialSpeed)*negativeFactor, -MAX_TUTORIAL_SPEED, 0);
    }

    /// <summary>
    /// Multiplies the current speed and clamps to [0, 8]: speed 1 with factor 2 goes to 2, then 4,
    /// then 8. A negative speed times a positive factor clamps to 0, so going forward after a
    /// rewind needs PlayTutorial first.
    /// </summary>
    public void FwdTutorial(float positiveFactor)
    {
        tutorialSpeed = Mathf.Clamp(tutorialSpeed*positiveFactor, 0, MAX_TUTORIAL_SPEED);
    }

    public int SinglePlayerCurrentVariation()
    {
        return variationSelected;
    }

    /// <summary>
    /// Clamped to the 28 table rows: 30 becomes 27 and -1 becomes 0.
    /// </summary>
    public void SinglePlayerSetVariation(int variation)
    {
        variationSelected = Mathf.Clamp(variation, 0, 27); 
    }

    /// <summary>
    /// Runs from the constructor; the OPTION_n and VAR_n fields already hold their values then,
    /// because field initializers run before the constructor body.
    /// </summary>
    public void initializeSinglePlayerCourseVariations()
    {
        this.optionsMat = new int[][]
        {
            OPTION_0,
            OPTION_1,
            OPTION_2,
            OPTION_3,
            OPTION_4,
            OPTION_5,
            OPTION_6,
            OPTION_7,
            OPTION_8,
            OPTION_9,
            OPTION_10,
            OPTION_11,
            OPTION_12,
            OPTION_13,
            OPTION_14,
            OPTION_15,
            OPTION_16,
            OPTION_17,
            OPTION_18,
            OPTION_19,
            OPTION_20,
            OPTION_21,
            OPTION_22,
            OPTION_23,
            OPTION_24,
            OPTION_25,
            OPTION_26,
            OPTION_27
        };
        this.swapsMat = new int[][]
        {
            VAR_0,
            VAR_1,
            VAR_2,
            VAR_3,
            VAR_4,
            VAR_5,
            VAR_6,
            VAR_7,
            VAR_8,
            VAR_9,
            VAR_10,
            VAR_11,
            VAR_12,
            VAR_13,
            VAR_14,
            VAR_15,
            VAR_16,
            VAR_17,
            VAR_18,
            VAR_19,
            VAR_20,
            VAR_21,
            VAR_22,
            VAR_23,
            VAR_24,
            VAR_25,
            VAR_26,
            VAR_27
        };
    }

    /// <summary>
    /// Returns the table row itself, so changes made by the caller alter that variation for later
    /// calls; the overloads below hand out copies.
    /// </summary>
    public int[] GetSinglePlayerCourseSelected()
    {
        return optionsMat[variationSelected];
    }

    public int GetSinglePlayerCourseSelected(out int[] course)
    {
        course = new int[TIMING_EVENTS_OBSTACLES];

        Array.Copy(optionsMat[variationSelected], course, TIMING_EVENTS_OBSTACLES);

        return variationSelected;
    }

    /// <summary>
    /// Copies both the course and its four-entry VAR row, and returns the variation index.
    /// </summary>
    public int GetSinglePlayerCourseSelected(out int[] course, out int[] swaps)
    {
        course = new int[TIMING_EVENTS_OBSTACLES];
        swaps = new int[4];

        Array.Copy(optionsMat[variationSelected], course, TIMING_EVENTS_OBSTACLES);
        Array.Copy(swapsMat[variationSelected], swaps, 4);

        return variationSelected;
    }
    
}
