/*
 * Shows a shot history panel, either for a past activity passed in or, when none is given, for the
 * live game's flights from CFlightDataStorage. BuildHistory groups the flights by club label and
 * swing type into _globalSortedData and computes dispersion per group. It then writes the header
 * and passes the same list to the graph and table views. When the table reports a deleted shot,
 * RebuildHistory removes it from the past activity, clears both views and builds again. Export
 * reuses the header strings and the grouped list; closing clears the list and both views.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShotHistoryView : MonoBehaviour, IShowable
{
    #region PRIVATE SERIALIZED MEMBER VARIABLES
    [SerializeField] private Text _historyHeaderLabel = null;
    [SerializeField] private GameObject _newSessionButton = null;
    [SerializeField]
    private Toggle _tableTabToggle = null;
    [SerializeField] private Button _exportButton = null;
    [SerializeField] private ShotHistoryTableView _tableView = null;
    [SerializeField] private ShotHistoryGraphView _graphView = null;
    [SerializeField] private ShotsHistoryExportView _exportView = null;
    [SerializeField] private Animator _viewAnimator = null;
    #endregion //PRIVATE SERIALIZED MEMBER VARIABLES

    #region PRIVATE MEMBER VARIABLES

    private const string ShowStateName = "Show";
    private const string HideStateName = "Hide";
    /// <summary>
    /// The same list is reused for every build instead of being replaced, so SortData clears it
    /// first.
    /// </summary>
    private readonly List<SessionDataSort> _globalSortedData = new List<SessionDataSort>();
    private string _activityType;
    private string _activityStartTime;
    /// <summary>
    /// Null means the live game is the source. BuildHistory and RebuildHistory both check this to
    /// pick where the flights come from.
    /// </summary>
    private HistoryActivityData _historyActivityData;

    #endregion //PRIVATE MEMBER VARIABLES

    /// <summary>
    /// Sets Visible History View State
    /// </summary>
    public void Show()
    {
        _viewAnimator.Play(ShowStateName);
    }

    /// <summary>
    /// Sets Visible History View State to False 
    /// </summary>
    public void Hide()
    {
        _viewAnimator.Play(HideStateName);
    }

    /// <summary>
    /// Re shows previous session history 
    /// </summary>
    public void ShowIngameHistory()
    {
        ShowHistory();
    }
    
    /// <summary>
    /// Shows History
    /// </summary>
    /// <param name="histActivityData">
    /// Accepts HistoryActivityData object to show history, if null tries to show current game history from CFlightDataStorage
    /// </param>
    public void ShowHistory(HistoryActivityData histActivityData = null)
    {
        ShowHideNewSessionButton();

        // Throws only when both sources are missing. A null argument with a live CGameManager
        // falls back to the current flights. The new-session button is updated before this check.
        if((histActivityData == null) && (CGameManager.instance == null))
        {
            throw new Exception("Trying to show history without any available shots data");
        }

        _historyActivityData = histActivityData;
        BuildHistory();
        // Assigned after the first build, so only later deletions trigger RebuildHistory.
        // Assigning replaces any earlier handler.
        _tableView.OnShotDeleted = RebuildHistory;
        StartCoroutine(ToggleTableTab());
    }

    private void BuildHistory()
    {
        List<TFlightData> tflightList = _historyActivityData != null
            ? _historyActivityData.ShotsData
            : CFlightDataStorage.instance.GetFlights();

        SortData(tflightList);
        CalcDispersion();

        string gameType = GetGameTypeString(_historyActivityData != null ? _historyActivityData.ActivityType : CGameManager.instance.currentGameType);
        // For the live game, the header shows the current moment rather than a stored start time.
        DateTime activityStartTime =_historyActivityData != null ? _historyActivityData.StartTime : DateTime.Now;

        UpdateHeader(gameType, activityStartTime);

        _graphView.Init(_globalSortedData);
        _tableView.Init(_graphView, _globalSortedData);

        // An empty flight list produces no groups, which leaves export disabled.
        _exportButton.interactable = _globalSortedData.Count > 0;
    }


    /// <summary>
    /// Rebuilds and shows history, without the deleted shot of a past session
    /// </summary>
    private void RebuildHistory(TFlightData deletedFlight)
    {
        // For a live session this field is null, so nothing is removed here. The rebuild then
        // reads CFlightDataStorage again.
        _historyActivityData?.ShotsData.Remove(deletedFlight);
        _graphView.ClearView();
        _tableView.ClearView();
        BuildHistory();
    }
    
    private IEnumerator ToggleTableTab()
    {
        yield return new WaitForEndOfFrame();
        _tableTabToggle.isOn = true;
    }

    private void UpdateHeader(string gameType, DateTime startTime)
    {
        // "g" gives the current culture's short date plus short time, which is uppercased before
        // it is shown and stored for export.
        _activityStartTime = startTime.ToString("g").ToUpper();
        _activityType = gameType;
        _historyHeaderLabel.text = $"{gameType}: {_activityStartTime}";
    }
    
    private string GetGameTypeString(CGameManager.GAME_RULES_TYPE gameType)
    {
        // The three challenge types share one label. Any unlisted value gives an empty string, so
        // the header starts with ": ".
        switch (gameType)
        {
            case CGameManager.GAME_RULES_TYPE.Practice:
                return "PRACTICE";
            case CGameManager.GAME_RULES_TYPE.LongDrive:
            case CGameManager.GAME_RULES_TYPE.ClosestToPin:
            case CGameManager.GAME_RULES_TYPE.Bullseye:
                return "CHALLENGES";
            case CGameManager.GAME_RULES_TYPE.SkillsAssessment:
                return "SKILLS ASSESSMENTS";
            case CGameManager.GAME_RULES_TYPE.BagMapping:
                return "BAG MAPPING";
            case CGameManager.GAME_RULES_TYPE.WedgeMatrix:
                return "WEDGE MATRIX";
            default:
                return string.Empty;
        }
    }

    private void ShowHideNewSessionButton()
    {
        // Uses the live game type even when a past activity is being shown.
        _newSessionButton.SetActive(CGameManager.instance != null && 
            !CGameManager.instance.shutdownComplete && 
            CGameManager.instance.currentGameType == CGameManager.GAME_RULES_TYPE.Practice);
    }
    
    private void SortData(List<TFlightData> dataList)
    {
        _globalSortedData.Clear();
        if (dataList.Count == 0)
        {
            return;
        }

        // Decided from the first flight only. An empty name, or one containing "NO_DATA", makes
        // every flight group by clubTypeID instead of clubName.
        bool isClubDataAvailable = !(string.IsNullOrEmpty(dataList[0].clubName) || dataList[0].clubName.Contains("NO_DATA"));
        // Sorting and tracer colour assignment happen before grouping, so each new group takes the
        // colour of its first flight.
        TFlightData.SortTFlightDataListByESN(ref dataList);

        ApplicationDataManager.instance.AssignTracerColorsToTFlightData(ref dataList, isClubDataAvailable);

        foreach (var flight in dataList)
        {
			string sortID = !isClubDataAvailable ? flight.clubTypeID : flight.clubName;

			SwingTypes swingType = (SwingTypes) flight.swingLength;

			// A group is keyed by label and swing type together. One club hit with two swing
			// lengths therefore yields two groups.
			SessionDataSort findClub = _globalSortedData.FirstOrDefault(data => data.clubLabel.Equals(sortID) && data.swingType == swingType);
            if (findClub == null)
            {
                findClub = new SessionDataSort(sortID, flight.flightColor, swingType);
                _globalSortedData.Add(findClub);
            }
            findClub.dataListTFlightData.Add(flight);
        }

        foreach (var sortedData in _globalSortedData)
        {
            // Within each group, flights are reordered by esnShotId after grouping. OrderBy is
            // stable for equal ids.
            sortedData.dataListTFlightData = sortedData.dataListTFlightData.OrderBy(data => data.esnShotId).ToList();
        }
    }

    private void CalcDispersion()
    {
        foreach (var sortedData in _globalSortedData)
        {
            // A fresh ShotsDispersionData object each build, so a rebuild after a deletion does
            // not keep shots from the previous pass.
            sortedData.HistoryDispersionData.FullDispersionData = new ShotsDispersionData();

            foreach (var flight in sortedData.dataListTFlightData)
            {
                sortedData.HistoryDispersionData.FullDispersionData.AddShot(flight);
            }
        }
    }

    /// <summary>
    /// Toggle Event handler for Graph/ Table Tabs
    /// </summary>
    /// <param name="isOn"></param>
    public void OnTableTabToggled(bool isOn)
    {
        // Reads the toggle itself rather than the isOn argument.
        _tableView.gameObject.SetActive(_tableTabToggle.isOn);
        _graphView.gameObject.SetActive(!_tableTabToggle.isOn);
    }

    /// <summary>
    /// Handler for click event from close button in the top right corner
    /// </summary>
    public void OnCloseButtonClick()
    {
        // Clear all cached data
        _globalSortedData.Clear();
        _tableView.ClearView();
        _graphView.ClearView();

        //for main "Mountain" scene, "SlideInAndOutPanel" is triggered to close history panel
        //this can't do it by sender call because this slider is used for other  panels
        //(HighMenu, gear, customization, my stats etc.)
        if (SceneManager.GetActiveScene().name.Equals("OLD_DrivingRange_Mountain_new"))
        {
            SlideInAndOutPanel.HideAll();
        }
        else
        {
            GetComponent<SlideInAndOutPanel>().Hide();
        }
    }

    public void OnNewSessionClick()
    {
        _tableView.ClearView();
        // Only the table is cleared here. CGameManager.instance is used without a null check; the
        // button is only activated when it exists.
        CGameManager.instance.NewSession();
    }

    public void OnExportClick()
    {
		// Logged-in names are uppercased, and otherwise a fixed label is used.
		string user = !LoginManager.IsUserLoggedIn ? "UNREGISTERED" : $"{LoginManager.UserData.FirstName.ToUpper()} {LoginManager.UserData.LastName.ToUpper()}";
		_exportView.Show(_activityType, _activityStartTime, user, _globalSortedData);
    }
}
