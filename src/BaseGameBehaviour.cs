using System.Collections.Generic;
using Data;
using UnityEngine;

/// <summary>
/// A game mode as CGameManager drives it. Once IsReadyForGameStart, SetUp runs; then each turn
/// goes PrepareTee (a ball on the tee), TakeShot (until the ball is hit), WatchShot (until the
/// watch is over), MoveTee, PostShot and SetNextTurn; a game over is handed to GameOver until it
/// returns true. Update runs every frame. The hooks here are the plain flow of free Practice.
/// </summary>
public abstract class BaseGameBehaviour
{
    public enum GAME_TYPE
    {
        SINGLE_PLAYER,
        MULTI_PLAYER
    }

    private const float DefaultWatchBallTime = 3f;
    private const float DefaultWinnerScreenTime = 5f;
    private const float NextUpTime = 3f;
    private const float MetersToYards = 1.09361f;
    private const string GuestPlayerId = "ID1234";
    private const string GuestPlayerName = "Player1";

    protected Activity activity;
    protected CBall currentBall;
    protected GameObject tee;
    protected GameObject pin;

    protected bool isReplay;
    protected bool isReplayAvailable;
    protected bool ballHasLanded;
    protected bool ignoreBallLand;

    protected float timeWatchBall;
    protected CKitchenTimer ktWatchBall;
    protected CKitchenTimer ktWatchWinnerScreen;
    protected CKitchenTimer KTWatchNextUp;

    protected GameSettings gameSettings;
    protected ClubPopUpManager clubPopUpManager;
    protected TracerManager tracerManager;
    protected NumericDisplays numericDisplays;
    protected PanelFade panelFade;
    protected UIPillPanel uiPillPanel;
    protected GameObject uiDialsHUD;
    protected GameObject uiClubSelect;
    protected GameExitPanelView _gameExitPanel;

    protected CGolfCamera golfCameraManager;
    protected CGolfCamera.CAMERA_BEHAVIOR DefaultCameraBehavior;
    protected CGolfCamera.CAMERA_BEHAVIOR _cameraBehaviour;

    protected List<PLAYER> players;
    /// <summary>
    /// 1-based.
    /// </summary>
    protected uint iPlayerTurn;
    protected uint prevPlayerTurn;
    /// <summary>
    /// 1-based.
    /// </summary>
    protected uint iCurrentRound;
    protected uint totalRoundsToPlay;
    protected bool allRoundsComplete;
    protected GAME_TYPE gamePlayersType;

    private readonly List<CBall> _prevBalls = new List<CBall>();
    private bool _isGameOver;

    protected BaseGameBehaviour()
    {
        CGameManager gameManager = CGameManager.instance;
        GameUIHolder uiHolder = gameManager.UiHolder;

        tee = gameManager.tee;
        pin = gameManager.pin;
        golfCameraManager = Camera.main.GetComponent<CGolfCamera>();

        gameSettings = uiHolder.GameSettings;
        clubPopUpManager = uiHolder.ClubPopUpManager;
        tracerManager = uiHolder.TracerManager;
        numericDisplays = uiHolder.NumericDisplays;
        _gameExitPanel = uiHolder.GameExitPanel;
        uiDialsHUD = uiHolder.DialsHUD;
        uiClubSelect = uiHolder.ClubSelect;
        panelFade = uiHolder.PanelFade;
        uiPillPanel = uiHolder.PillPanel;

        timeWatchBall = DefaultWatchBallTime;
        ktWatchBall = new CKitchenTimer(DefaultWatchBallTime);
        ktWatchWinnerScreen = new CKitchenTimer(DefaultWinnerScreenTime);
        KTWatchNextUp = new CKitchenTimer(NextUpTime);

        DefaultCameraBehavior = CGolfCamera.CAMERA_BEHAVIOR.CAMERA_FOLLOW_BEHIND_BALL;
        _cameraBehaviour = DefaultCameraBehavior;

        players = new List<PLAYER>();
        iPlayerTurn = 1;
        prevPlayerTurn = 1;
        iCurrentRound = 1;
        totalRoundsToPlay = 1;
        gamePlayersType = GAME_TYPE.SINGLE_PLAYER;
    }

    #region State read by the game manager

    public bool IsGameOver
    {
        get { return _isGameOver; }
    }

    public bool IsReplayAvailable
    {
        get { return isReplayAvailable; }
    }

    public virtual bool IsReadyForGameStart
    {
        get { return true; }
    }

