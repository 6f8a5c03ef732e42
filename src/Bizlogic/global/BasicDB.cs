using System.Data;

namespace TorveRex.Bizlogic.global
{
    /// <summary>
    /// The shipped configuration (Shipped/BasicDB.sql), loaded into an in-memory database.
    /// </summary>
    public class BasicDB : DBHelper
    {
        public BasicDB() : base(":memory:")
        {
            ExecuteNonQuery(ReadShipped("BasicDB.sql"));
        }

        /// <summary>
        /// The key figures to confirm for a region and a section type (or template code) and project type.
        /// </summary>
        public DataView GetKaiBiaoInfo(string area, string dqInfo, string biaoDuanType, string xmType)
        {
            return ExecuteDataView("select KeyName,Attribute,AtrrPath,keyExt,KeyType from KaiBiaoInfo where Area=@p0 and (DQInfo=@p1 or DQInfo='') and BiaoDuanType=@p2 and XMType=@p3 order by ID",
                area, dqInfo ?? "", biaoDuanType, xmType);
        }

        public string Bid_CAType
        {
            get { return GetSetting("Bid_CAType"); }
        }

        public string Bid_KeyType
        {
            get { return GetSetting("Bid_KeyType"); }
        }

        private string GetSetting(string name)
        {
            return ExecuteDataView("select Value from Setting where Name=@p0", name)[0][0].ToString();
        }
    }
}
