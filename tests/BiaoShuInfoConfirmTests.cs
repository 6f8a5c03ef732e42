/*
 * Tests the BiaoShuInfoConfirm form, which lists bid figures as key/value rows in KBYLB, checks
 * them against the bid letter and the economic XML, saves them, and feeds them to
 * CreatXMLFilesV30. Project builds a fresh project from one ProjectInfo row and up to three
 * TBFileForm rows, chosen by the words in files. Show opens the form, which loads its rows when
 * shown. Values flattens a table to "key=value;..." so each expected result fits in one string.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TorveRex.UI.ObraRex;
using Xunit;

namespace TorveRex.Tests
{
    public class BiaoShuInfoConfirmTests
    {
        /// <summary>
        /// The letter carries the bidder name, a total of 1250000 in an input's value attribute, a
        /// period, and an empty quality-promise span, so the quality row is the one left blank.
        /// </summary>
        private const string Letter = "<html><body><span id='sys_TBDW'>株洲建工集团</span><input id='Ept_Tbzj' value='1250000'/>"
            + "<span id='Ept_Gq'>180日历天</span><span id='Ept_Zlcn'></span></body></html>";
        /// <summary>
        /// Tbzj repeats the letter's 1250000, so the letter and the economic file agree unless a
        /// test changes one of them.
        /// </summary>
        private const string Eco = "<JingJiBiao><TouBiaoXx Tbzj='1250000'><DanWeiMc>株洲建工</DanWeiMc></TouBiaoXx></JingJiBiao>";

        private static Bizlogic.株洲.TBContext Project(string template, string xmType = "1", string biaoDuanType = "1", int isZGYS = 0, string files = "letter eco")
        {
            return TestProject.Open("insert into ProjectInfo values('BD001',@p0,@p1,@p2,@p3,'株洲建工集团','株洲市');"
                + (files.Contains("letter") ? "insert into TBFileForm values('投标函','01',1,1,'1',@p4);" : "")
                + (files.Contains("eco") ? "insert into TBFileForm values('经济标.xml','02',3,0,'330',@p5);" : "")
                + (files.Contains("nine") ? "insert into TBFileForm values('报价','03',9,0,'9',null);" : ""),
                template, xmType, biaoDuanType, isZGYS, Encoding.UTF8.GetBytes(Letter), Encoding.UTF8.GetBytes(Eco));
        }

        private static BiaoShuInfoConfirm Show(Bizlogic.global.TBContext ctx)
        {
            var form = new BiaoShuInfoConfirm { TBContext = ctx };
            form.Show();
            return form;
        }

        private static string Values(DataTable table)
        {
            return string.Join(";", table.Rows.Cast<DataRow>().Select(r => r["key"] + "=" + r["value"]));
        }

        /// <summary>
        /// Reaches GetDictionary through a subclass, so a test can read the letter labels without
        /// showing the form.
        /// </summary>
        private class DictionaryProbe : BiaoShuInfoConfirm
        {
            public Dictionary<string, string> Dictionary()
            {
                return GetDictionary();
            }
        }

        [Fact]
        public void ConfirmedFiguresAreSavedAndWrittenToTheBidXml()
        {
            var ctx = Project("ZZSGZBWJ");
            var form = Show(ctx);
            // The form is expected to open with four rows, with quality promise empty because the
            // letter's span is empty.
            Assert.Equal("投标人名称=株洲建工集团;投标总价=1250000;工期=180日历天;质量承诺=", Values(form.KBYLB));
            form.KBYLB.Rows[3]["value"] = "优良";
            ((Button)form.AcceptButton).PerformClick();
            Assert.Equal(DialogResult.OK, form.DialogResult);
            // The confirmed table is written to the bid XML: one Item per row, with the price
            // tagged Tbzj and the unit 元, and exactly four Items in all.
            string xml = File.ReadAllText(new Bizlogic.株洲.BiaoShuManage(ctx).CreatXMLFilesV30(ctx.Folder(), form.KBYLB));
            Assert.Contains("<Item key=\"投标总价\" Type=\"0\" value=\"1250000\" AttributeBeiZhu=\"Tbzj\" keyExt=\"元\" />", xml);
            Assert.Equal(4, Regex.Matches(xml, "<Item ").Count);
            form.Close();
            // A new form on the same project shows 优良, so the confirmed values were stored and are
            // read back on load.
            Assert.Equal("投标人名称=株洲建工集团;投标总价=1250000;工期=180日历天;质量承诺=优良", Values(Show(ctx).KBYLB));
        }

        [Fact]
        public void OkIsRefusedWhenAFigureDiffersFromTheLetter()
        {
            var ctx = Project("ZZSGZBWJ");
            var form = Show(ctx);
            // 200日历天 no longer matches the letter's 180日历天.
            form.KBYLB.Rows[2]["value"] = "200日历天";
            Assert.Equal(1, TestProject.CloseMessages(((Button)form.AcceptButton).PerformClick));
            Assert.NotEqual(DialogResult.OK, form.DialogResult);
            // An empty TBYiLanBiao shows that a refused OK saves nothing.
            Assert.Equal(0, ctx.ProjectFileInfo.ExecuteToInt("select count(*) from TBYiLanBiao"));
        }

        [Fact]
        public void LetterLabelsFollowTemplateCodeAndProjectType()
        {
            // Each case holds template code, xmType, biaoDuanType and the expected labels in
            // order. biaoDuanType 2 drops 投标保证金, and xmType 2 yields no labels.
            var cases = new[]
            {
                new[] { "ZZSSGJLZBWJ", "1", "1", "投标人名称" },
                new[] { "ZZSJSGZBWJ", "1", "1", "标段名称,投标人名称,投标报价,工期,质量目标" },
                new[] { "ZZSGZBWJ", "1", "1", "投标人名称,投标总价,工期,投标保证金,质量承诺" },
                new[] { "ZZSGZBWJ", "1", "2", "投标人名称,投标总价,工期,质量承诺" },
                new[] { "ZZSGZBWJ", "2", "1", "" },
            };
            foreach (string[] c in cases)
            {
                Assert.Equal(c[3], string.Join(",", new DictionaryProbe { TBContext = Project(c[0], c[1], c[2]) }.Dictionary().Keys));
            }
        }

        [Fact]
        public void FieldListFollowsTemplateCodeAndZGYS()
        {
            // ZZTYWFB(YQD) is expected to list a total price and an empty unit name, and isZGYS 1
            // is expected to leave only the bidder name.
            Assert.Equal("投标总价=1250000;单位名称=", Values(Show(Project("ZZTYWFB(YQD)")).KBYLB));
            Assert.Equal("投标人名称=株洲建工集团", Values(Show(Project("ZZSGZBWJ", isZGYS: 1)).KBYLB));
        }

        [Fact]
        public void PathMissingFromTheEconomicFileGivesAnEmptyValue()
        {
            var ctx = Project("ZZSGZBWJ");
            // With the economic file cut down to an empty root, the price path finds nothing, and
            // the row is expected to show an empty value rather than stop the load.
            ctx.ProjectFileInfo.ExecuteNonQuery("update TBFileForm set BinFile=@p0 where FileType='330'", Encoding.UTF8.GetBytes("<JingJiBiao/>"));
            Assert.Equal("投标人名称=株洲建工集团;投标总价=;工期=180日历天;质量承诺=", Values(Show(ctx).KBYLB));
        }

        [Fact]
        public void LoadStopsWithoutLetterOrEconomicFile()
        {
            BiaoShuInfoConfirm form = null;
            // Without the letter, one message box opens and the table stays empty. With only the
            // letter, the form is expected to report OK at once, holding just the bidder row.
            Assert.Equal(1, TestProject.CloseMessages(() => form = Show(Project("ZZSGZBWJ", files: "eco"))));
            Assert.Equal(0, form.KBYLB.Rows.Count);
            form = Show(Project("ZZSGZBWJ", files: "letter"));
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.Equal("投标人名称=株洲建工集团", Values(form.KBYLB));
        }

        [Fact]
        public void EmptyValueIsEditableUnlessOneDisplayType9File()
        {
            // Column 1 holds the values. The empty quality row is editable and marked light
            // yellow, while the filled period row is read-only.
            DataGridView grid = Show(Project("ZZSGZBWJ")).Find<DataGridView>();
            Assert.False(grid[1, 3].ReadOnly);
            Assert.Equal(Color.FromArgb(255, 251, 166), grid[1, 3].Style.BackColor);
            Assert.True(grid[1, 2].ReadOnly);
            // Adding one DisplayType 9 file turns even the empty row read-only.
            grid = Show(Project("ZZSGZBWJ", files: "letter eco nine")).Find<DataGridView>();
            Assert.True(grid[1, 3].ReadOnly);
        }

        [Fact]
        public void DefaultBidderRowOnlyForHNFWJZSGZGSC()
        {
            foreach (string template in new[] { "HNFWJZSGZGSC", "ZZSGZBWJ" })
            {
                var ctx = Project(template);
                // An empty table of the saved shape, so any Item in the XML comes from the
                // template rule alone.
                DataTable empty = ctx.ProjectFileInfo.ExecuteDataView("select mc as [key],[Type],[value],AttributeBeiZhu,dw as keyExt from TBYiLanBiao").Table;
                string xml = File.ReadAllText(new Bizlogic.株洲.BiaoShuManage(ctx).CreatXMLFilesV30(ctx.Folder(), empty));
                // Only HNFWJZSGZGSC is expected to add a default 投标单位 Item, filled with the
                // project's bidder name.
                Assert.Equal(template == "HNFWJZSGZGSC", xml.Contains("<Item key=\"投标单位\" Type=\"0\" value=\"株洲建工集团\" AttributeBeiZhu=\"Tbdw\""));
            }
        }
    }
}
