namespace solraLor.XB.DB.PC
{
    /// <summary>
    /// 预制墙（尺寸单位mm）
    /// </summary>
    public class PCQTWall
    {
        /// <summary>
        /// 墙厚
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 左侧伸出长度，出图时X坐标以此为零点
        /// </summary>
        public int LeftSideLength { get; set; }
    }
}
