namespace solraLor.XB.DB
{
    /// <summary>
    /// 预埋线盒
    /// </summary>
    public class ElectricalBox
    {
        /// <summary>
        /// 定位点（英尺）
        /// </summary>
        public DbXYZ Location { get; set; }
    }
}
