/*
 * Drives the Bag Mapping game end to end by sending text commands to the running host, then checks
 * on-screen text lines and the game's own data. Start applies a setup through dropdown indexes and
 * club picks. Shot hits one ball and waits a fixed time, and Play chains shots with a proceed
 * click between clubs, so later assertions depend on those waits. The tests cover the setup rules,
 * shot counting with replay and delete, the next-club popup, the results pages and exit popup, the
 * per-club math of BagMappingPointSetup, the PDF export and metric units.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BagMappingTests : TestHost
{
    /// <summary>Starts Bag Mapping and applies a setup: dropdown indexes (0 is 2 clubs, 0 is 3 shots and 3 best) and the clubs.</summary>
    void Start(int clubsIndex, int shotsIndex, int bestIndex, params string[] clubs)
    {
        // The setup view and its popups must be up before the set commands below can reach them.
        StartGame(CGameManager.GAME_RULES_TYPE.BagMapping);
        // Best is set after shots because its options follow the shot count. Shots index 1 means 4
        // shots and leaves only the best options 3 and 4, so a best index that fits one shot count
        // may not fit another.
        Run("set _numberOfPointsPopup " + clubsIndex, "set _shotsPerPointPopup " + shotsIndex, "set _bestShotsSelectedPopup " + bestIndex);
        // Club i goes to popup _clubsPopups{i}. Clubs index k enables k + 2 popups: index 2 leaves
        // popup 4 disabled in the setup test.
        for (int i = 0; i < clubs.Length; i++)
            Run("call _clubsPopups" + i + " ClubSelectionDropdown.OnClubSelected " + clubs[i]);
        // The one-second wait gives the game time to leave the setup view before the caller's
        // first shot.
        Run("call BagMappingSetupView(Clone) BagMappingSetupView.OnApplyButtonClicked", "wait 1");
    }

    /// <summary>A shot (yards), watched until the next ball waits on the tee.</summary>
    void Shot(float carry, float offline = 0, float roll = 8)
    {
        // FormattableString.Invariant keeps the decimal point a dot in every culture, so 133.5 is
        // not sent as 133,5. Every shot-count and popup assertion relies on the fixed 5.5 s wait
        // that follows.
        Run(FormattableString.Invariant($"shot carry={carry} roll={roll} offline={offline} maxHeight=25 travelTime=1"), "wait 5.5");
    }

    /// <summary>Plays each club's carries; after a club's last shot its popup is up and proceeds.</summary>
    void Play(params float[][] clubs)
    {
        for (int c = 0; c < clubs.Length; c++)
        {
            foreach (var carry in clubs[c]) Shot(carry);
            // There is no proceed click after the last club: the game moves to the results view on
            // its own, and callers read it straight after Play.
            if (c < clubs.Length - 1) Run("wait 1", "click _proceedButton", "wait 0.5");
        }
    }

    /// <summary>
    /// This only means something once a Bag Mapping game is current; otherwise the cast fails.
    /// </summary>
    static BagMappingGameType Game => (BagMappingGameType)CGameManager.instance.CurrentGame;

    [Fact]
    public void SetupShowsTheDefaultsFollowsItsDropdownRulesAndStartsOnApply()
    {
        StartGame(CGameManager.GAME_RULES_TYPE.BagMapping);
        // The popups read back values, not indexes: 13 clubs, 5 shots, best 5, gap 12 and
        // tolerance 2.
        Assert.Equal(new[] { "13", "5", "5", "12", "2" }, new[] { "_numberOfPointsPopup", "_shotsPerPointPopup", "_bestShotsSelectedPopup", "_intendedGapPopup", "_gapTolerancePopup" }.Select(ScreenLine));
        Assert.Equal(13, Screen().Count(l => l.EndsWith("/_clubName: UNDEFINED") && l.Contains("_clubsPopups")));

        // Index 2 gives 4 clubs, so popups 0 to 3 are enabled and popup 4 is not. Index 1 gives 4
        // shots.
        Run("set _numberOfPointsPopup 2", "set _shotsPerPointPopup 1");
        Assert.True(Host.Find("_clubsPopups3").GetComponent<Button>().interactable);
        Assert.False(Host.Find("_clubsPopups4").GetComponent<Button>().interactable);
        var best = Host.Find("_bestShotsSelectedPopup").GetComponent<Dropdown>();
        // Best options run from 3 up to the shot count. The earlier 5 no longer fits, so the
        // selection shows 4, the highest left.
        Assert.Equal(new[] { "3", "4" }, best.options.Select(o => o.text));
        Assert.Equal("4", ScreenLine("_bestShotsSelectedPopup"));

        // A pick from the club panel sets the club; an empty pick leaves it.
        var picker = Host.Find("_clubsPopups0").GetComponent<ClubSelectionDropdown>();
        var panel = Host.Find("_clubsPopups0/_clubSelectionPanel").GetComponent<ClubSelectionPanel>();
        // ClubSelected takes the Text label that was picked, so a child with the text 7I is made
        // for it.
        var label = Host.NewChild(panel.gameObject, "7I").AddComponent<Text>();
        label.text = "7I";
        // OnDropdownClick comes before each ClubSelected call, because the panel is reached
        // through the dropdown.
        picker.OnDropdownClick();
        panel.ClubSelected(label);
        picker.OnDropdownClick();
        panel.ClubSelected(null);
        Assert.Equal("7I", picker.ClubName);

        // After apply, the setup view is gone and play shows 4 clubs, 4 shots and the picked club.
        Run("call BagMappingSetupView(Clone) BagMappingSetupView.OnApplyButtonClicked", "wait 1");
        Assert.Null(ScreenLine("_numberOfPointsPopup"));
        Assert.Equal("CLUB 1 OF 4: 7I", ScreenLine("_pointInfoLine"));
        Assert.Equal("SHOT 1 OF 4", ScreenLine("_shotNumberLine"));
        Assert.Equal("7I", ScreenLine("_clubSelectionButton/_clubName"));
    }

    [Fact]
    public void PlayCountsShotsReplaysAndDeletesAndTheCountdownMovesToTheNextClub()
    {
        // This setup is 2 clubs, 3 shots and best 3.
        Start(0, 0, 0, "7I", "8I");
        Shot(150);
        Assert.Equal("SHOT 2 OF 3", ScreenLine("_shotNumberLine"));
        // A replay does not count as a shot, so the counter stays at 2.
        Run("click _replayButton", "wait 5.5");
        Assert.Equal("SHOT 2 OF 3", ScreenLine("_shotNumberLine"));
        Shot(120, -2);
        Assert.Equal("SHOT 3 OF 3", ScreenLine("_shotNumberLine"));
        // Each shot keeps its own landing point, a replay in between or not.
        Assert.Equal(new[] { 150f, 120f }, Game.GameData.Points[0].Shots.Select(s => Mathf.Round(s.CarryBallPosition.y)));
        // Delete removes the latest shot, which takes the counter back from 3 to 2 and leaves only
        // 150 for club 1.
        Run("click _deleteButton", "wait 0.1");
        Assert.Equal("SHOT 2 OF 3", ScreenLine("_shotNumberLine"));

        // 151 and 149 complete club 1's 3 shots; the extra wait lets the next-club popup appear.
        Shot(151);
        Shot(149);
        Run("wait 1");
        Assert.Equal("NEXT UP: CLUB 2 OF 2", ScreenLine("_clubHeader"));
        Assert.Equal("8I", ScreenLine("_clubNameLabel"));
        // The countdown shows whole seconds from :9. Eight seconds later it reads :1, and 1.5 s
        // more takes it past zero into club 2 with no click.
        Assert.Equal(":9", ScreenLine("_timerLabel"));
        Run("wait 8");
        Assert.Equal(":1", ScreenLine("_timerLabel"));
        Run("wait 1.5");
        Assert.Equal("CLUB 2 OF 2: 8I", ScreenLine("_pointInfoLine"));
        Assert.Equal("SHOT 1 OF 3", ScreenLine("_shotNumberLine"));
        Assert.Null(ScreenLine("_clubHeader"));
    }

    [Fact]
    public void NextClubPopupRedoesTheClubOrItsLastShotAndOnlyTheBestShotsAreKept()
    {
        // This setup is 2 clubs, 4 shots and best 3. The fourth shot opens the next-club popup.
        Start(0, 1, 0, "7I", "8I");
        foreach (var carry in new float[] { 150, 152, 149, 151 }) Shot(carry);
        // Return to the previous shot takes back only the last shot, so the counter goes back to 4
        // of 4.
        Run("wait 1", "click _returnToPrevShotButton", "wait 0.5");
        Assert.Equal("SHOT 4 OF 4", ScreenLine("_shotNumberLine"));
        Shot(120, 15);
        // Redo clears all of the club's shots and restarts it at shot 1.
        Run("wait 1", "click _redoPrevPointButton", "wait 0.5");
        Assert.Equal("CLUB 1 OF 2: 7I", ScreenLine("_pointInfoLine"));
        Assert.Equal("SHOT 1 OF 4", ScreenLine("_shotNumberLine"));
        Assert.Empty(Game.GameData.Points[0].Shots);

        // The best 3 of 4 are the shots closest to the group's centre: the stray one goes.
        foreach (var carry in new float[] { 150, 120, 152, 149 }) Shot(carry);
        Run("wait 1", "click _proceedButton");
        Assert.Equal(new[] { 150f, 152f, 149f }, Game.GameData.Points[0].Shots.Select(s => s.ShotFlightData.carry));
    }

    [Fact]
    public void ResultsPageThroughOverviewsAndClubsAndTheExitPopupStartsNewRepeatsOrExits()
    {
        // Clubs index 1 gives 3 clubs, with 3 shots each.
        Start(1, 0, 0, "7I", "8I", "9I");
        Play(new float[] { 150, 151, 149 }, new float[] { 138, 137, 139 }, new float[] { 124, 123, 125 });
        // There are five pages: two overview pages, then one page per club.
        Assert.Equal("PAGE 1 OF 5", ScreenLine("_pointNumberLabel"));
        Assert.Equal("AVG CARRY DISTANCE", ScreenLine("_sideFinalOverview/_graphHeaderLabel"));
        // The mean carries are 150, 138 and 124, so the gaps are 12 and 14. They average 13.0,
        // with 8I to 7I the closest and 9I to 8I the farthest.
        Assert.Equal("13.0", ScreenLine("_sideFinalOverview/_avgClubGap"));
        Assert.Equal("(8I - 7I)", ScreenLine("_sideFinalOverview/_closestGapClubs"));
        Assert.Equal("(9I - 8I)", ScreenLine("_sideFinalOverview/_farthestGapClubs"));
        // Clubs are listed shortest first.
        Assert.Equal(new[] { "9I", "8I", "7I" }, Screen().Where(l => l.Contains("_sideFinalOverview/_clubs") && l.Contains("_clubNameLabel")).Select(l => l.Split(": ")[1]));
        Assert.Equal("124 YD", ScreenLine("_clubs0/_avgDistanceLabel"));
        Run("click _totalToggle");
        Assert.Equal("AVG TOTAL DISTANCE", ScreenLine("_sideFinalOverview/_graphHeaderLabel"));
        // Total adds the roll of 8: 124 + 8 = 132.
        Assert.Equal("132 YD", ScreenLine("_clubs0/_avgDistanceLabel"));
        Run("click _carryToggle", "click _nextPointButton");
        // Every shot had offline 0, so the shape tendency is CENTER.
        Assert.Equal("CENTER", ScreenLine("_topFinalOverview/_shotShapeTendency"));

        // Club pages: gaps of 14 (the band's edge) and 12 to an intended 12 +/- 2 are both fine.
        Run("click _nextPointButton");
        // Club pages also run shortest first. The first club has no previous club, so that gap
        // reads N/A.
        Assert.Equal("CLUB 1 OF 3 : 9I", ScreenLine("_pointInfoLabel"));
        Assert.Equal("14.0", ScreenLine("_gapToNextClubValue"));
        Assert.Equal("N/A", ScreenLine("_gapToPrevClubValue"));
        Assert.True(Host.Find("_gapToNextClubImageOk").activeInHierarchy);
        Assert.Equal(new[] { "124", "123", "125" }, Screen().Where(l => l.Contains("_shotInfos") && l.Contains("/Distance")).Select(l => l.Split(": ")[1]));
        // Two more clicks reach page 5, 7I, which is 12 from 8I.
        Run("click _nextPointButton", "click _nextPointButton");
        Assert.Equal("PAGE 5 OF 5", ScreenLine("_pointNumberLabel"));
        Assert.Equal("12.0", ScreenLine("_gapToPrevClubValue"));
        // Three clicks back land on page 2, and total is left chosen for the reopen check further
        // down.
        Run("click _prevPointButton", "click _prevPointButton", "click _prevPointButton", "click _totalToggle");

        Run("call BagMappingResultsView(Clone) BagMappingResultsView.OnCloseButtonClicked");
        Assert.Equal("REPEAT BAG MAPPING", ScreenLine("_repeatGameButton/Child1"));
        // Repeat skips the setup, restarts at club 1 and leaves no results view.
        Run("click _repeatGameButton", "wait 1");
        Assert.Equal("CLUB 1 OF 3: 7I", ScreenLine("_pointInfoLine"));
        Assert.Null(ScreenLine("_pointNumberLabel"));
        Play(new float[] { 150, 151, 149 }, new float[] { 138, 137, 139 }, new float[] { 124, 123, 125 });
        // The view hidden with total chosen reopens on carry, charts and toggles alike.
        Assert.Equal("AVG CARRY DISTANCE", ScreenLine("_sideFinalOverview/_graphHeaderLabel"));

        // A new game reopens the setup with the setup saved at the end of the game.
        Run("call BagMappingResultsView(Clone) BagMappingResultsView.OnCloseButtonClicked", "click _newGameButton");
        // The setup reads back values: 3 clubs and 3 shots, with the clubs in the order they were
        // played.
        Assert.Equal("3", ScreenLine("_numberOfPointsPopup"));
        Assert.Equal("3", ScreenLine("_shotsPerPointPopup"));
        Assert.Equal("9I", ScreenLine("_clubsPopups2/_clubName"));
        // Before the new setup is applied there is nothing to repeat: the setup stays.
        Run("call GameManager CGameManager.RequestExitGame GameExitPanel", "click _repeatGameButton", "wait 1");
        Assert.Equal("3", ScreenLine("_shotsPerPointPopup"));
        // Exit loads the main menu scene.
        Run("call GameManager CGameManager.RequestExitGame GameExitPanel", "click _exitButton", "wait 1");
        Assert.Equal(LoadLvls.MainMenuLevelName, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Builds a club holding one straight shot of the given carry with roll 8. Both positions lie
    /// on the y axis, at carry + 8 and at carry.
    /// </summary>
    static BagMappingPointSetup Club(string name, float carry)
    {
        var club = new BagMappingPointSetup(name);
        club.AddShot(new BagMappingShotData(new TFlightData { carry = carry, roll = 8, maxHeight = 25, travelTime = 1 }, new Vector2(0, carry + 8), new Vector2(0, carry)));
        return club;
    }

    [Fact]
    public void AClubsGapAndAverageFlightFollowTheShotsItHoldsWhenRead()
    {
        var seven = Club("7I", 150);
        // 150 - 138 gives a gap of 12.
        seven.CalculateNextPointGAPValues(Club("8I", 138));
        Assert.Equal(12, seven.GAPCarryNextPoint);
        Assert.NotEmpty(seven.AvgCarryTrajectory);
        // Removing the only shot empties the average trajectory, so it follows the current shots.
        seven.RemoveShotAt(0);
        Assert.Empty(seven.AvgCarryTrajectory);
        Assert.Empty(new BagMappingPointSetup("9I").AvgTotalTrajectory);
    }

    [Fact]
    public void ResultsViewShowsTheDataItWasGivenWhileTheGameHasNone()
    {
        StartGame(CGameManager.GAME_RULES_TYPE.BagMapping);
        var view = BagMappingResultsView.Create();
        // The live game has no data yet. The explicit data given next is what the view shows: 8I
        // to 7I, a gap of 12.
        view.Init(Game);
        view.Init(new BagMappingGameData(new System.Collections.Generic.List<BagMappingPointSetup> { Club("7I", 150), Club("8I", 138) }, 12, 2, DateTime.Now));
        view.Show(true);
        Assert.Equal("(8I - 7I)", ScreenLine("_sideFinalOverview/_closestGapClubs"));
    }

    [Fact]
    public void PdfExportWritesAPageForEachResultsPage()
    {
        Start(0, 0, 0, "7I", "8I");
        // Two clubs give 4 results pages: two overviews and two clubs.
        Play(new float[] { 150, 151, 149 }, new float[] { 138, 137, 139 });
        Run("click _exportButton", "wait 5");
        // Single fails unless exactly one matching export is found.
        var pdf = Directory.GetFiles(Path.Combine(DataPath, "Export"), "Export_BM_*.pdf").Single();
        var reader = new iTextSharp.text.pdf.PdfReader(pdf);
        Assert.Equal(4, reader.NumberOfPages);
        // iText numbers pages from 1. Each page must hold an Image XObject.
        for (int page = 1; page <= 4; page++)
        {
            var xObjects = reader.GetPageN(page).GetAsDict(iTextSharp.text.pdf.PdfName.Resources).GetAsDict(iTextSharp.text.pdf.PdfName.Xobject);
            Assert.Contains(xObjects.Keys.Cast<iTextSharp.text.pdf.PdfName>(), key => iTextSharp.text.pdf.PdfName.Image.Equals(xObjects.GetAsStream(key).Get(iTextSharp.text.pdf.PdfName.Subtype)));
        }
        // The export leaves the view on page 1.
        Assert.Equal("PAGE 1 OF 4", ScreenLine("_pointNumberLabel"));
    }

    [Fact]
    public void InMetresGapsAreMarkedAgainstTheGapSetInMetresAndTheSetupReadsBackInMetres()
    {
        StartToMainMenu();
        // Units are switched before Start so that the setup and results use metres.
        UnitsConverter.Instance.SetMetricsEnabled(true);
        Start(0, 0, 0, "7I", "8I");
        // 150 yd is 137 m, 133.5 yd is 122 m: 15 m apart, outside 12 +/- 2 m.
        Play(new float[] { 150, 150, 150 }, new float[] { 133.5f, 133.5f, 133.5f });
        // The intended gap is shown in metres, 12 M.
        Assert.Equal("12 M", ScreenLine("_intendedGapLabel"));
        Assert.Equal("15.0", ScreenLine("_sideFinalOverview/_avgClubGap"));
        // A gap outside the band draws the bad-gap area on the overview.
        Assert.NotNull(Host.Find("_sideFinalOverview/_badGapAreaPrefab(Clone)"));
        // Two clicks reach the first club page, 8I, with a gap of 15 to 7I.
        Run("click _nextPointButton", "click _nextPointButton");
        Assert.Equal("15.0", ScreenLine("_gapToNextClubValue"));
        Assert.Equal("M", ScreenLine("_gapToNextClubUnits"));
        Assert.True(Host.Find("_gapToNextClubImageWarn").activeInHierarchy);

        Run("call BagMappingResultsView(Clone) BagMappingResultsView.OnCloseButtonClicked", "click _newGameButton");
        // The saved setup reads back in metres as 12 and 2.
        Assert.Equal("12", ScreenLine("_intendedGapPopup"));
        Assert.Equal("2", ScreenLine("_gapTolerancePopup"));
    }
}
