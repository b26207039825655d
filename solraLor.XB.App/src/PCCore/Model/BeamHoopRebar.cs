using PC.Core.Base;
using PC.Core.Enumeration;

namespace PC.Core.Model
{
    /// <summary>
    /// 梁箍筋
    /// </summary>
    public class BeamHoopRebar
    {
        public HoopRebarType RebarType { get; set; }

        /// <summary>
        /// 位置(mm)
        /// </summary>
        public Point2i Position { get; set; }

        public int Diameter { get; set; }

        /// <summary>
        /// 箍筋外宽
        /// </summary>
        public int ExternalWidth { get; set; }
    }
}
