// Stand-in for the sharpPDF library: pages of paragraphs, rectangles and tables (points, origin bottom-left), written to a real PDF through iTextSharp.LGPLv2.Core.
namespace sharpPDF.Enumerators
{
    public enum predefinedAlignment
    {
        csLeft,
        csCenter,
    }

    public enum predefinedColor
    {
        csBlack,
        csWhite,
        csLightGray,
    }

    public enum predefinedFont
    {
        csTimesBold,
        csCourier,
    }
}

namespace sharpPDF
{
    // Imported inside the namespace so these names win over any global type of the same name.
    using System;
    using System.Collections.Generic;
    using System.IO;
    using iTextSharp.text;
    using iTextSharp.text.pdf;
    using sharpPDF.Enumerators;

    /// <summary>A document of pages, written out by <see cref="createPDF"/>.</summary>
    public class pdfDocument
    {
        private readonly string _title;
        private readonly string _author;
        private readonly List<pdfPage> _pages = new List<pdfPage>();

        public pdfDocument(string title, string author)
        {
            _title = title;
            _author = author;
        }

        /// <summary>Adds a page of the given size in points; note the height comes first.</summary>
        public pdfPage addPage(int height, int width)
        {
            var page = new pdfPage(width, height);
            _pages.Add(page);
            return page;
        }

