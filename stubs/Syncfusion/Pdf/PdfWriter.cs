// Internal to the Syncfusion.Pdf stand-in (not a Syncfusion type): turns the recorded pages into a PDF with PdfSharpCore.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;
using PdfSharpCore.Drawing;
using PdfSharpCore.Fonts;
using PdfSharpCore.Utils;
using SixLabors.ImageSharp.PixelFormats;

namespace Syncfusion.Pdf.Graphics
{
    // Where drawing goes: a PdfSharpCore page, the origin of its client area and its bottom;
    // Continue() gives the client area of a new page added after it (for grids that do not fit).
    internal sealed class PdfCanvas
    {
        public XGraphics Gfx;
        public double X0, Y0, Bottom;
        public Func<PdfCanvas> Continue;
    }

    internal sealed class PdfWriter
    {
        readonly PdfDocument document;
        readonly PdfSharpCore.Pdf.PdfDocument output = new PdfSharpCore.Pdf.PdfDocument();
        readonly List<XGraphics> open = new List<XGraphics>();

        public PdfWriter(PdfDocument document)
        {
            this.document = document;
            Setup();
        }

        public void Write(PdfPage page)
        {
            var canvas = NewPage();
            foreach (var op in page.Graphics.Operations) op(canvas);
        }

        public void Save(Stream stream)
        {
            foreach (var g in open) g.Dispose();
            output.Save(stream, false);
        }

        // A new output page with the top template drawn; returns its client area.
        PdfCanvas NewPage()
        {
            var s = document.PageSettings;
            var p = output.AddPage();
            p.Width = XUnit.FromPoint(s.Width);
            p.Height = XUnit.FromPoint(PageHeight(s));
            var gfx = XGraphics.FromPdfPage(p);
            open.Add(gfx);
            var top = document.Template.Top;
            if (top != null)
            {
                var area = new PdfCanvas { Gfx = gfx, X0 = s.Margins.Left + top.Bounds.X, Y0 = s.Margins.Top + top.Bounds.Y, Bottom = s.Margins.Top + top.Bounds.Height };
                foreach (var op in top.Graphics.Operations) op(area);
            }
            return new PdfCanvas
            {
                Gfx = gfx,
                X0 = s.Margins.Left,
                Y0 = s.Margins.Top + (top?.Bounds.Height ?? 0),
                Bottom = PageHeight(s) - s.Margins.Bottom,
                Continue = NewPage,
            };
        }

        static double PageHeight(PdfPageSettings s) => s.Orientation == PdfPageOrientation.Landscape
            ? Math.Min(s.Size.Width, s.Size.Height) : Math.Max(s.Size.Width, s.Size.Height);

        // ---- fonts: the standard PDF fonts are stood in for by a sans-serif TrueType font of the machine ----

        static readonly object fontLock = new object();

        // PdfSharpCore's fonts and images come through these two hooks.
        static void Setup()
        {
            lock (fontLock)
            {
                if (!(GlobalFontSettings.FontResolver is SansResolver))
                    GlobalFontSettings.FontResolver = new SansResolver();
                if (ImageSource.ImageSourceImpl == null)
                    ImageSource.ImageSourceImpl = new ImageSharpImageSource<Rgba32>();
            }
        }

        public static XFont Font(string family, double size, bool bold)
        {
            Setup();
            return new XFont(family, size, bold ? XFontStyle.Bold : XFontStyle.Regular, new XPdfFontOptions(PdfSharpCore.Pdf.PdfFontEncoding.Unicode));
        }

        sealed class SansResolver : IFontResolver
        {
            static readonly string[] Dirs = { "/usr/share/fonts", "/usr/local/share/fonts", "/Library/Fonts", @"C:\Windows\Fonts" };
            static readonly string[] Regular = { "DejaVuSans.ttf", "LiberationSans-Regular.ttf", "Arial.ttf", "arial.ttf" };
            static readonly string[] Bold = { "DejaVuSans-Bold.ttf", "LiberationSans-Bold.ttf", "Arial Bold.ttf", "arialbd.ttf" };

            public string DefaultFontName => "Helvetica";

            /// <summary>
            /// Family and italic are ignored, so every standard face, Times and Courier included,
            /// becomes one sans-serif regular or bold file, unlike Syncfusion, whose standard fonts
            /// keep their own shapes.
            /// </summary>
            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic) =>
                new FontResolverInfo(isBold ? "sans-bold" : "sans-regular");

            /// <summary>
            /// Syncfusion draws its standard fonts without reading any font file, but here saving
            /// throws when none of the listed folders holds a .ttf file, and it falls back to the
            /// first .ttf found when no listed name matches.
            /// </summary>
            public byte[] GetFont(string faceName)
            {
                var names = faceName == "sans-bold" ? Bold.Concat(Regular) : Regular;
                var files = Dirs.Where(Directory.Exists)
                    .SelectMany(d => Directory.EnumerateFiles(d, "*.ttf", SearchOption.AllDirectories)).ToList();
                foreach (var name in names)
                {
                    var file = files.FirstOrDefault(f => string.Equals(Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase));
                    if (file != null) return File.ReadAllBytes(file);
                }
                if (files.Count > 0) return File.ReadAllBytes(files[0]);
                throw new InvalidOperationException("No TrueType font found on this machine to stand in for the standard PDF fonts.");
            }
        }
    }
}
