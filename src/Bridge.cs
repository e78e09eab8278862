/*
 * Exposes one COM-visible object that WebView2 pages call as the script host object "bridge", and
 * forwards each call to Globals.ThisAddIn and either the active document wrapper or one picked by
 * id. Most results that go back to script are strings, built with Json.NET, Tools.GetJSONString or
 * BridgeResult, and many failures are logged or returned as error results rather than thrown.
 * Several static fields are shared by every call. CurrentUpgrade holds the last upgrade descriptor
 * and gates getDocumentData. webViewDict holds every panel registered by InitWebEnvAsync, so
 * noticeOtherWeb can relay messages between them. eventHandlers keeps listeners per event. A page
 * can only reach these methods after InitWebEnvAsync has attached the host object.
 */
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Word;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using UtilLib;
using AIProofread.Controls;
using AIProofread.Model;
using AIProofread.Util;

namespace AIProofread
{
    /// <summary>
    /// AddHostObjectToScript in InitWebEnvAsync exposes this object through COM, and these
    /// attributes let page script call its public members. Every public method name is therefore
    /// part of the API the panels call, so renaming one changes what script must use.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    
    public class Bridge
    {

        public static Dictionary<int, ProofreadItem> marks;

        /**
         * 显示升级面板
         */
        public void ShowUpgradeView() 
        {
            // Uses the default showFail of true, so if the updater cannot be started the user sees
            // a message box and the error is also logged.
            StartUpgradeProcess();
        }

        /**
         * 当前版本是否需要强制更新
         */
        public bool ShouldUpgradeForced() {
            // All three conditions must hold: a descriptor has been fetched, it reports the
            // running APP_VERSION as outdated, and its type is Forced. Until CheckPluginUpgrade
            // succeeds, CurrentUpgrade is null and this returns false.
            return CurrentUpgrade != null && CurrentUpgrade.NeedUpgrade(Config.APP_VERSION) && CurrentUpgrade.UpgradeType == UpgradeType.Forced;
        }

        /// <summary>
        /// Only CheckPluginUpgrade assigns this, from the server response. Because it is static,
        /// later calls to ShouldUpgradeForced from any panel see the last value fetched.
        /// </summary>
        static UpgradeData CurrentUpgrade = null;

