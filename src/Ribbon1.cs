/*
 * Drives the add-in's Word ribbon tab. The Load handler stores this instance on ThisAddIn.ribbon
 * and shows the debug group when configured. Most buttons forward a command string to the web side
 * through SendMessageToWeb, or call Bridge. Login state lives in IS_LOGIN and is reflected in the
 * login/logout buttons by ToggleLogin. Outside code can enable or disable sets of buttons by key
 * through SetBtnStatus. GetInvisibleCharacters walks CurrentDocument one character range at a time
 * to line up a text fragment with document positions, recording every character it visits.
 */
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Ribbon;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using UtilLib;
using AIProofread.Controls;
using System.Text;
using NPOI.HPSF;
using AIProofread.core;
using AIProofread.utils;
using AIProofread.Util;
using Document = Microsoft.Office.Interop.Word.Document;

namespace AIProofread
{
    public partial class Ribbon1
    {
        /// <summary>
        /// Login flag, set by ProcessLoginInfo and ProcessLogout; ToggleLogin is its only reader.
        /// </summary>
        private bool IS_LOGIN = false;
        private Document CurrentDocument;

        /// <summary>
        /// Static, so every Ribbon1 instance shares it; InitWPS sets it and nothing in this class
        /// resets it.
        /// </summary>
        private static bool IS_WPS = false;


        /// <summary>
        /// Registers this ribbon on the add-in before showing the debug group.
        /// </summary>
        private void Ribbon1_Load(object sender, RibbonUIEventArgs e)
        {
            Globals.ThisAddIn.ribbon = this;

            ShowDebug();
        }

        /// <summary>
        /// 开发调试模式显示调试按钮
        /// </summary>
        public void ShowDebug()
        {
            // grpDebug starts hidden in the designer; this is the only place that shows it, and
            // nothing here hides it again.
            if (Config.RUN_IN_DEBUG)
            {
                grpDebug.Visible = true;
            }
        }

        /// <summary>
        /// Toggles the main buttons as one set; BtnShowPanel, BtnGetContact and the debug buttons
        /// are not touched. btnLogout changes Enabled even while it is invisible.
        /// </summary>
        public void SetCommonBtnStatus(bool status)
        {
            BtnProofreadAll.Enabled = status;
            btnClear.Enabled = status;
            btnOpenLexicon.Enabled = status;
            btnSetting.Enabled = status;
            BtnUpdate.Enabled = status;
            btnLogin.Enabled = status;
            btnLogout.Enabled = status;
            ButtonLoadCache.Enabled = status;
            ButtonSaveCache.Enabled = status;
            BtnExportProofreadResult.Enabled = status;
        }

