/*
 * Prints a PDF kept beside the test assembly through printPdf and polls the queue's output for the
 * page's marker; a missing PDF returns 0 and an unknown printer returns 1.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace PICEditBat.Tests
{
    // Prints on the CUPS queue PICEditTest, which .ci/run adds and which prints into QueueFile.
    public class PrintPdfTests
    {
        private const string QueueFile = "/tmp/PICEditTest.prn";
        private readonly string pdf = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "print.pdf");

        [Fact]
        public void PrintsThePdfOnTheQueue()
        {
            // Deleted first, so text left by an earlier run can't pass the check.
            File.Delete(QueueFile);

            Assert.Equal(0, PICEditBat.printPdf(pdf, "PICEditTest"));

            string printed = "";
            // Up to 60 polls half a second apart, about 30 seconds, since CUPS may finish the job
            // after lp returns.
            for (int i = 0; i < 60 && !printed.Contains("(PICEditBat test page)"); i++)
            {
                Thread.Sleep(500);
                printed = File.Exists(QueueFile) ? File.ReadAllText(QueueFile) : "";
            }
            Assert.Contains("(PICEditBat test page)", printed);
        }

        [Fact]
        public void MissingPdfIsSkippedAndUnknownPrinterFails()
        {
            Assert.Equal(0, PICEditBat.printPdf(pdf + ".missing", "PICEditTest"));
            Assert.Equal(1, PICEditBat.printPdf(pdf, "NoSuchPrinter"));
        }
    }
}
