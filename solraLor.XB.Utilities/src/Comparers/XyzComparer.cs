/*
 * Equality comparer for Revit points that treats two XYZ values as equal when their distance is
 * within the tolerance fixed at construction.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace solraLor.XB.Utilities.Comparers
{
    public class XyzComparer : IEqualityComparer<XYZ>
    {
        private readonly double _tolerance;

        public XyzComparer(double tolerance = 0.00032808398950131233)
        {
            _tolerance = tolerance;
        }

        public bool Equals(XYZ x, XYZ y)
        {
            return x != null && x.DistanceTo(y) <= _tolerance;
        }

        public int GetHashCode(XYZ obj)
        {
            // Every point hashes to 0, so hash sets compare each pair through the distance test.
            return 0;
        }
    }
}
