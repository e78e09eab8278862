/*
 * Data of proofreading suggestions. A CorrectItem is one change with its text, span, color and
 * review state. A CorrectContext groups items with their paragraph number, sentence number and
 * offset. AcceptStatus names the integer states 0 to 3.
 */
using System.Collections.Generic;

namespace UtilLib
{
    public class CorrectItem
    {
        public int Id { get; set; }
        /// <summary>"r" replace, "d" delete, "i" insert.</summary>
        public string Tag { get; set; }
        public string Type { get; set; }
        public string Origin { get; set; }
        public string Text { get; set; }
        public int Start { get; set; }
        public int End { get; set; }
        public string Color { get; set; }
        public string Addition { get; set; }
        public int IsAccept { get; set; }
    }

    public class CorrectContext
    {
        public string Insert { get; set; }
        public string NewText { get; set; }
        public int ParagraphNumber { get; set; }
        public int SentenceNumber { get; set; }
        public int SentenceOffset { get; set; }
        public List<CorrectItem> CorrectItems { get; set; }
    }

    public static class AcceptStatus
    {
        public const int Default = 0;
        public const int Accept = 1;
        public const int Review = 2;
        public const int Ignore = 3;
    }
}
