using System.Runtime.CompilerServices;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Tools.Word;

[assembly: InternalsVisibleTo("AIProofread.Tests")]

namespace AIProofread
{
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        internal Microsoft.Office.Interop.Word.Application Application;

        public ThisAddIn(ApplicationFactory factory) : base(factory)
        {
            Globals.Factory = factory;
            Globals.ThisAddIn = this;
        }

        protected override void Initialize()
        {
            base.Initialize();
            Application = GetHostItem<Microsoft.Office.Interop.Word.Application>(typeof(Microsoft.Office.Interop.Word.Application), "Application");
            InternalStartup();
        }

        protected override IRibbonExtension[] CreateRibbonObjects()
        {
            return new IRibbonExtension[] { new Ribbon1() };
        }
    }

    internal sealed partial class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }

        internal static ApplicationFactory Factory { get; set; }
    }
}
