/*
 * Splits text into sentences, each ending with its line's newlines. The text is first cut into
 * lines on CR and LF. Empty lines are dropped, and each one adds a further "\n" to the previous
 * line, while every line gets a trailing "\n". Each line then gets a \x0001 marker after a
 * sentence-ending mark that is not followed by a closing quote, after six dots or two ellipsis
 * characters, and after such a mark plus a closing quote unless more punctuation follows; it is
 * then split on the marker. A piece made only of newlines is joined back onto the sentence before
 * it.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace AIProofread
{
    public class StringUtil
    {
        private static string[] CutParagraphSentences(string para)
        {
            //单字符断句符
            para = Regex.Replace(para, "([。！？\\?])([^”’])", "$1\x0001$2", RegexOptions.Multiline);
            //英文省略号
            para = Regex.Replace(para, @"(\.{6})([^”’])", "$1\x0001$2", RegexOptions.Multiline);
            //中文省略号
            para = Regex.Replace(para, @"(\…{2})([^”’])", "$1\x0001$2", RegexOptions.Multiline);
            //断句号+引号（单字符断句符）
            para = Regex.Replace(para, "([。！？\\?][”’])([^，。！？\\?])", "$1\x0001$2", RegexOptions.Multiline);
            // "甲。乙。\n" is marked as "甲。\x0001乙。\x0001\n" and splits into "甲。", "乙。" and "\n", and
            // AfterProcessList then joins the "\n" onto "乙。".
            return para.Split('\x0001');
        }

        private static List<string> PreProcessList(string[] paragraphs)
        {
            List<string> list = new List<string>();
            foreach (var para in paragraphs)
            {
                // Lines "a", "" and "b" become "a\n\n" and "b\n"; empty lines before any text are
                // dropped.
                if (para.Length == 0)
                {
                    if (list.Count > 0)
                    {
                        list[list.Count - 1] += "\n";
                    }
                }
                else
                {
                    list.Add(para + "\n");
                }
            }
            return list;
        }

        private static List<string> AfterProcessList(string[] paragraphs)
        {
            List<string> list = new List<string>();
            foreach (var para in paragraphs)
            {
                // A piece of only "\n"s joins the previous sentence with all of them; a first
                // such piece would fail on an empty list.
                if (Regex.Match(para, "^\n+$").Success)
                {
                    list[list.Count - 1] += para;
                    continue;
                }
                else
                {
                    list.Add(para);
                }
            }
            return list;
        }

        /// <summary>
        /// 断句
        /// </summary>
        public static List<string> CutTextToSentences(string text)
        {
            List<string> list = new List<string>();
            string[] sentences;
            string[] paragraphs = text.Split(new string[] { "\r", "\n", "\r\n" }, System.StringSplitOptions.None);
            paragraphs = PreProcessList(paragraphs).ToArray();
            for (int j = 0; j < paragraphs.Length; j++)
            {
                sentences = CutParagraphSentences(paragraphs[j]);
                list.AddRange(AfterProcessList(sentences));
            }
            return list;
        }
    }
}
