/*
 * Ties one proofreading suggestion (a CorrectItem) to a Word bookmark named from its id. It
 * remembers the bookmark range's original font size and shading so that highlighting can be
 * undone. One constructor creates a new bookmark through DocumentUtil.AddBookmark from the item's
 * start and end, and the other adopts a bookmark that already exists. Selection enlarges the font
 * and unselection restores it. Process edits the bookmark text by tag for each accept status, then
 * either restores the original style or reapplies the highlight.
 */
using System;
using AIProofread;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Word;
using Bookmark = Microsoft.Office.Tools.Word.Bookmark;

namespace UtilLib
{
    /**
     * 校对项：用书签高亮显示校对错误，处理采纳、忽略及恢复
     */
    public partial class ProofreadItem
    {
        /**
         * 校对项所在的原句
         */
        public string OriginSentence { get; set; }

        /**
         * 校对项名称 即书签名称
         */
        public string Name { get; set; }

        /**
         * 每个校对项所属的文档ID
         */
        public int DocumentId { get; set; }

        /**
         * 每个校对项自己的内容 
         */
        public CorrectItem content;

        /**
         * 记录字体大小 在被选中时 加大字体
         */
        private float originSize;
        /**
         * 记录前景色 取消选中时恢复
         */
        private WdColor originColor;

        /**
         * 记录背景色
         */
        private WdColor originBackgroundColor;

        /**
         * 创建一个ProofreadItem的实例
         */
        public ProofreadItem(CorrectItem content, string originSentence, int documentId) 
        {
            this.content = content;
            this.DocumentId = documentId;
            this.OriginSentence = originSentence;
            // This always creates a new bookmark. It must run before SetMarkName, which reads the
            // bookmark's name.
            InitBookMark(null);
            SetMarkName();
        }

        private void SetMarkName() 
        {
            // Falls back to the name built from the id when no bookmark could be created.
            Name = mark != null ? mark.Name: Config.BuildBookmarkName(content.Id);
        }

        /**
         * 创建一个ProofreadItem的实例 通过书签
         */
        public ProofreadItem(CorrectItem content, string originSentence, Bookmark bookmark, int documentId)
        {
            this.DocumentId = documentId;
            this.OriginSentence = originSentence;
            this.content = content;
            // Without a bookmark, the style and process methods below all return early.
            if (bookmark != null)
            {
                mark = bookmark;
                originSize = bookmark.Range.Font.Size;
                originBackgroundColor = bookmark.Shading.BackgroundPatternColor;
                // 从已保存文档重建的书签已带标记色，恢复时不再保留
                if (originBackgroundColor == (WdColor)System.Drawing.ColorTranslator.ToOle(Colors.FromHex(Config.TextBackgroundColor)))
                {
                    originBackgroundColor = WdColor.wdColorAutomatic;
                }
                // The recorded foreground color is written back by UnSelect and ResetMarkStyle.
                originColor = bookmark.Shading.ForegroundPatternColor;
            }
            SetMarkName();
        }

        /**
         * 初始化 高亮书签
         */
        private void InitBookMark(Bookmark bookmark) 
        {
            // Insertions (tag "i") are created with a null color, and other tags use
            // content.Color. The bookmark is then renamed to the built name whatever name
            // AddBookmark gave it.
            mark = bookmark ?? DocumentUtil.AddBookmark(content.Tag == "i" ? null : content.Color, content.Start, content.End);
            if (mark != null) {
                originSize = mark.Range.Font.Size;
                mark.Name = Config.BuildBookmarkName(content.Id);
            }
        }


        private void OnMarkSelectionChange(object sender, SelectionEventArgs e)
        {

        }

        private void OnMarkSelected(object sender, SelectionEventArgs e)
        {
            Globals.ThisAddIn.ActiveDocument?.SelectMarkById(content.Id);
        }

        /**
         * 选中时将字体调大
         */
        public void Select()
        {
            if (mark == null)
            {
                return;
            }
            // Computed from originSize, so repeated calls do not stack: 10.5 gives 12.5 every
            // time.
            mark.Range.Font.Size = originSize + 2f;
        }

        public void UnSelect() 
        {
            try
            {
                if (mark == null)
                {
                    return;
                }
                // Restores the size and foreground color but leaves the background highlight;
                // errors are only logged.
                mark.Range.Font.Size = originSize;
                mark.Shading.ForegroundPatternColor = originColor;
            } catch (Exception e)
            {
                Logger.Log(e);
            }
        }
        private void SetMarkStyle() 
        {
            try
            {
                if (mark == null) 
                {
                    return;
                }
                // Word's WdColor takes OLE color values, so the configured hex color is converted
                // before it is assigned.
                var color = System.Drawing.ColorTranslator.ToOle(Colors.FromHex(Config.TextBackgroundColor));
                mark.Shading.BackgroundPatternColor = (WdColor)color;
            } catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        public void ResetMarkStyle() 
        {
            if (mark == null) {
                return;
            }
            if (mark.Range == null)
            {
                return;
            }
            try 
            {
                // Puts back all three recorded values, which removes both the enlargement and the
                // highlight.
                mark.Range.Font.Size = originSize;
                mark.Shading.ForegroundPatternColor = originColor;
                mark.Range.Shading.BackgroundPatternColor = originBackgroundColor;
            } catch(Exception e)
            {
                Logger.Log(e);
            }
        }

        /**
         * 按处理状态更新书签的文本和样式
         */
        public void Process(int status)
        {
            if (mark == null)
            {
                return;
            }
            // The status is recorded before the text is edited, even for values that no branch
            // below handles.
            content.IsAccept = status;
            // Accept: replace ("r") and insert ("i") write the suggested text, and delete ("d")
            // clears the range. Example: a "r" item with origin "ab" and text "ac" leaves "ac" in
            // the document.
            if (status == AcceptStatus.Accept)
            {
                // 采纳
                if (content.Tag == "r" || content.Tag == "i")
                {
                    mark.Text = content.Text;
                }
                else if (content.Tag == "d")
                {
                    mark.Text = "";
                }
                ResetMarkStyle();
            }
            else if (status == AcceptStatus.Review || status == AcceptStatus.Ignore)
            {
                // Review and Ignore keep the current text, except an insertion, whose placeholder
                // is removed because nothing is to be inserted.
                ResetMarkStyle();
                if (content.Tag == "i")
                {
                    mark.Text = "";
                }
            }
            else if (status == AcceptStatus.Default) 
            {
                // Default restores the suggestion: replace and delete put the original text back,
                // and an insert gets a blank placeholder made from the suggestion's length (3 for
                // a three-character insert). The highlight is then applied again.
                if (content.Tag == "r" || content.Tag == "d")
                {
                    mark.Text = content.Origin;
                } else if (content.Tag == "i")
                {
                    mark.Text = ToolUtil.GetBlankText(content.Text.Length);
                }
                SetMarkStyle();
            }
        }
    }
}
