namespace solraLor.XB.DB
{
    /// <summary>
    /// 钢筋
    /// </summary>
    public class PCRebar
    {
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
