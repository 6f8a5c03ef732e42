using System.Data;
using System.IO;
using TorveRex.Bizlogic.Common.Model;

namespace TorveRex.Bizlogic.global
{
    /// <summary>
    /// A bid project: one SQLite file; the shipped schema (Shipped/Schema.sql) is applied on open.
    /// </summary>
    public class ProjectFileInfo : DBHelper
    {
        private string projectPath;
        private string tmpPath;

        public ProjectFileInfo(string projectPath, string tmpPath) : base(projectPath)
        {
            this.projectPath = Path.GetFullPath(projectPath);
            this.tmpPath = tmpPath;
            ExecuteNonQuery(ReadShipped("Schema.sql"));
            CurrentProject = new ProjectInfo();
            DataView dv = ExecuteDataView("select * from ProjectInfo");
            if (dv.Count > 0)
            {
                CurrentProject.GCBH = dv[0]["GCBH"].ToString();
                CurrentProject.UseZBTempCode = dv[0]["UseZBTempCode"].ToString();
                CurrentProject.XMType = dv[0]["XMType"].ToString();
                CurrentProject.BiaoDuanType = dv[0]["BiaoDuanType"].ToString();
                CurrentProject.IsZGYS = dv[0]["IsZGYS"].ToString() == "1" ? 1 : 0;
                CurrentProject.TBDW = dv[0]["TBDW"].ToString();
                CurrentProject.DQInfo = dv[0]["DQInfo"].ToString();
            }
        }

        public ProjectInfo CurrentProject { get; private set; }

        /// <summary>The tender file, PBZB.xml beside the project file.</summary>
        public string PbzbPath
        {
            get { return Path.Combine(Path.GetDirectoryName(projectPath), "PBZB.xml"); }
        }

        /// <summary>Writes a file's body to the temp folder and returns its path; "" when it has no body.</summary>
        public string GetFile(string fileName, string fileCatalog, bool isHtml)
        {
            DataView dv = ExecuteDataView("select BinFile from TBFileForm where FileName=@p0 and ifnull(FileCatalog,'')=@p1", fileName, fileCatalog);
            byte[] body = dv.Count > 0 ? dv[0][0] as byte[] : null;
            if (body == null || body.Length == 0)
            {
                return "";
            }
            string path = tmpPath + fileName + (isHtml ? ".html" : "");
            File.WriteAllBytes(path, body);
            return path;
        }

        /// <summary>The body of the index-th file of a FileType; null when there is none.</summary>
        public byte[] GetFileByFileType(string fileType, out string fileName, int index)
        {
            DataView dv = ExecuteDataView("select FileName,BinFile from TBFileForm where FileType=@p0 order by rowid", fileType);
            fileName = dv.Count > index ? dv[index][0].ToString() : "";
            return dv.Count > index ? dv[index][1] as byte[] : null;
        }

        /// <summary>Stores a file as the body of a TBFileForm row.</summary>
        public void SavePDF(string fileName, string fileCatalog, string path)
        {
            ExecuteNonQuery("update TBFileForm set BinFile=@p2 where FileName=@p0 and ifnull(FileCatalog,'')=@p1", fileName, fileCatalog, File.ReadAllBytes(path));
        }
    }
}