        /**
         * 检测是否需要升级
         */
        public void CheckPluginUpgrade() 
        {
            // Errors from the request, the JSON parse or the dialogs are logged and swallowed.
            // CurrentUpgrade keeps its earlier value unless the failure happens after the
            // assignment below.
            try
            {
                // This is a synchronous request to the version endpoint under WEB_PATH. A null
                // body ends the check without changing CurrentUpgrade.
                var json = AIProofread.Util.HttpUtil.GetHttpSource($"{Config.WEB_PATH}api/v1/common/download/version");
                if (json == null) {
                    return;
                }

                var data = JsonConvert.DeserializeObject<UpgradeSource>(json);
                // Code 0 is the only accepted success. Any other code, or an unparsable body that
                // yields null, keeps the previous descriptor.
                if (data == null || data.Code != 0) {
                    return;
                }
                CurrentUpgrade = data.Data;
                if (ShouldUpgradeForced())
                {
                    // The prompt appears only for forced upgrades. Yes starts the external
                    // updater, and No takes the else branch.
                    if (System.Windows.Forms.MessageBox.Show("插件有新的版本,是否立即更新?", "AI校对王提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        ShowUpgradeView();
                    }
                    else
                    {
                        // The ribbon receives the "disable-by-upgrade" key with status false.
                        // CurrentUpgrade stays set, so getDocumentData still answers code 2
                        // afterwards.
                        Globals.ThisAddIn.ribbon.SetBtnStatus("disable-by-upgrade", false);
                    }
                }
            } catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        public string GetAppVersion() 
        {
            // Example output: {"version":"…","platform":"word","environment":"Prod"}. The platform
            // is "wps" when IS_WPS is set, and the environment is the APP_ENV enum name.
            return JsonConvert.SerializeObject(new Dictionary<string, object> {
                { "version", Config.APP_VERSION },
                { "platform", Config.IS_WPS? "wps": "word" },
                { "environment", Config.APP_ENV.ToString() }
            });
        }

        public void SetBtnStatus(string key, bool status)
        { 
            Globals.ThisAddIn.ribbon.SetBtnStatus(key, status);
        }

        public void ShowDialog(string message, string confirmText = "", string confirmAction = "") 
        {
            // When no document wrapper is active, the null-conditional call skips the dialog
            // without error.
            Globals.ThisAddIn.ActiveDocument?.ShowDialog(message, confirmText, confirmAction);
        }

        public int getMinWIdth()
        {
            return Globals.ThisAddIn.GetMinWidth();
        }

        /// <summary>
        /// 监听事件
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="handler"></param>
        public static void AddEventHandler(BridgeEvent eventName, BridgeEventHandler handler) 
        {
            // The list for an event is created on first use. Adding the same handler twice stores
            // it twice, and each RemoveEventHandler call takes out only one occurrence.
            if (!eventHandlers.ContainsKey(eventName)) 
            {
                eventHandlers.Add(eventName, new List<BridgeEventHandler>());
            }
            eventHandlers[eventName].Add(handler);
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="handler"></param>
        public static void RemoveEventHandler(BridgeEvent eventName, BridgeEventHandler handler) 
        {
            // Removing from an event that has never been registered, or a handler that is not in
            // the list, does nothing.
            if (eventHandlers.ContainsKey(eventName))
            {
                eventHandlers[eventName].Remove(handler);
            }
        }

        /// <summary>
        /// 设置当前文档的id
        /// </summary>
        /// <param name="id"></param>
        public void SetCurrentDocumentId(int id)
        {
            // This passes Word's interop ActiveDocument, not the add-in's wrapper. The id is then
            // bound by Globals.ThisAddIn.SetDocumentId.
            SetDocumentId(id, Globals.ThisAddIn.Application.ActiveDocument);
        }

        /// <summary>
        /// 设置文档的Id
        /// </summary>
        /// <param name="id"></param>
        public void SetDocumentId(int id, Microsoft.Office.Interop.Word.Document document)
        {
            Globals.ThisAddIn.SetDocumentId(document, id);
        }

        /// <summary>
        /// 获取的文档
        /// </summary>
        /// <param name="id"></param>
        public DocumentInfo GetDocumentById(int id)
        {
            return Globals.ThisAddIn.GetDocumentById(id);
        }

        public int GetCurrentDocumentId()
        {
            // Requires an active document wrapper; the Id is read without a null check.
            return Globals.ThisAddIn.ActiveDocument.Id;
        }

        public int GetIdByDocument(Microsoft.Office.Interop.Word.Document document)
        {
            // Looks up the wrapper that documentList keeps for this Word document. The result is
            // its Id, or 0 when the document is not tracked.
            var m = Globals.ThisAddIn.documentList.Get(document);
            if (m != null)
            {
                return m.Id;
            }
            return m == null ? 0 : m.Id;
        }

        public void OpenUrlWithOsBrowser(string url)
        {
            try
            {
                // Only absolute http or https URLs go on to the browser. Relative text, file: and
                // other schemes all show the same failure dialog as an exception thrown by
                // Process.Start.
                if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                {
                    ShowDialog("打开网页失败");
                    return;
                }
                // Process.Start with a URL hands it to the system's default handler for that
                // scheme.
                Process.Start(url);
            }
            catch
            {
                // "打开网页失败"
                ShowDialog("打开网页失败");
            }
        }


        /// <summary>
        /// 开启新线程来进行升级操作
        /// </summary>
        /// <param name="showFail"></param>
        public static void StartUpgradeProcess(bool showFail = true)
        {
            try
            {
                // updater.exe is resolved against the AppDomain application base and also runs
                // with that folder as its working directory. Process.Start does not wait, so this
                // returns as soon as the process has been launched.
                var currentDir = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;

                var exeFile = "updater.exe";
                ProcessStartInfo start = new ProcessStartInfo(Path.Combine(currentDir, Path.GetFileName(exeFile)))
                {
                    WorkingDirectory = currentDir,
                };

                Process.Start(start);

            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                // Callers can pass false to suppress the message box; the exception is logged
                // either way.
                if (showFail)
                {
                    System.Windows.Forms.MessageBox.Show(@"启动升级程序失败,请重试");
                }
            }
        }

        /// <summary>
        /// 用户点击开始校对的时候 通知面板
        /// </summary>
        public void StartProofread()
        {
            // Only posts a "start" message with the data "login" to the panel; what follows is up
            // to the page.
            Globals.ThisAddIn.SendMessageToWeb("start", "login");
        }


        /**
         * 显示右侧面板
         */
        public void ShowCurrentPane() 
        {
            Globals.ThisAddIn.ShowPanel();
        }

        /**
         * 隐藏右侧面板
         */
        public void HideCurrentPane() 
        {
            Globals.ThisAddIn.HidePanel();
        }

        public void ShowLog(string message) 
        {
            // Log lines that come from the page are tagged "WPS-WEB" or "WORD-WEB", depending on
            // the host.
            AIProofread.Logger.Log((Config.IS_WPS ? "WPS" : "WORD")+"-WEB", message);
        }
        /// <summary>
        /// 弹出登录的窗口
        /// </summary>
        public void ShowLoginForm(string action)
        {
            Globals.ThisAddIn.ShowLoginForm(action);
        }

        /// <summary>
        /// 退出登录 从面板调用
        /// </summary>
        /// <param name="action"></param>
        public void Logout(string action)
        {
            // The host side is logged out first, and then the panel gets a "logout" message with a
            // null payload.
            Globals.ThisAddIn.SyncLogout();
            Globals.ThisAddIn.SendMessageToWeb("logout", null);
        }

        /**
         * 登录成功 
         */
        public void loginSuccess(string userinfo)
        {
            // A null or empty string is ignored. Otherwise the JSON is parsed as Userinfo and
            // passed to the ribbon; malformed JSON throws back to the calling script.
            if (userinfo == null || userinfo.Length <= 0)
            {
                return;
            }
            Userinfo info = JsonConvert.DeserializeObject<Userinfo>(userinfo);
            Globals.ThisAddIn.ribbon.ProcessLoginInfo(info);
        }

        /**
         * 获取当前文档信息
         * 获取当前文档内容 不按段落
         */
        public Dictionary<string, object> getAllText()
        {
            return Tools.GetAllText(Globals.ThisAddIn.Application.ActiveDocument);
        }

        /// <summary>
        /// 获取文档是否保存过
        /// </summary>
        /// <param name="documentId"></param>
        /// <returns></returns>
        public bool Saved(int documentId) 
        {
            // A documentId of 0 or less means the active document, and a positive id is looked up
            // among registered documents.
            var document = (documentId > 0? Globals.ThisAddIn.GetDocumentById(documentId): Globals.ThisAddIn.ActiveDocument);
            return document.CurrentDocument.Saved;
        }

        public string getDocumentData(int documentId)
        {
            var result = new Dictionary<string, object>();
            var document = documentId > 0 ? Globals.ThisAddIn.GetDocumentById(documentId) : Globals.ThisAddIn.ActiveDocument;
            var doc = document.CurrentDocument;
            // The checks run in order: a forced upgrade gives code 2, then a protected document
            // gives code 3. Only when both pass does it reset hasProcessMark and return code 0
            // with the name, full path, id, word and character counts and the content from
            // Tools.GetAllText.
            if (ShouldUpgradeForced())
            {
                result.Add("code", 2);
                result.Add("message", "请升级插件后再进行校对");
                return Tools.GetJSONString(result);
            }
            else if (doc.ProtectionType != WdProtectionType.wdNoProtection) {
                result.Add("code", 3);
                result.Add("message", "文档受保护，无法编辑");
                return Tools.GetJSONString(result);
            }
            // The flag is cleared only on the success path, so a refused request leaves it
            // unchanged.
            document.hasProcessMark = false;
            result.Add("code", 0);
            result.Add("message", "success");
            result.Add("name", doc.Name);
            result.Add("fullName", doc.FullName);
            // The id is resolved again from the Word document through GetIdByDocument, so it is 0
            // if documentList does not track it.
            result.Add("documentId", GetIdByDocument(doc));
            result.Add("wordsCount", doc.Words.Count);
            result.Add("charactersCount", doc.Characters.Count);
            result.Add("content", Tools.GetAllText(doc));
            return Tools.GetJSONString(result);
        }

        public string getParagraphTextByRange(int start, int end) {
            var paraList = Tools.GetTextListByParagraphRange(start, end);
            return Tools.GetJSONString(paraList);
        }

        public string getAllParagraphs() 
        {
            var document = Globals.ThisAddIn.ActiveDocument;
            if (document == null) {
                // Returns an empty string, not an empty JSON array, when no document is active, so
                // callers must handle both forms.
                return "";
            }
            var paraList = document.GetAllParagraphs();
            return Tools.GetJSONString(paraList);
            
        }

        /// <summary>
        /// 获取段落文本
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public void getParagraphTextByRangeSync(int start, int end)
        {
            // Runs on a thread-pool task and returns at once. The paragraphs reach the page later
            // as a "getParagraphTextByRange" message through Globals.ThisAddIn.SendMessageToWeb.
            System.Threading.Tasks.Task.Run(() =>
            {
                var paraList = Tools.GetTextListByParagraphRange(start, end);
                Globals.ThisAddIn.SendMessageToWeb("getParagraphTextByRange", Tools.GetJSONString(paraList));
            });
        }

        public int getTotalParagraphNumber()
        {
            var doc = Globals.ThisAddIn.ActiveDocument;
            if (doc == null) {
                // -1 means no active document, which keeps it apart from a real count of 0.
                return -1;
            }
            return Globals.ThisAddIn.ActiveDocument.GetTotalParagraphNumber();
        }

        public string getDocumentFileData()
        {
            // Falls back to an empty string when there is no active document or the wrapper
            // returns null.
            return Globals.ThisAddIn.ActiveDocument?.GetOriginFileData() ?? "";
        }


        /// <summary>
        /// 提示升级信息
        /// </summary>
        /// <param name="data"></param>
        public void ShowUpgrade(string data, bool force = false)
        {
            Globals.ThisAddIn.ActiveDocument.ShowUpgrade(data, force);
        }

        /** 用于通知其他面板 */
        public void noticeOtherWeb(string json, string targetWebName)
        {
            // With a target name, only that registered view gets the message, and unknown names
            // are ignored. With null, every registered view gets it, the caller's own panel
            // included. The json must be valid JSON because PostWebMessageAsJson parses it.
            if (targetWebName != null)
            {
                if (webViewDict.ContainsKey(targetWebName))
                {
                    SendMessageToWeb(webViewDict[targetWebName], json);
                }
            }
            else
            {
                foreach (var key in webViewDict.Keys)
                {
                    SendMessageToWeb(webViewDict[key], json);
                }
            }
        }

        /// <summary>
        /// Panels keyed by the name given to InitWebEnvAsync. Registering the same name again
        /// replaces the earlier view.
        /// </summary>
        static Dictionary<string, WebView2> webViewDict = new Dictionary<string, WebView2>();

        private void SendMessageToWeb(WebView2 webView, string json)
        {
            // Requires CoreWebView2 to be ready; InitWebEnvAsync creates it after adding the view
            // to webViewDict.
            webView.CoreWebView2.PostWebMessageAsJson(json);
        }

        /// <summary>
        /// Because this is async void, callers cannot await it or observe its errors, so every
        /// exception is logged here. The view goes into webViewDict before the first await, so it
        /// stays registered even if environment creation fails.
        /// </summary>
        public static async void InitWebEnvAsync(string name, WebView2 webView)
        {
            try
            {
                webView.Name = name;
                if (webViewDict.ContainsKey(webView.Name))
                {
                    webViewDict[name] = webView;
                }
                else
                {
                    webViewDict.Add(name, webView);
                }

                CoreWebView2EnvironmentOptions options = new CoreWebView2EnvironmentOptions();
                // Every panel uses WEB_DATA_PATH as its user data folder, so they share browser
                // storage such as cookies and local storage.
                var env = await CoreWebView2Environment.CreateAsync(null, Config.WEB_DATA_PATH, options);
                await webView.EnsureCoreWebView2Async(env);
                // The one shared static instance is attached to every panel as "bridge". All pages
                // therefore call the same object and see the same static state.
                webView.CoreWebView2.AddHostObjectToScript("bridge", Bridge.bridge);
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        public void clearAllProofreadMarkById(int documentId)
        {
            // An unknown id gives null and the call is skipped.
            Globals.ThisAddIn.GetDocumentById(documentId)?.ClearAllProofreadMark();
        }


        public void ClearCurrentDocumentMarks() 
        {
            Globals.ThisAddIn.ActiveDocument?.ClearAllProofreadMark();
        }

        public void removeBookmark(string markId)
        {
            DocumentUtil.RemoveBookmark(markId);
        }

        public string getAllBookmark() 
        {
            return ToJSON(DocumentUtil.GetAllBookmark());
        }

        public string getSectionText() 
        {
            return ToJSON(DocumentUtil.GetSectionText());
        }

        private static string ToJSON(object data) 
        {
            return JsonConvert.SerializeObject(data);
        }

        /// <summary>
        /// Word paragraphs are numbered from 1, hence n + 1. Each paragraph loses any "\f\r" pairs,
        /// and its remaining CR, FF and LF characters become tabs. One trailing tab is dropped and
        /// the line ends with "\r". Example: "ab\ncd\r" becomes "ab\tcd\t", then "ab\tcd", then
        /// "ab\tcd\r". Documents with more than 10000 paragraphs return the raw Content.Text
        /// without this conversion, so the format depends on document size.
        /// </summary>
        public string GetCheckText()
        {
            Microsoft.Office.Interop.Word.Document doc = Globals.ThisAddIn.Application.ActiveDocument;
            var count = Globals.ThisAddIn.Application.ActiveDocument.Paragraphs.Count;
            // 如果文档的段落数>10000，则不对每个段落进行遍历处理，因为有性能问题
            if (count > 10000)
            {
                return doc.Content.Text;
            }

            String allText = "";
            for (int n = 0; n < count; n++)
            {
                var str = doc.Paragraphs[n + 1].Range.Text.Replace("\f\r", "");
                string pattern = "[\\r\\f\\n]";
                string replacement = "\t";
                string result = Regex.Replace(str, pattern, replacement);
                if (result.EndsWith("\t"))
                {
                    result = result.Substring(0, result.Length - 1);
                }
                result += "\r";
                allText += result;
            }
            return allText;
        }

        /// <summary>
        /// A selection inside one paragraph returns the converted text without trimming a tab or
        /// adding "\r". Across several paragraphs, the first piece runs from the selection start to
        /// the end of its paragraph, and the last runs from the start of its paragraph to the
        /// selection end. Middle paragraphs are taken whole, so only the edge paragraphs are
        /// clipped. Each piece is converted as in GetCheckText.
        /// </summary>
        public string GetSelectedText()
        {
            Microsoft.Office.Interop.Word.Document doc = Globals.ThisAddIn.Application.ActiveDocument;
            Selection selection = Globals.ThisAddIn.Application.Selection;
            var count = selection.Paragraphs.Count;
            // 如果文档的段落数>10000，则不对每个段落进行遍历处理，因为有性能问题
            if (count > 10000)
            {
                return selection.Text;
            }
            String allText = "";
            // 一行的时候
            if (count == 1)
            {
                var str = selection.Text.Replace("\f\r", "");
                string pattern = "[\\r\\f\\n]";
                string replacement = "\t";
                string result = Regex.Replace(str, pattern, replacement);
                return allText + result;
            }

            // With count 2, n = 0 takes the first branch and n = 1 the last-line branch, so no
            // whole paragraph is used.
            for (int n = 0; n < count; n++)
            {
                string str;
                // 选中的第一行需要切换一下
                if (n == 0)
                {
                    str = doc.Range(selection.Range.Start, selection.Paragraphs[n + 1].Range.End).Text;
                }
                else if (n == count - 1)
                {
                    // 选中的最后一行也需要切换一下
                    str = doc.Range(selection.Paragraphs[n + 1].Range.Start, selection.Range.End).Text;
                }
                else
                {
                    str = selection.Paragraphs[n + 1].Range.Text;
                }
                str = str.Replace("\f\r", "");
                string pattern = "[\\r\\f\\n]";
                string replacement = "\t";
                string result = Regex.Replace(str, pattern, replacement);
                if (result.EndsWith("\t"))
                {
                    result = result.Substring(0, result.Length - 1);
                }
                result += "\r";
                allText += result;
            }
            return allText;
        }

        /// <summary>
        /// 设置窗口
        /// </summary>
        public void ShowSettingForm()
        {
            Globals.ThisAddIn.ActiveDocument.ShowSetting();
        }

        public void ShowWebView(string url, int width, int height, bool dialog)
        {
            Globals.ThisAddIn.ActiveDocument.ShowWebView(url, width, height, dialog);
        }

        //移动光标到指定位置
        public void MoveCursor(int pos)
        {
            // Start and end are equal, so the range is collapsed: the caret moves to pos and no
            // text is selected. The values are boxed into objects because the interop Range takes
            // ref object parameters.
            object start = pos;
            object end = pos;
            Microsoft.Office.Interop.Word.Document doc = Globals.ThisAddIn.Application.ActiveDocument;
            doc.Range(ref start, ref end).Select();
        }

        /**
         * 记录选中的索引
         */
        private static int selectProofreadId = -1;

        /**
         * 选中某一项文本内容
         */
        public void SelectMarkById(int proofreadId, int documentId)
        {
            // Acts on the active document wrapper and passes false as the second argument. Nothing
            // happens when no document is active.
            Globals.ThisAddIn.ActiveDocument?.SelectMarkById(proofreadId, false);
        }


        /*
         * 处理文档
         */
        public void processMark(int proofreadId, int status)
        {
            // status uses the AcceptStatus values that ProofreadItem.Process handles.
            Globals.ThisAddIn.ActiveDocument?.ProcessMark(proofreadId, status);
        }

        public string InitContent(string content, int documentId)
        {
            // This overload clears the existing marks before applying the new ones.
            return InitContent(content, documentId, true);
        }

        //接收到消息后将文档信息替换成结果
        public string InitContent(string content, int documentId, bool clearOriginMark)
        {
            try
            {
                // A documentId of 1 or more must be registered, or the throw sends control to the
                // catch and the method returns "false". Lower ids use the active document. Old
                // marks are cleared before the JSON is parsed, so malformed content still removes
                // them. Results go back to script as the strings "true" and "false".
                var doc = documentId >= 1? Globals.ThisAddIn.GetDocumentById(documentId)?? throw new Exception("没有找到校对文档对象") 
                    : Globals.ThisAddIn.ActiveDocument;
                if (clearOriginMark) 
                {
                    doc.ClearAllProofreadMark();
                }
                var contexts = JsonConvert.DeserializeObject<List<CorrectContext>>(content);
                doc.InitProofread(contexts);
                
            }
            catch (Exception e)
            {
                Logger.Log("Initial Content error:" + e.Message + "\n" + e.StackTrace + "\n\n");
                return "false";
            }
            return "true";
        }

        /// <summary>
        /// 标记句子 不清除原有标记 这个接口主要用于增量的时候
        /// </summary>
        /// <param name="content"></param>
        /// <param name="documentId"></param>
        /// <returns></returns>
        public string MarkSentence(string content, int documentId) 
        {
            // Passing false keeps the existing marks and adds only the new sentences to them.
            return InitContent(content, documentId, false);
        }


        /**
         * 显示右侧面板的消息
         */
        public void ShowMessage(string message, int closeDelay = 1000)
        {
            Globals.ThisAddIn.ActiveDocument?.ShowMessage(message, closeDelay);
        }

        /**
         * 有ok确认键的对话框
         */
        public string ShowDialogMessage(string message)
        {
            // Only Retry maps to "retry"; every other dialog result, including closing the window,
            // gives "ok".
            var result = FormMessage.ShowMessage(message, "确认", null);
            if (result == DialogResult.Retry)
            {
                return "retry";
            }
            return "ok";
        }

        public string WriteText(string content, string path)
        {
            try
            {
                // The path goes through DataFilePath first. A path that resolves outside the data
                // folder throws UnauthorizedAccessException, which becomes error -1 with the
                // exception message. An existing file is overwritten.
                File.WriteAllText(DataFilePath(path), content);
                return BridgeResult.Success("ok");
            }
            catch (Exception ex)
            {
                return BridgeResult.Error(-1, ex.Message);
            }
        }

        public string ExportProofreadResult()
        {
            try
            {
                Globals.ThisAddIn.ActiveDocument.ExportResult();
                return BridgeResult.Success();
            }
            catch (Exception ex)
            {
                return BridgeResult.Error(-1, ex.Message);
            }
        }

        /// <summary>
        /// 面板读写的文件只能在插件数据目录内
        /// </summary>
        private static string DataFilePath(string path)
        {
            // A separator is appended before the prefix test, so a sibling folder such as
            // "ai_proofread_x" does not pass. Example: "logs\a.txt" resolves inside the folder and
            // is returned, while "..\a.txt" resolves to the parent folder and throws. An absolute
            // argument replaces the folder in Path.Combine and passes only if it lies inside. The
            // comparison ignores case, as Windows paths do.
            string folder = Path.GetFullPath(Config.APP_DATA_PATH) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(folder, path));
            if (!full.StartsWith(folder, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("路径不在插件数据目录内");
            }
            return full;
        }

        public string ReadText(string path)
        {
            try
            {
                path = DataFilePath(path);
                // A missing file is reported as error -1, not as an exception.
                if (!File.Exists(path))
                {
                    return BridgeResult.Error(-1, "文件不存在");
                }
                return BridgeResult.Success(File.ReadAllText(path));
            }
            catch (Exception ex)
            {
                return BridgeResult.Error(-1, ex.Message);
            }
        }


        /// <summary>
        /// 让面板获得焦点
        /// </summary>
        public void Focus() 
        {
            Globals.ThisAddIn.ActiveDocument.FocusToPanel();
        }

        /// <summary>
        /// 保存校对结果到文档的缓存文件
        /// </summary>
        /// <param name="cache"></param>
        public string SaveCache(int documentId, string cache, bool silent)
        {
            // An unknown id returns success without writing anything.
            var document = Globals.ThisAddIn.GetDocumentById(documentId);
            if (document == null)
            {
                return BridgeResult.Success("ok");
            }
            // When not silent, the document must already be saved; otherwise the user is told and
            // code 1 is returned. When silent, the document is saved first and the cache is then
            // written.
            if (!silent)
            {
                if (!document.CurrentDocument.Saved)
                {
                    MessageBox.Show("请先保存文档");
                    return BridgeResult.Error(1, "请先保存文档");
                }
            } 
            else 
            {
                document.Save();
            }

            try
            {
                Logger.Log($@"SaveCache {document.fileName} used {document.ProofreadCachePath}");
                //写入缓存文件
                File.WriteAllText(document.ProofreadCachePath, cache);
                return BridgeResult.Success("ok");
            }
            catch (Exception e)
            {
                return BridgeResult.Error(-1, e.Message);
            }
        }

        /// <summary>
        /// 判断当前文档的缓存是否存在
        /// </summary>
        /// <param name="documentId"></param>
        /// <returns></returns>
        public bool CacheExists(int documentId)
        {
            // An unknown id gives a null path, and File.Exists returns false for null.
            return File.Exists(Globals.ThisAddIn.GetDocumentById(documentId)?.ProofreadCachePath);
        }

        /// <summary>
        /// 读取当前文档的缓存文件
        /// </summary>
        /// <returns></returns>
        public string LoadCache()
        {
            var doc = Globals.ThisAddIn.ActiveDocument;
            // Code 1 with "cache-not-exists" lets the page tell a missing cache apart from a
            // failed read.
            if (!File.Exists(doc.ProofreadCachePath))
            {
                return BridgeResult.Error(1, "cache-not-exists");
            }
            Logger.Log($"Load cache {doc.fileName} used {doc.ProofreadCachePath}");
            try
            {
                return BridgeResult.Success(File.ReadAllText(doc.ProofreadCachePath));
            }
            catch(Exception e)
            {
                return BridgeResult.Error(e.Message);
            }
        }

        /// <summary>
        /// 删除缓存文件
        /// </summary>
        /// <returns></returns>
        public bool DeleteCache()
        {
            try
            {
                // A cache file that does not exist still counts as success; only an exception
                // returns false.
                if (File.Exists(Globals.ThisAddIn.ActiveDocument.ProofreadCachePath))
                {
                    File.Delete(Globals.ThisAddIn.ActiveDocument.ProofreadCachePath);
                }
            }
            catch (Exception)
            {   
                return false;
            }
            return true;
        }

        /// <summary>
        /// 弹窗
        /// </summary>
        /// <param name="message"></param>
        /// <param name="caption"></param>
        /// <param name="yesButtonText"></param>
        /// <param name="noButtonText"></param>
        /// <returns></returns>
        public string ShowConfirm(string message, string caption, string yesButtonText, string noButtonText)
        {
            // Yes gives "yes" and any other result gives "no", and both are wrapped in a success
            // result.
            return BridgeResult.Success(FormDialog.Show(message, caption, yesButtonText, noButtonText) == DialogResult.Yes ? "yes": "no");
        }

        /**
         * 初始化校对片段，同步缓存文件缓存列表信息
         */
        public string InitProofreadCacheList(string content)
        {
            try
            {
                // Parse errors and failures inside InitProofreadCacheList are both returned
                // through BridgeResult.Error.
                var contexts = JsonConvert.DeserializeObject<List<CorrectContext>>(content);
                Globals.ThisAddIn.InitProofreadCacheList(contexts);
                return BridgeResult.Success();
            }
            catch (Exception e)
            {
                return BridgeResult.Error(e);
            }
        }

        /// <summary>
        /// 校对完成 设置当前修改按钮是否出现
        /// </summary>
        /// <param name="documentId"></param>
        /// <param name="status"></param>
        public void SetCurrentDocumentProofreadStatus(int documentId, bool proofread, bool proofreading, bool checkIsActive = false)
        {
            // Ids below 1 and unknown ids are ignored. The two flags are stored before the
            // checkIsActive test, so a document that is not active still keeps them for its next
            // CheckBtnStatus.
            if (documentId < 1) {
                return;
            }
            var document = Globals.ThisAddIn.GetDocumentById(documentId);
            if (document != null)
            {
                document.Proofread = proofread;
                document.Proofreading = proofreading;
                if (checkIsActive && documentId != Globals.ThisAddIn.ActiveDocument.Id)
                {
                   return;
                }
                document.CheckBtnStatus();
            }
        }

        /// <summary>
        /// 校对完成 设置当前修改按钮是否出现
        /// </summary>
        /// <param name="documentId"></param>
        /// <param name="status"></param>
        public void SetCurrentDocumentProofreadStatus(int documentId, bool proofread, bool proofreading)
        {
            // Same as passing checkIsActive false: the buttons refresh whichever document is
            // active.
            SetCurrentDocumentProofreadStatus(documentId, proofread, proofreading, false);
        }

        /**
         * 单例模式
         * Bridge里面的方法可以被JS callc
         */
        public static Bridge bridge = new Bridge();

        /// <summary>
        /// Handler lists per event. AddEventHandler fills them and RemoveEventHandler trims them,
        /// and they are static, so they are shared by all users of Bridge.
        /// </summary>
        private static readonly Dictionary<BridgeEvent, List<BridgeEventHandler>> eventHandlers = new Dictionary<BridgeEvent, List<BridgeEventHandler>>();

        static object missing = System.Reflection.Missing.Value;
    }
}
