/*
 * Drives the session history screen, where a row of tab toggles picks practice, challenge or
 * game-improvement sessions. Picking a tab clears the rows and sets the header text. It then asks
 * DatabaseManager for the logged-in user's activities and waits for them in a coroutine that shows
 * the loader. The fixed pool of row items is then filled one page at a time. The prev and next
 * buttons move the zero-based page index and refill the same rows. Clicks on a row or on its
 * buttons open the shot history, a leaderboard or the result panel for that activity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MonoBehaviour that owns the history table: the tab toggles, the pager and the panels opened from
/// a row's buttons.
/// </summary>
public class SessionHistoryView : MonoBehaviour
{
    /// <summary>
    /// Titles written into _rightHeader, one for each tab.
    /// </summary>
    private const string PracticeHeader = "PRACTICE AREA";
    private const string ChallengesHeader = "LEADERBOARD";
    private const string GameImprovementsHeader = "SKILLS PERFORMANCE";

    [SerializeField] private Text _rightHeader;
    [SerializeField] private Text _pageLabel;
    [SerializeField] private Button _prevPageButton;
    [SerializeField] private Button _nextPageButton;
    [SerializeField] private ShotHistoryView _shotHistoryView;
    /// <summary>
    /// Fixed pool of row views; its length is the page size for both paging and index math.
    /// </summary>
    [SerializeField] private SessionHistoryItem[] _historyItems;
    [SerializeField] private Toggle _practiceToggle;
    [SerializeField] private Toggle _challengesToggle;
    [SerializeField] private Toggle _gameImprovementToggle;
    [SerializeField] private GameObject _loader;
    
    [Header("Performance Views")]
    [SerializeField] private PerformanceView _paPerformance;
    [SerializeField] private SkillAssessmentPerformanceView _saPerformance;
    [SerializeField] private BagMappingResultsView _bmResults;
    [SerializeField] private WedgeMatrixResultsView _wmResults;

    /// <summary>
    /// Zero-based index of the last page, so the label shows it plus one.
    /// </summary>
    private int _totalPages;
    private int _currentPage;
    /// <summary>
    /// Remembered so FillTable can choose the per-row buttons after the async load returns.
    /// </summary>
    private DatabaseManager.QueryType _currentActivityType;
    /// <summary>
    /// Shared by the load callbacks, FillTable and the pager; FillTable also removes entries from
    /// it.
    /// </summary>
    private List<HistoryActivityData> _historyActivities;
    private ChallengeLeaderboard _challengeLeaderboard;
    /// <summary>
    /// Set before the database call and cleared by either of its callbacks; the coroutine polls it
    /// each frame.
    /// </summary>
    private bool _asyncOpInProgress;

    /// <summary>
    /// Points every row item's click callbacks at this view, so rows carry no reference back to it.
    /// </summary>
    private void Awake()
    {
        foreach (var item in _historyItems)
        {
            item.OnActivityItemClick = ActivityItemClick;
            item.OnPGButtonClick = OnPgButtonClick;
            item.OnChallengeButtonClick = OnChallengeButtonClick;
            item.OnBMButtonClick = OnBmButtonClick;
            item.OnSAButtonClick = OnSaButtonClick;
            item.OnWmButtonClick = OnWmButtonClick;
        }
    }

    /// <summary>
    /// Turning the practice toggle on raises Unity's value-changed event and does not call the
    /// loader here; when the toggle is already on, setting it again would raise nothing, so the
    /// practice tab is reloaded directly.
    /// </summary>
    public void OnOpenView()
    {
        if (!_practiceToggle.isOn)
        {
            _gameImprovementToggle.isOn = false;
            _challengesToggle.isOn = false;
            _practiceToggle.isOn = true;
        }
        else
        {
            OnPracticeTabToggle(true);
        }
    }

    /// <summary>
    /// Acts only on true, because the event also fires with false when another tab takes over.
    /// </summary>
    public void OnPracticeTabToggle(bool toggledOn)
    {
        if (toggledOn)
        {
            ClearTable();
            _rightHeader.text = PracticeHeader;
            OpenHistoryFor(DatabaseManager.QueryType.Practices);
        }
    }

    public void OnChallengesTabToggle(bool toggledOn)
    {
        if (toggledOn)
        {
            ClearTable();
            _rightHeader.text = ChallengesHeader;
            OpenHistoryFor(DatabaseManager.QueryType.Challenges);
        }
    }

    public void OnGameImprovementsTabToggle(bool toggledOn)
    {
        if (toggledOn)
        {
            ClearTable();
            _rightHeader.text = GameImprovementsHeader;
            OpenHistoryFor(DatabaseManager.QueryType.GameImprovements);
        }
    }

    /// <summary>
    /// The pager buttons are made non-interactable at the ends, so the index stays within
    /// 0.._totalPages.
    /// </summary>
    public void OnPrevPageButtonClick()
    {
        _currentPage--;
        UpdateNavigationButtonsVisiblity();
        UpdatePagesLabel();
        FillTable();
    }

    public void OnNextPageButtonClick()
    {
        _currentPage++;
        UpdateNavigationButtonsVisiblity();
        UpdatePagesLabel();
        FillTable();
    }

    /// <summary>
    /// With 13 activities and 6 rows, _totalPages is 2: prev is off on page 0, and next is off on
    /// page 2.
    /// </summary>
    private void UpdateNavigationButtonsVisiblity()
    {
        _prevPageButton.interactable = _currentPage >= 1;
        _nextPageButton.interactable = _currentPage < _totalPages;
    }

    private void ClearTable()
    {
        foreach (var item in _historyItems)
        {
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Loads the activities of one tab; when no user is logged in it only resets the pager to a
    /// single empty page.
    /// </summary>
    private void OpenHistoryFor(DatabaseManager.QueryType type)
    {
        _currentActivityType = type;

        if (LoginManager.IsUserLoggedIn)
        {
            _asyncOpInProgress = true;
            // Either callback below clears _asyncOpInProgress, which lets the coroutine go on.
            DatabaseManager.GetHistoryActivityDataByUserAsync(LoginManager.UserData.Id.ToString(), _currentActivityType,
                (HistoryActivityData[] historyData ) =>
                {
                    _historyActivities = historyData.ToList();
                    _asyncOpInProgress = false;
                }, 
                (Exception exception) =>
                {
                    // On failure the table shows no sessions, so the coroutine ends and hides the
                    // loader.
                    AppLog.LogException(exception, true);
                    _historyActivities = new List<HistoryActivityData>();
                    _asyncOpInProgress = false;
                });

            // StartCoroutine runs the body up to its first yield, so if a callback has already
            // cleared the flag, the table is filled at once.
            StartCoroutine(WaitForAsyncOperation(() =>
            {
                // Pages are counted before FillTable, so rows that FillTable drops for having no
                // shots are not reflected in the count.
                CalculateTotalPages(_historyActivities.Count);

                if (_historyActivities.Count == 0)
                {
                    ClearTable();
                }
                else
                {
                    FillTable();
                }
            }));
        }
        else
        {
            CalculateTotalPages(0);
        }
    }

    /// <summary>
    /// Fills every row slot k of the current page from the activity at page * rows + k and hides
    /// slots past the end of the list.
    /// </summary>
    private void FillTable()
    {
        for (int k = 0; k < _historyItems.Length; k++)
        {
            var i = _currentPage * _historyItems.Length + k;
            if (i >= _historyActivities.Count)
            {
                _historyItems[k].gameObject.SetActive(false);
            }
            else
            {
                var activity = _historyActivities[i];
                if (activity.ShotsData == null)
                {
                    // Shots are loaded lazily and cached on the activity, so paging back does not
                    // query them again.
                    activity.ShotsData = DatabaseManager.GetHistoryShotsAsFlightData(activity.MainActivityId).ToList();
                }

                // An activity with no shots is removed from the list; k is stepped back so the
                // same slot takes the next activity, which now sits at index i.
                if (activity.ShotsData.Count == 0)
                {
                    _historyActivities.RemoveAt(i);
                    k--;
                    continue;
                }
                
                int shotsCount = 0;
                if (activity.ShotsData != null && activity.ShotsData.Count > 0)
                {
                    shotsCount = activity.ShotsData.Count;
                }
                else
                {
                    AppLog.LogError("Error! While fill History row data, Master activity shots <= 0", true);
                }

                _historyItems[k].gameObject.SetActive(true);
                _historyItems[k].UpdateItem(activity, shotsCount);

                // Each tab enables different buttons on the row: game buttons for practices, a
                // leaderboard icon for challenges and a skills icon for game improvements.
                switch (_currentActivityType)
                {
                    case DatabaseManager.QueryType.Practices:
                        bool hasPGSubActivity = DatabaseManager.QueryExistsSubActivity(activity.MainActivityId);
                        bool hasTournamentGame = false;
                        bool hasBaseGame = false;
                        // The game types are checked only when a sub-activity exists; otherwise
                        // both flags stay false.
                        if (hasPGSubActivity)
                        {
                            DatabaseManager.CheckPracticeAreaGameTypes(activity.MainActivityId, out hasTournamentGame, out hasBaseGame);
                        }
                        _historyItems[k].SetPGAvailable(hasTournamentGame, hasBaseGame);
                        break;
                    case DatabaseManager.QueryType.Challenges:
                        // A challenge with no leaderboard gets the compact icon.
                        bool compactView = !DatabaseManager.DoesChallengeHaveLeaderboard(activity.MainActivityId);
                        _historyItems[k].SetChallengeIcon(activity.ActivityType, compactView);
                        break;
                    case DatabaseManager.QueryType.GameImprovements:
                        _historyItems[k].SetGameImprovementIcon(activity.ActivityType, false);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Resets to page 0 and stores the last page index; integer division truncates toward zero, so
    /// 0 activities give (0-1)/6 = 0 and the label reads PAGE 1 OF 1, while 12 activities with 6
    /// rows give 11/6 = 1, which is two pages.
    /// </summary>
    private void CalculateTotalPages(int activityCount)
    {
        _currentPage = 0;
        _totalPages = (activityCount - 1) / _historyItems.Length;
        UpdatePagesLabel();
        UpdateNavigationButtonsVisiblity();
    }

    private void UpdatePagesLabel()
    {
        _pageLabel.text = $"PAGE {_currentPage + 1} OF {_totalPages + 1}";
    }

    /// <summary>
    /// Shows the loader, waits one frame at a time until the flag clears, runs the callback and
    /// hides the loader.
    /// </summary>
    private IEnumerator WaitForAsyncOperation(Action callback)
    {
        _loader.SetActive(true);
        while (_asyncOpInProgress)
        {
            yield return null;
        }

        callback?.Invoke();
        _loader.SetActive(false);
    }

    private void ActivityItemClick(HistoryActivityData historyActivityData)
    {
        _shotHistoryView.ShowHistory(historyActivityData);
        _shotHistoryView.Show();
    }

    /// <summary>
    /// Builds a map from each PracticeAreaFieldType's integer value to its ToIndex result, fetches
    /// the performance with it and labels the panel with the start date in US English, such as
    /// "Monday, Jan 05".
    /// </summary>
    private void OnPgButtonClick(int activityId, DateTime activityStart)
    {
        _paPerformance.Show(true);
        var fieldIndexes = new Dictionary<int, int>();
        foreach (PracticeAreaFieldType fieldType in Enum.GetValues(typeof(PracticeAreaFieldType)))
        {
            fieldIndexes.Add((int) fieldType, fieldType.ToIndex());
        }
        _paPerformance.UpdatePerformance(
            DatabaseManager.GetPracticeAreaPerformanceForParentActivity(activityId, fieldIndexes)
                .ToList(), 
            activityStart.ToString("dddd, MMM dd", CultureInfo.CreateSpecificCulture("en-US")));
    }
    
    /// <summary>
    /// A new leaderboard is created on every click; the field keeps only the latest one.
    /// </summary>
    private void OnChallengeButtonClick(int activityId, CGameManager.GAME_RULES_TYPE gameRulesType)
    {
        _challengeLeaderboard = ChallengeLeaderboard.Create(true);
        _challengeLeaderboard.ShowLeaderboardFor(activityId, gameRulesType);
    }

    /// <summary>
    /// The skill assessment, bag mapping and wedge matrix panels each load their data by activity
    /// id and start time, then fill and show the panel.
    /// </summary>
    private void OnSaButtonClick(int activityId, DateTime activityStart)
    {
        var saData = DatabaseManager.GetHistorySkillAssessments(activityId, activityStart);
        _saPerformance.Show(true);
        _saPerformance.Init(saData);
    }

    private void OnBmButtonClick(int activityId, DateTime activityStart)
    {
        var data = DatabaseManager.GetHistoryBagMapping(activityId, activityStart);
        _bmResults.Init(data);
        _bmResults.Show(true);
    }

    private void OnWmButtonClick(int activityId, DateTime activityStart)
    {
        var data = DatabaseManager.GetHistoryWedgeMatrix(activityId, activityStart);
        _wmResults.Init(data);
        _wmResults.Show(true);
    }
}
