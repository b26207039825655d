namespace solraLor.XB.DB
{
    /// <summary>
    /// 钢筋类别
    /// </summary>
    public enum RebarType
    {
        /// <summary>
        /// 普通钢筋
        /// </summary>
        Ordinary,
    }
}
