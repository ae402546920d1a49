/*
 * Checks the session history screens and the stats window against sessions stored for a logged-in
 * user. Store writes each session directly through SessionAndActivityManager and DatabaseManager,
 * one shot per club and an optional sub-activity per shot. It then stamps the session with a
 * chosen start and duration. The tests open the history view and read its rows, pages and results,
 * or open the stats window. The stats labels and bars are compared with counts worked out here
 * from the same start times.
 */
using System;
using System.Globalization;
using System.Linq;
using Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GameType = CGameManager.GAME_RULES_TYPE;

public class HistoryTests : TestHost
{
    /// <summary>Stores a session of the logged-in user as its game would: one shot of each club, in a sub-activity when set up.</summary>
    static Activity Store(GameType game, DateTime start, double minutes, int score = 0, Action<Activity> sub = null, params string[] clubs)
    {
        // Maps the game to its activity type and subtype ids.
        Activity.GetActivityTypeForGameRulesType(game, out var typeId, out var subTypeId);
        var sessions = SessionAndActivityManager.Instance;
        var activity = sessions.CreateActivity(typeId, subTypeId);
        // With no clubs given, a single 7I shot is stored; every shot has carry 140 and roll 6.
        foreach (var club in clubs.DefaultIfEmpty("7I"))
        {
            // Each shot gets a new sub-activity, which is handed to the callback to set its type,
            // target distance or extra data.
            if (sub != null) sub(sessions.CreateSubActivity());
            sessions.AddShot(new TFlightData { clubName = club, carry = 140, roll = 6 });
            // The score goes on the shot just added, and that row is written at once.
            sessions.GetLastShotFromCurrentActivity().Score = score;
            DatabaseManager.InsertOrUpdate(sessions.GetLastShotFromCurrentActivity());
        }
        sessions.CloseActivity();
        // Times are set after CloseActivity and written last, so the chosen start and length are
        // what the lists read.
        activity.StartTime = start;
        activity.EndTime = start.AddMinutes(minutes);
        DatabaseManager.InsertOrUpdate(activity);
        return activity;
    }

    [Fact]
    public void PlayedSessionIsListedAndOpensItsShotHistoryAndAGuestGetsNone()
    {
        StartToMainMenu();
        LogIn();
        CGameSelectManager.GameSelected = GameType.Practice;
        UnityEngine.SceneManagement.SceneManager.LoadScene(LoadLvls.GameLevelName);
        // Plays one shot and requests shutdown; the stored session is then read back as activity
        // 1.
        Run("wait 1", "shot carry=150 roll=8", "wait 6", "call GameManager CGameManager.RequestShutdown False", "wait 1");
        var session = DataEntry.GetInstance<Activity>(1);

        Run("call History SessionHistoryView.OnOpenView");
        Assert.Equal("PRACTICE AREA", ScreenLine("_rightHeader"));
        Assert.Equal("PAGE 1 OF 1", ScreenLine("_pageLabel"));
        Assert.Equal(session.StartTime.ToString("g"), ScreenLine("_historyItems0/_date"));
        // A session lasting a few seconds is expected to read 1 MIN, with one shot and one club.
        Assert.Equal(new[] { "1 MIN", "1", "1" }, new[] { "_duration", "_shots", "_clubs" }.Select(f => ScreenLine("_historyItems0/" + f)));
        Assert.Null(ScreenLine("_historyItems1/_date"));
        Run("click _historyItems0");
        // Opening the row heads the shot table with the game name and its start time in upper
        // case.
        Assert.Equal("PRACTICE: " + session.StartTime.ToString("g").ToUpper(), ScreenLine("_historyHeaderLabel"));
        Assert.Equal("150", ScreenLine("Shot1/_carry"));
        Run("click DeleteShot1", "wait 0.1");
        Assert.Null(ScreenLine("Shot1/_carry"));

        // After logging out, the list is empty yet still reports one page.
        LoginManager.LogOut();
        Run("call History SessionHistoryView.OnOpenView");
        Assert.Null(ScreenLine("_historyItems0/_date"));
        Assert.Equal("PAGE 1 OF 1", ScreenLine("_pageLabel"));
    }

