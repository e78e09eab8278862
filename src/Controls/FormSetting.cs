// Form holding the setting page.
namespace AIProofread.Controls
{
    public class FormSetting : FormWeb
    {
        public FormSetting() : base("setting", Config.WebPath("setting"), 600, 480)
        {
        }
    }
}