        /// <summary>
        /// 设置状态
        /// </summary>
        /// <param name="key">状态的key值</param>
        /// <param name="status">按钮是否可用</param>
        public void SetBtnStatus(string key, bool status)
        {
            // Keys other than the three listed do nothing; "disable-by-upgrade" applies both of
            // the other branches together.
            if (key == "proofread-status")
            {
                SetCommonBtnStatus(status);
            }
            else if (key == "view-panel")
            {
                //显示面板
                BtnShowPanel.Enabled = status;
            }else if (key == "disable-by-upgrade")
            {
                SetCommonBtnStatus(status);
                BtnShowPanel.Enabled = status;
            }
            
        }
        /// <summary>
        /// 适配WPS的功能列表
        /// </summary>
        public void InitWPS()
        {
            // Swaps only icons; labels, visibility and enabled state stay as the designer or
            // earlier calls left them.
            IS_WPS = true;
            //全文校对
            BtnProofreadAll.Image = Properties.Resources.icon_proofread_wps;
            //清除标记
            btnClear.Image = Properties.Resources.icon_clear_wps;
            //打开词库管理
            btnOpenLexicon.Image = Properties.Resources.icon_book_wps;
            //打开设置界面
            btnSetting.Image = Properties.Resources.icon_setting_wps;
            //联系客服
            BtnGetContact.Image = Properties.Resources.icon_phone_wps;
            //版本更新
            BtnUpdate.Image = Properties.Resources.icon_update_wps;
            //用户登录
            btnLogin.Image = Properties.Resources.icon_user_wps;
            //退出登录
            btnLogout.Image = Properties.Resources.icon_logout_wps;
            //加载缓冲
            ButtonLoadCache.Image = Properties.Resources.icon_refresh_wps;
            // 保存缓存
            ButtonSaveCache.Image = Properties.Resources.icon_save_wps;
            //显示面板
            BtnShowPanel.Image = Properties.Resources.icon_panel_wps;
            //导出校对结果
            BtnExportProofreadResult.Image = Properties.Resources.icon_export_wps;


        }
        /// <summary>
        /// 获取到登录信息并处理
        /// </summary>
        /// <param name="userinfo"></param>
        public void ProcessLoginInfo(Userinfo userinfo)
        {
            // A null userinfo returns before anything changes, so the buttons and labels keep
            // their previous state.
            if (userinfo == null)
            {
                return;
            }
            IS_LOGIN = true;
            // Hides the login button and shows the logout button.
            ToggleLogin();
            //赋值UI
            LblNickname.Label = userinfo.nickname;
            // LblNickname and LblDate get new text here, but their Visible flags are not changed.
            LblDate.Label = userinfo.expiration;
            //关闭登录页面
            //close input form
            foreach (FormLogin loginForm in Globals.ThisAddIn.LoginFormList)
            {
                // Each form is closed inside its own try, so a failure on one form is logged under
                // the ribbon's Name and the loop moves on to the rest.
                try
                {
                    if (!loginForm.IsDisposed)
                    {
                        loginForm.Close();
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(Name, e);
                }
            }
            // The list is emptied after the loop, including any forms whose Close threw.
            Globals.ThisAddIn.LoginFormList.Clear();
        }

        /// <summary>
        /// 退出登录流程
        /// </summary>
        public void ProcessLogout()
        {
            // Only button visibility is reset; the nickname and date labels keep their last text.
            IS_LOGIN = false;
            ToggleLogin();
        }

        /// <summary>
        /// 切换已登录/未登录按钮展现
        /// </summary>
        private void ToggleLogin()
        {
            btnLogin.Visible = !IS_LOGIN;
            btnLogout.Visible = IS_LOGIN;
        }


        /// <summary>
        /// Passes null as the argument to the bridge call.
        /// </summary>
        private void btnLogin_Click(object sender, RibbonControlEventArgs e)
        {
            Bridge.bridge.ShowLoginForm(null);
        }

        private void btnLogout_Click(object sender, RibbonControlEventArgs e)
        {
            // Logs out through the bridge, then hides every panel.
            Bridge.bridge.Logout(null);
            //退出登录之后，关闭全部已打开的窗口
            Globals.ThisAddIn.HideAllPanel();
        }

        private void btnOpenLexicon_Click(object sender, RibbonControlEventArgs e)
        {
            // The lexicon view is opened by the web side, not by this class.
            Globals.ThisAddIn.SendMessageToWeb("show-lexicon");
        }

        private void btnSetting_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.SendMessageToWeb("show-setting");
        }

        /// <summary>
        /// ShowDialog makes the contact window modal, so this handler blocks until the window
        /// closes.
        /// </summary>
        private void BtnGetContact_Click(object sender, RibbonControlEventArgs e)
        {
            FormContact contact = new FormContact();
            contact.ShowDialog();
        }

        private void BtnUpdate_Click(object sender, RibbonControlEventArgs e)
        {
            Bridge.bridge.ShowUpgradeView();
        }

        /// <summary>
        /// 全文校对
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnProofreadAll_Click(object sender, RibbonControlEventArgs e)
        {
            // Builds a timestamp that goes out with "start". The format keeps its literal spaces
            // and colons, and "fff" repeats the first three digits of the six-digit "ffffff"
            // fraction.
            string datetime = DateTime.Now.ToString("yyyy - MM - dd HH: mm:ss: fff:ffffff");

            Globals.ThisAddIn.SendMessageToWeb("start", datetime);
        }

        /// <summary>
        /// Only shows a confirmation dialog on the active document, tagged "clear-tips"; this
        /// handler removes nothing.
        /// </summary>
        private void btnClear_Click(object sender, RibbonControlEventArgs e)
        {
            //先询问是否删除
            Globals.ThisAddIn.ActiveDocument.ShowDialog("请确认是否清除此文档的所有校对标注?", "确定", "clear-tips");
        }


        private void btnShowPane_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.ShowPanel();
        }

