/*
 * Exercises the proofreading marks that calls on B place in a Word document: InitContent and
 * MarkSentence bookmark and shade each item's text, processMark moves a mark between states,
 * selection enlarges it, and clearing or removing takes marks away. Each test opens documents
 * through the shared host and sends context JSON built with Ctx and Item. It then checks the
 * bookmarks named "ai_proofread_" plus the item id, their text and shading, the whole document
 * text and the messages posted to the panel. Marked sets up the three-item case that most tests
 * start from.
 */
using AIProofread.Controls;
using AIProofread.Model;
using System.Linq;
using Xunit;
using static AIProofread.Tests.Host;
using Auto = Microsoft.Office.Interop.Word.WdColor;

namespace AIProofread.Tests
{
    public class MarkTests : HostTest
    {
        public MarkTests(Host host) : base(host) { }

        /// <summary>A document with a replace (1), a delete (2) and an insert (3) marked.</summary>
        private DocumentInfo Marked(int id = 1, bool open = true)
        {
            // When open is false the existing document with that id is looked up instead of
            // opened, so the same items can be marked on it again.
            var doc = open ? host.OpenDoc(id, "他们在北京工做。好。", "我们们去公园。好。", "今天天气很好我们去吧。好。") : host.Run(() => B.GetDocumentById(id));
            // Item positions are character offsets within the sentence: "做" is at offset 6 of
            // "他们在北京工做。", "们" at 2 of "我们们去公园。", and the insert at 6 goes before "我" in
            // "今天天气很好我们去吧。".
            Assert.Equal("true", host.Run(() => B.InitContent(Json(
                Ctx(1, 1, "他们在北京工做。", Item(1, "r", "做", "作", 6, 6)),
                Ctx(2, 1, "我们们去公园。", Item(2, "d", "们", "", 2, 2)),
                Ctx(3, 1, "今天天气很好我们去吧。", Item(3, "i", "", "，", 6, 6))), id)));
            return doc;
        }

        /// <summary>
        /// Reads the active document, which is the one opened last.
        /// </summary>
        private string Text => host.Run(() => host.App.ActiveDocument.Content.Text);

        /// <summary>
        /// Names are sorted so the asserts do not depend on the order Word lists bookmarks in.
        /// </summary>
        private string[] Bookmarks => host.Run(() => host.App.ActiveDocument.Bookmarks.Cast<Microsoft.Office.Interop.Word.Bookmark>().Select(b => b.Name).OrderBy(n => n).ToArray());

        [Fact]
        public void InitContentMarksEachItemAndReportsThoseWithNoPlace()
        {
            var doc = host.OpenDoc(1, "他们在北京工做。我很高心！", "今天天气很好我们去公园。");
            Assert.Equal("true", host.Run(() => B.InitContent(Json(
                Ctx(1, 1, "他们在北京工做。", Item(1, "r", "做", "作", 6, 6)),
                Ctx(1, 2, "我很高心！", Item(2, "r", "心", "兴", 3, 3)),
                Ctx(2, 1, "今天天气很好我们去公园。", Item(3, "i", "", "，", 6, 6), Item(5, "r", "错", "对", 0, 0)),
                Ctx(9, 1, "不存在。", Item(4, "r", "无", "有", 0, 0))), 0)));
            // A replace stays on its original text, shaded, until it is processed.
            Assert.Equal(("做", MarkColor), host.Mark("ai_proofread_1"));
            Assert.Equal(("心", MarkColor), host.Mark("ai_proofread_2"));
            // An insert has no original text, so a shaded placeholder space holds its place; it
            // shows in the text below between "好" and "我".
            Assert.Equal((" ", MarkColor), host.Mark("ai_proofread_3"));
            Assert.Equal("他们在北京工做。我很高心！\r今天天气很好 我们去公园。\r", Text);
            // Text outside every mark keeps automatic shading.
            Assert.Equal(Auto.wdColorAutomatic, host.Run(() => host.App.ActiveDocument.Range(0, 6).Shading.BackgroundPatternColor));
            // Item 5 ("错" is not at offset 0) and item 4 (its context matches no paragraph) cannot
            // be placed and are reported in input order.
            Assert.Equal(new[] { 5, 4 }, host.Message(doc, "disabled-proofread-item")["data"].Values<int>());
            // Only items that got a place are kept in marks.
            Assert.Equal(new[] { 1, 2, 3 }, doc.marks.Keys);

            // MarkSentence adds to the marks; InitContent starts over
            host.Run(() => B.MarkSentence(Json(Ctx(2, 1, "今天天气很好 我们去公园。", Item(6, "r", "公园", "花园", 10, 11))), 0));
            // Offsets 10 and 11 count the placeholder space, so "公园" is found after it.
            Assert.Equal(new[] { "ai_proofread_1", "ai_proofread_2", "ai_proofread_3", "ai_proofread_6" }, Bookmarks);
            Assert.Equal(("公园", MarkColor), host.Mark("ai_proofread_6"));
            // InitContent drops every earlier mark, and the text on the next check shows the
            // placeholder space gone too.
            host.Run(() => B.InitContent(Json(Ctx(1, 2, "我很高心！", Item(7, "d", "很", "", 1, 1))), 0));
            Assert.Equal(new[] { "ai_proofread_7" }, Bookmarks);
            Assert.Equal("他们在北京工做。我很高心！\r今天天气很好我们去公园。\r", Text);
        }

