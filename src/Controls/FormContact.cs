// Form holding the contact page.
namespace AIProofread.Controls
{
    public class FormContact : FormWeb
    {
        public FormContact() : base("contact", Config.WebPath("contact"), 420, 520)
        {
        }
    }
}
