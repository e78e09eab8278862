/*
 * Drives the add-in's proofreading cache through the shared host. The tests save progress as a
 * JSON file beside the document, load it back and delete it, and rebuild the marks from it after
 * the document is reopened. They also check that items whose bookmark is gone are left out and
 * that all marks export to an Excel sheet. Each test opens a fresh .docx under an id and calls the
 * Bridge on the host's UI thread.
 */
using NPOI.XSSF.UserModel;
using NPOI.XWPF.UserModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UtilLib;
using Xunit;
using static AIProofread.Tests.Host;
using Auto = Microsoft.Office.Interop.Word.WdColor;

namespace AIProofread.Tests
{
    public class CacheTests : HostTest
    {
        public CacheTests(Host host) : base(host) { }

        /// <summary>
        /// Reads the integer code of a Bridge JSON answer: 0 for success here, 1 when an unsaved
        /// document is refused, and -1 for input that is not valid JSON.
        /// </summary>
        private static int Code(string result) => (int)J(result)["code"];

        /// <summary>
        /// Two sentences of paragraph 1 with one correction each, at offsets in the sentence: 做 is
        /// the seventh character of 他们在北京工做。, so 6, and 心 is the fourth of 我很高心！, so 3.
        /// </summary>
        private static readonly string Contexts = Json(
            Ctx(1, 1, "他们在北京工做。", Item(1, "r", "做", "作", 6, 6)),
            Ctx(1, 2, "我很高心！", Item(2, "r", "心", "兴", 3, 3)));

        [Fact]
        public void ProgressCacheIsSavedLoadedAndDeletedBesideTheDocument()
        {
            var doc = host.OpenDoc(1, "甲。").CurrentDocument;
            var path = doc.FullName + "-proofread.json";
            Assert.Equal(0, Code(host.Run(() => B.SaveCache(99, "[0]", false)))); // no such document: nothing to save

            host.Run(() => doc.Range(0, 0).Text = "新");
            // Runs on another thread because the call blocks the UI thread behind a modal message
            // box, which this test thread must answer before reading the result.
            var asked = Task.Run(() => host.Run(() => B.SaveCache(1, "[1]", false)));
            Assert.Equal("请先保存文档", host.AnswerMessageBox("OK"));
            Assert.Equal(1, Code(asked.Result));
            Assert.False(host.Run(() => B.CacheExists(1)));

            // Passing true saves the edited document first, so the file on disk already holds 新甲。
            // when the cache is written.
            Assert.Equal(0, Code(host.Run(() => B.SaveCache(1, "[2]", true))));
            Assert.True(doc.Saved);
            using (var fs = File.OpenRead(doc.FullName)) Assert.Equal("新甲。", new XWPFDocument(fs).Paragraphs[0].Text);
            Assert.True(host.Run(() => B.CacheExists(1)));
            Assert.Equal("[2]", (string)J(host.Run(() => B.LoadCache()))["data"]);
            host.Run(() => B.SaveCache(1, "[3]", false));
            Assert.Equal("[3]", File.ReadAllText(path));

            Assert.True(host.Run(() => B.DeleteCache()));
            Assert.False(File.Exists(path));
            Assert.Equal("cache-not-exists", (string)J(host.Run(() => B.LoadCache()))["message"]);
        }

        [Fact]
        public void LoadedProgressRebuildsTheMarksOfTheReopenedDocument()
        {
            var doc = host.OpenDoc(1, "他们在北京工做。我很高心！").CurrentDocument;
            host.Run(() => B.InitContent(Contexts, 1));
            Assert.Equal(0, Code(host.Run(() => B.SaveCache(1, Contexts, true))));
            host.Close(doc);

            host.Open(doc.FullName);
            // Open, unlike OpenDoc, sets no id, and LoadCache takes none, so the id is set here
            // before reading.
            host.Run(() => B.SetCurrentDocumentId(1));
            var cache = (string)J(host.Run(() => B.LoadCache()))["data"];
            Assert.Equal(0, Code(host.Run(() => B.InitProofreadCacheList(cache))));
            Assert.Equal(new[] { 1, 2 }, host.Active.marks.Keys);
            host.Run(() => B.processMark(1, AcceptStatus.Accept));
            // Accepting mark 1 writes its suggestion 作 and sets the shading back to automatic.
            Assert.Equal(("作", Auto.wdColorAutomatic), host.Mark("ai_proofread_1"));
        }

        [Fact]
        public void CacheListLeavesOutItemsWhoseBookmarkIsGone()
        {
            var doc = host.OpenDoc(1, "他们在北京工做。我很高心！");
            host.Run(() => B.InitContent(Contexts, 1));
            host.Run(() => B.removeBookmark("ai_proofread_2"));
            Assert.Equal(0, Code(host.Run(() => B.InitProofreadCacheList(Contexts))));
            Assert.Equal(new[] { 1 }, doc.marks.Keys);
            Assert.Equal(-1, Code(host.Run(() => B.InitProofreadCacheList("[{"))));
        }

        [Fact]
        public void ExportWritesOneRowPerMarkWithPageLineSentenceSuggestionAndStatus()
        {
            var doc = host.OpenDoc(1, "他们在北京工做。好。", "我们们去公园。好。", "\f今天天气很好我们去吧。好。");
            host.Run(() => B.InitContent(Json(
                Ctx(3, 1, "今天天气很好我们去吧。", Item(3, "i", "", "，", 6, 6)),
                Ctx(1, 1, "他们在北京工做。", Item(1, "r", "做", "作", 6, 6, "blacklist")),
                Ctx(2, 1, "我们们去公园。", Item(2, "d", "们", "", 2, 2))), 1));
            host.Run(() => B.processMark(1, AcceptStatus.Accept));
            host.Run(() => B.processMark(2, AcceptStatus.Ignore));
            var file = Path.Combine(host.Dir, "勘误.xlsx");

            Assert.Equal(0, Code(host.Run(() => B.ExportProofreadResult())));
            Assert.Equal(Path.GetFileNameWithoutExtension(doc.CurrentDocument.Name) + "_勘误表.xlsx", host.SaveAs(file));
            Assert.Equal("导出成功", host.Confirm());
            using (var fs = File.OpenRead(file))
            {
                var sheet = new XSSFWorkbook(fs).GetSheetAt(0);
                // In row 3 the ˽ stands at offset 6, after the six characters 今天天气很好, where the
                // comma goes. Tag d reads 删除, tag i reads 新增, and type blacklist reads 黑名单.
                Assert.Equal(new[]
                {
                    "序号|页|行|详细信息|异常|建议|处理状态",
                    "1|1|1|他们在北京工做。|做|作 黑名单|已采纳",
                    "2|1|2|我们们去公园。|们|删除|已忽略",
                    "3|2|1|今天天气很好˽我们去吧。||， 新增|未处理",
                }, Enumerable.Range(0, sheet.LastRowNum + 1).Select(i => string.Join("|", sheet.GetRow(i).Cells.Select(c => c.ToString()))));
            }
        }
    }
}
