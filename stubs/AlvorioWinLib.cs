// Stand-in for the vendor's AlvorioWinLib controls library, which cannot be had here:
// message boxes over MessageBox, the merge exception, and a plain file viewer.
using System;
using System.IO;
using System.Windows.Forms;

namespace AlvorioWinLib.Common
{
    public static class MsgBox
    {
        public static bool ShowQuestionYesNo(string text)
        {
            return MessageBox.Show(text, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        public static void ShowWarning(string text)
        {
            MessageBox.Show(text, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    public class AlvorioMergePDFException : Exception
    {
        public AlvorioMergePDFException(string message) : base(message) { }
    }
}

namespace AlvorioWinLib.WinForm
{
    /// <summary>
    /// Stand-in viewer: shows the file's name and a page box; it renders no document.
    /// </summary>
    public class FileShowCtl : UserControl
    {
        private Label lblFile = new Label { Dock = DockStyle.Fill };
        public NumericUpDown PageBox = new NumericUpDown { Dock = DockStyle.Top, Minimum = 1, Maximum = 9999 };

        public FileShowCtl()
        {
            Controls.Add(lblFile);
            Controls.Add(PageBox);
        }

        public void ShowFile(string path, bool readOnly)
        {
            lblFile.Text = Path.GetFileName(path);
            PageBox.Value = 1;
        }

        public int GetVScrollLocation()
        {
            return (int)PageBox.Value;
        }
    }
}
