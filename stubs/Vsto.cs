// Stand-in for the Visual Studio Tools for Office runtime (Microsoft.Office.Tools, .Word, .Ribbon and
// Microsoft.Office.Core): it only runs inside Word. An add-in base with custom task panes, the factory
// behind Globals.Factory (one host document per Word document, with bookmark controls) and the ribbon
// controls; the host window (WordHost.cs) draws and clicks them.
using Microsoft.Office.Tools.Ribbon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Word = Microsoft.Office.Interop.Word;

namespace Microsoft.Office.Core
{
    public enum RibbonControlSize { RibbonControlSizeRegular = 0, RibbonControlSizeLarge = 1 }
}

namespace Microsoft.Office.Tools
{
    public abstract class AddInBase
    {
        private object host;

        protected AddInBase(Word.ApplicationFactory factory)
        {
        }

        public CustomTaskPaneCollection CustomTaskPanes { get; private set; }
        public IRibbonExtension[] Ribbons { get; private set; }
        public event EventHandler Startup;
        public event EventHandler Shutdown;

        /// <summary>
        /// GetHostItem ignores type and primaryCookie here and returns the object passed to Load,
        /// cast to T. The VSTO runtime instead resolves the host item named by the cookie.
        /// </summary>
        protected T GetHostItem<T>(Type type, string primaryCookie) => (T)host;
        protected virtual void Initialize() { }
        protected virtual IRibbonExtension[] CreateRibbonObjects() => new IRibbonExtension[0];

        /// <summary>What Word does on loading an add-in: hand it the application, build its ribbon, raise the ribbon's Load, then Startup.</summary>
        public void Load(Interop.Word.Application application)
        {
            host = application;
            CustomTaskPanes = new CustomTaskPaneCollection(application);
            Initialize();
            Ribbons = CreateRibbonObjects();
            foreach (RibbonBase ribbon in Ribbons)
            {
                ribbon.RaiseLoad();
            }
            Startup?.Invoke(this, EventArgs.Empty);
        }

        public void Unload() => Shutdown?.Invoke(this, EventArgs.Empty);
    }

    public class CustomTaskPaneCollection : IEnumerable<CustomTaskPane>
    {
        private readonly Interop.Word.Application application;
        internal readonly List<CustomTaskPane> panes = new List<CustomTaskPane>();

        internal CustomTaskPaneCollection(Interop.Word.Application application)
        {
            this.application = application;
        }

        public int Count => panes.Count;

        /// <summary>A pane in the active document's window, hidden until shown.</summary>
        public CustomTaskPane Add(UserControl control, string title)
        {
            var pane = new CustomTaskPane(this, control, title, application.Documents.Count > 0 ? application.ActiveWindow : null);
            panes.Add(pane);
            return pane;
        }

