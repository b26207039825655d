namespace solraLor.XB.DB
{
    /// <summary>
    /// 矩形洞口所在的板角
    /// </summary>
    public enum OpeningPosition
    {
        /// <summary>不在板角（板内洞口）</summary>
        None,
        /// <summary>左上角</summary>
        LeftTop,
        /// <summary>左下角</summary>
        LeftBottom,
        /// <summary>右上角</summary>
        RightTop,
        /// <summary>右下角</summary>
        RightBottom,
    }
}
