// Stand-in for Syncfusion.Pdf (Syncfusion.Pdf.Portable): PdfDocument, its pages, page settings and page template.
// Pages record what is drawn on them; Save lays everything out and writes a real PDF through PdfSharpCore.
using System;
using System.Collections.Generic;
using System.IO;
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Pdf
{
    public enum PdfPageOrientation { Portrait, Landscape }

    public sealed class PdfPageSize
    {
        public static readonly SizeF A4 = new SizeF(595, 842);
    }

    public class PdfMargins
    {
        public float Left { get; set; } = 40;
        public float Top { get; set; } = 40;
        public float Right { get; set; } = 40;
        public float Bottom { get; set; } = 40;

        public float All
        {
            set { Left = Top = Right = Bottom = value; }
        }
    }

    public class PdfPageSettings
    {
        public SizeF Size { get; set; } = PdfPageSize.A4;
        public PdfPageOrientation Orientation { get; set; }
        public PdfMargins Margins { get; set; } = new PdfMargins();

        // The page's width and height in points, as the orientation turns them.
        public float Width => Orientation == PdfPageOrientation.Landscape ? Math.Max(Size.Width, Size.Height) : Math.Min(Size.Width, Size.Height);
        internal float Height => Orientation == PdfPageOrientation.Landscape ? Math.Min(Size.Width, Size.Height) : Math.Max(Size.Width, Size.Height);
    }

    // An area drawn on every page (Top: above the page's client area).
    public class PdfPageTemplateElement
    {
        public PdfPageTemplateElement(RectangleF bounds) { Bounds = bounds; }
        internal RectangleF Bounds { get; }
        public PdfGraphics Graphics { get; } = new PdfGraphics();
    }

    public class PdfDocumentTemplate
    {
        public PdfPageTemplateElement Top { get; set; }
    }

    public class PdfPage
    {
        internal PdfPage(PdfDocument document) { Document = document; }
        internal PdfDocument Document { get; }

        public PdfGraphics Graphics { get; } = new PdfGraphics();

        // The page less its margins and the document's top template.
        public SizeF GetClientSize()
        {
            var s = Document.PageSettings;
            float top = Document.Template.Top?.Bounds.Height ?? 0;
            return new SizeF(s.Width - s.Margins.Left - s.Margins.Right, s.Height - s.Margins.Top - s.Margins.Bottom - top);
        }
    }

    public class PdfDocumentPageCollection
    {
        readonly PdfDocument document;
        readonly List<PdfPage> pages = new List<PdfPage>();

        internal PdfDocumentPageCollection(PdfDocument document) { this.document = document; }

        public PdfPage this[int index] => pages[index];
        internal int Count => pages.Count;

        public PdfPage Add()
        {
            var page = new PdfPage(document);
            pages.Add(page);
            return page;
        }
    }

    public class PdfDocument
    {
        bool closed;

        public PdfDocument() { Pages = new PdfDocumentPageCollection(this); }

        public PdfPageSettings PageSettings { get; set; } = new PdfPageSettings();
        public PdfDocumentPageCollection Pages { get; }
        public PdfDocumentTemplate Template { get; set; } = new PdfDocumentTemplate();

        // Writes the document as PDF; a page whose grid runs past its bottom continues on pages added after it.
        public void Save(Stream stream)
        {
            if (closed) throw new ObjectDisposedException(nameof(PdfDocument));
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            var writer = new PdfWriter(this);
            for (int i = 0; i < Pages.Count; i++) writer.Write(Pages[i]);
            writer.Save(stream);
        }

        /// <summary>
        /// In this stub the argument is ignored and nothing is freed; the flag only makes a later
        /// Save throw, unlike Syncfusion, where Close(true) also disposes the document.
        /// </summary>
        public void Close(bool completely) => closed = true;
    }
}