        /// <summary>
        /// Writes every page, with its items drawn in the order they were added, to a PDF file at
        /// path (replaced if it exists). A document without pages gets one blank A4 page, since a
        /// PDF needs at least one.
        /// </summary>
        public void createPDF(string path)
        {
            List<pdfPage> pages = _pages.Count > 0 ? _pages : new List<pdfPage> { new pdfPage(595, 842) };

            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                var document = new Document(pages[0].PageSize, 0, 0, 0, 0);
                PdfWriter writer = PdfWriter.GetInstance(document, stream);
                if (!string.IsNullOrEmpty(_title)) document.AddTitle(_title);
                if (!string.IsNullOrEmpty(_author)) document.AddAuthor(_author);
                document.AddCreator("sharpPDF stand-in (iTextSharp.LGPLv2.Core)");
                document.Open();

                for (int i = 0; i < pages.Count; i++)
                {
                    if (i > 0)
                    {
                        document.SetPageSize(pages[i].PageSize);
                        document.NewPage();
                    }

                    pages[i].Draw(writer.DirectContent);
                    // Keeps a page that has nothing drawn on it.
                    writer.PageEmpty = false;
                }

                document.Close();
            }
        }
    }

    /// <summary>One page; every coordinate is in points from its bottom-left corner.</summary>
    public class pdfPage
    {
        private readonly List<Action<PdfContentByte>> _items = new List<Action<PdfContentByte>>();

        internal pdfPage(int width, int height)
        {
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(width), "Page width and height must be positive.");
            }

            this.width = width;
            this.height = height;
        }

        public int width { get; }

        public int height { get; }

        internal Rectangle PageSize
        {
            get { return new Rectangle(width, height); }
        }

        /// <summary>
        /// Text whose first line has its baseline at y, laid out in the box from x to x + parWidth
        /// and wrapped to that width; each further line sits size + lineHeight points lower.
        /// </summary>
        public void addParagraph(string text, int x, int y, predefinedFont font, int size, int parWidth, int lineHeight, predefinedAlignment align)
        {
            Font pdfFont = PdfStyles.MakeFont(font, size, Font.NORMAL, predefinedColor.csBlack);
            int alignment = PdfStyles.Alignment(align);
            float leading = size + lineHeight;
            string content = text ?? string.Empty;

            _items.Add(canvas =>
            {
                var column = new ColumnText(canvas);
                // The column's top is one leading above y, so the first baseline lands on y; its
                // bottom is far below, so text running past the page edge is not dropped early.
                column.SetSimpleColumn(new Phrase(content, pdfFont), x, y - 100000f, x + Math.Max(parWidth, 1), y + leading, leading, alignment);
                column.Go();
            });
        }

        /// <summary>A rectangle between the corners (x1, y1) and (x2, y2), filled and outlined.</summary>
        public void drawRectangle(int x1, int y1, int x2, int y2, predefinedColor stroke, predefinedColor fill)
        {
            BaseColor strokeColor = PdfStyles.Color(stroke);
            BaseColor fillColor = PdfStyles.Color(fill);

            _items.Add(canvas =>
            {
                canvas.SaveState();
                canvas.SetColorStroke(strokeColor);
                canvas.SetColorFill(fillColor);
                canvas.SetLineWidth(1f);
                canvas.Rectangle(Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1));
                canvas.FillStroke();
                canvas.RestoreState();
            });
        }

        /// <summary>The table with its top-left corner at (x, y), drawn as it is when the PDF is written.</summary>
        public void addTable(pdfTable table, int x, int y)
        {
            if (table == null)
            {
                throw new ArgumentNullException(nameof(table));
            }

            _items.Add(canvas => table.Draw(canvas, x, y));
        }

        internal void Draw(PdfContentByte canvas)
        {
            foreach (Action<PdfContentByte> item in _items)
            {
                item(canvas);
            }
        }
    }

    /// <summary>
    /// A table: a header row of column titles, then the rows in the order added, alternating
    /// rowStyle and alternateRowStyle (the first row takes rowStyle).
    /// </summary>
    public class pdfTable
    {
        private readonly List<pdfTableRow> _rows = new List<pdfTableRow>();

        public pdfTable()
        {
            tableHeader = new pdfTableHeader();
            borderSize = 1;
            borderColor = predefinedColor.csBlack;
            cellpadding = 2;
        }

        public pdfTableHeader tableHeader { get; }

        /// <summary>Width in points of every cell border; 0 draws none.</summary>
        public int borderSize { get; set; }

        public predefinedColor borderColor { get; set; }

        /// <summary>Space in points between a cell's border and its text, on every side.</summary>
        public int cellpadding { get; set; }

        public pdfTableRowStyle rowStyle { get; set; }

        public pdfTableRowStyle alternateRowStyle { get; set; }

        /// <summary>A new empty row with one cell per header column; add it with addRow.</summary>
        public pdfTableRow createRow()
        {
            return new pdfTableRow(tableHeader.columnsCount);
        }

        public void addRow(pdfTableRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException(nameof(row));
            }

            _rows.Add(row);
        }

        internal void Draw(PdfContentByte canvas, float x, float y)
        {
            IList<pdfTableColumn> columns = tableHeader.Columns;
            if (columns.Count == 0)
            {
                return;
            }

            var widths = new float[columns.Count];
            float totalWidth = 0;
            for (int i = 0; i < columns.Count; i++)
            {
                widths[i] = Math.Max(columns[i].Width, 1);
                totalWidth += widths[i];
            }

            var table = new PdfPTable(columns.Count);
            table.TotalWidth = totalWidth;
            table.LockedWidth = true;
            table.SetWidths(widths);

            pdfTableRowStyle plain = rowStyle ?? pdfTableRowStyle.Default;
            pdfTableRowStyle alternate = alternateRowStyle ?? plain;

            // The header uses the bold face of the plain row font, on white.
            Font headerFont = PdfStyles.MakeFont(plain.Font, plain.Size, Font.BOLD, predefinedColor.csBlack);
            foreach (pdfTableColumn column in columns)
            {
                table.AddCell(MakeCell(column.Header, headerFont, PdfStyles.Color(predefinedColor.csWhite), column.Align));
            }

            for (int r = 0; r < _rows.Count; r++)
            {
                pdfTableRowStyle style = r % 2 == 0 ? plain : alternate;
                Font font = PdfStyles.MakeFont(style.Font, style.Size, Font.NORMAL, style.FontColor);
                BaseColor background = PdfStyles.Color(style.Background);
                for (int c = 0; c < columns.Count; c++)
                {
                    string value = c < _rows[r].Count ? _rows[r][c].columnValue : string.Empty;
                    table.AddCell(MakeCell(value, font, background, columns[c].Align));
                }
            }

            table.WriteSelectedRows(0, -1, x, y, canvas);
        }

        private PdfPCell MakeCell(string text, Font font, BaseColor background, predefinedAlignment align)
        {
            var cell = new PdfPCell(new Phrase(text ?? string.Empty, font));
            cell.HorizontalAlignment = PdfStyles.Alignment(align);
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;
            cell.BackgroundColor = background;
            cell.Padding = Math.Max(cellpadding, 0);
            if (borderSize > 0)
            {
                cell.Border = Rectangle.BOX;
                cell.BorderWidth = borderSize;
                cell.BorderColor = PdfStyles.Color(borderColor);
            }
            else
            {
                cell.Border = Rectangle.NO_BORDER;
            }

            return cell;
        }
    }

    /// <summary>The header row of a table: its columns, left to right.</summary>
    public class pdfTableHeader
    {
        private readonly List<pdfTableColumn> _columns = new List<pdfTableColumn>();

        internal pdfTableHeader()
        {
        }

        public int columnsCount
        {
            get { return _columns.Count; }
        }

        internal IList<pdfTableColumn> Columns
        {
            get { return _columns; }
        }

        public void addColumn(pdfTableColumn column)
        {
            if (column == null)
            {
                throw new ArgumentNullException(nameof(column));
            }

            _columns.Add(column);
        }
    }

    /// <summary>A column: its header text, the alignment of its cells and its width in points.</summary>
    public class pdfTableColumn
    {
        public pdfTableColumn(string header, predefinedAlignment align, int width)
        {
            Header = header;
            Align = align;
            Width = width;
        }

        internal string Header { get; }

        internal predefinedAlignment Align { get; }

        internal int Width { get; }
    }

    /// <summary>A row of cells, one per column of the table that created it.</summary>
    public class pdfTableRow
    {
        private readonly pdfTableCell[] _cells;

        internal pdfTableRow(int columns)
        {
            _cells = new pdfTableCell[columns];
            for (int i = 0; i < columns; i++)
            {
                _cells[i] = new pdfTableCell();
            }
        }

        public pdfTableCell this[int index]
        {
            get { return _cells[index]; }
        }

        internal int Count
        {
            get { return _cells.Length; }
        }
    }

    /// <summary>One cell of a row; columnValue is its text.</summary>
    public class pdfTableCell
    {
        internal pdfTableCell()
        {
            columnValue = string.Empty;
        }

        public string columnValue { get; set; }
    }

    /// <summary>How a table row is drawn: font, size in points, text colour and background.</summary>
    public class pdfTableRowStyle
    {
        internal static readonly pdfTableRowStyle Default =
            new pdfTableRowStyle(predefinedFont.csCourier, 10, predefinedColor.csBlack, predefinedColor.csWhite);

        public pdfTableRowStyle(predefinedFont font, int size, predefinedColor fontColor, predefinedColor background)
        {
            Font = font;
            Size = size;
            FontColor = fontColor;
            Background = background;
        }

        internal predefinedFont Font { get; }

        internal int Size { get; }

        internal predefinedColor FontColor { get; }

        internal predefinedColor Background { get; }
    }

    /// <summary>Maps the library's enumerations onto iTextSharp fonts, colours and alignments.</summary>
    internal static class PdfStyles
    {
        /// <summary>extraStyle is added to the face's own style (e.g. Font.BOLD for a header).</summary>
        internal static Font MakeFont(predefinedFont font, float size, int extraStyle, predefinedColor color)
        {
            int family;
            int style;
            switch (font)
            {
                case predefinedFont.csTimesBold:
                    family = Font.TIMES_ROMAN;
                    style = Font.BOLD;
                    break;
                case predefinedFont.csCourier:
                    family = Font.COURIER;
                    style = Font.NORMAL;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(font), font, null);
            }

            return new Font(family, size, style | extraStyle, Color(color));
        }

        internal static BaseColor Color(predefinedColor color)
        {
            switch (color)
            {
                case predefinedColor.csBlack: return BaseColor.Black;
                case predefinedColor.csWhite: return BaseColor.White;
                case predefinedColor.csLightGray: return BaseColor.LightGray;
                default: throw new ArgumentOutOfRangeException(nameof(color), color, null);
            }
        }

        internal static int Alignment(predefinedAlignment align)
        {
            switch (align)
            {
                case predefinedAlignment.csLeft: return Element.ALIGN_LEFT;
                case predefinedAlignment.csCenter: return Element.ALIGN_CENTER;
                default: throw new ArgumentOutOfRangeException(nameof(align), align, null);
            }
        }
    }
}
