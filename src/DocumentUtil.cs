/*
 * Records proofreading results in the active Word document as VSTO bookmarks tagged
 * "ai_proofread", sometimes shading their ranges, and removes those bookmarks and shading again. A
 * correction's range is located in one of three ways. The first is its stored sentence offsets.
 * The second is a short anchor cut from the sentence text next to the correction. The third is a
 * plain search for the original text starting at prevOffset. The static markId counter is shared
 * by AddBookmark and SectionAddMark to make the names ai_mark_N unique. ExportProofreadResult asks
 * for a file name, and ProcessExport then writes the active document's marks to a seven-column
 * xlsx sheet through NPOI.
 */
using Microsoft.Office.Tools.Word;
using Newtonsoft.Json;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using UtilLib;
using Colors = UtilLib.Colors;
using Document = Microsoft.Office.Interop.Word.Document;
using Range = Microsoft.Office.Interop.Word.Range;
using Word = Microsoft.Office.Interop.Word;
using static Microsoft.Office.Interop.Word.WdColor;

namespace AIProofread
{
    public class DocumentUtil
    {
        /// <summary>
        /// Shared by AddBookmark and SectionAddMark and incremented after each use, so the names
        /// run ai_mark_0, ai_mark_1 and so on for as long as the class stays loaded.
        /// </summary>
        private static int markId = 0;
        /// <summary>
        /// Count of characters of the sentence text used as a search anchor around a correction
        /// when its stored offsets no longer match the document.
        /// </summary>
        private static readonly int INSERT_FIND_OFFSET = 5;

        /// <summary>
        /// 在文档中添加书签
        /// </summary>
        public static Bookmark AddBookmark(string color, int start, int end)
        {
            var doc = Globals.ThisAddIn.Application.ActiveDocument;

            // A request that reaches past the end of the document returns null and marks nothing.
            var docEnd = doc.Range().End;
            if (start > docEnd || end > docEnd)
            {
                return null;
            }

            // The VSTO wrapper provides Controls.AddBookmark, which returns a host-control
            // Bookmark that can carry a Tag.
            var manageDoc = Globals.Factory.GetVstoObject(doc);
            object rangeStart = start;
            object rangeEnd = end;
            var range = manageDoc.Range(ref rangeStart, ref rangeEnd);

            Bookmark bookmark = manageDoc.Controls.AddBookmark(range, $"ai_mark_{markId++}");
            bookmark.Tag = "ai_proofread";
            // A null color adds the bookmark and leaves the existing shading unchanged.
            if (color != null)
            {
                // The hex string becomes a System.Drawing color and then an OLE color value, which
                // is cast to WdColor for Word.
                range.Shading.BackgroundPatternColor = (Word.WdColor)System.Drawing.ColorTranslator.ToOle(Colors.FromHex(color));
            }
            return bookmark;
        }

        /// <summary>
        /// Gives every section of the active document its own ai_mark_N bookmark and shading; color
        /// is used without a null check here.
        /// </summary>
        public static void SectionAddMark(string color)
        {
            var manageDoc = Globals.Factory.GetVstoObject(Globals.ThisAddIn.Application.ActiveDocument);
            foreach (Word.Section section in manageDoc.Sections)
            {
                var range = section.Range;
                Bookmark bookmark = manageDoc.Controls.AddBookmark(range, $"ai_mark_{markId++}");
                bookmark.Tag = "ai_proofread";
                range.Shading.BackgroundPatternColor = (Word.WdColor)System.Drawing.ColorTranslator.ToOle(Colors.FromHex(color));
            }
        }

        /// <summary>
        /// 获得文档中所有的书签
        /// </summary>
        /// <returns>书签名</returns>
        public static List<string> GetAllBookmark()
        {
            // Lists every Word bookmark name in the active document, including bookmarks this
            // class did not create.
            var _bookMarks = Globals.ThisAddIn.Application.ActiveDocument.Bookmarks;
            var marks = new List<string>();
            foreach (Word.Bookmark bookmark in _bookMarks)
            {
                marks.Add(bookmark.Name);
            }
            return marks;
        }

