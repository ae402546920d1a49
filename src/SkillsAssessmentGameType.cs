using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Skills assessment: one target green per point, at the point's distance, and a set number of
/// shots at it. Each shot is rated where the ball comes to rest: distance to the pin, left/right,
/// short/long, green hit or miss and dynamic handicap. The next target follows the last shot of a
/// target and the results follow the last target.
/// </summary>
public class SkillsAssessmentGameType : GameImprovementBehaviour, ITargetHitResultReceiver
{
    private const string NewGameButtonNameString = "NEW SKILLS ASSESSMENT";
    private const string RestartGameButtonNameString = "REPEAT SKILLS ASSESSMENT";

    /// <summary>
    /// The setup played: five targets from 50 to 150 yards, five shots at each, on greens 30 yards
    /// across (the size the results graphs draw).
    /// </summary>
    private static readonly float[] DistancesDefault = { 50f, 75f, 100f, 125f, 150f };
    private const int ShotsPerTargetDefault = 5;
    private const int CircleSizeDefault = 30;

    private const float MetersToYards = 1.09361f;

    private GreenTargetView _greenTargetView;
    private OfflinePanelTargetView _offlinePanelTargetView;
    private HitMissView _hitMissView;
    private SkillAssessmentPerformanceView _resultsView;
    private SAGameData _gameData;
    private SkillAssessmentShotData _currentShotData;
    private bool _isBallOnGreen;

    public SkillsAssessmentGameType(float timeWatchBall) : base(timeWatchBall)
    {
        _greenTargetView = CGameManager.instance.UiHolder.GreenTargetView;
        _offlinePanelTargetView = CGameManager.instance.UiHolder.OfflinePanelTargetView;
        _hitMissView = CGameManager.instance.UiHolder.HitMissView;

        ShowSettings();
    }

    private SkillAssessmentTargetSetup ActiveTarget
    {
        get { return _gameData.Targets[currentPoint]; }
    }

    /// <summary>
    /// This mode has no setup screen: the default setup starts the game at once.
    /// </summary>
    public override void ShowSettings()
    {
        var targetSetups = new List<SkillAssessmentTargetSetup>();
        foreach (var distance in DistancesDefault)
        {
            targetSetups.Add(new SkillAssessmentTargetSetup
            {
                Distance = distance,
                ClubName = Club.UndefinedClubName,
                CircleSize = CircleSizeDefault
            });
        }

        SetupCompleted(ShotsPerTargetDefault, targetSetups);
    }

    private void SetupCompleted(int shotsPerTarget, List<SkillAssessmentTargetSetup> targetSetups)
    {
        maxShotsPerPoint = shotsPerTarget;

        _gameData = new SAGameData(targetSetups, DateTime.Now.ToLocalTime());

        setupCompleted = true;
        StartGameplay();
    }

    /// <summary>
    /// No setup is saved for this mode.
    /// </summary>
    public override JSONObject GetSavedSetup()
    {
        return null;
    }

    public override void ClearSavedSetup()
    {}

    protected override void SaveCurrentSetupsToPlayerPrefs()
    {}

    protected override void ShotStarted()
    {
        _hitMissView.HideAll();
    }

    /// <summary>
    /// Rates the shot where the ball has come to rest, against the pin at the centre of the target
    /// green. World units are metres, x to the right and z down range.
    /// </summary>
    protected override void ShotDone(Vector3 ballPosition)
    {
        // The green reports through SetBallHitResult while CheckBall runs; a ball it cannot judge
        // counts as a miss.
        _isBallOnGreen = false;
        _greenTargetView.CheckBall(currentBall.transform);

        if (_isBallOnGreen)
        {
            _hitMissView.ShowHit();
        }
        else
        {
            _hitMissView.ShowMiss();
        }

        Vector3 fromPin = ballPosition - _greenTargetView.GetPosition();
        float leftRight = fromPin.x * MetersToYards;
        float shortLong = fromPin.z * MetersToYards;

        _currentShotData = new SkillAssessmentShotData
        {
            ShotFlightData = CFlightDataStorage.instance.GetMostRecentFlight(),
            LeftRightDistance = leftRight,
            ShortLongDistance = shortLong,
            DistanceToPin = Mathf.Sqrt(leftRight * leftRight + shortLong * shortLong),
            IsHit = _isBallOnGreen
        };

        ShowBallHitResult();
    }

    void ITargetHitResultReceiver.SetBallHitResult(bool isHit)
    {
        _isBallOnGreen = isHit;
    }

