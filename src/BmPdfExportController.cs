using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Builds the bag-mapping PDF: one blank landscape page per results page (the two overviews, then
/// one per club), each carrying the screenshot of that page.
/// </summary>
public class BmPdfExportController : ExportController
{
    private const string PageFileTemplate = "BM_Page{0}.pdf";

    private readonly IGameExport Service;

    public BmPdfExportController()
    {
        Service = new iTextSharpPdfService();
    }

    public void SaveFinalDocument()
    {
        var path = GenerateDocumentPath("BM", "pdf");
        if (Service.SaveFinalDocument(path) != string.Empty)
            FinalizeExport(path);
    }

    /// <summary>
    /// Adds the pages the screenshots go on: two overviews plus one per club, so page N of the
    /// results view is page N of the document.
    /// </summary>
    public IEnumerator ExportGameData(BagMappingGameData gameData)
    {
        var pagesCount = gameData.Points.Count + 2;
        for (var i = 1; i <= pagesCount; i++)
        {
            var pagePath = Path.Combine(Application.persistentDataPath, string.Format(PageFileTemplate, i));
            CreateBlankPage(pagePath);
            Service.AddPdfToList(pagePath);
        }

        yield break;
    }

    /// <summary>
    /// Puts the screenshot of a results page on its page, inside a 5% margin, then calls onDone.
    /// </summary>
    public void ExportPageImage(Texture2D image, int pageNumber, Action onDone)
    {
        Service.AddImage(pageNumber, image, 0.05f, 0.05f, 0.9f, 0.9f, 3);

        if (onDone != null)
        {
            onDone();
        }
    }

    /// <summary>
    /// Exports screenshots taken beforehand, page 1 first, saves the document and calls finished.
    /// </summary>
    public IEnumerator ExportGame(BagMappingGameData gameData, Texture2D[] pages, Action finished)
    {
        yield return ExportGameData(gameData);

        for (var i = 0; i < pages.Length; i++)
        {
            ExportPageImage(pages[i], i + 1, null);
        }

        SaveFinalDocument();

        if (finished != null)
        {
            finished();
        }
    }

    /// <summary>
    /// Writes an empty A4 landscape page, laid out wide rather than rotated, so images placed on it
    /// use the page as seen; the service deletes the file after the final save.
    /// </summary>
    private static void CreateBlankPage(string path)
    {
        using (var stream = new FileStream(path, FileMode.Create))
        {
            var pageSize = new iTextSharp.text.Rectangle(iTextSharp.text.PageSize.A4.Height, iTextSharp.text.PageSize.A4.Width);
            var document = new iTextSharp.text.Document(pageSize);
            var writer = iTextSharp.text.pdf.PdfWriter.GetInstance(document, stream);
            document.Open();
            // A page with no content is dropped on close unless it is marked as used.
            writer.PageEmpty = false;
            document.Close();
        }
    }
}
