/*
 * Abstract base for practice modes made of points, each played with a fixed number of shots. Each
 * shot goes through PrepareTee, TakeShot (ShotStarted), WatchShot (ShotDone once, then
 * AddShotToCurrentTarget) and PostShot. Subclasses call ShowBallHitResult to move to the next
 * shot, queue the next-target popup, or mark the game complete. PostShot then raises game over,
 * and GameOver clears it once FinishGame has requested a new game. Timed actions run one at a time
 * from Update through a queue. The exit popup's new-game, repeat and exit choices each pass
 * through FinishGame first.
 */
using System;
using System.Collections.Generic;
using BestHTTP.JSON;
using UnityEngine;
using AppUtils;
using Data;

public abstract class GameImprovementBehaviour : BaseGameBehaviour, IGameImprovementGameType
{
    protected const int InitialTargetIndex = -1;
    protected const int InitialShotIndex = 1;
    /// <summary>
    /// Seconds between the last shot on a point and the next-target popup.
    /// </summary>
    private const float NextPointPopUpDelay = 3.5f;

    private bool _isGameCompleted;

    protected bool isReadyForShot;
    private bool _isNewGameRequested;
    protected bool setupCompleted;
    protected int currentPoint;
    protected int currentShot;
    protected int maxShotsPerPoint;
    protected int maxBestShotsSelected;
    protected Activity subActivity;
    private Queue<DelayedJob> _delayedJobs;
    private DelayedJob _currentDelayedJob;
    
    /// <summary>
    /// Makes ShotDone run once per shot, because WatchShot is polled many times while the flight
    /// finishes; PostShot clears it.
    /// </summary>
    private bool _isHitResultDisplayed;

    public abstract void ShowSettings();
    public abstract JSONObject GetSavedSetup();
    public abstract void ClearSavedSetup();
    protected abstract void ShotStarted();
    protected abstract void ShotDone(Vector3 ballPosition);
    protected abstract void AddShotToCurrentTarget(Vector3 ballPosition);
    protected abstract bool IsCurrentTargetTheLastOne { get; }
    protected abstract string NewGameButtonName { get; }
    protected abstract string RestartGameButtonName { get; }
    protected abstract void SaveCurrentSetupsToPlayerPrefs();
    protected abstract void ShowFinalResult();
    protected abstract void ShowNextTargetPopup();
    protected abstract void StartSubActivity();
    protected abstract void FinishSubActivity();
    protected abstract void CleanupPrevPoint();
    protected abstract void SetupNextPoint();
    protected abstract void SetClub();
    protected abstract void UpdateHUDPanel();
    protected abstract void UpdateTargetInfoPanel();

    protected GameImprovementBehaviour(float timeWatchBall) : base()
    {
        // Sets up the scene for practice: weather UI off, ball-watch timer set, pin, green and
        // target rings hidden, yard markers shown.
        WeatherManager.instance.ShowUI(false);

        _delayedJobs = new Queue<DelayedJob>();
        this.timeWatchBall = timeWatchBall;
        ktWatchBall.OverideTimerToWaitValue(timeWatchBall);
        uiDialsHUD.SetActive(true);
        uiClubSelect.SetActive(true);

        var pinManager = pin.GetComponent<PinManager>();
        if (pinManager != null)
        {
            pinManager.pinAndFlag.SetActive(false);
            pinManager.theGreen.SetActive(false);
            pinManager.targetRings.SetActive(false);
            pinManager.yardMarkers.SetActive(true);
            pinManager.SetToggleToMarkers();
        }
    }

    protected virtual int NextPointNumber
    {
        // currentPoint is zero-based, so one +1 gives the current point's number and the second
        // gives the next one's: at currentPoint 0 this returns 2.
        get { return currentPoint + 1 + 1; }
    }

    public override bool PrepareTee()
    {
        if (isReplay)
        {
            CleanUpReplay();
        }

        currentBall = CSimulationManager.instance.GetNewBall();
        ballHasLanded = false;

        golfCameraManager.SetTarget(currentBall.gameObject);
        tracerManager.ChangeTracerDisplay(gameSettings.TracerAmount);

        panelFade.FadeIn();
        uiClubSelect.SetActive(true);

        CSimulationManager.instance.UpdateHMPlayerHandedness(CGameManager.instance.UiHolder.GameSettings.IsHandnessLefty);

        return true;
    }

