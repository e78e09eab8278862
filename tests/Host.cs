using Microsoft.Office.Tools;
using System;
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

        public Host()
        {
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
            Run(() =>
            {
                App = new Word.Application();
                AddIn = WordHost.AddInHost.Start(App);
            });
        }

        public void Run(System.Action action) => ui.Invoke(action);
        public T Run<T>(Func<T> func) => (T)ui.Invoke(func);

        /// <summary>Waits until the UI thread has run what was queued before.</summary>
        public void Pump() => Run(() => { });

        /// <summary>Waits for an open form of type T (a modal dialog, say) and hands it over on the UI thread.</summary>
        public T WaitForm<T>(Action<T> then = null) where T : Form
        {
            for (int i = 0; i < 100; i++)
            {
                var form = Run(() => System.Windows.Forms.Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible));
                if (form != null)
                {
                    if (then != null) Run(() => then(form));
                    return form;
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException(typeof(T).Name + " did not open");
        }

        public void Dispose() => Run(() => ui.Close());
    }

    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<Host> { }
}
