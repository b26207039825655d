using System.Collections.Generic;
using PC.Core.Base;

namespace PC.Core.Model
{
    /// <summary>
    /// 一根梁及其钢筋(mm，相对梁的原点，梁沿X向)
    /// </summary>
    public class BeamWithRebarModel
    {
        /// <summary>
        /// 梁的属性
        /// </summary>
        public BeamModel OriginModel { get; set; }

        /// <summary>
        /// 梁在项目中的原点
        /// </summary>
        public Point2i Origin { get; set; }

        /// <summary>
        /// 梁长
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 绕原点的旋转角度(度)
        /// </summary>
        public int Rotation { get; set; }

        /// <summary>
        /// 底筋
        /// </summary>
        public List<BeamBtoRebar> BottomRebars { get; set; } = new List<BeamBtoRebar>();

        /// <summary>
        /// 中部钢筋
        /// </summary>
        public List<BeamMidRebar> MiddleRebars { get; set; } = new List<BeamMidRebar>();

        /// <summary>
        /// 箍筋
        /// </summary>
        public List<BeamHoopRebar> HoopRebars { get; set; } = new List<BeamHoopRebar>();
    }
}
