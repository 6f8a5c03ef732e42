/*
 * Compares a clarification package with the tender package already stored in the project and
 * lists, per file, whether it is unchanged (不变), modified (修改), added (新增) or deleted (删除).
 * NeedChange marks the rows that need action. Tender files are matched on name, display type and
 * catalog and compared byte for byte. Each matched original is deleted from its view, so whatever
 * remains afterwards is reported as deleted. Type 10 documents get the same treatment but are
 * matched on name alone. Grouped checks then force rows to modified when related XML files or
 * their hashes differ, and the sorted table is shown with changed rows in red.
 */
using System;

using System.Drawing;

using System.Data;

using System.Windows.Forms;


using System.IO;

using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Common;

using System.IO.Compression;



namespace TorveRex.UI.ObraRex
{
    public class DYFileCompare : TorveRex_PlugIn.ViewZBFile.DYFileCompare
    {

        protected override void DYFileCompare_Load(object sender, EventArgs e)
        {
            // With a GCBH set, MultIndex becomes its position among the ★-separated section codes,
            // so A★B★C with GCBH B gives 1; no match leaves MultIndex as it was.
            if (!string.IsNullOrEmpty(this.TBContext.ProjectFileInfo.CurrentProject.GCBH))
            {
                string[] BiaoDuanBMS = this.dyFileInfo.BiaoDuanBM.Split('★');
                for (int i = 0; i < BiaoDuanBMS.Length; i++)
                {
                    if (BiaoDuanBMS[i] == this.TBContext.ProjectFileInfo.CurrentProject.GCBH)
                    {
                        this.dyFileInfo.MultIndex = i;
                        break;
                    }
                }
            }

            //分割答疑文件
            this.dyFileInfo.SeparateZBFile();
            DataView dvXMJL = this.dyFileInfo.GetZBFileTender();
            // FileType 107 picks out the explanatory document. When there is none, the user may go
            // on without it, and answering no closes the form.
            dvXMJL.RowFilter = "FileType=107";
            if (dvXMJL.Count == 0)
            {
                if (!AlvorioWinLib.Common.MsgBox.ShowQuestionYesNo("答疑文件中未找到说明文件，是否继续导入"))
                {
                    base.Close();
                    return;
                }
            }
            else
            {
                // Only the first matching document is shown.
                string shuoMingFilePath = this.dyFileInfo.TmpPath + "\\ZB\\" + dvXMJL[0]["FileName"];
                this.fileShowCtl1.ShowFile(shuoMingFilePath, false);
            }
            //取出文件信息
            global::TorveRex.Bizlogic.global.ZBFileInfo PbzbInfo = global::TorveRex.Bizlogic.global.ZBFileInfo.CreateFormPBZB(base.TBContext, base.TBContext.ProjectFileInfo.PbzbPath);
            // The project's package is unpacked into the template temp folder so that both sides
            // can be read from disk.
            PbzbInfo.TmpPath = base.TBContext.TemplateTmpPath;
            global::TorveRex.Bizlogic.Common.DirectoryOpi.Exists(PbzbInfo.TmpPath + "\\ZB",false);
            PbzbInfo.SpearetePBZB(base.TBContext.ProjectFileInfo.PbzbPath);

            // Throughout this method, 不变 pairs with NeedChange false and every other status pairs
            // with true.
            this.tbfilelst = new DataTable();
            this.tbfilelst.Columns.Add("FileCatalog");
            this.tbfilelst.Columns.Add("RealName");
            this.tbfilelst.Columns.Add("DisplayType");
            this.tbfilelst.Columns.Add("ChangeDesc");
            this.tbfilelst.Columns.Add("NeedChange");
            DataView dvPbzbInfo = PbzbInfo.GetTBFileTender();
            DataView dvDYInfo = this.dyFileInfo.GetTBFileTender();
            DataRow[] dr;
            int index;


            foreach (DataRowView dr2 in dvDYInfo)
            {
                // Quotes are doubled to keep the RowFilter literal valid, so a name a'b becomes
                // 'a''b'.
                dvPbzbInfo.RowFilter = "RealName='" + dr2["RealName"].ToString().Replace("'", "''") + "' and DisplayType='"
                    + dr2["DisplayType"] + "' and FileCataLog='" + dr2["FileCataLog"].ToString().Replace("'", "''") + "'";
                byte[] drData = dr2["BinFile"] as byte[];
                // For types other than 11, an empty body means the file is only listed. It counts
                // as unchanged when the original has it, whose row is then deleted as below, and
                // as added when it does not.
                if (dr2["DisplayType"].ToString() != "11")
                {
                    if (drData == null || drData.Length == 0)
                    {
                        if (dvPbzbInfo.Count > 0)
                        {
                            dvPbzbInfo[0].Delete();
                            base.AddValueToDT(this.tbfilelst,
                                dr2["FileCatalog"],
                                dr2["RealName"],
                                dr2["DisplayType"],
                                "不变",
                                false);
                            continue;
                        }
                        base.AddValueToDT(this.tbfilelst,
                            dr2["FileCatalog"],
                            dr2["RealName"],
                            dr2["DisplayType"],
                            "新增",
                            true);
                        continue;
                    }
                }
                // Deleting the matched original hides it from the view, so the pass below sees
                // only originals with no counterpart. Identical bytes mean unchanged; any
                // difference means modified.
                if (dvPbzbInfo.Count > 0)
                {
                    // The bytes are read before Delete because the deleted row then drops out of
                    // the view, and index 0 would point at another row.
                    byte[] pbzbdata = dvPbzbInfo[0]["BinFile"] as byte[];
                    dvPbzbInfo[0].Delete();
                    if (ComFunction.ComparyBinFile(pbzbdata, drData))
                    {
                        base.AddValueToDT(this.tbfilelst,
                            dr2["FileCatalog"],
                            dr2["RealName"],
                            dr2["DisplayType"],
                            "不变",
                            false);
                    }
                    else
                    {
                        base.AddValueToDT(this.tbfilelst,
                            dr2["FileCatalog"],
                            dr2["RealName"],
                            dr2["DisplayType"],
                            "修改",
                            true);
                    }
                }
                else
                {
                    base.AddValueToDT(this.tbfilelst,
                        dr2["FileCatalog"],
                        dr2["RealName"],
                        dr2["DisplayType"],
                        "新增",
                        true);
                }
            }
            // Leftover originals of DisplayType -1, 12 or 18 are never reported. An empty-bodied
            // leftover counts as deleted only when the clarification has no file with the same
            // name, type and catalog. Other leftovers are deleted unless they are of type 10,
            // which the later pass covers.
            dvPbzbInfo.RowFilter = "DisplayType not in (-1,12,18)";
            foreach (DataRowView pbzbdispinfo in dvPbzbInfo)
            {
                byte[] pbzbdata2 = pbzbdispinfo["BinFile"] as byte[];
                if (pbzbdata2 == null || pbzbdata2.Length == 0)
                {
                    dvDYInfo.RowFilter = "RealName='" + pbzbdispinfo["RealName"].ToString().Replace("'", "''") + "' and DisplayType='"
                        + pbzbdispinfo["DisplayType"] + "' and FileCataLog='" + pbzbdispinfo["FileCataLog"].ToString().Replace("'", "''") + "'";
                    if (dvDYInfo.Count == 0)
                    {
                        base.AddValueToDT(this.tbfilelst,
                            pbzbdispinfo["FileCatalog"],
                            pbzbdispinfo["RealName"],
                            pbzbdispinfo["DisplayType"],
                            "删除",
                            true);
                    }
                }
                else if (pbzbdispinfo["DisplayType"].ToString() != "10")
                {
                    base.AddValueToDT(this.tbfilelst,
                        pbzbdispinfo["FileCatalog"],
                        pbzbdispinfo["RealName"],
                        pbzbdispinfo["DisplayType"],
                        "删除",
                        true);
                }
            }
            // Rows of types 23, 5, 6, 7 and 14 that matched byte for byte are checked again
            // through the SMJ entry for their catalog on each side; a true result from CompareXML2
            // turns the row into modified.
            dr = this.tbfilelst.Select("DisplayType in (23,5,6,7,14)");
            foreach (DataRow dr3 in dr)
            {
                if (dr3["ChangeDesc"].ToString() == "不变")
                {
                    // The project side resolves its SMJ file through the package path itself, and
                    // the clarification side through its unpacked PBZB.xml.
                    string strpbzb = ComFunction.GetSMJFilePath(TBContext.TemplateTmpPath + "ZB\\SMJ.xml", TBContext.ProjectFileInfo.PbzbPath,dr3["FileCatalog"].ToString());
                    string strdy = ComFunction.GetSMJFilePath(this.dyFileInfo.TmpPath + "\\ZB\\SMJ.xml", this.dyFileInfo.TmpPath + "\\ZB\\PBZB.xml",dr3["FileCatalog"].ToString());
                    bool bl = ComFunction.CompareXML2(strpbzb, strdy);
                    if (bl)
                    {
                        dr3["ChangeDesc"] = "修改";
                        dr3["NeedChange"] = true;
                    }

                }

            }

            #region 自动引入模板新增的字母代表符记录
            
            //思路：如果比较出来不变则将该节点下的字母代号以及数字判断是否修改有则搞成修改
            //比较PBZB与DY的字母代表符记录目录
            {
                // An unchanged type 23 row becomes modified when any type 24 row whose catalog
                // starts with its own, such as 0102 under 01, needs change.
                DataRow[] drL = tbfilelst.Select("DisplayType in (23)");
                foreach (DataRow ddrL in drL)
                {
                    if (ddrL["ChangeDesc"].ToString() == "不变")
                    {
                        DataRow[] ddrLL = tbfilelst.Select("FileCatalog like '" + ddrL["FileCatalog"] + "%' and DisplayType in (24)");
                        foreach (DataRow ddrLLL in ddrLL)
                        {
                            if (ddrLLL["NeedChange"].ToString() == "True")
                            {
                                ddrL["ChangeDesc"] = "修改";
                                ddrL["NeedChange"] = true;
                                break;
                            }
                              
                        }
                    }


                }
            }

            //再进行类型为10文档的替换
            dvPbzbInfo = PbzbInfo.GetTBFileTenderOther();
            // Type 10 documents are matched on name alone, under the same delete-on-match rule.
            dvDYInfo = dyFileInfo.GetTBFileTenderOther();

            //根据文件名判断，如果同名则比较内容
            foreach (DataRowView rowView in dvDYInfo)
            {
                dvPbzbInfo.RowFilter = "RealName='" + rowView["RealName"].ToString().Replace("'", "''") + "'";
                var bin = rowView["BinFile"] as byte[];
                //如果在招标文件中有同样文件，则表示该文件是修改的
                if (dvPbzbInfo.Count > 0)
                {
                    //判断是否内容不一致
                    byte[] pBBin = dvPbzbInfo[0]["BinFile"] as byte[];
                    dvPbzbInfo[0].Delete();
                    if (ComFunction.ComparyBinFile(pBBin, bin))
                    {
                        AddValueToDT(tbfilelst, rowView["FileCatalog"], rowView["RealName"], "10", "不变", false);
                    }
                    else
                    {
                        AddValueToDT(tbfilelst, rowView["FileCatalog"], rowView["RealName"], "10", "修改", true);
                    }
                }
                else
                {
                    AddValueToDT(tbfilelst, rowView["FileCatalog"], rowView["RealName"], "10", "新增", true);
                }
            }
            // With the filter cleared, the view still hides the rows deleted above, so only
            // originals without a clarification counterpart are reported as deleted.
            dvPbzbInfo.RowFilter = "";
            foreach (DataRowView rowView in dvPbzbInfo)
            {
                AddValueToDT(tbfilelst, rowView["FileCatalog"], rowView["RealName"], "10", "删除", true);
            }
            #endregion

            #region 自动替换租赁合同
            //取出文件信息
            string EcoMainFile = dyFileInfo.TmpPath + @"\ZB\EcoMain.xml";
            // The project's package is unpacked again into the temp folder so that its EcoMain.xml
            // can be hashed against the clarification's copy.
            PbzbInfo.TmpPath = TBContext.TemplateTmpPath;
            if (!System.IO.Directory.Exists(PbzbInfo.TmpPath + "ZB"))
            {
                System.IO.Directory.CreateDirectory(PbzbInfo.TmpPath + "ZB");
            }
            PbzbInfo.SpearetePBZB(TBContext.ProjectFileInfo.PbzbPath);
            string strpbzb_ecomain = TBContext.TemplateTmpPath + @"ZB\EcoMain.xml";

            // Differing hashes of the two EcoMain.xml files mark every type 12 or 3 row as
            // modified, except rows already added or deleted.
            var pbzbmd5_ecomain = TorveRex.Bizlogic.Common.FileOpi.HashFile(strpbzb_ecomain);
            var dymd5_ecomain = TorveRex.Bizlogic.Common.FileOpi.HashFile(EcoMainFile);
            if (pbzbmd5_ecomain != dymd5_ecomain)
            {
                DataRow[] ddrRz = tbfilelst.Select("DisplayType in (12,3)");
                foreach (DataRow ddrLLL in ddrRz)
                {
                    if (!"删除;新增".Contains(ddrLLL["ChangeDesc"].ToString()))
                    {
                        ddrLLL["ChangeDesc"] = "修改";
                        ddrLLL["NeedChange"] = true;
                    }
                }
            }
            #endregion

            #region 自动替换合作协议
            // The clarification side resolves HWQD through its unpacked PBZB.xml, and the project
            // side through the package path.
            string HWQDFile = ComFunction.GetHWQDFilePath(dyFileInfo.TmpPath + @"\ZB\HWQD.xml", dyFileInfo.TmpPath + @"\ZB\PBZB.xml");
            //取出文件信息
            string strpbzb_hwqd = ComFunction.GetHWQDFilePath(TBContext.TemplateTmpPath + @"ZB\HWQD.xml", TBContext.ProjectFileInfo.PbzbPath);
            // NoNode means the package names no such file, so that side keeps an empty hash. A
            // file on only one side then counts as different, and a file on neither side counts as
            // equal.
            var pbzbmd5_hwqd = "";
            var dymd5_hwqd = "";
            if (strpbzb_hwqd != "NoNode")
            {
                pbzbmd5_hwqd = TorveRex.Bizlogic.Common.FileOpi.HashFile(strpbzb_hwqd);
            }
            if (HWQDFile != "NoNode")
            {
                dymd5_hwqd = TorveRex.Bizlogic.Common.FileOpi.HashFile(HWQDFile);
            }

            // Unlike the other groups, type 4 rows become modified even when they were already
            // added or deleted.
            if (pbzbmd5_hwqd != dymd5_hwqd)
            {
                DataRow[] ddrRz = tbfilelst.Select("DisplayType in (4)");
                foreach (DataRow ddrLLL in ddrRz)
                {
                    ddrLLL["ChangeDesc"] = "修改";
                    ddrLLL["NeedChange"] = true;

                }
            }
            #endregion

            #region 自动替换经济标附件-认证证书附件
            //取出文件信息

            string KBInfoFilePath = ComFunction.GetKBInfoFilePath(dyFileInfo.TmpPath + @"\ZB\kbylb.xml", dyFileInfo.TmpPath + @"\ZB\PBZB.xml");
            string strpbzb_kbInfo = ComFunction.GetKBInfoFilePath(TBContext.TemplateTmpPath + @"ZB\kbylb.xml", TBContext.ProjectFileInfo.PbzbPath);
            var pbzbmd5_kbInfo = "";
            var dymd5_kbInfo = "";
            if (strpbzb_kbInfo != "NoNode")
            {
                pbzbmd5_kbInfo = TorveRex.Bizlogic.Common.FileOpi.HashFile(strpbzb_kbInfo);
            }
            if (KBInfoFilePath != "NoNode")
            {
                dymd5_kbInfo = TorveRex.Bizlogic.Common.FileOpi.HashFile(KBInfoFilePath);
            }

            // The same hash rule applies to the kbylb entry, and every type 9 or 19 row is forced
            // to modified whatever its status.
            if (pbzbmd5_kbInfo != dymd5_kbInfo)
            {
                DataRow[] ddrRz = tbfilelst.Select("DisplayType in (9,19)");
                foreach (DataRow ddrLLL in ddrRz)
                {
                    ddrLLL["ChangeDesc"] = "修改";
                    ddrLLL["NeedChange"] = true;

                }
            }
            #endregion

            #region 覆盖技术标封面
            string TechPDFPath = ComFunction.GetTechFilePath(dyFileInfo.TmpPath + @"\ZB\techPDF.xml", dyFileInfo.TmpPath + @"\ZB\PBZB.xml");
            string strpbzb_techPDF = ComFunction.GetTechFilePath(TBContext.TemplateTmpPath + @"ZB\techPDF.xml", TBContext.ProjectFileInfo.PbzbPath);
            var pbzbmd5_techPDF = "";
            var dymd5_techPDF = "";
            if (strpbzb_techPDF != "NoNode")
            {
                pbzbmd5_techPDF = TorveRex.Bizlogic.Common.FileOpi.HashFile(strpbzb_techPDF);
            }
            if (TechPDFPath != "NoNode")
            {
                dymd5_techPDF = TorveRex.Bizlogic.Common.FileOpi.HashFile(TechPDFPath);
            }

            // A difference in the technical cover file marks types 1 and 17 as modified, unless
            // they were added or deleted.
            if (pbzbmd5_techPDF != dymd5_techPDF)
            {
                DataRow[] ddrRz = tbfilelst.Select("DisplayType in (1,17)");
                foreach (DataRow ddrLLL in ddrRz)
                {
                    if (!"删除;新增".Contains(ddrLLL["ChangeDesc"].ToString()))
                    {
                        ddrLLL["ChangeDesc"] = "修改";
                        ddrLLL["NeedChange"] = true;
                    }
                }
            }
            #endregion

            // Sorting the default view by catalog sets the order in which the grid shows the rows.
            this.tbfilelst.DefaultView.Sort = "FileCatalog";

            dataGridView1.AutoGenerateColumns = false;
            dataGridView1.DataSource = this.tbfilelst.DefaultView;
            base.tbfilelst = this.tbfilelst;
            // Any status other than 不变 paints the row's text red.
            for (index = 0; index < this.dataGridView1.Rows.Count; index++)
            {
                string changeDesc = ((DataRowView)this.dataGridView1.Rows[index].DataBoundItem)["ChangeDesc"].ToString();
                if (changeDesc != "不变")
                {
                    this.dataGridView1.Rows[index].DefaultCellStyle.ForeColor = Color.Red;
                }
            }

        }

    }
}
