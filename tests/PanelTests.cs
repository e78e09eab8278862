/*
 * Checks calls on B that the panel makes and ribbon buttons that open forms, post messages to a
 * document's panel or change ribbon state. Tests make these calls through host.Run, read what a
 * panel received with host.Message and host.Posted, and answer forms with WaitForm, Click and
 * Confirm. Calls that wait for an answer are started with Task.Run so the test can answer the
 * dialog and then read the result.
 */
using AIProofread.Controls;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace AIProofread.Tests
{
    public class PanelTests : HostTest
    {
        public PanelTests(Host host) : base(host) { }

        [Fact]
        public void ProofreadAllPostsStartToTheActiveDocumentsPanel()
        {
            var a = host.OpenDoc(1, "甲。");
            var b = host.OpenDoc(2, "乙。");
            // The proofread-all button posts start only to b, the document opened last and so
            // active.
            host.Run(() => host.Ribbon.BtnProofreadAll.PerformClick());
            Assert.NotNull(host.Message(b, "start"));
            Assert.Null(host.Message(a, "start"));
        }

        [Fact]
        public void PanelCallsWithoutADocumentAnswerEmptyAndDoNothing()
        {
            // With no document open these calls answer an empty string or -1.
            Assert.Equal("", host.Run(() => B.getAllParagraphs()));
            Assert.Equal(-1, host.Run(() => B.getTotalParagraphNumber()));
            Assert.Equal("", host.Run(() => B.getDocumentFileData()));
            host.Run(() =>
            {
                B.ShowCurrentPane();
                B.StartProofread();
                B.processMark(1, 1);
                B.SelectMarkById(1, 0);
                B.ClearCurrentDocumentMarks();
                B.ShowMessage("无文档");
                B.ShowLoginForm("");
            });
            host.Pump();
            Assert.Single(host.Forms<System.Windows.Forms.Form>());
        }

        [Fact]
        public void LoginSuccessClosesLoginFormsAndLogoutResetsTheRibbonAndHidesPanes()
        {
            var r = host.Ribbon;
            var a = host.OpenDoc(1, "甲。");
            host.Run(() => B.ShowCurrentPane());
            var b = host.OpenDoc(2, "乙。");
            host.Run(() => B.ShowCurrentPane());
            host.Run(() => r.btnLogin.PerformClick());
            // The login button opens FormLogin at the web path with an empty action.
            Assert.Equal(Config.WebPath("login?action="), host.WaitForm<FormLogin>().web.Source.ToString());

            // Userinfo JSON closes every login form, empties LoginFormList and fills the ribbon
            // labels.
            host.Run(() => B.loginSuccess("{\"nickname\":\"张三\",\"expiration\":\"2030-01-01\"}"));
            Assert.Empty(host.Forms<FormLogin>());
            Assert.Empty(Globals.ThisAddIn.LoginFormList);
            Assert.Equal(new[] { false, true }, new[] { r.btnLogin.Visible, r.btnLogout.Visible });
            Assert.Equal(new[] { "张三", "2030-01-01" }, new[] { r.LblNickname.Label, r.LblDate.Label });

            host.Run(() => r.btnLogout.PerformClick());
            Assert.Equal(new[] { true, false }, new[] { r.btnLogin.Visible, r.btnLogout.Visible });
            // Logout posts to the active document's panel and hides every pane.
            Assert.NotNull(host.Message(b, "logout"));
            Assert.False(a.TaskPane.Visible || b.TaskPane.Visible);
        }

        [Fact]
        public void LoginWithoutUserinfoChangesNothing()
        {
            host.OpenDoc(1, "甲。");
            host.Run(() => B.ShowLoginForm("vip"));
            Assert.EndsWith("login?action=vip", host.WaitForm<FormLogin>().web.Source.ToString());
            // An empty or "null" userinfo leaves the form open and the ribbon logged out.
            host.Run(() => B.loginSuccess(""));
            host.Run(() => B.loginSuccess("null"));
            Assert.Single(host.Forms<FormLogin>());
            Assert.True(host.Ribbon.btnLogin.Visible);
            // The page's own script closes the form.
            host.WaitForm<FormLogin>(f => f.web.RunScript("event.Close()"));
            Assert.Empty(host.Forms<FormLogin>());
        }

        [Fact]
        public void PanelDialogsAnswerWhatThePersonChose()
        {
            var doc = host.OpenDoc(1, "甲。");
            // ShowDialogMessage waits for the dialog, so it runs on another task while Confirm
            // answers it; the result is "ok".
            var ok = Task.Run(() => host.Run(() => B.ShowDialogMessage("完成")));
            Assert.Equal("完成", host.Confirm());
            Assert.Equal("ok", ok.Result);

            foreach (var (button, answer) in new[] { ("BtnYes", "yes"), ("BtnNo", "no") })
            {
                var t = Task.Run(() => host.Run(() => B.ShowConfirm("删除吗?", "提示", "删", "留")));
                // The fourth argument labels the no button and the third the yes button.
                host.WaitForm<FormDialog>(f => Assert.Equal(new[] { "留", "删" }, f.Controls.Find("BtnNo", true).Concat(f.Controls.Find("BtnYes", true)).Select(c => c.Text)));
                host.Click<FormDialog>(button);
                // The chosen button comes back in the data field of the JSON answer.
                Assert.Equal(answer, (string)J(t.Result)["data"]);
            }

            // A message with 100 closes itself, which Until waits for.
            host.Run(() => B.ShowMessage("已保存", 100));
            Assert.NotEmpty(host.Forms<FormMessage>());
            Assert.True(host.Until(() => !host.Forms<FormMessage>().Any()));

            // Only http(s) addresses go to the browser; this one gets an error message instead.
            host.Run(() => B.OpenUrlWithOsBrowser("file:///etc/passwd"));
            Assert.Equal("打开网页失败", host.Confirm());
        }

        [Fact]
        public void PanelOpensWebFormsThatTheirPagesCanClose()
        {
            var doc = host.OpenDoc(1, "甲。");
            host.Run(() => B.ShowSettingForm());
            var setting = host.WaitForm<FormSetting>();
            Assert.Equal(Config.WebPath("setting"), setting.web.Source.ToString());

            // With a form name the JSON reaches only that form; with null it reaches the form and
            // the document's panel.
            host.Run(() => B.noticeOtherWeb("{\"a\":1}", "setting"));
            Assert.Equal("{\"a\":1}", setting.web.CoreWebView2.Messages.Last());
            Assert.DoesNotContain("{\"a\":1}", host.Posted(doc));
            host.Run(() => B.noticeOtherWeb("{\"b\":2}", null));
            Assert.Equal("{\"b\":2}", setting.web.CoreWebView2.Messages.Last());
            Assert.Equal("{\"b\":2}", host.Posted(doc).Last());

            host.Run(() => setting.web.RunScript("event.Close()"));
            Assert.Empty(host.Forms<FormSetting>());

            // The last argument opens the view modally, sized by client area to 300 by 200.
            host.Run(() => B.ShowWebView("http://127.0.0.1/help", 300, 200, true));
            var view = host.WaitForm<FormWebView>();
            Assert.True(host.Run(() => view.Modal));
            Assert.Equal(new System.Drawing.Size(300, 200), view.ClientSize);
            host.Run(() => view.web.RunScript("event.Close()"));
            Assert.Empty(host.Forms<FormWebView>());

            // The contact button waits until its form closes, so it runs on another task; Wait
            // checks it returns once the page closes the form.
            var contact = Task.Run(() => host.Run(() => host.Ribbon.BtnGetContact.PerformClick()));
            host.WaitForm<FormContact>(f => f.web.RunScript("event.Close()"));
            Assert.True(contact.Wait(5000));
        }
    }
}
