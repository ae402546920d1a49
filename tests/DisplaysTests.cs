/*
 * Checks the in-game displays of a practice round. These are the HUD figures and their count-up,
 * the tracer lines, the club data view and its graphs, the shot history table with grouping,
 * selection, deletion and new sessions, and the PDF export. Most tests build their shots with
 * Practice. Practice starts a practice game on its first call and afterwards only switches club,
 * so shots from successive calls join one session. The table checks follow OpenHistory and read
 * object text or state by screen path.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class DisplaysTests : TestHost
{
    /// <summary>
    /// Header of the 7I full-swing group in the history table; its select-all button, collapse
    /// button and dispersion label are reached through it.
    /// </summary>
    const string Header = "Club_7I_Full/_shotHistoryLeftRowItem(Clone)/_headerView";
    /// <summary>
    /// Three 7I shots shared by the tests. Carries 150, 140 and 145 give totals 158, 146 and 152,
    /// so a group of all three averages 145 carry and 152 total.
    /// </summary>
    const string ShotA = "shot carry=150 roll=8 offline=-3 totalSpeedMPH=120 clubSpeed=85";
    const string ShotB = "shot carry=140 roll=6 offline=4 totalSpeedMPH=110 clubSpeed=80";
    const string ShotC = "shot carry=145 roll=7 offline=1 totalSpeedMPH=115 clubSpeed=82";

    /// <summary>Practice with the club in play and these shots hit, each ball flown, watched and a new one teed.</summary>
    void Practice(string club, params string[] shots)
    {
        // Only the first call starts a game; later calls keep the running session and just change
        // club.
        if (CGameManager.instance == null) StartGame(CGameManager.GAME_RULES_TYPE.Practice);
        Run("call ClubPopUpManager ClubPopUpManager.SetClub " + club);
        foreach (var shot in shots) Run(shot, "wait 8");
    }

    void OpenHistory()
    {
        // The short wait lets the table build before its rows are read.
        Run("call ShotHistory SlideInAndOutPanel.Show", "call ShotHistory ShotHistoryView.ShowIngameHistory", "wait 0.1");
    }

    void CloseHistory()
    {
        Run("call ShotHistory ShotHistoryView.OnCloseButtonClick");
        Assert.False(Host.Find("ShotHistory").activeSelf);
    }

    static T Find<T>(string path) where T : Component { return Host.Find(path).GetComponent<T>(); }

    [Fact]
    public void HudCountsUpToTheShotWithCenterAndArrowsAndTheTracerGraphDrawsIt()
    {
        StartGame(CGameManager.GAME_RULES_TYPE.Practice);
        Run("shot carry=150 roll=8 offline=-3 totalSpeedMPH=120 launchAngle=14 side=0.4 clubSpeed=85", "wait 0.25");
        // A quarter second in, the ball speed is still counting up toward 120. Side 0.4 already
        // reads CENTER, while carry still shows 0.
        Assert.InRange(int.Parse(ScreenLine("_ballSpeed/dataAmount")), 1, 119);
        Assert.Equal("CENTER", ScreenLine("_sideAngle/dataAmount"));
        Assert.Equal("0", ScreenLine("NumericDisplays/_carry/dataAmount"));
        Run("wait 4");
        // Total is carry plus roll, 150 + 8 = 158. Offline -3 is shown without its sign, and its
        // side is given by the arrow below.
        Assert.Equal(new[] { "120", "85", "14", "150", "8", "158", "3" }, new[] { "_ballSpeed", "_clubSpeed", "_launchAngle", "NumericDisplays/_carry", "_roll", "NumericDisplays/_total", "NumericDisplays/_offline" }
            .Select(r => ScreenLine(r + "/dataAmount")));
        var arrow = (RectTransform)Host.Find("NumericDisplays/_offline/_valueArrowAnim/_arrowTransform").transform;
        // A left miss puts the offline arrow at anchor 0; the next shot's right miss puts it at 1.
        Assert.Equal(0f, arrow.anchorMin.x);
        // The carry gauge is expected to fill to carry over 350, here 150 / 350 ≈ 0.43.
        Assert.Equal(150f / 350f, Find<Image>("NumericDisplays/_carry/filledSpriteR").fillAmount);

        Run("wait 4", "shot carry=140 roll=6 offline=4 totalSpeedMPH=110 side=-0.2", "wait 8");
        Assert.Equal("4", ScreenLine("NumericDisplays/_offline/dataAmount"));
        Assert.Equal(1f, arrow.anchorMin.x);
        // This shot has no launch angle: its gauge shows zero as an at-once update would, not the last shot's 14.
        Assert.Equal(0.05f, Find<Image>("_launchAngle/filledSpriteR").fillAmount);
        // Offline 0.5 is expected to read CENTER, as side 0.4 did earlier.
        Run("shot carry=100 roll=5 offline=0.5 totalSpeedMPH=90", "wait 5");
        Assert.Equal("CENTER", ScreenLine("NumericDisplays/_offline/dataAmount"));

        // The stored flights in shot order; each tracer line is named after its shot's esnShotId.
        var flights = CFlightDataStorage.instance.GetFlights();
        var newest = Find<LineRenderer>("_lineGraphManager/Graph_" + flights[2].esnShotId);
        var older = Find<LineRenderer>("_lineGraphManager/Graph_" + flights[0].esnShotId);
        // The newest line must end at its total of 100 + 5 = 105 yards scaled by 100 / 350, about
        // 30 units out. Only the newest line keeps a colour; older lines turn grey.
        Assert.Equal(105f * 100f / 350f, newest.GetPosition(newest.positionCount - 1).z, 0);
        Assert.NotEqual(Color.gray, newest.startColor);
        Assert.Equal(Color.gray, older.startColor);
    }

    [Fact]
    public void ClubDataViewColoursFiguresAgainstTheClubsRangesAndDrawsItsGraphs()
    {
        // With the undefined club the view blocks its figures, so club speed reads 0 despite the
        // shot's 85.
        Practice(Club.UndefinedClubName, "shot carry=150 roll=8 totalSpeedMPH=120 clubSpeed=85");
        Run("call ClubDataView ClubDataView.Show", "wait 2.5");
        Assert.True(Host.Find("ClubDataView/_blockWindow").activeSelf);
        Assert.Equal("0", ScreenLine("ClubDataView/_clubSpeed"));

        Practice("7I", "shot carry=150 roll=8 offline=-3 totalSpeedMPH=120 launchAngle=18 backSpin=5200 descentAngle=55 maxHeight=30 clubSpeed=85 attackAngle=-4 dynamicLoft=22 swingPath=2 faceAngle=-1");
        Run("wait 2.5");
        Assert.False(Host.Find("ClubDataView/_blockWindow").activeSelf);
        // Attack angle -4 reads 4.0 and DOWNWARD, swing path 2 reads INSIDE/OUT, and face angle -1
        // reads CLOSED. Each optimal range is printed next to its figure.
        Assert.Equal(new[] { "85", "120", "4.0", "DOWNWARD", "22.0", "INSIDE/OUT", "CLOSED", "18°", "16-22", "5200", "5500-8000", "55°", "47-52", "150", "8", "158", "3" },
            new[] { "_clubSpeed", "_ballSpeed", "_angleOfAttackValue", "_attackOfAngleStringValue", "_dynamicLoftValue", "_swingPathStringValue", "_faceToPathStringValue",
                "_launchAngle", "_launchAngleOptimalRange", "_backSpin", "_backSpinOptimalRange", "_descentAngle", "_descentAngleOptimalRange", "_carry", "_roll", "_total", "_offline" }
            .Select(t => ScreenLine("ClubDataView/" + t)));
        // Launch 18 lies inside 16-22, backspin 5200 lies below 5500-8000 and descent 55 lies
        // above 47-52, so each background takes a different colour.
        Assert.Equal(new Color32(130, 183, 2, 255), (Color32)Find<Image>("ClubDataView/_launchAngleBg").color);
        Assert.Equal(new Color32(220, 196, 0, 255), (Color32)Find<Image>("ClubDataView/_backSpinBg").color);
        Assert.Equal(new Color32(184, 45, 45, 255), (Color32)Find<Image>("ClubDataView/_descentAngleBg").color);

        // The side view must rise above zero and run forward. The top view must also run forward
        // but end left of centre, matching offline -3.
        var side = Find<UILineRenderer>("_graphView/_leftGraph").Points;
        var top = Find<UILineRenderer>("_graphView/_rightGraph").Points;
        Assert.True(side.Max(p => p.y) > 0f && side.Last().x > side.First().x);
        Assert.True(top.Last().x < 0f && top.Last().y > top.First().y);
        Assert.Equal(1f, Find<CanvasGroup>("_graphView/_leftGraphGroup2").alpha);
        Assert.Equal("30.0", ScreenLine("_graphView/_maxHeight"));
        // Height grid lines share the curve's pixels per yard, taken here from the carry marker.
        var pixelsPerYard = Find<RectTransform>("_graphView/_maxFlightPoint").anchoredPosition.x / (CFlightDataStorage.instance.GetMostRecentFlight().GetFlightData().Last().location.z * 1.09361f);
        var line = Find<RectTransform>("_graphView/_xAxisLeftPrefab(Clone)");
        // A grid line's height must equal its printed yard label times that scale, to within 0.1
        // pixel.
        Assert.Equal(int.Parse(line.GetChild(0).GetComponent<Text>().text) * pixelsPerYard, line.anchoredPosition.y, 0.1f);
    }

    [Fact]
    public void GridAndMultiImageButtonLeftAtTheirDefaultsLayOutAndTintTheirChildren()
    {
        // Nothing is set on the grid beyond its four children, one of them named Template, so the
        // cell size comes from its defaults.
        var grid = Host.Add<DynamicGrid>(Host.Root("Grid", rect: true));
        foreach (var name in new[] { "Template", "A", "B", "C" }) Host.NewChild(grid.gameObject, name);
        Assert.Equal(new Vector2(100f, 100f / 3), grid.GetComponent<GridLayoutGroup>().cellSize);

        var icon = Host.NewChild(Host.Root("Button"), "Icon").AddComponent<Image>();
        var button = Host.Add<MultiImageButton>(icon.transform.parent.gameObject);
        // Turning the button off must tint the child Image with the disabled colour, not only the
        // button's own graphic.
        button.interactable = false;
        Assert.Equal(button.colors.disabledColor, icon.color);
    }

    [Fact]
    public void HistoryGroupsShotsByClubWithAveragesDispersionSelectionAndAverageOnly()
    {
        Practice("7I", ShotA, ShotB);
        Practice("DR", "shot carry=230 roll=20 offline=2 totalSpeedMPH=150 clubSpeed=100");
        Practice("7I", ShotC);
        OpenHistory();
        var screen = Screen();
        // 7I must be listed before DR, although the last 7I shot came after the driver shot.
        Assert.True(System.Array.FindIndex(screen, l => l.Contains("Club_7I_Full")) < System.Array.FindIndex(screen, l => l.Contains("Club_DR_Full")));
        // The 7I group collects shots from both 7I calls. Carry averages (150 + 140 + 145) / 3 =
        // 145 and total (158 + 146 + 152) / 3 = 152. Offline averages (-3 + 4 + 1) / 3 ≈ 0.67,
        // which shows as 0.
        Assert.Equal(new[] { "150", "140", "145", "145" }, new[] { "Shot1", "Shot2", "Shot3", "_avgRowView" }.Select(r => ScreenLine("Club_7I_Full/" + r + "/_carry")));
        Assert.Equal("152", ScreenLine("Club_7I_Full/_avgRowView/_total"));
        Assert.Equal("0", ScreenLine("Club_7I_Full/_avgRowView/_offline"));
        Assert.Equal("DISPERSION: 14 YD", ScreenLine(Header + "/_dispersionLabel"));
        // A group with a single shot shows no dispersion figure.
        Assert.Equal("DISPERSION: -", ScreenLine("Club_DR_Full/_shotHistoryLeftRowItem(Clone)/_headerView/_dispersionLabel"));
        Assert.Equal("230", ScreenLine("Club_DR_Full/_avgRowView/_carry"));

        // Two selected shots draw their curves but too few for an ellipse; the average row draws the group's.
        Run("set _showDispersionToggle true", "click Club_7I_Full/Shot1/_selectButton", "click Club_7I_Full/Shot2/_selectButton", "set _tableTabToggle false");
        Assert.Equal(new[] { "7I", "SHOT 1", "SHOT 2" }, Legend());
        Assert.Equal(2, Host.Find("ShotHistory/_graphView").transform.Cast<Transform>().Count(t => t.name == "_topGraphPrefab(Clone)"));
        Assert.False(Host.Find("_ellipseImage").activeSelf);
        Run("set _tableTabToggle true", "click Club_7I_Full/_avgRowView/_selectButton", "set _tableTabToggle false");
        Assert.True(Host.Find("_ellipseImage").activeSelf);
        Assert.Equal(new[] { "7I", "SHOT 1", "SHOT 2", "AVG" }, Legend());

        // Back on the table tab, select-all relabels its button and marks the third shot's row.
        Run("set _tableTabToggle true", "call " + Header + " ShotHistoryHeaderView.OnSelectAllButtonClick");
        Assert.Equal("DESELECT ALL", ScreenLine(Header + "/_selectAllButtonLabel"));
        Assert.Equal(new Color32(138, 196, 0, 255), (Color32)Find<Image>("Club_7I_Full/Shot3/_selectionImage").color);

        // Collapsing hides the single shot rows and their numbers and clears the selection marks,
        // but the average row stays.
        Run("call " + Header + " ShotHistoryHeaderView.OnCollapseButtonClick");
        Assert.Equal("SHOW DETAILS", ScreenLine(Header + "/_collapseButtonLabel"));
        Assert.Null(ScreenLine("Club_7I_Full/Shot1/_carry"));
        Assert.Null(ScreenLine("Club_7I_Full/_shotHistoryLeftRowItem(Clone)/ShotNumber1"));
        Assert.Equal("145", ScreenLine("Club_7I_Full/_avgRowView/_carry"));
        Assert.Equal(Color.clear, Find<Image>("Club_7I_Full/Shot3/_selectionImage").color);
    }

    IEnumerable<string> Legend()
    {
        // Takes the text after the first ': ' of each legend line in the screen dump.
        return Screen().Where(l => l.Contains("_graphView/_selectedShotsView")).Select(l => l.Split(": ")[1]);
    }

    [Fact]
    public void DeletingAShotTakesItOffTheTableTheGraphsAndStorage()
    {
        LogIn();
        Practice("7I", ShotA, ShotB, ShotC);
        var activityId = SessionAndActivityManager.Instance.CurrentActivity.Id;
        OpenHistory();
        Run("call " + Header + " ShotHistoryHeaderView.OnSelectAllButtonClick");
        // The second flight, carry 140, is the one whose delete button is clicked.
        var deleted = CFlightDataStorage.instance.GetFlights()[1];
        Run("click Club_7I_Full/_shotHistoryRightRowItem(Clone)/DeleteShot2", "wait 0.1");

        // The remaining shots renumber, so 145 moves up to Shot2. The average (150 + 145) / 2 =
        // 147.5 shows as 147.
        Assert.Equal(new[] { "150", "145", "147" }, new[] { "Shot1", "Shot2", "_avgRowView" }.Select(r => ScreenLine("Club_7I_Full/" + r + "/_carry")));
        Assert.Null(ScreenLine("Club_7I_Full/Shot3/_carry"));
        // With two shots left, the dispersion label falls back to '-'.
        Assert.Equal("DISPERSION: -", ScreenLine(Header + "/_dispersionLabel"));
        // The deleted flight must be gone from memory, storage, the tracer lines and the history
        // graph. The HUD falls back to the last remaining shot.
        Assert.DoesNotContain(deleted, CFlightDataStorage.instance.GetFlights());
        Assert.Equal(new[] { 150f, 145f }, DatabaseManager.GetHistoryShotsAsFlightData(activityId).Select(f => f.carry));
        Assert.Null(Host.Find("_lineGraphManager/Graph_" + deleted.esnShotId));
        Assert.DoesNotContain(Host.Find("ShotHistory/_graphView").transform.Cast<Transform>(), t => t.name == "_topGraphPrefab(Clone)");
        Assert.Equal("145", ScreenLine("NumericDisplays/_carry/dataAmount"));

        // Deleting the new Shot2 (145) leaves only 150 in both the HUD and the average.
        Run("click Club_7I_Full/_shotHistoryRightRowItem(Clone)/DeleteShot2", "wait 0.1");
        Assert.Equal("150", ScreenLine("NumericDisplays/_carry/dataAmount"));
        Assert.Equal("150", ScreenLine("Club_7I_Full/_avgRowView/_carry"));
    }

    [Fact]
    public void NewSessionClearsTheHistoryAndHudAndOpensANewActivity()
    {
        LogIn();
        Practice("7I", ShotA);
        var activityId = SessionAndActivityManager.Instance.CurrentActivity.Id;
        OpenHistory();
        // A new session empties the table, the flight list and the HUD, and opens an activity with
        // a different id.
        Run("click _newSessionButton", "wait 0.1");
        Assert.Null(ScreenLine("Club_7I_Full/Shot1/_carry"));
        Assert.Empty(CFlightDataStorage.instance.GetFlights());
        Assert.Equal("0", ScreenLine("NumericDisplays/_carry/dataAmount"));
        Assert.NotEqual(activityId, SessionAndActivityManager.Instance.CurrentActivity.Id);

        CloseHistory();
        OpenHistory();
        // With nothing to list, export stays disabled and clicking it opens no export view.
        Assert.False(Find<Button>("ShotHistory/_exportButton").interactable);
        Run("click ShotHistory/_exportButton");
        Assert.False(Host.Find("_exportView").activeSelf);
        Practice("7I", ShotB);
        CloseHistory();
        OpenHistory();
        // Only the shot hit after the new session is listed, so it is both Shot1 and the average.
        Assert.Equal(new[] { "140", "140" }, new[] { "Shot1", "_avgRowView" }.Select(r => ScreenLine("Club_7I_Full/" + r + "/_carry")));
    }

    [Fact]
    public void ExportWritesAPdfWithARowForEveryShotShown()
    {
        Practice("7I", ShotA, ShotB);
        Practice("DR", "shot carry=230 roll=20 offline=2 totalSpeedMPH=150 clubSpeed=100");
        OpenHistory();
        // Notes typed before exporting must appear in the PDF.
        Run("click ShotHistory/_exportButton", "set _notesInputField Windy", "click _exportView/_exportButton");
        Assert.False(Host.Find("_exportView").activeSelf);

        // Exactly one file must be in the Export folder, named with an eight-digit date and a
        // six-digit time.
        var pdf = Assert.Single(Directory.GetFiles(Path.Combine(DataPath, "Export")));
        Assert.Matches(@"Export_ShotsHistory_\d{8}_\d{6}\.pdf$", pdf);
        var texts = PdfTexts(pdf);
        // After each group's header (club, dispersion) come its rows, 21 cells each; the first five are shown here.
        var rows = new List<string>();
        // Only indexes holding a DISPERSION text run the inner loop. That loop then steps over
        // whole 21-cell rows while the first cell is a shot number with R or L, or AVG, and a full
        // row remains.
        for (int i = 0; i < texts.Count; i++)
            for (int j = i + 1; texts[i].StartsWith("DISPERSION") && j + 21 <= texts.Count && Regex.IsMatch(texts[j], @"^(\d+ [RL]|AVG)$"); j += 21)
                rows.Add(string.Join(" | ", texts.Skip(j).Take(5)));
        // Cells read number, carry, roll, total and offline, with offline -3 printed as 3 L and 4
        // as 4 R. For 7I, carry averages 145, roll 7 and total 152, while offlines -3 and 4
        // average 0.5, shown as 0.
        Assert.Equal(new[]
        {
            "1 R | 150 | 8 | 158 | 3 L", "2 R | 140 | 6 | 146 | 4 R", "AVG | 145 | 7 | 152 | 0",
            "1 R | 230 | 20 | 250 | 2 R", "AVG | 230 | 20 | 250 | 2 R",
        }, rows);
        // Each group has two shots or fewer, so neither prints a dispersion figure.
        Assert.Equal(new[] { "7I", "DISPERSION: -", "DR", "DISPERSION: -" }, texts.Where(t => t == "7I" || t == "DR" || t.StartsWith("DISPERSION")));
        Assert.Contains("Windy", texts);
        Assert.Equal(new[] { "ACTIVITY:", "PRACTICE" }, texts.SkipWhile(t => t != "ACTIVITY:").Take(2));
        // This test never calls LogIn, and the player is expected to read UNREGISTERED.
        Assert.Equal(new[] { "PLAYER:", "UNREGISTERED" }, texts.SkipWhile(t => t != "PLAYER:").Take(2));
    }

    /// <summary>The strings the pages show, in the order their content streams draw them.</summary>
    static List<string> PdfTexts(string path)
    {
        // PdfReader numbers pages from 1.
        var reader = new iTextSharp.text.pdf.PdfReader(path);
        var texts = new List<string>();
        for (int page = 1; page <= reader.NumberOfPages; page++)
        {
            // The raw content bytes are read as Latin-1, one char per byte, and the literal string
            // before each Tj operator is captured; text drawn by other operators is not matched.
            var content = System.Text.Encoding.Latin1.GetString(reader.GetPageContent(page));
            texts.AddRange(Regex.Matches(content, @"\((.*?)\)\s*Tj").Select(m => m.Groups[1].Value));
        }
        reader.Close();
        return texts;
    }
}
