using System.Drawing;

namespace UtilLib
{
    public static class Colors
    {
        /// <summary>"#RRGGBB" to a Color.</summary>
        public static Color FromHex(string hex)
        {
            return ColorTranslator.FromHtml(hex);
        }
    }

    public static class ToolUtil
    {
        /// <summary>The blank placeholder shown where an insert goes.</summary>
        public static string GetBlankText(int n)
        {
            return new string(' ', n);
        }
    }
}
