// Window listing the add-in's log lines while it is open.
using System.Drawing;
using System.Windows.Forms;

namespace AIProofread.Controls
{
    public class FormLogger : Form
    {
        /// <summary>
        /// IntegralHeight false lets the list fill the docked area exactly instead of shrinking to
        /// whole rows.
        /// </summary>
        private readonly ListBox list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, HorizontalScrollbar = true };

        public FormLogger()
        {
            Text = "Logger";
            ClientSize = new Size(640, 400);
            Controls.Add(list);
        }

        public void Log(string time, string tag, string message)
        {
            // A call from another thread is re-queued onto the form's thread with BeginInvoke and
            // returns at once, without waiting for the line to appear.
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => Log(time, tag, message)));
                return;
            }
            list.Items.Add($"[{time}][{tag}] {message}");
            // Scrolls so the line just added is shown.
            list.TopIndex = list.Items.Count - 1;
        }
    }
}
