// Stand-in for the Word host window: loads the add-in the way Word does (AddInHost.Start), shows its
// ribbon tab, the active document (shading and font size visible; a selection becomes Word's
// selection) and the visible task panes, and opens, saves, switches and closes documents.
// Usage: WordHost.exe [--wps] [document ...]
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Tools.Word;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Word = Microsoft.Office.Interop.Word;

namespace WordHost
{
    /// <summary>
    /// Loads the first concrete AddInBase type from the AIProofread assembly, starts it against an
    /// interop Word.Application, and shows the add-in's ribbon groups, its visible task panes and
    /// the active document in a form. A 300 ms timer keeps that form in step with them. A selection
    /// made on screen is pushed to the document, and the document's selection is drawn back on
    /// screen.
    /// </summary>
    public static class AddInHost
    {
        /// <summary>Starts Word (or WPS) and loads the add-in found beside this program, as Word does at start.</summary>
        public static AddInBase Start(Word.Application app)
        {
            var assembly = Assembly.Load("AIProofread");
            var type = assembly.GetTypes().First(t => typeof(AddInBase).IsAssignableFrom(t) && !t.IsAbstract);
            var addIn = (AddInBase)Activator.CreateInstance(type, new ApplicationFactory());
            addIn.Load(app);
            return addIn;
        }

        [STAThread]
        public static void Main(string[] args)
        {
            var app = new Word.Application { Name = args.Contains("--wps") ? "WPS 文字" : "Microsoft Word" };
            System.Windows.Forms.Application.EnableVisualStyles();
            var form = new HostForm(app, Start(app));
            foreach (var file in args.Where(a => a != "--wps"))
            {
                app.Documents.Open(file);
            }
            System.Windows.Forms.Application.Run(form);
        }
    }

