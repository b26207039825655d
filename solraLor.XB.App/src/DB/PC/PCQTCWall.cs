namespace solraLor.XB.DB.PC
{
    /// <summary>
    /// 有窗填充墙（存于族的扩展数据"PCQTWallData"，尺寸单位mm）
    /// </summary>
    public class PCQTCWall : PCQTWall
    {
        /// <summary>
        /// 窗洞口
        /// </summary>
        public RectangleOpening WindowOpening { get; set; }

        /// <summary>
        /// 所在楼层编号
        /// </summary>
        public int LevelId { get; set; }

        /// <summary>
        /// 输入的层高（文本）
        /// </summary>
        public string Input_Height { get; set; }
    }
}