    [Fact]
    public void DispersionEllipseKeepsItsPlaceOnTheGraphInMetres()
    {
        StartGame(GameType.Practice);
        Run("call ClubPopUpManager ClubPopUpManager.SetClub 7I");
        foreach (var shot in new[] { "carry=150 roll=8 offline=-3", "carry=140 roll=6 offline=4", "carry=145 roll=7 offline=1" }) Run("shot " + shot, "wait 8");
        Run("call ShotHistory SlideInAndOutPanel.Show", "call ShotHistory ShotHistoryView.ShowIngameHistory", "wait 0.1", "set _showDispersionToggle true",
            "click Club_7I_Full/_avgRowView/_selectButton", "set _tableTabToggle false");
        // The ellipse list is private, so the centre of its first entry is read through reflection
        // on each call.
        var image = Host.Find("_ellipseImage").GetComponent<EllipseImage>();
        Func<Vector2> center = () => Host.GetField<System.Collections.Generic.List<EllipseData>>(image, "_ellipses")[0].Center;
        // From the tee (half the width back), the centre lies a metre figure of the yards away.
        var yards = center() + new Vector2(image.Width / 2f, 0f);
        UnitsConverter.Instance.SetMetricsEnabled(true);
        // Toggling the tab away and back redraws the graph in the new units.
        Run("set _tableTabToggle true", "set _tableTabToggle false");
        var metres = center() + new Vector2(image.Width / 2f, 0f);
        // Each coordinate from the tee in metres must equal the yard figure times 0.9144, to three
        // decimals.
        Assert.Equal(yards.x * 0.9144f, metres.x, 3);
        Assert.Equal(yards.y * 0.9144f, metres.y, 3);
    }

    [Fact]
    public void RowIconsOpenEachGamesResults()
    {
        StartToMainMenu();
        LogIn();
        var day = DateTime.Today.AddDays(-1);
        // All sessions are dated yesterday and listed newest first. In order: practice 9:00, long
        // drive 8:00, scored closest-to-pin 7:30, unscored closest-to-pin 7:00, bag mapping 6:00,
        // wedge matrix 5:00, skills assessment 4:00.
        var practice = Store(GameType.Practice, day.AddHours(9), 20, 0, a => { a.TypeId = 101; a.SubTypeId = 1; a.DistanceToTarget = 60; });
        Store(GameType.LongDrive, day.AddHours(8), 10, 250, null, "DR", "DR");
        Store(GameType.ClosestToPin, day.AddHours(7.5), 10, 3);
        Store(GameType.ClosestToPin, day.AddHours(7), 10);
        var bagMapping = Store(GameType.BagMapping, day.AddHours(6), 30, 0, a => a.TypeId = 102, "7I", "8I");
        // The bag mapping's extra data is set after Store and saved again; its intended gap of 12
        // shows as 12 YD.
        bagMapping.AdditionalData = "{\\\"IntendedGap\\\":\\\"12\\\",\\\"GapTolerance\\\":\\\"2\\\"}";
        DatabaseManager.InsertOrUpdate(bagMapping);
        Store(GameType.WedgeMatrix, day.AddHours(5), 10, 0, a => { a.TypeId = 103; a.AdditionalData = "{\\\"WMSwingType\\\":\\\"Full\\\"}"; }, "PW");
        Store(GameType.SkillsAssessment, day.AddHours(4), 10, 0, a => { a.TypeId = 104; a.DistanceToTarget = 140; }, "7I", "7I");

        // PG on the first row opens the practice results, headed with the day in en-US form.
        Run("call History SessionHistoryView.OnOpenView", "click _historyItems0/PG");
        Assert.Equal(practice.StartTime.ToString("dddd, MMM dd", CultureInfo.CreateSpecificCulture("en-US")), ScreenLine("_paPerformance/_header"));
        Assert.Equal("TARGET: Easy1", ScreenLine("_rowPrefab(Clone)/TargetLabel"));
        Assert.Equal("60 YD", ScreenLine("_rowPrefab(Clone)/DistanceLabel"));

        Run("click _challengesToggle");
        Assert.Equal("LEADERBOARD", ScreenLine("_rightHeader"));
        // The long drive, newest of the challenges, heads the list with its two driver shots.
        Assert.Equal("2", ScreenLine("_historyItems0/_shots"));
        // A challenge without stored scores has no leaderboard: its icon is greyed and its button off.
        Assert.True(Host.Find("_historyItems2/CTP").activeSelf);
        Assert.False(Host.Find("_historyItems2/CTP").GetComponent<Button>().interactable);
        Assert.True(Host.Find("_historyItems0/CTP").GetComponent<Button>().interactable);
        // Each stored leaderboard heads its column by its own game's points and dates its rows as the live one does.
        Run("click _historyItems1/CTP");
        Assert.Equal("PIN DISTANCE", ScreenLine("_rankItemMaster(Clone)/_pinDistanceTxt"));
        Run("click ChallengeResults(Clone)/_closeBtn", "click _historyItems0/LD");
        Assert.Equal("250", ScreenLine("_shotItemMaster(Clone)/_shotScoreTxt"));
        Assert.Equal("DISTANCE", ScreenLine("_rankItemMaster(Clone)/_pinDistanceTxt"));
        // Leaderboard dates read month/day/year without leading zeros; the second date line is the
        // one checked.
        Assert.Equal(day.Month + "/" + day.Day + "/" + day.Year, Screen().Where(l => l.Contains("_dateTxt: ")).ElementAt(1).Split(": ")[1]);

        Run("click _gameImprovementToggle");
        // Game improvement rows, newest first, are bag mapping, wedge matrix and skills
        // assessment.
        Assert.Equal("SKILLS PERFORMANCE", ScreenLine("_rightHeader"));
        Run("click _historyItems0/BM");
        Assert.Equal("12 YD", ScreenLine("_bmResults/_sideFinalOverview/_intendedGapLabel"));
        Run("click _historyItems1/WM");
        Assert.Equal("PW", ScreenLine("_wmResults/_clubs0"));
        Run("click _historyItems2/SA");
        Assert.Equal("PAGE 1 OF 3", ScreenLine("_saPerformance/_pageNumberLabel"));
        // The skills assessment's target of 140, set on its sub-activity, shows with one decimal.
        Assert.Equal("140.0", ScreenLine("_shotInfos1/TargetDistance"));
    }

