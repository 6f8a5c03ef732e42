/*
 * Fills and shows the grid where a bid's opening-summary values are confirmed. GetDictionary picks
 * display labels and attribute names by template code and project type. On load, an item list
 * comes from the basic database. Each item's value is read from the tender letter shown in the
 * embedded browser or from a project XML file, and is appended to KBYLB, which the grid binds to.
 * An empty result closes the dialog with OK before the grid is shown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using TorveRex.Bizlogic;



namespace TorveRex.UI.ObraRex
{
    public class BiaoShuInfoConfirm : TorveRex.UI.GenBiaoShu.BiaoShuInfoConfirm
    {
        /// <summary>
        /// Maps a displayed label to the attribute read from the tender letter. The two listed
        /// template codes match the first branch, so they only ever get the bidder name. ZZSJSGZBWJ
        /// gets the five fields of the nested branch when XMType and BiaoDuanType are both 1.
        /// </summary>
        protected override Dictionary<string, string> GetDictionary()
        {
            var xljDic = new Dictionary<string, string>();
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZSSGJLZBWJ" ||
               TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZKCSJZBWJ")
            {
                xljDic.Add("投标人名称", "sys_TBDW");
            }
            else if (TBContext.ProjectFileInfo.CurrentProject.XMType == "1" && TBContext.ProjectFileInfo.CurrentProject.BiaoDuanType == "1")
            {
                if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZSJSGZBWJ")
                {
                    xljDic.Add("标段名称", "sys_ProjectName");
                    xljDic.Add("投标人名称", "sys_TBDW");
                    xljDic.Add("投标报价", "Ept_Tbzj");
                    xljDic.Add("工期", "Ept_Gq");
                    xljDic.Add("质量目标", "Ept_Zlcn");
                }
                else
                {
                    xljDic.Add("投标人名称", "sys_TBDW");
                    xljDic.Add("投标总价", "Ept_Tbzj");
                    xljDic.Add("工期", "Ept_Gq");
                    xljDic.Add("投标保证金", "Ept_Bzj");
                    xljDic.Add("质量承诺", "Ept_Zlcn");
                }
            }
            else if (TBContext.ProjectFileInfo.CurrentProject.XMType == "1" && TBContext.ProjectFileInfo.CurrentProject.BiaoDuanType == "2")
            {
                xljDic.Add("投标人名称", "sys_TBDW");
                xljDic.Add("投标总价", "Ept_Tbzj");
                xljDic.Add("工期", "Ept_Gq");
                xljDic.Add("质量承诺", "Ept_Zlcn");
            }
            // Any other combination of XMType and BiaoDuanType returns an empty dictionary.
            return xljDic;
        }

        protected override void BiaoShuInfoConfirm_Load(Object sender, System.EventArgs e)
        {

            // Returning early in design mode keeps the designer from reaching TBContext and the
            // project database.
            if (base.DesignMode)
            {
                return;
            }

            var dv = TBContext.BasicDB.GetKaiBiaoInfo(TBContext.Area, TBContext.DQInfo, TBContext.ProjectFileInfo.CurrentProject.BiaoDuanType, TBContext.ProjectFileInfo.CurrentProject.XMType);

             // For these two template codes the item list is fetched again with the template code
             // in the place of BiaoDuanType, and this replaces the first result.
             if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZTYWFB(YQD)" ||TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZHWFB")
            {
                    dv = TBContext.BasicDB.GetKaiBiaoInfo(TBContext.Area, TBContext.DQInfo, TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode,  TBContext.ProjectFileInfo.CurrentProject.XMType);
            }


            // KBYLB holds the project's saved summary rows; the extra Attribute column takes the
            // attribute name of each row appended below.
            KBYLB = TBContext.ProjectFileInfo.ExecuteDataView("select  mc as [key],[Type],[value],AttributeBeiZhu,dw as keyExt from TBYiLanBiao where mc is not null and mc<>''").Table;
            KBYLB.Columns.Add("Attribute");
            
            // Saved rows take precedence. Clearing the item list makes the loop add nothing, so
            // the grid shows the saved values as they are, unless the IsZGYS block below puts back
            // a single bidder-name item.
            if (KBYLB.Rows.Count > 0)
            {
                dv.Table.Rows.Clear();
            }

            if (TBContext.ProjectFileInfo.CurrentProject.IsZGYS == 1)
            {
                dv.Table.Rows.Clear();
                DataRow row = dv.Table.NewRow();
                row["KeyName"] = "投标人名称";
                row["Attribute"] = "sys_TBDW";
                dv.Table.Rows.Add(row);
            }

           


            XmlDocument xmlDoc = null;
            WebBrowser browser = null;

            // A lone row with an empty key counts as no saved rows. This runs after the check
            // above, so that row has already emptied the item list, and the dialog then closes at
            // the zero-row check unless IsZGYS added the bidder item.
            if (KBYLB.Rows.Count == 1 && string.IsNullOrEmpty(KBYLB.Rows[0][0].ToString()))
            {
                KBYLB.Rows.Clear();
            }

            // Each item's value is found in one of three ways. With no path and no attribute it is
            // the fixed text r. With an attribute but no path it is read from the tender letter's
            // HTML. With a path it is read from the XML file of type 330.
            foreach (DataRowView row in dv)
            {
                String keyName = row["KeyName"].ToString();

                String Attribute = row["Attribute"].ToString();
                String AtrrPath = row["AtrrPath"].ToString();
                String keyExt = row["keyExt"].ToString();
                String keyType = "";
                if (row.Row.Table.Columns.Contains("KeyType"))
                    keyType = row["KeyType"].ToString();

                String Value = "";
                if (String.IsNullOrEmpty(AtrrPath))
                {
                    if (String.IsNullOrEmpty(Attribute))
                    {
                        Value = "r";
                    }
                    else
                    {
                        // Value is still empty here, so only a null browser decides; the tender
                        // letter is loaded for the first item that needs it and reused afterwards.
                        if (String.IsNullOrEmpty(Value) && browser == null)
                        {
                            DataView currentTBHTB = TBContext.ProjectFileInfo.ExecuteDataView("Select FileName,FileCatalog,DisplayType From TBFileForm Where FileLX = 1");
                            // The letter is looked up by FileLX first and by a name containing 投标函
                            // second. A missing letter, or a first row of DisplayType 25, ends the
                            // load after the message.
                            if (currentTBHTB.Count == 0)
                            {
                                currentTBHTB = TBContext.ProjectFileInfo.ExecuteDataView("Select FileName,FileCatalog,DisplayType From TBFileForm Where FileName like '%投标函%'");
                            }
                            if (currentTBHTB.Count == 0 || currentTBHTB[0][2].ToString() == "25")
                            {
                                MessageBox.Show("未找到投标函");
                                return;
                            }
                            var WBFilePath = TBContext.ProjectFileInfo.GetFile(currentTBHTB[0][0].ToString(),
                                currentTBHTB[0][1].ToString(), true);
                            // When no path comes back, browser stays null, so the next item with
                            // an attribute repeats the lookup.
                            if (!String.IsNullOrEmpty(WBFilePath))
                            {
                                TBContext.CopyTempCtyle();
                                browser = webBrowser1;
                                webBrowser1.Url = new Uri(WBFilePath);

                                // Polling every 100 ms with DoEvents lets the browser finish
                                // loading on the UI thread; the loop has no timeout and blocks
                                // until the state is Complete.
                                while (webBrowser1.ReadyState != WebBrowserReadyState.Complete)
                                {
                                    System.Threading.Thread.Sleep(100);
                                    Application.DoEvents();

                                }

                            }
                        }
                        if (webBrowser1.Document != null)
                        {
                            Value = ComFunction.GetHtmlValue(webBrowser1.Document, Attribute);
                        }
                    }
                }
                else
                {

                    // The XML file is written and parsed once, for the first item with a path, and
                    // reused for the rest.
                    if (xmlDoc == null)
                    {
                        String fileName = "";
                        var fileData = TBContext.ProjectFileInfo.GetFileByFileType("330", out fileName, 0);

                        // A missing type 330 file closes the dialog with OK before any later items
                        // are read.
                        if (fileData == null)
                        {
                            this.DialogResult = System.Windows.Forms.DialogResult.OK;
                            return;
                        }
                        String TempFilePath = TBContext.TemplateTmpPath;
                        // Any earlier copy in the template temp folder is replaced, and a null
                        // XmlResolver stops the loader from fetching external resources the file
                        // refers to.
                        if (System.IO.File.Exists(TempFilePath + "\\" + fileName) == true)
                        {
                            System.IO.File.Delete(TempFilePath + "\\" + fileName);
                        }
                        System.IO.File.WriteAllBytes(TempFilePath + "\\" + fileName, fileData);
                        xmlDoc = new XmlDocument();
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load(TempFilePath + "\\" + fileName);
                    }
                    // AtrrPath is an XPath expression. An empty attribute name takes the node's
                    // inner text, and a missing attribute yields an empty value.
                    var xmlNode = xmlDoc.SelectSingleNode(AtrrPath);

                    if (xmlNode == null)
                    {
                        // A path that the file lacks leaves the value empty.
                        Value = "";
                    }
                    else if (String.IsNullOrEmpty(Attribute))
                    {
                        Value = xmlNode.InnerText;
                    }
                    else
                    {
                        Value = xmlNode.Attributes[Attribute] == null ? "" : xmlNode.Attributes[Attribute].Value;
                    }
                    // For this template code the unit-name item takes the certificate's unit name
                    // instead; any exception from the certificate call leaves it empty.
                    if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZTYWFB(YQD)" && row["KeyName"].ToString() == "单位名称")
                    {
                        try
                        {
                            TorveRex.Bizlogic.Common.CaCerInfo cerInfo = new TorveRex.Bizlogic.Common.ZtbCaExternalProxy().GetCertInfo(TBContext.BasicDB.Bid_CAType, TBContext.BasicDB.Bid_KeyType, "GetCertUnitName");
                            Value = cerInfo.CertUnitName;
                        }
                        catch { Value = ""; }
                    }
                }

                // Type is 0 when the item has a keyExt and 1 otherwise; AttributeBeiZhu receives
                // KeyType only when the saved table has that column.
                DataRow newRow = KBYLB.NewRow();
                newRow["key"] = keyName;
                newRow["Attribute"] = Attribute;
                newRow["value"] = Value;
                newRow["keyExt"] = keyExt;
                newRow["Type"] = !String.IsNullOrEmpty(keyExt) ? 0 : 1;
                if (newRow.Table.Columns.Contains("AttributeBeiZhu"))
                    newRow["AttributeBeiZhu"] = keyType;
                KBYLB.Rows.Add(newRow);
            }
            if (KBYLB.Rows.Count == 0)
            {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                return;
            }
            this.Visible = true;

            Rectangle Desktop = Screen.GetWorkingArea(this);
            // The offsets of 175 and 150 centre a 350 by 300 box on the working area's size,
            // ignoring its offset; a 1920 by 1040 area gives the point (785, 370).
            this.Location = new System.Drawing.Point(Desktop.Width / 2 - 175, Desktop.Height / 2 - 150);


            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.DataSource = KBYLB;

           
            // The count of type 9 or 19 files decides below whether blank cells turn editable and
            // yellow: only a count other than 1 does.
            int count = TBContext.ProjectFileInfo.ExecuteToInt("select count(*) from TBFileForm where DisplayType in (19,9)");
            for (int i = 0; i < this.dataGridView1.Rows.Count; i++)
            {
                DataRowView rowView = this.dataGridView1.Rows[i].DataBoundItem as DataRowView;

                // The prefix test is case-sensitive, so attributes such as Ept_Tbzj are not
                // excluded by it. Rows that already have a value in column 1 are skipped, and the
                // rest get a fresh text box cell.
                if (!rowView["Attribute"].ToString().StartsWith("EP_") &&
                    !rowView["Attribute"].ToString().StartsWith("sys_TBDW"))
                {
                    if (!string.IsNullOrEmpty(dataGridView1[1, i].Value.ToString()))
                    {
                        continue;
                    }
                    dataGridView1.Rows[i].Cells[1] = new DataGridViewTextBoxCell();
                    if (count != 1)
                    {
                        dataGridView1.Rows[i].Cells[1].ReadOnly = false;
                        dataGridView1.Rows[i].Cells[1].Style.BackColor = Color.FromArgb(255, 251, 166);
                    }
                }
            }
        }

        /// <summary>
        /// Always returns true, so callers see the XMJL comparison as passed.
        /// </summary>
        public override bool CompareXMJL()
        {
            return true;
        }
    }
}
