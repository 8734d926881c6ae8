// Stand-in for Aspose.Words, a paid library that is not used here: only the members that
// PICEditBat calls, working on WordprocessingML (.docx format) through DocumentFormat.OpenXml.
// It reads no binary .doc file, and Save writes the .docx format whatever the extension.
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    public class License
    {
        // No licence is granted here: every key is refused.
        public void SetLicense(string licenseName)
        {
            throw new InvalidOperationException("Aspose.Words licence refused: " + licenseName);
        }
    }

    public class Document
    {
        private readonly MemoryStream stream = new MemoryStream();
        private readonly WordprocessingDocument package;

        public Document(string fileName)
        {
            // Works on a copy in memory, so the file itself is never changed.
            byte[] bytes = File.ReadAllBytes(fileName);
            stream.Write(bytes, 0, bytes.Length);
            package = WordprocessingDocument.Open(stream, true);
            Range = new Range(this);
        }

        public Range Range { get; }

        internal Body Body => package.MainDocumentPart.Document.Body;

        public void Save(string fileName)
        {
            package.Save();
            File.WriteAllBytes(fileName, stream.ToArray());
        }
    }

    public class Range
    {
        internal Range(Document doc)
        {
            Bookmarks = new BookmarkCollection(doc);
        }

        public BookmarkCollection Bookmarks { get; }
    }

    public class BookmarkCollection
    {
        private readonly Document doc;

        internal BookmarkCollection(Document doc)
        {
            this.doc = doc;
        }

        // The bookmark of that name, or null when the document has none.
        public Bookmark this[string name]
        {
            get
            {
                BookmarkStart start = doc.Body.Descendants<BookmarkStart>().FirstOrDefault(b => b.Name == name);
                return start == null ? null : new Bookmark(doc, start);
            }
        }
    }

    public class Bookmark
    {
        private readonly Document doc;
        internal readonly BookmarkStart Start;

        internal Bookmark(Document doc, BookmarkStart start)
        {
            this.doc = doc;
            Start = start;
        }

        // The text between the bookmark's start and its end.
        public string Text
        {
            get
            {
                return string.Concat(Inside().OfType<Text>().Select(t => t.Text));
            }
            set
            {
                foreach (Run run in Inside().OfType<Run>().ToList())
                {
                    run.Remove();
                }
                if (!string.IsNullOrEmpty(value))
                {
                    Start.InsertAfterSelf(new Run(new Text(value) { Space = SpaceProcessingModeValues.Preserve }));
                }
            }
        }

        private IEnumerable<OpenXmlElement> Inside()
        {
            return doc.Body.Descendants().SkipWhile(e => e != Start).Skip(1)
                .TakeWhile(e => !(e is BookmarkEnd end && end.Id == Start.Id));
        }
    }

    public class Font
    {
        public string Name { get; set; }

        public System.Drawing.Color Color { get; set; }
    }

    public class DocumentBuilder
    {
        private readonly Document doc;
        private OpenXmlElement cursor;

        public DocumentBuilder(Document doc)
        {
            this.doc = doc;
        }

        public Font Font { get; } = new Font();

        // Puts the cursor just inside the bookmark's start.
        public bool MoveToBookmark(string bookmarkName)
        {
            Bookmark bookmark = doc.Range.Bookmarks[bookmarkName];
            cursor = bookmark?.Start;
            return bookmark != null;
        }

        // Writes the text at the cursor in the builder's font name and colour.
        public void Write(string text)
        {
            var runFonts = new RunFonts { Ascii = Font.Name, HighAnsi = Font.Name, EastAsia = Font.Name };
            var color = new Color { Val = string.Format("{0:X2}{1:X2}{2:X2}", Font.Color.R, Font.Color.G, Font.Color.B) };
            var run = new Run(new RunProperties(runFonts, color), new Text(text) { Space = SpaceProcessingModeValues.Preserve });
            cursor = cursor.InsertAfterSelf(run);
        }
    }
}
