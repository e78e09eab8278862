// Stand-in for Microsoft Word's object model (Microsoft.Office.Interop.Word): Word is a host program
// that cannot run here. An in-memory document whose text is one string in Word's form (paragraphs end
// in \r, table cells and rows in \r\a, \v line break, \f page break), with live ranges that follow
// edits, bookmarks, and shading and font size kept per character. A .docx is read and written through
// NPOI (paragraphs and table cells), any other file as UTF-8 lines.
using NPOI.OpenXmlFormats.Wordprocessing;
using NPOI.XWPF.UserModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Word
{
    public enum WdColor { wdColorAutomatic = -16777216, wdColorBlack = 0, wdUndefined = 9999999 }
    public enum WdInformation { wdActiveEndPageNumber = 3, wdFirstCharacterLineNumber = 10 }
    public enum WdListType { wdListNoNumbering = 0, wdListBullet = 2 }
    public enum WdProtectionType { wdNoProtection = -1, wdAllowOnlyRevisions = 0, wdAllowOnlyComments = 1, wdAllowOnlyFormFields = 2, wdAllowOnlyReading = 3 }
    public enum WdGoToItem { wdGoToBookmark = -1 }
    public enum WdSaveFormat { wdFormatXMLDocument = 12 }
    public enum WdSaveOptions { wdDoNotSaveChanges = 0, wdSaveChanges = -1 }

    public delegate void ApplicationEvents4_DocumentOpenEventHandler(Document Doc);
    public delegate void ApplicationEvents4_DocumentChangeEventHandler();
    public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler(Document Doc, ref bool Cancel);
    public delegate void ApplicationEvents4_WindowSelectionChangeEventHandler(Selection Sel);

    public interface _Application
    {
        Documents Documents { get; }
        void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public interface _Document
    {
        void SaveAs2(ref object FileName, object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks, ref object CompatibilityMode);
        void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public class Application : _Application
    {
        internal Document active;

        public Application()
        {
            Documents = new Documents(this);
        }

        /// <summary>The host's name; WPS answers with its own.</summary>
        public string Name { get; set; } = "Microsoft Word";
        public Documents Documents { get; }
        public Document ActiveDocument => active ?? throw new COMException("This command is not available because no document is open.");
        public Window ActiveWindow => ActiveDocument.ActiveWindow;
        public Selection Selection => ActiveWindow.Selection;

        public event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
        public event ApplicationEvents4_DocumentChangeEventHandler DocumentChange;
        public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        public event ApplicationEvents4_WindowSelectionChangeEventHandler WindowSelectionChange;

        internal void RaiseOpen(Document doc)
        {
            DocumentOpen?.Invoke(doc);
            DocumentChange?.Invoke();
        }

        internal void RaiseChange() => DocumentChange?.Invoke();

        internal bool RaiseBeforeClose(Document doc)
        {
            bool cancel = false;
            DocumentBeforeClose?.Invoke(doc, ref cancel);
            return cancel;
        }

        internal void RaiseSelectionChange(Selection sel) => WindowSelectionChange?.Invoke(sel);

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            foreach (var doc in Documents.ToList())
            {
                doc.Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
            }
        }
    }

    public class Documents : IEnumerable<Document>
    {
        private readonly Application app;
        internal readonly List<Document> list = new List<Document>();

        internal Documents(Application app)
        {
            this.app = app;
        }

        public int Count => list.Count;
        public Document this[int index] => list[index - 1];

        /// <summary>Opens a file as the active document and raises DocumentOpen and DocumentChange.</summary>
        public Document Open(string fileName)
        {
            var doc = new Document(app, Path.GetFullPath(fileName));
            list.Add(doc);
            app.active = doc;
            app.RaiseOpen(doc);
            return doc;
        }

        /// <summary>
        /// Only FileName is used here. ReadOnly, Visible, the passwords and the other arguments are
        /// ignored, while Word honors them.
        /// </summary>
        public Document OpenNoRepairDialog(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles, ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog)
        {
            return Open((string)FileName);
        }

        public IEnumerator<Document> GetEnumerator() => list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Window
    {
        internal Window(Document doc)
        {
            Document = doc;
            Selection = new Selection(doc);
        }

        public Document Document { get; }
        public Selection Selection { get; }
    }

    public class Document : _Document
    {
        internal const float DefaultSize = 10.5f;
        private readonly StringBuilder text = new StringBuilder();
        private string cache;
        private List<(int, int)> spans;
        internal readonly List<int> shading = new List<int>(), foreground = new List<int>();
        internal readonly List<float> sizes = new List<float>();
        private readonly List<WeakReference<Range>> live = new List<WeakReference<Range>>();
        internal readonly List<Range> tables = new List<Range>(), lists = new List<Range>();
        internal readonly List<Bookmark> marks = new List<Bookmark>();

        internal Document(Application app, string fullName)
        {
            Application = app;
            FullName = fullName;
            ActiveWindow = new Window(this);
            // A missing file leaves the text empty here, so Open yields a document holding one
            // paragraph mark. Word fails to open a file that does not exist.
            if (File.Exists(fullName))
            {
                Load();
            }
            if (text.Length == 0 || text[text.Length - 1] != '\r')
            {
                Append("\r");
            }
            Saved = true;
        }

        public Application Application { get; }
        public string FullName { get; private set; }
        public string Name => Path.GetFileName(FullName);
        public bool Saved { get; set; }
        /// <summary>
        /// This is settable here and nothing checks it. In Word it is read-only and changed through
        /// Protect and Unprotect.
        /// </summary>
        public WdProtectionType ProtectionType { get; set; } = WdProtectionType.wdNoProtection;
        public Window ActiveWindow { get; }
        /// <summary>Grows at every change of text or format, so a view knows when to draw again.</summary>
        public int Version { get; private set; }

        internal string Str => cache ??= text.ToString();

        public Range Content => Range();
        public Range Range() => new Range(this, 0, text.Length);
        public Range Range(int Start, int End) => new Range(this, Start, End);
        public Range Range(ref object Start, ref object End)
        {
            return new Range(this, Start is int s ? s : 0, End is int e ? e : text.Length);
        }

        public Paragraphs Paragraphs => Content.Paragraphs;
        public Sections Sections => new Sections(this);
        public Counter Tables => new Counter(tables.Count);
        public Counter Words => new Counter(Regex.Matches(Str, @"[A-Za-z0-9_']+|[^\s\a]").Count);
        public Counter Characters => new Counter(text.Length);
        public Bookmarks Bookmarks => new Bookmarks(this, null);

        public void Activate()
        {
            Application.active = this;
            Application.RaiseChange();
        }

        internal void Track(Range range) => live.Add(new WeakReference<Range>(range));

        internal void Changed()
        {
            cache = null;
            spans = null;
            Saved = false;
            Version++;
        }

        /// <summary>Replaces the text of a range; later positions, bookmarks and formatting shift with it.</summary>
        internal void Replace(Range range, string value)
        {
            int s = range.Start, e = range.End, n = value.Length;
            int from = s < e ? s : Math.Max(0, s - 1);
            bool any = from < text.Length;
            text.Remove(s, e - s).Insert(s, value);
            Splice(shading, s, e, n, any ? shading[from] : (int)WdColor.wdColorAutomatic);
            Splice(foreground, s, e, n, any ? foreground[from] : (int)WdColor.wdColorAutomatic);
            Splice(sizes, s, e, n, any ? sizes[from] : DefaultSize);
            live.RemoveAll(w => !w.TryGetTarget(out _));
            foreach (var w in live)
            {
                if (w.TryGetTarget(out var r) && r != range)
                {
                    bool point = s == e, empty = r.Start == r.End;
                    r.Start = Shift(r.Start, s, e, n, point);
                    r.End = Math.Max(r.Start, Shift(r.End, s, e, n, point && empty));
                }
            }
            range.Start = s;
            range.End = s + n;
            Changed();
        }

        private static int Shift(int p, int s, int e, int n, bool moveAtPoint)
        {
            if (p < s || (p == s && !moveAtPoint))
            {
                return p;
            }
            return p >= e && p > s ? p + n - (e - s) : s + n;
        }

        private static void Splice<T>(List<T> list, int s, int e, int n, T value)
        {
            list.RemoveRange(s, e - s);
            list.InsertRange(s, Enumerable.Repeat(value, n));
        }

        private void Append(string value)
        {
            text.Append(value);
            shading.AddRange(Enumerable.Repeat((int)WdColor.wdColorAutomatic, value.Length));
            foreground.AddRange(Enumerable.Repeat((int)WdColor.wdColorAutomatic, value.Length));
            sizes.AddRange(Enumerable.Repeat(DefaultSize, value.Length));
            cache = null;
            spans = null;
        }

        /// <summary>(start, end) of every paragraph: each ends after \r, or after \r\a in a table.</summary>
        internal List<(int, int)> ParagraphSpans()
        {
            if (spans != null)
            {
                return spans;
            }
            spans = new List<(int, int)>();
            string t = Str;
            int start = 0;
            for (int i = 0; i < t.Length; i++)
            {
                if (t[i] == '\r')
                {
                    int end = i + 1 < t.Length && t[i + 1] == '\a' ? i + 2 : i + 1;
                    spans.Add((start, end));
                    start = end;
                    i = end - 1;
                }
            }
            if (start < t.Length)
            {
                spans.Add((start, t.Length));
            }
            return spans;
        }

        /// <summary>
        /// Only .docx is parsed; any other file, whatever its format, is read as UTF-8 lines. From
        /// a .docx only text, page and line breaks, tabs, bookmarks, shading, font size and which
        /// paragraphs carry numbering are kept. Word opens many formats with all their content.
        /// </summary>
        private void Load()
        {
            if (!FullName.EndsWith(".docx", StringComparison.OrdinalIgnoreCase))
            {
                foreach (var line in File.ReadAllLines(FullName, Encoding.UTF8))
                {
                    Append(line + "\r");
                }
                return;
            }
            using (var fs = new FileStream(FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var docx = new XWPFDocument(fs);
                var opened = new Dictionary<string, (string, int)>();
                foreach (var element in docx.BodyElements)
                {
                    if (element is XWPFParagraph p)
                    {
                        int start = text.Length;
                        Append(p.IsPageBreak ? "\f" : "");
                        if (!ReadRuns(p, opened))
                        {
                            Append(p.ParagraphText.Replace('\n', '\v'));
                        }
                        Append("\r");
                        if (p.GetNumID() != null)
                        {
                            lists.Add(new Range(this, start, text.Length));
                        }
                    }
                    else if (element is XWPFTable table)
                    {
                        int start = text.Length;
                        foreach (var row in table.Rows)
                        {
                            foreach (var cell in row.GetTableCells())
                            {
                                Append(string.Join("\r", cell.Paragraphs.Select(x => x.ParagraphText)) + "\r\a");
                            }
                            Append("\r\a");
                        }
                        tables.Add(new Range(this, start, text.Length));
                    }
                    else if (element is XWPFSDT sdt)
                    {
                        foreach (var line in sdt.Content.Text.Split('\n'))
                        {
                            Append(line + "\r");
                        }
                    }
                }
            }
        }

        /// <summary>Writes paragraphs and tables to a .docx through NPOI.</summary>
        private void WriteDocx(string path)
        {
            var docx = new XWPFDocument();
            foreach (var (s, e) in ParagraphSpans())
            {
                var table = tables.FirstOrDefault(t => t.Start <= s && s < t.End);
                if (table == null)
                {
                    WriteParagraph(docx.CreateParagraph(), s, Str[e - 1] == '\r' ? e - 1 : e);
                }
                else if (table.Start == s)
                {
                    WriteTable(docx, table.Text);
                }
            }
            using (var fs = File.Create(path))
            {
                docx.Write(fs);
            }
        }

        /// <summary>Reads a paragraph run by run with its bookmarks, shading and font sizes; false when its runs don't hold all its text.</summary>
        private bool ReadRuns(XWPFParagraph p, Dictionary<string, (string, int)> opened)
        {
            var runs = p.GetCTP().Items.OfType<CT_R>().ToList();
            var texts = runs.Select(r => string.Concat(r.Items.Cast<object>().Zip(r.ItemsElementName, (item, kind) =>
                item is CT_Text t ? t.Value : item is CT_Br br ? (br.type == ST_BrType.page ? "\f" : "\v") : kind == RunItemsChoiceType.tab ? "\t" : ""))).ToList();
            if (string.Concat(texts).Replace('\f', '\n').Replace('\v', '\n') != p.ParagraphText)
            {
                return false;
            }
            foreach (var item in p.GetCTP().Items)
            {
                if (item is CT_Bookmark b)
                {
                    opened[b.id] = (b.name, text.Length);
                }
                else if (item is CT_MarkupRange end && opened.TryGetValue(end.id, out var mark))
                {
                    marks.Add(new Bookmark(this, mark.Item1, new Range(this, mark.Item2, text.Length)));
                    opened.Remove(end.id);
                }
                else if (item is CT_R run)
                {
                    int start = text.Length;
                    Append(texts[runs.IndexOf(run)]);
                    var fill = run.rPr?.shd?.fill;
                    double size = new XWPFRun(run, p).FontSize;
                    for (int i = start; i < text.Length; i++)
                    {
                        if (fill != null && fill != "auto")
                        {
                            shading[i] = ColorTranslator.ToOle(ColorTranslator.FromHtml("#" + fill));
                        }
                        if (size > 0)
                        {
                            sizes[i] = (float)size;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>Writes the text [s, e) as runs cut where shading or size change, with the bookmarks that start or end in it.</summary>
        private void WriteParagraph(XWPFParagraph paragraph, int s, int e)
        {
            var ctp = paragraph.GetCTP();
            var cuts = new SortedSet<int> { s, e };
            foreach (var mark in marks)
            {
                cuts.Add(Math.Min(Math.Max(mark.Range.Start, s), e));
                cuts.Add(Math.Min(Math.Max(mark.Range.End, s), e));
            }
            for (int i = s + 1; i < e; i++)
            {
                if (shading[i] != shading[i - 1] || sizes[i] != sizes[i - 1])
                {
                    cuts.Add(i);
                }
            }
            var points = cuts.ToList();
            for (int k = 0; k < points.Count; k++)
            {
                int p = points[k];
                for (int id = 0; id < marks.Count; id++)
                {
                    var range = marks[id].Range;
                    if (range.End == p && range.Start < p)
                    {
                        ctp.AddNewBookmarkEnd().id = id.ToString();
                    }
                    if (range.Start == p)
                    {
                        var start = ctp.AddNewBookmarkStart();
                        start.id = id.ToString();
                        start.name = marks[id].Name;
                        if (range.End == p)
                        {
                            ctp.AddNewBookmarkEnd().id = id.ToString();
                        }
                    }
                }
                if (k + 1 < points.Count)
                {
                    WriteRuns(paragraph, Str.Substring(p, points[k + 1] - p), shading[p], sizes[p]);
                }
            }
        }

        private static void WriteRuns(XWPFParagraph paragraph, string value, int shade, float size)
        {
            var pages = value.Split('\f');
            for (int i = 0; i < pages.Length; i++)
            {
                var lines = pages[i].Split('\v');
                for (int j = 0; j < lines.Length; j++)
                {
                    var run = paragraph.CreateRun();
                    if (i > 0 && j == 0)
                    {
                        run.AddBreak(BreakType.PAGE);
                    }
                    else if (j > 0)
                    {
                        run.AddBreak();
                    }
                    run.SetText(lines[j]);
                    if (shade != (int)WdColor.wdColorAutomatic)
                    {
                        var shd = run.GetCTR().AddNewRPr().AddNewShd();
                        shd.val = ST_Shd.clear;
                        shd.fill = ColorTranslator.ToHtml(ColorTranslator.FromOle(shade)).TrimStart('#');
                    }
                    if (size != DefaultSize)
                    {
                        run.FontSize = size;
                    }
                }
            }
        }

        private static void WriteTable(XWPFDocument docx, string value)
        {
            var rows = value.Split(new[] { "\r\a\r\a" }, StringSplitOptions.RemoveEmptyEntries);
            var table = docx.CreateTable(rows.Length, 1);
            for (int r = 0; r < rows.Length; r++)
            {
                var cells = rows[r].Split(new[] { "\r\a" }, StringSplitOptions.None);
                var row = table.GetRow(r);
                for (int c = 0; c < cells.Length; c++)
                {
                    var cell = row.GetCell(c) ?? row.AddNewTableCell();
                    var parts = cells[c].Split('\r');
                    cell.Paragraphs[0].CreateRun().SetText(parts[0]);
                    foreach (var part in parts.Skip(1))
                    {
                        cell.AddParagraph().CreateRun().SetText(part);
                    }
                }
            }
        }

        /// <summary>
        /// At most what Load keeps is written, and list numbering and formatting inside tables are
        /// lost. A file that is not .docx gets plain UTF-8 text with each cell or row end turned
        /// into a tab. Word saves in the file's own format with all its formatting.
        /// </summary>
        public void Save()
        {
            if (FullName.EndsWith(".docx", StringComparison.OrdinalIgnoreCase))
            {
                WriteDocx(FullName);
            }
            else
            {
                File.WriteAllText(FullName, Str.Replace("\r\a", "\t").Replace("\r", Environment.NewLine).Replace('\v', '\n'), new UTF8Encoding(false));
            }
            Saved = true;
        }

        /// <summary>
        /// Only FileName and FileFormat are used. Any format but wdFormatXMLDocument falls back to
        /// Save, which picks the format by the file's extension. Word writes the requested format
        /// and honors the other arguments.
        /// </summary>
        public void SaveAs2(ref object FileName, object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks, ref object CompatibilityMode)
        {
            FullName = Path.GetFullPath((string)FileName);
            if (FileFormat is WdSaveFormat.wdFormatXMLDocument)
            {
                WriteDocx(FullName);
                Saved = true;
                return;
            }
            Save();
        }

        /// <summary>
        /// Any SaveChanges value other than wdSaveChanges closes without saving, an omitted one
        /// included. Word prompts when the argument is omitted and the document has unsaved
        /// changes.
        /// </summary>
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            if (Application.RaiseBeforeClose(this))
            {
                return;
            }
            if (SaveChanges is WdSaveOptions.wdSaveChanges)
            {
                Save();
            }
            Application.Documents.list.Remove(this);
            if (Application.active == this)
            {
                Application.active = Application.Documents.list.LastOrDefault();
                if (Application.active != null)
                {
                    Application.RaiseChange();
                }
            }
        }

        internal void Select(int start, int end)
        {
            var range = ActiveWindow.Selection.range;
            range.Start = start;
            range.End = end;
            Application.RaiseSelectionChange(ActiveWindow.Selection);
        }
    }

    /// <summary>A live span of a document: it moves and grows with edits made before or inside it.</summary>
    public class Range
    {
        internal readonly Document doc;

        internal Range(Document doc, int start, int end)
        {
            this.doc = doc;
            int length = doc.Str.Length;
            Start = Math.Max(0, Math.Min(Math.Min(start, end), length));
            End = Math.Max(Start, Math.Min(Math.Max(start, end), length));
            doc.Track(this);
        }

        public int Start { get; set; }
        public int End { get; set; }
        public Document Document => doc;

        public string Text
        {
            get => doc.Str.Substring(Start, End - Start);
            set => doc.Replace(this, value ?? "");
        }

        public Paragraphs Paragraphs => new Paragraphs(doc, Start, End);
        public Sentences Sentences => new Sentences(this);
        public Counter Tables => new Counter(doc.tables.Count(t => Overlaps(t.Start, t.End)));
        /// <summary>
        /// Footnotes and Endnotes always count 0 here; Word counts the notes in the range.
        /// </summary>
        public Counter Footnotes => new Counter(0);
        public Counter Endnotes => new Counter(0);
        /// <summary>
        /// Only wdListBullet or wdListNoNumbering come back here, so a numbered list from a .docx
        /// also reports wdListBullet. Word names the actual list type.
        /// </summary>
        public ListFormat ListFormat => new ListFormat(doc.lists.Any(l => l.Start <= Start && Start < l.End) ? WdListType.wdListBullet : WdListType.wdListNoNumbering);
        public Font Font => new Font(this);
        public Shading Shading => new Shading(this);
        public Find Find { get; } = new Find();
        public Information Information => new Information(this);
        public Bookmarks Bookmarks => new Bookmarks(doc, b => b.Range.Start <= Start && End <= b.Range.End);

        internal bool Overlaps(int start, int end) => Start == End ? start <= Start && Start < end : start < End && Start < end;

        public void Select() => doc.Select(Start, End);

        /// <summary>A per-character value of the range, or wdUndefined when it is mixed.</summary>
        internal T Get<T>(List<T> values, T undefined)
        {
            if (values.Count == 0)
            {
                return undefined;
            }
            if (Start == End)
            {
                return values[Math.Min(Start, values.Count - 1)];
            }
            var first = values[Start];
            for (int i = Start + 1; i < End; i++)
            {
                if (!values[i].Equals(first))
                {
                    return undefined;
                }
            }
            return first;
        }

        internal void Set<T>(List<T> values, T value)
        {
            for (int i = Start; i < End; i++)
            {
                values[i] = value;
            }
            doc.Changed();
        }
    }

    /// <summary>
    /// This stands for Word collections of which only Count is kept; their items cannot be reached
    /// here.
    /// </summary>
    public class Counter
    {
        internal Counter(int count)
        {
            Count = count;
        }

        public int Count { get; }
    }

    public class Paragraph
    {
        internal Paragraph(Range range)
        {
            Range = range;
        }

        public Range Range { get; }
    }

    public class Paragraphs : IEnumerable<Paragraph>
    {
        private readonly Document doc;
        private readonly List<(int, int)> spans;

        internal Paragraphs(Document doc, int start, int end)
        {
            this.doc = doc;
            var range = new Range(doc, start, end);
            spans = doc.ParagraphSpans().Where(p => range.Overlaps(p.Item1, p.Item2)).ToList();
        }

        public int Count => spans.Count;
        public Paragraph First => this[1];
        public Paragraph this[int index] => new Paragraph(new Range(doc, spans[index - 1].Item1, spans[index - 1].Item2));

        public IEnumerator<Paragraph> GetEnumerator()
        {
            for (int i = 1; i <= Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The sentences of a range's paragraphs that it touches: each ends after 。！？!?. and any closing quotes and spaces.</summary>
    public class Sentences
    {
        private static readonly Regex sentence = new Regex("[^\r]*?(?:[。！？]|[!?.](?=[\"'”’」』）)]*(?:\\s|$)))[\"'”’」』）)]*[ \u3000\t]*|[^\r]+\r?\a?|\r\a?");
        private readonly List<Range> list = new List<Range>();

        internal Sentences(Range range)
        {
            foreach (Paragraph p in range.Paragraphs)
            {
                int start = p.Range.Start;
                foreach (Match m in sentence.Matches(p.Range.Text))
                {
                    var s = range.Document.Range(start + m.Index, start + m.Index + m.Length);
                    if (m.Length > 0 && range.Overlaps(s.Start, s.End))
                    {
                        list.Add(s);
                    }
                }
            }
            // the paragraph mark belongs to the last sentence
            for (int i = 0; i < list.Count - 1; i++)
            {
                if (list[i + 1].Text.Trim('\r', '\a').Length == 0 && list[i + 1].Start == list[i].End)
                {
                    list[i].End = list[i + 1].End;
                    list.RemoveAt(i + 1);
                }
            }
        }

        public int Count => list.Count;
        public Range this[int index] => list[index - 1];
    }

    /// <summary>
    /// Every \f closes a section here, manual page breaks included, and the last character closes
    /// the final one. Word starts a section only at a section break.
    /// </summary>
    public class Sections : IEnumerable
    {
        private readonly List<Section> list = new List<Section>();

        internal Sections(Document doc)
        {
            int start = 0;
            string t = doc.Str;
            for (int i = 0; i < t.Length; i++)
            {
                if (t[i] == '\f' || i == t.Length - 1)
                {
                    list.Add(new Section { Range = doc.Range(start, i + 1) });
                    start = i + 1;
                }
            }
        }

        public int Count => list.Count;
        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    public class Section
    {
        public Range Range { get; internal set; }
    }

    public class ListFormat
    {
        internal ListFormat(WdListType type)
        {
            ListType = type;
        }

        public WdListType ListType { get; }
    }

    /// <summary>
    /// Only Size is kept here; Word's Font also has name, bold, color and more.
    /// </summary>
    public class Font
    {
        private readonly Range range;

        internal Font(Range range)
        {
            this.range = range;
        }

        public float Size
        {
            get => range.Get(range.doc.sizes, (float)WdColor.wdUndefined);
            set => range.Set(range.doc.sizes, value);
        }
    }

    public class Shading
    {
        private readonly Range range;

        internal Shading(Range range)
        {
            this.range = range;
        }

        public WdColor BackgroundPatternColor
        {
            get => (WdColor)range.Get(range.doc.shading, (int)WdColor.wdUndefined);
            set => range.Set(range.doc.shading, (int)value);
        }

        public WdColor ForegroundPatternColor
        {
            get => (WdColor)range.Get(range.doc.foreground, (int)WdColor.wdUndefined);
            set => range.Set(range.doc.foreground, (int)value);
        }
    }

    /// <summary>
    /// This has no Execute or search settings, unlike Word's Find, and nothing here sets Found, so
    /// it stays false.
    /// </summary>
    public class Find
    {
        public bool Found { get; internal set; }
    }

    /// <summary>Page: \f before the range's end + 1. Line: line breaks before its start within its page + 1.</summary>
    public class Information
    {
        private readonly Range range;

        internal Information(Range range)
        {
            this.range = range;
        }

        /// <summary>
        /// Pages and lines come only from \f, paragraph marks and \v here. Word counts pages and
        /// lines as laid out, so wrapped lines and pages filled by text add to its numbers.
        /// </summary>
        public object this[WdInformation type]
        {
            get
            {
                string t = range.doc.Str;
                if (type == WdInformation.wdActiveEndPageNumber)
                {
                    return t.Take(range.End).Count(c => c == '\f') + 1;
                }
                int page = range.Start == 0 ? 0 : t.LastIndexOf('\f', range.Start - 1) + 1;
                return t.Skip(page).Take(range.Start - page).Count(c => c == '\r' || c == '\v') + 1;
            }
        }
    }

    public class Bookmark
    {
        private readonly Document doc;

        internal Bookmark(Document doc, string name, Range range)
        {
            this.doc = doc;
            Name = name;
            Range = range;
        }

        public string Name { get; internal set; }
        public Range Range { get; }

        public void Delete() => doc.marks.Remove(this);
    }

    public class Bookmarks : IEnumerable
    {
        private readonly Document doc;
        private readonly List<Bookmark> list;

        internal Bookmarks(Document doc, Func<Bookmark, bool> filter)
        {
            this.doc = doc;
            // a copy, so Delete() inside a foreach is safe
            list = doc.marks.Where(filter ?? (b => true)).ToList();
        }

        public int Count => list.Count;
        public bool Exists(string name) => list.Any(b => b.Name == name);
        public Bookmark this[string name] => list.FirstOrDefault(b => b.Name == name) ?? throw new COMException("The requested member of the collection does not exist.");

        /// <summary>Adds a bookmark over the range; one with the same name moves there.</summary>
        public Bookmark Add(string name, Range range)
        {
            doc.marks.RemoveAll(b => b.Name == name);
            var mark = new Bookmark(doc, name, doc.Range(range.Start, range.End));
            doc.marks.Add(mark);
            return mark;
        }

        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    public class Selection
    {
        internal readonly Range range;

        internal Selection(Document doc)
        {
            range = new Range(doc, 0, 0);
        }

        public Document Document => range.doc;
        public Range Range => range.doc.Range(range.Start, range.End);
        public string Text => range.Text;
        public Paragraphs Paragraphs => range.Paragraphs;
        public Bookmarks Bookmarks => range.Bookmarks;

        /// <summary>
        /// Only wdGoToBookmark with a name moves the selection here. Every other request leaves the
        /// selection where it is and returns it, while Word also goes to pages, lines, tables and
        /// more.
        /// </summary>
        public Range GoTo(ref object What, ref object Which, ref object Count, ref object Name)
        {
            if (What is WdGoToItem.wdGoToBookmark && Name is string name)
            {
                var mark = range.doc.Bookmarks[name].Range;
                range.doc.Select(mark.Start, mark.End);
            }
            return Range;
        }
    }
}