    /// <summary>
    /// A replayed shot is already stored, so it adds nothing.
    /// </summary>
    protected override void AddShotToCurrentTarget(Vector3 ballPosition)
    {
        if (isReplay)
        {
            return;
        }

        // The target rates the shot's dynamic handicap as it takes the shot.
        ActiveTarget.AddShot(_currentShotData);

        if (LoginManager.IsUserLoggedIn)
        {
            // The resting position and the hit are written onto the shot record the session
            // manager has just stored for this target.
            var shot = SessionAndActivityManager.Instance.GetLastShotFromCurrentActivity();
            var totalBallPos = GetRelativeBallPos(ballPosition, tee.transform.position);

            shot.TotalPosX = totalBallPos.x;
            shot.TotalPosY = totalBallPos.y;
            shot.ChallengeScoreDetail = _currentShotData.IsHit ? 1 : 0;
            shot.IsDirty = true;

            DatabaseManager.InsertOrUpdate(shot);
        }

        UpdateHUDPanel();
        UpdateTargetInfoPanel();

        if (IsGameCompleted)
        {
            ShowFinalResult();
        }
    }

    protected override bool IsCurrentTargetTheLastOne
    {
        get { return currentPoint == _gameData.Targets.Count - 1; }
    }

    protected override void ShowFinalResult()
    {
        if (_resultsView == null)
        {
            _resultsView = SkillAssessmentPerformanceView.Create();
        }

        _resultsView.Init(_gameData, this);

        SlideInAndOutPanel.HideAll();
        _resultsView.Show(true);
    }

    /// <summary>
    /// This mode has no next-target popup: the next target follows once the popup delay is over.
    /// </summary>
    protected override void ShowNextTargetPopup()
    {
        NextPoint();
    }

    protected override void StartSubActivity()
    {
        if (LoginManager.IsUserLoggedIn)
        {
            subActivity = SessionAndActivityManager.Instance.CreateSubActivity();

            if (subActivity == null)
            {
                return;
            }

            subActivity.TypeId = (int)UnityActivityType.SkillsAssessment;
            subActivity.SubTypeId = (int)UnityActivitySubType.SkillsAssessmentSA1;
            subActivity.DistanceToTarget = ActiveTarget.Distance;
            subActivity.IsDirty = true;
            DatabaseManager.InsertOrUpdate(subActivity);

            AppLog.Log("Added new Skills Assessment subactivity. ID = " + subActivity.Id, true);
        }
    }

    protected override void FinishSubActivity()
    {
        if (subActivity == null)
        {
            return;
        }

        SessionAndActivityManager.Instance.CloseSubActivity();

        AppLog.Log("Closed Skills Assessment subactivity. ID = " + subActivity.Id, true);
        subActivity = null;
    }

    /// <summary>
    /// Every shot of a target is kept; only its green is taken off the range and the panel.
    /// </summary>
    protected override void CleanupPrevPoint()
    {
        _greenTargetView.RemoveTarget();
        _offlinePanelTargetView.RemoveTarget();
    }

    protected override void SetupNextPoint()
    {
        _hitMissView.HideAll();
        _greenTargetView.CreateSkillsAssessmentTarget(ActiveTarget.CircleSize, ActiveTarget.Distance, this);
        _offlinePanelTargetView.CreateSATarget(ActiveTarget.CircleSize, ActiveTarget.Distance);
    }

    protected override void SetClub()
    {
        clubPopUpManager.SetClub(ActiveTarget.ClubName);
    }

    /// <summary>
    /// Left empty on purpose; this mode shows no HUD values.
    /// </summary>
    protected override void UpdateHUDPanel()
    {}

    /// <summary>
    /// Left empty on purpose; the target shows as its green on the range and on the offline panel.
    /// </summary>
    protected override void UpdateTargetInfoPanel()
    {}

    protected override void ExitGame()
    {
        CleanupPrevPoint();

        if (_resultsView != null)
        {
            _resultsView.Show(false);
        }

        base.ExitGame();
    }

    /// <summary>
    /// Throws away the results view; the setup then starts a new game.
    /// </summary>
    protected override void NewGame()
    {
        if (_resultsView != null)
        {
            _resultsView.Show(false);
            _resultsView.DestroyView();
        }
        _resultsView = null;

        base.NewGame();
    }

    /// <summary>
    /// Plays the same targets again from their first shot.
    /// </summary>
    protected override void RepeatGame()
    {
        _gameData.Reset();

        if (_resultsView != null)
        {
            _resultsView.Show(false);
        }

        base.RepeatGame();
    }

    protected override string NewGameButtonName
    {
        get { return NewGameButtonNameString; }
    }

    protected override string RestartGameButtonName
    {
        get { return RestartGameButtonNameString; }
    }
}
