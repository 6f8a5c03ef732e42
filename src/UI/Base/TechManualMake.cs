/*
 * A base editor for the technical manual. ShowLoad builds the outline from TechTreeList and lists
 * the TechPDFFile entries; selecting an entry writes its PDF into the Tech temp folder and shows
 * it, and the convert button calls the subclass's ConvertToPDF. Subclasses supply bookmarking and
 * merging, while ClearPDF removes the merged PDF stored on the OpenNodeName row. ShowLoad has to
 * run before any file is selected, because it sets currentTemp.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AlvorioWinLib.Common;
using AlvorioWinLib.WinForm;

namespace TorveRex.UI.Tech
{
    /// <summary>
    /// The technical manual editor: the outline (TechTreeList), the PDF files (TechPDFFile) and a
    /// viewer; bookmarks link outline nodes to file pages, and the regions merge the PDF.
    /// </summary>
    public abstract class TechManualMake : UserControl
    {
        /// <summary>
        /// With HideSelection off, the selected node stays highlighted while the file list or the
        /// viewer has focus.
        /// </summary>
        protected TreeView TechTree = new TreeView { Dock = DockStyle.Left, Width = 240, HideSelection = false };
        protected ListBox fileList = new ListBox { Dock = DockStyle.Left, Width = 160 };
        /// <summary>
        /// Created on the first file selection, not in the constructor.
        /// </summary>
        protected FileShowCtl fileShowCtl;
        protected Button btnConvert = new Button { Text = "生成PDF", AutoSize = true };
        protected Button epBtnPF = new Button { Text = "评分点", AutoSize = true };

        /// <summary>The FileName of the file shown in fileShowCtl.</summary>
        protected string CurrentName;

        /// <summary>The folder the PDF files are written to.</summary>
        protected string currentTemp;

        public TechManualMake()
        {
            var menu = new ContextMenuStrip();
            menu.Items.Add("添加书签", null, menuItemAddBookMark_Click);
            TechTree.ContextMenuStrip = menu;
            fileList.SelectedIndexChanged += fileList_SelectedIndexChanged;
            btnConvert.Click += btnConvert_Click;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34 };
            buttons.Controls.Add(btnConvert);
            buttons.Controls.Add(epBtnPF);
            // Controls added later dock first: the buttons go across the top, TechTree to the far
            // left and fileList beside it; the viewer is added afterwards.
            Controls.Add(fileList);
            Controls.Add(TechTree);
            Controls.Add(buttons);
        }

        public TorveRex.Bizlogic.global.TBContext TBContext { get; set; }

        /// <summary>The TBFileForm row that receives the merged PDF.</summary>
        public string OpenNodeName { get; set; }

        public string FileCatalog { get; set; }

        protected abstract void menuItemAddBookMark_Click(object sender, EventArgs e);

        public abstract void ConvertToPDF();

        /// <summary>Fills the outline (unlinked nodes red) and the list of files.</summary>
        public virtual void ShowLoad()
        {
            // TemplateTmpPath ends in a separator, so this folder path has none and the file paths
            // add "\\" themselves.
            currentTemp = TBContext.TemplateTmpPath + "Tech";
            Directory.CreateDirectory(currentTemp);
            TechTree.Nodes.Clear();
            // Depth-1 rows attach to the latest depth-0 node, or to the tree root if no depth-0
            // row has come yet.
            TreeNodeCollection chapterParent = TechTree.Nodes;
            var chapters = new Dictionary<string, TreeNode>();
            foreach (DataRowView row in TBContext.ProjectFileInfo.ExecuteDataView("select ID,NodeName,FileName,NodeType,NodeDepth from TechTreeList order by ID"))
            {
                var node = new TreeNode(row["NodeName"].ToString()) { Tag = row["ID"] };
                node.ForeColor = row["FileName"].ToString() == "" ? Color.Red : Color.Black;
                string nodeType = row["NodeType"].ToString();
                if (row["NodeDepth"].ToString() == "0")
                {
                    TechTree.Nodes.Add(node);
                    chapterParent = node.Nodes;
                }
                else if (row["NodeDepth"].ToString() == "1")
                {
                    chapterParent.Add(node);
                    // A later depth-1 row of the same NodeType replaces this entry, so deeper rows
                    // join the most recent one.
                    chapters[nodeType] = node;
                }
                else
                {
                    // Rows (1, depth 0), (2, depth 1, type A) and (3, depth 2, type A) put 3 under
                    // 2 and 2 under 1; a deeper row whose NodeType has no earlier depth-1 row
                    // makes this lookup throw.
                    chapters[nodeType].Nodes.Add(node);
                }
            }
            TechTree.ExpandAll();
            fileList.Items.Clear();
            foreach (DataRowView row in TBContext.ProjectFileInfo.ExecuteDataView("select FileName from TechPDFFile"))
            {
                fileList.Items.Add(row["FileName"].ToString());
            }
        }

        /// <summary>Drops the merged PDF saved for the open node, which no longer matches the outline.</summary>
        public void ClearPDF()
        {
            // A null FileCatalog is passed as "", which matches ifnull(FileCatalog,'') for rows
            // stored with NULL.
            TBContext.ProjectFileInfo.ExecuteNonQuery("update TBFileForm set BinFile=null where FileName=@p0 and ifnull(FileCatalog,'')=@p1", OpenNodeName, FileCatalog ?? "");
        }

        private void fileList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (fileList.SelectedItem == null)
            {
                return;
            }
            CurrentName = fileList.SelectedItem.ToString();
            // Overwrites any earlier copy of the same name; the cast needs the row to exist and
            // pdfFile to be non-null.
            string path = currentTemp + "\\" + CurrentName + ".pdf";
            File.WriteAllBytes(path, (byte[])TBContext.ProjectFileInfo.ExecuteDataView("select pdfFile from TechPDFFile where FileName=@p0", CurrentName)[0][0]);
            if (fileShowCtl == null)
            {
                fileShowCtl = new FileShowCtl { Dock = DockStyle.Fill };
                Controls.Add(fileShowCtl);
                // BringToFront makes the viewer dock last, so its Fill takes the space left beside
                // the two lists.
                fileShowCtl.BringToFront();
            }
            fileShowCtl.ShowFile(path, true);
        }

        private void btnConvert_Click(object sender, EventArgs e)
        {
            try
            {
                ConvertToPDF();
            }
            catch (AlvorioMergePDFException ex)
            {
                MsgBox.ShowWarning(ex.Message);
            }
        }
    }
}