        public static void RemoveBookmark()
        {
            // Passing null skips the existence check in the overload below.
            RemoveBookmark(null);
        }

        public static void ClearProofreadMarks(Document document)
        {
            var _bookMarks = document.Bookmarks;
            _ = Globals.Factory.GetVstoObject(document).Controls;
            // A copy, because deleting from Word's live collection while enumerating it skips the
            // bookmark after each deleted one.
            foreach (Word.Bookmark bookmark in _bookMarks.Cast<Word.Bookmark>().ToList())
            {
                // Bookmarks whose names Config.IsProofreadMark accepts are unshaded and then
                // deleted; all other bookmarks are left alone.
                if (Config.IsProofreadMark(bookmark.Name))
                {
                    // The shading is reset before Delete because the range is reached through the
                    // bookmark itself.
                    bookmark.Range.Shading.BackgroundPatternColor = wdColorAutomatic;
                    try
                    {
                        bookmark.Delete();
                    }
                    catch (Exception e)
                    {
                        // A failed delete is logged, and the loop goes on with the remaining
                        // marks.
                        Logger.Log("remove mark", e);
                    }
                }
            }
        }

        /// <summary>
        /// 移除文档中指定名称的书签
        /// </summary>
        public static void RemoveBookmark(string markId)
        {
            var m_doc = Globals.Factory.GetVstoObject(Globals.ThisAddIn.Application.ActiveDocument);
            // Returns early when the document has no bookmarks or when the named bookmark does not
            // exist.
            if (m_doc.Bookmarks.Count == 0)
            {
                return;
            }
            if (markId != null && !m_doc.Bookmarks.Exists(markId))
            {
                return;
            }
            var _bookMarks = Globals.ThisAddIn.Application.ActiveDocument.Bookmarks;
            foreach (Word.Bookmark bookmark in _bookMarks)
            {
                // Word bookmark names are unique, so at most one bookmark matches, and it is
                // unshaded and deleted.
                if (bookmark.Name == markId)
                {
                    bookmark.Range.Shading.BackgroundPatternColor = wdColorAutomatic;
                    bookmark.Delete();
                }
            }
        }

        public static List<string> GetSectionText()
        {
            var m_doc = Globals.Factory.GetVstoObject(Globals.ThisAddIn.Application.ActiveDocument);
            var list = new List<string>();
            // A document with no sections gives an empty list; otherwise each section's text is
            // added in document order.
            if (m_doc.Sections.Count == 0)
            {
                return list;
            }

            foreach (Word.Section range in m_doc.Sections)
            {
                list.Add(range.Range.Text);
            }
            return list;
        }

