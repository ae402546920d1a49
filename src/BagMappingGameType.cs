/*
 * Runs a bag-mapping session in which the player hits a set number of shots at each configured
 * club target, one target after another. The setup view hands the targets and limits to
 * SetupCompleted, which builds the game data and starts play, and mid-session edits arrive through
 * SetupUpdated. WatchShot captures where the ball first landed. ShotDone pairs that carry position
 * with the resting position and the latest flight, and AddShotToCurrentTarget stores the result on
 * the active point and, for logged-in users, on the database shot record. CleanupPrevPoint trims a
 * point's shots to the best-shots limit, and the setup is saved to PlayerPrefs as JSON and read
 * back into the setup view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalviRelWrapper;
using UnityEngine;

public class BagMappingGameType : GameImprovementBehaviour, IBagMappingGameType
{
    /// <summary>
    /// PlayerPrefs key under which the whole setup JSON from GetCurrentSetupJson is stored and read
    /// back by GetSavedSetup.
    /// </summary>
    private const string BM_SetupKey = "BM_Setup";

    /// <summary>
    /// Field names of the saved setup JSON written by GetCurrentSetupJson.
    /// </summary>
    public const string DistancesListKey = "BMDistancesList";
    public const string ClubsListKey = "BMClubsList";
    public const string ShotsPerTargetKey = "BMShotsPerTarget";
    public const string BestShotsSelectedKey = "BMBestShotsSelected";
    public const string IntendedGapKey = "BMIntendedGap";
    public const string GapToleranceKey = "BMGapTolerance";
    public const string IsLeftyKey = "BMIsLefty";

    /// <summary>
    /// Field names for the activity's AdditionalData JSON written in StartGameplay, separate from
    /// the saved-setup keys.
    /// </summary>
    private const string IntendedGapDataKey = "IntendedGap";
    private const string GapToleranceDataKey = "GapTolerance";

    private const string NewGameButtonNameString = "NEW BAG MAPPING";
    private const string RestartGameButtonNameString = "REPEAT BAG MAPPING";

    private BagMappingHudView _hudView;
    private BagMappingPointInfoView _pointInfoView;
    private BagMappingSetupView _bagMappingSetupView;
    private BagMappingNextPointPopupView _nextPointView;
    private BagMappingResultsView _resultsView;
    private BagMappingGameData _gameData;
    /// <summary>
    /// Built in ShotDone and consumed by AddShotToCurrentTarget for the same ball.
    /// </summary>
    private BagMappingShotData _currentShotData;
    /// <summary>
    /// Set when WatchShot captures the landing point and cleared only after a counted shot is
    /// stored, so each ball's carry position is taken once, at first landing.
    /// </summary>
    private bool _carryPosWasSaved;
    private Vector2 _carryBallPos;
    
    public BagMappingGameType(float timeWatchBall) : base(timeWatchBall)
    {
        _hudView = CGameManager.instance.UiHolder.BagMappingHudView;
        _hudView.Setup(this);

        _pointInfoView = BagMappingPointInfoView.Create();
        _pointInfoView.ShowButtons(false);
        _pointInfoView.OnDeleteButtonClick.AddListener(OnDeleteShotButtonClick);
        _pointInfoView.OnReplayButtonClick.AddListener(OnReplayShotButtonClick);
        
        _hudView.ShowLite();

        CSimulationManager.instance.SetBallTracerHasColor(true);

        ShowSettings();
    }

    /// <summary>
    /// Point for the current target index; null before any points exist, with an empty list, or
    /// while the index is negative.
    /// </summary>
    private BagMappingPointSetup ActivePoint
    {
        get
        {
            if (GameData.Points == null || GameData.Points.Count == 0 || currentPoint < 0)
            {
                return null;
            }

            return GameData.Points[currentPoint];
        }
    }
    /// <summary>
    /// Point after the current one, passed to the next-target popup.
    /// </summary>
    private BagMappingPointSetup NextPointInList
    {
        get
        {
            if (GameData.Points == null || GameData.Points.Count == 0)
            {
                return null;
            }

            return GameData.Points[currentPoint + 1];
        }
    }

    /// <summary>
    /// Locks the current target in the setup view and hides the delete and replay buttons once a
    /// shot starts.
    /// </summary>
    protected override void ShotStarted()
    {
        _bagMappingSetupView.BlockTarget(currentPoint, true);

        _pointInfoView.ShowButtons(false);
    }

    protected override void StartGameplay()
    {
        base.StartGameplay();

        _pointInfoView.gameObject.SetActive(true);

        if (LoginManager.IsUserLoggedIn)
        {
            // Gap values are stored as whole-number strings, e.g. 12.6 becomes "13", and the
            // JSON's double quotes are backslash-escaped before it is put on the activity.
            var jsonObject = new JSONObject();
            jsonObject.AddField(IntendedGapDataKey, _gameData.IntendedGap.ToString("F0"));
            jsonObject.AddField(GapToleranceDataKey, _gameData.GapTolerance.ToString("F0"));
            activity.AdditionalData = jsonObject.ToString().Replace("\"", "\\\"");

            activity.IsDirty = true;
            DatabaseManager.InsertOrUpdate(activity);
        }
    }

    public override bool WatchShot()
    {
        // A replayed ball is skipped: only a counted shot clears the flag again.
        if (CSimulationManager.instance.ballHasLanded && !_carryPosWasSaved && !isReplay)
        {
            // Taken relative to the tee, the same reference ShotDone uses for the resting
            // position.
            _carryBallPos = GetRelativeBallPos(currentBall.transform.position, tee.transform.position);
            _carryPosWasSaved = true;
        }

        return base.WatchShot();
    }

    /// <summary>
    /// Tracer color follows the target index, not the club name, so each target gets its own color.
    /// </summary>
    public override int GetClubColorIndex(string clubName)
    {
        return currentPoint;
    }

    protected override void ShotDone(Vector3 ballPosition)
    {
        Vector2 totalBallPos = GetRelativeBallPos(ballPosition, tee.transform.position);
        // Combines the most recent stored flight, the resting position and the carry position
        // saved by WatchShot.
        _currentShotData = new BagMappingShotData(CFlightDataStorage.instance.GetMostRecentFlight(), totalBallPos, _carryBallPos);

        ShowBallHitResult();
    }

    protected override void AddShotToCurrentTarget(Vector3 ballPosition)
    {
        // A replayed shot is not recorded again; only the buttons come back.
        if (isReplay)
        {
            _pointInfoView.ShowButtons(true);
            return;
        }

        AddShotDataToShotList(_currentShotData);

        if (LoginManager.IsUserLoggedIn)
        {
            // Treats the activity's last shot as the one just hit and adds the tee-relative carry
            // and total positions to it.
            var shot = SessionAndActivityManager.Instance.GetLastShotFromCurrentActivity();

            shot.CarryPosX = _currentShotData.CarryBallPosition.x;
            shot.CarryPosY = _currentShotData.CarryBallPosition.y;
            shot.TotalPosX = _currentShotData.TotalBallPosition.x;
            shot.TotalPosY = _currentShotData.TotalBallPosition.y;
            shot.IsDirty = true;

            DatabaseManager.InsertOrUpdate(shot);
        }

        UpdateHUDPanel();
        UpdateTargetInfoPanel();

        if (IsGameCompleted)
        {
            ShowFinalResult();
        }
        else
        {
            // Delete and replay stay available only while the point has room for more shots, e.g.
            // with 5 per point they hide after the fifth.
            _pointInfoView.ShowButtons(ActivePoint.Shots.Count < maxShotsPerPoint);
        }
    }

    private void AddShotDataToShotList(BagMappingShotData shotData)
    {
        ActivePoint.AddShot(shotData);
        // Re-arms WatchShot so the next ball's first landing is captured.
        _carryPosWasSaved = false;
    }

    public BagMappingGameData GameData
    {
        get { return _gameData; }
    }

    public IList<BagMappingPointSetup> PointSetups
    {
        get { return _gameData != null ? _gameData.Points : null; }
    }

    /// <summary>
    /// Limits are set before the game data is built, and setupCompleted is raised before
    /// StartGameplay, which reads _gameData.
    /// </summary>
    public void SetupCompleted(int maxShotsPerPoint, int maxBestShotsSelected, float intendedGap, float gapTolerance, bool isLefty, List<BagMappingPointSetup> pointSetups)
    {
        this.maxBestShotsSelected = maxBestShotsSelected;
        this.maxShotsPerPoint = maxShotsPerPoint;

        _gameData = new BagMappingGameData(pointSetups, intendedGap, gapTolerance, DateTime.Now.ToLocalTime());

        _bagMappingSetupView.Show(false);

        // Handedness is applied only when the membership grants the golfer-orientation feature;
        // otherwise isLefty is ignored.
        if(MembershipManager.GetAccess(STSWMMSFeatureFlagType.Settings_GolferOrientation))
        {
            gameSettings.UpdateHandnessValue(isLefty);
        }

        setupCompleted = true;
        StartGameplay();
    }

    /// <summary>
    /// Applies setup edits made mid-session and refreshes the target panel, selected club and HUD
    /// so they match the new point list.
    /// </summary>
    public void SetupUpdated(List<BagMappingPointSetup> pointSetups, bool isLefty)
    {
        GameData.UpdateSetup(pointSetups);
        if(MembershipManager.GetAccess(STSWMMSFeatureFlagType.Settings_GolferOrientation))
        {
            gameSettings.UpdateHandnessValue(isLefty);
        }

        UpdateTargetInfoPanel();
        SetClub();
        UpdateHUDPanel();
        _bagMappingSetupView.Show(false);
    }

    public override void RedoPoint()
    {
        // Clears the current point's shots and unlocks its target in the setup view before the
        // base redo runs.
        PointSetups[currentPoint].Reset();
        _bagMappingSetupView.BlockTarget(currentPoint, false);
        base.RedoPoint();
    }

    public override void ShowSettings()
    {
        // Created once and filled from the saved setup, which is null when nothing was saved;
        // later calls only show it again.
        if (_bagMappingSetupView == null)
        {
            _bagMappingSetupView = BagMappingSetupView.Create();
            _bagMappingSetupView.Init(this, GetSavedSetup());
        }

        _bagMappingSetupView.Show(true);
    }

    public override JSONObject GetSavedSetup()
    {
        if (PlayerPrefs.HasKey(BM_SetupKey))
        {
            return JSONObject.Create(PlayerPrefs.GetString(BM_SetupKey));
        }
        return null;
    }

    public override void ClearSavedSetup()
    {
        PlayerPrefs.DeleteKey(BM_SetupKey);
    }

    protected override void UpdateHUDPanel()
    {}

    protected override void UpdateTargetInfoPanel()
    {
        // Point number is shown 1-based, e.g. index 2 of 5 points reads as 3 of 5.
        _pointInfoView.UpdateInfo(currentPoint + 1, PointSetups.Count, currentShot, maxShotsPerPoint, ActivePoint.ClubName);
    }

    protected override bool IsCurrentTargetTheLastOne
    {
        // With 4 points, true when the index is 3.
        get { return currentPoint == GameData.Points.Count - 1; }
    }

    protected override void SaveCurrentSetupsToPlayerPrefs()
    {
        var currentSetupJson = GetCurrentSetupJson();

        PlayerPrefs.SetString(BM_SetupKey, currentSetupJson.ToString());
    }

    private JSONObject GetCurrentSetupJson()
    {
        JSONObject legsArray = JSONObject.arr;
        JSONObject clubNamesArray = JSONObject.arr;

        // Club names are saved in point order.
        foreach (var pointSetup in PointSetups)
        {
            clubNamesArray.Add(pointSetup.ClubName);
        }

        var distancesJson = JSONObject.Create();
        distancesJson.AddField(DistancesListKey, legsArray);
        distancesJson.AddField(ClubsListKey, clubNamesArray);
        distancesJson.AddField(ShotsPerTargetKey, maxShotsPerPoint);
        distancesJson.AddField(BestShotsSelectedKey, maxBestShotsSelected);
        distancesJson.AddField(IntendedGapKey, GameData.IntendedGap);
        distancesJson.AddField(GapToleranceKey, GameData.GapTolerance);
        // Handedness is read from the live settings, not from the value passed to setup.
        distancesJson.AddField(IsLeftyKey, CGameManager.instance.UiHolder.GameSettings.IsHandnessLefty);

        return distancesJson;
    }

    protected override void ShowFinalResult()
    {
        _pointInfoView.ShowButtons(false);

        // Trims the last point's shots before results are shown.
        CleanupPrevPoint();

        SerializeGameToXml();

        if (_resultsView == null)
        {
            _resultsView = BagMappingResultsView.Create();
            _resultsView.Init(this);
        }

        // Other slide panels are hidden before the results view appears.
        SlideInAndOutPanel.HideAll();
        _resultsView.Show(true);
    }

    protected override void ShowNextTargetPopup()
    {
        // Popup view is created on first use and reused afterwards.
        if (_nextPointView == null)
        {
            _nextPointView = BagMappingNextPointPopupView.Create();
        }

        _pointInfoView.ShowButtons(false);

        _nextPointView.Show(this, NextPointInList, NextPointNumber, PointSetups.Count);
    }

    private void SerializeGameToXml()
    {
    }

    protected override void StartSubActivity()
    {
        if (LoginManager.IsUserLoggedIn)
        {
            subActivity = SessionAndActivityManager.Instance.CreateSubActivity();

            // Without a sub-activity no type is set and nothing is logged.
            if(subActivity == null)
            {
                return;
            }

            subActivity.TypeId = (int)UnityActivityType.BagMapping;
            subActivity.SubTypeId = (int)UnityActivitySubType.BagMappingBM1;

            AppLog.Log("Added new Bag Mapping subactivity. ID = " + subActivity.Id, true);
        }
    }

    protected override void FinishSubActivity()
    {
        // Nothing to close when no sub-activity was started, e.g. when not logged in.
        if (subActivity == null)
        {
            return;
        }

        SessionAndActivityManager.Instance.CloseSubActivity();

        AppLog.Log("Closed Bag Mapping subactivity. ID = " + subActivity.Id, true);
        // Cleared so a second call does nothing.
        subActivity = null;
    }

    protected override void CleanupPrevPoint()
    {
        if (ActivePoint == null)
        {
            return;
        }

        // Deletes one flight per pass until the point holds at most maxBestShotsSelected shots,
        // e.g. 5 shots with 3 kept means two deletions; the loop ends only if each deletion
        // removes a shot from ActivePoint, as OnFlightWasDeleted does for a matching shot id.
        while (ActivePoint.Shots.Count > maxBestShotsSelected)
        {
            var shot = ActivePoint.GetRemotenessShot();
            CFlightDataStorage.instance.DeleteFlight(shot.ShotFlightData.timeOfHit);
        }
    }

    protected override void SetupNextPoint()
    {}

    protected override void SetClub()
    {
        clubPopUpManager.SetClub(ActivePoint.ClubName);
    }

    protected override void ExitGame()
    {
        // On exit the views are hidden, not destroyed.
        if (_bagMappingSetupView != null)
        {
            _bagMappingSetupView.Deinit();
            _bagMappingSetupView.Show(false);
        }

        if (_resultsView != null)
        {
            _resultsView.Show(false);
        }

        base.ExitGame();
    }

    protected override void NewGame()
    {
        // Setup and results views are destroyed and dropped along with the game data, so the next
        // ShowSettings builds a fresh setup view from the saved setup.
        if (_bagMappingSetupView != null)
        {
            _bagMappingSetupView.Deinit();
            _bagMappingSetupView.DestroyView();
        }
        _bagMappingSetupView = null;
        
        if (_resultsView != null)
        {
            _resultsView.Show(false);
            _resultsView.DestroyView();
        }
        _resultsView = null;
        
        _gameData = null;

        base.NewGame();
    }

    protected override void RepeatGame()
    {
        // Repeating needs an existing setup view and point list; otherwise nothing happens.
        if (_bagMappingSetupView == null || PointSetups == null)
        {
            return;
        }

        // Setup is captured before GameData.Reset so the setup view can be re-initialized with the
        // same clubs and settings.
        var state = GetCurrentSetupJson();
        GameData.Reset();

        if (_bagMappingSetupView != null)
        {
            _bagMappingSetupView.Deinit();
            _bagMappingSetupView.Show(false);
            _bagMappingSetupView.Init(this, state);
        }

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

    protected override void OnFlightWasDeleted(TFlightData flightData)
    {
        _pointInfoView.ShowButtons(false);

        // Finds the deleted flight's shot by its shot id; a flight not on the active point changes
        // no shot list here.
        var shotData = ActivePoint.Shots.FirstOrDefault(shot => shot.ShotFlightData.esnShotId == flightData.esnShotId);
        if (shotData != null)
        {
            ActivePoint.RemoveShot(shotData);
        }

        // Next shot number follows the remaining count, e.g. 3 shots left makes the next one shot
        // 4.
        currentShot = ActivePoint.Shots.Count + 1;

        base.OnFlightWasDeleted(flightData);
    }
}
