using System.Collections.Generic;
using PC.Core.Base;

namespace PC.Core.Model
{
    /// <summary>
    /// 一根钢筋：直径与中心线(mm)
    /// </summary>
    public class RebarModel
    {
        public int Diameter { get; set; }

        /// <summary>
        /// 距梁底
        /// </summary>
        public int ToBottom { get; set; }

        /// <summary>
        /// 中心线折点
        /// </summary>
        public List<Point3i> CenterLineShape { get; set; } = new List<Point3i>();
    }
}
