namespace solraLor.XB.DB
{
    /// <summary>
    /// 洞口
    /// </summary>
    public class Opening
    {
        /// <summary>
        /// 元素ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 洞口定位点（英尺）
        /// </summary>
        public DbXYZ Location { get; set; }
    }

    /// <summary>
    /// 矩形洞口，俯视图中从(Left, Bottom)起沿X取Length、沿Y取Width（mm，原点为板左下角）
    /// </summary>
    public class RectangleOpening : Opening
    {
        /// <summary>
        /// 距板左边距离（mm）
        /// </summary>
        public int Left { get; set; }

        /// <summary>
        /// 距板下边距离（mm）
        /// </summary>
        public int Bottom { get; set; }

        /// <summary>
        /// 沿X方向的长度（mm）
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 沿Y方向的宽度（mm）
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 板角缺口所在的角，None为板内洞口
        /// </summary>
        public OpeningPosition Position { get; set; }
    }

    /// <summary>
    /// 圆形洞口，外切正方形的左下角为(Left, Bottom)（mm，原点为板左下角）
    /// </summary>
    public class CircleOpening : Opening
    {
        /// <summary>
        /// 圆左缘距板左边距离（mm）
        /// </summary>
        public int Left { get; set; }

        /// <summary>
        /// 圆下缘距板下边距离（mm）
        /// </summary>
        public int Bottom { get; set; }

        /// <summary>
        /// 半径（mm）
        /// </summary>
        public int Radius { get; set; }
    }
}
