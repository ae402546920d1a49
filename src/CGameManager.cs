using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game scene's manager. At Start it builds the game mode chosen in the menu
/// (CGameSelectManager.GameSelected) and then drives it every frame: it waits until the game is
/// ready to start and sets it up (the challenges read their options there), then runs each turn
/// through PrepareTee, TakeShot, WatchShot, MoveTee, PostShot and SetNextTurn, and a game over
/// through GameOver. A request to repeat the game resets it; a request for a new game builds a new
/// one.
/// </summary>
[RequireComponent(typeof(CSimulationManager))]
[RequireComponent(typeof(CFlightDataStorage))]
[RequireComponent(typeof(GrassManager), typeof(WeatherManager))]
public class CGameManager : MonoBehaviour
{
    public enum GAME_RULES_TYPE
    {
        None,
        Practice,
        LongDrive,
        Bullseye,
        ClosestToPin,
        SkillsAssessment,
        BagMapping,
        WedgeMatrix
    }

    public enum GAMESTATE
    {
        SETUP,
        RUNNING,
        GAME_OVER,
        SHUTDOWN
    }

    public enum GAME_SUBSTATE
    {
        PREPARE_TEE,
        TAKE_SHOT,
        WATCH_SHOT,
        MOVE_TEE,
        POST_SHOT,
        NEXT_TURN
    }

    private const float WatchBallTimeSeconds = 3f;
    private const float WinnerScreenTimeSeconds = 5f;
    private const string MainMenuSceneName = "MainNew";

    public static CGameManager instance;

    public GameObject tee;
    public GameObject pin;

    public GAME_RULES_TYPE currentGameType { get; private set; }
    public GAMESTATE gameState { get; private set; }
    public GAME_SUBSTATE gameSubState { get; private set; }

    private BaseGameBehaviour _game;

    public GameUIHolder UiHolder { get; private set; }

    /// <summary>
    /// The game mode being played; null once the game has shut down.
    /// </summary>
    public BaseGameBehaviour CurrentGame
    {
        get { return _game; }
    }

    public bool IsGameOver
    {
        get { return _game != null && _game.IsGameOver; }
    }

    /// <summary>
    /// The ball in the air replays a shot.
    /// </summary>
    public bool IsReplay
    {
        get { return CSimulationManager.instance.IsReplay; }
    }

    /// <summary>
    /// A shot can be replayed: the game waits for the next shot and has one to replay.
    /// </summary>
    public bool isReplayReady
    {
        get
        {
            return _game != null && gameState == GAMESTATE.RUNNING && gameSubState == GAME_SUBSTATE.TAKE_SHOT
                && _game.IsReplayAvailable && !CSimulationManager.instance.ballLaunched;
        }
    }

    public bool shutdownComplete { get; private set; }

    private void Awake()
    {
        instance = this;
        currentGameType = CGameSelectManager.GameSelected;
        UiHolder = GameObject.FindGameObjectWithTag("MainCanvas").GetComponentInChildren<GameUIHolder>();
    }

