/*
 * Gathers a Word or WPS document's body text as numbered paragraphs, alongside its full text, for
 * the rest of the add-in, and provides logging. GetAllText either reads paragraphs through the
 * Word COM object model (GetAllTextByVSTO) or parses a temporary copy with NPOI. That copy comes
 * from GetReadDocumentFilePath, which converts .doc files to .docx through a hidden Word instance.
 * GetAllText deletes the copy afterwards. Both readers return a dictionary with "list"
 * (DocumentText items) and "text" (the whole range text). Logger sends messages to an open
 * FormLogger window, or else appends them to a daily log file.
 */
using AIProofread.Controls;
using Microsoft.Office.Interop.Word;
using Microsoft.Win32;
using Newtonsoft.Json;
using NPOI.XWPF.UserModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace AIProofread
{
    /// <summary>
    /// 通用工具类，提供常用操作
    /// </summary>
    public class Tools
    {
        // 定义段落分割符
        private static readonly String[] paragSplitor = new string[] { "\r\n", "\r\f", "\r", "\n", "\f" };

        //----------------------------文档操作--------------------------------

        /// <summary>
        /// 获取文档所有段落和全文文本
        /// </summary>
        /// <param name="doc">wps文档对象</param>
        /// <returns>返回结果字典</returns>
        public static Dictionary<string, object> GetAllText(Microsoft.Office.Interop.Word.Document doc)
        {
            // The NPOI route below is taken only when the file is not .wps and has at least 200
            // paragraphs and at least 20 tables. Any one failing test sends the call to the COM
            // reader.
            if (doc.FullName.ToLower().EndsWith(".wps") || doc.Paragraphs.Count < 200 || doc.Tables.Count < 20)
            {
                return GetAllTextByVSTO(doc); // 速度快，稳定性高
            }

            // The full text is still taken from the live document. Only the paragraph list comes
            // from the file copy, which has no unsaved edits.
            string path = GetReadDocumentFilePath(doc);

            string fullText = doc.Range().Text;

            List<DocumentText> list = new List<DocumentText>();

            //速度慢，稳定性略差（但不会出现词句数量不对齐的问题）
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var xWPFDocument = new XWPFDocument(fs);

                    var paragraphs = xWPFDocument.Paragraphs;

                    // The index starts at 1 and advances for every body element, including those
                    // that produce no entry, so entries carry their running position rather than
                    // their position in the list.
                    int index = 1;
                    foreach (var element in xWPFDocument.BodyElements)
                    {
                        if (element is XWPFParagraph)
                        {
                            XWPFParagraph paragraph = (XWPFParagraph)element;
                            list.Add(new DocumentText(paragraph.ParagraphText.Replace("\u0002", ""), index++));
                        }
                        else if (element is XWPFTable)
                        {
                            XWPFTable table = (XWPFTable)element;

                            // Table text is not collected, but the table still consumes indices:
                            // one per cell paragraph plus one per row. For example, 2 rows of 2
                            // single-paragraph cells use 2 × (2 + 1) = 6 numbers.
                            foreach (var row in table.Rows)
                            {
                                foreach (var cell in row.GetTableCells())
                                {
                                    foreach (var p in cell.Paragraphs)
                                    {
                                        index++;
                                    }
                                }
                                index++;
                            }
                        }
                        else if (element is XWPFSDT)
                        {
                            XWPFSDT contentControl = (XWPFSDT)element;

                            // A content control's text is split on line and page breaks, and each
                            // piece, even an empty one, becomes its own numbered entry.
                            var split = contentControl.Content.Text.Split(new string[] { "\n", "\r", "\r\n", "\f" }, StringSplitOptions.None);
                            foreach (var text in split)
                            {
                                list.Add(new DocumentText(text.Replace("\u0002", ""), index++));
                            }
                        }
                    }
                }
            }
            finally
            {
                // The file at path is always a temporary copy or a converted .docx, never the open
                // document, so deleting it leaves the source untouched, also when reading it failed.
                File.Delete(path);
            }

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("list", list);
            dic.Add("text", fullText);

            return dic;
        }

        /// <summary>
        /// Returns the path of a readable copy of the document in the temp folder, and the caller
        /// must delete it. For .doc files this path is the copy converted to .docx.
        /// </summary>
        public static string GetReadDocumentFilePath(Microsoft.Office.Interop.Word.Document doc)
        {
            string path = doc.FullName;
            string extension = Path.GetExtension(path);
            // GetTempFileName creates an empty .tmp file, which the copy below overwrites.
            string tempPath = Path.GetTempFileName();

            // ========== 复制原始文档到临时文件，防止损坏源文档 ==========            
            using (FileStream fs1 = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                Byte[] bytes = new Byte[fs1.Length];
                fs1.Read(bytes, 0, bytes.Length);


                //----------写入文件流
                using (FileStream fs2 = new FileStream(tempPath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                {
                    fs2.Write(bytes, 0, bytes.Length);
                }
            }
            // ========== 复制原始文档到临时文件，防止损坏源文档 ==========

            if (extension.ToLower().EndsWith("doc"))
            {
                Microsoft.Office.Interop.Word._Application NoMacroWordApp = new
                Microsoft.Office.Interop.Word.Application();
                Microsoft.Office.Interop.Word.Documents NoMacroDocs;
                NoMacroDocs = NoMacroWordApp.Documents;
                Microsoft.Office.Interop.Word._Document NoMacroDoc;
                object oMissing = System.Reflection.Missing.Value;
                object oTrue = true;
                object oFalse = false;
                object objTmplate = oMissing;
                object objOpenDocNewTemp = oMissing;
                object objname = tempPath;
                object objPassword = oMissing;
                object objWritePassword = oMissing;
                object objRecentFiles = oMissing;
                object objEncoding = oMissing;
                object objRevert = oMissing;
                object objStartup = oMissing;
                object objVisible = false;
                object objOpenAndRepair = oMissing;
                object objDocumentDirection = oMissing;
                object objNoEncodeDialog = oMissing;

                object oMissing2 = System.Reflection.Missing.Value;
                object oSaveOption = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
                // Output goes to the temp copy's name plus ".docx", so no file of the user's is
                // overwritten by SaveAs2.
                string newPath = tempPath + ".docx";
                try
                {
                    //打开文档
                    NoMacroDoc = NoMacroDocs.OpenNoRepairDialog(
                        ref objname, ref objEncoding, ref oTrue,
                        ref oFalse, ref objTmplate,
                        ref objOpenDocNewTemp, ref oMissing, ref objWritePassword, ref objPassword,
                        ref objRecentFiles, ref objEncoding, ref objVisible, ref objRevert, ref objStartup, ref objStartup);

                    object NewFileObj = newPath;
                    // wdFormatXMLDocument saves in .docx format, which NPOI's XWPFDocument can
                    // parse. The false argument keeps the file off the recent list.
                    NoMacroDoc.SaveAs2(
                           ref NewFileObj, Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatXMLDocument,
                           ref oMissing, ref oMissing, ref oFalse,
                           ref oMissing, ref oMissing, ref oMissing,
                           ref oMissing, ref oMissing, ref oMissing,
                           ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);

                    NoMacroDoc.Close(ref oSaveOption, ref oMissing2, ref oMissing2);
                }
                finally
                {
                    // Quitting the private instance keeps the extra Word process from staying alive
                    // after each conversion, also one that failed.
                    NoMacroWordApp.Quit(ref oSaveOption, ref oMissing2, ref oMissing2);
                }

                // The .tmp copy is no longer needed once converted, and the returned path switches
                // to the .docx, so the caller deletes only that one file.
                File.Delete(tempPath);
                tempPath = newPath;

            }

            return tempPath;
        }


        /// <summary>
        /// 通过 VSTO COM 接口方式获取文档段落
        /// doc.Range().Text（速度太慢，且可能导致崩溃） .Paragraphs.Count 段号可能错误
        /// </summary>
        /// <param name="doc">word文档对象</param>
        /// <returns>返回结果字典</returns>
        public static Dictionary<string, object> GetAllTextByVSTO(Microsoft.Office.Interop.Word.Document doc)
        {
            var fullText = doc.Range().Text;
            List<DocumentText> list = new List<DocumentText>();

            MD5CryptoServiceProvider p = new MD5CryptoServiceProvider();
            // The index is raised for every paragraph, even skipped ones, so each entry's number
            // equals its 1-based position in doc.Paragraphs.
            int index = 0;
            Paragraphs paragraphs = doc.Paragraphs;
            foreach (Paragraph paragraph in paragraphs)
            {
                index++;

                Range range = paragraph.Range;

                string text = paragraph.Range.Text;
                // Blank paragraphs, text ending in "\r\a" and any paragraph inside a table are
                // left out.
                if (text.Trim().Length != 0 && !text.EndsWith("\r\a") && range.Tables.Count <= 0)
                {
                    list.Add(new DocumentText(text.Replace("\x02", ""), index));
                }
            }

            return new Dictionary<string, object>() { { "list", list }, { "text", fullText } };
        }

        /// <summary>
        /// Returns the non-blank paragraphs from start to end inclusive (1-based) of the active
        /// document, with their paragraph numbers and their text unchanged.
        /// </summary>
        public static List<DocumentText> GetTextListByParagraphRange(int start, int end)
        {
            List<DocumentText> list = new List<DocumentText>();
            Paragraphs paragraphs = Globals.ThisAddIn.Application.ActiveDocument.Paragraphs;
            int count = paragraphs.Count;
            // A start past the last paragraph yields an empty list. Otherwise the range is
            // clamped, so start 0, end 500 with 120 paragraphs reads 1 to 120. An end below start
            // reads nothing.
            if (start > count)
                return list;

            start = Math.Max(start, 1);
            end = Math.Min(end, count);
            for (int i = start; i <= end; i++)
            {
                Paragraph paragraph = paragraphs[i];
                Range range = paragraph.Range;
                // Paragraphs in tables, with footnotes or endnotes, or carrying list numbering are
                // skipped, but their numbers are still used up.
                if (range.Tables.Count > 0 || range.Endnotes.Count > 0 || range.Footnotes.Count > 0 || range.ListFormat.ListType != Microsoft.Office.Interop.Word.WdListType.wdListNoNumbering)
                {
                    continue;
                }
                string text = paragraph.Range.Text;
                if (text.Trim().Length > 0)
                {
                    list.Add(new DocumentText(text, i));
                }
            }
            return list;
        }

        /// <summary>
        /// 将对象序列化为缩进格式的JSON字符串
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string GetJSONString(object data)
        {
            // Indented output makes the JSON multi-line.
            return Newtonsoft.Json.JsonConvert.SerializeObject(data, Formatting.Indented);
        }
    }

    /// <summary>
    /// 日志输出类（MSG,EXCEPTION）格式
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// While this form exists, is not disposed and is visible, it receives every message and
        /// nothing is written to the log file.
        /// </summary>
        public static AIProofread.Controls.FormLogger LoggerForm;

        /// <summary>
        /// 日志输出便捷方法
        /// </summary>
        /// <param name="tag">日志标识符</param>
        /// <param name="message">输出消息</param>
        public static void Log(string tag, string message)
        {
            String time = DateTime.Now.ToString("HH:mm:ss");
            if (LoggerForm != null && !LoggerForm.IsDisposed && LoggerForm.Visible)
            {
                LoggerForm.Log(time, tag, message);
                return;
            }

            // The directory and file name are joined by plain concatenation, so APP_LOG_PATH needs
            // a trailing separator. Messages on one day share one file, such as 2-digit month and
            // day in yyyy-MM-dd.txt.
            String logFilePath = Config.APP_LOG_PATH + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
            // Creating the directory is outside the try, so a failure here reaches the caller. A
            // failed write below is silently dropped.
            if (Directory.Exists(Config.APP_LOG_PATH) != true)
            {
                Directory.CreateDirectory(Config.APP_LOG_PATH);
            }
            try
            {
                using (StreamWriter writer = File.AppendText(logFilePath))
                {
                    writer.WriteLine("***************************[" + tag + "]***************************");
                    writer.WriteLine("消息：" + message);
                    writer.WriteLine("时间：" + time);
                    writer.WriteLine();
                    writer.Flush();
                    writer.Close();
                }
            }
            catch (Exception)
            {
                // ignore
            }
        }

        /// <summary>
        /// 输出消息，标识符为当前运行环境（WPS/WORD）
        /// </summary>
        /// <param name="msg">输出消息</param>
        public static void Log(string msg)
        {
            // The tag names the host the add-in runs in, from Config.IS_WPS.
            Log(Config.IS_WPS ? "WPS" : "WORD", msg);
        }

        /// <summary>
        /// 输出异常信息
        /// </summary>
        /// <param name="e">任意类型异常对象</param>
        public static void Log(Exception e)
        {
            // Message and stack trace are joined by a newline and logged under the host tag.
            Log(e.Message + "\n" + e.StackTrace);
        }

        public static void Log(string tag, Exception e)
        {
            // Same as above, but under the given tag.
            Log(tag, e.Message + "\n" + e.StackTrace);
        }


        /// <summary>
        /// 向web端发送日志
        /// </summary>
        public static void LogToWeb(string msg)
        {
            // Messages go to the web side only when Config.RUN_IN_DEBUG is set. Otherwise the call
            // does nothing.
            if (Config.RUN_IN_DEBUG == true)
            {
                Globals.ThisAddIn.SendMessageToWeb(MessageType.DEBUG_LOG, msg);
            }
        }
    }

    public class Transform
    {

    }
}
