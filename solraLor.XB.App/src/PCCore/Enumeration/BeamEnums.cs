namespace PC.Core.Enumeration
{
    /// <summary>
    /// 梁类型
    /// </summary>
    public enum BeamType
    {
        /// <summary>平顶梁</summary>
        Normal,
        /// <summary>自保温梁</summary>
        SelfInsulation,
    }

    /// <summary>
    /// 箍筋类型
    /// </summary>
    public enum HoopRebarType
    {
        /// <summary>闭口箍筋</summary>
        Normal,
        /// <summary>开口箍筋</summary>
        SideSpan,
    }

    /// <summary>
    /// 钢筋端部连接方式
    /// </summary>
    public enum RebarConnectType
    {
        /// <summary>无连接(加锚固板)</summary>
        None,
        /// <summary>向上弯折</summary>
        UpBending,
    }

    /// <summary>
    /// 梁中部钢筋类型
    /// </summary>
    public enum BeamMiddleRebarType
    {
        /// <summary>普通</summary>
        Normal,
        /// <summary>强中心(两端直螺纹)</summary>
        StrongCenter,
    }
}