        public IEnumerator<CustomTaskPane> GetEnumerator() => panes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class CustomTaskPane : IDisposable
    {
        private readonly CustomTaskPaneCollection owner;
        private bool visible;

        internal CustomTaskPane(CustomTaskPaneCollection owner, UserControl control, string title, object window)
        {
            this.owner = owner;
            Control = control;
            Title = title;
            Window = window;
            // the add-in calls BeginInvoke on the control while the pane is hidden
            _ = control.Handle;
        }

        public UserControl Control { get; }
        public string Title { get; }
        public object Window { get; }
        public int Width { get => Control.Width; set => Control.Width = value; }
        public event EventHandler VisibleChanged;

        public bool Visible
        {
            get => visible;
            set
            {
                if (visible != value)
                {
                    visible = value;
                    VisibleChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public void Dispose()
        {
            owner.panes.Remove(this);
            Control.Dispose();
        }
    }
}

namespace Microsoft.Office.Tools.Word
{
    public delegate void SelectionEventHandler(object sender, SelectionEventArgs e);

    public class SelectionEventArgs : EventArgs
    {
        internal SelectionEventArgs(Interop.Word.Selection selection)
        {
            Selection = selection;
        }

        public Interop.Word.Selection Selection { get; }
    }

    public class ApplicationFactory
    {
        private static readonly ConditionalWeakTable<Interop.Word.Document, Document> documents = new ConditionalWeakTable<Interop.Word.Document, Document>();
        private static readonly RibbonFactory ribbonFactory = new RibbonFactory();

        public Document GetVstoObject(Interop.Word.Document document) => documents.GetValue(document, d => new Document(d));
        public RibbonFactory GetRibbonFactory() => ribbonFactory;
    }

    /// <summary>The host item of a Word document: its bookmark controls raise Selected when Word's selection falls inside them.</summary>
    public class Document
    {
        private readonly Interop.Word.Document document;

        internal Document(Interop.Word.Document document)
        {
            this.document = document;
            Controls = new ControlCollection(document);
            document.Application.WindowSelectionChange += selection =>
            {
                if (selection.Document != document)
                {
                    return;
                }
                foreach (var mark in Controls.marks.Values.ToList())
                {
                    var range = mark.Range;
                    if (document.Bookmarks.Exists(mark.Name) && range.Start <= selection.Range.Start && selection.Range.End <= range.End)
                    {
                        mark.RaiseSelected(selection);
                    }
                }
            };
        }

        public ControlCollection Controls { get; }
        public Interop.Word.Sections Sections => document.Sections;
        public Interop.Word.Bookmarks Bookmarks => document.Bookmarks;
        public Interop.Word.Range Range(ref object Start, ref object End) => document.Range(ref Start, ref End);
    }

    public class ControlCollection
    {
        private readonly Interop.Word.Document document;
        internal readonly Dictionary<string, Bookmark> marks = new Dictionary<string, Bookmark>();

        internal ControlCollection(Interop.Word.Document document)
        {
            this.document = document;
        }

        public object this[string name] => marks[name];
        public bool Contains(string name) => marks.ContainsKey(name);

        public Bookmark AddBookmark(Interop.Word.Range range, string name)
        {
            if (marks.ContainsKey(name))
            {
                throw new ArgumentException($"A control named {name} already exists.");
            }
            var mark = new Bookmark(this, document.Bookmarks.Add(name, range));
            marks.Add(name, mark);
            return mark;
        }

        public void Remove(string name)
        {
            if (marks.Remove(name) && document.Bookmarks.Exists(name))
            {
                document.Bookmarks[name].Delete();
            }
        }

        internal void Rename(Bookmark mark, string from, string to)
        {
            marks.Remove(from);
            marks[to] = mark;
        }
    }

    /// <summary>A bookmark control: setting Text keeps the bookmark around the new text, also when it was empty.</summary>
    public class Bookmark
    {
        private readonly ControlCollection owner;
        private readonly Interop.Word.Bookmark bookmark;

        internal Bookmark(ControlCollection owner, Interop.Word.Bookmark bookmark)
        {
            this.owner = owner;
            this.bookmark = bookmark;
        }

        public string Name
        {
            get => bookmark.Name;
            set
            {
                owner.Rename(this, bookmark.Name, value);
                bookmark.Name = value;
            }
        }

        public Interop.Word.Range Range => bookmark.Range;
        public Interop.Word.Shading Shading => Range.Shading;
        public object Tag { get; set; }

        public string Text
        {
            get => Range.Text;
            set => Range.Text = value;
        }

        public event SelectionEventHandler Selected;

        internal void RaiseSelected(Interop.Word.Selection selection) => Selected?.Invoke(this, new SelectionEventArgs(selection));
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonControlEventArgs : EventArgs
    {
        public RibbonControl Control { get; internal set; }
    }

    public class RibbonUIEventArgs : EventArgs { }

    public interface IRibbonExtension { }

    public class RibbonPosition
    {
        public string OfficeId { get; private set; }
        public RibbonPosition AfterOfficeId(string officeId) => new RibbonPosition { OfficeId = officeId };
    }

    public class RibbonFactory
    {
        public RibbonPosition RibbonPosition { get; } = new RibbonPosition();
        public RibbonTab CreateRibbonTab() => new RibbonTab();
        public RibbonGroup CreateRibbonGroup() => new RibbonGroup();
        public RibbonButton CreateRibbonButton() => new RibbonButton();
        public RibbonLabel CreateRibbonLabel() => new RibbonLabel();
        public RibbonDropDown CreateRibbonDropDown() => new RibbonDropDown();
        public RibbonDropDownItem CreateRibbonDropDownItem() => new RibbonDropDownItem();
    }

    public abstract class RibbonComponent
    {
        public string Name { get; set; }
        public string Label { get; set; }
        /// <summary>
        /// The layout methods are empty in this stub and have no effect, while the real ribbon
        /// components use them to batch layout changes.
        /// </summary>
        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout = true) { }
        public void PerformLayout() { }
    }

    public abstract class RibbonControl : RibbonComponent
    {
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
    }

    public class RibbonTab : RibbonComponent
    {
        public List<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
        public RibbonPosition Position { get; set; }
    }

    public class RibbonGroup : RibbonControl
    {
        public List<RibbonControl> Items { get; } = new List<RibbonControl>();
    }

    public class RibbonButton : RibbonControl
    {
        public Core.RibbonControlSize ControlSize { get; set; }
        public Image Image { get; set; }
        public bool ShowImage { get; set; }
        public event RibbonControlEventHandler Click;

        /// <summary>What Office does when a person clicks the button.</summary>
        public void PerformClick() => Click?.Invoke(this, new RibbonControlEventArgs { Control = this });
    }

    public class RibbonLabel : RibbonControl { }

    public class RibbonDropDownItem : RibbonComponent { }

    public class RibbonDropDown : RibbonControl
    {
        public List<RibbonDropDownItem> Items { get; } = new List<RibbonDropDownItem>();
    }

    public abstract class RibbonBase : RibbonComponent, IRibbonExtension, IDisposable
    {
        protected RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
        }

        public RibbonFactory Factory { get; }
        public string RibbonType { get; set; }
        public List<RibbonTab> Tabs { get; } = new List<RibbonTab>();
        public event RibbonUIEventHandler Load;

        internal void RaiseLoad() => Load?.Invoke(this, new RibbonUIEventArgs());

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing) { }
    }
}
