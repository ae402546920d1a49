/*
 * Produces landscape PDF reports in two independent ways. Template pages: AddAndFillTemplate
 * copies a template into persistent data, fills its form fields into a numbered Temp file and
 * registers that file in _pathList. AddImage, ReplaceTextFieldByImage and DrawRectangles then
 * rewrite one registered file through Tmp.pdf, and SaveFinalDocument merges them all into the
 * target and deletes them. Table reports: CreateDocument opens a document whose PageTemplate draws
 * the header and page numbers. Tables are built with CreateTable, AddClubHeader and AddRow and
 * placed by CloseCurrentTable, AddNotes can follow, and CloseDocument writes the file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using UnityEngine;
using Font = iTextSharp.text.Font;

public class iTextSharpPdfService: IGameExport, IShotHistoryExport
{
    /// <summary>
    /// Subfolder of StreamingAssets from which ReadPdfFromResources loads templates.
    /// </summary>
    private const string PdfFolder = "TemplatePDFs";

    /// <summary>
    /// Created and opened only by ChangeMetaData; AddPage advances it.
    /// </summary>
    private Document _pdfDoc;
    /// <summary>
    /// Counts every path ever passed to AddPdfToList and so names the next Temp file, while
    /// _pathList holds the page files in final merge order.
    /// </summary>
    private int _lastActivePage;
    private List<string> _pathList;

    public iTextSharpPdfService()
    {
        _pathList = new List<string>();
        _lastActivePage = 0;
    }

    public void ChangeMetaData(string title, string author)
    {
        // Each call replaces any earlier _pdfDoc with a new landscape A4 document, which is opened
        // before the title and author are set.
        _pdfDoc = new Document(new Rectangle(PageSize.A4.Rotate()));
        _pdfDoc.Open();
        _pdfDoc.AddTitle(title);
        _pdfDoc.AddAuthor(author);
    }

    public string SaveFinalDocument(string fullPath)
    {
        // A failed merge keeps the page files and gives an empty string; the page files are
        // deleted only once they stand in the document.
        if (!MergePDFs(_pathList, fullPath))
            return string.Empty;
        ClearTempFiles();

        return fullPath;
    }

    // Merge multiple pdfs into one pdf
    public static bool MergePDFs(IEnumerable<string> fileNames, string targetPdf)
    {
        var success = true;
        using (FileStream stream = new FileStream(targetPdf, FileMode.Create))
        {
            Document document = new Document();
            PdfCopy pdf = new PdfCopy(document, stream);
            PdfReader reader = null;
            try
            {
                document.Open();
                foreach (string file in fileNames)
                {
                    reader = new PdfReader(file);
                    for (var page = 1; page <= reader.NumberOfPages; page++) pdf.AddPage(pdf.GetImportedPage(reader, page));
                    reader.Close();
                }
            }
            catch (Exception)
            {
                success = false;
                // Only the reader that was open when the failure happened needs closing here,
                // because each finished file's reader is closed inside the loop.
                reader?.Close();
            }
            finally
            {
                // Closing the document completes the merged file before the using block disposes
                // the stream.
                document?.Close();
            }
        }

        return success;
    }

    /// <summary>
    /// Does nothing until ChangeMetaData has created _pdfDoc; after that it starts a new page on
    /// it.
    /// </summary>
    public void AddPage(int width, int height)
    {
        if (_pdfDoc == null)
            return;

        _pdfDoc.NewPage();
    }

    /// <summary>
    /// pageNumber is 1-based into _pathList. The position and size arguments are fractions of the
    /// page, not values from 0 to 100: on a landscape A4 page of 842 by 595 points, xInPercent 0.5
    /// puts the image's lower-left corner at x 421. The image is drawn over page 1 of that page
    /// file, and the result replaces the file.
    /// </summary>
    public void AddImage(int pageNumber, Texture2D texture, float xInPercent, float yInPercent,
        float textureWidthInPercent, float textureHeightInPercent, float borderWidth = 3f)
    {
        var srcPdfPath = _pathList[pageNumber - 1];
        var destPdfPath = Path.Combine(Application.persistentDataPath, "Tmp.pdf");
        try
        {
            using (var reader = new PdfReader(srcPdfPath))
            {
                using (var fs = new FileStream(destPdfPath, FileMode.Create))
                {
                    // The new document takes the size and rotation of page 1, and only page 1 is
                    // imported below, so any further pages of the page file are dropped.
                    var pdfSetup = reader.GetPageSizeWithRotation(1);
                    Document doc = new Document(pdfSetup);
                    PdfWriter writer = PdfWriter.GetInstance(doc, fs);

                    doc.Open();

                    // JPEG has no alpha channel, so transparency in the texture is not kept.
                    var imgArr = texture.EncodeToJPG();
                    var img = iTextSharp.text.Image.GetInstance(imgArr);
                    var ratio = img.Width / img.Height;

                    img.ScaleAbsoluteHeight(doc.PageSize.Height * textureHeightInPercent);
                    img.ScaleAbsoluteWidth(doc.PageSize.Height * textureHeightInPercent * ratio);

                    // ScaleToFit sets the final size by fitting the image, with its proportions
                    // kept, into a box of the width fraction by the height fraction of the page.
                    // For example, 0.4 and 0.3 on 842 by 595 give a 336.8 by 178.5 box, so a 2:1
                    // image ends at 336.8 by 168.4.
                    img.ScaleToFit(doc.PageSize.Width * textureWidthInPercent,
                        doc.PageSize.Height * textureHeightInPercent);

                    img.SetAbsolutePosition(doc.PageSize.Width * xInPercent, doc.PageSize.Height * yInPercent);

                    // Draws a white box border of borderWidth points around the image.
                    img.Border = iTextSharp.text.Rectangle.BOX;
                    img.BorderColor = iTextSharp.text.BaseColor.White;
                    img.BorderWidth = borderWidth;

                    PdfContentByte cb = writer.DirectContent;

                    // The source page is drawn first at the origin, so the image is painted on top
                    // of it.
                    var importedPage = writer.GetImportedPage(reader, 1);
                    cb.AddTemplate(importedPage, 0, 0);
                    cb.AddImage(img);

                    doc.Close();
                    writer.Close();

                    texture = null;
                }
            }

            // If an exception occurs before this copy, the page file keeps its earlier content and
            // the error is only logged.
            File.Copy(destPdfPath, srcPdfPath, true);
            File.Delete(destPdfPath);
        }
        catch (Exception ex)
        {
            AppLog.LogError($"Exception during AddImage: {ex.Message}", true);
        }
    }

    /// <summary>
    /// Replaces each named form field on page file pageNumber (1-based) with a read-only icon
    /// button that shows the texture at the same index, so textures needs an entry for every name.
    /// </summary>
    public void ReplaceTextFieldByImage(int pageNumber, string[] txtFieldNames, Texture2D[] textures,
        bool flattering = true)
    {
        var srcPdfPath = _pathList[pageNumber - 1];
        var destPdfPath = Path.Combine(Application.persistentDataPath, "Tmp.pdf");
        try
        {
            using (var reader = new PdfReader(srcPdfPath))
            {
                using (var fs = new FileStream(destPdfPath, FileMode.Create))
                {
                    var stamper = new PdfStamper(reader, fs);

                    for (var i = 0; i < txtFieldNames.Length; i++)
                    {
                        // GetFieldPositions returns groups of page, llx, lly, urx and ury for each
                        // widget; entries 1 to 4 are the rectangle of the first widget with that
                        // name.
                        var fldPositions = stamper.AcroFields.GetFieldPositions(txtFieldNames[i]);
                        var position = new Rectangle(fldPositions[1], fldPositions[2], fldPositions[3], fldPositions[4]);

                        var pb = new PushbuttonField(stamper.Writer, position, txtFieldNames[i])
                        {
                            Layout = PushbuttonField.LAYOUT_ICON_ONLY
                        };

                        var imageArray = textures[i].EncodeToPNG();
                        iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(imageArray);

                        pb.Image = image;
                        // The icon is always scaled and not kept in proportion, so the texture is
                        // stretched to fill the field rectangle exactly.
                        pb.ScaleIcon = PushbuttonField.SCALE_ICON_ALWAYS;
                        pb.ProportionalIcon = false;
                        pb.Options = BaseField.READ_ONLY;

                        stamper.AcroFields.ReplacePushbuttonField(txtFieldNames[i], pb.Field);
                    }

                    // With flattening on, the fields, including the new image buttons, become
                    // plain page content and can no longer be edited.
                    stamper.FormFlattening = flattering;
                    stamper.Close();
                }
            }

            File.Copy(destPdfPath, srcPdfPath, true);
            File.Delete(destPdfPath);
        }
        catch (Exception ex)
        {
            AppLog.LogError($"Exception during ReplaceTextFieldByImage: {ex.Message}", true);
        }
    }

    /// <summary>
    /// Gives the callback a local file path for template name, copying the template once from
    /// StreamingAssets/TemplatePDFs into persistent data; a copy already there is reused as it is,
    /// even if the template has since changed.
    /// </summary>
    private IEnumerator ReadPdfFromResources(string name, Action<string> callbackAction)
    {
        var filePath = string.Format("{0}/{1}", Application.persistentDataPath, name);
        if (File.Exists(filePath))
        {
            callbackAction(filePath);
            yield break;
        }


        byte[] bytes = null;
        // Templates are read through WWW because StreamingAssets may not be readable as a plain
        // file on every platform.
        // A path that is already a URL (inside an archive) takes no file scheme.
        string templatePath = (Application.streamingAssetsPath.Contains("://") ? "" : "file://") + Application.streamingAssetsPath + "/" + PdfFolder + "/" + name;
        var reader = new WWW(templatePath);
        yield return reader;

        // A failed load caches nothing, so a later call tries the template again.
        if (!string.IsNullOrEmpty(reader.error))
        {
            AppLog.LogError($"Exception during ReadPdfFromResources: {reader.error}", true);
            yield break;
        }

        bytes = reader.bytes;

        try
        {
            using (Stream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }
        catch (Exception ex)
        {
            AppLog.LogException(ex, true);
            // The exception is logged and then rethrown, so the callback does not run.
            throw;
        }

        callbackAction(filePath);
    }

    /// <summary>
    /// Each page file is deleted on its own, so one failure is only logged and the rest are still
    /// removed. The list is emptied in every case, so files that failed to delete are no longer
    /// tracked.
    /// </summary>
    private void ClearTempFiles()
    {
        foreach (var fileName in _pathList)
        {
            try
            {
                File.Delete(fileName);
            }
            catch (Exception)
            {
                AppLog.LogError($"File {fileName} has not been deleted!", true);
            }
        }

        _pathList.Clear();
    }

    /// <summary>
    /// Must run to completion, for example by being yielded by the caller, before the new page is
    /// edited, because the page file is written only inside the callback.
    /// </summary>
    public IEnumerator AddAndFillTemplate(string templateName, Dictionary<string, string> values,
        bool flattering = true)
    {
        // The name uses the count from before AddPdfToList increments it, so the first page is
        // Temp0.pdf and leaves the count at 1. ClearTempFiles does not reset the count, so a later
        // document continues with higher numbers.
        var destinationPath =
            Path.Combine(Application.persistentDataPath, string.Format($"Temp{_lastActivePage}.pdf"));
        // The path is registered before the template is read, so the page keeps its place in
        // _pathList in call order.
        AddPdfToList(destinationPath);

        // StartCoroutine needs a MonoBehaviour, so a throwaway GameObject carries one; it is
        // destroyed one second after the read finishes.
        var behaviour = new GameObject().AddComponent<CoroutinesTool>();

        yield return behaviour.StartCoroutine(ReadPdfFromResources(templateName, pathToTemplate =>
        {
            PdfReader reader = new PdfReader(pathToTemplate);
            // The file stream is closed after the stamper (the served port's stamper leaves it
            // open); if SetField or an earlier step throws, the reader and stream stay open.
            var output = new FileStream(destinationPath, FileMode.Create);
            PdfStamper stamper = new PdfStamper(reader, output);
            AcroFields fields = stamper.AcroFields;
            // Each key names a form field of the template, and its value is written as that
            // field's text.
            foreach (var entry in values)
            {
                fields.SetField(entry.Key, entry.Value);
            }

            stamper.FormFlattening = flattering;
            stamper.Close();
            output.Close();
            reader.Close();
        }));

        GameObject.Destroy(behaviour.gameObject, 1f);
    }

    /// <summary>
    /// Adds a page file at the end of the merge order and increments the counter used for Temp file
    /// names; it can also register a ready-made PDF.
    /// </summary>
    public void AddPdfToList(string pathToPdf)
    {
        _lastActivePage++;
        _pathList.Add(pathToPdf);
    }

    /// <summary>
    /// Draws filled rectangles on page 1 of the most recently registered page file, so at least one
    /// file must be registered. Coordinates are PDF points from the page's lower-left corner, and
    /// each rectangle is filled with its own colour.
    /// </summary>
    public void DrawRectangles(IList<GraphBarInfo> rectangles)
    {
        var srcPdfPath = _pathList[_pathList.Count - 1];
        var destPdfPath = Path.Combine(Application.persistentDataPath, "Tmp.pdf");

        try
        {
            using (var reader = new PdfReader(srcPdfPath))
            {
                using (var st = new PdfStamper(reader, new FileStream(destPdfPath, FileMode.Create)))
                {
                    // Over-content is drawn above the existing page content, so the bars cover the
                    // template underneath.
                    var pdfCb = st.GetOverContent(1);
                    for (var i = 0; i < rectangles.Count; i++)
                    {
                        var item = rectangles[i];
                        var rect = new Rectangle(item.llx, item.lly, item.urx, item.ury)
                        {
                            BackgroundColor = item.color,
                        };
                        pdfCb.Rectangle(rect);
                    }
                }
            }

            // As in AddImage, the page file is replaced only after the stamped copy has been
            // written.
            File.Copy(destPdfPath, srcPdfPath, true);
            File.Delete(destPdfPath);
        }
        catch (Exception ex)
        {
            AppLog.LogError($"Exception during DrawRectangles: {ex.Message}", true);
        }
    }

    /// <summary>
    /// State of the table report. _needCreateTableHeader makes only the first CreateTable of each
    /// document build the header rows.
    /// </summary>
    private Document _document;
    private PdfPTable _currentTable;
    private bool _needCreateTableHeader = true;

    /// <summary>
    /// Page event handler that draws the same header on every page and fills in the page numbers
    /// when the document closes, once the page total is known.
    /// </summary>
    public class PageTemplate : PdfPageEventHelper
    {
        private readonly Texture2D _headerImage;
        private readonly string _activityType;
        private readonly string _activityDate;
        private readonly string _username;

        /// <summary>
        /// Holds one blank template for each finished page, in page order; OnCloseDocument writes
        /// each page's number into it.
        /// </summary>
        private List<PdfTemplate> _pageNumsList;

        public PageTemplate(string activityType, string activityDate, string username, Texture2D headerImage)
        {
            _activityType = activityType;
            _activityDate = activityDate;
            _username = username;
            _headerImage = headerImage;
        }

        /// <summary>
        /// The list is created when the document opens, so each document starts its page numbering
        /// from scratch.
        /// </summary>
        public override void OnOpenDocument(PdfWriter writer, Document document)
        {
            _pageNumsList = new List<PdfTemplate>();
        }

        public override void OnEndPage(PdfWriter writer, Document document)
        {
            PdfContentByte cb = writer.DirectContent;

            var img = Image.GetInstance(_headerImage.EncodeToPNG());
            // The image's lower-left corner is placed 105 points from the right edge and 40 from
            // the top, and the image is then fitted into 90 by 36. On an 842 by 595 page it spans
            // at most x 737 to 827 and y 555 to 591, ending at the 15-point right margin.
            img.SetAbsolutePosition(document.PageSize.Width - 105, document.PageSize.Height - 40f);
            img.ScaleToFit(90, 36);
            
            cb.AddImage(img);
            
            Font fontNormal = new Font(Font.HELVETICA, 8, Font.NORMAL, BaseColor.Black);
            Font fontBold = new Font(Font.HELVETICA, 8, Font.BOLD, BaseColor.Black);
            
            Phrase phrase = new Phrase("ACTIVITY:", fontBold);
            // Labels start at x 15, and each value starts a fixed distance after its label (42, 28
            // and 38 points); the three lines sit 10, 20 and 30 points below the top edge.
            ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, phrase, 15, document.PageSize.Height - 10, 0);

            phrase = new Phrase(_activityType, fontNormal);
            ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, phrase, 15 + 42, document.PageSize.Height - 10, 0);

            phrase = new Phrase("DATE:", fontBold);
            ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, phrase, 15, document.PageSize.Height - 20, 0);

            phrase = new Phrase(_activityDate, fontNormal);
            ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, phrase, 15 + 28, document.PageSize.Height - 20, 0);

            phrase = new Phrase("PLAYER:", fontBold);
            ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, phrase, 15 + 0, document.PageSize.Height - 30, 0);

            phrase = new Phrase(_username, fontNormal);
            ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, phrase, 53, document.PageSize.Height - 30, 0);

            // The page total is unknown while pages are still ending, so an empty 120 by 30
            // template is placed now and filled in later by OnCloseDocument.
            PdfTemplate tpl = cb.CreateTemplate(120, 30);
            AddPagination(writer, document, tpl);
        }

        private void AddPagination(PdfWriter writer, Document document, PdfTemplate tpl)
        {
            PdfContentByte cb = writer.DirectContent;
            iTextSharp.text.Image img = iTextSharp.text.Image.GetInstance(tpl);
            // The template's lower edge is 60 points below the top, so its 30-point height fills
            // the band from 60 to 30 points below the top.
            img.SetAbsolutePosition(0, document.PageSize.Height - 2 * 30);
            cb.AddImage(img);

            _pageNumsList.Add(tpl);
        }

        /// <summary>
        /// Runs when the document closes. Page i+1 of n gets PAGE: in x 15 to 43 and "i+1 OF n" in
        /// x 43 to 100 inside its template, so three pages read 1 OF 3, 2 OF 3 and 3 OF 3.
        /// </summary>
        public override void OnCloseDocument(PdfWriter writer, Document document)
        {
            Font fontNormal = new Font(Font.HELVETICA, 8, Font.NORMAL, BaseColor.DarkGray);
            Font fontBold = new Font(Font.HELVETICA, 8, Font.BOLD, BaseColor.DarkGray);

            for (var i = 0; i < _pageNumsList.Count; i++)
            {
                PdfTemplate tpl = _pageNumsList[i];
                ColumnText ct = new ColumnText(tpl);

                ct.SetSimpleColumn(15, 0, 15 + 28, 30);
                Phrase phrase = new Phrase("PAGE:", fontBold);
                ct.AddElement(phrase);
                ct.Go();

                ct.SetSimpleColumn(43, 0, 15 + 85, 30);
                phrase = new Phrase($"{i + 1} OF {_pageNumsList.Count}", fontNormal);
                ct.AddElement(phrase);
                ct.Go();
            }
        }
    }

    /// <summary>
    /// Starts a table report at pathToDocument on landscape A4 and resets the header flag. It must
    /// come before CreateTable and AddNotes, and CloseDocument ends it.
    /// </summary>
    public void CreateDocument(string pathToDocument, string activityType, string activityDate, string username,
        Texture2D headerImage)
    {
        _document = new Document(PageSize.A4.Rotate());
        _needCreateTableHeader = true;
        PdfWriter writer = PdfWriter.GetInstance(_document, new FileStream(pathToDocument, FileMode.Create));
        writer.PageEvent = new PageTemplate(activityType, activityDate, username, headerImage);
        // Margins are given as left, right, top and bottom. The 50-point top margin keeps body
        // content below the header lines that PageTemplate draws, and the margins are set before
        // Open so the first page uses them.
        _document.SetMargins(15, 15, 50, 15);

        _document.Open();
    }

    public void CloseDocument()
    {
        if (_document == null)
            throw new Exception("Current document is null");
        
        // Closing fires PageTemplate.OnCloseDocument, which fills in the page numbers, and then
        // finishes writing the file.
        _document.Close();
    }

    /// <summary>
    /// Starts a table with one column per tableHeaderValues entry, spanning the page width. Header
    /// rows are built only for the first table after CreateDocument, so later tables get none of
    /// their own.
    /// </summary>
    public void CreateTable(List<KeyValuePair<string, int>> sectionHeaderValues,
        List<KeyValuePair<string, string>> tableHeaderValues, List<int> separatorsPosIdx)
    {
        if (_document == null)      
            throw new Exception("Call CreateDocument before call CreateTable");

        _currentTable = new PdfPTable(tableHeaderValues.Count);
        _currentTable.WidthPercentage = 100.0f;
        _currentTable.SpacingAfter = 0.0f;
        
        if (_needCreateTableHeader)
        {
            AddTableHeader(sectionHeaderValues,tableHeaderValues, separatorsPosIdx);
            _needCreateTableHeader = false;
        }
    }

    public void CloseCurrentTable()
    {
        if (_currentTable == null)
            throw new Exception("Current table is null");

        if (_document == null)
            throw new Exception("Document is null");
        
        // The table is placed in the document only here; any rows added after this need a new
        // CreateTable.
        _document.Add(_currentTable);
        _currentTable = null;
    }

    /// <summary>
    /// Adds one full-width row of three cells: a blank cell over 4 columns, the club text across
    /// the middle and the dispersion text over the last 4 columns. The middle span is the column
    /// count minus 8, so a 14-column table gives 4, 6 and 4, and the middle span is positive only
    /// with more than 8 columns.
    /// </summary>
    public void AddClubHeader(string clubString, string dispersionString)
    {
        if (_currentTable == null)
            throw new Exception("Current table is null. Create table first.");

        _currentTable.DefaultCell.Border = PdfPCell.NO_BORDER;

        // Club header
        var cell = new PdfPCell
        {
            BackgroundColor = iTextSharp.text.BaseColor.DarkGray,
            HorizontalAlignment = Element.ALIGN_JUSTIFIED,
            VerticalAlignment = Element.ALIGN_CENTER,
            MinimumHeight = 15f,
            Colspan = 4,
            Border = PdfPCell.NO_BORDER,
            PaddingBottom = 5f,
            PaddingTop = -1f
        };
        _currentTable.AddCell(cell);
        
        Font headerFont = new Font(Font.HELVETICA, 7, Font.BOLD, iTextSharp.text.BaseColor.White);
        cell = new PdfPCell
        {
            BackgroundColor = iTextSharp.text.BaseColor.DarkGray,
            HorizontalAlignment = Element.ALIGN_JUSTIFIED,
            VerticalAlignment = Element.ALIGN_CENTER,
            MinimumHeight = 15f,
            Colspan = _currentTable.NumberOfColumns - 8,
            Border = PdfPCell.NO_BORDER,
            PaddingBottom = 5f,
            PaddingTop = -1f
        };
        var phraseNotes = new Paragraph(clubString, headerFont) {Alignment = Element.ALIGN_CENTER};
        cell.AddElement(phraseNotes);
        _currentTable.AddCell(cell);

        // Dispersion header
        headerFont = new Font(Font.HELVETICA, 8, Font.NORMAL, iTextSharp.text.BaseColor.White);
        cell = new PdfPCell();
        phraseNotes = new Paragraph(dispersionString, headerFont) {Alignment = Element.ALIGN_CENTER};
        cell.AddElement(phraseNotes);
        cell.HorizontalAlignment = Element.ALIGN_JUSTIFIED;
        cell.VerticalAlignment = Element.ALIGN_CENTER;
        cell.MinimumHeight = 15f;
        cell.Colspan = 4;
        cell.BackgroundColor = iTextSharp.text.BaseColor.DarkGray;
        cell.Border = PdfPCell.NO_BORDER;
        cell.PaddingBottom = 5f;
        cell.PaddingTop = -1f;
        _currentTable.AddCell(cell);
    }
    
    /// <summary>
    /// Builds the header rows. The first four sectionHeaderValues entries are used: a blank white
    /// span, then three titled green spans whose Keys are titles and whose Values are column spans.
    /// Then comes one grey cell per column, with the Key as title and the Value as subtitle. For
    /// the section row to match the table, its spans should add up to the column count, for example
    /// 2, 4, 4 and 4 for 14 columns.
    /// </summary>
    private void AddTableHeader(List<KeyValuePair<string, int>> sectionHeaderValues, List<KeyValuePair<string, string>> headerValues, List<int> separatorsPosIdx)
    {
        BaseColor headerBackgroundColor = new BaseColor(0.651f, 0.91f, 0.08f);
      
        var headerItem = sectionHeaderValues[0];
        var cell = new PdfPCell()
        {
            BackgroundColor = iTextSharp.text.BaseColor.White,
            HorizontalAlignment = Element.ALIGN_JUSTIFIED,
            VerticalAlignment = Element.ALIGN_CENTER,
            MinimumHeight = 15f,
            Colspan = headerItem.Value,
            Border = PdfPCell.NO_BORDER,
            PaddingBottom = 5f,
            PaddingTop = -1f
        };
        _currentTable.AddCell(cell);
        
        headerItem = sectionHeaderValues[1];
        
        Font headerFont = new Font(Font.HELVETICA, 8, Font.BOLD, iTextSharp.text.BaseColor.White);
        cell = new PdfPCell();
        var paragphMainTitle = new Paragraph(headerItem.Key, headerFont) {Alignment = Element.ALIGN_CENTER};
        cell.AddElement(paragphMainTitle);
        cell.HorizontalAlignment = Element.ALIGN_JUSTIFIED;
        cell.VerticalAlignment = Element.ALIGN_CENTER;
        cell.MinimumHeight = 15f;
        cell.Colspan = headerItem.Value;
        cell.BackgroundColor = headerBackgroundColor;
        cell.BorderColor = iTextSharp.text.BaseColor.Gray;
        cell.Border = iTextSharp.text.Rectangle.TOP_BORDER | iTextSharp.text.Rectangle.LEFT_BORDER;
        cell.BorderWidthLeft = 1.3f;
        cell.PaddingBottom = 5f;
        cell.PaddingTop = -1f;
        _currentTable.AddCell(cell);
        
        headerItem = sectionHeaderValues[2];
        cell = new PdfPCell();
        paragphMainTitle = new Paragraph(headerItem.Key, headerFont) {Alignment = Element.ALIGN_CENTER};
        cell.AddElement(paragphMainTitle);
        cell.HorizontalAlignment = Element.ALIGN_JUSTIFIED;
        cell.VerticalAlignment = Element.ALIGN_CENTER;
        cell.MinimumHeight = 15f;
        cell.Colspan = headerItem.Value;
        cell.BackgroundColor = headerBackgroundColor;
        cell.BorderColor = iTextSharp.text.BaseColor.Gray;
        cell.Border = iTextSharp.text.Rectangle.TOP_BORDER | iTextSharp.text.Rectangle.LEFT_BORDER;
        cell.BorderWidthLeft = 1.3f;
        cell.PaddingBottom = 5f;
        cell.PaddingTop = -1f;
        _currentTable.AddCell(cell);
        
        headerItem = sectionHeaderValues[3];
        cell = new PdfPCell();
        paragphMainTitle = new Paragraph(headerItem.Key, headerFont) {Alignment = Element.ALIGN_CENTER};
        cell.AddElement(paragphMainTitle);
        cell.HorizontalAlignment = Element.ALIGN_JUSTIFIED;
        cell.VerticalAlignment = Element.ALIGN_CENTER;
        cell.MinimumHeight = 15f;
        cell.Colspan = headerItem.Value;
        cell.BackgroundColor = headerBackgroundColor;
        cell.BorderColor = iTextSharp.text.BaseColor.Gray;
        // Only the last section closes the row with a right border.
        cell.Border = iTextSharp.text.Rectangle.TOP_BORDER | iTextSharp.text.Rectangle.LEFT_BORDER | iTextSharp.text.Rectangle.RIGHT_BORDER;
        cell.BorderWidthLeft = 1.3f;
        cell.BorderWidthTop = 0.3f;
        cell.PaddingBottom = 5f;
        cell.PaddingTop = -1f;
        _currentTable.AddCell(cell);
        
        var idx = 0;
        headerBackgroundColor = new BaseColor(0.867f, 0.867f, 0.867f);
        foreach (KeyValuePair<string, string> headerItem1 in headerValues)
        {
            Font mainTitleFont = new Font(Font.HELVETICA, 7, Font.BOLD, iTextSharp.text.BaseColor.Black);
            Font subTitleFont = new Font(Font.HELVETICA, 6, Font.NORMAL, iTextSharp.text.BaseColor.Black);
            cell = new PdfPCell();

            cell.BackgroundColor = headerBackgroundColor;
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;

            var paragphifiedTitle = new Paragraph(headerItem1.Key, mainTitleFont) {Alignment = Element.ALIGN_CENTER};
            var paragphifiedSubTitle = new Paragraph(headerItem1.Value, subTitleFont) {Alignment = Element.ALIGN_CENTER};
            cell.AddElement(paragphifiedTitle);
            cell.AddElement(paragphifiedSubTitle);
            cell.MinimumHeight = 30f;
            cell.BorderColor = iTextSharp.text.BaseColor.Gray;
            cell.BorderWidthBottom = cell.BorderWidthTop = cell.BorderWidthRight = cell.BorderWidthLeft = 0.3f;
            
            // Columns listed in separatorsPosIdx get a thicker left border to mark group
            // boundaries; AddRow uses the same indices, so these lines carry down the table.
            if (separatorsPosIdx.Contains(idx))
                cell.BorderWidthLeft = 1.3f;
            
            cell.PaddingTop = -2f;
            _currentTable.AddCell(cell);
            idx++;
        }
        
        // Every row built so far repeats at the top of each page the table spans.
        _currentTable.HeaderRows = _currentTable.Rows.Count;
    }

    /// <summary>
    /// Adds one cell per element, in order, each in 9-point Helvetica with the given style and
    /// colours. The element count should match the column count so that each call forms one row;
    /// extra cells continue into the next row.
    /// </summary>
    public void AddRow(IEnumerable<string> elements, iTextSharp.text.BaseColor textColor, int fontStyle, iTextSharp.text.BaseColor bgColor, List<int> separatorsPosIdx)
    {
        if (_currentTable == null)
            throw new Exception("Current table is null. Create table first.");

        var idx = 0;
        foreach (var e in elements)
        {
            var font = new Font(Font.HELVETICA, 9, fontStyle, textColor);
            var cell = new PdfPCell(new Phrase(e, font))
            {
                BackgroundColor = bgColor,
                HorizontalAlignment = Element.ALIGN_CENTER,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                BorderColor = iTextSharp.text.BaseColor.LightGray
            };
            cell.BorderWidthBottom = cell.BorderWidthTop = cell.BorderWidthRight = cell.BorderWidthLeft = 0.3f;
            
            if (separatorsPosIdx.Contains(idx))
                cell.BorderWidthLeft = 1.3f;
            
            _currentTable.AddCell(cell);
            idx++;
        }
    }

    /// <summary>
    /// Adds a separate one-column table at 40 percent width on the left, 50 points below the
    /// previous content. Its NOTES header row repeats if the box breaks across pages, and its body
    /// is at least 70 points tall. It goes straight into _document, so a table that is still open
    /// is placed after the notes only when CloseCurrentTable runs.
    /// </summary>
    public void AddNotes(string notes)
    {
        var tableNotes = new PdfPTable(1) {WidthPercentage = 40.0f, HorizontalAlignment = Element.ALIGN_LEFT, SpacingBefore = 50, SpacingAfter = 0 };

        var cell = new PdfPCell();
        Font headerFont = new Font(Font.HELVETICA, 8, Font.BOLD, iTextSharp.text.BaseColor.White);
        var phraseNotes = new Paragraph("NOTES", headerFont) { Alignment = Element.ALIGN_CENTER };
        cell.AddElement(phraseNotes);
        cell.HorizontalAlignment = Element.ALIGN_JUSTIFIED;
        cell.VerticalAlignment = Element.ALIGN_CENTER;
        cell.MinimumHeight = 15f;
        cell.Colspan = 1;
        cell.BackgroundColor = new iTextSharp.text.BaseColor(0.651f, 0.91f, 0.08f);
        cell.BorderColor = iTextSharp.text.BaseColor.Gray;
        cell.PaddingBottom = 5f;
        cell.PaddingTop = -1f;
        cell.PaddingLeft = 15f;
        tableNotes.AddCell(cell);
        tableNotes.HeaderRows = tableNotes.Rows.Count;

        cell = new PdfPCell();
        Font notesFont = new Font(Font.HELVETICA, 8, Font.NORMAL, iTextSharp.text.BaseColor.DarkGray);
        phraseNotes = new Paragraph(notes, notesFont) { Alignment = Element.ALIGN_LEFT };
        cell.AddElement(phraseNotes);
        cell.HorizontalAlignment = Element.ALIGN_LEFT;
        cell.VerticalAlignment = Element.ALIGN_TOP;
        cell.MinimumHeight = 70f;
        cell.Colspan = 1;
        cell.BackgroundColor = iTextSharp.text.BaseColor.White;
        cell.BorderColor = iTextSharp.text.BaseColor.Gray;
        cell.PaddingLeft = 15f;

        tableNotes.AddCell(cell);

        _document.Add(tableNotes);
    }
}
