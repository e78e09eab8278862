/*
 * Plain containers for document text cut into pieces, and for a bookmark with the length of text
 * inserted at it. Also holds a helper that reports proofreading ids with no place in the document
 * to the panel.
 */
using System.Collections.Generic;

namespace AIProofread.Model
{
    public class DocumentContent
    {
        public string[] OriginCut { get; set; }
        public string[] TrimCut { get; set; }
        public string[] Paragraphs { get; set; }
    }

    public class InsertMarkData
    {
        public Microsoft.Office.Tools.Word.Bookmark Mark { get; set; }
        public int InsertLength { get; set; }
    }

    public static class MainPanelWebMessage
    {
        /// <summary>
        /// Tells the panel which items found no place in the document.
        /// </summary>
        public static void DisabledProofreadItem(List<int> ids)
        {
            // A null or empty list sends nothing, so the panel gets this message only when there
            // are ids to disable.
            if (ids != null && ids.Count > 0)
            {
                Globals.ThisAddIn.SendMessageToWeb("disabled-proofread-item", ids);
            }
        }
    }
}
