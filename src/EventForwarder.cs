/*
 * Exposes closing and title-bar dragging of a Windows Forms window to COM callers. MouseDownDrag
 * releases the mouse capture and sends the window a non-client left-button-down on its caption, so
 * Windows starts a move drag as if the title bar had been pressed.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AIProofread
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class EventForwarder
    {
        [DllImport("user32.dll")]
        public static extern int SendMessage(System.IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        public const int WM_NCLBUTTONDOWN = 0x00A1; //鼠标左键按下的消息
        public const int HT_CAPTION = 0x0002;  //标志位：窗体标题条的值是0x0002

        private readonly System.IntPtr target;
        private readonly Form form;
        public EventForwarder(Form form)
        {
            // Reading Handle here creates the form's window handle if it does not exist yet; the
            // handle is then fixed for this forwarder.
            target = form.Handle;
            this.form = form;
        }

        public void Close()
        {
            form.Close();
        }

        public void MouseDownDrag()
        {
            ReleaseCapture();
            SendMessage(target, WM_NCLBUTTONDOWN, HT_CAPTION, 0);//模拟鼠标左键按下，然后发送标题条标志位消息
        }
    }
}
