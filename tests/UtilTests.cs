/*
 * Runs each action on the UI through the shared host and checks four things: how text is cut into
 * sentences, where panel log lines are written, when debug logs reach an open document's panel,
 * and what codes, data and messages text writes and reads return. The log test must keep its
 * order: file first, then the logger window opened from the ribbon, then closed so logging goes
 * back to the file. The debug test changes the static Config.RUN_IN_DEBUG flag and resets it in
 * finally so other tests see it off.
 */
using AIProofread.Controls;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace AIProofread.Tests
{
    public class UtilTests : HostTest
    {
        public UtilTests(Host host) : base(host) { }

        [Fact]
        public void CutTextToSentencesSplitsAfterEndMarksKeepingClosingQuotesAndLineEnds()
        {
            // Each carriage return comes out as \n. A closing quote after a full stop stays with
            // its sentence, as in 他说：“好。”. A run of dots such as …… or ...... ends one sentence,
            // not one per dot.
            Assert.Equal(new[] { "你好。", "世界！\n", "他说：“好。”", "然后走了……", "对吗?", "是\n", "Wait......", "ok？\n\n" },
                StringUtil.CutTextToSentences("你好。世界！\r他说：“好。”然后走了……对吗?是\rWait......ok？\r"));
            // a blank line after a sentence stays with it
            Assert.Equal(new[] { "甲。\n\n", "乙\n" }, StringUtil.CutTextToSentences("甲。\r\r乙"));
        }

        [Fact]
        public void PanelLogsGoToTheDailyFileOrToTheOpenLoggerWindow()
        {
            var file = Config.APP_LOG_PATH + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
            // A fresh id makes each check match only this run's lines in the shared daily file.
            var id = Guid.NewGuid().ToString("N");
            host.Run(() => B.ShowLog("file " + id));
            Assert.Contains("[WORD-WEB]***************************\n消息：file " + id, File.ReadAllText(file).Replace("\r", ""));

            host.Run(() => host.Ribbon.BtnOpenLogger.PerformClick());
            var logger = host.WaitForm<FormLogger>();
            host.Run(() => B.ShowLog("window " + id));
            Assert.EndsWith("[WORD-WEB] window " + id, host.Run(() => (string)logger.Controls.OfType<ListBox>().Single().Items.Cast<object>().Last()));
            // While the window is open, the line goes only to its list box and not to the file.
            Assert.DoesNotContain("window " + id, File.ReadAllText(file));
            host.Run(() => logger.Close());
            host.Run(() => B.ShowLog("closed " + id));
            Assert.Contains("closed " + id, File.ReadAllText(file));
        }

        [Fact]
        public void LogToWebReachesThePanelOnlyInDebug()
        {
            var doc = host.OpenDoc(1, "甲。");
            try
            {
                Config.RUN_IN_DEBUG = true;
                host.Run(() => Logger.LogToWeb("调试"));
                Assert.Equal("调试", (string)host.Message(doc, MessageType.DEBUG_LOG)["data"]);
                Config.RUN_IN_DEBUG = false;
                host.Run(() => Logger.LogToWeb("发布"));
                // With debug off nothing new is posted, so only the message from the debug-on call
                // remains.
                Assert.Single(host.Posted(doc));
            }
            finally
            {
                Config.RUN_IN_DEBUG = false;
            }
        }

        [Fact]
        public void WriteTextAndReadTextAnswerWithBridgeResultsInsideTheDataFolder()
        {
            var name = "文本" + Guid.NewGuid().ToString("N") + ".txt";
            Directory.CreateDirectory(Config.APP_DATA_PATH); // the browser's data folder is made there at start
            try
            {
                Assert.Equal(0, (int)J(B.WriteText("内容", name))["code"]);
                Assert.Equal("内容", (string)J(B.ReadText(name))["data"]);
                Assert.Equal("文件不存在", (string)J(B.ReadText(name + ".none"))["message"]);
                // A subfolder that does not exist gives code -1 and is not created.
                Assert.Equal(-1, (int)J(B.WriteText("内容", Path.Combine("none", "a.txt")))["code"]);
            }
            finally
            {
                File.Delete(Path.Combine(Config.APP_DATA_PATH, name));
            }

            // the panel reaches no file outside it
            var outside = Path.Combine(host.Dir, "外.txt");
            // A full path outside the data folder gives -1 and no file appears. Reading a file
            // placed there gives -1 too.
            Assert.Equal(-1, (int)J(B.WriteText("内容", outside))["code"]);
            Assert.False(File.Exists(outside));
            File.WriteAllText(outside, "私密");
            Assert.Equal(-1, (int)J(B.ReadText(outside))["code"]);
        }
    }
}