    [Fact]
    public void PagesHoldEightRowsAndDurationsReadInMinutesHoursAndDays()
    {
        StartToMainMenu();
        LogIn();
        // Seventeen practice sessions, one per day going back from today. The first five have the
        // listed lengths in minutes and the rest last five minutes.
        var minutes = new[] { 0.5, 60, 61, 1440, 1500 };
        for (int i = 0; i < 17; i++) Store(GameType.Practice, DateTime.Today.AddDays(-i), i < minutes.Length ? minutes[i] : 5);

        Run("call History SessionHistoryView.OnOpenView");
        // At eight rows a page, 8 + 8 + 1 = 17 sessions fill three pages.
        Assert.Equal("PAGE 1 OF 3", ScreenLine("_pageLabel"));
        // 0.5 minutes reads 1 MIN. Exactly 60 stays in minutes, while 61 turns to hours. Exactly
        // 1440 stays 24:00 HRS, and 1500 splits into one day and one hour.
        Assert.Equal(new[] { "1 MIN", "60 MIN", "1:01 HRS", "24:00 HRS", "1 DAYS / 1:00 HRS" },
            Enumerable.Range(0, 5).Select(i => ScreenLine("_historyItems" + i + "/_duration")));
        var prev = Host.Find("_prevPageButton").GetComponent<Button>();
        var next = Host.Find("_nextPageButton").GetComponent<Button>();
        // Previous is off on the first page, and next is off on the last.
        Assert.False(prev.interactable);
        Run("click _nextPageButton", "click _nextPageButton");
        Assert.Equal("PAGE 3 OF 3", ScreenLine("_pageLabel"));
        Assert.False(next.interactable);
        // Page three holds only the oldest session, 16 days back; page two runs from 8 to 15 days
        // back.
        Assert.Equal(DateTime.Today.AddDays(-16).ToString("g"), ScreenLine("_historyItems0/_date"));
        Assert.Null(ScreenLine("_historyItems1/_date"));
        Run("click _prevPageButton");
        Assert.Equal(DateTime.Today.AddDays(-8).ToString("g"), ScreenLine("_historyItems0/_date"));
        Assert.Equal(DateTime.Today.AddDays(-15).ToString("g"), ScreenLine("_historyItems7/_date"));
    }

