/*
 * Tests DYFileCompare, which compares the project's section of a clarification file with the
 * tender file and lists each file with a change word in tbfilelst. Tb and Other build tender file
 * elements, with each body Base64-encoded from UTF-8. Show writes the tender as the project's
 * PbzbPath file and the clarification as dy.xml, loads it through ZBFileInfo.CreateFormPBZB, and
 * shows the form. Changes flattens the visible rows to "name=change;..." in grid order.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TorveRex.Bizlogic.global;
using TorveRex.UI.ObraRex;
using Xunit;

namespace TorveRex.Tests
{
    public class DYFileCompareTests
    {
        /// <summary>
        /// The explanation element that the last test leaves out; its absence makes the form ask
        /// and close.
        /// </summary>
        private const string Explanation = "<ZBFileTender FileType='107' FileName='答疑说明.txt'>5pys</ZBFileTender>";

        private static string Tb(string catalog, string name, int type, string body)
        {
            return "<TBFileTender FileCatalog='" + catalog + "' RealName='" + name + "' DisplayType='" + type + "'>" + Convert.ToBase64String(Encoding.UTF8.GetBytes(body)) + "</TBFileTender>";
        }

        private static string Other(string catalog, string name, string body)
        {
            return "<TBFileTenderOther FileCatalog='" + catalog + "' RealName='" + name + "'>" + Convert.ToBase64String(Encoding.UTF8.GetBytes(body)) + "</TBFileTenderOther>";
        }

        /// <summary>Shows the regional form for a project of section BD002 whose tender is the given section.</summary>
        private static DYFileCompare Show(string tenderSection, string clarification)
        {
            // The project's section is BD002, which picks the matching BiaoDuan out of a
            // multi-section clarification.
            var ctx = TestProject.Open("insert into ProjectInfo(GCBH) values('BD002')");
            File.WriteAllText(ctx.ProjectFileInfo.PbzbPath, "<ZBFile BiaoDuanBM='BD002'><BiaoDuan>" + tenderSection + "</BiaoDuan></ZBFile>");
            string path = Path.Combine(ctx.Folder(), "dy.xml");
            File.WriteAllText(path, clarification);
            var form = new DYFileCompare { TBContext = ctx, dyFileInfo = ZBFileInfo.CreateFormPBZB(ctx, path) };
            form.Show();
            return form;
        }

        private static string Changes(DYFileCompare form)
        {
            return string.Join(";", form.tbfilelst.DefaultView.Cast<DataRowView>().Select(r => r["RealName"] + "=" + r["ChangeDesc"]));
        }

        [Fact]
        public void ClarificationSectionOfTheProjectIsComparedWithTheTender()
        {
            // These files keep identical bodies in both tender and clarification.
            string same = Tb("02", "报价表", 3, "p") + Tb("03", "施工组织", 5, "o") + Tb("04", "合作协议", 4, "h") + Tb("05", "资格文件", 9, "k") + Tb("06", "封面", 17, "c") + Tb("07", "目录", 20, "m");
            // The clarification names BD001★BD002, so its second BiaoDuan, not the first with 别的,
            // is compared. Even the files from same are all expected as 修改 except 目录 (DisplayType
            // 20), while EcoMain, HWQD, kbylb, techPDF and SMJ all differ. Missing files are
            // expected as 删除 and new ones as 新增.
            var form = Show(Tb("01", "投标函", 1, "v1") + same + Tb("08", "资格审查", 7, "z") + Other("09", "附件A", "a1") + Other("10", "附件B", "b1")
                + "<EcoMain v='1'/><HWQD v='1'/><kbylb v='1'/><techPDF v='1'/><SMJ FileCatalog='03'>s1</SMJ>",
                "<ZBFile BiaoDuanBM='BD001★BD002'><BiaoDuan>" + Explanation + Tb("01", "别的", 1, "x") + "</BiaoDuan><BiaoDuan>" + Explanation
                + Tb("01", "投标函", 1, "v2") + same + Tb("11", "新增文件", 8, "n") + Other("09", "附件A", "a2") + Other("12", "附件C", "c1")
                + "<EcoMain v='2'/><HWQD v='2'/><kbylb v='2'/><techPDF v='2'/><SMJ FileCatalog='03'>s2</SMJ></BiaoDuan></ZBFile>");
            Assert.Equal("投标函=修改;报价表=修改;施工组织=修改;合作协议=修改;资格文件=修改;封面=修改;目录=不变;资格审查=删除;附件A=修改;附件B=删除;新增文件=新增;附件C=新增", Changes(form));
            DataGridView grid = form.Find<DataGridView>();
            // Changed rows are red; row 6 is 目录, the one unchanged file, so it is not red.
            Assert.Equal(Color.Red, grid.Rows[0].DefaultCellStyle.ForeColor);
            Assert.NotEqual(Color.Red, grid.Rows[6].DefaultCellStyle.ForeColor);
        }

        [Fact]
        public void ListedFilesHiddenDeletionsAndCatalogRule()
        {
            // The type 10, 12, 18 and -1 files are absent from the clarification, yet none of them
            // is listed, so their deletions stay hidden.
            var form = Show(Tb("01", "仅列出", 2, "") + Tb("03", "有正文", 2, "b") + Tb("05", "类型23", 23, "x") + Tb("0501", "类型24", 24, "y1") + Tb("06", "目录", -1, "m")
                + Tb("07", "商务", 12, "r") + Tb("08", "其他", 18, "q") + Tb("09", "类型10", 10, "t") + Tb("10", "类型11", 11, "e"),
                "<ZBFile BiaoDuanBM='BD002'><BiaoDuan>" + Explanation + Tb("01", "仅列出", 2, "") + Tb("02", "新列出", 2, "") + Tb("03", "有正文", 2, "")
                + Tb("05", "类型23", 23, "x") + Tb("0501", "类型24", 24, "y2") + Tb("10", "类型11", 11, "") + "</BiaoDuan></ZBFile>");
            // DisplayType 2 files count as changed only by presence, so 有正文 stays 不变 though its
            // body is emptied. 类型23 keeps its body x yet is 修改, beside 类型24 under catalog 0501,
            // whose body changes.
            Assert.Equal("仅列出=不变;新列出=新增;有正文=不变;类型23=修改;类型24=修改;类型11=修改", Changes(form));
        }

        [Fact]
        public void NoExplanationFileAsksAndNoClosesTheWindow()
        {
            DYFileCompare form = null;
            // The clarification's section has no explanation file. Exactly one box opens and is
            // closed rather than answered Yes, after which the form is hidden and has built no
            // list.
            Assert.Equal(1, TestProject.CloseMessages(() => form = Show(Tb("01", "投标函", 1, "v1"), "<ZBFile BiaoDuanBM='BD002'><BiaoDuan></BiaoDuan></ZBFile>")));
            Assert.False(form.Visible);
            Assert.Null(form.tbfilelst);
        }
    }
}
