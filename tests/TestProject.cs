using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TorveRex.Bizlogic.global;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorveRex.Tests
{
    /// <summary>Projects made for a test, opened as the start opens them.</summary>
    internal static class TestProject
    {
        /// <summary>A new project in a folder of its own, filled by the SQL, then opened.</summary>
        public static Bizlogic.株洲.TBContext Open(string sql, params object[] args)
        {
            string folder = Path.Combine(Path.GetTempPath(), "TorveRexTest", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            new ProjectFileInfo(Path.Combine(folder, "p.db"), folder).ExecuteNonQuery(sql, args);
            var ctx = new Bizlogic.株洲.TBContext();
            ctx.OpenProject(Path.Combine(folder, "p.db"));
            return ctx;
        }

        public static string Folder(this TBContext ctx)
        {
            return Path.GetDirectoryName(ctx.ProjectFileInfo.PbzbPath);
        }

        /// <summary>Runs the action, closing each message box it opens; returns how many it opened.</summary>
        public static int CloseMessages(Action action)
        {
            int count = 0;
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    count++;
                    box.Close();
                }
            };
            timer.Start();
            action();
            timer.Stop();
            return count;
        }

        public static T Find<T>(this Control parent) where T : Control
        {
            return parent.Controls.OfType<T>().FirstOrDefault() ?? parent.Controls.Cast<Control>().Select(c => c.Find<T>()).FirstOrDefault(c => c != null);
        }
    }
}
