/*
 * Runs a game in which the player works through a list of clubs and, for each club, a run of swing
 * lengths from a quarter swing up to a full swing. The setup view calls SetupCompleted, which
 * builds the game data and starts play. NextPoint then moves a cursor, made of currentPoint and
 * the active club's CurrentSwing, one swing at a time, and goes to the next club after that club's
 * full swing. Each finished shot is tagged with its swing and stored on the active club. Before
 * the cursor moves on, the finished swing's shots are cut down to the best ones, and setup choices
 * are saved as JSON in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DalviRelWrapper;
using UnityEngine;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace

public class WedgeMatrixGameType : GameImprovementBehaviour, IWedgeMatrixGameType
{      
    /// <summary>
    /// PlayerPrefs key that holds the whole setup JSON; the public keys below name the fields
    /// inside that JSON.
    /// </summary>
    private const string WM_SetupKey = "WM_Setup";       
    public const string ClubsListKey = "WMClubsList";    
	public const string ShotsPerTargetKey = "WMShotsPerTarget";
	public const string BestShotsSelectedKey = "WMBestShotsSelected";
	public const string IsTotalKey = "WMIsTotal";
	public const string IsLeftyKey = "WMIsLefty";
	public const string SwingTypeKey = "WMSwingType";

    private const string NewGameButtonNameString = "NEW WEDGE MATRIX";
    private const string RestartGameButtonNameString = "REPEAT WEDGE MATRIX";
	/// <summary>
	/// Green size passed to the fairway view; the constructor scales both by 0.9144, the
	/// yards-to-metres factor, so 80 becomes about 73.2.
	/// </summary>
	private const float WMGreenWidth = 80F;
	private const float WMGreenLength = 200F;

	private WedgeMatrixHudView _hudView;
	private WedgeMatrixPointInfoView _pointInfoView;
	private WedgeMatrixSetupView _setupView;
	private WedgeMatrixNextPointPopupView _nextPointView;
	private WedgeMatrixResultsView _resultsView;
	private GolfFieldFairwaysView _golfFieldFairwaysView;

	private WedgeMatrixGameData _gameData;
    private bool _isTotal;
    /// <summary>
    /// Club being played; null before the first NextPoint, while currentPoint is still -1, or when
    /// there are no points.
    /// </summary>
    private WedgeMatrixPointSetup ActivePoint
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
    /// Club that the next-target popup previews: the first club before play starts, the following
    /// club once the active club has done its full swing, and otherwise the same club for its next
    /// swing.
    /// </summary>
    private WedgeMatrixPointSetup NextPointInList {
	    get
	    { 
		    if (GameData.Points == null || GameData.Points.Count == 0) {
			    return null;
		    }

		    if (currentPoint < 0) {
			    return GameData.Points[0];
		    }

		    return ActivePoint.IsLastSwing ?  GameData.Points[currentPoint + 1] : GameData.Points[currentPoint];
	    }
    }

    /// <summary>
    /// One-based club number for the popup; it stays at currentPoint + 1 while the active club has
    /// swings left and defers to the base count after its full swing.
    /// </summary>
    protected override int NextPointNumber {
	    get
	    {
		    if (currentPoint < 0)
		    {
			    return 1;
		    }

		    return ActivePoint.IsLastSwing ? base.NextPointNumber : currentPoint + 1;
	    }
    }

    /// <summary>
    /// Swing that the popup previews: a quarter swing for a fresh game or a new club, and otherwise
    /// the active swing's enum value plus one.
    /// </summary>
    private SwingTypes NextSwingType
    {
	    get
	    {
		    if (currentPoint < 0 && currentShot < 0)
		    {
			    return SwingTypes.OneQuarter;
		    }

		    return ActivePoint.IsLastSwing ? SwingTypes.OneQuarter : (SwingTypes)((int)NextPointInList.CurrentSwing + 1);
	    }
    }

    /// <summary>
    /// Wires up the HUD and the info panel, shows the wedge matrix area on the field, creates the
    /// results view early and ends by opening setup; play starts only when setup calls
    /// SetupCompleted.
    /// </summary>
    public WedgeMatrixGameType(float timeWatchBall) : base(timeWatchBall) {
	    _hudView = CGameManager.instance.UiHolder.WedgeMatrixHudView;
	    _hudView.Setup(this);

		_golfFieldFairwaysView = CGameManager.instance.UiHolder.FairwaysFieldView;
		_golfFieldFairwaysView.ShowWedgeMatrix(true);
		_golfFieldFairwaysView.SetWedgeMatrixParams(WMGreenWidth * 0.9144F, WMGreenLength * 0.9144F);

	    _pointInfoView = WedgeMatrixPointInfoView.Create();
	    _pointInfoView.ShowButtons(false);

	    _pointInfoView.OnDeleteButtonClick.AddListener(OnDeleteShotButtonClick);
	    _pointInfoView.OnReplayButtonClick.AddListener(OnReplayShotButtonClick);

	    _hudView.ShowLite();

	    CSimulationManager.instance.SetBallTracerHasColor(true);

        _resultsView = WedgeMatrixResultsView.Create();
        _resultsView.Init(this);

        ShowSettings();
    }

    /// <summary>
    /// Locks the active club's entry in the setup view and hides replay/delete while a shot is in
    /// flight; RedoPoint unlocks the entry again.
    /// </summary>
    protected override void ShotStarted() {
	    _setupView.BlockTarget(currentPoint, true);
	    _pointInfoView.ShowButtons(false);
    }

    protected override void StartGameplay() {
    	// clear flight data storage to be sure it's empty.
    	CFlightDataStorage.instance.ClearAllData();

    	if (LoginManager.IsUserLoggedIn && activity == null) {
		    StartActivity();
	    }

	    // Both indices are -1 while the popup is built, so the preview properties describe the
	    // first club's quarter swing; currentShot becomes 1 only after that.
	    currentPoint = -1;
	    currentShot = -1;

		// Keeps each club's shot list in step with flight storage; CleanupPrevPoint depends on
		// this handler to lower ShotsCount.
		CFlightDataStorage.instance.OnFlightWasDeleted += OnFlightWasDeleted;

	    ShowNextTargetPopup();

	    // Replaces the buttons that ShowNextTargetPopup just enabled; at the start there is
	    // nothing to redo, so only proceed is offered.
	    _nextPointView.ShowButtons(false, false, true);

	    _pointInfoView.gameObject.SetActive(true);

	    currentPoint = -1;
	    currentShot = 1;
    }

    /// <summary>
    /// Ignores the club name and colours tracers by club index, so every swing of one club gets the
    /// same colour.
    /// </summary>
    public override int GetClubColorIndex(string clubName) {
	    return currentPoint;
    }

    protected override void ShotDone(Vector3 ballPosition) {
		ShowBallHitResult();
	}

	protected override void AddShotToCurrentTarget(Vector3 ballPosition) {
	    // A replayed shot is already stored, so only the replay and delete buttons come back.
	    if (isReplay) {
		    _pointInfoView.ShowButtons(true);
		} else {
			// Tags the newest flight with the active swing as an int so that stored shots can be
			// grouped by swing.
			TFlightData flightData = CFlightDataStorage.instance.GetMostRecentFlight();
			flightData.swingLength = (int)ActivePoint.CurrentSwing;
		    ActivePoint.AddShot(flightData);

		    // For logged-in users, the last shot of the current activity is stamped with the swing
		    // and marked dirty, then written to the database.
		    if (LoginManager.IsUserLoggedIn) {
				Data.Shot shot = SessionAndActivityManager.Instance.GetLastShotFromCurrentActivity();
				shot.SwingLength = (int)ActivePoint.CurrentSwing;
				shot.IsDirty = true;
				DatabaseManager.InsertOrUpdate(shot);
			}

		    UpdateHUDPanel();
		    UpdateTargetInfoPanel();

		    if (IsGameCompleted) {
			    ShowFinalResult();
		    } else {
			    // Replay and delete are offered only while the swing has room for more shots; once
			    // it reaches maxShotsPerPoint, the player moves on through the popup.
			    _pointInfoView.ShowButtons(ActivePoint.ShotsCount < maxShotsPerPoint);
		    }
		}
	}

    /// <summary>
    /// The last target is the final club on its full swing, not just the final club.
    /// </summary>
    protected override bool IsCurrentTargetTheLastOne => ActivePoint.IsLastSwing && currentPoint == GameData.Points.Count - 1;

	protected override string NewGameButtonName => NewGameButtonNameString;

    protected override string RestartGameButtonName => RestartGameButtonNameString;

    public WedgeMatrixGameData GameData => _gameData;

    public IList<WedgeMatrixPointSetup> PointSetups => _gameData != null ? _gameData.Points : null;

    /// <summary>
    /// Stores the shot limits and builds fresh game data stamped with local time. It applies
    /// handedness only when the membership allows it, then sets the distance mode, no centerline
    /// and a super-soft green. It flags setup as done before StartGameplay runs.
    /// </summary>
    public void SetupCompleted(int maxShotsPerPoint, int maxBestShotsSelected, bool isLefty, bool isTotal,
        List<WedgeMatrixPointSetup> pointSetups) {
	    this.maxBestShotsSelected = maxBestShotsSelected;
	    this.maxShotsPerPoint = maxShotsPerPoint;
        _isTotal = isTotal;

		_gameData = new WedgeMatrixGameData(pointSetups, DateTime.Now.ToLocalTime());

	    _setupView.Show(false);
	    _hudView.ShowExtended();
	    if (MembershipManager.GetAccess(STSWMMSFeatureFlagType.Settings_GolferOrientation))
	    {
		    gameSettings.UpdateHandnessValue(isLefty);
	    }
		gameSettings.SetDistanceToTotal(isTotal);
		gameSettings.EnableCenterline(false, false);
		gameSettings.SetGroundConditionSuperSoft(true, GrassManager.GrassType.GRASS_TYPE_GREEN);
        setupCompleted = true;	
	    StartGameplay();
    }

    /// <summary>
    /// Applies setup changes mid-game without resetting progress, then refreshes the panels and
    /// club for the active point, so a point must already be active.
    /// </summary>
    public void SetupUpdated(List<WedgeMatrixPointSetup> pointSetups, bool isLefty, bool isTotal) {
	    GameData.UpdateSetup(pointSetups);
	    _isTotal = isTotal;
	    if (MembershipManager.GetAccess(STSWMMSFeatureFlagType.Settings_GolferOrientation))
	    {
		    gameSettings.UpdateHandnessValue(isLefty);
	    }
	    CGameManager.instance.UiHolder.GameSettings.SetDistanceToTotal(isTotal);
	    UpdateTargetInfoPanel();
	    SetClub();
	    UpdateHUDPanel();
	    _setupView.Show(false);
    }

    /// <summary>
    /// Runs from the popup's proceed button or its timer. It cuts the finished swing down to its
    /// best shots, closes its sub-activity, and clears its tracers and flight data before the
    /// cursor moves.
    /// </summary>
    public override void NextPoint() {
	    CleanupPrevPoint();
	    FinishSubActivity();

	    tracerManager.DestroyLastAmount(maxShotsPerPoint);
        CFlightDataStorage.instance.ClearAllData();
        numericDisplays.NewSession();

        // At the start or after a full swing, the cursor moves to the next club, which begins at a
        // quarter swing; otherwise the same club steps to its next swing.
        if (currentPoint == -1 || ActivePoint.IsLastSwing) {
			currentPoint++;
	    } else {
		    ActivePoint.NextSwing();
	    }

	    currentShot = 1;
	
        // Must run after the cursor moves, because the sub-activity records
        // ActivePoint.CurrentSwing.
        StartSubActivity();
        UpdateTargetInfoPanel();
        SetupNextPoint();
        SetClub();
        UpdateHUDPanel();

        isReadyForShot = true;
    }

    public override void RedoPoint() {
	    // Clears every swing of the current club and returns it to a quarter swing, so the whole
	    // club is replayed.
	    PointSetups[currentPoint].Reset();
	    _setupView.BlockTarget(currentPoint, false);
	    base.RedoPoint();
    }

    public override void ShowSettings() {
	    // The setup view is created once and kept; NewGame destroys it, so the next call rebuilds
	    // it from the saved setup.
	    if (_setupView == null) {
		    _setupView = WedgeMatrixSetupView.Create();
		    _setupView.Init(this, GetSavedSetup());
	    }

	    _setupView.Show(true);
    }

    /// <summary>
    /// Returns null when nothing has been saved.
    /// </summary>
    public override JSONObject GetSavedSetup() {
	    return PlayerPrefs.HasKey(WM_SetupKey) ? JSONObject.Create(PlayerPrefs.GetString(WM_SetupKey)) : null;
    }

    public override void ClearSavedSetup() {
	    PlayerPrefs.DeleteKey(WM_SetupKey);
    }

    protected override void UpdateHUDPanel() {
	    // Passes a one-based club number; currentPoint must be at least 0.
	    _hudView.UpdatePanel(currentPoint + 1, GameData.Points.Count, GameData.Points[currentPoint].CurrentSwing);
    }

    protected override void UpdateTargetInfoPanel() {
	    _pointInfoView.UpdateInfo(currentPoint + 1, PointSetups.Count,
		    PointSetups[currentPoint].CurrentSwing, currentShot, maxShotsPerPoint, ActivePoint.ClubName);
    }

    protected override void SaveCurrentSetupsToPlayerPrefs() {
	    JSONObject json = GetCurrentSetupJson();
	    PlayerPrefs.SetString(WM_SetupKey, json.ToString());
    }

    protected override void ShowFinalResult() {
	    _pointInfoView.ShowButtons(false);

	    // Cuts the last swing down to its best shots before the results are shown, just as
	    // NextPoint does between swings.
	    CleanupPrevPoint();

	    SerializeGameToXml();

	    if (_resultsView == null) {
		    _resultsView = WedgeMatrixResultsView.Create();
		    _resultsView.Init(this);
	    }
	    SlideInAndOutPanel.HideAll();
	    _resultsView.Show(true);
    }

    protected override void ShowNextTargetPopup() {
	    if (_nextPointView == null) {
		    _nextPointView = WedgeMatrixNextPointPopupView.Create();
	    }

	    _pointInfoView.ShowButtons(false);
	    // The popup reads the preview properties here, before NextPoint moves the cursor.
	    _nextPointView.Show(this, NextPointInList, NextPointNumber, PointSetups.Count, NextSwingType);
        _nextPointView.ShowButtons(true, true, true);        
    }

    protected override void StartSubActivity() {
	    if(LoginManager.IsUserLoggedIn)
	    {
		    subActivity = SessionAndActivityManager.Instance.CreateSubActivity();

			// If the manager returns no sub-activity, nothing is tagged, and FinishSubActivity
			// later skips closing.
			if (subActivity == null) {
				return;
			}

		    // Tags the sub-activity with fixed type ids and stores the swing as JSON text with
		    // each double quote escaped by a backslash.
		    subActivity.TypeId = 103;
			subActivity.SubTypeId = 203;
			JSONObject additionalData = new JSONObject();
			additionalData.AddField(SwingTypeKey, ActivePoint.CurrentSwing.ToString());
		    subActivity.AdditionalData = additionalData.ToString().Replace("\"", "\\\"");
		    AppLog.Log($"Added new Wedge Matrix subactivity. ID = {subActivity.Id}");
        }
    }

    protected override void FinishSubActivity() {
	    if (subActivity == null) {
		    return;
	    }

	    SessionAndActivityManager.Instance.CloseSubActivity();
	    AppLog.Log($"Closed Wedge Matrix subactivity. ID = {subActivity.Id}");
	    subActivity = null;
    }

    protected override void CleanupPrevPoint() {
	    if (ActivePoint == null) {
		    return;
	    }

	    // Deletes the shot farthest from the current swing's landing centroid, one at a time and
	    // with the centroid recomputed each pass, until maxBestShotsSelected remain. The loop
	    // removes nothing itself: ShotsCount falls only when OnFlightWasDeleted calls RemoveShot.
	    // For example, 8 shots with 5 kept deletes the 3 most scattered.
	    while (ActivePoint.ShotsCount > maxBestShotsSelected) {
		    TFlightData flightData = ActivePoint.GetRemotenessShot();
		    CFlightDataStorage.instance.DeleteFlight(flightData.timeOfHit);
	    }
    }

    protected override void SetupNextPoint() {
	    
    }

    protected override void SetClub() {
	    clubPopUpManager.SetClub(ActivePoint.ClubName);
    }

    protected override void ExitGame() {
	    if (_setupView != null) {
		    _setupView.Deinit();
		    _setupView.Show(false);
	    }

        if (_resultsView != null) {
	        _resultsView.Show(false);
        }

	    base.ExitGame();
    }

    /// <summary>
    /// Destroys both views and drops the game data, so the next setup starts from scratch.
    /// </summary>
    protected override void NewGame() {
        if (_setupView != null) {
	        _setupView.Deinit();
	        _setupView.DestroyView();
        }
	    _setupView = null;

        if (_resultsView != null)
        {
	        _resultsView.Show(false);
            _resultsView.DestroyView();
        }

        _resultsView = null;

	    _gameData = null;
	    base.NewGame();
    }

    protected override void RepeatGame() {
	    // Repeating needs an existing setup view and club list to copy.
	    if (_setupView == null || PointSetups == null) {
		    return;
	    }

	    // The JSON is captured before GameData.Reset so that setup is re-initialised with the same
	    // clubs and limits.
	    JSONObject setupJson = GetCurrentSetupJson();

	    GameData.Reset();
	    if (_setupView != null) {
		    _setupView.Deinit();
		    _setupView.Show(false);
		    _setupView.Init(this, setupJson);
	    }

	    if (_resultsView != null) {
			_resultsView.Show(false);
		}

	    base.RepeatGame();
    }

    protected override void OnFlightWasDeleted(TFlightData flightData) {
	    _pointInfoView.ShowButtons(false);
	    ActivePoint.RemoveShot(flightData);
	    // Keeps the shot counter in step: with 4 shots left, the next shot shown is 5.
	    currentShot = ActivePoint.ShotsCount + 1;
        base.OnFlightWasDeleted(flightData);
    }

    /// <summary>
    /// Builds the JSON that SaveCurrentSetupsToPlayerPrefs stores and RepeatGame passes back to
    /// setup: club names in order, the shot limits, the distance mode and the handedness.
    /// </summary>
    private JSONObject GetCurrentSetupJson() {
        JSONObject clubsJson = JSONObject.arr;
        foreach (WedgeMatrixPointSetup pointSetup in PointSetups) {
	        clubsJson.Add(pointSetup.ClubName);
        }

        JSONObject wmJsonObj = JSONObject.Create();

        wmJsonObj.AddField(ClubsListKey, clubsJson);
        wmJsonObj.AddField(ShotsPerTargetKey, maxShotsPerPoint);
        wmJsonObj.AddField(BestShotsSelectedKey, maxBestShotsSelected);
        wmJsonObj.AddField(IsTotalKey, _isTotal);
        wmJsonObj.AddField(IsLeftyKey, CGameManager.instance.UiHolder.GameSettings.IsHandnessLefty);

        return wmJsonObj;
    }

    private void SerializeGameToXml()
    {
     
    }
}