    public virtual bool IsSinglePlayer
    {
        get { return gamePlayersType == GAME_TYPE.SINGLE_PLAYER; }
    }

    /// <summary>
    /// Set when the player asks to repeat the game; ResetGame clears it.
    /// </summary>
    public virtual bool IsPlayAgain { get; protected set; }

    /// <summary>
    /// Set when the player asks for a new game; the game manager then builds a new one.
    /// </summary>
    public virtual bool IsNewGame { get; protected set; }

    #endregion

    #region Hooks

    /// <summary>
    /// Single player: the logged-in user, or a guest, is player 1, and a logged-in user's activity
    /// is opened.
    /// </summary>
    public virtual void SetUp()
    {
        gamePlayersType = GAME_TYPE.SINGLE_PLAYER;

        if (LoginManager.IsUserLoggedIn)
        {
            string username = (LoginManager.UserData.FirstName + " " + LoginManager.UserData.LastName).Trim();
            AddPlayerToGame(LoginManager.UserData.Id.ToString(), username == string.Empty ? GuestPlayerName : username, gameSettings.IsHandnessLefty);

            if (activity == null)
            {
                StartActivity();
            }
        }
        else
        {
            AddPlayerToGame(GuestPlayerId, GuestPlayerName, gameSettings.IsHandnessLefty);
        }
    }

    public virtual bool PrepareTee()
    {
        if (isReplay)
        {
            CleanUpReplay();
        }

        CreateNewBall();
        tracerManager.ChangeTracerDisplay(gameSettings.TracerAmount);

        panelFade.FadeIn();
        uiClubSelect.SetActive(true);

        CSimulationManager.instance.UpdateHMPlayerHandedness(gameSettings.IsHandnessLefty);
        return true;
    }

    /// <summary>
    /// True once the ball is in the air.
    /// </summary>
    public virtual bool TakeShot()
    {
        if (!CSimulationManager.instance.ballLaunched)
        {
            return false;
        }

        isReplay = CSimulationManager.instance.IsReplay;
        isReplayAvailable = false;
        panelFade.FadeOut();
        uiClubSelect.SetActive(false);
        return true;
    }

    /// <summary>
    /// True once the ball has rested for the watch time.
    /// </summary>
    public virtual bool WatchShot()
    {
        ProcessWatchShot_Common();
        ballHasLanded = CSimulationManager.instance.ballHasLanded;

        if (CSimulationManager.instance.isSimulationComplete)
        {
            return ProcessWatchShot_IsSimulationComplete();
        }

        ProcessWatchShot_BallIsMidFlight();
        return false;
    }

    public virtual bool MoveTee()
    {
        return true;
    }

    public virtual bool PostShot()
    {
        isReplayAvailable = true;
        return true;
    }

    public virtual bool SetNextTurn()
    {
        if (currentBall != null)
        {
            AddCurrentBallToPrevBalls();
        }

        golfCameraManager.SetCameraBehavior(DefaultCameraBehavior);
        CSimulationManager.instance.ResetScene();
        return true;
    }

    /// <summary>
    /// True when the game goes on after its game over.
    /// </summary>
    public virtual bool GameOver()
    {
        return false;
    }

    public virtual void Update()
    {
    }

    #endregion

    /// <summary>
    /// The camera reports every view switch; fixed views ignore the ball coming down.
    /// </summary>
    public virtual void ChangeCameraMode(CGolfCamera.CAMERA_BEHAVIOR camMode, bool isIgnoreBallLand)
    {
        ignoreBallLand = isIgnoreBallLand;
        _cameraBehaviour = camMode;
    }

    /// <summary>
    /// The exit button of the range: free play just ends.
    /// </summary>
    public virtual void RequestExitGame()
    {
        ShutDownRequest();
    }

    /// <summary>
    /// Repeats the game: the balls are cleared, the club is reset and the repeat request is
    /// answered.
    /// </summary>
    public virtual void ResetGame()
    {
        IsPlayAgain = false;
        IsNewGame = false;

        ClearAllBalls();
        CSimulationManager.instance.ResetScene();
        clubPopUpManager.SetClub(Club.UndefinedClubName);
        ResetGameOver();
    }

    /// <summary>
    /// Ends the game: the activity is closed and the balls are taken off the range.
    /// </summary>
    public virtual void ShutDownCleanUp()
    {
        if (activity != null)
        {
            FinishActivity();
        }

        ClearAllBalls();
        CSimulationManager.instance.ResetScene();
    }

