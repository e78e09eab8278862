// Form holding the page at a given url.
namespace AIProofread.Controls
{
    public class FormWebView : FormWeb
    {
        public FormWebView(string url, int width, int height) : base("webview", url, width, height)
        {
        }
    }
}
