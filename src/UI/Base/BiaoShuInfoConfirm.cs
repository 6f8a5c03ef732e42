/*
 * A base dialog for confirming the key bid figures. Subclasses fill KBYLB, and optionally the
 * hidden letter browser, in Load. OK then runs CompareXMJL and checks each figure against the
 * tender letter; only when both checks pass does it replace the TBYiLanBiao rows with KBYLB and
 * close with OK. Every grid column starts read-only, and the CellStateChanged handler lets
 * subclasses open single cells for editing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using AlvorioWinLib.Common;
using TorveRex.Bizlogic;

namespace TorveRex.UI.GenBiaoShu
{
    /// <summary>
    /// The dialog in which the bidder confirms the key bid figures (KBYLB) before the bid XML is
    /// written. The regions fill it in Load.
    /// </summary>
    public abstract class BiaoShuInfoConfirm : Form
    {
        protected DataGridView dataGridView1 = new DataGridView();
        protected WebBrowser webBrowser1 = new WebBrowser();
        /// <summary>
        /// btnOK has no DialogResult, so Enter or a click runs btnOK_Click, and the dialog closes
        /// only when that handler sets OK.
        /// </summary>
        protected Button btnOK = new Button { Text = "确定" };
        protected Button btnCancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel };

        public BiaoShuInfoConfirm()
        {
            Text = "开标一览表确认";
            Size = new Size(350, 300);
            StartPosition = FormStartPosition.Manual;
            dataGridView1.Dock = DockStyle.Fill;
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // Each pair is a data column and its header; the grid binds by DataPropertyName, so
            // the bound data must hold key, value and keyExt.
            foreach (string[] column in new[] { new[] { "key", "名称" }, new[] { "value", "值" }, new[] { "keyExt", "单位" } })
            {
                dataGridView1.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = column[0], HeaderText = column[1], ReadOnly = true });
            }
            dataGridView1.CellStateChanged += dataGridView1_CellStateChanged;
            // The letter browser stays hidden and serves only as the source for GetHtmlValue
            // lookups.
            webBrowser1.Visible = false;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            Controls.Add(dataGridView1);
            Controls.Add(webBrowser1);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            btnOK.Click += btnOK_Click;
            Load += BiaoShuInfoConfirm_Load;
        }

        public TorveRex.Bizlogic.global.TBContext TBContext { get; set; }

        /// <summary>The key figures: key, Type, value, AttributeBeiZhu, keyExt, Attribute.</summary>
        public DataTable KBYLB { get; set; }

        /// <summary>Label of a key figure → the id of its value in the tender letter.</summary>
        protected abstract Dictionary<string, string> GetDictionary();

        protected abstract void BiaoShuInfoConfirm_Load(object sender, EventArgs e);

        /// <summary>Whether the project record agrees with the tender.</summary>
        public abstract bool CompareXMJL();

        /// <summary>
        /// A cell made editable in a read-only column makes the column editable and its other cells
        /// read-only, so that the grid lets that cell alone be edited.
        /// </summary>
        private void dataGridView1_CellStateChanged(object sender, DataGridViewCellStateChangedEventArgs e)
        {
            DataGridViewColumn column = e.Cell.OwningColumn;
            // Returns when the cell has no column, the column is already editable, or the cell is
            // still read-only; once the column is open, later changes in it stop here.
            if (column == null || !column.ReadOnly || e.Cell.ReadOnly)
            {
                return;
            }
            column.ReadOnly = false;
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                if (row.Cells[column.Index] != e.Cell)
                {
                    row.Cells[column.Index].ReadOnly = true;
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Commits any cell still being edited before the figures are read.
            dataGridView1.EndEdit();
            if (!CompareXMJL())
            {
                return;
            }
            // With no letter loaded, the comparison is skipped and the figures are saved as they
            // stand.
            if (webBrowser1.Document != null)
            {
                foreach (KeyValuePair<string, string> item in GetDictionary())
                {
                    string letterValue = ComFunction.GetHtmlValue(webBrowser1.Document, item.Value);
                    foreach (DataRow row in KBYLB.Rows)
                    {
                        // The check compares plain trimmed text, so a figure "100" against letter
                        // text "100.00" is rejected; an empty letter value, or a label with no
                        // matching key row, passes.
                        if (row["key"].ToString() == item.Key && letterValue != "" && row["value"].ToString() != letterValue)
                        {
                            MsgBox.ShowWarning(item.Key + "与投标函中的“" + letterValue + "”不一致，请修改");
                            return;
                        }
                    }
                }
            }
            // All earlier rows are deleted, so afterwards the table holds exactly this dialog's
            // figures, with key stored as mc and keyExt as dw.
            TBContext.ProjectFileInfo.ExecuteNonQuery("delete from TBYiLanBiao");
            foreach (DataRow row in KBYLB.Rows)
            {
                TBContext.ProjectFileInfo.ExecuteNonQuery("insert into TBYiLanBiao(mc,Type,value,AttributeBeiZhu,dw) values(@p0,@p1,@p2,@p3,@p4)",
                    row["key"], row["Type"], row["value"], row["AttributeBeiZhu"], row["keyExt"]);
            }
            // Setting DialogResult closes the modal dialog, and Program then writes kbylb.xml from
            // KBYLB.
            DialogResult = DialogResult.OK;
        }
    }
}