    /// <summary>
    /// Starts the session over: the shots so far are put away, and a logged-in user's activity is
    /// closed and a new one opened.
    /// </summary>
    public virtual void NewSession()
    {
        if (activity != null)
        {
            FinishActivity();
        }

        CFlightDataStorage.instance.ClearAllData();
        numericDisplays.NewSession();
        tracerManager.DestroyLastAmount(int.MaxValue);
        clubPopUpManager.ResetToNewSession();

        if (LoginManager.IsUserLoggedIn)
        {
            StartActivity();
        }
    }

    /// <summary>
    /// The tracer colour index of a club; by default clubs take colours in the order they are
    /// first hit.
    /// </summary>
    public virtual int GetClubColorIndex(string clubName)
    {
        return clubPopUpManager.GetClubTracerColorIndex(clubName);
    }

    #region Helpers

    protected string CurrentClubName
    {
        get { return clubPopUpManager.CurrentClubName; }
    }

    protected virtual void ProcessWatchShot_Common()
    {
    }

    protected virtual void ProcessWatchShot_BallIsMidFlight()
    {
    }

    /// <summary>
    /// The ball is at rest: true once the watch timer has run out.
    /// </summary>
    protected virtual bool ProcessWatchShot_IsSimulationComplete()
    {
        ktWatchBall.UpdateDeltaTime();

        if (ktWatchBall.isDone)
        {
            ktWatchBall.Reset();
            return true;
        }

        return false;
    }

    protected virtual void ShowBallMarker()
    {
    }

    /// <summary>
    /// Opens the logged-in user's activity of this game mode.
    /// </summary>
    protected virtual void StartActivity()
    {
        int typeId;
        int subTypeId;
        Activity.GetActivityTypeForGameRulesType(CGameManager.instance.currentGameType, out typeId, out subTypeId);
        activity = SessionAndActivityManager.Instance.CreateActivity(typeId, subTypeId);
    }

    protected void FinishActivity()
    {
        SessionAndActivityManager.Instance.CloseActivity();
        activity = null;
    }

    protected void ShutDownRequest()
    {
        CGameManager.instance.RequestShutdown(false);
    }

    protected void AddPlayerToGame(string id, string name, bool isLeftHanded)
    {
        players.Add(new PLAYER(id, name, isLeftHanded));
    }

    /// <summary>
    /// A new ball on the tee, followed by the camera.
    /// </summary>
    protected void CreateNewBall()
    {
        currentBall = CSimulationManager.instance.GetNewBall();
        ballHasLanded = false;
        golfCameraManager.SetTarget(currentBall.gameObject);
    }

    /// <summary>
    /// The flown ball stays on the range with the earlier ones.
    /// </summary>
    protected void AddCurrentBallToPrevBalls()
    {
        if (currentBall.name == CBall.NewBallName)
        {
            currentBall.name = CBall.OldBallName;
        }

        _prevBalls.Add(currentBall);
    }

    protected void ClearAllBalls()
    {
        foreach (var ball in _prevBalls)
        {
            if (ball != null)
            {
                Object.Destroy(ball.gameObject);
            }
        }

        _prevBalls.Clear();

        if (currentBall != null)
        {
            Object.Destroy(currentBall.gameObject);
        }

        currentBall = null;
    }

    /// <summary>
    /// Takes the replayed ball off the range; the next shot is a new one.
    /// </summary>
    protected void CleanUpReplay()
    {
        foreach (var ball in _prevBalls.FindAll(b => b != null && b.name == CBall.ReplayBallName))
        {
            _prevBalls.Remove(ball);
            Object.Destroy(ball.gameObject);
        }

        if (currentBall != null && currentBall.name == CBall.ReplayBallName)
        {
            Object.Destroy(currentBall.gameObject);
            currentBall = null;
        }

        isReplay = false;
    }

    protected void SetGameOver()
    {
        _isGameOver = true;
    }

    protected void ResetGameOver()
    {
        _isGameOver = false;
    }

    /// <summary>
    /// A ball's place in yards from the tee: x to the side (+ right, as offline), y downrange.
    /// </summary>
    protected Vector2 GetRelativeBallPos(Vector3 ballPosition, Vector3 teePosition)
    {
        Vector3 offset = (ballPosition - teePosition) * MetersToYards;
        return new Vector2(offset.x, offset.z);
    }

    #endregion
}
