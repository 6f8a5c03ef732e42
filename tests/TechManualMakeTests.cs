/*
 * Tests TechManualMake2, which links nodes of a technical outline (TechTreeList) to pages of
 * stored PDFs (TechPDFFile) and merges them into one PDF saved as the DisplayType 37 file. Pdf
 * makes a blank PDF with PdfSharp. Open seeds 方案 with 2 pages, 进度 with 3, 照片 with 1 and 坏 with
 * non-PDF bytes, and takes outline rows as a SQL VALUES list. AddBookMark repeats the user's
 * clicks. Convert presses the button and reads back the page count and top-level outline entries.
 */
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AlvorioWinLib.Common;
using AlvorioWinLib.WinForm;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using TorveRex.UI.ObraRex;
using Xunit;

namespace TorveRex.Tests
{
    public class TechManualMakeTests
    {
        private static byte[] Pdf(int pages)
        {
            using (var doc = new PdfDocument())
            using (var stream = new MemoryStream())
            {
                for (int i = 0; i < pages; i++)
                {
                    doc.AddPage();
                }
                doc.Save(stream, false);
                return stream.ToArray();
            }
        }

        /// <summary>Opens the editor as the start does, on a project with three files and the given outline rows.</summary>
        private static TechManualMake2 Open(string outline)
        {
            // The DisplayType 37 row starts with a one-byte body, which reads as "pdf" in Column
            // until something replaces or clears it.
            var ctx = TestProject.Open("insert into TBFileForm values('技术标','10',37,0,'37',x'00');"
                + "insert into TechPDFFile values('方案','1',@p0),('进度','1',@p1),('照片','2',@p2),('坏','1',@p3);"
                + "insert into TechTreeList(ID,NodeName,FileName,NodePage,NodeType,NodeDepth) values" + outline,
                Pdf(2), Pdf(3), Pdf(1), Encoding.UTF8.GetBytes("not a pdf"));
            var tech = new TechManualMake2 { TBContext = ctx, OpenNodeName = "技术标", FileCatalog = "10" };
            // The editor is put on a shown form before ShowLoad, matching the order the start
            // uses.
            new Form { Controls = { tech } }.Show();
            tech.ShowLoad();
            return tech;
        }

        /// <summary>Links a node to a page of a file as a user does: the file, the page, the node, the menu.</summary>
        private static void AddBookMark(TechManualMake2 tech, string file, int page, int[] path)
        {
            tech.Find<ListBox>().SelectedItem = file;
            tech.Find<FileShowCtl>().PageBox.Value = page;
            TreeView tree = tech.Find<TreeView>();
            // Indexes walk down from the root node, so {0, 1} selects the root's first child's
            // second child, 1.2 进度 in the first test.
            tree.SelectedNode = path.Aggregate(tree.Nodes[0], (node, i) => node.Nodes[i]);
            // The first context menu item is the one that links the selected node.
            tree.ContextMenuStrip.Items[0].PerformClick();
        }

        private static string Column(TechManualMake2 tech, string sql)
        {
            // Binary cells print as "pdf" so a query can check whether a body is stored without
            // comparing bytes.
            return string.Join(",", tech.TBContext.ProjectFileInfo.ExecuteDataView(sql).Cast<DataRowView>().Select(r => r[0] is byte[] ? "pdf" : r[0].ToString()));
        }

        /// <summary>Builds the PDF with the button; returns the saved PDF's page count and outline entries (title@page).</summary>
        private static string Convert(TechManualMake2 tech)
        {
            tech.Find<Button>().PerformClick();
            var bytes = (byte[])tech.TBContext.ProjectFileInfo.ExecuteDataView("select BinFile from TBFileForm where DisplayType=37")[0][0];
            using (PdfDocument doc = PdfReader.Open(new MemoryStream(bytes), PdfDocumentOpenMode.Modify))
            {
                // IndexOf turns each outline destination into a zero-based page index.
                return doc.PageCount + ":" + string.Join(";", doc.Outlines.Select(o => o.Title + "@" + doc.Pages.Cast<PdfPage>().ToList().IndexOf(o.DestinationPage)));
            }
        }

        [Fact]
        public void BookmarkIsLinkedAndMergedPdfSaved()
        {
            var tech = Open("(1,'技术标','',0,'0',0),(2,'第一章','',0,'1',1),(3,'1.1 方案','方案',1,'1',2),(4,'1.2 进度','',0,'1',2),(5,'第二章','',0,'2',1),(6,'2.1 照片','照片',1,'2',2)");
            AddBookMark(tech, "进度", 2, new[] { 0, 1 });
            Assert.Equal("进度,2", Column(tech, "select FileName||','||NodePage from TechTreeList where ID=4"));
            Assert.Equal(Color.Black, tech.Find<TreeView>().Nodes[0].Nodes[0].Nodes[1].ForeColor);
            Assert.Equal(Color.Red, tech.Find<TreeView>().Nodes[0].Nodes[0].ForeColor);
            // Linking a node is expected to clear the stored merged PDF, so it no longer reads as
            // a byte array.
            Assert.Equal("", Column(tech, "select BinFile from TBFileForm where DisplayType=37"));
            // The merged file is 方案's 2 pages plus 进度's 3, which makes 5. 1.2 进度 points at page 2
            // of 进度, which starts at index 2, so its entry lands on index 3.
            Assert.Equal("5:1.1 方案@0;1.2 进度@3", Convert(tech));
        }

        [Fact]
        public void BookmarkUnderOtherContentFillsEmptyChapterPages()
        {
            var tech = Open("(1,'技术标','',0,'0',0),(2,'其他内容','',0,'3',1),(3,'附图','',0,'3',2),(4,'附表','',5,'3',1),(5,'第一章','',0,'1',1)");
            AddBookMark(tech, "照片", 2, new[] { 0, 0 });
            // 附图 gets page 2, and so does its empty parent 其他内容, while 附表 keeps 5 and the rest
            // stay 0.
            Assert.Equal("0,2,2,5,0", Column(tech, "select NodePage from TechTreeList order by ID"));
        }

        [Fact]
        public void ChapterWithoutBookmarksAndOutlineWithoutBookmarks()
        {
            var tech = Open("(1,'技术标','',0,'0',0),(2,'第一章','',0,'1',1),(3,'1.1 方案','方案',1,'1',2),(4,'1.2 未关联','',0,'1',2),(5,'第二章','进度',2,'2',1)");
            string merged = null;
            // 第二章 has no linked child but its own file, so one message is expected. Its entry
            // lands at index 3, the same trace as 1.2 进度, and the unlinked 1.2 gets no entry.
            Assert.Equal(1, TestProject.CloseMessages(() => merged = Convert(tech)));
            Assert.Equal("5:1.1 方案@0;第二章@3", merged);
            // An outline where only the root is linked yields 进度's 3 pages and one root entry at
            // index 0.
            Assert.Equal("3:技术标@0", Convert(Open("(1,'技术标','进度',0,'0',0),(2,'第一章','',0,'1',1)")));
        }

        [Fact]
        public void FailedMergeThrowsWithTheMergersMessage()
        {
            var tech = Open("(1,'技术标','',0,'0',0),(2,'第一章','',0,'1',1),(3,'1.1 坏','坏',1,'1',2)");
            // 坏 is not a PDF, so the merge throws, and the old one-byte body is left in place.
            var ex = Assert.Throws<AlvorioMergePDFException>(() => tech.ConvertToPDF());
            Assert.NotEmpty(ex.Message);
            Assert.Equal("pdf", Column(tech, "select BinFile from TBFileForm where DisplayType=37"));
        }
    }
}
