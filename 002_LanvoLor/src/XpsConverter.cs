/*
 * Opens the XPS file read-only and takes the fixed document at DocIndex. Each of its pages is
 * rendered to a 200 dpi PNG in memory and drawn over a whole PDF page of matching size. The PDF is
 * saved once, after the XPS is closed, and holds images only, with no selectable text.
 */
using System.IO;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace HorizonPDF.Xps
{
    /// <summary>
    /// Turns one document of an XPS file into a PDF: every page is drawn at 200 dpi and placed on
    /// a PDF page of the same size.
    /// </summary>
    public static class XpsConverter
    {
        public static void Convert(string XpsFileName, string PdfFileName, int DocIndex)
        {
            // Example: a page 816 units wide (8.5 inches) renders 816 × 200 / 96 = 1700 pixels
            // wide.
            const double Dpi = 200;
            PdfDocument Pdf = new PdfDocument();
            using (XpsDocument Xps = new XpsDocument(XpsFileName, FileAccess.Read))
            {
                // DocIndex counts from zero, and an index past the sequence's references throws.
                FixedDocument Doc = Xps.GetFixedDocumentSequence().References[DocIndex].GetDocument(false);
                DocumentPaginator Paginator = Doc.DocumentPaginator;
                for (int i = 0; i < Paginator.PageCount; i++)
                {
                    DocumentPage Page = Paginator.GetPage(i);
                    RenderTargetBitmap Bmp = new RenderTargetBitmap((int)(Page.Size.Width * Dpi / 96), (int)(Page.Size.Height * Dpi / 96),
                        Dpi, Dpi, System.Windows.Media.PixelFormats.Pbgra32);
                    Bmp.Render(Page.Visual);
                    PngBitmapEncoder Png = new PngBitmapEncoder();
                    Png.Frames.Add(BitmapFrame.Create(Bmp));
                    MemoryStream Ms = new MemoryStream();
                    Png.Save(Ms);
                    // Save leaves the stream at its end, so it is rewound before XImage reads it.
                    Ms.Position = 0;

                    // XPS measures in 1/96 inch, PDF in points (1/72 inch).
                    PdfPage PdfPg = Pdf.AddPage();
                    // Example: 816 units become 816 × 72 / 96 = 612 points, the same 8.5 inches.
                    PdfPg.Width = XUnit.FromPoint(Page.Size.Width * 72 / 96);
                    PdfPg.Height = XUnit.FromPoint(Page.Size.Height * 72 / 96);
                    using (XGraphics Gfx = XGraphics.FromPdfPage(PdfPg))
                        Gfx.DrawImage(XImage.FromStream(Ms), 0, 0, PdfPg.Width.Point, PdfPg.Height.Point);
                }
            }
            Pdf.Save(PdfFileName);
        }
    }
}
