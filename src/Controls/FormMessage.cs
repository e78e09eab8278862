// Message box whose confirm button can send an action to the panel.
using System.Drawing;
using System.Windows.Forms;

namespace AIProofread.Controls
{
    public class FormMessage : Form
    {
        /// <summary>
        /// Shared by both ShowMessage overloads. The cancel button is visible only when there is a
        /// confirmAction to send, so a plain notice shows just the confirm button.
        /// </summary>
        private FormMessage(string message, string confirmText, string confirmAction)
        {
            Text = Config.APP_NAME;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 150);
            var confirm = new Button { Name = "BtnConfirm", Text = string.IsNullOrEmpty(confirmText) ? "确定" : confirmText, Dock = DockStyle.Bottom, Height = 36 };
            // Confirm first sends confirmAction to the active document's panel through
            // ThisAddIn.SendMessageToWeb. A modal form then closes by itself once DialogResult is
            // set; the modeless form from the other overload has to call Close explicitly.
            confirm.Click += (s, e) =>
            {
                if (!string.IsNullOrEmpty(confirmAction))
                {
                    Globals.ThisAddIn.SendMessageToWeb(confirmAction);
                }
                DialogResult = DialogResult.OK;
                if (!Modal)
                {
                    Close();
                }
            };
            var cancel = new Button { Name = "BtnCancel", Text = "取消", Dock = DockStyle.Bottom, Height = 36, DialogResult = DialogResult.Cancel, Visible = !string.IsNullOrEmpty(confirmAction) };
            Controls.Add(new Label { Text = message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Padding = new Padding(12) });
            Controls.Add(confirm);
            // Both buttons dock to the bottom; cancel is added last, so it is docked first and
            // sits lowest, with confirm above it.
            Controls.Add(cancel);
            AcceptButton = confirm;
            CancelButton = cancel;
        }

        /// <summary>
        /// Blocks until the user answers: confirm gives OK, while cancel, Esc or the close box give
        /// Cancel. The form is disposed on return.
        /// </summary>
        public static DialogResult ShowMessage(string message, string confirmText, string confirmAction)
        {
            using (var form = new FormMessage(message, confirmText, confirmAction))
            {
                return form.ShowDialog();
            }
        }

        /// <summary>
        /// Shows the notice modelessly, with only a confirm button, and returns the open form. The
        /// caller owns it, since nothing here disposes it.
        /// </summary>
        public static FormMessage ShowMessage(string message, int closeDelay)
        {
            var form = new FormMessage(message, null, null);
            form.Show();
            return form;
        }
    }
}