        [Fact]
        public void InitContentAnswersFalseForAnUnknownDocumentOrBadJson()
        {
            host.OpenDoc(1, "甲。");
            Assert.Equal("false", host.Run(() => B.InitContent(Json(Ctx(1, 1, "甲。", Item(1, "r", "甲", "乙", 0, 0))), 99)));
            Assert.Equal("false", host.Run(() => B.InitContent("[{", 0)));
            Assert.Empty(Bookmarks);
        }

        [Fact]
        public void ProcessingAMarkAcceptsReviewsIgnoresAndRestoresIt()
        {
            Marked();
            int[] statuses = { 1, 0, 2, 0, 3, 0 }; // accept, default, review, default, ignore, default
            // Text each mark holds after each status step: accept writes the suggestion, default
            // brings back the original, review and ignore keep the original, and for the insert
            // default brings back the placeholder space.
            var expected = new[]
            {
                new[] { "作", "做", "做", "做", "做", "做" },
                new[] { "", "们", "们", "们", "们", "们" },
                new[] { "，", " ", "", " ", "", " " },
            };
            for (int id = 1; id <= 3; id++)
            {
                for (int k = 0; k < statuses.Length; k++)
                {
                    host.Run(() => B.processMark(id, statuses[k]));
                    // Only the default state keeps the mark shaded.
                    Assert.Equal((expected[id - 1][k], statuses[k] == 0 ? MarkColor : Auto.wdColorAutomatic), host.Mark("ai_proofread_" + id));
                }
            }
            // The loop ends on default, so all original text is back and the insert's placeholder
            // space remains.
            Assert.Equal("他们在北京工做。好。\r我们们去公园。好。\r今天天气很好 我们去吧。好。\r", Text);

            // text shaded before it was marked gets its own shading back
            var yellow = (Auto)0x00FFFF;
            // A second document with "做" shaded yellow before any mark covers it.
            var doc = host.OpenDoc(2, "工做。").CurrentDocument;
            host.Run(() => doc.Range(1, 2).Shading.BackgroundPatternColor = yellow);
            host.Run(() => B.InitContent(Json(Ctx(1, 1, "工做。", Item(1, "r", "做", "作", 1, 1))), 2));
            host.Run(() => B.processMark(1, 1)); // accept
            // Accepting restores the earlier yellow rather than automatic shading.
            Assert.Equal(("作", yellow), host.Mark("ai_proofread_1"));
        }

