// Stand-in for Microsoft.Web.WebView2 (WinForms control + Core): the real browser cannot run under Mono. Shows its address and the messages posted to it, and runs typed bridge calls the way the page's script would.
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        private readonly ListBox lines = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, HorizontalScrollbar = true };
        private readonly TextBox input = new TextBox { Dock = DockStyle.Bottom };
        private Uri source;

        public WebView2()
        {
            Controls.Add(lines);
            Controls.Add(input);
            input.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter && input.Text.Trim().Length > 0)
                {
                    e.SuppressKeyPress = true;
                    RunScript(input.Text);
                    input.Clear();
                }
            };
        }

        public event EventHandler<CoreWebView2InitializationCompletedEventArgs> CoreWebView2InitializationCompleted;

        public CoreWebView2 CoreWebView2 { get; private set; }

        public Uri Source
        {
            get => source;
            set
            {
                source = value;
                ShowLine("address: " + value);
            }
        }

        /// <summary>
        /// The env argument is ignored, and CoreWebView2InitializationCompleted is raised before
        /// the task is returned. The real control starts the browser asynchronously and raises the
        /// event later.
        /// </summary>
        public Task EnsureCoreWebView2Async(CoreWebView2Environment env = null)
        {
            if (CoreWebView2 == null)
            {
                CoreWebView2 = new CoreWebView2(this);
                CoreWebView2InitializationCompleted?.Invoke(this, new CoreWebView2InitializationCompletedEventArgs());
            }
            return Task.CompletedTask;
        }

        public string RunScript(string line)
        {
            ShowLine("> " + line);
            string result;
            try
            {
                result = "= " + Call(line);
            }
            catch (Exception e)
            {
                while (e.InnerException != null)
                {
                    e = e.InnerException;
                }
                result = "! " + e.Message;
            }
            ShowLine(result);
            return result;
        }

        private string Call(string line)
        {
            var m = Regex.Match(line, @"^\s*(\w+)\.(\w+)\((.*)\)\s*;?\s*$", RegexOptions.Singleline);
            if (!m.Success)
            {
                throw new FormatException("expected name.Method(arg, ...)");
            }
            string name = m.Groups[1].Value, methodName = m.Groups[2].Value;
            if (CoreWebView2 == null || !CoreWebView2.HostObjects.TryGetValue(name, out object target))
            {
                throw new ArgumentException(name + " is not defined");
            }
            var args = JArray.Parse("[" + m.Groups[3].Value + "]");
            var method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(mi =>
                mi.Name == methodName && mi.GetParameters().Length >= args.Count && mi.GetParameters().Skip(args.Count).All(p => p.IsOptional))
                ?? throw new MissingMethodException($"{name}.{methodName} does not take {args.Count} argument(s)");
            var values = method.GetParameters().Select((p, i) => i < args.Count ? args[i].ToObject(p.ParameterType) : p.DefaultValue).ToArray();
            var r = method.Invoke(target, values);
            return method.ReturnType == typeof(void) ? "undefined" : r is string s ? s : JsonConvert.SerializeObject(r);
        }

        internal void ShowLine(string text)
        {
            if (InvokeRequired && IsHandleCreated)
            {
                BeginInvoke((MethodInvoker)(() => ShowLine(text)));
                return;
            }
            if (!IsDisposed)
            {
                lines.Items.AddRange(text.Replace("\r", "").Split('\n'));
                lines.TopIndex = lines.Items.Count - 1;
            }
        }
    }
}

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2
    {
        private readonly WinForms.WebView2 owner;

        internal CoreWebView2(WinForms.WebView2 owner)
        {
            this.owner = owner;
        }

        internal Dictionary<string, object> HostObjects { get; } = new Dictionary<string, object>();

        public List<string> Messages { get; } = new List<string>();

        public void AddHostObjectToScript(string name, object obj)
        {
            HostObjects[name] = obj;
        }

        /// <summary>
        /// The real method hands the JSON to the page's script as a message event. Here it is only
        /// added to Messages, which the real CoreWebView2 lacks, and shown.
        /// </summary>
        public void PostWebMessageAsJson(string json)
        {
            lock (Messages)
            {
                Messages.Add(json);
            }
            owner.ShowLine("message: " + json);
        }

        /// <summary>
        /// This only records and shows the address; the real Navigate loads the page.
        /// </summary>
        public void Navigate(string uri)
        {
            owner.Source = new Uri(uri);
        }
    }

    public class CoreWebView2Environment
    {
        /// <summary>
        /// Every argument is ignored here; the real CreateAsync uses the folders and options.
        /// </summary>
        public static Task<CoreWebView2Environment> CreateAsync(string browserExecutableFolder = null, string userDataFolder = null, CoreWebView2EnvironmentOptions options = null)
        {
            return Task.FromResult(new CoreWebView2Environment());
        }
    }

    public class CoreWebView2EnvironmentOptions
    {
        public CoreWebView2EnvironmentOptions(string additionalBrowserArguments = null)
        {
        }
    }

    public class CoreWebView2InitializationCompletedEventArgs : EventArgs
    {
    }
}
