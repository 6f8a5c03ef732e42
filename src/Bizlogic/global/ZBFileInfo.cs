/*
 * Loads a tender or clarification package, reads its BiaoDuanBM and gives it a private folder
 * under the session temp folder. SeparateZBFile must run before any Get…Tender call, because those
 * lists are read back from the ZB\PBZB.xml it writes rather than from the original file. Each list
 * comes back as a DataView with the chosen attributes as text columns and the decoded body as
 * BinFile.
 */
using System;
using System.Data;
using System.IO;
using System.Xml;

namespace TorveRex.Bizlogic.global
{
    /// <summary>
    /// A tender (PBZB.xml) or clarification package: &lt;ZBFile BiaoDuanBM="A★B"&gt; with one
    /// &lt;BiaoDuan&gt; per section code. File bodies are the elements' text in base64.
    /// </summary>
    public class ZBFileInfo
    {
        private string filePath;

        public string BiaoDuanBM { get; private set; }

        /// <summary>The section that is separated.</summary>
        public int MultIndex { get; set; }

        public string TmpPath { get; set; }

        public static ZBFileInfo CreateFormPBZB(TBContext TBContext, string path)
        {
            var info = new ZBFileInfo { filePath = path };
            // TemplateTmpPath already ends in a separator, so this is a GUID-named subfolder with
            // no trailing separator, which is why "\\ZB\\" is added later.
            info.TmpPath = TBContext.TemplateTmpPath + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(info.TmpPath);
            var doc = new XmlDocument();
            doc.Load(path);
            info.BiaoDuanBM = doc.DocumentElement.GetAttribute("BiaoDuanBM");
            return info;
        }

        public void SeparateZBFile()
        {
            SpearetePBZB(filePath);
        }

        /// <summary>
        /// Writes section MultIndex of a package into TmpPath\ZB: PBZB.xml (that section alone),
        /// EcoMain.xml and each ZBFileTender file.
        /// </summary>
        public void SpearetePBZB(string path)
        {
            var doc = new XmlDocument();
            doc.Load(path);
            // MultIndex counts from zero among the BiaoDuan children, so the default 0 takes the
            // first section.
            XmlNode section = doc.DocumentElement.SelectNodes("BiaoDuan")[MultIndex];
            string dir = TmpPath + "\\ZB\\";
            // Clearing the folder first keeps files from an earlier separation out of the result.
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
            Directory.CreateDirectory(dir);
            // The shallow clone keeps the root and its attributes, BiaoDuanBM included, but none
            // of its children; appending the section moves it from the loaded document into this
            // copy.
            XmlNode single = doc.DocumentElement.CloneNode(false);
            single.AppendChild(section);
            File.WriteAllText(dir + "PBZB.xml", single.OuterXml);
            XmlNode ecoMain = section.SelectSingleNode("EcoMain");
            if (ecoMain != null)
            {
                File.WriteAllText(dir + "EcoMain.xml", ecoMain.OuterXml);
            }
            foreach (XmlElement file in section.SelectNodes("ZBFileTender"))
            {
                // Each body is base64 text decoded to bytes and written under its FileName
                // attribute, replacing any file of the same name.
                File.WriteAllBytes(dir + file.GetAttribute("FileName"), Convert.FromBase64String(file.InnerText));
            }
        }

        public DataView GetZBFileTender()
        {
            return GetFileList("ZBFileTender", "FileType", "FileName");
        }

        public DataView GetTBFileTender()
        {
            // Yields FileCatalog, RealName and DisplayType as text, plus BinFile.
            return GetFileList("TBFileTender", "FileCatalog", "RealName", "DisplayType");
        }

        public DataView GetTBFileTenderOther()
        {
            return GetFileList("TBFileTenderOther", "FileCatalog", "RealName");
        }

        /// <summary>The files of one kind in the separated section, with their bodies as BinFile.</summary>
        private DataView GetFileList(string tag, params string[] columns)
        {
            var table = new DataTable();
            foreach (string column in columns)
            {
                table.Columns.Add(column);
            }
            table.Columns.Add("BinFile", typeof(byte[]));
            var doc = new XmlDocument();
            // The separated file holds one BiaoDuan, so "BiaoDuan/" + tag lists only the chosen
            // section's files.
            doc.Load(TmpPath + "\\ZB\\PBZB.xml");
            foreach (XmlElement file in doc.DocumentElement.SelectNodes("BiaoDuan/" + tag))
            {
                DataRow row = table.NewRow();
                foreach (string column in columns)
                {
                    row[column] = file.GetAttribute(column);
                }
                row["BinFile"] = Convert.FromBase64String(file.InnerText);
                table.Rows.Add(row);
            }
            return table.DefaultView;
        }
    }
}
