/*
 * Turns placed proofreading marks into export rows with page and line numbers. Items without a
 * mark are skipped, and the rest are sorted by the start of their mark's range. Word is asked for
 * each page through Ribbon1.GetIndexPageNumber and for each line through GetLineNumber.
 */
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.Linq;
using UtilLib;

namespace AIProofread.Model
{
    public class ExportDataItem
    {
        public CorrectItem Item { get; set; }
        public string OriginSentence { get; set; }
        public int PageNumber { get; set; }
        public int LineNumber { get; set; }

        /// <summary>
        /// One row per placed mark, in document order.
        /// </summary>
        public static List<ExportDataItem> GetExportData(Dictionary<int, ProofreadItem> marks)
        {
            return marks.Values.Where(m => m.mark != null).OrderBy(m => m.mark.Range.Start).Select(m => new ExportDataItem
            {
                Item = m.content,
                OriginSentence = m.OriginSentence,
                PageNumber = Ribbon1.GetIndexPageNumber(m.mark.Range),
                LineNumber = GetLineNumber(m.mark.Range)
            }).ToList();
        }

        private static int GetLineNumber(Range range)
        {
            try
            {
                // Word reports the line of the range's first character. If that lookup or the
                // parse fails, the row gets -1 instead of stopping the whole export.
                return int.Parse(range.Information[WdInformation.wdFirstCharacterLineNumber].ToString());
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }
}
