/*
 * Drives the practice area of free practice through the test host and checks what it shows, judges
 * and stores. StartPractice clears the membership and login gates before the game starts. Apply
 * opens one settings panel, switches its toggles on, sets any value and applies it. Shot then
 * plays a ball to rest at a chosen distance, and HitMiss, Hud, Judge and Stored read the banner,
 * the accuracy readout, the scene's hit test and the rows in the local SQLite cache.
 */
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
        // The panel constant doubles as the object name, paired here with its view type.
        Run("call " + panel + " " + (panel == Greens ? "PracticeGreensSettingsView" : "FairwaysSettingsView") + ".Apply");
    }

    /// <summary>A shot that comes to rest the given yards down the range and offline, played out to the next turn.</summary>
    void Shot(int yards, int offline = 0)
    {
        // Carry is the total less 5 yards of roll, so Shot(120) sends carry=115 roll=5; the
        // 8-second wait lets the ball land and the next turn begin.
        Run("shot carry=" + (yards - 5) + " roll=5 offline=" + offline, "wait 8");
    }

    string[] Hud() { return new[] { ScreenLine("AccuracyLabel"), ScreenLine("HitsLabel"), ScreenLine("MissesLabel") }; }

    /// <summary>The scene's judge of a ball at rest at this point: metres across and down the range from a point.</summary>
    bool Judge(Vector3 from, float across, float down)
    {
        // Across goes on x and down goes on z, with the height kept; the scene's
        // GreensDetectService decides whether a ball there is a hit.
        return Object.FindObjectOfType<GreensDetectService>().CheckIsHit(from + new Vector3(across, 0f, down));
    }

    static readonly Vector3 Tee = new Vector3(TFlightData.CenterLineX, 0f, 0f);

    string HitMiss()
    {
        var view = Host.Find("HitMissView");
        // Only a fully opaque banner counts; a faded or fading one reads "hidden".
        return view.GetComponentInChildren<CanvasGroup>().alpha == 1f ? view.GetComponentInChildren<Animator>().CurrentState : "hidden";
    }

    List<string> Stored(string sql)
    {
        var rows = new List<string>();
        // Each result row becomes its column values joined by spaces, in query order.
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
        // Without membership the click stops at the upgrade prompt; once membership is granted it
        // stops at the login warning, so membership is checked first.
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
        var green = Object.FindObjectOfType<PracticeGreensTargetView>();
        Assert.Equal("TargetMed5(Clone)", green.name);
        // 120 yards in metres is 120 × 0.9144 = 109.728 along z.
        Assert.Equal(120f * 0.9144f, green.transform.position.z, 3);
        Assert.Equal(GrassManager.GrassType.GRASS_TYPE_GREEN, GrassManager.instance.CurrentGrassType);

        // The hit gives 1 of 1, 100%; the miss at 65 makes 1 of 2, shown as 50.
        Shot(120);
        Assert.Equal("Hit", HitMiss());
        Assert.Equal(new[] { "100", "1", "0" }, Hud());
        Shot(65);
        Assert.Equal("Miss", HitMiss());
        Assert.Equal(new[] { "50", "1", "1" }, Hud());
        Run("wait 5");
        Assert.Equal("hidden", HitMiss());

        // Both rows share type, sub-type, distance and the stored game-type text, escapes
        // included; only the score differs, 1 for the hit and 0 for the miss.
        var target = "101 5 120 {\\\"GameType\\\":\\\"PracticeGreens\\\"} ";
        Assert.Equal(new[] { target + "1", target + "0" },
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

        // At 150, 15 offline stays inside and 30 falls out, and the shot at 60 misses too: 1 of 3
        // shows as 33.
        Shot(150, 15);
        Assert.Equal("Hit", HitMiss());
        Shot(150, 30);
        Assert.Equal("Miss", HitMiss());
        Shot(60);
        Assert.Equal(new[] { "33", "1", "2" }, Hud());

        // After closing, the fairway is hidden and the next shot is stored under type 1 with score
        // 0.
        Run("click PracticeAreaHudView/_closeButton");
        Assert.False(fairway.enabled);
        Shot(150);
        Assert.Equal(new[] { "101 1", "101 0", "101 0", "1 0" },
            Stored("SELECT a.typeId, s.challengeScoreDetail FROM Shot s JOIN Activity a ON a.id = s.activityId ORDER BY s.id"));
    }

    [Fact]
    public void PerformanceTableListsResultsByGameTypeFieldClubAndDistance()
    {
        StartPractice();
        Apply(Greens, "_easy1Toggle", "distanceSlider 100");
        // Tallies are kept per club: two 7I shots (100 a hit, 40 a miss) make one row at 50%, and
        // switching club clears the readout to dashes.
        Run("call ClubPopUpManager ClubPopUpManager.SetClub 7I");
        Shot(100);
        Shot(40);
        Run("call ClubPopUpManager ClubPopUpManager.SetClub PW");
        Assert.Equal(new[] { "-", "-", "-" }, Hud());
        Shot(100);
        Run("call _pgSettings PracticeGreensSettingsView.BackClicked");
        Apply(Fairways, "_hardWidthToggle", "_variant3Toggle", "_distanceDropdown/_distanceSlider 180");
        Shot(150);
        Run("click " + Fairways + "/_performanceToggle");

        var rows = new List<string>();
        // Each row is its Text children joined by " | " in child order.
        foreach (var row in Host.Find(Fairways + "/_performanceContent/_rowsParent").GetComponentsInChildren<PracticeAreaPerformanceItemView>())
            rows.Add(string.Join(" | ", System.Array.ConvertAll(row.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text)));
        Assert.Equal(new[]
        {
            "TARGET: Easy1 | CLUB: 7I | 100 YD | 2 | 1 | 1 | 50",
            "TARGET: Easy1 | CLUB: PW | 100 YD | 1 | 1 | 0 | 100",
            "TARGET: Hard3 | CLUB: PW | 180 YD | 1 | 1 | 0 | 100",
        }, rows);
    }

    [Fact]
    public void GreenHitIsTheOpaqueDiscOfTheTargetAtTheFieldsSize()
    {
        StartPractice();
        Apply(Greens, "_easy1Toggle");
        var centre = Object.FindObjectOfType<PracticeGreensTargetView>().transform.position;
        Assert.Equal(new Vector3(TFlightData.CenterLineX, 0.01f, 155f * 0.9144f), centre);
        // In metres from the centre, 24 across is in, while (20, 20), about 28.3 away, and 26
        // short are out.
        Assert.True(Judge(centre, 0f, 0f));
        Assert.True(Judge(centre, 24f, 0f));
        Assert.False(Judge(centre, 20f, 20f));
        Assert.False(Judge(centre, 0f, -26f));

        // The short wait lets the scene take up the hard target, which is judged from the same
        // centre: 7 m is in and 10 m is out.
        Apply(Greens, "_hardTargetSizeToggle", "_hard3Toggle");
        Run("wait 0.1");
        Assert.True(Judge(centre, -7f, 0f));
        Assert.False(Judge(centre, -10f, 0f));
    }

    [Fact]
    public void FairwayHitFollowsItsWidthAndBendsAtTheCorner()
    {
        StartPractice();
        const float Yard = 0.9144f;
        Apply(Fairways, "_easyWidthToggle", "_variant2Toggle");
        // With easy width and the second variant, the fairway starts between 98 and 105 yards,
        // holds 30 but not 35 yards off the line at 150, and ends between 370 and 385.
        Assert.False(Judge(Tee, 0f, 98 * Yard));
        Assert.True(Judge(Tee, 0f, 105 * Yard));
        Assert.True(Judge(Tee, 30 * Yard, 150 * Yard));
        Assert.False(Judge(Tee, 35 * Yard, 150 * Yard));
        Assert.True(Judge(Tee, 0f, 370 * Yard));
        Assert.False(Judge(Tee, 0f, 385 * Yard));

        // Only the width changes and the variant stays as last applied; hard width already leaves
        // out 15 yards off the line.
        Apply(Fairways, "_hardWidthToggle");
        Assert.False(Judge(Tee, 15 * Yard, 150 * Yard));

        // At 287 yards the first variant holds 50 yards left but not 50 right, so it bends left;
        // the third variant bends right.
        Apply(Fairways, "_easyWidthToggle", "_variant1Toggle", "_distanceDropdown/_distanceSlider 200");
        Assert.True(Judge(Tee, 0f, 150 * Yard));
        Assert.False(Judge(Tee, 0f, 300 * Yard));
        Assert.True(Judge(Tee, -50 * Yard, 287 * Yard));
        Assert.False(Judge(Tee, 50 * Yard, 287 * Yard));

        Apply(Fairways, "_variant3Toggle");
        Assert.True(Judge(Tee, 50 * Yard, 287 * Yard));
        Assert.False(Judge(Tee, -50 * Yard, 287 * Yard));
    }

    [Fact]
    public void AccuracyCountsTheTargetsShotsLessDeletedOnesAndStartsOverWithNewSettings()
    {
        StartPractice();
        Apply(Greens, "_easy1Toggle");
        // Hits at 155 and 160 and a miss at 80 give 67%; deleting the last flight drops the miss,
        // and the readout goes back to 100%.
        Shot(155);
        Shot(160);
        Shot(80);
        Assert.Equal(new[] { "67", "2", "1" }, Hud());
        CGameManager.instance.UiHolder.NumericDisplays.DeleteShot(CFlightDataStorage.instance.GetMostRecentFlight());
        Assert.Equal(new[] { "100", "2", "0" }, Hud());

        // New settings start the tally over.
        Apply(Greens, "_easy2Toggle");
        Assert.Equal(new[] { "-", "-", "-" }, Hud());
        Shot(80);
        Assert.Equal(new[] { "0", "0", "1" }, Hud());
    }

    [Fact]
    public void ClosingThePracticeAreaEndsItsTargetsAfterRepeatedApplies()
    {
        StartPractice();
        Apply(Greens, "_easy1Toggle");
        // Repeated applies must still end cleanly on close: no target view, no banner, and the
        // shot stored under type 1.
        Apply(Greens, "_easy1Toggle");
        Run("click PracticeAreaHudView/_closeButton", "call ClubPopUpManager ClubPopUpManager.SetClub 7I");
        Assert.Equal("PGDisabled", Host.Find("PracticeAreaHudView").GetComponent<Animator>().CurrentState);
        Assert.Null(Object.FindObjectOfType<PracticeGreensTargetView>());
        Shot(155);
        Assert.Equal("hidden", HitMiss());
        Assert.Equal(new[] { "1" }, Stored("SELECT a.typeId FROM Shot s JOIN Activity a ON a.id = s.activityId"));
    }

    [Fact]
    public void LastAppliedSettingsAreReadBackAtTheNextStart()
    {
        StartPractice();
        Apply(Greens, "_hardTargetSizeToggle", "_hard3Toggle");
        Run("call PracticeAreaSettingsView PracticeAreaSettingsView.BackButtonClick");
        Apply(Fairways, "_mediumWidthToggle", "_variant3Toggle", "_distanceDropdown/_distanceSlider 230");

        // The scene, singletons and login are torn down so only saved settings carry into the next
        // start.
        Host.Reset();
        MonoSingletonUtility.ClearSingletons();
        LoginManager.LogOut();
        StartPractice();
        Run("click SettingsButton", "call PracticeAreaSettingsView PracticeAreaSettingsView.GreensClick");
        Assert.True(Host.Find("_hardTargetSizeToggle").GetComponent<UnityEngine.UI.Toggle>().isOn);
        Assert.True(Host.Find("_hard3Toggle").GetComponent<UnityEngine.UI.Toggle>().isOn);
        Run("call _pgSettings PracticeGreensSettingsView.BackClicked", "call PracticeAreaSettingsView PracticeAreaSettingsView.FairwaysClick");
        Assert.True(Host.Find("_mediumWidthToggle").GetComponent<UnityEngine.UI.Toggle>().isOn);
        Assert.True(Host.Find("_variant3Toggle").GetComponent<UnityEngine.UI.Toggle>().isOn);
        Assert.Equal("230", ScreenLine("_selectedDistance"));
    }
}
