/*
 * Turns one wedge-practice session into a PDF export: an overview page filled from a template, a
 * bar graph of average distances, and a shot-history document joined onto the same output.
 * GetFinalExportData builds the key-to-text map for the template and also refills _graphBars,
 * which ExportGameData then draws, so the map must be built before DrawRectangles. The history
 * part is written to its own file by a separate generator and added to the service's list.
 * SaveFinalDocument writes the combined file and finishes the export only when the service returns
 * a non-empty path.
 */
using SgLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TPro;
using UnityEngine;

public class WmPdfExportController : ExportController
{
    public const string Header = "Header";
    public const string DistanceGraphHeader = "DistanceGraphHeader";
    public const string ClubNameTemplate = "ClubName{0}";
    public const string SwingLengthTemplate = "SwingLength{0}";
    public const string TableCellTemplate = "Cell{0}{1}";
    public const string AxisValueTemplate = "Axis{0}";
    public const string DistanceUnits = "DistanceUnits";
    public const string HeaderTemplate = "WEDGE MATRIX : {0}";

    private readonly IGameExport Service;
    private readonly IShotHistoryExport _shotsHistoryService;
    private readonly List<GraphBarInfo> _graphBars = new List<GraphBarInfo>();

    public WmPdfExportController()
    {
        Service = new iTextSharpPdfService();
        // The same service object is also used for shot history, so the cast throws at
        // construction if iTextSharpPdfService does not implement IShotHistoryExport.
        _shotsHistoryService = (IShotHistoryExport)Service;
    }

    public void SaveFinalDocument()
    {
        var path = GenerateDocumentPath("WM", "pdf");
        if (Service.SaveFinalDocument(path) != string.Empty)
            FinalizeExport(path);
    }

    public IEnumerator ExportGameData(WedgeMatrixGameData gameData, bool isTotal)
    {
        // A temporary GameObject hosts the coroutine that fills the template; it is destroyed one
        // second after the export finishes.
        var data = new GameObject().AddComponent<CoroutinesTool>();

        var exportData = GetFinalExportData(gameData, isTotal);

        yield return data.StartCoroutine(Service.AddAndFillTemplate("Wedge_Matrix_Export_OVERVIEW_Template.pdf", exportData));

        Service.DrawRectangles(_graphBars);

        // Create Shots_History part
        var shotsHistoryPath = GenerateDocumentPath("ShotsHistory", "pdf");
        var username = !LoginManager.IsUserLoggedIn
            ? "UNREGISTERED"
            : string.Format("{0} {1}", LoginManager.UserData.FirstName, LoginManager.UserData.LastName);

        var sortedData = GetShotsHistoryData(gameData);
        ShotsHistoryPdfExportGenerator.GenerateShotsHistoryPdf(_shotsHistoryService, shotsHistoryPath,
                                                               "WEDGE MATRIX",
                                                               gameData.GameStartTime.ToString("g").ToUpper(),
                                                               username, string.Empty, sortedData);
        Service.AddPdfToList(shotsHistoryPath);

        UnityEngine.Object.Destroy(data.gameObject, 1);
    }

    private List<SessionDataSort> GetShotsHistoryData(WedgeMatrixGameData gameData)
    {
        var shotsHistory = new List<SessionDataSort>();
        foreach (var point in gameData.Points)
        {
            // Swing types are visited by casting 0 to N-1, so this relies on SwingTypes being
            // numbered from 0 without gaps.
            for (var i = 0; i < Enum.GetValues(typeof(SwingTypes)).Length; i++)
            {
                var swingShots = point.GetShots((SwingTypes)i);
                // Swing lengths with no shots get no entry; for the others, the flight colour
                // comes from the first shot.
                if (swingShots.Count == 0) continue;

                var sessionData = new SessionDataSort(point.ClubName, swingShots[0].flightColor, (SwingTypes)i)
                {
                    dataListTFlightData = swingShots
                };

                sessionData.HistoryDispersionData.FullDispersionData = new ShotsDispersionData();
                foreach (var shot in swingShots)
                {
                    sessionData.HistoryDispersionData.FullDispersionData.AddShot(shot);
                }

                shotsHistory.Add(sessionData);
            }
        }
        return shotsHistory;
    }

