/*
 * Tracks one open Word or WPS document for the proofreading add-in and links it to its own custom
 * task pane, which hosts a web view. The constructor runs Initialize, which records the path,
 * computes a hash id and creates the pane. Results from the proofreading service arrive as
 * CorrectContext lists. InitProofread locates each correction in the text, wraps it in a bookmark
 * and keeps it in the marks dictionary by item id. SelectMarkById, ProcessMark and
 * ClearAllProofreadMark then work on that dictionary. UI work started from other threads goes
 * through BeginInvoke on the pane's control, so the pane must exist before those methods are
 * called.
 */
using AIProofread.Controls;
using AIProofread.core;
using AIProofread.Util;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using UtilLib;
using Application = Microsoft.Office.Interop.Word.Application;
using Bookmark = Microsoft.Office.Tools.Word.Bookmark;
using MessageBox = System.Windows.Forms.MessageBox;
using Range = Microsoft.Office.Interop.Word.Range;

namespace AIProofread.Model
{
    // Inside AIProofread the namespace AIProofread.Action would hide System.Action.
    using Action = System.Action;

    public partial class DocumentInfo
    {
        /// <summary>
        /// Base pane width before scaling; CreateTaskPane uses it to compute MinWidth.
        /// </summary>
        public static readonly int MIN_WIDTH = 420;
        private static char[] ArticleSpecialChars = new char[] { '\x07', '\r', '\v', '\f' };

        /// <summary>
        /// missing 空对象
        /// </summary>
        private static Object missing = Type.Missing;
        /// <summary>
        /// Shared by every instance. It stays 0 until the first CreateTaskPane computes it, and any
        /// value below 10 counts as not yet computed.
        /// </summary>
        public static int MinWidth = 0;

        /// <summary>
        /// 文档对象
        /// </summary>
        public Document CurrentDocument { get; set; }

        /// <summary>
        /// 文档唯一id
        /// </summary>
        public string UniqueId
        {
            get
            {
                return uniqueId;
            }
        }

        /// <summary>
        /// 校对数据的缓存文件路径
        /// </summary>
        public string ProofreadCachePath => $"{CurrentDocument.FullName}-proofread.json";

        /// <summary>
        /// 是否是活动文档
        /// </summary>
        public bool IsActive { get; internal set; }

        /// <summary>
        /// 任务窗格是否可见
        /// </summary>
        public bool PaneVisible { get; set; }

        /// <summary>
        /// 文档自定编号 同时作为任务窗格的唯一id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 是否已经执行过校对
        /// </summary>
        public bool hasProofreaded;

        /// <summary>
        /// 是否已经处理过数据
        /// </summary>
        public bool hasProcessMark;
        /// <summary>
        /// Id of the mark that is currently selected; -1 means none is selected.
        /// </summary>
        private int selectProofreadId = -1;
        public string fileName;

        /// <summary>
        /// 检查文档保护状态
        /// </summary>
        public WdProtectionType ProtectionType => CurrentDocument.ProtectionType;
        /// <summary>
        /// 是否已经校对过
        /// </summary>
        public bool Proofread { get; set; }

        /// <summary>
        /// 是否正在校对
        /// </summary>
        public bool Proofreading { get; set; }
        /// <summary>
        /// 校对项的标记的缓存数据
        /// </summary>
        public Dictionary<int, ProofreadItem> marks = new Dictionary<int, ProofreadItem>();

        /// <summary>
        /// hash值
        /// </summary>
        private string uniqueId;
        private bool isResizing = false;
        /// <summary>
        /// 文档中选中的区域缓存的数据
        /// </summary>
        private List<Range> ranges = new List<Range>();
        /// <summary>
        /// Number of characters of surrounding text used as a search anchor when a correction is
        /// located in its paragraph.
        /// </summary>
        private static readonly int INSERT_FIND_OFFSET = 5;


