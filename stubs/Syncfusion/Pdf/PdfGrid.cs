// Stand-in for Syncfusion.Pdf.Grid (Syncfusion.Pdf.Portable): a table of header rows and rows drawn on a page.
// Columns without a Width share what is left of the page's width; cell text wraps; a grid that runs past the
// bottom of the page continues at the top of a new page.
using System;
using System.Collections.Generic;
using System.Linq;
using PdfSharpCore.Drawing;
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Pdf.Grid
{
    /// <summary>
    /// Width is the column's only setting here; Syncfusion's PdfGridColumn also has a Format for
    /// its cells, which this stub lacks.
    /// </summary>
    public class PdfGridColumn
    {
        public float Width { get; set; }
    }

    public class PdfGridColumnCollection
    {
        internal readonly List<PdfGridColumn> Items = new List<PdfGridColumn>();
        public PdfGridColumn this[int index] => Items[index];
        public void Add(int count) { for (int i = 0; i < count; i++) Items.Add(new PdfGridColumn()); }
    }

    /// <summary>
    /// Only a background here; Syncfusion's cell style also carries a font, text brush, borders,
    /// padding and string format.
    /// </summary>
    public class PdfGridCellStyle
    {
        public PdfBrush BackgroundBrush { get; set; }
    }

    public class PdfGridCell
    {
        public object Value { get; set; }
        public PdfStringFormat StringFormat { get; set; }
        public int ColumnSpan { get; set; } = 1;
        public PdfGridCellStyle Style { get; set; } = new PdfGridCellStyle();
    }

    public class PdfGridCellCollection
    {
        readonly PdfGrid grid;
        readonly List<PdfGridCell> cells = new List<PdfGridCell>();

        internal PdfGridCellCollection(PdfGrid grid) { this.grid = grid; }

        // One cell per column of the grid.
        public PdfGridCell this[int index]
        {
            get
            {
                if (index < 0 || index >= grid.Columns.Items.Count) throw new ArgumentOutOfRangeException(nameof(index));
                while (cells.Count <= index) cells.Add(new PdfGridCell());
                return cells[index];
            }
        }
    }

    public class PdfGridRowStyle
    {
        public PdfFont Font { get; set; }
        public PdfBrush BackgroundBrush { get; set; }
        public PdfBrush TextBrush { get; set; }
    }

    /// <summary>
    /// Row height comes only from the wrapped text, since this stub's rows have no Height to set,
    /// unlike Syncfusion's PdfGridRow.
    /// </summary>
    public class PdfGridRow
    {
        internal PdfGridRow(PdfGrid grid) { Cells = new PdfGridCellCollection(grid); }
        public PdfGridRowStyle Style { get; set; } = new PdfGridRowStyle();
        public PdfGridCellCollection Cells { get; }
    }

    public class PdfGridRowCollection
    {
        readonly PdfGrid grid;
        internal readonly List<PdfGridRow> Items = new List<PdfGridRow>();
        internal PdfGridRowCollection(PdfGrid grid) { this.grid = grid; }

        public PdfGridRow Add()
        {
            var row = new PdfGridRow(grid);
            Items.Add(row);
            return row;
        }
    }

    public class PdfGridHeaderCollection
    {
        readonly PdfGrid grid;
        internal readonly List<PdfGridRow> Items = new List<PdfGridRow>();
        internal PdfGridHeaderCollection(PdfGrid grid) { this.grid = grid; }

        public PdfGridRow this[int index] => Items[index];

        public PdfGridRow[] Add(int count)
        {
            var added = Enumerable.Range(0, count).Select(_ => new PdfGridRow(grid)).ToArray();
            Items.AddRange(added);
            return added;
        }
    }

    public class PdfGrid
    {
        const double Padding = 2;

        public PdfGrid()
        {
            Headers = new PdfGridHeaderCollection(this);
            Rows = new PdfGridRowCollection(this);
        }

        public PdfGridColumnCollection Columns { get; } = new PdfGridColumnCollection();
        public PdfGridHeaderCollection Headers { get; }
        public PdfGridRowCollection Rows { get; }

        /// <summary>
        /// Returns nothing, unlike Syncfusion, whose Draw returns a PdfGridLayoutResult giving the
        /// last page and the bounds drawn.
        /// </summary>
        public void Draw(PdfPage page, PointF location)
        {
            // What the grid holds now is what is drawn, as when Syncfusion draws at once.
            var rows = Headers.Items.Concat(Rows.Items).ToList();
            var widths = Columns.Items.Select(c => (double)c.Width).ToArray();
            float clientWidth = page.GetClientSize().Width;
            page.Graphics.Operations.Add(c => Render(c, rows, widths, clientWidth, location));
        }

        static void Render(PdfCanvas canvas, List<PdfGridRow> rows, double[] widths, float clientWidth, PointF location)
        {
            int unset = widths.Count(w => w <= 0);
            if (unset > 0)
            {
                double share = Math.Max(0, (clientWidth - location.X - widths.Where(w => w > 0).Sum()) / unset);
                widths = widths.Select(w => w > 0 ? w : share).ToArray();
            }
            var defaultFont = new PdfStandardFont(PdfFontFamily.Helvetica, 8, PdfFontStyle.Regular);
            double y = canvas.Y0 + location.Y;
            bool firstOnPage = true;
            foreach (var row in rows)
            {
                var font = (row.Style.Font ?? defaultFont).ToXFont();
                var cells = Layout(canvas.Gfx, row, widths, font);
                double height = cells.Count == 0 ? font.GetHeight() + 2 * Padding : cells.Max(x => x.lines.Count) * font.GetHeight() + 2 * Padding;
                if (!firstOnPage && y + height > canvas.Bottom && canvas.Continue != null)
                {
                    canvas = canvas.Continue();
                    y = canvas.Y0;
                }
                foreach (var (cell, x, width, lines) in cells)
                    DrawCell(canvas.Gfx, row, cell, new XRect(canvas.X0 + location.X + x, y, width, height), lines, font);
                y += height;
                firstOnPage = false;
            }
        }

        // Each shown cell (spans cover the cells after them) with its x, width and wrapped lines.
        static List<(PdfGridCell cell, double x, double width, List<string> lines)> Layout(XGraphics gfx, PdfGridRow row, double[] widths, XFont font)
        {
            var list = new List<(PdfGridCell, double, double, List<string>)>();
            double x = 0;
            for (int i = 0; i < widths.Length;)
            {
                var cell = row.Cells[i];
                int span = Math.Max(1, Math.Min(cell.ColumnSpan, widths.Length - i));
                double width = widths.Skip(i).Take(span).Sum();
                list.Add((cell, x, width, Wrap(gfx, Convert.ToString(cell.Value, System.Globalization.CultureInfo.InvariantCulture) ?? "", font, width - 2 * Padding)));
                x += width;
                i += span;
            }
            return list;
        }

        static List<string> Wrap(XGraphics gfx, string text, XFont font, double width)
        {
            var lines = new List<string>();
            foreach (var paragraph in text.Replace("\r", "").Split('\n'))
            {
                string line = "";
                foreach (var word in paragraph.Split(' '))
                {
                    string candidate = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && gfx.MeasureString(candidate, font).Width > width)
                    {
                        lines.Add(line);
                        line = word;
                    }
                    else line = candidate;
                }
                lines.Add(line);
            }
            return lines;
        }

        static void DrawCell(XGraphics gfx, PdfGridRow row, PdfGridCell cell, XRect rect, List<string> lines, XFont font)
        {
            var background = cell.Style?.BackgroundBrush ?? row.Style.BackgroundBrush;
            if (background != null) gfx.DrawRectangle(new XSolidBrush(background.Color), rect);
            // Every cell gets a thin black border here whatever its style, since this stub's
            // styles have no Borders as Syncfusion's do.
            gfx.DrawRectangle(new XPen(XColors.Black, 0.5), rect);
            var format = cell.StringFormat ?? new PdfStringFormat();
            var brush = new XSolidBrush((row.Style.TextBrush ?? PdfBrushes.Black).Color);
            double lineHeight = font.GetHeight();
            double textHeight = lines.Count * lineHeight;
            double top = format.LineAlignment == PdfVerticalAlignment.Top ? rect.Top + Padding
                : format.LineAlignment == PdfVerticalAlignment.Bottom ? rect.Bottom - Padding - textHeight
                : rect.Top + (rect.Height - textHeight) / 2;
            var xformat = format.Alignment == PdfTextAlignment.Center ? XStringFormats.TopCenter
                : format.Alignment == PdfTextAlignment.Right ? XStringFormats.TopRight : XStringFormats.TopLeft;
            gfx.Save();
            gfx.IntersectClip(rect);
            foreach (var line in lines)
            {
                var lineRect = new XRect(rect.Left + Padding, top, rect.Width - 2 * Padding, lineHeight);
                gfx.DrawString(line, font, brush, lineRect, xformat);
                top += lineHeight;
            }
            gfx.Restore();
        }
    }
}
