// Stand-in for Aspose.Pdf, a paid library that is not used here: only the members that
// PICEditBat calls. It renders nothing itself: PdfViewer hands the bound file to the CUPS
// print system with lp, which turns it into what the printer takes.
using System;
using System.Diagnostics;
using System.Drawing.Printing;

namespace Aspose.Pdf
{
    public class License
    {
        // No licence is granted here: every key is refused.
        public void SetLicense(string licenseName)
        {
            throw new InvalidOperationException("Aspose.Pdf licence refused: " + licenseName);
        }
    }
}

namespace Aspose.Pdf.Facades
{
    public class PdfViewer
    {
        private string pdfFile;

        public bool AutoResize { get; set; }

        public bool AutoRotate { get; set; }

        public bool PrintAsImage { get; set; }

        public void BindPdf(string inputFile)
        {
            pdfFile = inputFile;
        }

        // Prints the bound file on the settings' printer; throws when lp refuses the job.
        public void PrintDocumentWithSettings(PrinterSettings printerSettings)
        {
            var info = new ProcessStartInfo("lp", string.Format("-d \"{0}\" {1}\"{2}\"", printerSettings.PrinterName, AutoResize ? "-o fit-to-page " : "", pdfFile))
            {
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            using (Process lp = Process.Start(info))
            {
                string error = lp.StandardError.ReadToEnd();
                lp.WaitForExit();
                if (lp.ExitCode != 0)
                {
                    throw new InvalidOperationException("lp failed: " + error);
                }
            }
        }

        public void Close()
        {
            pdfFile = null;
        }
    }
}