        [Fact]
        public void SelectingAMarkFromThePanelOrInTheDocumentEnlargesIt()
        {
            var doc = Marked();
            var word = doc.CurrentDocument;
            // Font size of a mark's bookmarked range; 12.5 means enlarged, 10.5 normal.
            float Size(int id) => host.Run(() => word.Bookmarks["ai_proofread_" + id].Range.Font.Size);
            // Selecting mark 1 selects its range 6 to 7 ("做") and enlarges it.
            host.Run(() => B.SelectMarkById(1, 1));
            Assert.Equal((6, 7), host.Run(() => (word.ActiveWindow.Selection.Range.Start, word.ActiveWindow.Selection.Range.End)));
            Assert.Equal(12.5f, Size(1));
            host.Run(() => B.SelectMarkById(2, 1));
            // Only one mark is enlarged at a time: selecting mark 2 returns mark 1 to normal size.
            Assert.Equal(new[] { 10.5f, 12.5f }, new[] { Size(1), Size(2) });
            Assert.Null(host.Message(doc, "select-proofread")); // the panel chose it, so no echo
            // An id of -1 leaves no mark enlarged.
            host.Run(() => B.SelectMarkById(-1, 1));
            Assert.Equal(10.5f, Size(2));

            // a click inside mark 1
            host.Run(() => word.Range(6, 6).Select());
            // A caret at offset 6 inside mark 1 enlarges it, the selection grows to the whole
            // mark, and the panel is told which mark was chosen.
            Assert.Equal(new[] { 12.5f, 10.5f }, new[] { Size(1), Size(2) });
            Assert.Equal((6, 7), host.Run(() => (word.ActiveWindow.Selection.Range.Start, word.ActiveWindow.Selection.Range.End)));
            Assert.Equal("{\"message\":\"select-proofread\",\"data\":1}", host.Posted(doc).Last());
        }

        [Fact]
        public void ClearingRemovesEveryMarkAndItsPlaceholderAfterConfirming()
        {
            var doc = Marked();
            // The first clear is cancelled, so the panel gets no clear-tips message.
            host.Run(() => host.Ribbon.btnClear.PerformClick());
            host.Click<FormMessage>("BtnCancel");
            host.Pump();
            Assert.Null(host.Message(doc, "clear-tips"));
            host.Run(() => host.Ribbon.btnClear.PerformClick());
            // The second clear is confirmed; the panel is told, and the removal itself happens in
            // the call on ClearCurrentDocumentMarks below.
            Assert.Equal("请确认是否清除此文档的所有校对标注?", host.Confirm());
            Assert.NotNull(host.Message(doc, "clear-tips"));
            host.Run(() => B.ClearCurrentDocumentMarks());
            Assert.Empty(Bookmarks);
            Assert.Empty(doc.marks);
            // Clearing also removes the insert's placeholder space.
            Assert.Equal("他们在北京工做。好。\r我们们去公园。好。\r今天天气很好我们去吧。好。\r", Text);
            Assert.Equal(Auto.wdColorAutomatic, host.Run(() => host.App.ActiveDocument.Content.Shading.BackgroundPatternColor));
        }

        [Fact]
        public void MarkingAndClearingByDocumentIdTouchOnlyThatDocument()
        {
            var a = Marked(1);
            var b = Marked(2);
            // Marking document 1 again while document 2 is active still leaves three bookmarks,
            // since InitContent starts over.
            Marked(1, open: false);
            Assert.Equal(3, host.Run(() => b.CurrentDocument.Bookmarks.Count));
            Assert.Equal(3, host.Run(() => a.CurrentDocument.Bookmarks.Count));
            // Clearing by id empties only document 1.
            host.Run(() => B.clearAllProofreadMarkById(1));
            Assert.Empty(a.marks);
            Assert.Equal(0, host.Run(() => a.CurrentDocument.Bookmarks.Count));
            Assert.Equal(3, b.marks.Count);
            Assert.Equal(3, host.Run(() => b.CurrentDocument.Bookmarks.Count));
        }

        [Fact]
        public void RemovingOneBookmarkLeavesItsTextUnshadedAndTheOthersMarked()
        {
            var doc = Marked();
            // Removing by bookmark name drops that bookmark and its shading.
            host.Run(() => B.removeBookmark("ai_proofread_1"));
            Assert.Equal(new[] { "ai_proofread_2", "ai_proofread_3" }, Bookmarks);
            Assert.Equal(Auto.wdColorAutomatic, host.Run(() => doc.CurrentDocument.Range(6, 7).Shading.BackgroundPatternColor));
            // An unknown name changes nothing.
            host.Run(() => B.removeBookmark("nope"));
            Assert.Equal(2, Bookmarks.Length);

            // a mark whose bookmark is gone is dropped when selected
            host.Run(() => B.SelectMarkById(1, 1));
            Assert.False(doc.marks.ContainsKey(1));
        }
    }
}
