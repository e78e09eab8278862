// Yes/no question with the caller's button texts.
using System.Drawing;
using System.Windows.Forms;

namespace AIProofread.Controls
{
    public class FormDialog : Form
    {
        /// <summary>
        /// Builds and shows a modal yes/no dialog and returns its result. A null or empty button
        /// text falls back to the built-in label. Enter presses yes through AcceptButton, and Esc
        /// presses no through CancelButton. The title bar's close box gives DialogResult.Cancel
        /// instead.
        /// </summary>
        public static DialogResult Show(string message, string caption, string yesButtonText, string noButtonText)
        {
            using (var form = new FormDialog { Text = caption, FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false, StartPosition = FormStartPosition.CenterScreen, ClientSize = new Size(360, 150) })
            {
                var yes = new Button { Name = "BtnYes", Text = string.IsNullOrEmpty(yesButtonText) ? "是" : yesButtonText, DialogResult = DialogResult.Yes, AutoSize = true };
                var no = new Button { Name = "BtnNo", Text = string.IsNullOrEmpty(noButtonText) ? "否" : noButtonText, DialogResult = DialogResult.No, AutoSize = true };
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
                // With RightToLeft flow the first control added sits rightmost, so no ends up on
                // the right and yes to its left.
                buttons.Controls.AddRange(new Control[] { no, yes });
                form.Controls.Add(new Label { Text = message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Padding = new Padding(12) });
                // The Fill label is added before the bottom panel, so docking places the panel
                // first and the label takes only the space left above it.
                form.Controls.Add(buttons);
                form.AcceptButton = yes;
                form.CancelButton = no;
                // The using block disposes the form and its controls once ShowDialog has returned
                // the choice.
                return form.ShowDialog();
            }
        }
    }
}