        private void btnHidePane_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.HidePanel();
        }

        private void TestSplit()
        {
        }

        /// <summary>
        /// Matches articlePart against document text from position articleIndex, stopping before
        /// end. It appends what it reads to stringBuilder, adds a CorrectionCharacter for each
        /// position it reads, and moves articleIndex forward. The returned string is the builder's
        /// whole content, so text from earlier calls on the same builder is included.
        /// </summary>
        private string GetInvisibleCharacters(ref int articleIndex, string articlePart, int end, StringBuilder stringBuilder, List<CorrectionCharacter> characters, bool isFirst = true)
        {
            //查看前后 或 为空后的字符串
            int currentIndex = articleIndex;

            // When isFirst is false, invisible characters are stripped from the fragment before it
            // is matched.
            if (!isFirst)
            {
                articlePart = HostHelper.RemoveInvisibleCharas(articlePart, false);
            }

            Range range = null;
            var rStr = string.Empty;
            // Takes the fragment length, capped so the match does not run past end. Example:
            // length 5, articleIndex 10, end 13 gives 15 < 13 false, so 3 characters are taken;
            // with end 20 all 5 are taken.
            int takeLength = articlePart.Length + articleIndex < end ? articlePart.Length : end - articleIndex;
            if (string.IsNullOrEmpty(articlePart))
            {
                // Empty fragment: scan forward to the next paragraph, cell, line or page break
                // character.
                var specialChars = new string[] { "\r", "\r\u0007", "\v", "\f" };
                rStr = string.Empty;
                // On the first pass rStr is empty, so nothing is appended yet. Each later pass
                // appends the previous non-break character and advances. The break character is
                // recorded in characters but is neither appended nor stepped past, so articleIndex
                // ends on it.
                while (range == null || range.Text == null || !specialChars.Contains(rStr))
                {
                    if (!string.IsNullOrEmpty(rStr))
                    {
                        stringBuilder.Append(rStr);
                        currentIndex++;
                    }
                    if (currentIndex >= end)
                    {
                        // Reaching end without finding a break character aborts with
                        // ArgumentOutOfRangeException.
                        throw new ArgumentOutOfRangeException($"Not pair character: \\r \\f \\v \\r\\a, position {articleIndex}");
                    }
                    
                    range = CurrentDocument.Range(currentIndex, currentIndex + 1);
                    rStr = GetRangeText(range);
                    rStr = rStr switch
                    {
                        null or "" => "\n",
                        "\u001e" => "-",
                        _ => rStr
                    };

                    var character = new CorrectionCharacter(rStr.First(), specialChars.Contains(rStr), range.Start);
                    characters.Add(character);
                }
            }
            else
            {

                // Non-empty fragment: for each character, read one document position at a time
                // until a position's text contains it. Every position read is appended and
                // recorded, and only the hit is marked matched, so skipped hidden characters are
                // kept with matched false.
                for (int j = 0; j < takeLength; j++)
                {
                    var c = articlePart[j];
                    rStr = string.Empty;
                    var targetStr = c.ToString();
                    // rStr was just cleared and the target is one character, so the loop body
                    // always runs at least once per fragment character.
                    while (range == null || range.Text == null || !rStr.Contains(targetStr))
                    {
                        if (currentIndex >= end)
                        {
                            throw new ArgumentOutOfRangeException($"Not pair character: {targetStr}, position {articleIndex}");
                        }
                        range = CurrentDocument.Range(currentIndex, currentIndex + 1);
                        rStr = GetRangeText(range);
                            
                        rStr = rStr switch
                        {
                            null or "" => "\n",
                            "\u001e" => "-",
                            _ => rStr
                        };

                        stringBuilder.Append(rStr);
                        currentIndex++;

                        var matched = rStr.Contains(targetStr);
                        var character = new CorrectionCharacter(rStr.First(), matched, range.Start);
                        characters.Add(character);
                    }
                }
            }

            articleIndex = currentIndex;
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns the page number of the range's active end. Returns -1 when Word's Information
        /// value cannot be read or parsed; the error is logged rather than thrown.
        /// </summary>
        public static int GetIndexPageNumber(Range range)
        {
            int result = -1;
            try
            {
                result =  int.Parse(range.Information[WdInformation.wdActiveEndPageNumber].ToString());
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
            return result;
        }

        /// <summary>
        /// Turns null or empty range text into "", which the callers then map to "\n".
        /// </summary>
        protected string GetRangeText(Range range)
        {
            if (!string.IsNullOrEmpty(range.Text))
            {
                return range.Text;
            }

            return "";
        }


        private void BtnOpenLog_Click(object sender, RibbonControlEventArgs e)
        {
            // Starting a process on a directory path opens it in the shell's file browser.
            System.Diagnostics.Process.Start(Config.APP_LOG_PATH);
        }

        private void button1_Click(object sender, RibbonControlEventArgs e)
        {
            // Passes true to StartUpgradeProcess.
            Bridge.StartUpgradeProcess(true);
        }

        private void BtnOpenLogger_Click(object sender, RibbonControlEventArgs e)
        {
            // Reuses the logger window, and creates a new one only if none exists or the old one
            // was disposed on close.
            if (Logger.LoggerForm == null || Logger.LoggerForm.IsDisposed)
            {
                Logger.LoggerForm = new FormLogger();
            }
            Logger.LoggerForm.Show();
        }

        /// <summary>
        /// Shows the page, line and paragraph number of the selection start. The paragraph number
        /// is found by a linear scan over all paragraphs. Example: paragraphs starting at 0, 20 and
        /// 40 with the selection's first paragraph at 40 give 3.
        /// </summary>
        private void BtnTest_Click(object sender, RibbonControlEventArgs e)
        {
            
            var app = Globals.ThisAddIn.Application;
            var selRange = app.Selection.Range;
            int pageNumber = GetIndexPageNumber(selRange);
            var lineNumber = selRange.Information[WdInformation.wdFirstCharacterLineNumber];
            
            var paragraphNumber = 0;
            if (selRange.Paragraphs.Count > 0)
            {
                var firstPara = selRange.Paragraphs.First;
                var firstStart = firstPara.Range.Start;
                var paragraphs = app.ActiveDocument.Paragraphs;
                for (int i = 1; i <= paragraphs.Count; i++)
                {
                    var paragraph = paragraphs[i];
                    var paragraphStart = paragraph.Range.Start;

                    // Paragraphs come in document order, so a start past the target means it
                    // cannot appear later.
                    if (paragraphStart > firstStart)
                    {
                        break;
                    }

                    // Paragraph indexes start at 1, so paragraphNumber stays 0 only when no
                    // matching paragraph was found.
                    if (firstStart == paragraphStart || paragraph == firstPara)
                    {
                        paragraphNumber = i;
                        break;
                    }
                }
            }
            System.Windows.Forms.MessageBox.Show($"当前页：{pageNumber}, 行：{lineNumber}, 段落：{paragraphNumber}");
        }

        private void ButtonSaveCache_Click(object sender, RibbonControlEventArgs e)
        {
            
            // Sends an empty payload; the web side does the saving.
            Globals.ThisAddIn.SendMessageToWeb("save-cache", "");
        }

        /// <summary>
        /// 加载缓冲记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonLoadCache_Click(object sender, RibbonControlEventArgs e)
        {
            // Only asks for confirmation, tagged "load-cache". Unlike btnClear, it calls the
            // add-in's ShowDialog rather than the active document's.
            Globals.ThisAddIn.ShowDialog("即将加载最近保存的进度，新的修改可能会丢失！", "确定", "load-cache");

        }

        private void BtnShowPanel_Click(object sender, RibbonControlEventArgs e)
        {
            // The panel is shown through the web side, while btnShowPane calls ThisAddIn.ShowPanel
            // directly.
            Globals.ThisAddIn.SendMessageToWeb("show-panel", "");
        }

        private void BtnOpenAppDir_Click(object sender, RibbonControlEventArgs e)
        {
            // Opens the add-in's base directory in the shell.
            System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory);
        }

        private void BtnExportProofreadResult_Click(object sender, RibbonControlEventArgs e)
        {
            // Export is handled by the web side; this sends only the command.
            Globals.ThisAddIn.SendMessageToWeb("export-result", "");
        }

        private void BtnShowVersion_Click(object sender, RibbonControlEventArgs e)
        {
            // The version is displayed by the web side, not by this class.
            Globals.ThisAddIn.SendMessageToWeb("show-version", "");
        }
    }
}
