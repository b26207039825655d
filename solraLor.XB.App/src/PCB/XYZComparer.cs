/*
 * Sorts points by Y, then by X when their Y values differ by less than 0.000001; Z is ignored.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace solraLor.XB.App.PCB
{
    public class XYZComparer : IComparer<XYZ>
    {
        public int Compare(XYZ x, XYZ y)
        {
            if (Math.Abs(x.Y - y.Y) < 0.000001)
            {
                return x.X.CompareTo(y.X);
            }
            else
            {
                return x.Y.CompareTo(y.Y);
            }
        }
    }
}
