using AIProofread.Controls;
using AIProofread.Model;
using Microsoft.Office.Tools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.XWPF.UserModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace AIProofread.Tests
{
    /// <summary>One Word stand-in with the add-in loaded as the host window loads it, on its own UI thread.</summary>
    public class Host : IDisposable
    {
        private readonly Form ui;
        public Word.Application App;
        public AddInBase AddIn;
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "aiproofread-tests-" + Guid.NewGuid().ToString("N"));

        public Host()
        {
            Directory.CreateDirectory(Dir);
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                var form = new Form { ShowInTaskbar = false, Opacity = 0 };
                form.Load += (s, e) => ready.Set();
                System.Windows.Forms.Application.Run(form);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.Wait();
            ui = System.Windows.Forms.Application.OpenForms[0];
            Start("Microsoft Word");
        }

        /// <summary>Starts a Word (or WPS) of that name with the add-in loaded; the add-in is global, so it replaces the last one.</summary>
        public void Start(string name) => Run(() =>
        {
            App = new Word.Application { Name = name };
            AddIn = WordHost.AddInHost.Start(App);
        });

        public void Run(System.Action action) => ui.Invoke(action);
        public T Run<T>(Func<T> func) => (T)ui.Invoke(func);

        /// <summary>Waits until the UI thread has run what was queued before.</summary>
        public void Pump() => Run(() => { });

        public Ribbon1 Ribbon => Globals.ThisAddIn.ribbon;

        /// <summary>Waits up to 3 s for the condition (checked on the UI thread) and returns it.</summary>
        public bool Until(Func<bool> condition)
        {
            for (int i = 0; i < 60 && !Run(condition); i++) Thread.Sleep(50);
            return Run(condition);
        }

        /// <summary>Waits for a visible form that matches and runs then on it on the UI thread.</summary>
        public Form WaitForm(Func<Form, bool> match, Action<Form> then = null, string what = "form")
        {
            for (int i = 0; i < 100; i++)
            {
                var form = Run(() => System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f)));
                if (form != null)
                {
                    if (then != null) Run(() => then(form));
                    return form;
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException(what + " did not open");
        }

        /// <summary>Waits for a visible form of type T (a modal dialog, say) and runs then on it on the UI thread.</summary>
        public T WaitForm<T>(Action<T> then = null) where T : Form
            => (T)WaitForm(f => f is T, f => then?.Invoke((T)f), typeof(T).Name);

        /// <summary>Clicks the named button of the first visible form of type T.</summary>
        public void Click<T>(string button) where T : Form => WaitForm<T>(f => ((Button)f.Controls.Find(button, true)[0]).PerformClick());

        /// <summary>Answers Mono's message box (MessageBox+MessageBoxForm) with the button of that text ("Yes", "No", "OK"); returns its message.</summary>
        public string AnswerMessageBox(string button)
        {
            string text = null;
            WaitForm(f => f.GetType().Name == "MessageBoxForm", f =>
            {
                text = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(f) as string;
                f.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
            }, "MessageBox");
            return text;
        }

        /// <summary>Types a file name into Mono's save dialog (CommonDialog+DialogForm), presses Save and returns the name it proposed.</summary>
        public string SaveAs(string path)
        {
            string proposed = null;
            WaitForm(f => f.GetType().FullName.Contains("CommonDialog"), f =>
            {
                var name = f.Controls.OfType<ComboBox>().First(c => c.Text.EndsWith(".xlsx"));
                proposed = name.Text;
                name.Text = path;
                f.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
            }, "SaveFileDialog");
            return proposed;
        }

        /// <summary>Visible forms of type T.</summary>
        public List<T> Forms<T>() where T : Form => Run(() => System.Windows.Forms.Application.OpenForms.OfType<T>().Where(f => f.Visible).ToList());

        /// <summary>A .docx written through NPOI, one paragraph per string; a leading \f starts a new page, \n breaks the line.</summary>
        public string Docx(params string[] paragraphs)
        {
            var doc = new XWPFDocument();
            foreach (var p in paragraphs)
            {
                var para = doc.CreateParagraph();
                para.IsPageBreak = p.StartsWith("\f");
                var lines = p.TrimStart('\f').Split('\n');
                for (int i = 0; i < lines.Length; i++)
                {
                    var run = para.CreateRun();
                    if (i > 0) run.AddBreak(BreakType.TEXTWRAPPING);
                    run.SetText(lines[i]);
                }
            }
            return Write(doc);
        }

        public string Write(XWPFDocument doc)
        {
            var path = Path.Combine(Dir, Guid.NewGuid().ToString("N") + ".docx");
            using (var fs = File.Create(path)) doc.Write(fs);
            return path;
        }

        /// <summary>Opens a file as Word's active document, as a person does from the File menu.</summary>
        public Word.Document Open(string path) => Run(() => App.Documents.Open(path));

        /// <summary>Opens a new .docx of these paragraphs and gives it the id.</summary>
        public DocumentInfo OpenDoc(int id, params string[] paragraphs)
        {
            Open(Docx(paragraphs));
            Run(() => Bridge.bridge.SetCurrentDocumentId(id));
            return Active;
        }

        public DocumentInfo Active => Globals.ThisAddIn.ActiveDocument;

        /// <summary>What the document's panel has been sent, in order.</summary>
        public List<string> Posted(DocumentInfo doc) => ((ProofreadMainControl)doc.TaskPane.Control).web.CoreWebView2.Messages;

        /// <summary>The last message of that name posted to the document's panel ({"message", "data"}), or null.</summary>
        public JObject Message(DocumentInfo doc, string message) => Posted(doc).Select(JObject.Parse).LastOrDefault(m => (string)m["message"] == message);

        /// <summary>The text and the shading of a bookmark in the active document.</summary>
        public (string, Word.WdColor) Mark(string name) => Run(() =>
        {
            var range = App.ActiveDocument.Bookmarks[name].Range;
            return (range.Text, range.Shading.BackgroundPatternColor);
        });

        public static readonly Word.WdColor MarkColor = (Word.WdColor)System.Drawing.ColorTranslator.ToOle(System.Drawing.ColorTranslator.FromHtml(Config.TextBackgroundColor));

        /// <summary>One correction as the panel sends it.</summary>
        public static object Item(int id, string tag, string origin, string text, int start, int end, string type = null)
            => new { Id = id, Tag = tag, Type = type, Origin = origin, Text = text, Start = start, End = end };

        /// <summary>One sentence with its corrections as the panel sends it.</summary>
        public static object Ctx(int paragraph, int sentence, string insert, params object[] items)
            => new { Insert = insert, ParagraphNumber = paragraph, SentenceNumber = sentence, CorrectItems = items };

        public static string Json(params object[] contexts) => JsonConvert.SerializeObject(contexts);

        /// <summary>Waits for the panel's message form, clicks its confirm button and returns its message.</summary>
        public string Confirm()
        {
            string text = null;
            WaitForm<FormMessage>(f =>
            {
                text = f.Controls.OfType<Label>().First().Text;
                ((Button)f.Controls.Find("BtnConfirm", true)[0]).PerformClick();
            });
            return text;
        }

        /// <summary>Closes a document without saving, as Word does.</summary>
        public void Close(Word.Document doc) => Run(() =>
        {
            object save = Word.WdSaveOptions.wdDoNotSaveChanges, missing = Type.Missing;
            doc.Close(ref save, ref missing, ref missing);
        });

        public void CloseAll()
        {
            foreach (var doc in Run(() => App.Documents.ToList())) Close(doc);
        }

        public void Dispose()
        {
            Run(() => ui.Close());
            Directory.Delete(Dir, true);
        }
    }

    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<Host> { }

    /// <summary>Each test starts and ends with no document open and no form left over but the host's.</summary>
    [Collection("host")]
    public abstract class HostTest : IDisposable
    {
        protected readonly Host host;

        protected static Bridge B => Bridge.bridge;

        protected static JObject J(string json) => JObject.Parse(json);

        protected HostTest(Host host)
        {
            this.host = host;
            host.CloseAll();
        }

        public virtual void Dispose()
        {
            host.Run(() =>
            {
                foreach (var f in System.Windows.Forms.Application.OpenForms.Cast<Form>().Skip(1).ToList()) f.Close();
            });
            host.CloseAll();
            host.Ribbon.SetBtnStatus("disable-by-upgrade", true);
        }
    }
}
