// Replacement for Clipper 1's enums (ClipperLib): only the values XB calls. Clipper.cs maps them
// on to Clipper2's ClipType, PathType and FillRule.

namespace ClipperLib
{
    /// <summary>
    /// The boolean operation of Clipper.Execute.
    /// </summary>
    public enum ClipType
    {
        ctIntersection,
        ctUnion,
        ctDifference
    }

    /// <summary>
    /// Whether a path is added as subject or as clip.
    /// </summary>
    public enum PolyType
    {
        ptSubject,
        ptClip
    }

    /// <summary>
    /// Which regions count as inside; one rule serves subject and clip alike.
    /// </summary>
    public enum PolyFillType
    {
        pftEvenOdd
    }
}
