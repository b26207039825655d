using System.Collections.Generic;
using PC.Core.Base;

namespace PC.Core.Model
{
    /// <summary>
    /// 一块板：轮廓、底筋、桁架筋与线盒(mm，相对板轮廓左下角)
    /// </summary>
    public class FloorShapeModel
    {
        /// <summary>
        /// 板的属性
        /// </summary>
        public FloorModel OriginModel { get; set; }

        /// <summary>
        /// 板轮廓点
        /// </summary>
        public List<Point2i> FloorShape { get; set; } = new List<Point2i>();

        /// <summary>
        /// 底筋
        /// </summary>
        public List<StraightRebar> straightRebars { get; set; } = new List<StraightRebar>();

        /// <summary>
        /// 桁架筋
        /// </summary>
        public List<TrussRebar> Trusses { get; set; } = new List<TrussRebar>();

        /// <summary>
        /// 86线盒位置
        /// </summary>
        public List<Point2i> ElectricalBoxes { get; set; } = new List<Point2i>();
    }
}
