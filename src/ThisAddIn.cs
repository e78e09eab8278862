/*
 * Tracks Word's documents and routes panel, dialog and login calls to the active one. Startup
 * records whether the host is WPS, reads app.json into Config, and prepares the ribbon. It then
 * subscribes to Word's document and selection events. DocumentList keeps one DocumentInfo per
 * document, and methods that forward to the active entry do nothing when there is none.
 */
using AIProofread.Action;
using AIProofread.Controls;
using AIProofread.Model;
using Microsoft.Office.Interop.Word;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using UtilLib;

namespace AIProofread
{
    public partial class ThisAddIn
    {
        /// <summary>
        /// Must be assigned before Startup runs, because ThisAddIn_Startup calls ShowDebug on it
        /// without a null check.
        /// </summary>
        public Ribbon1 ribbon;

        /// <summary>
        /// 每个打开的文档及其任务窗格
        /// </summary>
        public DocumentList documentList = new DocumentList();

        /// <summary>
        /// 打开的登录窗口
        /// </summary>
        public List<FormLogin> LoginFormList = new List<FormLogin>();

        /// <summary>
        /// Looked up again in documentList on every read rather than cached.
        /// </summary>
        public DocumentInfo ActiveDocument => documentList.GetActive();

        /// <summary>
        /// True when the host application's name contains WPS; the check is case-sensitive.
        /// </summary>
        public bool IsWPS => Application.Name.Contains("WPS");

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            // Set first, so the later startup steps can read the host kind from Config.
            Config.IS_WPS = IsWPS;
            LoadConfig();
            ribbon.ShowDebug();
            if (IsWPS)
            {
                ribbon.InitWPS();
            }
            // Opening a document makes it active at once; Application_DocumentChange covers the
            // other switches.
            Application.DocumentOpen += doc => documentList.SetActiveDocument(doc);
            Application.DocumentChange += Application_DocumentChange;
            Application.DocumentBeforeClose += Application_DocumentBeforeClose;
            // A selection change goes to the DocumentInfo of the selection's own document, not the
            // active one. Documents missing from the list are ignored.
            Application.WindowSelectionChange += sel => documentList.Get(sel.Document)?.ProcessSelectionChange(sel);
            // Called once by hand, because a document can already be open before the handler is
            // attached.
            Application_DocumentChange();
        }

        /// <summary>
        /// 读取 app.json 中的 WEB_PATH、APP_ENV 和 RUN_IN_DEBUG
        /// </summary>
        private void LoadConfig()
        {
            // Without the file, Config keeps its built-in defaults.
            if (!File.Exists(Config.CONFIG_FILE))
            {
                return;
            }
            try
            {
                var json = JObject.Parse(File.ReadAllText(Config.CONFIG_FILE));
                // A missing key gives null, so the current value stays. A value that cannot be
                // converted throws; the catch then logs it, while keys already read keep their new
                // values.
                Config.WEB_PATH = (string)json["WEB_PATH"] ?? Config.WEB_PATH;
                Config.RUN_IN_DEBUG = (bool?)json["RUN_IN_DEBUG"] ?? Config.RUN_IN_DEBUG;
                // Matching ignores case, so "prod" gives Prod. An unknown or missing value leaves
                // APP_ENV unchanged.
                if (Enum.TryParse((string)json["APP_ENV"], true, out AppEnvironment env))
                {
                    Config.APP_ENV = env;
                }
            }
            catch (Exception ex)
            {
                Logger.Log("config", ex);
            }
        }

        private void Application_DocumentChange()
        {
            // Word's ActiveDocument throws when no document is open, so the active entry is left
            // alone in that case.
            if (Application.Documents.Count > 0)
            {
                documentList.SetActiveDocument(Application.ActiveDocument);
            }
        }

        private void Application_DocumentBeforeClose(Document doc, ref bool cancel)
        {
            // When the closing document is the active one, the active entry is cleared first, so
            // it does not point at a removed entry.
            if (documentList.ActiveDocument?.CurrentDocument == doc)
            {
                documentList.ActiveDocument = null;
            }
            // cancel is never set, so the close always goes ahead.
            documentList.Remove(doc);
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            documentList.Clear();
        }

        /// <summary>
        /// An unknown document is ignored and its id is not stored.
        /// </summary>
        public void SetDocumentId(Document document, int id)
        {
            var info = documentList.Get(document);
            if (info != null)
            {
                info.Id = id;
            }
        }

        public DocumentInfo GetDocumentById(int id)
        {
            return documentList.GetById(id);
        }

        public int GetMinWidth()
        {
            return DocumentInfo.MinWidth;
        }

        /// <summary>
        /// 发送消息到当前文档的面板
        /// </summary>
        public void SendMessageToWeb(string msg, object data = null)
        {
            // Goes only to the active document's panel; with no active document the message is
            // dropped.
            ActiveDocument?.SendMessageToWeb(msg, data);
        }

        public void ShowPanel()
        {
            ActiveDocument?.ShowPane();
        }

        public void HidePanel()
        {
            ActiveDocument?.HidePane();
        }

        public void HideAllPanel()
        {
            // Unlike the other panel calls, this reaches every tracked document, not just the
            // active one.
            documentList.HideAllPane();
        }

        public void ShowLoginForm(string action)
        {
            ActiveDocument?.ShowLogin(action);
        }

        /// <summary>
        /// 功能区回到未登录状态
        /// </summary>
        public void SyncLogout()
        {
            ribbon.ProcessLogout();
        }

        public void ShowDialog(string message, string confirmText, string confirmAction)
        {
            ActiveDocument?.ShowDialog(message, confirmText, confirmAction);
        }

        public void ShowMessage(string message, int closeDelay)
        {
            ActiveDocument?.ShowMessage(message, closeDelay);
        }

        public void InitProofreadCacheList(List<CorrectContext> contexts)
        {
            ActiveDocument?.InitProofreadCache(contexts);
        }

        private void InternalStartup()
        {
            // Called from Initialize after Application is assigned, so the Startup handler can use
            // it.
            Startup += ThisAddIn_Startup;
            Shutdown += ThisAddIn_Shutdown;
        }
    }
}
