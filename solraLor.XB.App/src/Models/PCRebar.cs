namespace solraLor.XB.App.Models
{
    /// <summary>
    /// 钢筋
    /// </summary>
    public class PCRebar
    {
        /// <summary>
        /// 钢筋直径
        /// </summary>
        public int Diameter { get; set; }

        /// <summary>
        /// 伸出长度
        /// </summary>
        public int ExtendedLength0 { get; set; }

        /// <summary>
        /// 伸出长度
        /// </summary>
        public int ExtendedLength1 { get; set; }
    }

    /// <summary>
    /// 边槽定位
    /// </summary>
    public class PCWallGroove
    {
        /// <summary>
        /// 预留槽宽
        /// </summary>
        public int OutWidth { get; set; }

        /// <summary>
        /// 预留槽高
        /// </summary>
        public int OutHigth { get; set; }

        /// <summary>
        /// 槽深
        /// </summary>
        public int Depth { get; set; }

        /// <summary>
        /// 斜边宽
        /// </summary>
        public int ObliqueWidth { get; set; }

        /// <summary>
        /// 预留槽间距
        /// </summary>
        public string SpacingDistance { get; set; }

        /// <summary>
        /// 距墙底距离
        /// </summary>
        public int DistanceToWallBottom { get; set; }
    }

    /// <summary>
    /// 墙横向钢筋
    /// </summary>
    public class PCWallHorizontalRebar : PCRebar
    {
        /// <summary>
        /// 加密区长度
        /// </summary>
        public int DenseLength { get; set; }

        /// <summary>
        /// 加密区间距
        /// </summary>
        public int DenseSpacing { get; set; }

        /// <summary>
        /// 非加密区长度
        /// </summary>
        public int NotDenseLength { get; set; }

        /// <summary>
        /// 非加密区间距
        /// </summary>
        public int NotDenseSpacing { get; set; }
    }

    /// <summary>
    /// 墙预留套管
    /// </summary>
    public class PCWallSleeve
    {
        /// <summary>
        /// 预留套管间距
        /// </summary>
        public int SleeveSpacing { get; set; }

        /// <summary>
        /// 套管高度位置
        /// </summary>
        public int SleeveHeight { get; set; }

        /// <summary>
        /// 套管外径
        /// </summary>
        public int SleeveOutDiamter { get; set; }
 
        /// <summary>
        /// 套管模型
        /// </summary>
        public string ModelNumber { get; set; }
    }

    /// <summary>
    /// 墙纵向钢筋
    /// </summary>
    public class PCWallVerticalRebar : PCRebar
    {
        /// <summary>
        /// 距楼板顶(底)面距离
        /// </summary>
        public int DistanceToFloorEdge { get; set; }
    }

}
