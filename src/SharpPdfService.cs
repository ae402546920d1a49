/*
 * Builds a paged PDF report with sharpPDF: each page gets a centred page number, an optional grey
 * header band with title and user line, and a bordered table placed under a date and club caption.
 * The calls must come in order: CreateNewDocument, then AddPage, then header or title text, then
 * CreateTable, AddRow for each row and AddTableToCurrentPage, and SaveDocument last.
 * _currentHeight is a vertical cursor that every step lowers, and the two fit checks read it so
 * the caller can decide when to start a new page.
 */
using sharpPDF;
using sharpPDF.Enumerators;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SharpPdfService : PdfCreatorService
{
    private pdfDocument _pdfDocument;
    private List<pdfPage> _pdfPages;
    private pdfTable _myTable;
    private int _currenPageIndex;

    private int _pageWidth;
    private int _pageHeight;
    private int _tableX;
    private int _currentHeight;
    private int _tableCreationHeight;

    public SharpPdfService()
    {
    }

    /// <summary>
    /// Space a table needs, as 5% of page height; for an 842-point page 42.1 converts to 42.
    /// </summary>
    private int _heightRequiredForTable
    {
        get
        {
            return Convert.ToInt16(_pageHeight * 0.05f);
        }
    }

    /// <summary>
    /// A table fits only while the cursor is above five table heights; on an 842-point page that
    /// means above 210.
    /// </summary>
    bool PdfCreatorService.IsTableCanFitOnCurrentPage()
    {
        if (_currentHeight <= _heightRequiredForTable * 5)
        {
            return false;
        }

        return true;
    }

    private int _heightRequiredForTableRow
    {
        get
        {
            return Convert.ToInt16(_pageHeight * 0.03f);
        }
    }

    /// <summary>
    /// A row fits only while the cursor is above four row heights; for height 842 the row height is
    /// 25, so the cursor must exceed 100.
    /// </summary>
    bool PdfCreatorService.IsRowCanFitOnCurrentPage()
    {
        if (_currentHeight <= _heightRequiredForTableRow * 4)
        {
            return false;
        }

        return true;
    }

    void PdfCreatorService.CreateNewDocument(string title, string author)
    {
        _pdfDocument = new pdfDocument(title, author);
        _pdfPages = new List<pdfPage>();
        // Starts at -1 so the first AddPage moves it to 0 and every later page index matches its
        // place in _pdfPages.
        _currenPageIndex = -1;
    }

    void PdfCreatorService.AddPage(int width, int height)
    {
        var pdfPage = _pdfDocument.addPage(height, width);
        _pdfPages.Add(pdfPage);
        _currenPageIndex++;

        _pageWidth = pdfPage.width;
        _pageHeight = pdfPage.height;

        var height2 = Convert.ToInt16(_pageHeight * 0.05f);
        // Prints the one-based page number across the full page width at 5% of the page height.
        _pdfPages[_currenPageIndex].addParagraph(string.Format("{0}", _currenPageIndex + 1), 0, height2, predefinedFont.csTimesBold, 12, _pageWidth, 1, predefinedAlignment.csCenter);

        _tableX = Convert.ToInt16(_pageWidth * 0.1f);
        // Resets the cursor to 95% of the page height for each new page; the table's left edge is
        // fixed at 10% of the width.
        _currentHeight = Convert.ToInt16(_pageHeight * 0.95f);

        Debug.Log(string.Format("Page width: {0}, height: {1}", _pageWidth, _pageHeight));
    }

    string PdfCreatorService.SaveDocument(string path, string docName)
    {
        var fullPath = string.Format("{0}/{1}", path, docName);
        // Any file already at the target path is deleted before sharpPDF writes the new one.
        if (File.Exists(fullPath))
        {
            File.Delete(fullPath);
        }
        _pdfDocument.createPDF(fullPath);
        // The document is released after writing, so CreateNewDocument must run again before any
        // other call.
        _pdfDocument = null;

        return fullPath;
    }

    void PdfCreatorService.AddHeader(string header , string userName, int size)
    {
        const int x = 0;
        var y = Convert.ToInt16(_pageHeight * 0.675f);
        var width = _pageWidth;
        // The fourth argument is the band's y plus 12.5% of page height; on an 842-point page that
        // is 568 + 105 = 673.
        var height = y + Convert.ToInt16(_pageHeight * 0.125f);
        _pdfPages[_currenPageIndex].drawRectangle(x, y, width, height, predefinedColor.csLightGray, predefinedColor.csLightGray);

        var headerY = Convert.ToInt16(_pageHeight * 0.75f);
        _pdfPages[_currenPageIndex].addParagraph(header, 0, headerY, predefinedFont.csTimesBold, size, _pageWidth, 1, predefinedAlignment.csCenter);

        var userY = Convert.ToInt16(_pageHeight * 0.7f);
        _pdfPages[_currenPageIndex].addParagraph("User: " + userName, 0, userY, predefinedFont.csTimesBold, Convert.ToInt16(size * 0.7f), _pageWidth, 1, predefinedAlignment.csCenter);

        // Moves the cursor below the header band, to 65% of the page height.
        _currentHeight = Convert.ToInt16(_pageHeight * 0.65f);
    }

    /// <summary>
    /// The path, position and size arguments are not read; the method places fixed title text, with
    /// a small mark to its right.
    /// </summary>
    void PdfCreatorService.AddImage(string imagePath, float xInPercent, float yInPercent, float textureWidth, float textureHeight)
    {
        var tm_x = Convert.ToInt16(_pageWidth * 0.635f);

        var y1 = Convert.ToInt16(_pageHeight * 0.9f);
        var y2 = Convert.ToInt16(_pageHeight * 0.925f);
        _pdfPages[_currenPageIndex].addParagraph("DALVIREL", 0, y1, predefinedFont.csTimesBold, 48, _pageWidth, 1, predefinedAlignment.csCenter);
        _pdfPages[_currenPageIndex].addParagraph("TM", tm_x, y2, predefinedFont.csTimesBold, 15, _pageWidth, 1, predefinedAlignment.csLeft);
    }

    void PdfCreatorService.CreateTable(string date, string clubName, List<string> headers)
    {
        _myTable = new pdfTable();
        _myTable.borderSize = 1;
        _myTable.borderColor = predefinedColor.csBlack;

        // The cursor drops 10% of the page height before the date line and 2.5% each before the
        // club line and the table. Empty captions are skipped but still take their space.
        _currentHeight -= Convert.ToInt16(_pageHeight * 0.1f);
        if(!string.IsNullOrEmpty(date))
        {
            _pdfPages[_currenPageIndex].addParagraph(date, _tableX, _currentHeight, predefinedFont.csTimesBold, 18, _pageWidth, 1, predefinedAlignment.csLeft);
        }

        _currentHeight -= Convert.ToInt16(_pageHeight * 0.025f);
        if (!string.IsNullOrEmpty(clubName))
        {
            _pdfPages[_currenPageIndex].addParagraph(clubName, _tableX, _currentHeight, predefinedFont.csTimesBold, 18, _pageWidth, 1, predefinedAlignment.csLeft);
        }

        _currentHeight -= Convert.ToInt16(_pageHeight * 0.025f);
        if (headers != null)
        {
            foreach (var header in headers)
            {
                _myTable.tableHeader.addColumn(new pdfTableColumn(header, predefinedAlignment.csCenter, 62));
            }
        }
        else
        {
            // Thrown only after the date and club captions are already on the page.
            throw new Exception("Table headers null");
        }

        // Records where the table's top goes; later AddRow calls move _currentHeight only, not
        // this value.
        _tableCreationHeight = _currentHeight;
    }

    void PdfCreatorService.AddRow(List<string> data)
    {
        var row = _myTable.createRow();

        // One value is copied per header column: a shorter data list throws on a missing index and
        // extra entries are ignored.
        for (var i = 0; i < _myTable.tableHeader.columnsCount; i++)
        {
            row[i].columnValue = data[i];
        }

        _myTable.addRow(row);

        // Lowers the cursor by one row height so IsRowCanFitOnCurrentPage shows how much room the
        // rows have used.
        _currentHeight -= _heightRequiredForTableRow;
    }

    void PdfCreatorService.AddTableToCurrentPage()
    {
        Debug.Log(string.Format("Add table x:{0} y:{1}", _tableX, _tableCreationHeight));
        // Row styles are set here, just before placing, with rows alternating between white and
        // light grey backgrounds.
        _myTable.rowStyle = new pdfTableRowStyle(predefinedFont.csCourier, 8, predefinedColor.csBlack, predefinedColor.csWhite);
        _myTable.alternateRowStyle = new pdfTableRowStyle(predefinedFont.csCourier, 8, predefinedColor.csBlack, predefinedColor.csLightGray);
        _myTable.cellpadding = 10;
        _pdfPages[_currenPageIndex].addTable(_myTable, _tableX, _tableCreationHeight);
    }
}
