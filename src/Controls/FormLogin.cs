// Form holding the login page.
namespace AIProofread.Controls
{
    public class FormLogin : FormWeb
    {
        public FormLogin(string action) : base("login", Config.WebPath("login?action=" + action), 400, 560)
        {
        }
    }
}
