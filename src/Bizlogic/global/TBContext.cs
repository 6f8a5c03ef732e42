using System;
using System.IO;

namespace TorveRex.Bizlogic.global
{
    /// <summary>
    /// The open project, the shipped configuration and the temp folder; the regions derive from it.
    /// </summary>
    public class TBContext
    {
        public event Action<string, int> DoProcess;

        public ProjectFileInfo ProjectFileInfo { get; private set; }

        public BasicDB BasicDB { get; private set; }

        /// <summary>A temp folder for this session, ending in a separator.</summary>
        public string TemplateTmpPath { get; private set; }

        /// <summary>The region: the last part of the regional class's namespace.</summary>
        public string Area
        {
            get { return GetType().Namespace.Substring(GetType().Namespace.LastIndexOf('.') + 1); }
        }

        public string DQInfo
        {
            get { return ProjectFileInfo.CurrentProject.DQInfo; }
        }

        public string TBDW
        {
            get { return ProjectFileInfo.CurrentProject.TBDW; }
        }

        public virtual bool IsNeedDog()
        {
            return true;
        }

        public void OpenProject(string projectPath)
        {
            TemplateTmpPath = Path.Combine(Path.GetTempPath(), "TorveRex", Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(TemplateTmpPath);
            BasicDB = new BasicDB();
            ProjectFileInfo = new ProjectFileInfo(projectPath, TemplateTmpPath);
        }

        /// <summary>Copies the shipped letter style sheet beside the files written to the temp folder.</summary>
        public void CopyTempCtyle()
        {
            File.WriteAllText(TemplateTmpPath + "TBStyle.css", DBHelper.ReadShipped("TBStyle.css"));
        }

        public void FireDoProcess(string text, int percent)
        {
            if (DoProcess != null)
            {
                DoProcess(text, percent);
            }
        }
    }
}
