// Stand-in for WebSupergoo.ABCpdf10, which no registry serves. Only the members that
// MainWindow calls are here; reading and rendering are handed on to Docnet.Core (PDFium).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Docnet.Core;
using Docnet.Core.Converters;
using Docnet.Core.Models;

namespace WebSupergoo.ABCpdf10
{
    public class Doc
    {
        byte[] data;
        SizeF[] pages = new SizeF[0];

        public Doc()
        {
            Rect = new XRect();
            Rendering = new XRendering(this);
        }

        public XRect Rect { get; private set; }
        public XRendering Rendering { get; private set; }
        public int PageCount { get { return pages.Length; } }
        /// <summary>1-based, as in ABCpdf.</summary>
        public int PageNumber { get; set; }

        /// <summary>The current page's area in points.</summary>
        public XRect CropBox
        {
            get
            {
                SizeF size = pages[PageNumber - 1];
                // The origin is always 0 0 and the sizes are PDFium's whole-pixel page sizes at
                // scale 1, whereas ABCpdf's CropBox gives the page's own crop box coordinates.
                return new XRect { String = String.Format("0 0 {0} {1}", size.Width, size.Height) };
            }
        }

        public void Read(string path)
        {
            try
            {
                byte[] bytes = File.ReadAllBytes(path);
                // At scale 1 a page's pixel size is its size in points.
                using (var reader = DocLib.Instance.GetDocReader(bytes, new PageDimensions(1d)))
                {
                    var sizes = new SizeF[reader.GetPageCount()];
                    for (int i = 0; i < sizes.Length; i++)
                        using (var page = reader.GetPageReader(i))
                            sizes[i] = new SizeF(page.GetPageWidth(), page.GetPageHeight());
                    data = bytes;
                    pages = sizes;
                    PageNumber = 1;
                }
            }
            catch (Exception e)
            {
                throw new Internal.PDFException("Unable to read the document. " + e.Message, e);
            }
        }

        internal Bitmap Render(double dpi, RenderFlags flags)
        {
            using (var reader = DocLib.Instance.GetDocReader(data, new PageDimensions(dpi / 72d)))
            using (var page = reader.GetPageReader(PageNumber - 1))
            {
                int width = page.GetPageWidth(), height = page.GetPageHeight();
                // BGRA bytes, with the transparent background made white.
                byte[] bgra = page.GetImage(new NaiveTransparencyRemover(), flags);
                Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                for (int y = 0; y < height; y++)
                    Marshal.Copy(bgra, y * width * 4, bits.Scan0 + y * bits.Stride, width * 4);
                bitmap.UnlockBits(bits);
                return bitmap;
            }
        }
    }

    /// <summary>
    /// Only the string as set is kept here, whereas ABCpdf's XRect also parses it into separate
    /// coordinates.
    /// </summary>
    public class XRect
    {
        /// <summary>"left bottom right top" in points.</summary>
        public string String { get; set; }
    }

    public class XRendering
    {
        readonly Doc doc;

        internal XRendering(Doc doc)
        {
            this.doc = doc;
            DotsPerInch = 72;
            AntiAliasImages = true;
        }

        public double DotsPerInch { get; set; }
        public bool DrawAnnotations { get; set; }
        public bool AntiAliasImages { get; set; }

        /// <summary>Renders the current page at DotsPerInch.</summary>
        public Bitmap GetBitmap()
        {
            RenderFlags flags = 0;
            if (DrawAnnotations) { flags |= RenderFlags.RenderAnnotations; }
            if (!AntiAliasImages) { flags |= RenderFlags.DisableImageAntialiasing; }
            return doc.Render(DotsPerInch, flags);
        }
    }
}

namespace WebSupergoo.ABCpdf10.Internal
{
    public class PDFException : Exception
    {
        public PDFException(string message, Exception inner) : base(message, inner) { }
    }
}
