/*
 * Holds a 3D point, storing each coordinate as the MmToFeet conversion of its input.
 */
using solraLor.XB.Utilities.Extension;

namespace solraLor.XB.App.SYVENIA.SYVENIAInsulationWall
{
    public class MyPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        /// <summary>
        /// Setting X, Y or Z later skips this conversion.
        /// </summary>
        public MyPoint(double x, double y, double z)
        {
            X = x.MmToFeet();
            Y = y.MmToFeet();
            Z = z.MmToFeet();
        }
    }
}
