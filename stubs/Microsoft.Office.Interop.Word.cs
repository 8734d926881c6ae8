// Stand-in for Microsoft.Office.Interop.Word, Word's interop assembly, which is not served:
// only the enums, members and interfaces that PICEditBat uses. Nothing here implements them,
// because Word itself can't start here (there is no COM).
namespace Microsoft.Office.Interop.Word
{
    public enum WdAlertLevel
    {
        wdAlertsNone = 0,
    }

    public enum WdSaveOptions
    {
    }

    public enum WdExportOptimizeFor
    {
        wdExportOptimizeForPrint = 0,
    }

    public enum WdExportRange
    {
        wdExportAllDocument = 0,
    }

    public enum WdExportItem
    {
        wdExportDocumentContent = 0,
    }

    public enum WdExportFormat
    {
        wdExportFormatPDF = 17,
    }

    public enum WdExportCreateBookmarks
    {
        wdExportCreateNoBookmarks = 0,
    }

    public interface _Application
    {
        WdAlertLevel DisplayAlerts { get; set; }

        bool Visible { get; set; }

        Documents Documents { get; }

        void Quit();
    }

    public interface Documents
    {
        _Document Open(string FileName);

        void Close();
    }

    public interface _Document
    {
        void Activate();

        void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport, WdExportOptimizeFor OptimizeFor, WdExportRange Range, int From, int To, WdExportItem Item, bool IncludeDocProps, bool KeepIRM, WdExportCreateBookmarks CreateBookmarks, bool DocStructureTags, bool BitmapMissingFonts, bool UseISO19005_1, object FixedFormatExtClassPtr);
    }
}
