/*
 * Holds the ProjectInfo fields that ProjectFileInfo copies from the first row, each as text except
 * IsZGYS, which is 1 only for "1".
 */
namespace TorveRex.Bizlogic.Common.Model
{
    /// <summary>
    /// The project's ProjectInfo row.
    /// </summary>
    public class ProjectInfo
    {
        public string GCBH { get; set; }
        public string UseZBTempCode { get; set; }
        public string XMType { get; set; }
        public string BiaoDuanType { get; set; }
        public int IsZGYS { get; set; }
        public string TBDW { get; set; }
        public string DQInfo { get; set; }
    }
}
