namespace solraLor.XB.DB
{
    /// <summary>
    /// 锚固板
    /// </summary>
    public class AnchorSlab
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 外径（mm）
        /// </summary>
        public int OutDiameter { get; set; }
    }
}