    public class HostForm : Form
    {
        private readonly Word.Application app;
        private readonly AddInBase addIn;
        private readonly FlowLayoutPanel ribbon = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, WrapContents = true };
        /// <summary>
        /// The page is read-only, so text cannot be typed here as it can in Word; the document
        /// changes only through the add-in or interop calls.
        /// </summary>
        private readonly RichTextBox page = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, HideSelection = false, BackColor = Color.White, Font = new Font(FontFamily.GenericSansSerif, 10.5f) };
        private readonly Panel panes = new Panel { Dock = DockStyle.Right, Width = 0 };
        private readonly ToolStripMenuItem documents = new ToolStripMenuItem("文档");
        private readonly ToolStripStatusLabel status = new ToolStripStatusLabel();
        private readonly List<(RibbonControl, Control)> controls = new List<(RibbonControl, Control)>();
        private Word.Document shown;
        private int shownVersion = -1, selStart = -1, selEnd = -1;
        private bool drawing;

        public HostForm(Word.Application app, AddInBase addIn)
        {
            this.app = app;
            this.addIn = addIn;
            Text = app.Name;
            Size = new Size(1200, 800);
            var menu = new MenuStrip();
            var file = new ToolStripMenuItem("文件");
            file.DropDownItems.Add("打开...", null, (s, e) => Open());
            file.DropDownItems.Add("保存", null, (s, e) => Run(() => app.ActiveDocument.Save()));
            file.DropDownItems.Add("关闭", null, (s, e) => Run(CloseDocument));
            documents.DropDownOpening += (s, e) =>
            {
                documents.DropDownItems.Clear();
                foreach (var doc in app.Documents)
                {
                    documents.DropDownItems.Add(doc.Name, null, (x, y) => doc.Activate());
                }
            };
            menu.Items.Add(file);
            menu.Items.Add(documents);
            foreach (RibbonBase rb in addIn.Ribbons)
            {
                foreach (var tab in rb.Tabs)
                {
                    menu.Items.Add(new ToolStripLabel(tab.Label) { ForeColor = Color.DarkBlue });
                }
                foreach (var group in rb.Tabs.SelectMany(t => t.Groups))
                {
                    var box = new FlowLayoutPanel { AutoSize = true, BorderStyle = BorderStyle.FixedSingle, WrapContents = false };
                    controls.Add((group, box));
                    foreach (var item in group.Items)
                    {
                        Control c;
                        if (item is RibbonButton button)
                        {
                            c = new Button { AutoSize = true, TextImageRelation = TextImageRelation.ImageAboveText, Height = 64 };
                            c.Click += (s, e) => Run(button.PerformClick);
                        }
                        else if (item is RibbonDropDown drop)
                        {
                            // Choosing an item changes only this combo box and raises no event on
                            // the add-in's RibbonDropDown, unlike Office, which raises its
                            // SelectionChanged.
                            var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 80 };
                            combo.Items.AddRange(drop.Items.Select(i => i.Label).ToArray());
                            c = combo;
                        }
                        else
                        {
                            // Any other ribbon item, a check box or toggle button say, shows only
                            // as a label that cannot be clicked, unlike Office.
                            c = new Label { AutoSize = true, Padding = new Padding(0, 20, 0, 0) };
                        }
                        controls.Add((item, c));
                        box.Controls.Add(c);
                    }
                    ribbon.Controls.Add(box);
                }
            }
            Controls.Add(page);
            Controls.Add(panes);
            Controls.Add(ribbon);
            Controls.Add(menu);
            Controls.Add(new StatusStrip { Items = { status } });
            MainMenuStrip = menu;
            page.SelectionChanged += (s, e) =>
            {
                if (!drawing && shown != null)
                {
                    Run(() => shown.Range(page.SelectionStart, page.SelectionStart + page.SelectionLength).Select());
                }
            };
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) => Sync();
            timer.Start();
            FormClosed += (s, e) => addIn.Unload();
        }

        private static void Run(System.Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ex.GetType().Name);
            }
        }

        private void Open()
        {
            using (var dialog = new OpenFileDialog { Filter = "Word|*.docx|*.*|*.*" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Run(() => app.Documents.Open(dialog.FileName));
                }
            }
        }

        private void CloseDocument()
        {
            var doc = app.ActiveDocument;
            object save = Word.WdSaveOptions.wdDoNotSaveChanges, missing = Type.Missing;
            if (!doc.Saved)
            {
                var answer = MessageBox.Show($"是否保存对 {doc.Name} 的更改?", app.Name, MessageBoxButtons.YesNoCancel);
                if (answer == DialogResult.Cancel)
                {
                    return;
                }
                if (answer == DialogResult.Yes)
                {
                    save = Word.WdSaveOptions.wdSaveChanges;
                }
            }
            doc.Close(ref save, ref missing, ref missing);
        }

        /// <summary>Keeps the window in step with the ribbon's state, the panes and the active document.</summary>
        private void Sync()
        {
            foreach (var (rc, c) in controls)
            {
                c.Visible = rc.Visible;
                c.Enabled = rc.Enabled;
                c.Text = (rc.Label ?? "").Trim();
                if (rc is RibbonButton button && c is Button b && b.Image != button.Image)
                {
                    b.Image = button.ShowImage ? button.Image : null;
                }
            }
            var doc = app.Documents.Count > 0 ? app.ActiveDocument : null;
            var visible = addIn.CustomTaskPanes.Where(p => p.Visible && !p.Control.IsDisposed && (app.Name.Contains("WPS") || p.Window == doc?.ActiveWindow)).ToList();
            if (!visible.Select(p => p.Control).SequenceEqual(panes.Controls.Cast<Control>()))
            {
                panes.Controls.Clear();
                foreach (var pane in visible)
                {
                    pane.Control.Dock = DockStyle.Left;
                    panes.Controls.Add(pane.Control);
                }
            }
            panes.Width = visible.Sum(p => p.Width);
            status.Text = Text = doc == null ? app.Name : $"{doc.Name}{(doc.Saved ? "" : " *")} - {app.Name}";
            if (doc != shown || (doc != null && doc.Version != shownVersion))
            {
                Draw(doc);
            }
            var sel = doc?.ActiveWindow.Selection.Range;
            if (sel != null && (sel.Start != selStart || sel.End != selEnd))
            {
                drawing = true;
                page.Select(selStart = sel.Start, (selEnd = sel.End) - sel.Start);
                page.ScrollToCaret();
                drawing = false;
            }
        }

        /// <summary>One character on screen for each of the document's, so positions stay the same.</summary>
        private void Draw(Word.Document doc)
        {
            drawing = true;
            shown = doc;
            shownVersion = doc?.Version ?? -1;
            selStart = selEnd = -1;
            page.Text = doc == null ? "" : new string(doc.Range().Text.Select(c => c == '\r' || c == '\v' ? '\n' : c == '\a' ? '\t' : c == '\f' ? '─' : c).ToArray());
            for (int i = 0; doc != null && i < page.TextLength;)
            {
                int shade = doc.shading[i], end = i + 1;
                float size = doc.sizes[i];
                while (end < page.TextLength && doc.shading[end] == shade && doc.sizes[end] == size)
                {
                    end++;
                }
                // every run is formatted, plain ones too: Mono keeps the old formatting when the text is unchanged
                page.Select(i, end - i);
                // Mono's RichTextBox draws no background colour: shading shows as underlined text in its colour
                bool shaded = shade != (int)Word.WdColor.wdColorAutomatic;
                page.SelectionColor = shaded ? ColorTranslator.FromOle(shade) : Color.Black;
                page.SelectionFont = new Font(page.Font.FontFamily, size, shaded ? FontStyle.Underline : FontStyle.Regular);
                i = end;
            }
            drawing = false;
        }
    }
}