    public override bool TakeShot()
    {
        base.TakeShot();

        // Only a launched ball counts as a shot; otherwise the state machine is told the shot has
        // not started.
        if (CSimulationManager.instance.ballLaunched)
        {
            isReplayAvailable = false;
            panelFade.FadeOut();
            uiClubSelect.SetActive(false);
            ShotStarted();
            return true;
        }

        return false;
    }

    private void ShowHideHUDPanels(bool show)
    {
        Transform uiTransform = uiDialsHUD.transform;
        uiTransform.Find("BottomPanel").gameObject.SetActive(show);
        uiTransform.Find("RightPanel").gameObject.SetActive(show);
        uiTransform.Find("TopRightPanel").gameObject.SetActive(show);
    }

    public override bool WatchShot()
    {
        if (CSimulationManager.instance.isSimulationComplete && !_isHitResultDisplayed)
        {
            ShotDone(currentBall.transform.position);
            _isHitResultDisplayed = true;
        }
        
        // The shot is added to the target only after the base finishes watching, after ShotDone
        // has already reported the result.
        if (base.WatchShot())
        {
            AddShotToCurrentTarget(currentBall.transform.position);
            return true;
        }

        return false;
    }

    public override bool MoveTee()
    {
        // The tee waits while isReadyForShot is false, for example while the next-target popup is
        // pending.
        return isReadyForShot;
    }

    public override bool PostShot()
    {
        isReplayAvailable = true;
        _isHitResultDisplayed = false;
        // The game-completed flag is set by ShowBallHitResult during the last shot, so game over
        // begins after that shot's post-processing.
        if (_isGameCompleted)
        {
            SetGameOver();
        }
        
        base.PostShot();
        
        return true;
    }

    public override bool SetNextTurn()
    {
        if (currentBall != null)
        {
            AddCurrentBallToPrevBalls();
        }

        golfCameraManager.SetCameraBehavior(DefaultCameraBehavior);
        CSimulationManager.instance.ResetScene();
        return true;
    }

    public override bool GameOver()
    {
        // Stays in game over until FinishGame marks a new game as requested; it then clears balls
        // and resets.
        if (_isNewGameRequested)
        {
            ClearAllBalls();
            _isNewGameRequested = false;
            ResetGameOver();
            return true;
        }

        return false;
    }

    public override void ChangeCameraMode(CGolfCamera.CAMERA_BEHAVIOR camMode, bool isIgnoreBallLand)
    {
        ignoreBallLand = isIgnoreBallLand;
        _cameraBehaviour = camMode;
        switch (camMode)
        {
            // The static and 45-degree cameras use a fixed 1.5 second watch time; other modes use
            // the value given to the constructor.
            case CGolfCamera.CAMERA_BEHAVIOR.CAMERA_STATIC_USER_PERSPECTIVE:
            case CGolfCamera.CAMERA_BEHAVIOR.CAMERA_45_DEGREES:
                ktWatchBall.OverideTimerToWaitValue(1.5f);
                break;
            default:
                ktWatchBall.OverideTimerToWaitValue(timeWatchBall);
                break;
        }
    }

    public override void RequestExitGame()
    {
        ShowExitPopup();
    }

    public override bool IsReadyForGameStart
    {
        get { return setupCompleted; }
    }

    public override void Update()
    {
        // Only the delayed-job queue is serviced each frame.
        ProcessDelayedJobs();
    }

    public bool IsGameCompleted
    {
        get { return _isGameCompleted; }
    }

    #region INPUT_PROCESSING
    #region Setters

    public virtual void NextPoint()
    {
        // The previous point's cleanup and sub-activity end come before the index moves, and the
        // new sub-activity starts after it, so each point records its own shots.
        CleanupPrevPoint();

        FinishSubActivity();
        // Removes the tracers of the finished point's shots, one per allowed shot.
        tracerManager.DestroyLastAmount(maxShotsPerPoint);

        CFlightDataStorage.instance.ClearAllData();
        numericDisplays.NewSession();

        currentPoint++;
        currentShot = 1;

        StartSubActivity();
        UpdateTargetInfoPanel();
        SetupNextPoint();
        SetClub();
        UpdateHUDPanel();

        isReadyForShot = true;
    }

    public virtual void RedoPoint()
    {
        // Removes one point's worth of shots from the numeric displays and restarts the shot count
        // without changing the point.
        numericDisplays.DeleteCountOfShots(maxShotsPerPoint);

        currentShot = 1;
        UpdateTargetInfoPanel();
        isReadyForShot = true;
    }

