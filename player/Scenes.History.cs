/*
 * Builds the main menu's history panel and stats window. The session history view gets eight item
 * rows, three grouped tabs and page buttons, and its four results views are sized and saved
 * hidden. Each item row gets its own button, plus one clickable parent per results kind that
 * gathers that kind's icons. The stats manager gets its panels and labels sized and its three
 * filters grouped with overall on, and each filter or slider change reopens the stats.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The history: the session history panel and the stats window of the main menu.</summary>
public static partial class Scenes
{
    static partial void HistoryInMainMenu(GameObject canvas)
    {
        var history = Host.NewChild(canvas, "History");
        var tabs = Host.Add<ToggleGroup>(Host.NewChild(history, "Tabs"));
        Host.SetCount(Host.Add<SessionHistoryView>(history), "_historyItems", 8);
        var view = history.GetComponent<SessionHistoryView>();
        Tab(view, "_practiceToggle", tabs, view.OnPracticeTabToggle);
        Tab(view, "_challengesToggle", tabs, view.OnChallengesTabToggle);
        Tab(view, "_gameImprovementToggle", tabs, view.OnGameImprovementsTabToggle);
        Host.GetField<Button>(view, "_prevPageButton").onClick.AddListener(view.OnPrevPageButtonClick);
        Host.GetField<Button>(view, "_nextPageButton").onClick.AddListener(view.OnNextPageButtonClick);
        // The practice row template gets nine icons each for greens and fairways and is saved
        // hidden.
        var paRow = Host.GetField<PracticeAreaPerformanceItemView>(Host.GetField<PerformanceView>(view, "_paPerformance"), "_rowPrefab");
        Host.SetCount(paRow, "PGTargetIcons", 9);
        Host.SetCount(paRow, "FairwaysTargetIcons", 9);
        paRow.gameObject.SetActive(false);
        // The Wedge Matrix results: a row of four swing figures for each of its four clubs, four axis labels.
        var wm = Host.GetField<WedgeMatrixResultsView>(view, "_wmResults");
        foreach (var list in new[] { "_clubs", "_clubGraphs", "_clubSwings", "_axises" }) Host.SetCount(wm, list, 4);
        // Each _clubSwings row gets one Text per SwingTypes value, named from the row's count so
        // far: Swing0, Swing1 and so on, so the names repeat from row to row.
        foreach (var row in Host.GetField<System.Collections.Generic.List<WMClubSwingData>>(wm, "_clubSwings"))
            foreach (SwingTypes swing in System.Enum.GetValues(typeof(SwingTypes)))
                row.Swings.Add(new WMSwingData { Type = swing, Value = Host.Add<Text>(Host.NewChild(wm.gameObject, "Swing" + row.Swings.Count)) });
        // The Skills Assessment overview: a table row for each of up to ten targets.
        Host.SetCount(Host.GetField<SAPerformanceOverview>(Host.GetField<SkillAssessmentPerformanceView>(view, "_saPerformance"), "_overview"), "_shotInfos", 10);
        foreach (var results in new[] { "_paPerformance", "_saPerformance", "_bmResults", "_wmResults" })
            Host.GetField<Component>(view, results).gameObject.SetActive(false);
        foreach (var row in history.GetComponentsInChildren<SessionHistoryItem>())
        {
            Host.Add<Button>(row.gameObject).onClick.AddListener(row.OnActivityButtonClick);
            // The greens icon's parent also gathers the fairway and hybrid icons, so all three
            // share the OnPGButtonClicked click.
            Icons(row, row.OnPGButtonClicked, "_pgIcon", "_fairwayIcon", "_paHybridIcon");
            Icons(row, row.OnCTPButtonClicked, "_ctpIcon");
            Icons(row, row.OnLDButtonClicked, "_ldIcon");
            Icons(row, row.OnTPButtonClicked, "_tpIcon");
            Icons(row, row.OnSAButtonClicked, "_saIcon");
            Icons(row, row.OnBMButtonClicked, "_bmIcon");
            Icons(row, row.OnWMButtonClicked, "_wmIcon");
        }

        var stats = Host.Add<UIStatsManager>(Host.NewChild(canvas, "Stats"));
        Host.SetCount(stats, "DateInfoPanels", 1);
        Host.Add<Text>(Host.NewChild(stats.DateInfoPanels[0], "Label"));
        foreach (var labels in new[] { "practiceLabel", "challengeLabels", "overallLabels" }) Host.SetCount(stats, labels, 2);
        Host.SetCount(stats, "YAxisLabels", 11);
        Host.GetField<Image>(stats.graph, "_barPrefab").gameObject.SetActive(false);
        var filters = Host.Add<ToggleGroup>(Host.NewChild(stats.gameObject, "Filters"));
        // Overall is switched on before any listener is added, so this step does not call
        // OpenStats.
        stats.overallToggle.isOn = true;
        foreach (var filter in new[] { stats.practiceToggle, stats.challengeToggle, stats.overallToggle })
        {
            filter.transform.SetParent(filters.transform);
            filter.group = filters;
            filter.onValueChanged.AddListener(on => stats.OpenStats());
        }
        // Whole numbers keep the slider on integer steps.
        stats._sliderStatsView.wholeNumbers = true;
        stats._sliderStatsView.onValueChanged.AddListener(value => stats.OpenStats());
    }

    /// <summary>A history tab: a toggle of the tab group, wired to its handler and to its label switch.</summary>
    static void Tab(SessionHistoryView view, string field, ToggleGroup tabs, UnityEngine.Events.UnityAction<bool> handler)
    {
        var toggle = Host.GetField<Toggle>(view, field);
        toggle.transform.SetParent(tabs.transform);
        toggle.group = tabs;
        // The label switch's listener is added after the tab handler, so on a change the handler
        // runs first.
        var labels = Host.Add<HistoryToggleControl>(toggle.gameObject);
        toggle.onValueChanged.AddListener(handler);
        toggle.onValueChanged.AddListener(on => labels.OnToggled());
    }

    /// <summary>A row's icons under one parent of their own, whose button opens the results.</summary>
    static void Icons(SessionHistoryItem row, UnityEngine.Events.UnityAction click, params string[] fields)
    {
        // The parent's name is the first field without its leading underscore and its four-letter
        // ending, in capitals: _pgIcon (7 characters) keeps 2 and becomes PG, and _ctpIcon becomes
        // CTP.
        var parent = Host.NewChild(row.gameObject, fields[0].Substring(1, fields[0].Length - 5).ToUpper());
        Host.Add<Button>(parent).onClick.AddListener(click);
        // The icons are found by child name on the row, so each field name must match a child
        // object.
        foreach (var field in fields) row.transform.Find(field).SetParent(parent.transform);
    }
}