        /// <summary>
        /// 定位文本范围
        /// </summary>
        public static Range FindRange(CorrectItem correct, CorrectContext context, ref int prevOffset, Document document, Range range)
        {
            // Tries three ways in order. First it uses the stored offsets: with range.Start 100,
            // SentenceOffset 20 and a correction at 3..5, it checks document positions 123..125.
            // Next it uses an anchor, and last a plain search for origin. Each of the first two is
            // accepted only when the text there equals origin.
            var rangeText = range.Text;
            var origin = correct.Origin;
            var start = correct.Start;
            var end = correct.End;
            var sentenceOffset = context.SentenceOffset;
            var insert = context.Insert;
            Range find;
            object findStart = range.Start + sentenceOffset + start;
            object findEnd = range.Start + sentenceOffset + end;
            try
            {
                find = document.Range(ref findStart, ref findEnd);
                if (find.Text == origin) return find;
                // For start > 2 the anchor is up to five characters before the correction: start 8
                // takes insert[3..8) and start 4 takes insert[0..4). For start 0–2 it is the text
                // from the correction onward, five characters or up to the end of insert.
                var startBefore = start > 2 ? (start > INSERT_FIND_OFFSET ? insert.Substring(start - INSERT_FIND_OFFSET, INSERT_FIND_OFFSET) : insert.Substring(0, start)) : null;
                var endAfter = startBefore == null ? (end + INSERT_FIND_OFFSET < insert.Length ? insert.Substring(start, INSERT_FIND_OFFSET) : insert.Substring(start, insert.Length - start)) : null;
                // The anchor is searched in the range text from prevOffset, so earlier matches in
                // the same range are skipped.
                var index = startBefore != null || endAfter != null ? rangeText.IndexOf(startBefore ?? endAfter, prevOffset) : -1;
                if (index != -1)
                {
                    // A preceding anchor's length is added so the position lands on the
                    // correction's first character; a following anchor already starts there.
                    int position = range.Start + index + (startBefore != null ? startBefore.Length : 0);
                    findStart = position;
                    findEnd = position + end - start;
                    find = document.Range(ref findStart, ref findEnd);
                    if (find.Text == origin) return find;
                }

                // As a last resort it takes the first occurrence of origin at or after prevOffset
                // and returns it without a further check.
                index = rangeText.IndexOf(origin, prevOffset);
                if (index != -1)
                {
                    index += range.Start;
                    findStart = index;
                    findEnd = index + origin.Length;
                    find = document.Range(ref findStart, ref findEnd);
                    return find;
                }
                else
                {
                    // When nothing is found, the searched range is logged as JSON and the method
                    // returns null.
                    Logger.Log(JsonConvert.SerializeObject(new Dictionary<string, object>
                    {
                        ["message"] = range.Find.Found ? "搜索到可用位置" : "没有搜索到可用位置",
                        ["search_start"] = range.Start,
                        ["search_end"] = range.End,
                        ["search_text"] = range.Text
                    }));
                }
            }
            catch (Exception e)
            {
                // Exceptions from Substring or Range are logged, and null is returned.
                Logger.Log(e);
            }

            return null;
        }

        /// <summary>
        /// 根据信息在文档中添加书签
        /// </summary>
        public static Bookmark FindRangeAndCreateBookmark(CorrectItem correct, CorrectContext context, Document document, ref int prevOffset)
        {
            Bookmark bookmark = null;
            try
            {
                // Any existing control with this correction's bookmark name is removed first so a
                // new one can be added under the same name; a failure to remove is ignored.
                var cm = Globals.Factory.GetVstoObject(document).Controls;
                var bookmarkName = Config.BuildBookmarkName(correct.Id);
                if (cm.Contains(bookmarkName))
                {
                    try
                    {
                        cm.Remove(bookmarkName);
                    }
                    catch (Exception) { }
                }
                // Word's paragraph collection is 1-based, so a number above Count returns null
                // with no bookmark.
                if (context.ParagraphNumber > document.Paragraphs.Count)
                {
                    return null;
                }
                var paragraph = document.Paragraphs[context.ParagraphNumber];
                // prevOffset is passed by value, so the search here does not change the caller's
                // offset.
                var find = FindRangeByCorrect(context, correct, paragraph, document, prevOffset);
                if (find != null)
                {
                    bookmark = cm.AddBookmark(find, bookmarkName);
                    bookmark.Tag = "ai_proofread";
                }
            }
            catch (Exception e)
            {
                // Any failure is logged with its stack trace, and the method then returns the
                // bookmark, which is null unless it was already added.
                Logger.Log("create mark error:" + e.Message + "\n" + e.StackTrace + "\n\n");
            }
            return bookmark;
        }

        /// <summary>
        /// 根据校对项查找已有的书签
        /// </summary>
        public static Bookmark FindBookMarkByCorrect(CorrectItem item)
        {
            var doc = Globals.ThisAddIn.Application.ActiveDocument;
            var controls = Globals.Factory.GetVstoObject(doc).Controls;
            var name = Config.BuildBookmarkName(item.Id);
            // A correction with no Word bookmark of its name returns null.
            if (!doc.Bookmarks.Exists(name))
            {
                return null;
            }
            // A Word bookmark kept in the saved file is not yet wrapped as a control.
            return controls.Contains(name) ? controls[name] as Bookmark : controls.AddBookmark(doc.Bookmarks[name].Range, name);
        }

