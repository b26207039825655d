namespace solraLor.XB.DB
{
    /// <summary>
    /// 钢筋两侧伸长类型
    /// </summary>
    public enum RebarStretchType
    {
        /// <summary>两侧伸长</summary>
        Both,
        /// <summary>左侧伸长</summary>
        Left,
        /// <summary>右侧伸长</summary>
        Right,
        /// <summary>不伸长</summary>
        None,
    }
}
