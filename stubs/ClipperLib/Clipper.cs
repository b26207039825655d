// Replacement for Clipper 1's Clipper class (ClipperLib): only the members XB calls. It keeps the
// paths it is given and hands each Execute on to Clipper2's Clipper64.

using System;
using System.Collections.Generic;
using Clipper2Lib;

namespace ClipperLib
{
    /// <summary>
    /// Boolean operations on closed integer polygons. Paths stay added across Execute calls, as in
    /// Clipper 1.
    /// </summary>
    public class Clipper
    {
        private readonly List<List<IntPoint>> _subjects = new List<List<IntPoint>>();
        private readonly List<List<IntPoint>> _clips = new List<List<IntPoint>>();

        /// <summary>
        /// Adds one closed path. Repeated consecutive points (and a last point equal to the first)
        /// are dropped; a path left with fewer than 3 points is not added and false is returned.
        /// Open paths are not supported here.
        /// </summary>
        public bool AddPath(List<IntPoint> path, PolyType polyType, bool closed)
        {
            if (!closed)
            {
                throw new NotSupportedException("ClipperLib replacement: only closed paths are supported.");
            }
            List<IntPoint> cleaned = Clean(path);
            if (cleaned.Count < 3)
            {
                return false;
            }
            if (polyType == PolyType.ptSubject)
            {
                _subjects.Add(cleaned);
            }
            else
            {
                _clips.Add(cleaned);
            }
            return true;
        }

        /// <summary>
        /// Adds each path as AddPath does; true when at least one was added.
        /// </summary>
        public bool AddPaths(List<List<IntPoint>> paths, PolyType polyType, bool closed)
        {
            bool result = false;
            foreach (List<IntPoint> path in paths)
            {
                if (AddPath(path, polyType, closed))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Clears solution and fills it with the closed polygons of the operation. As in Clipper 1,
        /// collinear vertices are removed and outer polygons come back with positive area, holes
        /// with negative area.
        /// </summary>
        public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType fillType = PolyFillType.pftEvenOdd)
        {
            Clipper64 clipper = new Clipper64();
            clipper.PreserveCollinear = false;
            foreach (List<IntPoint> path in _subjects)
            {
                clipper.AddSubject(ToPath64(path));
            }
            foreach (List<IntPoint> path in _clips)
            {
                clipper.AddClip(ToPath64(path));
            }

            Paths64 closed = new Paths64();
            bool succeeded = clipper.Execute(ToClipType(clipType), ToFillRule(fillType), closed);
            solution.Clear();
            if (!succeeded)
            {
                return false;
            }
            foreach (Path64 path in closed)
            {
                List<IntPoint> result = new List<IntPoint>(path.Count);
                foreach (Point64 point in path)
                {
                    result.Add(new IntPoint(point.X, point.Y));
                }
                solution.Add(result);
            }
            return true;
        }

        private static List<IntPoint> Clean(List<IntPoint> path)
        {
            List<IntPoint> cleaned = new List<IntPoint>(path.Count);
            foreach (IntPoint point in path)
            {
                if (cleaned.Count == 0 || !SamePoint(cleaned[cleaned.Count - 1], point))
                {
                    cleaned.Add(point);
                }
            }
            while (cleaned.Count > 1 && SamePoint(cleaned[0], cleaned[cleaned.Count - 1]))
            {
                cleaned.RemoveAt(cleaned.Count - 1);
            }
            return cleaned;
        }

        private static bool SamePoint(IntPoint a, IntPoint b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        private static Path64 ToPath64(List<IntPoint> path)
        {
            Path64 result = new Path64(path.Count);
            foreach (IntPoint point in path)
            {
                result.Add(new Point64(point.X, point.Y));
            }
            return result;
        }

        private static Clipper2Lib.ClipType ToClipType(ClipType clipType)
        {
            switch (clipType)
            {
                case ClipType.ctIntersection:
                    return Clipper2Lib.ClipType.Intersection;
                case ClipType.ctUnion:
                    return Clipper2Lib.ClipType.Union;
                case ClipType.ctDifference:
                    return Clipper2Lib.ClipType.Difference;
                default:
                    throw new ArgumentOutOfRangeException(nameof(clipType));
            }
        }

        private static FillRule ToFillRule(PolyFillType fillType)
        {
            switch (fillType)
            {
                case PolyFillType.pftEvenOdd:
                    return FillRule.EvenOdd;
                default:
                    throw new ArgumentOutOfRangeException(nameof(fillType));
            }
        }
    }
}
