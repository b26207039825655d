/*
 * A mutable integer 3D point in millimetres that holds only coordinates.
 */
namespace PC.Core.Base
{
    /// <summary>
    /// 整数三维点(mm)
    /// </summary>
    public class Point3i
    {
        public int X { get; set; }

        public int Y { get; set; }

        public int Z { get; set; }
    }
}
