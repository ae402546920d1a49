/*
 * Drives an activity statistics window. On opening, it loads practice, challenge and overall
 * session lists from DatabaseManager (only for a logged-in user) and fills summary labels with
 * counts and hours. It then plots activity counts per week or per month, chosen by a slider. Each
 * bucket counts the sessions whose start falls inside it, from the list picked by the toggles. A
 * date panel is shown for each bucket, cloned from the first panel when needed. The graph's Y
 * maximum is rounded up to a multiple of 50.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using AppLogClient;
using Logic;
using Utilities;

/// <summary>
/// One recorded activity. Only Start is used for bucketing here.
/// </summary>
public class DataPoint
{
    public DateTime Start { get; set; }
    public DateTime End { get; set; }
}

/// <summary>
/// Aggregate count and time. Time is divided by 3600 before it is displayed.
/// </summary>
class DataSummary
{
    public float Time { get; set; }
    public int Count { get; set; }
}

public class UIStatsManager : MonoBehaviour
{
    [SerializeField]
    public List<GameObject> DateInfoPanels = new List<GameObject>();

    public StatsGraph graph;

    public Transform spawnParent;

    public Toggle practiceToggle;
    public Toggle challengeToggle;
    public Toggle overallToggle;

    /// <summary>
    /// OpenStats draws weeks at 0 or below and months at 1 or above.
    /// </summary>
    public Slider _sliderStatsView;

    public Text[] practiceLabel;
    public Text[] challengeLabels;
    public Text[] overallLabels;
    public Text[] YAxisLabels;

    public const int numWeeksToShow = 5;
    public const int numMonthsToDisplay = 8;

    private const string AnimatorShowState = "Show";
    private const string AnimatorHideState = "Hide";

    private Animator _animator;

    private List<DataPoint> practicePointsList = new List<DataPoint>();
    private List<DataPoint> challengePointsList = new List<DataPoint>();
    private List<DataPoint> allPointsList = new List<DataPoint>();

    private readonly List<GameObject> objectList = new List<GameObject>();

    /// <summary>
    /// Indexed by Month - 1 to build the panel labels.
    /// </summary>
    private readonly string[] months =
    {
        "JAN",
        "FEB",
        "MARCH",
        "APRIL",
        "MAY",
        "JUNE",
        "JULY",
        "AUG",
        "SEPT",
        "OCT",
        "NOV",
        "DEC",
    };

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    private void GetReports()
    {
        if (LoginManager.IsUserLoggedIn)
        {
            practicePointsList = DatabaseManager.GetReportForPractice().ToList();
            challengePointsList = DatabaseManager.GetReportForChallenge().ToList();
            allPointsList = DatabaseManager.GetReportForAll().ToList();

            SetActivityValues();
        }

        // Runs even when logged out, drawing from whichever lists are already held.
        OpenStats();
    }

    private void SetActivityValues()
    {
        DataSummary practiceData = DatabaseManager.GetActivitiesReportForPractice();
        // Converted to hours here, because SetToggleLabel with wholeHours true only rounds.
        practiceData.Time = practiceData.Time / 3600f;
        SetToggleLabel(practiceData, practiceLabel, true);

        DataSummary challengeData = DatabaseManager.GetActivitiesReportForNonPractice();
        challengeData.Time = challengeData.Time / 3600f;
        SetToggleLabel(challengeData, challengeLabels, true);

        // Overall is the sum of the practice and non-practice figures, not a separate query.
        DataSummary overAllData = new DataSummary { Time = practiceData.Time + challengeData.Time, Count = practiceData.Count + challengeData.Count };
        SetToggleLabel(overAllData, overallLabels, true);
    }

    private void PlayAnimatorState(string state)
    {
        if (_animator.enabled == false)
        {
            _animator.enabled = true;
        }

        _animator.Play(state);
    }

    public void ShowWindow(bool show)
    {
        if (show)
        {
            GetReports();

            PlayAnimatorState(AnimatorShowState);
        }
        else
        {
            PlayAnimatorState(AnimatorHideState);
        }
    }

    /// <summary>
    /// labels[0] gets the count and labels[1] the hours. Both are reset to "0" first, so a null
    /// summary shows zeros. The false branch expects seconds and clamps negatives to zero.
    /// </summary>
    private void SetToggleLabel(DataSummary data, Text[] labels, bool wholeHours)
    {
        labels[0].text = "0";
        labels[1].text = "0";

        if (data == null) return;

        if (wholeHours)
        {
            labels[0].text = data.Count.ToString();
            labels[1].text = Mathf.RoundToInt(data.Time).ToString();

        }
        else
        {
            labels[0].text = Mathf.Max(0, data.Count).ToString();
            labels[1].text = Mathf.RoundToInt(Mathf.Max(0f, data.Time / 3600f)).ToString();
        }
    }

    public void OpenStats()
    {
        KillsStuff();


        if (_sliderStatsView.value <= 0)
            SpawnWeeks();
        else if (_sliderStatsView.value >= 1)
            SpawnMonths();
    }

    public void SpawnWeeks()
    {
        int monthsToAddAndDisplay = 5;
        var pointsList = new List<Vector2>();
        DateTime labelEnd = DateTime.Now;
        // The first bucket runs from the week's start (StartOfWeek with Monday) up to now. Each
        // later bucket covers the 7 days before the previous start.
        DateTime labelStart = labelEnd.StartOfWeek(DayOfWeek.Monday);

        DateInfoPanels.ForEach(g => {
            g.SetActive(false);
        });

        for (int i = 0; i < monthsToAddAndDisplay; ++i)
        {
            int count = GetCountOfActivitiesForPeriod(labelStart, labelEnd);

            // Clones the first panel when there are fewer panels than buckets. The clones stay in
            // DateInfoPanels and are reused next time, so at least one panel must exist.
            if (DateInfoPanels.Count <= i)
            {
                var newPanel = Instantiate(DateInfoPanels[0]);
                newPanel.transform.parent = DateInfoPanels[0].transform.parent;
                newPanel.transform.position = DateInfoPanels[0].transform.position;
                newPanel.transform.localScale = DateInfoPanels[0].transform.localScale;
                DateInfoPanels.Add(newPanel);
            }

            DateInfoPanels[i].SetActive(true);
            // Shows the month and day of the bucket's start, for example "MARCH 4".
            DateInfoPanels[i].GetComponentInChildren<Text>().text = months[labelStart.Month - 1] + " " + labelStart.Day;
            // X runs 1..5, with 1 as the most recent bucket.
            pointsList.Add(new Vector2(i + 1, count));

            labelEnd = labelStart;
            labelStart = labelStart.AddDays(-7);
        }

        DrawGraphViaPoints(pointsList);
    }

    private int GetCountOfActivitiesForPeriod(DateTime start, DateTime end)
    {
        // Start is inclusive and end exclusive, so a session exactly on a boundary falls in the
        // more recent bucket.
        Func<DataPoint, bool> predicate = data => data.Start >= start && data.Start < end;
        // Toggles are checked in order: practice, then challenge, with overall as the default.
        if (practiceToggle.isOn)
            return practicePointsList.Count(predicate);

        if (challengeToggle.isOn)
            return challengePointsList.Count(predicate);

        return allPointsList.Count(predicate);
    }

    public void SpawnMonths()
    {
        int monthsToAddAndDisplay = numMonthsToDisplay;

        DateInfoPanels.ForEach(g => {
            g.SetActive(false);
        });

        var pointsList = new List<Vector2>();
        DateTime labelEnd = DateTime.Now;
        // The first bucket runs from the 1st of this month to now. Each later bucket is the
        // calendar month before.
        DateTime labelStart = new DateTime(labelEnd.Year, labelEnd.Month, 1);
        for (int i = 0; i < monthsToAddAndDisplay; ++i)
        {
            int count = GetCountOfActivitiesForPeriod(labelStart, labelEnd);

            if (DateInfoPanels.Count <= i)
            {
                var newPanel = Instantiate(DateInfoPanels[0]);
                newPanel.transform.parent = DateInfoPanels[0].transform.parent;
                newPanel.transform.position = DateInfoPanels[0].transform.position;
                newPanel.transform.localScale = DateInfoPanels[0].transform.localScale;
                DateInfoPanels.Add(newPanel);
            }

            DateInfoPanels[i].SetActive(true);
            DateInfoPanels[i].GetComponentInChildren<Text>().text = months[labelStart.Month - 1] + " " + labelStart.Year;

            pointsList.Add(new Vector2(i + 1, count));

            labelEnd = labelStart;
            labelStart = labelStart.AddMonths(-1);
        }

        DrawGraphViaPoints(pointsList);
    }

    /// <summary>
    /// For example, a peak of 73 gives 7.3, then 7/5 + 1 = 2, then 10, so the result is 100. Any
    /// peak up to 50 gives 50.
    /// </summary>
    private int GetMaxYAxisValue(List<Vector2> points)
    {
        float maxYAxisValue = points.Max(vector2 => vector2.y);

        float count = maxYAxisValue / 10;

        if (count <= 5) return 50;

        int result = 5 * ((int)count / 5 + 1);
        return result * 10;
    }

    private void UpdateYAxisLabels(int maxValue)
    {
        // Label i shows i tenths of the maximum. For a maximum of 100, label 3 reads 30.
        int value = maxValue / 10;

        for (int i = 0; i < YAxisLabels.Length; ++i)
        {
            YAxisLabels[i].text = (value * i).ToString();
        }
    }

    private void DrawGraphViaPoints(List<Vector2> points)
    {
        DateTime startDate;

        // Slider 0 is the weeks view, as in OpenStats.
        if (_sliderStatsView.value == 0) //weeks
            startDate = GetStartDateWeeks();
        else //monthes
            startDate = GetStartDateMonths();

        TimeSpan spanDate = new TimeSpan();
        // Passes the span from the start date to today to the graph, together with the points and
        // the Y maximum.
        spanDate = DateTime.Today - startDate;

        int maxValueYAxis = GetMaxYAxisValue(points);
        UpdateYAxisLabels(maxValueYAxis);

        graph.CreateGraph(points, spanDate, maxValueYAxis);
    }

    /// <summary>
    /// Destroys every object in objectList immediately and empties the list.
    /// </summary>
    private void KillsStuff()
    {
        foreach (GameObject gameObject in objectList)
        {
            DestroyImmediate(gameObject);
        }

        objectList.Clear();
    }

    private DateTime GetStartDateMonths()
    {
        // Approximates the months view start as 8 × 30 = 240 days before today.
        int daysInMonth = 30;
        var subtractValue = new TimeSpan(numMonthsToDisplay * daysInMonth, 0, 0, 0);

        DateTime value = DateTime.Today.Subtract(subtractValue);

        return value;
    }

    private DateTime GetStartDateWeeks()
    {
        int numberOfDaysInWeek = 7;
        // DayOfWeek is 0 for Sunday, so daysStart is 1..7. On a Wednesday (3), the start is 4 × 7
        // + 4 = 32 days back.
        int daysStart = (int)DateTime.Today.DayOfWeek + 1;
        var subtractValue = new TimeSpan(4 * numberOfDaysInWeek + daysStart, 0, 0, 0);
        DateTime value = DateTime.Today.Subtract(subtractValue);

        return value;
    }
}
