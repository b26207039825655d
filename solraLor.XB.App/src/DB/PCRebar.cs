namespace solraLor.XB.DB
{
    /// <summary>
    /// 钢筋
    /// </summary>
    public class PCRebar
    {
        /// <summary>
        /// 对应族实例的元素ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 钢筋类别
        /// </summary>
        public RebarType RebarType { get; set; }

        /// <summary>
        /// 直径（mm）
        /// </summary>
        public int Diameter { get; set; }

        /// <summary>
        /// 长度（mm），不含弯钩
        /// </summary>
        public int Length { get; set; }
    }
}