        /// <summary>
        /// Initialize reads the document's FullName and creates the task pane, so the pane exists
        /// as soon as construction finishes.
        /// </summary>
        public DocumentInfo(Document doc)
        {
            CurrentDocument = doc;
            Initialize();
        }

        /// <summary>
        /// 显示校对界面
        /// </summary>
        public void ShowPane()
        {
            if (TaskPane != null)
            {
                TaskPane.Visible = PaneVisible = true;
            }
        }

        /// <summary>
        /// 显示通知弹窗
        /// </summary>
        /// <param name="message"></param>
        public void ShowDialog(string message, string confirmText, string confirmAction)
        {
            // BeginInvoke queues the form on the pane control's UI thread, so this can be called
            // from a background thread but needs TaskPane to be set.
            TaskPane.Control.BeginInvoke(new Action(() =>
            {
                FormMessage.ShowMessage(message, confirmText, confirmAction);
            }));
        }

        /// <summary>
        /// 显示
        /// </summary>
        /// <param name="message"></param>
        /// <param name="closeDelay"></param>
        public void ShowMessage(string message, int closeDelay)
        {
            // The continuation runs on a thread-pool thread after closeDelay milliseconds. The
            // close is marshalled back to the UI thread, and it is skipped if the user has already
            // closed and disposed the form.
            var msgForm = FormMessage.ShowMessage(message, closeDelay);
            Task.Delay(closeDelay).ContinueWith(t =>
            {
                if (msgForm.IsDisposed) return;
                TaskPane.Control.BeginInvoke(new Action(() =>
                {
                    msgForm.Close();
                }));
            });
        }

        public void ShowLogin(string action)
        {
            // The login form is modal, so the queued callback blocks the UI message loop until the
            // form closes; it is also kept in the add-in's LoginFormList.
            TaskPane.Control.BeginInvoke(new Action(() => {
                var loginForm = new FormLogin(action);
                Globals.ThisAddIn.LoginFormList.Add(loginForm); // 记录打开的窗体
                loginForm.ShowDialog();
            }));
        }

        /// <summary>
        /// 调试方法 查看文档状态
        /// </summary>
        /// <param name="tag"></param>
        private void ShowDocumentStatus(string tag)
        {
            Logger.Log($"{fileName} {tag} PaneVisible is {PaneVisible} Poofread is {Proofread} Proofreading is {Proofreading}");
        }
        /// <summary>
        /// 隐藏界面
        /// </summary>
        public void HidePane()
        {
            ShowDocumentStatus(" HidePane");
            if (TaskPane != null)
            {
                TaskPane.Visible = PaneVisible = false;
            }
        }

        /// <summary>
        /// 活动文档激活
        /// </summary>
        public void Active()
        {
            ShowDocumentStatus(" Active");
            IsActive = true;
            // In Word only IsActive changes here; in WPS the pane is shown again if it was visible
            // before the document was deactivated.
            if (Config.IS_WPS)
            {
                if (TaskPane != null && PaneVisible)
                {
                    TaskPane.Visible = true;
                }
            }
            
            
        }

        /// <summary>
        /// 文档停用
        /// </summary>
        public void Deactive()
        {
            ShowDocumentStatus(" Deactive");
            IsActive = false;
            if (Config.IS_WPS)
            {
                // Hiding the pane raises VisibleChanged, which sets PaneVisible to false. The
                // queued work sets it back to true after one second, so a later Active call in WPS
                // shows the pane again.
                if (PaneVisible)
                {
                    ThreadPool.QueueUserWorkItem((state) =>
                    {
                        Thread.Sleep(1000);
                        PaneVisible = true;
                    });
                }
                if (TaskPane != null && PaneVisible)
                {
                    TaskPane.Visible = false;
                }
            }
            
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Clears the web view before hiding and disposing the pane. A failure at any step is
            // logged and the remaining steps are skipped.
            try
            {
                ((ProofreadMainControl)TaskPane.Control).ResetWeb();
                HidePane();
                TaskPane?.Dispose();
            }
            catch (Exception e)
            {
                Logger.Log("Error", e);
            }
        }