    private Dictionary<string, string> GetFinalExportData(WedgeMatrixGameData gameData, bool isTotal)
    {
        var exportData = new Dictionary<string, string>();
        var distanceUnits = UnitsConverter.CurrentDistanceUnitsShort;
        exportData.Add(Header, string.Format(HeaderTemplate, gameData.GameStartTime.ToString("D").ToUpper()));
        exportData.Add(DistanceGraphHeader, string.Format("DISTANCE ({0})", distanceUnits));
        exportData.Add(DistanceUnits, distanceUnits);

        exportData.Add(string.Format(SwingLengthTemplate, 0), SwingTypes.OneQuarter.GetSwingTypeString());
        exportData.Add(string.Format(SwingLengthTemplate, 1), SwingTypes.Half.GetSwingTypeString());
        exportData.Add(string.Format(SwingLengthTemplate, 2), SwingTypes.ThreeQuarters.GetSwingTypeString());
        exportData.Add(string.Format(SwingLengthTemplate, 3), SwingTypes.Full.GetSwingTypeString());

        var maxAvgDistance = gameData.Points.Max(setup => setup.MaxAvgDistance(isTotal));

        // distance points rounded by 5
        var increment = 5;
        // Picks the smallest multiple of 5 for which 13 steps reach the longest average; for 147
        // the steps run 5, 10, 15, giving 15 and a graph top of 195.
        while (increment * 13 < maxAvgDistance)
        {
            increment += 5;
        }

        var graphMax = increment * 13;

        // Labels only the first 12 axis steps, for 147 that is 15 to 180; the thirteenth step is
        // the graph's top, graphMax.
        for (var j = 0; j < 12; j++)
        {
            exportData.Add(string.Format(AxisValueTemplate, j), (increment * (j + 1)).ToString());
        }

        var colors = new Dictionary<SwingTypes, iTextSharp.text.BaseColor>
        {
            { SwingTypes.OneQuarter, new iTextSharp.text.BaseColor(0.86328125f, 0.2734375f, 0.72265625f) },
            { SwingTypes.Half, new iTextSharp.text.BaseColor(0.6484375f, 0.98046875f, 0.2421875f) },
            { SwingTypes.ThreeQuarters, new iTextSharp.text.BaseColor(0.140625f, 0.72265625f, 0.98828125f) },
            { SwingTypes.Full, new iTextSharp.text.BaseColor(0.9921875f, 0.94921875f, 0.20703125f) },
        };

        // Cleared so that bars from an earlier export are not drawn again.
        _graphBars.Clear();

        var orderedGameData = gameData.GetSortedPoints(isTotal);
        for (var i = 0; i < orderedGameData.Count; i++)
        {
            exportData.Add(string.Format(ClubNameTemplate, i), orderedGameData[i].ClubName);

            for (var j = 0; j < Enum.GetValues(typeof(SwingTypes)).Length; j++)
            {
                var avgdata = orderedGameData[i].GetAvgData((SwingTypes)j);
                // With isTotal the distance is carry plus roll; otherwise carry only. The table
                // text is rounded to a whole number.
                var distance = isTotal
                    ? avgdata.carryAvg + avgdata.rollAvg
                    : avgdata.carryAvg;

                // The key puts the swing index first and the club index second, so swing 2 of club
                // 1 becomes "Cell21".
                exportData.Add(string.Format(TableCellTemplate, j, i), distance.ToString("F0"));

                // Each club has a 60-unit slot starting at x 513, holding four 7-unit bars side by
                // side; club 1, swing 2 spans 587 to 594. Bars rise from y 92, and 356 units stand
                // for graphMax, so 130 of 195 gives about 237.
                var barStart = 513 + 60 * i + j * 7f;
                var barHeight = (float)distance / graphMax * 356f;
                var bar = new GraphBarInfo(barStart, 92, barStart + 7f, 92 + barHeight, colors[(SwingTypes)j]);
                _graphBars.Add(bar);
            }
        }
        return exportData;
    }
}
