// Plain stand-in for the Stimulsoft report engine: it takes the template and the data and exports a
// PDF document of one blank page (PDFsharp); no report is laid out.
using System.IO;
using PdfSharp.Pdf;
using Stimulsoft.Report.Export;

namespace Stimulsoft.Report.Export
{
    public class StiPdfExportSettings
    {
        public float ImageResolution { get; set; }
    }
}

namespace Stimulsoft.Report
{
    public enum StiExportFormat
    {
        Pdf
    }

    public class StiReport
    {
        public void RegData(string name, object value)
        {
        }

        public void Load(byte[] template)
        {
        }

        public void Render()
        {
        }

        public void ExportDocument(StiExportFormat format, Stream stream, StiPdfExportSettings settings)
        {
            var document = new PdfDocument();
            document.AddPage();
            document.Save(stream, false);
        }
    }
}
