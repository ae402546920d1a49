using System.Collections.Generic;
using UnityEngine;
using BaseColor = iTextSharp.text.BaseColor;
using PdfFont = iTextSharp.text.Font;

/// <summary>
/// Writes the shot history as a PDF: one table per club and swing group with a header (club and
/// dispersion), a row per shot and the group average, then the notes. The file is complete when
/// the call returns.
/// </summary>
public static class ShotsHistoryPdfExportGenerator
{
    /// <summary>
    /// Logo drawn in the header of every page.
    /// </summary>
    private const string HeaderLogoPath = "_Textures/ExportHeaderLogo";

    private static readonly BaseColor RowBackground = BaseColor.White;
    private static readonly BaseColor AlternateRowBackground = new BaseColor(0.95f, 0.95f, 0.95f);
    private static readonly BaseColor AvgRowBackground = new BaseColor(0.867f, 0.867f, 0.867f);

    public static void GenerateShotsHistoryPdf(IShotHistoryExport exportService, string pdfPath, string activityType,
        string activityDate, string userName, string notes, List<SessionDataSort> data)
    {
        exportService.CreateDocument(pdfPath, activityType, activityDate, userName, Resources.Load<Texture2D>(HeaderLogoPath));

        var sectionHeaders = GetSectionHeaders();
        var columnTitles = GetColumnTitles();
        // Thicker borders set off the shot column and the distance, ball and club sections.
        var separators = new List<int> { 1, 5, 15 };

        foreach (var group in data)
        {
            exportService.CreateTable(sectionHeaders, columnTitles, separators);
            exportService.AddClubHeader(GetClubString(group), ShotHistoryLeftScroll.GetDispersionString(group));

            for (int i = 0; i < group.dataListTFlightData.Count; i++)
            {
                var flight = group.dataListTFlightData[i];
                var cells = new List<string> { $"{i + 1} {(!flight.isLefty ? "R" : "L")}" };
                cells.AddRange(ShotHistoryRowView.GetCellValues(AvgShotsData.Get(new List<TFlightData> { flight })));
                exportService.AddRow(cells, BaseColor.Black, PdfFont.NORMAL, i % 2 == 0 ? RowBackground : AlternateRowBackground, separators);
            }

            var avgCells = new List<string> { ShotHistoryRowView.AvgShotNumber };
            avgCells.AddRange(ShotHistoryRowView.GetCellValues(AvgShotsData.Get(group.dataListTFlightData)));
            exportService.AddRow(avgCells, BaseColor.Black, PdfFont.BOLD, AvgRowBackground, separators);

            exportService.CloseCurrentTable();
        }

        exportService.AddNotes(notes);
        exportService.CloseDocument();
    }

    /// <summary>
    /// The club label, with the swing length unless it is a full swing (as the table header shows
    /// it).
    /// </summary>
    private static string GetClubString(SessionDataSort group)
    {
        var swingType = group.swingType;
        return swingType != SwingTypes.Full
            ? $"{group.clubLabel} ({swingType.GetSwingTypeString()}{((int)swingType == 0 ? string.Empty : " SWING")})"
            : group.clubLabel;
    }

    /// <summary>
    /// The spans add up to the column count: the shot column, then distance (4), ball (10) and
    /// club (6).
    /// </summary>
    private static List<KeyValuePair<string, int>> GetSectionHeaders()
    {
        return new List<KeyValuePair<string, int>>
        {
            new KeyValuePair<string, int>(string.Empty, 1),
            new KeyValuePair<string, int>("DISTANCE", 4),
            new KeyValuePair<string, int>("BALL", 10),
            new KeyValuePair<string, int>("CLUB", 6),
        };
    }

    /// <summary>
    /// Title and units of each column, in the order of ShotHistoryRowView.GetCellValues after the
    /// shot column.
    /// </summary>
    private static List<KeyValuePair<string, string>> GetColumnTitles()
    {
        var distanceUnits = UnitsConverter.CurrentDistanceUnitsShort;
        var speedUnits = UnitsConverter.CurrentSpeedUnits;
        return new List<KeyValuePair<string, string>>
        {
            new KeyValuePair<string, string>("SHOT", string.Empty),
            new KeyValuePair<string, string>("CARRY", distanceUnits),
            new KeyValuePair<string, string>("ROLL", distanceUnits),
            new KeyValuePair<string, string>("TOTAL", distanceUnits),
            new KeyValuePair<string, string>("OFFLINE", distanceUnits),
            new KeyValuePair<string, string>("BALL SPEED", speedUnits),
            new KeyValuePair<string, string>("LAUNCH ANGLE", "DEG"),
            new KeyValuePair<string, string>("SIDE ANGLE", "DEG"),
            new KeyValuePair<string, string>("BACK SPIN", "RPM"),
            new KeyValuePair<string, string>("SIDE SPIN", "RPM"),
            new KeyValuePair<string, string>("SPIN AXIS", "DEG"),
            new KeyValuePair<string, string>("TOTAL SPIN", "RPM"),
            new KeyValuePair<string, string>("HEIGHT", distanceUnits),
            new KeyValuePair<string, string>("DESCENT ANGLE", "DEG"),
            new KeyValuePair<string, string>("FLIGHT TIME", "SEC"),
            new KeyValuePair<string, string>("CLUB SPEED", speedUnits),
            new KeyValuePair<string, string>("SMASH FACTOR", string.Empty),
            new KeyValuePair<string, string>("ATTACK ANGLE", "DEG"),
            new KeyValuePair<string, string>("DYNAMIC LOFT", "DEG"),
            new KeyValuePair<string, string>("SWING PATH", "DEG"),
            new KeyValuePair<string, string>("FACE TO PATH", "DEG"),
        };
    }
}
