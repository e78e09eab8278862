// Base of the forms that hold a web page and hand it an EventForwarder so the page can close or drag the form.
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AIProofread.Controls
{
    public class FormWeb : Form
    {
        public WebView2 web = new WebView2 { Dock = DockStyle.Fill };

        protected FormWeb(string name, string url, int width, int height)
        {
            Text = Config.APP_NAME;
            ClientSize = new Size(width, height);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(web);
            web.Source = new Uri(url);
            web.CoreWebView2InitializationCompleted += (s, e) => web.CoreWebView2.AddHostObjectToScript("event", new EventForwarder(this));
            Bridge.InitWebEnvAsync(name, web);
        }
    }
}
