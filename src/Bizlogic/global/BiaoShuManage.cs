/*
 * Turns the confirmed key-figure table into kbylb.xml: a KBYLB root with one Item per row,
 * carrying five of the row's columns as attributes.
 */
using System.Data;
using System.IO;
using System.Xml;

namespace TorveRex.Bizlogic.global
{
    /// <summary>
    /// Writes the bid XML files.
    /// </summary>
    public class BiaoShuManage
    {
        /// <summary>
        /// The parameter has the same name as the property, so this. is needed to assign the
        /// property.
        /// </summary>
        public BiaoShuManage(TBContext TBContext)
        {
            this.TBContext = TBContext;
        }

        public TBContext TBContext { get; private set; }

        /// <summary>
        /// Writes xmlPath\kbylb.xml, one element per confirmed key figure, and returns its path.
        /// </summary>
        public virtual string CreatXMLFilesV30(string xmlPath, DataTable KBYLB)
        {
            var doc = new XmlDocument();
            XmlElement root = doc.CreateElement("KBYLB");
            doc.AppendChild(root);
            foreach (DataRow row in KBYLB.Rows)
            {
                XmlElement item = doc.CreateElement("Item");
                // Every row must hold these five columns or the indexer throws; a DBNull value is
                // written as "".
                foreach (string name in new[] { "key", "Type", "value", "AttributeBeiZhu", "keyExt" })
                {
                    item.SetAttribute(name, row[name].ToString());
                }
                root.AppendChild(item);
            }
            // Creating the folder first lets a new output directory work, and an existing
            // kbylb.xml is overwritten.
            Directory.CreateDirectory(xmlPath);
            string path = Path.Combine(xmlPath, "kbylb.xml");
            doc.Save(path);
            return path;
        }
    }
}