        /// <summary>
        /// 按照句子序号查找
        /// </summary>
        private static Range FindBySentence(Range paraRange, CorrectContext c, CorrectItem item, Document document)
        {
            try
            {
                // Sentence numbers are 1-based; a number beyond the paragraph's sentence count
                // gives null.
                if (paraRange.Sentences.Count < c.SentenceNumber)
                {
                    return null;
                }
                var sentence = paraRange.Sentences[c.SentenceNumber];
                // Writes the sentence's document start back into the context, so the caller's
                // CorrectContext now holds the live offset.
                c.SentenceOffset = sentence.Start;
                var sentenceOffset = c.SentenceOffset;
                // Offsets are trusted only while the live sentence text still equals the stored
                // Insert text exactly.
                if (c.Insert == sentence.Text)
                {
                    object findStart;
                    object findEnd;
                    if (item.Tag == "i")
                    {
                        // An insertion ("i") returns a collapsed range that marks the point where
                        // the text goes in.
                        findStart = item.Start + sentenceOffset;
                        findEnd = item.Start + sentenceOffset;
                        return document.Range(ref findStart, ref findEnd);
                    }
                    else
                    {
                        findStart = item.Start + sentenceOffset;
                        // End is treated as inclusive here: Start 2 and End 3 in a sentence
                        // starting at 50 give 52..54, which covers two characters.
                        findEnd = item.End + sentenceOffset + 1;
                        var find = document.Range(ref findStart, ref findEnd);
                        if (find.Text == item.Origin)
                        {
                            return find;
                        }
                    }
                }
            }
            catch (Exception) { }

            // A mismatch or exception returns null, and FindRangeByCorrect then tries its anchor
            // and text searches.
            return null;
        }

        /// <summary>
        /// 根据勘误信息查找范围
        /// </summary>
        private static Range FindRangeByCorrect(CorrectContext c, CorrectItem item, Word.Paragraph paragraph, Document document, int prevOffset)
        {
            var insert = c.Insert;
            var paragraphRange = paragraph.Range;
            var paraText = paragraphRange.Text;
            // Tries the sentence number first, then an anchor (for insertions, a collapsed
            // insertion point), and finally a search for the original text in the paragraph.
            var range = FindBySentence(paragraphRange, c, item, document);
            if (range != null) return range;
            if (item.Tag == "i")
            {
                var findBefore = item.Start > 2 ? (item.Start > INSERT_FIND_OFFSET ? insert.Substring(item.Start - INSERT_FIND_OFFSET, INSERT_FIND_OFFSET) : insert.Substring(0, item.Start)) : null;
                var findAfter = findBefore == null ? (item.End + INSERT_FIND_OFFSET < insert.Length ? insert.Substring(item.Start, INSERT_FIND_OFFSET) : insert.Substring(item.Start, insert.Length - item.Start)) : null;
                var index = findBefore != null || findAfter != null ? paraText.IndexOf(findBefore ?? findAfter, prevOffset) : -1;
                if (index != -1)
                {
                    // The collapsed range lies just after a preceding anchor, or at the start of a
                    // following one.
                    var insertPosition = paragraphRange.Start + index + (findBefore != null ? findBefore.Length : 0);
                    object insertStart = insertPosition;
                    object insertEnd = insertPosition;
                    return document.Range(ref insertStart, ref insertEnd);
                }
            }
            // A search start at or beyond the paragraph text's length is logged and returns null.
            if (prevOffset >= paraText.Length)
            {
                Logger.Log("prevOffset:" + prevOffset + " paraText.Length:" + paraText.Length);
                return null;
            }
            var start = item.Start;
            var end = item.End;
            var startBefore = start > 2 ? (start > INSERT_FIND_OFFSET ? insert.Substring(start - INSERT_FIND_OFFSET, INSERT_FIND_OFFSET) : insert.Substring(0, start)) : null;
            var endAfter = startBefore == null ? (end + INSERT_FIND_OFFSET < insert.Length ? insert.Substring(start, INSERT_FIND_OFFSET) : insert.Substring(start, insert.Length - start)) : null;
            var i = startBefore != null || endAfter != null ? paraText.IndexOf(startBefore ?? endAfter, prevOffset) : -1;
            if (i != -1)
            {
                var anchorPosition = paragraphRange.Start + i + (startBefore != null ? startBefore.Length : 0);
                object anchorStart = anchorPosition;
                // The +1 gives an inclusive end, the same as in FindBySentence; the range is kept
                // only if its text equals Origin.
                object anchorEnd = anchorPosition + end - start + 1;
                var find = document.Range(ref anchorStart, ref anchorEnd);
                if (find.Text == item.Origin)
                {
                    return find;
                }
            }
            // Plain search from prevOffset; the range length is taken from Origin.
            i = paraText.IndexOf(item.Origin, prevOffset);
            if (i == -1) return null;
            i = paragraphRange.Start + i;
            object findStart = i;
            object findEnd = i + item.Origin.Length;
            return document.Range(ref findStart, ref findEnd);
        }

