// Plain stand-in for the Stimulsoft report engine: it keeps the template and the data it is given
// and exports a PDF document of one blank page (PDFsharp); no report is laid out.
using System.Collections.Generic;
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
        private readonly Dictionary<string, object> _data = new Dictionary<string, object>();
        private byte[] _template;
        private bool _rendered;

        public void RegData(string name, object value)
        {
            _data[name] = value;
        }

        public void Load(byte[] template)
        {
            _template = template;
        }

        public void Render()
        {
            _rendered = true;
        }

        public void ExportDocument(StiExportFormat format, Stream stream, StiPdfExportSettings settings)
        {
            var document = new PdfDocument();
            document.AddPage();
            document.Save(stream, false);
        }
    }
}
