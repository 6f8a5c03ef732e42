/*
 * A base dialog for a clarification package. Subclasses fill tbfilelst in Load, adding rows
 * through AddValueToDT, and show the explanation file in fileShowCtl1. The dialog itself makes no
 * checks: OK closes it, and the caller reads the rows whose NeedChange is 'True'.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using AlvorioWinLib.WinForm;

namespace TorveRex_PlugIn.ViewZBFile
{
    /// <summary>
    /// Shows how a clarification package changes the tender: its explanation file above, the list
    /// of files with their change below. The regions fill it in Load.
    /// </summary>
    public abstract class DYFileCompare : Form
    {
        protected FileShowCtl fileShowCtl1 = new FileShowCtl { Dock = DockStyle.Fill };
        protected DataGridView dataGridView1 = new DataGridView { Dock = DockStyle.Bottom, Height = 260 };
        /// <summary>
        /// Because the button carries DialogResult.OK, it closes the dialog with OK without any
        /// click handler.
        /// </summary>
        protected Button btnOK = new Button { Text = "确定", DialogResult = DialogResult.OK };
        protected Button btnCancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel };

        public DYFileCompare()
        {
            Text = "答疑文件对比";
            Size = new Size(700, 560);
            dataGridView1.ReadOnly = true;
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            foreach (string[] column in new[] { new[] { "FileCatalog", "目录" }, new[] { "RealName", "文件名称" }, new[] { "ChangeDesc", "变化" } })
            {
                dataGridView1.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = column[0], HeaderText = column[1] });
            }
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            // Controls added later dock first, so the buttons take the bottom edge, the grid sits
            // above them and the viewer fills the rest.
            Controls.Add(fileShowCtl1);
            Controls.Add(dataGridView1);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Load += DYFileCompare_Load;
        }

        public TorveRex.Bizlogic.global.TBContext TBContext { get; set; }

        /// <summary>The clarification package.</summary>
        public TorveRex.Bizlogic.global.ZBFileInfo dyFileInfo { get; set; }

        /// <summary>Each file: FileCatalog, RealName, DisplayType, ChangeDesc, NeedChange.</summary>
        public DataTable tbfilelst;

        protected abstract void DYFileCompare_Load(object sender, EventArgs e);

        /// <summary>
        /// The values fill the table's columns in order; passing more values than there are columns
        /// makes Rows.Add throw.
        /// </summary>
        protected void AddValueToDT(DataTable table, params object[] values)
        {
            table.Rows.Add(values);
        }
    }
}