        public static void ExportProofreadResult()
        {
            var fileName = Globals.ThisAddIn.Application.ActiveDocument.Name;
            // Only the last extension is dropped, so "report.v2.docx" gives "report.v2_勘误表.xlsx"
            // as the suggested name.
            var extensionIndex = fileName.LastIndexOf(".");
            if (extensionIndex != -1)
            {
                fileName = fileName.Substring(0, extensionIndex);
            }
            var save = new SaveFileDialog();
            save.FileName = $"{fileName}_勘误表.xlsx";
            save.Filter = "Excel文件|*.xlsx";
            if (save.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }

            try
            {
                if (File.Exists(save.FileName))
                {
                    // An existing read-only file stops the export with a dialog; any other
                    // existing file is deleted before File.Create.
                    if (File.GetAttributes(save.FileName).HasFlag(FileAttributes.ReadOnly))
                    {
                        Globals.ThisAddIn.ShowDialog("已经存在名勘误表文件,请更换名称或者手动删除", null, null);
                        return;
                    }
                    File.Delete(save.FileName);
                }
                ProcessExport(save.FileName);
            }
            catch (Exception)
            {
                // Any exception during export, including one from ProcessExport, shows a single
                // failure dialog.
                Globals.ThisAddIn.ShowDialog("导出勘误表失败", null, null);
            }
        }