        /// <summary>
        /// 计算文档的id
        /// </summary>
        private void ComputeUniqueId()
        {
            string path = CurrentDocument.FullName;
            // Computed once: an id that is already set is kept. A document with an empty FullName
            // leaves the id null.
            if (!string.IsNullOrEmpty(uniqueId) || string.IsNullOrEmpty(path))
            {
                return;
            }
            // The id is the string form of the path's hash code, so two DocumentInfo objects for
            // the same path get the same id.
            this.uniqueId = path.GetHashCode().ToString();
        }

        /// <summary>
        /// 大小改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Control_SizeChanged(object sender, EventArgs e)
        {
            // Setting TaskPane.Width raises SizeChanged again; the flag makes that nested call
            // return at once.
            if (isResizing)
            {
                return;
            }
            // Any width below the shared MinWidth is pushed back up while the pane is visible.
            if (TaskPane != null && TaskPane.Visible && TaskPane.Width < MinWidth)
            {
                isResizing = true;
                SendKeys.Send("{ESC}");
                TaskPane.Width = MinWidth;
                isResizing = false;
            }
        }

        /// <summary>
        /// 创建任务窗格显示控件
        /// </summary>
        public void CreateTaskPane()
        {
            ProofreadMainControl control = new ProofreadMainControl();
            if (MinWidth < 10)
            {
                // Scales the base width by the label's measured width. For example, a label width
                // of 42 gives 420 * 42 / 42 = 420, and 63 gives 630.
                MinWidth = MIN_WIDTH * control.LabelWidth() / 42;
            }

            // The pane starts hidden. Its VisibleChanged handler keeps PaneVisible and the ribbon
            // buttons in step with the pane.
            TaskPane = Globals.ThisAddIn.CustomTaskPanes.Add(control, " ");
            TaskPane.Visible = false;
            control.Width = MinWidth;
            TaskPane.Width = MinWidth;
            control.SizeChanged += Control_SizeChanged;
            TaskPane.VisibleChanged += TaskPane_VisibleChanged;
        }

        public void CheckBtnStatus()
        {
            if (Globals.ThisAddIn.ribbon != null)
            {
                // The show-panel button is enabled only after a proofread and while the pane is
                // hidden. The common buttons are disabled while proofreading is running.
                Globals.ThisAddIn.ribbon.BtnShowPanel.Enabled = !PaneVisible && Proofread;
                Globals.ThisAddIn.ribbon.SetCommonBtnStatus(!Proofreading);
            }
        }
        /// <summary>
        /// 任务窗格可见性变化响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TaskPane_VisibleChanged(object sender, EventArgs e)
        {
            PaneVisible = TaskPane.Visible;
            CheckBtnStatus();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
            fileName = CurrentDocument.FullName;
            ranges.Clear();
            ComputeUniqueId();
            if (TaskPane == null)
            {
                CreateTaskPane();
            }
        }

        /// <summary>
        ///  处理选区改变
        /// </summary>
        /// <param name="s">选区</param>
        public void ProcessSelectionChange(Selection s)
        {
            
            if (s.Bookmarks != null && s.Bookmarks.Count > 0 && s.Range.Start == s.Range.End)
            {
            }
        }


        /// <summary>
        /// 获取全文内容
        /// </summary>
        /// <returns></returns>
        public string GetText()
        {
            // Passing missing for both bounds gives a range over the whole document.
            return CurrentDocument.Range(ref missing, ref missing).Text;
        }

        /// <summary>
        /// 获取选中的文本
        /// </summary>
        /// <returns></returns>
        public string GetSelectedText()
        {
            return CurrentDocument.ActiveWindow.Selection.Text;
        }

        /// <summary>
        /// 获取区域文本
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public string GetRangeText(Range range)
        {
            var text = range?.Text;
            // A null range or empty text both give "".
            return string.IsNullOrEmpty(text) ? "" : text;
        }


