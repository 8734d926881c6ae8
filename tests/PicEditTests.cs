/*
 * Runs picEdit on small .docx templates built in a per-test temporary directory and reads the
 * results back with DocumentFormat.OpenXml. Template writes one bookmarked ten-character paragraph
 * per name, and Paragraphs reopens an output from an in-memory copy. The tests expect 0 on
 * success, and 1 with no output for a missing template. They also expect padded fields in a set
 * font and black, an unchanged template, and a .doc saved beside a .pdf output.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Xunit;

namespace PICEditBat.Tests
{
    public class PicEditTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own directory.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        // A template with one paragraph per bookmark, each holding a 10-byte text.
        private string Template(params string[] bookmarks)
        {
            string path = Path.Combine(dir, "template.docx");
            using (var doc = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var body = new Body();
                for (int i = 0; i < bookmarks.Length; i++)
                {
                    body.Append(new Paragraph(new BookmarkStart { Name = bookmarks[i], Id = i.ToString() }, new Run(new Text("0123456789")), new BookmarkEnd { Id = i.ToString() }));
                }
                doc.AddMainDocumentPart().Document = new Document(body);
            }
            return path;
        }

        private static Paragraph[] Paragraphs(string path)
        {
            using (var doc = WordprocessingDocument.Open(new MemoryStream(File.ReadAllBytes(path)), false))
            {
                // Cloned because the package and its stream are disposed on return.
                return doc.MainDocumentPart.Document.Body.Elements<Paragraph>().Select(p => (Paragraph)p.CloneNode(true)).ToArray();
            }
        }

        [Fact]
        public void DocOutputFillsEachBookmarkPaddedToItsByteWidth()
        {
            string template = Template("TotheMasterof", "Pilot", "SubPilot");
            byte[] before = File.ReadAllBytes(template);
            string output = Path.Combine(dir, "out.doc");

            // Four values for three bookmarks, so the fourth shows up in no paragraph. Sato is
            // four bytes and gets six spaces to reach ten. The two kanji also get six, so each
            // counts as two bytes. The ship name is longer than ten and stays whole.
            int ret = PICEditBat.picEdit(template, ref output, "Sakura Maru No.8", "山田", "Sato", "Ito");

            Assert.Equal(0, ret);
            Paragraph[] paragraphs = Paragraphs(output);
            Assert.Equal(new[] { "Sakura Maru No.8", "山田      ", "Sato      " }, paragraphs.Select(p => p.InnerText));
            foreach (RunProperties props in paragraphs.Select(p => p.Descendants<Run>().Single().RunProperties))
            {
                Assert.Equal("ＭＳ 明朝", props.RunFonts.EastAsia.Value);
                Assert.Equal("000000", props.Color.Val.Value);
            }
            Assert.Equal(before, File.ReadAllBytes(template));
        }

        [Fact]
        public void LeavesAWordThatWasRunningBefore()
        {
            string word = Path.Combine(dir, "WINWORD");
            // A copy of sleep named WINWORD gives a process of that name that was running before
            // picEdit; the test expects it still alive afterwards.
            File.Copy("/bin/sleep", word);
            Process running = Process.Start(word, "60");
            string output = Path.Combine(dir, "out.doc");

            PICEditBat.picEdit(Template("TotheMasterof"), ref output, "Ship", "A", "B", "C");

            Assert.False(running.HasExited);
            running.Kill();
        }

        [Fact]
        public void MissingTemplateReturnsOneAndWritesNothing()
        {
            string output = Path.Combine(dir, "out.doc");

            Assert.Equal(1, PICEditBat.picEdit(Path.Combine(dir, "missing.docx"), ref output, "Ship", "A", "B", "C"));
            Assert.False(File.Exists(output));
        }

        [Fact]
        public void PdfOutputFirstSavesTheFilledDocBesideIt()
        {
            string output = Path.Combine(dir, "out.pdf");

            PICEditBat.picEdit(Template("TotheMasterof"), ref output, "Ship", "A", "B", "C");

            Assert.Equal("Ship      ", Paragraphs(Path.Combine(dir, "out.doc")).Single().InnerText);
        }
    }
}
