using System;
using System.Xml;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace TorveRex.Bizlogic.FileBiz
{
    public static class MergePdfFiles
    {
        /// <summary>
        /// Merges the files of &lt;files&gt;&lt;file bname NodePage&gt;path&lt;/file&gt;&lt;/files&gt; in order into
        /// outFile, with one outline entry per file at its first page plus NodePage. Returns "" or
        /// the error. The two flags are not used.
        /// </summary>
        public static string MergePDF(string outFile, string fileXml, bool reserved1, bool reserved2)
        {
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(fileXml);
                using (var output = new PdfDocument())
                {
                    foreach (XmlElement file in doc.DocumentElement.SelectNodes("file"))
                    {
                        if (file.InnerText == "")
                        {
                            continue;
                        }
                        int first = output.PageCount;
                        using (PdfDocument input = PdfReader.Open(file.InnerText, PdfDocumentOpenMode.Import))
                        {
                            foreach (PdfPage page in input.Pages)
                            {
                                output.AddPage(page);
                            }
                        }
                        int nodePage;
                        int.TryParse(file.GetAttribute("NodePage"), out nodePage);
                        output.Outlines.Add(file.GetAttribute("bname"), output.Pages[first + nodePage]);
                    }
                    output.Save(outFile);
                }
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
