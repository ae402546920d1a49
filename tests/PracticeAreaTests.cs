using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

public class PracticeAreaTests : TestHost
{
    const string Greens = "_pgSettings";
    const string Fairways = "_fairwaySettings";

    /// <summary>Free practice with the practice area granted and a user logged in.</summary>
    void StartPractice()
    {
        MembershipManager.Grant(DalviRelWrapper.STSWMMSFeatureFlagType.Settings_PracticeGreen);
        LogIn();
        StartGame(CGameManager.GAME_RULES_TYPE.Practice);
    }

    /// <summary>Opens a panel of the practice area settings, sets its toggles on (and a value) and applies it.</summary>
    void Apply(string panel, params string[] settings)
    {
        Run("click SettingsButton", "call PracticeAreaSettingsView PracticeAreaSettingsView." + (panel == Greens ? "GreensClick" : "FairwaysClick"));
        foreach (var s in settings)
            Run(s.Contains(" ") ? "set " + s : "set " + s + " true");
        Run("call " + panel + " " + (panel == Greens ? "PracticeGreensSettingsView" : "FairwaysSettingsView") + ".Apply");
    }

    /// <summary>A shot that comes to rest the given yards down the range and offline, played out to the next turn.</summary>
    void Shot(int yards, int offline = 0)
    {
        Run("shot carry=" + (yards - 5) + " roll=5 offline=" + offline, "wait 8");
    }

    string[] Hud() { return new[] { ScreenLine("AccuracyLabel"), ScreenLine("HitsLabel"), ScreenLine("MissesLabel") }; }

    string HitMiss()
    {
        var view = Host.Find("HitMissView");
        return view.GetComponentInChildren<CanvasGroup>().alpha == 1f ? view.GetComponentInChildren<Animator>().CurrentState : "hidden";
    }

    List<string> Stored(string sql)
    {
        var rows = new List<string>();
        using (var db = new SqliteConnection("Data Source=" + Path.Combine(DataPath, "cache.sqlite")))
        {
            db.Open();
            var command = db.CreateCommand();
            command.CommandText = sql;
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                    rows.Add(string.Join(" ", Enumerable.Range(0, reader.FieldCount).Select(i => reader.GetValue(i))));
        }
        return rows;
    }

    [Fact]
    public void SettingsButtonAsksForMembershipThenForLogin()
    {
        StartGame(CGameManager.GAME_RULES_TYPE.Practice);
        Run("click SettingsButton");
        Assert.Equal("UPGRADE REQUIRED", ScreenLine("Header"));
        Assert.False(Host.Find("PracticeAreaSettingsView").activeSelf);

        Run("wait 3.1");
        MembershipManager.Grant(DalviRelWrapper.STSWMMSFeatureFlagType.Settings_PracticeGreen);
        Run("click SettingsButton");
        Assert.Equal("WARNING", ScreenLine("Header"));
        Assert.Equal("You must log in to use Practice Area", ScreenLine("WarningText"));
        Assert.False(Host.Find("PracticeAreaSettingsView").activeSelf);
    }

    [Fact]
    public void PracticeGreensPlaceTheTargetJudgeEachLandingCountAndStoreIt()
    {
        StartPractice();
        Apply(Greens, "_mediumTargetSizeToggle", "_med2Toggle", "distanceSlider 120");
        Assert.Equal("PRACTICE GREENS", ScreenLine("HeaderLabel"));
        Assert.Equal("5 MEDIUM", ScreenLine("FieldNameLabel"));
        Assert.Equal("120 YD", ScreenLine("DistanceLabel"));
        var target = Object.FindObjectOfType<PracticeGreensTargetView>();
        Assert.Equal("TargetMed5(Clone)", target.name);
        Assert.Equal(120f * 0.9144f, target.transform.position.z, 3);
        Assert.Equal(GrassManager.GrassType.GRASS_TYPE_GREEN, GrassManager.instance.CurrentGrassType);

        Shot(120);
        Assert.Equal("Hit", HitMiss());
        Assert.Equal(new[] { "100", "1", "0" }, Hud());
        Shot(65);
        Assert.Equal("Miss", HitMiss());
        Assert.Equal(new[] { "50", "1", "1" }, Hud());
        Run("wait 5");
        Assert.Equal("hidden", HitMiss());

        Assert.Equal(new[] { "101 " + (int)PracticeAreaFieldType.Med2 + " 120 {\\\"GameType\\\":\\\"PracticeGreens\\\"} 1", "101 " + (int)PracticeAreaFieldType.Med2 + " 120 {\\\"GameType\\\":\\\"PracticeGreens\\\"} 0" },
            Stored("SELECT a.typeId, a.subTypeId, a.distanceToTarget, a.additionalData, s.challengeScoreDetail FROM Shot s JOIN Activity a ON a.id = s.activityId ORDER BY s.id"));
    }

    [Fact]
    public void FairwaysShowTheFairwayAndCountLandingsInsideAsHits()
    {
        StartPractice();
        Apply(Fairways, "_mediumWidthToggle", "_variant2Toggle");
        Assert.Equal("FAIRWAYS", ScreenLine("HeaderLabel"));
        var fairway = Object.FindObjectOfType<DogTargetHelper>().GetComponent<Renderer>();
        Assert.True(fairway.enabled);

        Shot(150, 15);
        Assert.Equal("Hit", HitMiss());
        Shot(150, 30);
        Assert.Equal("Miss", HitMiss());
        Shot(60);
        Assert.Equal(new[] { "33", "1", "2" }, Hud());
        Assert.Equal(new[] { "1", "0", "0" }, Stored("SELECT challengeScoreDetail FROM Shot ORDER BY id"));

        Run("click PracticeAreaHudView/_closeButton");
        Assert.False(fairway.enabled);
        Shot(150);
        Assert.Equal(new[] { "1", "0", "0", "0" }, Stored("SELECT challengeScoreDetail FROM Shot ORDER BY id"));
    }

    [Fact]
    public void PerformanceTableListsResultsByGameTypeFieldClubAndDistance()
    {
        StartPractice();
        Apply(Greens, "_easy1Toggle", "distanceSlider 100");
        Run("call ClubPopUpManager ClubPopUpManager.SetClub 7I");
        Shot(100);
        Shot(40);
        Run("call ClubPopUpManager ClubPopUpManager.SetClub PW");
        Assert.Equal(new[] { "-", "-", "-" }, Hud());
        Shot(100);
        Run("call PracticeAreaSettingsView PracticeAreaSettingsView.BackButtonClick");
        Apply(Fairways, "_hardWidthToggle", "_variant3Toggle", "_distanceDropdown/_distanceSlider 180");
        Shot(150);
        Run("click " + Fairways + "/_performanceToggle");

        var rows = new List<string>();
        foreach (var row in Host.Find(Fairways + "/_performanceContent/_rowsParent").GetComponentsInChildren<PracticeAreaPerformanceItemView>())
            rows.Add(string.Join(" | ", System.Array.ConvertAll(row.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text)));
        Assert.Equal(new[]
        {
            "TARGET: Easy1 | CLUB: 7I | 100 YD | 2 | 1 | 1 | 50",
            "TARGET: Easy1 | CLUB: PW | 100 YD | 1 | 1 | 0 | 100",
            "TARGET: Hard3 | CLUB: PW | 180 YD | 1 | 1 | 0 | 100",
        }, rows);
    }
}
