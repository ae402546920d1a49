using System.Collections.Generic;
using iTextSharp.text;
using UnityEngine;

/// <summary>
/// Writes the shot-history PDF: a document with a header on every page, one table per club group
/// (club header, a row per shot and the average), then the notes.
/// </summary>
public interface IShotHistoryExport
{
    void CreateDocument(string pathToDocument, string activityType, string activityDate, string username,
        Texture2D headerImage);

    /// <summary>
    /// Starts a table with one column per column title. The first table of a document also gets
    /// the header rows: at least four section headers whose spans add up to the column count, then
    /// the column titles. Columns listed in separatorsPosIdx get a thicker left border.
    /// </summary>
    void CreateTable(List<KeyValuePair<string, int>> sectionHeaderValues,
        List<KeyValuePair<string, string>> tableHeaderValues, List<int> separatorsPosIdx);

    void AddClubHeader(string clubString, string dispersionString);

    void AddRow(IEnumerable<string> elements, BaseColor textColor, int fontStyle, BaseColor bgColor,
        List<int> separatorsPosIdx);

    void CloseCurrentTable();

    void AddNotes(string notes);

    void CloseDocument();
}
