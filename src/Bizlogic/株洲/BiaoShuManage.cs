/*
 * Builds the opening-summary XML through the base implementation, first supplying a default table
 * for one template code. When that code is active and the incoming table is null or empty, a
 * one-row table holding only the bidder name replaces it. In every other case the table passes
 * through unchanged.
 */
using System;
using System.Data;

namespace TorveRex.Bizlogic.株洲
{
    public class BiaoShuManage : TorveRex.Bizlogic.global.BiaoShuManage
    {
        public BiaoShuManage(TBContext TBContext) : base(TBContext) { }


        //判断是否需要修改文件目录下的xml
        public override string CreatXMLFilesV30(string xmlPath, DataTable KBYLB)
        {
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HNFWJZSGZGSC")
            {
                if (KBYLB == null || KBYLB.Rows.Count == 0)
                {
                    // The query is used only for its column layout; its rows are cleared just
                    // below.
                    KBYLB = TBContext.ProjectFileInfo.ExecuteDataView("select  mc as [key],[Type],[value],AttributeBeiZhu,dw as keyExt from TBYiLanBiao where mc is not null and mc<>''").Table;
                    KBYLB.Columns.Add("Attribute");
                    KBYLB.Rows.Clear();
                    DataRow dataRow = KBYLB.NewRow();
                    dataRow["key"] = "投标单位";
                    dataRow["Type"] = "0";
                    dataRow["value"] = TBContext.TBDW;
                    dataRow["AttributeBeiZhu"] = "Tbdw";
                    dataRow["KeyExt"] = " ";
                    KBYLB.Rows.Add(dataRow);

                }
            }
            return base.CreatXMLFilesV30(xmlPath, KBYLB);
        }
    }
}
