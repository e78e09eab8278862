/*
 * Checks how the add-in reads a document for the panel: the whole-document answer, the paragraph
 * lists of the NPOI and Word readers, paragraph ranges by number, and the paragraph, check-text,
 * selection and file-byte readers. Word's paragraph numbers are kept throughout, so skipped blank,
 * table and numbered paragraphs leave gaps rather than shifting later numbers.
 */
using Microsoft.Office.Interop.Word;
using Newtonsoft.Json.Linq;
using NPOI.XWPF.UserModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace AIProofread.Tests
{
    public class DocumentDataTests : HostTest
    {
        public DocumentDataTests(Host host) : base(host) { }

        private static IEnumerable<string> Numbered(JToken list) => list.Select(x => x["ParagraphNumber"] + ":" + x["Text"]);

        [Fact]
        public void GetDocumentDataAnswersTheDocumentsTextOrWhyItCannot()
        {
            var doc = host.OpenDoc(7, "第一句。第二句！", "", "第三句？").CurrentDocument;
            host.OpenDoc(8, "别的。");
            var data = J(host.Run(() => B.getDocumentData(7)));
            Assert.Equal(0, (int)data["code"]);
            Assert.Equal(new[] { doc.Name, doc.FullName }, new[] { (string)data["name"], (string)data["fullName"] });
            Assert.Equal(7, (int)data["documentId"]);
            // 8 characters, an empty paragraph and 4 characters, plus a \r for each of the 3
            // paragraphs: 8 + 4 + 3 = 15.
            Assert.Equal(15, (int)data["charactersCount"]);
            Assert.Equal("第一句。第二句！\r\r第三句？\r", (string)data["content"]["text"]);
            // The blank paragraph 2 is left out, yet the third keeps number 3.
            Assert.Equal(new[] { "1:第一句。第二句！\r", "3:第三句？\r" }, Numbered(data["content"]["list"]));
            // Id 0 reads the active document, which here is the one with id 8, opened last.
            Assert.Equal("别的。\r", (string)J(host.Run(() => B.getDocumentData(0)))["content"]["text"]);

            host.Run(() => doc.ProtectionType = WdProtectionType.wdAllowOnlyReading);
            data = J(host.Run(() => B.getDocumentData(7)));
            // A read-only document answers with code 3 and no content.
            Assert.Equal(3, (int)data["code"]);
            Assert.Null(data["content"]);
        }

        [Fact]
        public void GetAllTextReadsBigDocumentsWithTablesThroughNpoiInWordsParagraphNumbers()
        {
            var docx = new XWPFDocument();
            // 20 blocks of 10 paragraphs each, the sixth one empty, every block followed by a 2×2
            // table, then one last paragraph: 20 × 10 + 1 = 201 entries.
            for (int t = 0; t < 20; t++)
            {
                for (int p = 0; p < 10; p++) docx.CreateParagraph().CreateRun().SetText(p == 5 ? "" : $"第{t}节第{p}段。");
                var table = docx.CreateTable(2, 2);
                table.GetRow(1).GetCell(1).SetText("表格");
            }
            docx.CreateParagraph().CreateRun().SetText("结尾。");
            var doc = host.Open(host.Write(docx));
            var all = host.Run(() => Tools.GetAllText(doc));
            var list = (List<DocumentText>)all["list"];
            Assert.Equal(201, list.Count); // blank paragraphs too, no table cells
            Assert.Equal(host.Run(() => doc.Range().Text), all["text"]);
            host.Run(() => Assert.All(list, x => Assert.Equal(x.Text + "\r", doc.Paragraphs[x.ParagraphNumber].Range.Text)));

            // the Word reader skips blanks and tables and keeps the same numbers
            var word = (List<DocumentText>)host.Run(() => Tools.GetAllTextByVSTO(doc))["list"];
            // The Word reader's Text keeps the trailing \r and the NPOI list's Text does not, so
            // \r is added on one side only.
            Assert.Equal(list.Where(x => x.Text != "").Select(x => x.ParagraphNumber + x.Text + "\r"), word.Select(x => x.ParagraphNumber + x.Text));
        }

        [Fact]
        public void ParagraphRangesListNonBlankBodyParagraphsWithinClampedBounds()
        {
            var docx = new XWPFDocument();
            foreach (var t in new[] { "一。", "", "三。", "四。" }) docx.CreateParagraph().CreateRun().SetText(t);
            docx.Paragraphs[3].SetNumID("1");
            docx.CreateTable(1, 1).GetRow(0).GetCell(0).SetText("表");
            docx.CreateParagraph().CreateRun().SetText("末。");
            host.Open(host.Write(docx));
            // Paragraph 末。 is number 7, after the 4 paragraphs, so the one-cell table takes
            // numbers 5 and 6.
            Assert.Equal(7, host.Run(() => B.getTotalParagraphNumber()));
            Assert.Equal(new[] { "1:一。\r", "3:三。\r", "7:末。\r" }, Numbered(JArray.Parse(host.Run(() => B.getParagraphTextByRange(0, 99)))));
            // From 3 to 6 only 三。 remains, because 4 is a numbered-list paragraph and 5 and 6 are
            // the table. A reversed or out-of-range span gives an empty list.
            Assert.Equal(new[] { "3:三。\r" }, Numbered(JArray.Parse(host.Run(() => B.getParagraphTextByRange(3, 6)))));
            Assert.Empty(JArray.Parse(host.Run(() => B.getParagraphTextByRange(5, 1))));
            Assert.Empty(JArray.Parse(host.Run(() => B.getParagraphTextByRange(99, 100))));

            // The Sync form returns nothing and posts its list to the panel as a
            // getParagraphTextByRange message, so the test polls for that message.
            host.Run(() => B.getParagraphTextByRangeSync(2, 3));
            Assert.True(host.Until(() => host.Message(host.Active, "getParagraphTextByRange") != null));
            Assert.Equal(new[] { "3:三。\r" }, Numbered(JArray.Parse((string)host.Message(host.Active, "getParagraphTextByRange")["data"])));
        }

        [Fact]
        public void PanelReadsParagraphsCheckTextSelectionAndFile()
        {
            var doc = host.OpenDoc(1, "甲\n乙。", "丙\u200b。", "\f丁。").CurrentDocument;
            var content = J(host.Run(() => B.getAllParagraphs()));
            Assert.Equal(new[] { "甲", "乙。", "丙\u200b。", "", "丁。", "" }, content["OriginCut"].Values<string>());
            Assert.Equal(new[] { "甲", "乙。", "丙。", "", "丁。", "" }, content["TrimCut"].Values<string>());
            Assert.Equal(new[] { "甲\v乙。\r", "丙\u200b。\r", "\f丁。\r" }, content["Paragraphs"].Values<string>());

            // The check text shows the \f page break of 丁's paragraph as a tab.
            Assert.Equal("甲\v乙。\r丙\u200b。\r\t丁。\r", host.Run(() => B.GetCheckText()));

            // Offsets: 甲0 \v1 乙2 。3 \r4 丙5, zero-width space 6, 。7 \r8 \f9 丁10, so 2 to 11 ends
            // after 丁. The answer turns \f into a tab and ends with an added \r.
            host.Run(() => doc.Range(2, 11).Select());
            Assert.Equal("乙。\r丙\u200b。\r\t丁\r", host.Run(() => B.GetSelectedText()));
            host.Run(() => doc.Range(2, 4).Select());
            Assert.Equal("乙。", host.Run(() => B.GetSelectedText()));

            host.Run(() => doc.Range(0, 0).Text = "未存");
            // After an unsaved edit the file data is still the bytes on disk, and Saved reports
            // false.
            Assert.Equal(File.ReadAllBytes(doc.FullName), Convert.FromBase64String(host.Run(() => B.getDocumentFileData())));
            Assert.False(host.Run(() => B.Saved(1)));
        }
    }
}
