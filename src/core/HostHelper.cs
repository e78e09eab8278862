using System.Globalization;
using System.Text;

namespace AIProofread.core
{
    public class HostHelper
    {
        private static readonly string[] Breaks = { "\r\a", "\a", "\r", "\v", "\f" };

        /// <summary>
        /// Word's break characters to "\n", one per piece DocumentInfo.GetAllParagraphs splits on.
        /// </summary>
        public static string ReplaceSpecialChars(string text, bool removeInvisible)
        {
            foreach (var b in Breaks)
            {
                text = text.Replace(b, "\n");
            }
            return removeInvisible ? RemoveInvisibleCharas(text, false) : text;
        }

        /// <summary>
        /// Drops control and format characters; \t \n \r \v \f \a are kept unless removeBreaks.
        /// </summary>
        public static string RemoveInvisibleCharas(string text, bool removeBreaks)
        {
            var sb = new StringBuilder(text.Length);
            foreach (var c in text)
            {
                var category = char.GetUnicodeCategory(c);
                if ((category != UnicodeCategory.Control && category != UnicodeCategory.Format) || (!removeBreaks && "\t\n\r\v\f\a".IndexOf(c) >= 0))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
