namespace solraLor.XB.DB
{
    /// <summary>
    /// 钢筋类型：钢筋牌号或钢筋用途
    /// </summary>
    public enum RebarType
    {
        /// <summary>
        /// HRB400钢筋
        /// </summary>
        HRB400,

        /// <summary>
        /// 竖向分布筋
        /// </summary>
        Distribtue_BarsVertical
    }
}
