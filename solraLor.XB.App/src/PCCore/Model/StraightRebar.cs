/*
 * A straight bar given by integer start and end points and a diameter.
 */
using PC.Core.Base;

namespace PC.Core.Model
{
    /// <summary>
    /// 直钢筋
    /// </summary>
    public class StraightRebar
    {
        public Point2i Start { get; set; }

        public Point2i End { get; set; }

        public int Diameter { get; set; }
    }
}
