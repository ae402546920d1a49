/*
 * Runs the practice-area mode, in which shots are scored against target fields in either Practice
 * Greens or Fairways. Calls from the game are forwarded to whichever of the two mode controllers
 * is turned on, with greens checked first. Applying settings or changing club closes the current
 * sub-activity and opens a new one. Saved shots register their activity in _activitiesList: its
 * last entry feeds the live HUD statistics, and GetPerfomanceList summarises all of them. Setup
 * must run before any other member, since it creates the mode controllers and fetches the views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using UnityEngine;

public class PracticeAreaController : IPracticeAreaController
{
    #region Hardcoded in UI field names

    public const string Easy1FieldName = "1 EASY";
    public const string Easy2FieldName = "2 EASY";
    public const string Easy3FieldName = "3 EASY";
    public const string Med4FieldName = "4 MEDIUM";
    public const string Med5FieldName = "5 MEDIUM";
    public const string Med6FieldName = "6 MEDIUM";
    public const string Hard7FieldName = "7 HARD";
    public const string Hard8FieldName = "8 HARD";
    public const string Hard9FieldName = "9 HARD";

    #endregion

    private PracticeAreaSettingsView _practiceAreaSettingsView;
    private PracticeAreaHudView _hudView;
    private ClubPopUpManager _clubPopUpManager;

    private PracticeGreensController _practiceGreensController;
    private FairwaysController _fairwaysController;
    /// <summary>
    /// Activities seen through saved shots, each stored once in order of first appearance; this
    /// class never clears it, so GetPerfomanceList covers the controller's whole lifetime.
    /// </summary>
    private readonly List<Activity> _activitiesList = new List<Activity>();
    private PerformanceData _generalPerfomance;
    /// <summary>
    /// Sub-activity opened by CreateSubActivity and not yet closed; null when none is open.
    /// </summary>
    private Activity _subActivity;

    /// <summary>
    /// Most recently added activity, or null while the list is empty.
    /// </summary>
    private Activity lastActivity
    {
        get { return _activitiesList.Count > 0 ? _activitiesList[_activitiesList.Count - 1] : null; }
    }

    #region Implementation of IPracticeAreaController

    /// <summary>
    /// When greens are off, the fairways values are returned even if fairways are off too.
    /// </summary>
    PracticeAreaFieldType IPracticeAreaController.FieldType
    {
        get
        {
            return _practiceGreensController.IsTurnedOn
                ? _practiceGreensController.FieldType
                : _fairwaysController.FieldType;
        }
    }
    float IPracticeAreaController.Distance
    {
        get
        {
            return _practiceGreensController.IsTurnedOn
                ? _practiceGreensController.Distance
                : _fairwaysController.Distance;
        }
    }
    private event Action _onNewSubActivityStartedEvent;
    event Action IPracticeAreaController.OnNewSubActivityStartedEvent
    {
        add { _onNewSubActivityStartedEvent += value; }
        remove { _onNewSubActivityStartedEvent -= value; }
    }
    private event Action _onSubActivityFinishedEvent;
    event Action IPracticeAreaController.OnSubActivityFinishedEvent
    {
        add { _onSubActivityFinishedEvent += value; }
        remove { _onSubActivityFinishedEvent -= value; }
    }

    /// <summary>
    /// Fetches the shared views before creating the mode controllers; the HUD's Setup must precede
    /// ShowLite because it looks up the Animator that ShowLite plays.
    /// </summary>
    void IPracticeAreaController.Setup()
    {
        _hudView = CGameManager.instance.UiHolder.PracticeAreaHudView;
        _practiceAreaSettingsView = CGameManager.instance.UiHolder.PracticeAreaSettingsView;
        _practiceAreaSettingsView.Setup(this);
        _clubPopUpManager = CGameManager.instance.UiHolder.ClubPopUpManager;
        _hudView.Setup();

        if (CGameSelectManager.GameSelected == CGameManager.GAME_RULES_TYPE.Practice)
        {
            _hudView.ShowLite();
        }

        _practiceGreensController = new PracticeGreensController();
        _practiceGreensController.Setup(this);

        _fairwaysController = new FairwaysController();
        _fairwaysController.Setup(this);
    }

    void IPracticeAreaController.BallEndedFlight(Transform ballTrans)
    {
        if (_practiceGreensController.IsTurnedOn)
            _practiceGreensController.BallEndedFlight(ballTrans);
        else if (_fairwaysController.IsTurnedOn)
            _fairwaysController.BallEndedFlight(ballTrans);
    }

    /// <summary>
    /// Does nothing for users who are not logged in. Shots only count toward statistics while a
    /// mode is on, but the HUD is refreshed from the last computed figures in either case.
    /// </summary>
    void IPracticeAreaController.SaveShotData(Shot shotdata)
    {
        if (!LoginManager.IsUserLoggedIn)
            return;

        if (_practiceGreensController.IsTurnedOn || _fairwaysController.IsTurnedOn)
        {
            // Several shots share one activity, so the contains check keeps each activity once.
            if (!_activitiesList.Contains(shotdata.Activity))
            {
                _activitiesList.Add(shotdata.Activity);
            }

            UpdateGeneralPerfomance();
        }

        _hudView.UpdateStatistics(_generalPerfomance);
    }

    bool IPracticeAreaController.IsTurnedOn { get { return _practiceGreensController.IsTurnedOn || _fairwaysController.IsTurnedOn; } }
    bool IPracticeAreaController.IsPracticeGreensTurnedOn { get { return _practiceGreensController.IsTurnedOn; } }
    bool IPracticeAreaController.IsFairwaysTurnedOn { get { return _fairwaysController.IsTurnedOn; } }
    void IPracticeAreaController.OnHideSettings()
    {
        if (_practiceGreensController.IsTurnedOn || _fairwaysController.IsTurnedOn)
        {
            _hudView.ChangeButtonColorToActive();
        }
    }

    /// <summary>
    /// Ignored unless the game is running and in its take-shot substate, so in any other state the
    /// mode settings stay as they were.
    /// </summary>
    void IPracticeAreaController.ApplyPracticeGreensSettings(PracticeGreenSettings settings)
    {
        if (CGameManager.instance.gameState != CGameManager.GAMESTATE.RUNNING
            || CGameManager.instance.gameSubState != CGameManager.GAME_SUBSTATE.TAKE_SHOT)
        {
            return;
        }

        _practiceGreensController.ApplySettings(settings);
        _hudView.SetHeader("PRACTICE GREENS");

        _hudView.UpdateTargetStatistics(GetFieldName(settings.FieldType), settings.Distance);

        // Handlers are removed before they are added, so applying settings again keeps one
        // subscription, which ShutDown removes.
        SessionAndActivityManager.Instance.OnShotWasDeleted -= UpdateGeneralPerfomance;
        _clubPopUpManager.OnClubWasChanged -= OnSettingsWasChanged;
        SessionAndActivityManager.Instance.OnShotWasDeleted += UpdateGeneralPerfomance;
        _clubPopUpManager.OnClubWasChanged += OnSettingsWasChanged;
        // Starts the first sub-activity for these settings, closing any previous one.
        OnSettingsWasChanged();
    }

    /// <summary>
    /// Same sequence as ApplyPracticeGreensSettings, for the fairways mode and header.
    /// </summary>
    void IPracticeAreaController.ApplyFairwaysSettings(FairwaysSettings settings)
    {
        if (CGameManager.instance.gameState != CGameManager.GAMESTATE.RUNNING
            || CGameManager.instance.gameSubState != CGameManager.GAME_SUBSTATE.TAKE_SHOT)
        {
            return;
        }

        _fairwaysController.ApplySettings(settings);
        _hudView.SetHeader("FAIRWAYS");

        _hudView.UpdateTargetStatistics(GetFieldName(settings.FieldType), settings.Distance);

        SessionAndActivityManager.Instance.OnShotWasDeleted -= UpdateGeneralPerfomance;
        _clubPopUpManager.OnClubWasChanged -= OnSettingsWasChanged;
        SessionAndActivityManager.Instance.OnShotWasDeleted += UpdateGeneralPerfomance;
        _clubPopUpManager.OnClubWasChanged += OnSettingsWasChanged;
        OnSettingsWasChanged();
    }

    /// <summary>
    /// Builds one PerformanceData per combination of game type, target field, club and whole-number
    /// distance over the non-deleted shots of every recorded activity, logging each result.
    /// </summary>
    List<PerformanceData> IPracticeAreaController.GetPerfomanceList()
    {
        var performanceDataList = new List<PerformanceData>();
        var allShotsList =
            _activitiesList.SelectMany(a => a.Shots)
                .ToList();

        // Maps each field's enum value, which activities store as SubTypeId, to its zero-based
        // slot for SplitShotsByTargetField.
        var activitySubTypeToIndexMap = new Dictionary<int, int>();
        foreach (PracticeAreaFieldType field in Enum.GetValues(typeof(PracticeAreaFieldType)))
            activitySubTypeToIndexMap.Add((int) field, field.ToIndex());

        var shotsByGameType = allShotsList.RemoveDeletedShots().SplitShotsByGameType();

        foreach (var typeShot in shotsByGameType)
        {
            var shotsByTargetField = typeShot.Value.SplitShotsByTargetField(activitySubTypeToIndexMap);
            foreach (var targetFieldShot in shotsByTargetField)
            {
                if (targetFieldShot == null)
                    continue;

                var shotsByClubName = targetFieldShot.SplitShotsByClubName();
                foreach (var clubShot in shotsByClubName)
                {
                    var shotsByDistance = clubShot.Value.SplitShotsByDistance();
                    foreach (var distanceShot in shotsByDistance)
                    {
                        // The field index is recomputed from the group's first shot; the game-type
                        // key, already unescaped, becomes the JSON that GetPerformance reads.
                        var newPerfomanceData = PraciceAreaTools.GetPerformance(distanceShot.Value,
                            ((PracticeAreaFieldType) distanceShot.Value[0].Activity.SubTypeId).ToIndex(),
                            typeShot.Key);
                        performanceDataList.Add(newPerfomanceData);
                    }
                }
            }
        }

        foreach (var data in performanceDataList)
        {
            Debug.Log(data);
        }

        return performanceDataList;
    }

    /// <summary>
    /// Unsubscribes first so no shot deletion or club change reopens a sub-activity during
    /// shutdown. It then returns the HUD to its short view, stops the active mode and closes the
    /// open sub-activity.
    /// </summary>
    void IPracticeAreaController.ShutDown()
    {
        SessionAndActivityManager.Instance.OnShotWasDeleted -= UpdateGeneralPerfomance;
        _clubPopUpManager.OnClubWasChanged -= OnSettingsWasChanged;
        _hudView.ShowLite();

        if (_practiceGreensController.IsTurnedOn)
        {
            _practiceGreensController.ShutDown();
        }
        if(_fairwaysController.IsTurnedOn)
        {
            _fairwaysController.ShutDown();
        }

        CloseSubActivity();
    }

    #endregion

    /// <summary>
    /// Recomputes the live HUD figures from the latest activity only, ignoring deleted shots. With
    /// no activity, no shots, or only deleted ones, it shows zero counts with the current mode's
    /// field and distance. Also runs on every shot deletion while a mode's settings are applied.
    /// </summary>
    private void UpdateGeneralPerfomance()
    {
        PracticeAreaFieldType fieldType = !_practiceGreensController.IsTurnedOn ? _fairwaysController.FieldType : _practiceGreensController.FieldType;
        float distanceTodField = !_practiceGreensController.IsTurnedOn ? _fairwaysController.Distance : _practiceGreensController.Distance;
        if (lastActivity == null || lastActivity.Shots.Length == 0)
        {
            _generalPerfomance = new PerformanceData()
            {
                Distance = distanceTodField,
                FieldType = fieldType,
            };
        }
        else
        {
            List<Shot> tempList = PraciceAreaTools.RemoveDeletedShots(lastActivity.Shots);
            if (tempList.Count == 0)
            {
                _generalPerfomance = new PerformanceData()
                {
                    Distance = distanceTodField,
                    FieldType = fieldType,
                };
            }
            else
            {
                // Field index and game-type data come from the first remaining shot's activity.
                _generalPerfomance = PraciceAreaTools.GetPerformance(tempList,
                    ((PracticeAreaFieldType) tempList[0].Activity.SubTypeId).ToIndex(),
                    tempList[0].Activity.AdditionalData);
            }
        }

        _hudView.UpdateStatistics(_generalPerfomance);

        Debug.Log("GENERAL PERFOMANCE: " + _generalPerfomance.ToString());
    }

    /// <summary>
    /// For logged-in users, opens a new sub-activity through SessionAndActivityManager. It is
    /// tagged with the active mode's field enum value as SubTypeId, the target distance rounded to
    /// whole units, and a JSON object holding the game-type name. OnNewSubActivityStartedEvent
    /// listeners are told only after these fields are set.
    /// </summary>
    private void CreateSubActivity(PracticeAreaGameType gameType)
    {
        if (!LoginManager.IsUserLoggedIn)
            return;

        _subActivity = SessionAndActivityManager.Instance.CreateSubActivity();
        _subActivity.TypeId = 101;
        _subActivity.SubTypeId = (int)(!_practiceGreensController.IsTurnedOn
            ? _fairwaysController.FieldType
            : _practiceGreensController.FieldType);
        _subActivity.DistanceToTarget = Mathf.RoundToInt(!_practiceGreensController.IsTurnedOn
            ? _fairwaysController.Distance
            : _practiceGreensController.Distance);

        var jsonObject = new JSONObject();
        jsonObject.AddField("GameType", gameType.ToString());
        // Every quote becomes backslash-quote here; SplitShotsByGameType reverses this before the
        // text is used as a grouping key.
        _subActivity.AdditionalData = jsonObject.ToString().Replace("\"", "\\\"");

        if (_onNewSubActivityStartedEvent != null)
        {
            _onNewSubActivityStartedEvent();
        }

        AppLog.Log(string.Format("Added new {0} activity. ID = {1}", gameType, _subActivity.Id), true);
    }

    /// <summary>
    /// Returns at once when no sub-activity is open. The field is cleared before the finished event
    /// fires, so a listener sees no open sub-activity.
    /// </summary>
    private void CloseSubActivity()
    {
        if (_subActivity == null)
            return;

        SessionAndActivityManager.Instance.CloseSubActivity();
        AppLog.Log(string.Format("Closed {0} activity. ID = {1}", _subActivity.AdditionalData, _subActivity.Id), true);
        _subActivity = null;

        if (_onSubActivityFinishedEvent != null)
        {
            _onSubActivityFinishedEvent();
        }
    }

    /// <summary>
    /// Turns a field enum into the label shown on the HUD; medium and hard fields are numbered 4 to
    /// 9 across the levels, so Med1 shows as "4 MEDIUM". Unlisted values give "No such field".
    /// </summary>
    private static string GetFieldName(PracticeAreaFieldType targetGreenField)
    {
        switch (targetGreenField)
        {
            case PracticeAreaFieldType.Easy1:
                return Easy1FieldName;
            case PracticeAreaFieldType.Easy2:
                return Easy2FieldName;
            case PracticeAreaFieldType.Easy3:
                return Easy3FieldName;
            case PracticeAreaFieldType.Med1:
                return Med4FieldName;
            case PracticeAreaFieldType.Med2:
                return Med5FieldName;
            case PracticeAreaFieldType.Med3:
                return Med6FieldName;
            case PracticeAreaFieldType.Hard1:
                return Hard7FieldName;
            case PracticeAreaFieldType.Hard2:
                return Hard8FieldName;
            case PracticeAreaFieldType.Hard3:
                return Hard9FieldName;
            default:
                return "No such field";
        }
    }

    /// <summary>
    /// Runs when settings are applied and whenever the club changes, so each club or settings
    /// change ends the current sub-activity and starts another. ShowExtended also resets the HUD
    /// statistics to dashes until the next update.
    /// </summary>
    private void OnSettingsWasChanged()
    {
        CloseSubActivity();
        _hudView.ShowExtended();
        var gameType = !_practiceGreensController.IsTurnedOn
            ? PracticeAreaGameType.Fairways
            : PracticeAreaGameType.PracticeGreens;
        CreateSubActivity(gameType);
    }
}
