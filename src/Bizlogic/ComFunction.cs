using System.IO;
using System.Linq;
using System.Xml;
using TorveRex.Bizlogic.Common;

namespace TorveRex.Bizlogic
{
    public static class ComFunction
    {
        /// <summary>An input's value, else the element's text; "" when there is no such element.</summary>
        public static string GetHtmlValue(HtmlDocument document, string id)
        {
            HtmlElement element = document.GetElementById(id);
            if (element == null)
            {
                return "";
            }
            string value = element.GetAttribute("value");
            return (value != "" ? value : element.InnerText).Trim();
        }

        /// <summary>True when both bodies are the same.</summary>
        public static bool ComparyBinFile(byte[] first, byte[] second)
        {
            return (first ?? new byte[0]).SequenceEqual(second ?? new byte[0]);
        }

        /// <summary>True when the two files differ; a missing file counts as empty.</summary>
        public static bool CompareXML2(string first, string second)
        {
            return FileOpi.HashFile(first) != FileOpi.HashFile(second);
        }

        public static string GetSMJFilePath(string outPath, string pbzbXml, string fileCatalog)
        {
            return WritePart(outPath, pbzbXml, "SMJ", fileCatalog);
        }

        public static string GetHWQDFilePath(string outPath, string pbzbXml)
        {
            return WritePart(outPath, pbzbXml, "HWQD", null);
        }

        public static string GetKBInfoFilePath(string outPath, string pbzbXml)
        {
            return WritePart(outPath, pbzbXml, "kbylb", null);
        }

        public static string GetTechFilePath(string outPath, string pbzbXml)
        {
            return WritePart(outPath, pbzbXml, "techPDF", null);
        }

        /// <summary>
        /// Writes a part of the first section of a package to outPath and returns outPath;
        /// "NoNode" when the section has no such part.
        /// </summary>
        private static string WritePart(string outPath, string pbzbXml, string tag, string fileCatalog)
        {
            var doc = new XmlDocument();
            doc.Load(pbzbXml);
            foreach (XmlElement part in doc.DocumentElement.SelectNodes("BiaoDuan[1]/" + tag))
            {
                if (fileCatalog == null || part.GetAttribute("FileCatalog") == fileCatalog)
                {
                    File.WriteAllText(outPath, part.OuterXml);
                    return outPath;
                }
            }
            return "NoNode";
        }
    }
}