        private static void ProcessExport(string fileName)
        {
            // The workbook is built in memory and written to the open file stream only after every
            // row is done.
            using (var exportFile = File.Create(fileName))
            {
                var workbook = new XSSFWorkbook();
                var sheet = workbook.CreateSheet("Sheet1");

                // The 黑体 11 black font is used for the header style, hint labels and status text.
                var exceptionFont = CreateBaseFont(workbook, "黑体", 11);
                exceptionFont.Color = NPOI.HSSF.Util.HSSFColor.Black.Index;

                var baseStyle = CreateBaseCellStyle(workbook);
                baseStyle.SetFont(exceptionFont);
                baseStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
                baseStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                baseStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                baseStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
                baseStyle.WrapText = true;
                // Columns 0–6 share the unbordered, wrapping style.
                sheet.SetDefaultColumnStyle(0, baseStyle);
                sheet.SetDefaultColumnStyle(1, baseStyle);
                sheet.SetDefaultColumnStyle(2, baseStyle);
                sheet.SetDefaultColumnStyle(3, baseStyle);
                sheet.SetDefaultColumnStyle(4, baseStyle);
                sheet.SetDefaultColumnStyle(5, baseStyle);
                sheet.SetDefaultColumnStyle(6, baseStyle);
                var row = sheet.CreateRow(0);
                row.CreateCell(0).SetCellValue("序号");
                row.CreateCell(1).SetCellValue("页");
                row.CreateCell(2).SetCellValue("行");
                var detailHeader = row.CreateCell(3);
                // NPOI widths are in 1/256 of a character, so 128*160 is about 80 characters and
                // 128*20 is about 10.
                sheet.SetColumnWidth(3, 128 * 160);
                detailHeader.SetCellValue("详细信息");
                var exceptionHeader = row.CreateCell(4);
                sheet.SetColumnWidth(4, 128 * 20);
                exceptionHeader.SetCellValue("异常");
                var suggestionHeader = row.CreateCell(5);
                sheet.SetColumnWidth(5, 128 * 20);
                suggestionHeader.SetCellValue("建议");
                row.CreateCell(6).SetCellValue("处理状态");

                var wordFont = CreateBaseFont(workbook);
                wordFont.Color = NPOI.HSSF.Util.HSSFColor.Black.Index;
                var redFont = CreateBaseFont(workbook);
                redFont.Color = NPOI.HSSF.Util.HSSFColor.Red.Index;
                var dataItems = Model.ExportDataItem.GetExportData(Globals.ThisAddIn.ActiveDocument.marks);
                // i is both the sheet row index and the serial number written in column 0,
                // starting at 1 under the header row.
                int i = 1;
                foreach (var dataItem in dataItems)
                {
                    try
                    {
                        var item = dataItem.Item;
                        row = sheet.CreateRow(i);
                        row.CreateCell(0).SetCellValue(i);
                        row.CreateCell(1).SetCellValue(dataItem.PageNumber);
                        row.CreateCell(2).SetCellValue(dataItem.LineNumber);
                        var sentence = dataItem.OriginSentence;
                        // For an insertion, placeholder characters as long as the inserted text go
                        // in at Start so the red span has something to cover: sentence "abcd",
                        // Start 2, Text length 3 gives "ab˽˽˽cd". If that fails, the error is
                        // logged and the sentence is left as it was.
                        if (item.Tag == "i")
                        {
                            try
                            {
                                sentence = sentence.Substring(0, item.Start) + GetInsertContentByLength(item.Text.Length) + sentence.Substring(item.Start);
                            }
                            catch (Exception e)
                            {
                                Logger.Log(e);
                            }
                        }
                        var richText = new XSSFRichTextString(sentence.TrimEnd());
                        richText.ApplyFont(wordFont);
                        var index = item.Tag == "i" ? item.Start : sentence.IndexOf(item.Origin);
                        // Red covers Start up to Start plus the inserted or original length, laid
                        // over the base 宋体 font; the end index is exclusive.
                        richText.ApplyFont(item.Start,
                            item.Start + (item.Tag == "i" ? item.Text.Length : item.Origin.Length), redFont);
                        var detailCell = row.CreateCell(3);
                        detailCell.CellStyle.WrapText = true;
                        detailCell.SetCellValue(richText);
                        row.CreateCell(4).SetCellValue(item.Origin);
                        var fix = item.Text;
                        // A replacement shows the fix text, and a hint follows after one space in
                        // the 黑体 font: fix "AB" with a 4-character hint puts the hint font over
                        // 3..7.
                        if (item.Tag == "r")//替换
                        {
                            // 勘误内容
                            var content = "";
                            if (item.Type == "blacklist")
                            {
                                content = "黑名单";
                            }
                            else if (item.Type == "confusion" ||
                                item.Type == "model" ||
                                item.Type == "other")
                            {
                            }
                            else if (item.Type == "first_choice")
                            {
                                content = "【提示】首选";
                            }
                            else if (item.Type == "now_called")
                            {
                                content = "【提示】现称";
                            }
                            else if (item.Type == "quoting_legal")
                            {
                                content = "【提示】法规";
                            }
                            else if (item.Type == "incorrect_expression")
                            {
                                content = "【提示】表述有误";
                            }
                            else if (!string.IsNullOrEmpty(item.Addition))
                            {
                                content = "【提示】" + item.Addition;
                            }
                            if (string.IsNullOrEmpty(content))
                            {
                                row.CreateCell(5).SetCellValue(fix);
                            }
                            else
                            {
                                var fixRichText = new XSSFRichTextString(fix + " " + content);
                                fixRichText.ApplyFont(wordFont);
                                fixRichText.ApplyFont(fix.Length + 1, fix.Length + 1 + content.Length, exceptionFont);
                                row.CreateCell(5).SetCellValue(fixRichText);
                            }
                        }
                        else
                        {
                            // For an insertion the label is "text 新增", and index = Text.Length + 1
                            // points at 新增: Text "的" gives "的 新增" with the hint font over 2..4.
                            // Other labels use the hint font throughout, and an empty label shows
                            // the plain fix text.
                            var content = "";
                            index = 0;
                            if (item.Type == "incorrect_expression")
                            {
                                content = "表述有误";
                            }
                            else if (item.Type == "sensitive")
                            {
                                content = "敏感词";
                            }
                            else if (item.Type == "blacklist")
                            {
                                content = "黑名单";
                            }
                            else if (item.Tag == "i")//插入
                            {
                                index = item.Text.Length + 1;
                                content = $"{item.Text} 新增";
                            }
                            else if (item.Tag == "d")//删除
                            {
                                content = "删除";
                            }
                            var contentRichText = new XSSFRichTextString(content);
                            contentRichText.ApplyFont(wordFont);
                            if (content.Length > 0)
                            {
                                contentRichText.ApplyFont(index, item.Tag == "i" ? index + 2 : content.Length, exceptionFont);
                                row.CreateCell(5).SetCellValue(contentRichText);
                            }
                            else
                            {
                                row.CreateCell(5).SetCellValue(fix);
                            }
                        }
                        // The status cell always uses the 黑体 font.
                        var statusRichText = new XSSFRichTextString(StatusText(item.IsAccept));
                        statusRichText.ApplyFont(exceptionFont);
                        row.CreateCell(6).SetCellValue(statusRichText);
                    }
                    catch (Exception e)
                    {
                        // A row that fails is logged, and i still advances, so later rows keep
                        // their numbers.
                        Logger.Log(e);
                    }
                    i++;
                }
                workbook.Write(exportFile, false);
                Globals.ThisAddIn.ShowMessage("导出成功", 3000);
            }
        }

        /// <summary>
        /// Left-aligned, vertically centered, wrapping style that the column defaults build on.
        /// </summary>
        private static ICellStyle CreateBaseCellStyle(IWorkbook workbook)
        {
            var baseStyle = workbook.CreateCellStyle();
            baseStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
            baseStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
            baseStyle.WrapText = true;
            return baseStyle;
        }

        private static IFont CreateBaseFont(IWorkbook workbook, string name, int size)
        {
            var font = workbook.CreateFont();
            font.FontName = name;
            font.FontHeightInPoints = size;
            return font;
        }

        private static IFont CreateBaseFont(IWorkbook workbook)
        {
            // Default body font: 宋体 at 11 points.
            return CreateBaseFont(workbook, "宋体", 11);
        }

        private static string StatusText(int status)
        {
            // Any value other than the three AcceptStatus constants is shown as unprocessed.
            if (status == AcceptStatus.Accept) return "已采纳";
            else if (status == AcceptStatus.Review) return "已复核";
            else if (status == AcceptStatus.Ignore) return "已忽略";
            else return "未处理";
        }

        private static string GetInsertContentByLength(int length)
        {
            // Repeats the placeholder character length times; length 0 gives an empty string.
            return new string('˽', length);
        }
    }
}
