/*
 * Checks the arguments, builds the regional TBContext, opens the project and runs one of three
 * modes. The confirm mode shows the key-figure dialog and prints the path of the kbylb.xml it
 * writes. The dy mode shows the clarification comparison and prints each file marked for change,
 * and the tech mode hosts the technical-manual editor in a plain window. The exit code is 2 for
 * too few arguments, 1 when the context reports that the dongle is needed, and 0 otherwise.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TorveRex.Bizlogic.MinCode;

namespace TorveRex
{
    /// <summary>
    /// The host's part: opens a project and starts one of the regional windows.
    /// TorveRex.exe PROJECT.db confirm OUTDIR | PROJECT.db dy CLARIFICATION.xml | PROJECT.db tech
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// WinForms dialogs and the WebBrowser control need a single-threaded apartment.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            // The confirm and dy modes also read args[2], the output folder or the clarification
            // file.
            if (args.Length < 2)
            {
                Console.WriteLine("用法: TorveRex.exe 项目文件 confirm 输出目录 | dy 答疑文件 | tech");
                return 2;
            }
            var ctx = new Bizlogic.株洲.TBContext();
            if (ctx.IsNeedDog())
            {
                Console.WriteLine("未检测到加密锁，程序不能启动");
                return 1;
            }
            // OpenProject has to come first, because it creates the temp folder, BasicDB and
            // ProjectFileInfo that every form reads through ctx.
            ctx.OpenProject(args[0]);
            ctx.DoProcess += (text, percent) => Console.WriteLine(percent + "% " + text);
            Application.EnableVisualStyles();
            if (args[1] == "confirm")
            {
                var form = new UI.ObraRex.BiaoShuInfoConfirm { TBContext = ctx };
                if (form.ShowDialog() == DialogResult.OK)
                {
                    Console.WriteLine(new Bizlogic.株洲.BiaoShuManage(ctx).CreatXMLFilesV30(args[2], form.KBYLB));
                }
            }
            else if (args[1] == "dy")
            {
                var form = new UI.ObraRex.DYFileCompare { TBContext = ctx, dyFileInfo = Bizlogic.global.ZBFileInfo.CreateFormPBZB(ctx, args[2]) };
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // NeedChange is matched as the text 'True', so a file is printed only when the
                    // form stored that exact value.
                    foreach (DataRow row in form.tbfilelst.Select("NeedChange='True'"))
                    {
                        Console.WriteLine(row["FileCatalog"] + "\t" + row["RealName"] + "\t" + row["ChangeDesc"]);
                    }
                }
            }
            else if (args[1] == "tech")
            {
                DataView node = ctx.ProjectFileInfo.ExecuteDataView("select FileName,FileCatalog from TBFileForm where DisplayType=37");
                // Picks the first type in that assembly tagged TBUIAttribute with DisplayType
                // "37", matching the TBFileForm row just read; node[0] assumes that row exists.
                Type type = typeof(UI.ObraRex.TechManualMake2).Assembly.GetTypes().First(t => t.GetCustomAttributes(typeof(TBUIAttribute), false).Cast<TBUIAttribute>().Any(a => a.DisplayType == "37"));
                var tech = (UI.Tech.TechManualMake)Activator.CreateInstance(type);
                tech.TBContext = ctx;
                tech.OpenNodeName = node[0]["FileName"].ToString();
                tech.FileCatalog = node[0]["FileCatalog"].ToString();
                tech.Dock = DockStyle.Fill;
                var window = new Form { Text = tech.OpenNodeName, Size = new System.Drawing.Size(900, 600) };
                window.Controls.Add(tech);
                // ShowLoad runs before the message loop starts, so the outline and file list are
                // filled when the window first appears.
                tech.ShowLoad();
                Application.Run(window);
            }
            return 0;
        }
    }
}
