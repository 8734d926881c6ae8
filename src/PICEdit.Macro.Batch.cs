/*
 * A command-line batch tool that prints a PDF, deletes files by extension, or fills bookmarks in a
 * Word template and saves the result as .doc or PDF. Main chooses the operation from the first
 * argument and the argument count, after Initialize has loaded the Aspose licences. The edit path
 * runs in order: picEdit fills the bookmarks through bookMarkEdit, which pads text by its
 * Shift_JIS byte width using LenB. For non-.doc output, picEdit then saves a temporary .doc, and
 * createPDF converts it through Word automation. Afterwards picEdit kills any WINWORD processes
 * that were not running when it started.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using Aspose.Words;
using System.Drawing;
using System.Drawing.Printing;
using static Microsoft.Office.Interop.Word.WdAlertLevel;
using static Microsoft.Office.Interop.Word.WdSaveOptions;
using static Microsoft.Office.Interop.Word.WdExportOptimizeFor;
using static Microsoft.Office.Interop.Word.WdExportRange;
using static Microsoft.Office.Interop.Word.WdExportItem;
using static Microsoft.Office.Interop.Word.WdExportFormat;
using static Microsoft.Office.Interop.Word.WdExportCreateBookmarks;

namespace PICEditBat
{
    internal static class PICEditBat
    {
        /// <summary>
        /// The single-threaded apartment is set for the Word COM automation used by createPDF.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Length >= 1)
            {
                Initialize();

                // Only three or seven arguments select an operation, and the first argument must
                // be "0", "1" or "2". Any other combination exits without doing anything.
                switch (args.Length)
                {
                    case 3:
                        {
                            if (args[0].Trim() == "0")
                            {
                                printPdf(args[1].Trim(), args[2].Trim());
                            }

                            if (args[0].Trim() == "1")
                            {
                                deleteFileByExt(args[1].Trim(), args[2].Trim());
                            }

                            break;
                        }

                    case 7:
                        {
                            if (args[0].Trim() == "2")
                            {
                                string inpFilePath = args[1].Trim();
                                string outFilePath = args[2].Trim();
                                // The int result is not used here, and outFilePath is passed by
                                // reference but picEdit never reassigns it.
                                picEdit(inpFilePath, ref outFilePath, args[3].Trim(), args[4].Trim(), args[5].Trim(), args[6].Trim());
                            }

                            break;
                        }
                }
            }
        }

        public static void Initialize()
        {
            // Aspose.Words/Pdfのライセンス認証
            License aposeL_words = new License();
            // The licence file name is relative, so it is looked up by Aspose rather than at a
            // fixed path. This must run before any document is loaded.
            aposeL_words.SetLicense("Aspose.Total.lic");
            Aspose.Pdf.License aposeL_pdf = new Aspose.Pdf.License();
            aposeL_pdf.SetLicense("Aspose.Total.lic");
        }

        /// <summary>
        ///  FilePrint処理
        /// </summary>
        /// <param name="inpFilePath">印刷対象ファイル</param>
        /// <param name="printerName">プリンタ指定</param>
        /// <returns>0:正常終了,1:異常終了</returns>
        public static int printPdf(string inpFilePath, string printerName)
        {
            // The result is 0 when the file is missing as well as when printing succeeds, and 1
            // only when an exception is thrown.
            var ret = 0;

            try
            {
                // ファイルが存在しない場合は処理終了(正常終了)
                if (System.IO.File.Exists(inpFilePath))
                {
                    Aspose.Pdf.Facades.PdfViewer pdfViewer = new Aspose.Pdf.Facades.PdfViewer();
                    pdfViewer.BindPdf(inpFilePath);
                    // AutoResize and AutoRotate fit each page to the printer's paper, and
                    // PrintAsImage false sends vector output rather than rasterised pages.
                    pdfViewer.AutoResize = true;
                    pdfViewer.AutoRotate = true;
                    pdfViewer.PrintAsImage = false;

                    PrinterSettings printerSettings = new PrinterSettings();
                    printerSettings.PrinterName = printerName;
                    try
                    {
                        pdfViewer.PrintDocumentWithSettings(printerSettings);
                    }
                    finally
                    {
                        // The finally block releases the bound PDF even if printing throws, before
                        // the outer catch turns the failure into 1.
                        pdfViewer.Close();
                    }
                }
            }
            catch (Exception)
            {
                ret = 1;
            }

            return ret;
        }

        /// <summary>
        /// FileDelete処理
        ///     指定された拡張子
        /// </summary>
        /// <param name="delPath">削除対象フォルダ</param>
        /// <param name="delExt">削除対象拡張子</param>
        public static void deleteFileByExt(string delPath, string delExt)
        {
            try
            {
                if (Directory.Exists(delPath))
                {
                    // The pattern is built as "*." plus the extension, so delExt is given without
                    // a dot: "tmp" matches *.tmp.
                    var fileList = System.IO.Directory.GetFiles(delPath, "*." + delExt);
                    foreach (var fName in fileList)
                    {
                        var objInfo = new FileInfo(fName);
                        if ((objInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        {
                            // The read-only flag is cleared first because FileInfo.Delete fails on
                            // read-only files.
                            objInfo.Attributes = FileAttributes.Normal;
                        }
                        // An exception on any file ends the loop inside the try, so the files
                        // after it are not attempted, and nothing is reported.
                        objInfo.Delete();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 修正書き出し処理
        /// </summary>
        public static int picEdit(string inpFilePath, ref string outFilePath, string shipName, string pilotName1, string pilotName2, string pilotName3)
        {
            // Return codes are 0 for success, 1 for a missing input, 2 for any exception, and 4 if
            // a Word process survives. Code 4 overwrites the others.
            int ret = 0;
            // Word processes already running are the user's, and are left alone below.
            Process[] userWord = Process.GetProcessesByName("WINWORD");
            try
            {
                if (File.Exists(inpFilePath))
                {
                    // Documentの作成
                    Document doc = new Document(inpFilePath);
                    DocumentBuilder docBuilder = new DocumentBuilder(doc);

                    // A bookmark name missing from the template is skipped silently by
                    // bookMarkEdit.
                    bookMarkEdit(ref doc, ref docBuilder, "TotheMasterof", shipName);
                    bookMarkEdit(ref doc, ref docBuilder, "Pilot", pilotName1);
                    bookMarkEdit(ref doc, ref docBuilder, "SubPilot", pilotName2);
                    bookMarkEdit(ref doc, ref docBuilder, "ThirdPilot", pilotName3);

                    // 出力ファイル指定拡張子チェック
                    if (Path.GetExtension(outFilePath) == ".doc")
                    {
                        // The comparison is case-sensitive, so ".DOC" or ".docx" takes the PDF
                        // branch.
                        doc.Save(outFilePath);
                    }
                    else
                    {
                        // 一時ファイル作成
                        var tmpPath = Path.GetDirectoryName(outFilePath) + @"\" + Path.GetFileNameWithoutExtension(outFilePath) + ".doc";
                        // For C:\out\a.pdf this writes C:\out\a.doc. createPDF rebuilds the same
                        // path from outFilePath, so the two formulas must stay identical.
                        doc.Save(tmpPath);

                        docBuilder = null;
                        doc = null;
                        ret = createPDF(outFilePath);
                    }
                    docBuilder = null;
                    doc = null;
                }
                else
                {
                    ret = 1;
                }
            }
            catch (Exception)
            {
                ret = 2;
            }

            // プロセスの終了
            Process[] proc = Process.GetProcessesByName("WINWORD");
            // Only processes whose Id is absent from the snapshot taken at the start are killed.
            // These include the Word instance createPDF started, even when an exception skipped
            // its Quit call.
            foreach(var p in proc)
            {
                if (Array.Exists(userWord, u => u.Id == p.Id))
                {
                    continue;
                }
                try
                {
                    p.Kill();
                    // Each kill waits at most 10 seconds. A process still alive after that sets
                    // the result to 4.
                    p.WaitForExit(10000);
                }
                catch (Exception)
                {
                }
                if(!p.HasExited)
                {
                    //１本でも生残ったらNG
                    ret = 4;
                }
            }

            return ret;
        }
        private static int createPDF(string outFilePath)
        {
            int ret = 0;

            var tmpPath = Path.GetDirectoryName(outFilePath) + @"\" + Path.GetFileNameWithoutExtension(outFilePath) + ".doc";
            // A COM instance is created from the CLSID and cast to the Word application interface.
            // Its process is the one picEdit later kills if it remains.
            Microsoft.Office.Interop.Word._Application wordApp = (Microsoft.Office.Interop.Word._Application)Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));

            // アラート出力を止める
            wordApp.DisplayAlerts = wdAlertsNone;
            // アプリケーションを見えなくする
            wordApp.Visible = false;

            Microsoft.Office.Interop.Word.Documents docs = wordApp.Documents;
            Microsoft.Office.Interop.Word._Document doc = docs.Open(tmpPath);
            doc.Activate();

            // This exports the whole document's content as PDF, optimised for print, without
            // opening the PDF afterwards and without bookmarks.
            doc.ExportAsFixedFormat(outFilePath, wdExportFormatPDF, false, wdExportOptimizeForPrint, wdExportAllDocument, 1, 1, wdExportDocumentContent, false, true, wdExportCreateNoBookmarks, true, true, false, Missing.Value);

            docs.Close();
            // If any step above throws, Quit is never reached and the exception propagates to
            // picEdit, which returns 2.
            wordApp.Quit();

            return ret;
        }

        private static void bookMarkEdit(ref Document doc, ref DocumentBuilder docBuilder, string name, string destText)
        {
            // 指定した名前に対応するブックマークを取得
            Bookmark bookmark = doc.Range.Bookmarks[name];

            if(bookmark != null)
            {
                // The padding keeps the field's Shift_JIS byte width. For an old text "ABCDEFGH"
                // (8 bytes) and a new text of two full-width characters (4 bytes, length 2),
                // padSplit = 8 − 4 + 2 = 6. PadRight(6) then adds four spaces, giving 8 bytes.
                int padSplit = LenB(bookmark.Text) - LenB(destText) + destText.Length;
                if (padSplit < 0)
                {
                    // A new text wider than the old one would give a negative width, and PadRight
                    // throws on a negative width. With zero, the text is written unpadded.
                    padSplit = 0;
                }
                // 置き換え前のブックマークを削除
                bookmark.Text = "";

                // 指定したブックマークに移動、挿入
                docBuilder.MoveToBookmark(name);
                docBuilder.Font.Name = "ＭＳ 明朝";
                docBuilder.Font.Color = Color.Black;
                // The padded text is written at the bookmark position with the font and colour set
                // just above.
                docBuilder.Write(destText.PadRight(padSplit));
            }
        }

        private static int LenB(string stTarget)
        {
            // In Shift_JIS, half-width characters count as one byte and full-width characters as
            // two, which approximates the displayed width.
            return Encoding.GetEncoding("Shift_JIS").GetByteCount(stTarget);
        }

    }

}
