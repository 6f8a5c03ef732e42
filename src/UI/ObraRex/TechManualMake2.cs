/*
 * Specializes the technical manual editor so that bookmarks and PDF export work through the
 * TechTreeList table. The bookmark handler stores, for one tree node ID, the file currently shown
 * and the page it is scrolled to. ConvertToPDF reads those rows back and joins each one to
 * TechPDFFile to learn its file type. It extracts stored PDF bytes into the currentTemp folder
 * when no copy is already there, and lists the files as XML for MergePdfFiles.MergePDF. The merged
 * result is then saved through ProjectFileInfo.SavePDF under OpenNodeName.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TorveRex.Bizlogic.MinCode;
using TorveRex.Bizlogic;
using System.IO;
using AlvorioWinLib.Common;
using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic.Common.Model;
using TorveRex.UI.Tech;
using System.Data;
using TorveRex.Bizlogic.FileBiz;
using AlvorioWinLib.WinForm;

namespace TorveRex.UI.ObraRex
{
    [TBUIAttribute("37", true)]
    public class TechManualMake2 : TechManualMake
    {
        public override void ShowLoad()
        {
            base.ShowLoad();
            // Runs after base.ShowLoad, so hiding epBtnPF is the last change made to that button
            // here.
            epBtnPF.Visible = false;
        }

        private static string SqlQuote(object value)
        {
            // Doubles each single quote so the text fits inside a quoted SQL literal, e.g. a'b
            // becomes a''b; null becomes an empty string.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        protected override void menuItemAddBookMark_Click(object sender, System.EventArgs e)
        {
            var tempNode = TechTree.SelectedNode;
            // Without an open file view there is no page to record, so nothing is written.
            if (fileShowCtl == null)
                return;
            var page = fileShowCtl.GetVScrollLocation();
            // The selected node's Tag holds the TechTreeList row ID; that row gets the current
            // file name and the page taken from the viewer's vertical scroll position.
            string commandText = "update TechTreeList set FileName='" + SqlQuote(CurrentName) + "',NodePage=" + page + " where ID=" + TechTree.SelectedNode.Tag;
            TBContext.ProjectFileInfo.ExecuteNonQuery(commandText);
            // For nodes under the 其他内容 parent, the same page is also copied to every depth-1 row
            // of NodeType 3 whose page is still 0.
            if (tempNode.Parent != null && tempNode.Parent.Text == "其他内容")
            {
                commandText = "update techtreelist set nodepage=" + page + " where Nodetype=3 and nodeDepth=1 and nodePage=0";
                TBContext.ProjectFileInfo.ExecuteNonQuery(commandText);
            }
            ClearPDF(); 
            // Black marks the node as now linked to a file.
            tempNode.ForeColor = Color.Black;
        }

        public override void ConvertToPDF()
        {
            string fileNames = "<files>";
            // RealType is the FileType of the TechPDFFile row with the same FileName, or null when
            // none matches; ordering by ID sets the merge order.
            DataView dv = TBContext.ProjectFileInfo.ExecuteDataView("select *,(select FileType from TechPDFFile where FileName=TechTreeList.FileName) as RealType from TechTreeList  order by ID");
            // Depth-2 nodes without a FileName are only listed in a warning; conversion goes on
            // without them.
            dv.RowFilter = "IsNull(FileName,'')='' and NodeDepth=2";
            if (dv.Count > 0)
            {
                string notExistFileStr = "";
                foreach (DataRowView drv in dv)
                {
                    notExistFileStr += drv["NodeName"].ToString() + "\n";
                }
                MsgBox.ShowWarning("还有以下书签未关联\n" + notExistFileStr);
            }

            int num = 0;
            dv.RowFilter = "NodeDepth=2";
            // dvPre views the same table, so chapter rows at depth 1 and entry rows at depth 2 can
            // be filtered independently.
            DataView dvPre = new DataView(dv.Table);
            dvPre.RowFilter = "NodeDepth=1";
            if (dv.Count > 0)
            {
                // Extracts the first depth-2 entry's stored PDF into currentTemp if no copy
                // exists; with no stored row the file stays absent.
                string filePath = currentTemp + "\\" + dv[0]["FileName"] + ".pdf";
                if (!File.Exists(filePath))
                {
                    DataView dvFile = TBContext.ProjectFileInfo.ExecuteDataView("select pdfFile from TechPDFFile where FileName='" + SqlQuote(dv[0]["FileName"]) + "'");
                    if (dvFile.Count > 0)
                    {
                        File.WriteAllBytes(filePath, ((byte[])dvFile[0][0]));
                    }
                }
                for (int i = 0; i < dvPre.Count; i++)
                {
                    var tmpName = dvPre[i]["NodeName"].ToString();
                    var tmpPage = 0;
                    // Stored pages are 1-based: a positive value is lowered by one, e.g. 5 becomes
                    // 4, while 0 or unparsable text stays 0.
                    int.TryParse(dvPre[i]["NodePage"].ToString(), out tmpPage);
                    if (tmpPage > 0)
                    {
                        tmpPage--;
                    }
                    // A chapter's children are the depth-2 rows sharing its NodeType.
                    dv.RowFilter = "NodeType='" + dvPre[i]["NodeType"] + "' and NodeDepth=2";
                    for (int j = 0; j < dv.Count; j++)
                    {
                        // num counts every child, skipped ones included, so ids follow position
                        // and can have gaps.
                        num++;

                        // Only entries whose TechPDFFile type is "1" are merged; others, including
                        // rows with no matching file, are skipped.
                        if (dv[j]["RealType"].ToString() != "1")
                        {
                            continue;
                        }
                        string filePath1 = currentTemp + "\\" + dv[j]["FileName"] + ".pdf";
                        if (!File.Exists(filePath1))
                        {
                            DataView dvFile = TBContext.ProjectFileInfo.ExecuteDataView("select pdfFile from TechPDFFile where FileName='" + SqlQuote(dv[j]["FileName"]) + "'");
                            if (dvFile.Count == 0)
                            {
                                continue;
                            }
                            File.WriteAllBytes(filePath1, ((byte[])dvFile[0][0]));
                        }

                        var tmpName1 = dv[j]["NodeName"].ToString();
                        tmpPage = 0;
                        int.TryParse(dv[j]["NodePage"].ToString(), out tmpPage);
                        if (tmpPage > 0)
                        {
                            tmpPage--;
                        }


                        fileNames = fileNames + "<file id='" + num + "' bname='" + tmpName1 + "' NodePage='" + tmpPage + "'>" + filePath1 + "</file>";
                    }
                    // A chapter with no children becomes an entry of its own; tmpPage still holds
                    // the chapter's page because the inner loop never ran.
                    if (dv.Count == 0)
                    {
                        num++;

                        fileNames += "<file id='" + num + "' bname='" + tmpName + "' NodePage='" + tmpPage + "'>";
                        var strChapterFileName = currentTemp + "\\" + dvPre[i]["FileName"] + ".pdf";
                        if (!File.Exists(strChapterFileName))
                        {
                            DataView dvFile = TBContext.ProjectFileInfo.ExecuteDataView("select pdfFile from TechPDFFile where FileName='" + SqlQuote(dvPre[i]["FileName"]) + "'");
                            // With no stored PDF the entry is closed empty and the next chapter
                            // follows.
                            if (dvFile.Count == 0)
                            {
                                fileNames += "</file>";
                                continue;
                            }
                            File.WriteAllBytes(strChapterFileName, (byte[])dvFile[0][0]);
                        }
                        fileNames += strChapterFileName + "</file>";


                    }

                }
            }
            else
            {
                // With no depth-2 rows at all, the first depth-0 row is merged alone as entry 1
                // with no NodePage; this needs at least one such row.
                dvPre.RowFilter = "NodeDepth=0";
                string filePath = currentTemp + "\\" + dvPre[0]["FileName"] + ".pdf";
                if (!File.Exists(filePath))
                {
                    DataView dvFile = TBContext.ProjectFileInfo.ExecuteDataView("select pdfFile from TechPDFFile where FileName='" + SqlQuote(dvPre[0]["FileName"]) + "'");
                    if (dvFile.Count > 0)
                    {
                        File.WriteAllBytes(filePath, ((byte[])dvFile[0][0]));
                    }
                }
                fileNames = fileNames + "<file id='1' bname='" + dvPre[0]["NodeName"] + "'>" + filePath + "</file>";
            }
            fileNames = fileNames + "</files>";
            TBContext.FireDoProcess("", 50);
            var localFilePath = TBContext.TemplateTmpPath + OpenNodeName + ".pdf";
            // Any earlier output with the same name is removed before merging into that path.
            FileOpi.Delete(localFilePath);

            var errmsg = MergePdfFiles.MergePDF(localFilePath, fileNames, false, false);
            // A non-empty message from MergePDF means failure; progress is pushed to 100 before
            // the exception is thrown.
            if (!string.IsNullOrEmpty(errmsg))
            {
                TBContext.FireDoProcess("", 100);
                throw new AlvorioMergePDFException(errmsg);
            }
            TBContext.FireDoProcess("", 80);
            // The merged file is stored under OpenNodeName in FileCatalog; progress moves from 50
            // to 80, then to 100.
            TBContext.ProjectFileInfo.SavePDF(OpenNodeName, FileCatalog, localFilePath);
            TBContext.FireDoProcess("保存PDF", 100);
        }
    }
}
