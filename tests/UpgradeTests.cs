/*
 * Checks the plugin upgrade flow against a local HttpListener that answers the version request
 * with the answer field. Each test sets that answer with Serve and calls CheckPluginUpgrade or
 * ShowUpgrade. It then checks the message boxes, ribbon enabling, ShouldUpgradeForced, the code
 * getDocumentData returns and whether updater.log appeared. Dispose runs a non-forced check to
 * drop any forced state, then stops the listener and resets Config and the log.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace AIProofread.Tests
{
    public class UpgradeTests : HostTest
    {
        private readonly HttpListener service = new HttpListener();
        private readonly string webPath = Config.WEB_PATH;
        private readonly string updaterLog = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "updater.log");
        /// <summary>What the version service answers at api/v1/common/download/version.</summary>
        private string answer;

        public UpgradeTests(Host host) : base(host)
        {
            // Port 0 lets the system pick a free port, which is read and released so HttpListener
            // can bind it.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // Every request the code under test makes to WEB_PATH now reaches this listener.
            Config.WEB_PATH = $"http://127.0.0.1:{port}/";
            service.Prefixes.Add(Config.WEB_PATH);
            service.Start();
            // Only the version path gets the answer; any other path, or an empty answer, gets an
            // empty 404.
            Task.Run(async () =>
            {
                while (service.IsListening)
                {
                    var context = await service.GetContextAsync();
                    var body = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/api/v1/common/download/version" ? answer : "");
                    context.Response.StatusCode = body.Length > 0 ? 200 : 404;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            // The log is deleted so File.Exists checks see only an updater started by this test.
            File.Delete(updaterLog);
            host.OpenDoc(1, "甲。");
        }

        public override void Dispose()
        {
            base.Dispose();
            // Serving the current version without force and checking again clears a forced upgrade
            // left by a test.
            Serve("1.0.0", 0);
            host.Run(() => B.CheckPluginUpgrade()); // forget a forced upgrade
            service.Close();
            Config.WEB_PATH = webPath;
            Config.UpgradeForcedNotice = false;
            File.Delete(updaterLog);
        }

        /// <summary>
        /// Builds the version data; upgradeType 1 is forced in these tests, and the download
        /// address is not http(s).
        /// </summary>
        private static string Version(string version, int type, int ext = 0)
            => $"{{\"version\":\"{version}\",\"message\":\"新版本 {version} 已发布\",\"ext\":{ext},\"downloadUrl\":\"ftp://127.0.0.1/x\",\"upgradeType\":{type}}}";

        /// <summary>
        /// A code other than 0 marks the reply as failed.
        /// </summary>
        private void Serve(string version, int type, int code = 0) => answer = $"{{\"code\":{code},\"data\":{Version(version, type)}}}";

        /// <summary>Runs the panel's call and what it queued; true when nothing asked the person anything.</summary>
        private bool Quietly(System.Action call) => Task.Run(() => { host.Run(call); host.Pump(); }).Wait(3000)
            && host.Forms<System.Windows.Forms.Form>().All(f => f.GetType().Name != "MessageBoxForm");

        /// <summary>
        /// The code getDocumentData answers: 2 while a forced upgrade is pending, 0 otherwise.
        /// </summary>
        private int DocumentDataCode => (int)J(host.Run(() => B.getDocumentData(0)))["code"];

        [Fact]
        public void ForcedUpgradeDeclinedDisablesTheRibbonAndProofreadingUntilNoLongerForced()
        {
            Serve("9.0.0", 1);
            var check = Task.Run(() => host.Run(() => B.CheckPluginUpgrade()));
            // Declining a forced, newer version disables the ribbon and blocks proofreading.
            Assert.Equal("插件有新的版本,是否立即更新?", host.AnswerMessageBox("No"));
            check.Wait();
            Assert.False(host.Ribbon.BtnProofreadAll.Enabled || host.Ribbon.BtnShowPanel.Enabled);
            Assert.True(B.ShouldUpgradeForced());
            Assert.Equal(2, DocumentDataCode);

            // Once the service no longer forces the version, the check clears everything without
            // asking and starts no updater.
            Serve("9.0.0", 0);
            Assert.True(Quietly(() => B.CheckPluginUpgrade()));
            Assert.False(B.ShouldUpgradeForced());
            Assert.Equal(0, DocumentDataCode);
            Assert.False(File.Exists(updaterLog));
        }

        [Fact]
        public void UpgradeCheckAsksOnlyForANewerForcedVersionAndIgnoresFailures()
        {
            // A forced version no newer than the current one is never offered.
            Serve("1.0.0", 1);
            Assert.True(Quietly(() => B.CheckPluginUpgrade()));
            Assert.False(B.ShouldUpgradeForced());

            // A failed code and a 404 are both ignored without asking.
            Serve("9.0.0", 1, code: 1);
            Assert.True(Quietly(() => B.CheckPluginUpgrade()));
            answer = "";
            Assert.True(Quietly(() => B.CheckPluginUpgrade()));
            Assert.False(B.ShouldUpgradeForced());
            Assert.True(host.Ribbon.BtnProofreadAll.Enabled);
        }

        [Fact]
        public void ShowUpgradeStartsTheUpdaterOrSaysWhyNot()
        {
            // With ext 1 a version no newer than the current one only reports that no upgrade is
            // needed.
            host.Run(() => B.ShowUpgrade(Version("1.0.0", 0, ext: 1)));
            Assert.Equal("当前版本为最新版本，无需升级", host.Confirm());

            // A newer version with ext 1 asks, then opens the download address, which fails
            // because it is not http(s).
            host.Run(() => B.ShowUpgrade(Version("9.0.0", 0, ext: 1)));
            Assert.Equal("新版本 9.0.0 已发布", host.AnswerMessageBox("Yes"));
            Assert.Equal("打开网页失败", host.Confirm()); // only http(s) addresses go to the browser

            // A forced upgrade declined here disables the ribbon, and asking again stays quiet.
            host.Run(() => B.ShowUpgrade(Version("9.0.0", 1), true));
            host.AnswerMessageBox("No");
            Assert.True(host.Until(() => !host.Ribbon.BtnProofreadAll.Enabled));
            Assert.True(Quietly(() => B.ShowUpgrade(Version("9.0.0", 1), true))); // declined once: not asked again

            // A newer version with ext 0 starts the updater, shown by its log file appearing.
            host.Run(() => B.ShowUpgrade(Version("9.0.0", 0)));
            Assert.True(host.Until(() => File.Exists(updaterLog)));
        }
    }
}