    public virtual void RedoShot()
    {
        numericDisplays.DeleteShot(CFlightDataStorage.instance.GetMostRecentFlight());
        UpdateTargetInfoPanel();
        isReadyForShot = true;
    }
    #endregion
    #endregion

    #region OPTIONS_MENU
    public void ShowExitPopup()
    {
        _gameExitPanel.Show(NewGameButtonName, RestartGameButtonName, "EXIT", () =>
        {
            _gameExitPanel.Hide();
            NewGame();
        }, () =>
        {
            _gameExitPanel.Hide();
            RepeatGame();
        }, () =>
        {
            _gameExitPanel.Hide();
            ExitGame();
        });
    }
    #endregion

    private void CreateDelayedJob(Action action, float delay)
    {
        DelayedJob djb = new DelayedJob();
        djb.Delay = delay;
        djb.MethodToCall = action;
        _delayedJobs.Enqueue(djb);
    }

    private void ProcessDelayedJobs()
    {
        // Jobs run one at a time, and a job's delay only starts counting once it is dequeued, so
        // delays add up: two 3.5-second jobs queued together fire at about 3.5 and 7 seconds.
        if (_currentDelayedJob == null && _delayedJobs.Count >= 1)
        {
            _currentDelayedJob = _delayedJobs.Dequeue();
        }

        if (_currentDelayedJob == null)
            return;

        _currentDelayedJob.Delay -= Time.deltaTime;

        if (_currentDelayedJob.Delay <= 0)
        {
            _currentDelayedJob.MethodToCall.Invoke();
            _currentDelayedJob = null;
        }
    }

    protected virtual bool IsCurrentShotTheLastOne
    {
        get { return currentShot == maxShotsPerPoint; }
    }

    protected void OnReplayShotButtonClick()
    {
        numericDisplays.ReplayShot();
    }

    private void FinishGame()
    {
        // A completed game has its activities finished and requests a new game, which GameOver
        // then handles. An unfinished game has its activities closed and deleted instead.
        if (_isGameCompleted)
        {
            FinishSubActivity();
            FinishActivity();
            _isGameCompleted = false;
            _isNewGameRequested = true;
        }
        else
        {
            if (activity != null)
            {
                SessionAndActivityManager.Instance.CloseAndDeleteCurrentActivities();
            }
                
            activity = null;
            subActivity = null;
        }
        // Pairs with the subscription in StartGameplay, so repeating a game does not add the
        // handler twice.
        CFlightDataStorage.instance.OnFlightWasDeleted -= OnFlightWasDeleted;
    }

    protected void ShowBallHitResult()
    {
        // Replays never advance the game.
        if (isReplay)
            return;
        
        // With five shots per point, shots 1 to 4 only increment the counter. The fifth either
        // completes the game on the last target, saving setups, or blocks shooting and queues the
        // next-target popup.
        if (IsCurrentShotTheLastOne)
        {
            if (IsCurrentTargetTheLastOne)
            {
                _isGameCompleted = true;
                SaveCurrentSetupsToPlayerPrefs();
            }
            else
            {
                isReadyForShot = false;
                CreateDelayedJob(ShowNextTargetPopup, NextPointPopUpDelay);
            }
        }
        else
        {
            currentShot++;
        }
    }

    protected virtual void StartGameplay()
    {
        CFlightDataStorage.instance.ClearAllData();
        if (LoginManager.IsUserLoggedIn && activity == null)
        {
            StartActivity();
        }

        // Starts at -1 so the NextPoint call below moves to point 0.
        currentPoint = -1;
        currentShot = 1;
        
        CFlightDataStorage.instance.OnFlightWasDeleted += OnFlightWasDeleted;
        NextPoint();
    }

    protected virtual void ExitGame()
    {
        FinishGame();
        CGameManager.instance.RequestShutdown(false);
    }

    protected virtual void NewGame()
    {
        FinishGame();
        ShowSettings();
    }

    protected virtual void RepeatGame()
    {
        FinishGame();
        StartGameplay();
    }
    
    protected virtual void OnDeleteShotButtonClick()
    {
        numericDisplays.DeleteShot(CFlightDataStorage.instance.GetMostRecentFlight());
    }

    protected virtual void OnFlightWasDeleted(TFlightData flightData)
    {
        UpdateTargetInfoPanel();
        UpdateHUDPanel();
    }
}
