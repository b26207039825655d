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
    }
}