    private void Start()
    {
        StartNewGame();
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private void Update()
    {
        if (_game == null)
        {
            return;
        }

        _game.Update();

        if (_game.IsNewGame)
        {
            _game.ShutDownCleanUp();
            StartNewGame();
            return;
        }

        if (_game.IsPlayAgain)
        {
            _game.ResetGame();
            SetRunning(GAME_SUBSTATE.PREPARE_TEE);
            return;
        }

        switch (gameState)
        {
            case GAMESTATE.SETUP:
                if (_game.IsReadyForGameStart)
                {
                    _game.SetUp();
                    SetRunning(GAME_SUBSTATE.PREPARE_TEE);
                }
                break;
            case GAMESTATE.RUNNING:
                UpdateTurn();
                break;
            case GAMESTATE.GAME_OVER:
                if (_game.GameOver())
                {
                    SetRunning(GAME_SUBSTATE.PREPARE_TEE);
                }
                break;
        }
    }

    private void UpdateTurn()
    {
        switch (gameSubState)
        {
            case GAME_SUBSTATE.PREPARE_TEE:
                if (_game.PrepareTee())
                {
                    gameSubState = GAME_SUBSTATE.TAKE_SHOT;
                }
                break;
            case GAME_SUBSTATE.TAKE_SHOT:
                if (_game.TakeShot())
                {
                    gameSubState = GAME_SUBSTATE.WATCH_SHOT;
                }
                break;
            case GAME_SUBSTATE.WATCH_SHOT:
                if (_game.WatchShot())
                {
                    gameSubState = GAME_SUBSTATE.MOVE_TEE;
                }
                break;
            case GAME_SUBSTATE.MOVE_TEE:
                if (_game.MoveTee())
                {
                    gameSubState = GAME_SUBSTATE.POST_SHOT;
                }
                break;
            case GAME_SUBSTATE.POST_SHOT:
                if (_game.PostShot())
                {
                    if (_game.IsGameOver)
                    {
                        gameState = GAMESTATE.GAME_OVER;
                    }
                    else
                    {
                        gameSubState = GAME_SUBSTATE.NEXT_TURN;
                    }
                }
                break;
            case GAME_SUBSTATE.NEXT_TURN:
                if (_game.SetNextTurn())
                {
                    gameSubState = GAME_SUBSTATE.PREPARE_TEE;
                }
                break;
        }
    }

    private void SetRunning(GAME_SUBSTATE subState)
    {
        gameState = GAMESTATE.RUNNING;
        gameSubState = subState;
    }

    private void StartNewGame()
    {
        _game = CreateGame(currentGameType);
        gameState = GAMESTATE.SETUP;
        gameSubState = GAME_SUBSTATE.PREPARE_TEE;
    }

    private static BaseGameBehaviour CreateGame(GAME_RULES_TYPE gameType)
    {
        switch (gameType)
        {
            case GAME_RULES_TYPE.BagMapping:
                return new BagMappingGameType(WatchBallTimeSeconds);
            case GAME_RULES_TYPE.WedgeMatrix:
                return new WedgeMatrixGameType(WatchBallTimeSeconds);
            case GAME_RULES_TYPE.SkillsAssessment:
                return new SkillsAssessmentGameType(WatchBallTimeSeconds);
            case GAME_RULES_TYPE.ClosestToPin:
                return new ClosestToPinGameType(WatchBallTimeSeconds, WinnerScreenTimeSeconds);
            case GAME_RULES_TYPE.LongDrive:
                return new LongDriveGameType(WatchBallTimeSeconds, WinnerScreenTimeSeconds);
            case GAME_RULES_TYPE.Bullseye:
                return new BullseyeGameType(WatchBallTimeSeconds, WinnerScreenTimeSeconds);
            default:
                return new PracticeGameType(WatchBallTimeSeconds);
        }
    }

    /// <summary>
    /// The club in play, or "UNDEFINED" when none is chosen.
    /// </summary>
    public string GetCurrentClubName()
    {
        return UiHolder.ClubPopUpManager.CurrentClubName;
    }

    /// <summary>
    /// The camera reports a view switch to the game.
    /// </summary>
    public void ChangeCameraMode(CGolfCamera.CAMERA_BEHAVIOR cameraBehavior, bool ignoreBallLand)
    {
        if (_game != null)
        {
            _game.ChangeCameraMode(cameraBehavior, ignoreBallLand);
        }
    }

    /// <summary>
    /// The exit button: the game asks how to go on (new game, repeat or exit) on the exit panel,
    /// or, in free practice, ends.
    /// </summary>
    public void RequestExitGame(GameExitPanelView exitPanel)
    {
        _game.RequestExitGame();
    }

    /// <summary>
    /// Ends the game, once, and leaves for the main menu, or quits the application.
    /// </summary>
    public void RequestShutdown(bool quitApplication)
    {
        if (shutdownComplete)
        {
            return;
        }

        gameState = GAMESTATE.SHUTDOWN;
        _game.ShutDownCleanUp();
        _game = null;
        shutdownComplete = true;

        if (quitApplication)
        {
            Application.Quit();
        }
        else
        {
            SceneManager.LoadScene(MainMenuSceneName);
        }
    }

    /// <summary>
    /// Starts the practice session over, from the shot history.
    /// </summary>
    public void NewSession()
    {
        _game.NewSession();
    }

    /// <summary>
    /// How stored results of a challenge rank: the closest to the pin, the longest drive, the most
    /// target points.
    /// </summary>
    public static QueryAggregateFunc ConvertGameTypeToQueryAggregateFunc(GAME_RULES_TYPE gameType)
    {
        switch (gameType)
        {
            case GAME_RULES_TYPE.ClosestToPin:
                return QueryAggregateFunc.MIN;
            case GAME_RULES_TYPE.Bullseye:
                return QueryAggregateFunc.SUM;
            default:
                return QueryAggregateFunc.MAX;
        }
    }
}
