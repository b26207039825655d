namespace solraLor.XB.DB
{
    /// <summary>
    /// 锚固板
    /// </summary>
    public class AnchorSlab
    {
        /// <summary>
        /// 元素ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 外径（mm）
        /// </summary>
        public int OutDiameter { get; set; }

        /// <summary>
        /// 定位点（英尺）
        /// </summary>
        public DbXYZ Location { get; set; }
    }
}
