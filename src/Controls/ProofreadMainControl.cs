// The task pane's control: the proofreading panel page.
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Windows.Forms;

namespace AIProofread.Controls
{
    public class ProofreadMainControl : UserControl
    {
        public WebView2 web = new WebView2 { Dock = DockStyle.Fill };

        public ProofreadMainControl()
        {
            Controls.Add(web);
            web.Source = new Uri(Config.WebPath("proofread"));
            // Bridge.InitWebEnvAsync is started after Source is set and registers this page under
            // the name main.
            Bridge.InitWebEnvAsync("main", web);
        }

        public int LabelWidth()
        {
            using (var g = CreateGraphics())
            {
                // Converts 42 logical pixels to device pixels using the screen DPI; at 144 DPI
                // this gives round(42 * 144 / 96) = 63.
                return (int)Math.Round(42 * g.DpiX / 96f);
            }
        }

        public void ResetWeb()
        {
            // Only disposes web; the field still refers to the disposed control afterwards.
            web.Dispose();
        }
    }
}