        /// <summary>
        /// 仅仅保存校对数据的缓存
        /// </summary>
        /// <param name="cacheData"></param>
        private void SaveProofreadCache(string cacheData)
        {
            if (!CurrentDocument.Saved)
            {
                if (!CurrentDocument.Saved)
                {
                    
                    // The document is saved only if the user answers Yes; declining leaves it
                    // unsaved.
                    if (MessageBox.Show("当前文档尚未保存，是否保存？", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        CurrentDocument.Save();
                    }
                }
            }
        }
        /// <summary>
        /// 定位校对项
        /// </summary>
        /// <param name="item"></param>
        public void LocateAllProofreadItems(List<CorrectContext> list)
        {
            // A single prevOffset runs across every item of every context, so each search starts
            // at or after the position where the previous one ended.
            int prevOffset = 0;
            foreach (var ctx in list)
            {
                if (ctx.CorrectItems != null && ctx.CorrectItems.Count > 0)
                {
                    foreach (var item in ctx.CorrectItems)
                    {
                        this.LocateProofreadItem(item, ctx, ref prevOffset);
                    }
                }
            }
        }

        /// <summary>
        /// 根据校对的信息获取文档中要标记的范围
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private Range LocateProofreadItem(CorrectItem correct, CorrectContext ctx, ref int prevOffset)
        {
            // Paragraphs is 1-based. A paragraph number past the end gives null, and the item is
            // then not located.
            if (ctx.ParagraphNumber > CurrentDocument.Paragraphs.Count)
            {
                return null;
            }
            Paragraph paragraph = CurrentDocument.Paragraphs[ctx.ParagraphNumber];
            if (paragraph == null)
            {
                return null;
            }
            Range paragraphRange = paragraph.Range;
            string text = paragraphRange.Text;
            int paragraphStart = paragraphRange.Start;
            // Sentences is also 1-based. The sentence's start is saved on the context for later
            // offset arithmetic.
            Range paragraphSentence = paragraphRange.Sentences[ctx.SentenceNumber];
            // The sentence's start is already absolute in the document.
            ctx.SentenceOffset = paragraphSentence.Start;
            int sentenceOffset = ctx.SentenceOffset;
            // If the sentence text still matches the text that was sent, the correction's Start
            // and End offsets apply directly from the sentence start. The range is used only if
            // its text equals Origin.
            if (paragraphSentence.Text == ctx.Insert)
            {
                var range = CurrentDocument.Range(sentenceOffset + correct.Start, sentenceOffset + correct.End);
                if (range.Text == correct.Origin)
                {
                    return range;
                }
            }
            string content = ctx.Insert;

            if (correct.Tag == "i")
            {
                // For an insertion with Start above 2, up to five characters before it are
                // searched for. For example, with content "abcdefghij" and Start 7 the code
                // searches for "cdefg", and the caret goes just after the match. Otherwise it
                // searches for up to five characters starting at Start, and the caret goes at the
                // start of that match.
                var findBefore = correct.Start > 2 ? (correct.Start > INSERT_FIND_OFFSET ? content.Substring(correct.Start - INSERT_FIND_OFFSET, INSERT_FIND_OFFSET) : content.Substring(0, correct.Start)) : null;
                var findAfter = findBefore != null ? null : (correct.End + INSERT_FIND_OFFSET < content.Length ? content.Substring(correct.Start, INSERT_FIND_OFFSET) : content.Substring(correct.Start, content.Length - correct.Start));
                var index = findBefore != null || findAfter != null ? text.IndexOf(findBefore ?? findAfter, prevOffset) : -1;
                if (index != -1)
                {
                    var insertPosition = paragraphStart + index + (findBefore != null ? findBefore.Length : 0);
                    // An insertion is returned as an empty range, so its bookmark holds no text
                    // until placeholder text is written into it.
                    return CurrentDocument.Range(insertPosition, insertPosition);
                }
            }
            //语法固定错误
            int start = correct.Start, end = correct.End;
            // The same anchor search is used for replacements. The candidate range starts after
            // the before-anchor, or at the after-anchor, and spans End - Start characters.
            var startBefore = start > 2 ? (start > INSERT_FIND_OFFSET ? content.Substring(start - INSERT_FIND_OFFSET, INSERT_FIND_OFFSET) : content.Substring(0, start)) : null;
            var endAfter = startBefore != null ? null : (end + INSERT_FIND_OFFSET < content.Length ? content.Substring(start, INSERT_FIND_OFFSET) : content.Substring(start, content.Length - start));
            var pos = startBefore != null || endAfter != null ? text.IndexOf(startBefore ?? endAfter, prevOffset) : -1;

            if (pos != -1)
            {
                var anchorPosition = paragraphRange.Start + pos + (startBefore != null ? startBefore.Length : 0);
                var range = CurrentDocument.Range(anchorPosition, anchorPosition + end - start);
                // The anchor match is accepted only if the text under it equals Origin; otherwise
                // the code falls through to a plain search.
                if (range.Text == correct.Origin)
                {
                    return range;
                }
            }
            
            // As a last step the code searches for Origin itself from prevOffset within the
            // paragraph. Only the first match is used, and no match gives null.
            pos = text.IndexOf(correct.Origin, prevOffset);
            if (pos == -1)
            {
                return null;
            }

            pos = paragraphStart + pos;
            return CurrentDocument.Range(pos, pos + correct.Origin.Length);
        }

        /// <summary>
        /// 发送信息到web页面
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="data"></param>
        public void SendMessageToWeb(string msg, object data)
        {
            // The message is serialized as a WebMessage envelope carrying msg and data.
            string json = JsonConvert.SerializeObject(new WebMessage(msg, data));
            var control = (ProofreadMainControl)TaskPane.Control;
            try
            {
                // If WebView2 is not ready, the thread waits one second once and then posts. Any
                // exception, including the one thrown if it is still null, is logged and not
                // rethrown.
                if (control.web.CoreWebView2 == null) {
                    Thread.Sleep(1000);
                }
                control.web.CoreWebView2.PostWebMessageAsJson(json);
            }
            catch (Exception e)
            {
                Logger.Log("SendMessage", "send message to web error \n" + e.Message + "\n" + msg + data.ToString());
            }
        }
        /// <summary>
        /// 清除所有标记
        /// </summary>
        public void ClearAllProofreadMark()
        {
            try
            {
                selectProofreadId = -1;
                foreach (ProofreadItem item in marks.Values)
                {
                    if (item.mark != null)
                    {
                        // Insertions the user has not acted on hold placeholder blanks written by
                        // InitProofread, so that text is removed before the style is reset.
                        if (item.content.Tag == "i" && item.content.IsAccept == AcceptStatus.Default)
                        {
                            item.mark.Text = "";
                        }
                        item.ResetMarkStyle();

                    }
                }

                DocumentUtil.ClearProofreadMarks(CurrentDocument);
            } 
            catch (Exception e)
            {
                Logger.Log("ClearAllProofreadMark", e);
            }
            // The dictionary is cleared even if clearing the marks threw, so the document is left
            // with no tracked marks either way.
            marks.Clear();
        }

        /// <summary>
        /// 根据id选择文档中的对应标记
        /// </summary>
        /// <param name="proofreadId"></param>
        public void SelectMarkById(int proofreadId)
        {
            SelectMarkById(proofreadId, true);
        }
        public void SelectMarkById(int proofreadId, bool noticeToWeb)
        {
            // Selecting the id that is already selected does nothing, and the web page is not
            // notified.
            if (proofreadId == selectProofreadId)
            {
                return;
            }
            // The previous mark is unselected if its bookmark still exists. If the bookmark is
            // gone, for example because the user deleted the marked text, the stale entry is
            // dropped.
            if (selectProofreadId != -1 && marks.ContainsKey(selectProofreadId))
            {
                ProofreadItem last = marks[selectProofreadId];
                if (last != null && CurrentDocument.Bookmarks.Exists(last.Name))
                {
                    marks[selectProofreadId].UnSelect();
                } else
                {
                    marks.Remove(selectProofreadId);
                }
                
            }
            // The new id is recorded before its mark is checked, so an id that is unknown or -1
            // still clears the selection.
            selectProofreadId = proofreadId;
            if (proofreadId != -1 && marks.ContainsKey(proofreadId))
            {
                 Bookmark mark = marks[proofreadId].mark;
                if (mark == null)
                {
                    return;
                }
                // A mark whose bookmark no longer exists is removed and not selected, and the web
                // page is not notified.
                if (mark != null && !CurrentDocument.Bookmarks.Exists(mark.Name))
                {
                    marks.Remove(proofreadId);
                    return;
                }
                object type = WdGoToItem.wdGoToBookmark;
                object name = mark.Name;
                
                // GoTo with wdGoToBookmark moves the document's selection to the bookmark before
                // the mark is styled as selected.
                Globals.ThisAddIn.Application.ActiveWindow.Selection.GoTo(ref type, ref missing, ref missing, ref name);
                marks[proofreadId].Select();

            }

            // Callers that pass false stop the select-proofread message from being sent back to
            // the web page.
            if (noticeToWeb)
            {
                Globals.ThisAddIn.SendMessageToWeb("select-proofread", proofreadId);
            }
        }

        /// <summary>
        /// 接口返回校对数据之后 设置校对标记
        /// </summary>
        /// <param name="list"></param>
        public void InitProofread(List<CorrectContext> list)
        {
            // Marks that were created earlier are kept. Only correction ids not yet in marks are
            // located, so calling this again with the same data adds nothing.
            hasProofreaded = true;
            int prevOffset = 0;
            List<int> disabledItems = new List<int>();
            List<InsertMarkData> insertItems = new List<InsertMarkData>();
            foreach (var item in list)
            {
                Logger.Log($"correct content:{item.Insert}");
                int sentenceOffset = item.SentenceOffset;
                if (item.CorrectItems != null && item.CorrectItems.Count > 0)
                {
                    // prevOffset restarts for each context, because each context is searched
                    // within its own paragraph.
                    prevOffset = 0;
                    int needCache = 0;
                    foreach (var correct in item.CorrectItems)
                    {
                        if (!this.marks.ContainsKey(correct.Id))
                        {

                            Logger.Log($"mark type {correct.Tag} data {correct.Origin}->{correct.Text}");
                            var prevOffsetBeforeLocate = prevOffset; 
                            var mark = DocumentUtil.FindRangeAndCreateBookmark(correct, item, CurrentDocument, ref prevOffset);
                            // If locating did not move prevOffset forward, it is set to the
                            // sentence offset plus the item's Start, so the next search still
                            // moves on.
                            if(prevOffsetBeforeLocate >= prevOffset)
                            {
                                prevOffset = sentenceOffset + correct.Start;
                            }
                            if (correct.Tag != "i")
                            {
                                needCache++;
                            }
                            if (mark != null)
                            {
                                // The first Id is the correction's id and the last is this
                                // document's Id.
                                this.marks.Add(correct.Id, new ProofreadItem(correct, item.Insert, mark, Id));
                                try
                                {
                                    if (correct.Tag == "i")
                                    {
                                        // Insertions are only collected here. Writing their
                                        // placeholder text now would shift text positions that
                                        // later items in the loop still search by.
                                        insertItems.Add(new InsertMarkData()
                                        {
                                            Mark = mark,
                                            InsertLength = correct.Text.Length
                                        });
                                    } else
                                    {
                                        SetMarkStyle(mark);
                                    }
                                }
                                catch (Exception e)
                                {
                                    Logger.Log($"mark color error {e.Message}");
                                }
                            }
                            else
                            {
                                // Corrections that cannot be located are sent to the web page as
                                // disabled after the loop.
                                disabledItems.Add(correct.Id);
                                Logger.Log(JsonConvert.SerializeObject(new Dictionary<string, object>() {
                                    { "message",  "没有找到标记对象"},
                                    { "origin", correct },
                                    { "origin_correct",  item },
                                    { "new_text", item.NewText },
                                    { "paragraph_num",  item.ParagraphNumber }
                                }));

                            }

                        }
                    }
                }
            }
            foreach(var item in insertItems)
            {
                try
                {
                    // 生成一个空白格
                    item.Mark.Text = ToolUtil.GetBlankText(item.InsertLength);
                    SetMarkStyle(item.Mark);
                }
                catch (Exception e)
                {
                    Logger.Log(e);
                }
            }
            insertItems.Clear();
            // Sent even when the list is empty.
            MainPanelWebMessage.DisabledProofreadItem(disabledItems);

        }

        /// <summary>
        /// 设置校对对象的标记样式
        /// </summary>
        /// <param name="mark"></param>
        private void SetMarkStyle(Bookmark mark)
        {
            // Converts the configured hex color to a .NET Color, then to an OLE color value, which
            // Word's WdColor accepts directly.
            WdColor color = (WdColor)ColorTranslator.ToOle(Colors.FromHex(Config.TextBackgroundColor));
            mark.Shading.BackgroundPatternColor = color;
        }

        /// <summary>
        /// 初始化缓存数据
        /// </summary>
        /// <param name="list"></param>
        public void InitProofreadCache(List<CorrectContext> list)
        {
            // Rebuilds the marks from bookmarks already in the document and creates none. Items
            // whose bookmark cannot be found are left out.
            marks.Clear();
            foreach (CorrectContext correct in list)
            {
                correct.CorrectItems?.ForEach(item =>
                {
                    Bookmark mark = DocumentUtil.FindBookMarkByCorrect(item);
                    if (mark != null)
                    {
                        ProofreadItem proofreadItem = new ProofreadItem(item, correct.Insert, mark, this.Id);
                        marks.Add(item.Id, proofreadItem);
                    }
                });
            }
        }

        /// <summary>
        /// 根据数据中的信息查找对应的书签
        /// </summary>
        private void FindMarkByCorrectItem()
        {
            
        }


        /// <summary>
        /// 获取全文内容和段落
        /// </summary>
        /// <returns></returns>
        public DocumentContent GetAllParagraphs()
        {
            string origin = CurrentDocument.Content.Text;
            string trimText = HostHelper.ReplaceSpecialChars(origin, true);
            // String.Split tries the separators in array order at each position, so listing "\r\a"
            // first makes a cell-end pair count as one break rather than two.
            string[] cuts = new string[] {"\r\a", "\a","\r", "\v", "\f" };
            string[] originCut = origin.Split(cuts, StringSplitOptions.None);
            string[] trimCut = trimText.Split(new char[] { '\n'});
            List<string> paragraphs = new List<string>();
            Paragraphs paras = CurrentDocument.Paragraphs;
            int count = paras.Count;
            // Word collections are 1-based, so the loop runs from 1 to Count inclusive.
            for (int i = 1; i <= count; i++)
            {
                paragraphs.Add(GetParagraphText(paras[i]));
            }
            return new DocumentContent()
            {
                OriginCut = originCut,
                TrimCut = trimCut,
                Paragraphs = paragraphs.ToArray()
            };
        }

        private string GetParagraphText(Paragraph paragraph)
        {
            return GetRangeText(paragraph.Range);
        }

        public int GetTotalParagraphNumber()
        {
            return CurrentDocument.Paragraphs.Count;
        }

        public string GetOriginFileData()
        {
            // Reads the saved file on disk, so unsaved edits are not included; FileShare.ReadWrite
            // lets this open while Word holds the file open for writing.
            using (FileStream fs = new FileStream(CurrentDocument.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // The whole saved file is read into memory and returned as one Base64 string.
                byte[] byteData = new byte[fs.Length];
                fs.Read(byteData, 0, byteData.Length);
                return Convert.ToBase64String(byteData);
            }
        }

        internal void ProcessMark(int proofreadId, int status)
        {
            // Only positive ids that exist in marks are processed. Otherwise hasProcessMark stays
            // unchanged.
            if (proofreadId > 0 && marks.ContainsKey(proofreadId))
            {
                hasProcessMark = true;
                this.marks[proofreadId].Process(status);
            }
        }

        internal bool Saved()
        {
            // Unsaved documents are reported as unsaved only if they were never proofread, or if a
            // mark was processed. A document that was proofread but had no mark processed counts
            // as saved even though Word reports unsaved changes.
            if (CurrentDocument.Saved)
            {
                return true;
            }
            if (!hasProofreaded && !CurrentDocument.Saved)
            {
                return false;
            }
            if (hasProofreaded && hasProcessMark && !CurrentDocument.Saved)
            {
                return false;
            }
            return true;
        }


        public void Save()
        {
            CurrentDocument.Save();
        }

        public void FocusToPanel()
        {
            TaskPane.Visible = true;
            // The pane is made visible first so that the control can take focus.
            TaskPane.Control.Focus();  // 确保控件先获得焦点
        }

        internal void Close()
        {
            try
            {
                // Unlike Dispose, this clears the cached data and disposes the pane without
                // resetting the web view or hiding the pane first.
                this.marks.Clear();
                this.ranges.Clear();
                TaskPane.Dispose();
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }

        }

        public void ExportResult()
        {
            TaskPane.Control.BeginInvoke(new Action(() =>
            {
                DocumentUtil.ExportProofreadResult();
            }));
        }

        internal void ShowUpgrade(string data, bool force)
        {
            TaskPane.Control.BeginInvoke(new Action(() =>
            {
                UpgradeData upgrade = JsonConvert.DeserializeObject<UpgradeData>(data);
                // Checks the upgrade data against the running version; this result is used only on
                // the Ext == 1 path.
                var needUpgrade = upgrade.NeedUpgrade(Config.APP_VERSION);
                
                if (force)
                {
                    // A forced notice is shown at most once: after the user declines, later forced
                    // calls return without asking. Declining also disables the buttons tagged for
                    // upgrade.
                    if (Config.UpgradeForcedNotice)
                    {
                        return;
                    }
                    if (MessageBox.Show(upgrade.Message, "是否确认更新", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        Config.UpgradeForcedNotice = true;
                        Globals.ThisAddIn.ribbon.SetBtnStatus("disable-by-upgrade", false);
                        return;
                    }
                }
                // If Ext is 1, the download link opens in the system browser, after a confirmation
                // that is skipped when the upgrade is forced. Any other Ext value starts the
                // upgrade process directly.
                if (upgrade.Ext == 1)
                {
                    if (!needUpgrade)
                    {
                        ShowDialog("当前版本为最新版本，无需升级", "", "");
                        return;
                    }
                    if (!force && MessageBox.Show(upgrade.Message, "是否确认更新", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        Globals.ThisAddIn.ribbon.SetBtnStatus("disable-by-upgrade", false);
                        return;
                    }
                    Bridge.bridge.OpenUrlWithOsBrowser(upgrade.DownloadUrl);
                }
                else
                {
                    Bridge.StartUpgradeProcess(true);
                }
            }));
        }

        public void ShowSetting()
        {
            TaskPane.Control.BeginInvoke(new Action(() =>
            {
                var setting = new FormSetting();
                setting.Show();
            }));
        }

        public void ShowWebView(string url, int width, int height, bool dialog)
        {
            // A dialog view is modal and centered on the screen. Otherwise the view is modeless
            // and centered on its parent.
            TaskPane.Control.BeginInvoke(new Action(() =>
            {
                var webView = new FormWebView(url, width, height);
                if (dialog)
                {
                    webView.StartPosition = FormStartPosition.CenterScreen;
                    webView.ShowDialog();
                    return;
                }
                webView.StartPosition = FormStartPosition.CenterParent;
                webView.Show();
            }));
        }
    }
}
