/*
 * Plays the skills assessment through the test host and checks its play, results screen, export
 * and rating arithmetic. Five targets at 50 to 150 yards each take five shots at fixed distances
 * past the pin, four on the green and one off, so every target rates the same accuracy, spread and
 * tendency. PlayAssessment drives a whole game with Shot, and HitMiss and Row read the screen.
 * PageTexts, ContentOf, XObjects and CountImages walk the exported PDF with iTextSharp, and Xml
 * reads the exported chart data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using iTextSharp.text.pdf;
using UnityEngine;
using Xunit;

public class SkillsAssessmentTests : TestHost
{
    static readonly int[] Targets = { 50, 75, 100, 125, 150 };
    /// <summary>Where each target's five shots come to rest, in yards past its pin, straight on; the last is off the green.</summary>
    static readonly int[] PastThePin = { -3, 6, -1, 3, 30 };

    /// <summary>A shot that comes to rest this many yards down the centre line (or offline), played out to the next shot.</summary>
    void Shot(int yards, int offline = 0)
    {
        // Carry is the distance less 5 yards of roll, so the ball stops at exactly that distance.
        Run("shot carry=" + (yards - 5) + " roll=5 offline=" + offline, "wait 8");
    }

    /// <summary>Every target's five shots, then the next target's green; the results follow the last.</summary>
    void PlayAssessment()
    {
        foreach (var target in Targets)
        {
            foreach (var past in PastThePin)
                Shot(target + past);
            // After the fifth shot the extra wait brings in the next target's green.
            Run("wait 4");
        }
    }

    string HitMiss()
    {
        var view = Host.Find("HitMissView");
        return view.GetComponentInChildren<CanvasGroup>().alpha == 1f ? view.GetComponentInChildren<Animator>().CurrentState : "hidden";
    }

    string[] Row(string row)
    {
        // The cells come back in this order; a cell not on screen gives null.
        return new[] { "TargetNumber", "TargetDistance", "DistanceToPin", "LeftRight", "LongShort", "GreenAccuracy", "ShotDispersion", "DynamicHandicap" }
            .Select(cell => ScreenLine(row + "/" + cell)).ToArray();
    }

    [Fact]
    public void PlayPlacesEachGreenAtItsDistanceRatesEveryShotAndMovesOnAfterTheLast()
    {
        StartGame(CGameManager.GAME_RULES_TYPE.SkillsAssessment);
        var pin = Host.Find("RangeMarkers/drivingPin").transform.position;
        // The first green sits 50 yards, in metres, past the driving pin.
        Assert.Equal(pin.z + 50 * 0.9144f, Host.Find("TargetEasy1(Clone)").transform.position.z, 3);
        Assert.True(Host.Find("_targetSprites0").activeSelf);

        // Each shot's hit or miss shows as its ball comes to rest.
        var shown = new List<string>();
        foreach (var past in PastThePin)
        {
            // A carry of 45 + past and 5 of roll put the ball at 50 + past yards; 4.5 s in, the
            // banner is up, and the remaining 3.5 s finish the turn.
            Run("shot carry=" + (45 + past) + " roll=5", "wait 4.5");
            shown.Add(HitMiss());
            // The green stays put through all five shots, the off-green fifth included, until the
            // wait that follows.
            Assert.Equal(pin.z + 50 * 0.9144f, Host.Find("TargetEasy1(Clone)").transform.position.z, 3);
            Run("wait 3.5");
        }
        Assert.Equal(new[] { "Hit", "Hit", "Hit", "Hit", "Miss" }, shown);

        Run("wait 4");
        // Four seconds later one green remains, moved to 75 yards, and the banner is gone.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<PracticeGreensTargetView>());
        Assert.Equal(pin.z + 75 * 0.9144f, Host.Find("TargetEasy1(Clone)").transform.position.z, 3);
        Assert.Equal("hidden", HitMiss());
        // 20 offline misses, and one shot at the second target brings no results view.
        Run("shot carry=70 roll=5 offline=20", "wait 4.5");
        Assert.Equal("Miss", HitMiss());
        Assert.Null(Host.Find("SkillAssessmentPerformanceView(Clone)"));
    }

    [Fact]
    public void ResultsShowARowAndANumberedGreenPerTargetTheAveragesAndAPagePerTarget()
    {
        LogIn();
        StartGame(CGameManager.GAME_RULES_TYPE.SkillsAssessment);
        PlayAssessment();

        Assert.Equal("PAGE 1 OF 6", ScreenLine("_pageNumberLabel"));
        // Distance to the pin in feet; a ball 30 yards past a 50-yard pin rates the highest handicap, 54.
        Assert.Equal(new[] { "1", "50.0", "25.8", "0.0", "+7.0", "80%", "33.0", "12.0" }, Row("_shotInfos0"));
        // Rests 3, 6, 1, 3 and 30 yards from the pin are 9, 18, 3, 9 and 90 feet, a mean of 25.8;
        // the mean of −3, 6, −1, 3 and 30 is +7.0, the spread from −3 to +30 is 33.0, and 4 of 5
        // on the green is 80%.
        Assert.Equal(new[] { "5", "150.0", "25.8", "0.0", "+7.0", "80%", "33.0", "0.7" }, Row("_shotInfos4"));
        Assert.Null(ScreenLine("_shotInfos5/TargetNumber"));
        // The average row has no target number; its distance is the mean of 50 to 150, which is
        // 100.
        Assert.Equal(new[] { null, "100.0", "25.8", "0.0", "+7.0", "80%", "33.0", "4.9" }, Row("_averageShotInfo"));
        Assert.Equal(new[] { "80", "33.0", "LONG", "4.9" }, new[] { "_accuracyLabel", "_dispersionLabel", "_tendencyLabel", "_handicapLabel" }.Select(l => ScreenLine("_overview/" + l)));
        Assert.Equal(new[] { "1", "2", "3", "4", "5" }, Screen().Where(l => l.Contains("_greenTarget(Clone)/TargetNumber: ")).Select(l => l.Split(": ")[1]));
        // Kept to compare with the overview after the stored session is reloaded.
        var overview = Screen().Where(l => l.Contains("_overview/")).ToArray();

        // Two clicks past the overview land on the second target's page.
        Run("click _nextPageButton", "click _nextPageButton");
        Assert.Equal("PAGE 3 OF 6", ScreenLine("_pageNumberLabel"));
        Assert.Equal("TARGET 2: 75 YD / CLUB: UNDEFINED", ScreenLine("_targetInfoLabel"));
        Assert.Equal(new[] { "75 YARDS", "80", "33.0", "LONG", "6.5" }, new[] { "_graphDistanceLabel", "_greenAccuracyLabel", "_shotDispersionLabel", "_tendencyLabel", "_handicapLabel" }.Select(l => ScreenLine("_individualView/" + l)));
        var cells = new[] { "ShotNumber", "DistanceToPin", "LeftRight", "LongShort", "Hit", "Miss", "DynamicHandicap" };
        // Shot 3, 1 yard short, is 3 ft from the pin, −1.0 long/short and a hit; shot 5, 30 long,
        // is 90 ft and a miss.
        Assert.Equal(new[] { "3", "3.0", "0.0", "-1.0", "1", "0", "+3.7" }, cells.Select(c => ScreenLine("_shotInfos2/" + c)));
        Assert.Equal(new[] { "5", "90.0", "0.0", "+30.0", "0", "1", "35.0" }, cells.Select(c => ScreenLine("_shotInfos4/" + c)));
        Assert.Equal(new[] { null, "25.8", "0.0", "+7.0", "4", "1", "6.5" }, cells.Select(c => ScreenLine("_individualView/_averageShotInfo/" + c)));
        // The graph around the pin: a point for each shot on it and the dispersion ellipse.
        Assert.Equal(5, Host.Find("_individualView").GetComponentsInChildren<Transform>().Count(t => t.name == "_shotPoint(Clone)"));
        Assert.True(Host.Find("_individualView/_dispersionEllipse").activeSelf);

        // The stored session opens in the results without the game behind them.
        var view = Host.Find("SkillAssessmentPerformanceView(Clone)").GetComponent<SkillAssessmentPerformanceView>();
        // The view is fed the stored skill assessments of the current activity, and the overview
        // it draws must match the one from play.
        view.Init(DatabaseManager.GetHistorySkillAssessments(SessionAndActivityManager.Instance.CurrentActivity.Id, DateTime.Now));
        Run("wait 0.1");
        Assert.Equal(overview, Screen().Where(l => l.Contains("_overview/")));
        Run("call SkillAssessmentPerformanceView(Clone) SkillAssessmentPerformanceView.OnCloseButtonClicked");
        Assert.False(view.gameObject.activeSelf);
    }

    [Fact]
    public void ExportWritesTheOverviewTargetAndShotsPagesAndTheChartData()
    {
        StartGame(CGameManager.GAME_RULES_TYPE.SkillsAssessment);
        PlayAssessment();
        // The 10-second wait covers the export, after which the view is back on page 1.
        Run("click _exportButton", "wait 10");
        Assert.Equal("PAGE 1 OF 6", ScreenLine("_pageNumberLabel"));

        var pdf = Assert.Single(Directory.GetFiles(Path.Combine(DataPath, "Export"), "Export_SA_*.pdf"));
        var reader = new PdfReader(pdf);
        // Four overview and target pages plus three shots pages; the page labels count "OF 4" and
        // "OF 3" separately.
        Assert.Equal(7, reader.NumberOfPages);
        var pages = Enumerable.Range(1, 7).Select(p => PageTexts(reader, reader.GetPageN(p)).ToList()).ToList();
        // The graphs: the overview's, then two targets a page.
        Assert.Equal(new[] { 1, 2, 2, 1, 0, 0, 0 }, Enumerable.Range(1, 7).Select(p => CountImages(reader.GetPageN(p))));

        Assert.Subset(new HashSet<string>(pages[0]), new HashSet<string> { "1 OF 4", "80%", "33.0", "YD", "LONG", "4.9", "(YARDS)", "(FEET)", "- (YD) +",
            "50", "25.8", "-0.0", "+7.0", "12.0", "150", "0.7", "AVG", "100", "80.0 %" });
        Assert.Subset(new HashSet<string>(pages[1]), new HashSet<string> { "2 OF 4", "TARGET 1: 50 YD / CLUB: UNDEFINED", "TARGET 2: 75 YD / CLUB: UNDEFINED",
            "50 YARDS", "33.0 YD", "9.0", "+6.0", "-3.0", "+3.0", "54.0", "12.0", "6.5", "4" });
        Assert.Contains("TARGET 5: 150 YD / CLUB: UNDEFINED", pages[3]);
        Assert.DoesNotContain(pages[3], t => t.StartsWith("TARGET 6"));
        // The shots pages head each target with its dispersion, in yards here.
        Assert.Subset(new HashSet<string>(pages[4]), new HashSet<string> { "1 OF 3", "TARGET 1: 50 YD / CLUB: UNDEFINED", "DISPERSION: 33.0", "42", "51", "5", "47", "80" });
        Assert.Subset(new HashSet<string>(pages[6]), new HashSet<string> { "3 OF 3", "TARGET 5: 150 YD / CLUB: UNDEFINED", "DISPERSION: 33.0", "175" });

        var folder = Path.Combine(DataPath, "SA Export");
        var allShots = Xml(folder, "AllShotData.xml");
        Assert.Equal(25 * 12, allShots.Count);
        // 25 shots of 12 items each; item 0 of shot 6, the second target's first, is its station,
        // 75.
        Assert.Equal(("Station", 75f), allShots[5 * 12]);
        // Item 9 of shot 10 is the carry of the second target's last shot: 105 yards less 5 of
        // roll, 100.
        Assert.Equal(("Carry", 70f + 30), allShots[9 * 12 + 9]);
        // Distances to the pin are stored as plain magnitudes in yards, so −3 and −1 appear as 3
        // and 1.
        Assert.Equal(new[] { ("Swing 1", 3f), ("Swing 2", 6f), ("Swing 3", 1f), ("Swing 4", 3f), ("Swing 5", 30f) }, Xml(folder, "SADTP100Yards.xml").Select(i => (i.Item1, (float)Math.Round(i.Item2, 2))));
        // Each target's mean is (3 + 6 + 1 + 3 + 30) / 5 = 8.6.
        Assert.Equal(Targets.Select(t => (t.ToString(), 8.6f)), Xml(folder, "SAAverageDTP.xml").Select(i => (i.Item1, (float)Math.Round(i.Item2, 2))));
        // Every shot was straight, so each offline value and each target's average is 0.
        Assert.Equal(5, Xml(folder, "SAOffline150Yards.xml").Count(i => i.Item2 == 0f));
        Assert.Equal(Targets.Select(t => (t.ToString(), 0f)), Xml(folder, "SAAverageOffline.xml"));

        // A page that cannot be read fails the merge, which keeps the pages it had.
        var service = new iTextSharpPdfService();
        var page = Path.Combine(DataPath, "Page.pdf");
        File.Copy(pdf, page);
        service.AddPdfToList(page);
        service.AddPdfToList(Path.Combine(DataPath, "Missing.pdf"));
        Assert.Equal("", service.SaveFinalDocument(Path.Combine(DataPath, "Merged.pdf")));
        Assert.True(File.Exists(page));

        // In metres the shots pages give the heading, the dispersion and the total in metres too.
        Run("call GameSettings GameSettings.SetMetricUnits True", "wait 1", "click _exportButton", "wait 10");
        reader = new PdfReader(Directory.GetFiles(Path.Combine(DataPath, "Export"), "Export_SA_*.pdf").Single(p => p != pdf));
        // The fifth page is the first shots page: 50 yards shows as 46 m (45.72), a 33-yard
        // dispersion as 30.2 m, and 42 and 47 as 38 and 43.
        Assert.Subset(new HashSet<string>(PageTexts(reader, reader.GetPageN(5))), new HashSet<string> { "TARGET 1: 46 M / CLUB: UNDEFINED", "DISPERSION: 30.2", "38", "43" });
    }

    [Fact]
    public void RatingsOfAShotAndAveragesOverTargets()
    {
        // A negative rating reads with a "+" and its size to one decimal; −0.04 rounds to "0.0"
        // with no sign.
        Assert.Equal("+2.3", SkillAssessmentTargetSetup.GetHandicapString(-2.34f));
        Assert.Equal("12.1", SkillAssessmentTargetSetup.GetHandicapString(12.06f));
        Assert.Equal("0.0", SkillAssessmentTargetSetup.GetHandicapString(-0.04f));
        // The first value is left/right, negative meaning left; the second is short/long, negative
        // meaning short.
        Assert.Equal(new[] { "CENTER", "SHORT LEFT", "RIGHT", "LONG" },
            new[] { (0f, 0f), (-1f, -2f), (3f, 0f), (0f, 0.5f) }.Select(s => SkillAssessmentTargetSetup.GetTendency(s.Item1, s.Item2)));

        // 8 yards from the pin at 100 yards plays to 3; two shots disperse by the distance between them.
        var two = new SkillAssessmentTargetSetup { Distance = 100 };
        two.AddShot(new SkillAssessmentShotData { DistanceToPin = 8, LeftRightDistance = -8, IsHit = true });
        two.AddShot(new SkillAssessmentShotData { DistanceToPin = 4, ShortLongDistance = 4 });
        Assert.Equal(3f, two.Shots[0].DynamicHandicap, 4);
        // The shots rest at (−8, 0) and (0, 4), so they are √(64 + 16) = √80 apart.
        Assert.Equal((float)Math.Sqrt(80), two.Dispersion, 4);
        // One hit of two is 0.5, and the mean position (−4, 2) reads long and left; two shots give
        // an ellipse A of 0.
        Assert.Equal((0.5f, 1, 1, "LONG LEFT"), (two.GreenAccuracy, two.Hits, two.Misses, two.TendencyString));
        Assert.Equal(0f, two.EllipseAYards);

        // Averages are plain means over the targets, whatever their number of shots.
        var one = new SkillAssessmentTargetSetup { Distance = 50 };
        one.AddShot(new SkillAssessmentShotData { DistanceToPin = 1, IsHit = true });
        var game = new SAGameData(new List<SkillAssessmentTargetSetup> { two, one, new SkillAssessmentTargetSetup { Distance = 150 } }, DateTime.Now);
        // These are plain means over the three targets, with the shotless one adding zero accuracy
        // and distance to pin: distance (100 + 50 + 150) / 3 = 100, accuracy (0.5 + 1 + 0) / 3 =
        // 0.5, distance to pin (6 + 1 + 0) / 3, with 6 the mean of 8 and 4.
        Assert.Equal(100f, game.AvgTargetDistance);
        Assert.Equal(0.5f, game.AvgAccuracy, 4);
        Assert.Equal((6f + 1 + 0) / 3, game.AvgDistanceToPin, 4);
        Assert.Equal((1f + (2 - 5)) / 3, game.AvgHandicap, 4);
    }

    /// <summary>The strings drawn on a page: its content and the forms it draws (the flattened fields, an imported page).</summary>
    static IEnumerable<string> PageTexts(PdfReader reader, PdfDictionary page)
    {
        // A stream here is a form XObject whose own bytes are its content; a page dictionary keeps
        // its content under Contents.
        var content = page is PrStream stream ? PdfReader.GetStreamBytes(stream) : ContentOf(page);
        // Only literal strings shown with Tj are collected, escaped characters included; the bytes
        // are read as Latin-1 and Regex.Unescape turns the escapes into characters.
        foreach (Match m in Regex.Matches(Encoding.Latin1.GetString(content), @"\(((?:\\.|[^\\)])*)\)\s*Tj"))
            yield return Regex.Unescape(m.Groups[1].Value);
        // Text drawn by form XObjects is collected recursively, after the owner's own.
        foreach (var form in XObjects(page).Where(x => PdfName.Form.Equals(x.GetAsName(PdfName.Subtype))))
            foreach (var text in PageTexts(reader, form))
                yield return text;
    }

    static byte[] ContentOf(PdfDictionary page)
    {
        var contents = PdfReader.GetPdfObject(page.Get(PdfName.Contents));
        // Contents may be one stream or an array of them; their bytes are joined in order.
        var streams = contents is PdfArray array ? array.ArrayList.Select(PdfReader.GetPdfObject) : new[] { contents };
        return streams.OfType<PrStream>().SelectMany(PdfReader.GetStreamBytes).ToArray();
    }

    static IEnumerable<PdfDictionary> XObjects(PdfDictionary owner)
    {
        var xobjects = (PdfReader.GetPdfObject(owner.Get(PdfName.Resources)) as PdfDictionary)?.GetAsDict(PdfName.Xobject);
        // An owner without resources or XObjects yields none; each entry is resolved to its
        // dictionary.
        return xobjects == null ? Enumerable.Empty<PdfDictionary>() : xobjects.Keys.Select(k => (PdfDictionary)PdfReader.GetPdfObject(xobjects.Get(k)));
    }

    static int CountImages(PdfDictionary owner)
    {
        // An image counts as one; any other XObject is searched for images of its own.
        return XObjects(owner).Sum(x => PdfName.Image.Equals(x.GetAsName(PdfName.Subtype)) ? 1 : CountImages(x));
    }

    static List<(string, float)> Xml(string folder, string file)
    {
        using (var stream = File.OpenRead(Path.Combine(folder, file)))
        {
            var data = (ShotsXmlData)new XmlSerializer(typeof(ShotsXmlData)).Deserialize(stream);
            // Each file read must hold one series named "Series 1", and its key/value pairs come
            // back in file order.
            Assert.Equal("Series 1", data.SeriesClass.name);
            return data.SeriesClass.SeriesList.Select(i => (i.Key, i.Value)).ToList();
        }
    }
}