    [Fact]
    public void StatsCountSessionsAndHoursAndGraphThemByWeekAndMonth()
    {
        StartToMainMenu();
        LogIn();
        var now = DateTime.Now;
        // Monday of this week. DayOfWeek counts Sunday as 0, so the offset is (0 + 6) % 7 = 6 days
        // on a Sunday and 0 on a Monday.
        var monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
        var month = new DateTime(now.Year, now.Month, 1);
        // Each start sits on a week or month boundary or one second before it, so a bucket that is
        // off by one shifts a count.
        var practice = new[] { monday, monday.AddSeconds(-1), month.AddMonths(-7), month.AddMonths(-7).AddSeconds(-1) };
        var challenges = new[] { monday.AddDays(-28) };
        var improvement = monday.AddDays(-28).AddSeconds(-1);
        Store(GameType.Practice, practice[0], 90);
        Store(GameType.Practice, practice[1], 45);
        Store(GameType.Practice, practice[2], 0);
        Store(GameType.Practice, practice[3], 0);
        Store(GameType.LongDrive, challenges[0], 40);
        Store(GameType.BagMapping, improvement, 0);

        Run("call Stats UIStatsManager.ShowWindow True");
        // Practice has 4 sessions, and 90 + 45 minutes = 2.25 h shows as 2. Challenges count long
        // drive and bag mapping, and their 40 minutes show as 1. Overall has 6 sessions, and 175
        // minutes show as 3.
        Assert.Equal(new[] { "4", "2", "2", "1", "6", "3" }, new[] { "practiceLabel0", "practiceLabel1", "challengeLabels0",
            "challengeLabels1", "overallLabels0", "overallLabels1" }.Select(ScreenLine));
        Assert.Equal("50", ScreenLine("YAxisLabels10"));
        // Week 0 runs from this Monday up to now, and week i covers the seven days from i Mondays
        // back. Months work the same way from the first of this month.
        Func<DateTime[], int[]> weeks = starts => Enumerable.Range(0, 5).Select(i => starts.Count(s =>
            s >= monday.AddDays(-7 * i) && s < (i == 0 ? now : monday.AddDays(-7 * i + 7)))).ToArray();
        Func<DateTime[], int[]> months = starts => Enumerable.Range(0, 8).Select(i => starts.Count(s =>
            s >= month.AddMonths(-i) && s < (i == 0 ? now : month.AddMonths(-i + 1)))).ToArray();
        var all = practice.Concat(challenges).Append(improvement).ToArray();
        // This Monday lands in week 0, the second before it in week 1, and the long drive 28 days
        // back in week 4. Every other start falls outside the five weeks.
        Assert.Equal(new[] { 1, 1, 0, 0, 1 }, weeks(all));
        Assert.Equal(weeks(all), Bars());
        // The first date panel shows this Monday's month name and day.
        Assert.Equal(new[] { "JAN", "FEB", "MARCH", "APRIL", "MAY", "JUNE", "JULY", "AUG", "SEPT", "OCT", "NOV", "DEC" }[monday.Month - 1] + " " + monday.Day,
            ScreenLine("DateInfoPanels0/Label"));

        Run("click practiceToggle");
        Assert.Equal(weeks(practice), Bars());
        // Slider 1 switches to eight monthly bars. The session on the first of the month seven
        // months back fills the last bar, while the one a second earlier falls outside.
        Run("set _sliderStatsView 1");
        Assert.Equal(months(practice), Bars());
        Assert.Equal(1, Bars()[7]);
        // The challenges count above takes in the game improvement sessions; the challenges graph does not.
        Run("click challengeToggle");
        Assert.Equal(months(challenges), Bars());
        Assert.Equal(8, Screen().Count(l => l.Contains("DateInfoPanels")));
    }

    /// <summary>The stats graph's bars, as session counts (a bar's height is its share of the Y axis's 50).</summary>
    static int[] Bars()
    {
        // Each bar's top anchor times 50, rounded, gives back a whole session count.
        return Host.Find("graph/_barsParent").GetComponentsInChildren<Image>()
            .Select(bar => Mathf.RoundToInt(bar.rectTransform.anchorMax.y * 50)).ToArray();
    }
}
