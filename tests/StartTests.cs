/*
 * Checks add-in start-up and per-document panes: ribbon registration and version info, the
 * document list following opening, activating and closing, the WPS differences, the config file,
 * and which ribbon buttons are enabled. host.Start re-runs start-up under a given application name
 * and sets Config statics, so tests that restart change shared state. They restore the Word
 * defaults in finally blocks so later tests start normally.
 */
using AIProofread.Model;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace AIProofread.Tests
{
    public class StartTests : HostTest
    {
        public StartTests(Host host) : base(host) { }

        private DocumentList List => Globals.ThisAddIn.documentList;

        [Fact]
        public void RibbonIsRegisteredAtStart()
        {
            Assert.NotNull(host.Ribbon);
            Assert.Same(host.Ribbon, host.AddIn.Ribbons[0]);
            Assert.False(host.Ribbon.grpDebug.Visible);
            // GetAppVersion answers JSON whose three property values are the version, the platform
            // and the environment.
            Assert.Equal(new[] { "2.0.2", "word", "Prod" }, J(B.GetAppVersion()).Properties().Select(p => (string)p.Value));
        }

        [Fact]
        public void EachDocumentGetsAHiddenPaneAndTheListFollowsSwitchingAndClosing()
        {
            var a = host.OpenDoc(1, "甲。");
            host.Run(() => B.ShowCurrentPane());
            var b = host.OpenDoc(2, "乙。");
            var c = host.OpenDoc(3, "丙。");
            // The list keeps opening order, and the last document opened is active.
            Assert.Equal(new[] { a, b, c }, List.documentList);
            Assert.Same(c, host.Active);
            Assert.False(b.TaskPane.Visible || c.TaskPane.Visible);
            Assert.True(a.TaskPane.Visible); // Word keeps a pane in its own document's window
            // One custom task pane exists per open document.
            Assert.Equal(3, host.AddIn.CustomTaskPanes.Count);

            host.Run(() => a.CurrentDocument.Activate());
            Assert.Same(a, host.Active);
            // Closing a document that is not active keeps the active one.
            host.Close(b.CurrentDocument);
            Assert.Same(a, host.Active);
            // Closing the active document makes the remaining one active; closed documents' pane
            // controls are disposed and their panes removed.
            host.Close(a.CurrentDocument);
            Assert.Equal(new[] { c }, List.documentList);
            Assert.Same(c, host.Active);
            Assert.True(a.TaskPane.Control.IsDisposed && b.TaskPane.Control.IsDisposed);
            Assert.Equal(new[] { c.TaskPane }, host.AddIn.CustomTaskPanes);

            host.Close(c.CurrentDocument);
            Assert.Equal(0, List.Count);
            Assert.Null(host.Active);
        }

        [Fact]
        public void UnderWpsTheRibbonHasWpsIconsAndOnlyTheActiveDocumentsPaneShows()
        {
            try
            {
                // Starting under this application name sets IS_WPS and gives the buttons their WPS
                // images.
                host.Start("WPS 文字");
                Assert.True(Config.IS_WPS);
                Assert.Same(Properties.Resources.icon_proofread_wps, host.Ribbon.BtnProofreadAll.Image);
                Assert.Same(Properties.Resources.icon_export_wps, host.Ribbon.BtnExportProofreadResult.Image);
                Assert.Same(Properties.Resources.icon_panel_wps, host.Ribbon.BtnShowPanel.Image);
                Assert.Equal("wps", (string)J(B.GetAppVersion())["platform"]);

                var a = host.OpenDoc(1, "甲。");
                host.Run(() => B.ShowCurrentPane());
                var b = host.OpenDoc(2, "乙。");
                // Unlike Word, opening b also hides a's pane at once.
                Assert.False(a.TaskPane.Visible);
                Assert.False(b.TaskPane.Visible);
                // a second later WPS remembers that a's pane was open
                Assert.True(host.Until(() => a.PaneVisible));
                // Activating a shows its pane and keeps b's hidden.
                host.Run(() => a.CurrentDocument.Activate());
                Assert.True(a.TaskPane.Visible);
                Assert.False(b.TaskPane.Visible);

                // Unloading closes the list and removes every pane.
                host.Run(() => host.AddIn.Unload());
                Assert.Equal(0, List.Count);
                Assert.Equal(0, host.AddIn.CustomTaskPanes.Count);
            }
            finally
            {
                // Close everything and start again as Word so Config and the ribbon are back to
                // Word's.
                host.CloseAll();
                host.Start("Microsoft Word");
            }
            Assert.False(Config.IS_WPS);
            Assert.Same(Properties.Resources.icon_proofread, host.Ribbon.BtnProofreadAll.Image);
        }

        [Fact]
        public void StartReadsAppJsonAndIgnoresABrokenOne()
        {
            // Start overwrites Config statics from the file, so the current value is kept to
            // restore.
            string webPath = Config.WEB_PATH;
            try
            {
                // APP_ENV "test" is reported as "Test", and RUN_IN_DEBUG shows the debug group.
                File.WriteAllText(Config.CONFIG_FILE, "{ \"WEB_PATH\": \"http://127.0.0.1:1/\", \"APP_ENV\": \"test\", \"RUN_IN_DEBUG\": true }");
                host.Start("Microsoft Word");
                Assert.Equal("http://127.0.0.1:1/", Config.WEB_PATH);
                Assert.Equal("Test", (string)J(B.GetAppVersion())["environment"]);
                Assert.True(host.Ribbon.grpDebug.Visible);
                var doc = host.OpenDoc(1, "甲。");
                // A new document's panel loads WEB_PATH plus "proofread".
                Assert.Equal("http://127.0.0.1:1/proofread", ((Controls.ProofreadMainControl)doc.TaskPane.Control).web.Source.ToString());

                // Reset first so the next assert shows a broken file leaves WEB_PATH as it was.
                Config.WEB_PATH = webPath;
                File.WriteAllText(Config.CONFIG_FILE, "{ \"WEB_PATH\": ");
                host.CloseAll();
                host.Start("Microsoft Word");
                Assert.Equal(webPath, Config.WEB_PATH);
            }
            finally
            {
                // Remove the file, reset the statics it set, and restart so other tests see the
                // defaults.
                File.Delete(Config.CONFIG_FILE);
                Config.WEB_PATH = webPath;
                Config.RUN_IN_DEBUG = false;
                Config.APP_ENV = Action.AppEnvironment.Prod;
                host.CloseAll();
                host.Start("Microsoft Word");
            }
        }

        [Fact]
        public void PaneVisibilityAndProofreadStatusDriveTheRibbon()
        {
            var doc = host.OpenDoc(1, "甲。");
            var ribbon = host.Ribbon;
            // With the last argument true, proofread-all and save-cache are disabled while
            // show-panel stays enabled.
            host.Run(() => B.SetCurrentDocumentProofreadStatus(1, true, true));
            Assert.True(ribbon.BtnShowPanel.Enabled);
            Assert.False(ribbon.BtnProofreadAll.Enabled);
            Assert.False(ribbon.ButtonSaveCache.Enabled);

            host.Run(() => B.ShowCurrentPane());
            Assert.True(doc.TaskPane.Visible);
            // Show-panel is disabled while the pane is visible and enabled again once it is
            // hidden.
            Assert.False(ribbon.BtnShowPanel.Enabled);

            // The last argument false enables proofread-all again.
            host.Run(() => B.SetCurrentDocumentProofreadStatus(1, true, false));
            Assert.True(ribbon.BtnProofreadAll.Enabled);
            host.Run(() => B.HideCurrentPane());
            Assert.False(doc.TaskPane.Visible);
            Assert.True(ribbon.BtnShowPanel.Enabled);
        }

        [Fact]
        public void SetBtnStatusSwitchesOnlyTheButtonsOfItsKey()
        {
            var r = host.Ribbon;
            Func<bool[]> state = () => new[] { r.BtnProofreadAll.Enabled, r.btnLogin.Enabled, r.BtnShowPanel.Enabled, r.BtnGetContact.Enabled };
            // "proofread-status" switches proofread-all and login, and "view-panel" switches
            // show-panel.
            host.Run(() => B.SetBtnStatus("proofread-status", false));
            Assert.Equal(new[] { false, false, true, true }, state());
            host.Run(() => B.SetBtnStatus("view-panel", false));
            Assert.Equal(new[] { false, false, false, true }, state());
            // "disable-by-upgrade" with true enables all four buttons, and an unknown key changes
            // none.
            host.Run(() => B.SetBtnStatus("disable-by-upgrade", true));
            Assert.Equal(new[] { true, true, true, true }, state());
            host.Run(() => B.SetBtnStatus("other", false));
            Assert.Equal(new[] { true, true, true, true }, state());
        }

        [Fact]
        public void APaneNarrowedBelowTheMinimumWidthSpringsBack()
        {
            var doc = host.OpenDoc(1, "甲。");
            // A new pane starts at the minimum width.
            Assert.Equal(B.getMinWIdth(), doc.TaskPane.Width);
            host.Run(() => B.ShowCurrentPane());
            // Narrowing the visible pane to 100 is undone, and its width returns to the minimum.
            host.Run(() => doc.TaskPane.Width = 100);
            Assert.True(host.Until(() => doc.TaskPane.Width == B.getMinWIdth())); // Mono may resize after the call
        }
    }
}
