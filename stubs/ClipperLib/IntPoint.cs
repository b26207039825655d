// Replacement for Clipper 1's IntPoint (ClipperLib): only the members XB calls. The clipping
// itself is handed on to Clipper2 (see Clipper.cs).

namespace ClipperLib
{
    /// <summary>
    /// An integer point of a clipping path.
    /// </summary>
    public struct IntPoint
    {
        public long X;
        public long Y;

        public IntPoint(long x, long y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// As in Clipper 1, the fraction is cut off (towards zero), not rounded: 304.8 gives 304.
        /// </summary>
        public IntPoint(double x, double y)
        {
            X = (long)x;
            Y = (long)y;
        }
    }
}
