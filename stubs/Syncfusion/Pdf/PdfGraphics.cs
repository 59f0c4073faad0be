// Stand-in for Syncfusion.Pdf.Graphics (Syncfusion.Pdf.Portable): graphics of a page, fonts, brushes, bitmaps, string formats.
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharpCore.Drawing;
using Syncfusion.Drawing;

namespace Syncfusion.Pdf.Graphics
{
    /// <summary>
    /// Only Helvetica is defined here; Syncfusion's PdfFontFamily also has Courier, TimesRoman,
    /// Symbol and ZapfDingbats.
    /// </summary>
    public enum PdfFontFamily { Helvetica }

    /// <summary>
    /// Syncfusion also defines Italic, Underline and Strikeout; this stub has only Bold, the one
    /// style ToXFont passes on.
    /// </summary>
    [Flags]
    public enum PdfFontStyle { Regular = 0, Bold = 1 }

    public enum PdfTextAlignment { Left, Center, Right }

    public enum PdfVerticalAlignment { Top, Middle, Bottom }

    public class PdfStringFormat
    {
        public PdfTextAlignment Alignment { get; set; }
        public PdfVerticalAlignment LineAlignment { get; set; }
    }

    public abstract class PdfFont
    {
        internal abstract XFont ToXFont();
    }

    public class PdfStandardFont : PdfFont
    {
        readonly PdfFontFamily family;
        readonly float size;
        readonly PdfFontStyle style;

        public PdfStandardFont(PdfFontFamily fontFamily, float size, PdfFontStyle style)
        {
            family = fontFamily;
            this.size = size;
            this.style = style;
        }

        internal override XFont ToXFont() => PdfWriter.Font(family.ToString(), size, (style & PdfFontStyle.Bold) != 0);
    }

    public class PdfBrush
    {
        internal PdfBrush(XColor color) { Color = color; }
        internal XColor Color { get; }
    }

    /// <summary>
    /// Only these brushes exist in this stub, while Syncfusion's PdfBrushes names every standard
    /// color; Black is internal here but public there.
    /// </summary>
    public sealed class PdfBrushes
    {
        static PdfBrush Rgb(int r, int g, int b) => new PdfBrush(XColor.FromArgb(r, g, b));

        public static PdfBrush SeaGreen { get; } = Rgb(46, 139, 87);
        public static PdfBrush CadetBlue { get; } = Rgb(95, 158, 160);
        public static PdfBrush White { get; } = Rgb(255, 255, 255);
        public static PdfBrush LightGoldenrodYellow { get; } = Rgb(250, 250, 210);
        public static PdfBrush Gold { get; } = Rgb(255, 215, 0);
        public static PdfBrush SaddleBrown { get; } = Rgb(139, 69, 19);
        public static PdfBrush IndianRed { get; } = Rgb(205, 92, 92);
        internal static PdfBrush Black { get; } = Rgb(0, 0, 0);
    }

    public abstract class PdfImage
    {
        internal abstract byte[] Data { get; }
    }

    // A PNG/JPEG image read from a stream.
    public class PdfBitmap : PdfImage
    {
        readonly byte[] data;

        public PdfBitmap(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            data = copy.ToArray();
        }

        internal override byte[] Data => data;
    }

    // Records what is drawn; the document draws it when saved, relative to the page's client area.
    public class PdfGraphics
    {
        internal readonly List<Action<PdfCanvas>> Operations = new List<Action<PdfCanvas>>();

        public void DrawString(string s, PdfFont font, PdfBrush brush, PointF point)
        {
            var xfont = font.ToXFont();
            Operations.Add(c => c.Gfx.DrawString(s ?? "", xfont, new XSolidBrush(brush.Color), c.X0 + point.X, c.Y0 + point.Y, XStringFormats.TopLeft));
        }

        public void DrawImage(PdfImage image, PointF point, SizeF size)
        {
            var data = image.Data;
            Operations.Add(c =>
            {
                using (var x = XImage.FromStream(() => new MemoryStream(data)))
                    c.Gfx.DrawImage(x, c.X0 + point.X, c.Y0 + point.Y, size.Width, size.Height);
            });
        }
    }
}
