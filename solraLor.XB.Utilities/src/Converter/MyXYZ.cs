/*
 * Holds plain X/Y/Z doubles, parses a comma-separated point string with each coordinate scaled by
 * 304.8, and converts explicitly to a WPF Point by dropping Z.
 */
using System;
using System.Linq;
using System.Windows;

namespace solraLor.XB.Utilities.Converter
{
    /// <summary>
    /// 不含任何转换的类
    /// </summary>
    public class MyXYZ
    {
        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public static MyXYZ Zero
        {
            get
            {
                return new MyXYZ() { X = 0, Y = 0, Z = 0 };
            }
        }

        /// <summary>
        /// Parentheses are stripped, the text is split on commas and exactly three parts must
        /// result, each parsed and multiplied by 304.8, the factor NumberEx uses between feet and
        /// millimetres; "(1,2,0.5)" gives 304.8, 609.6 and 152.4, and any other part count throws a
        /// bare Exception.
        /// </summary>
        public static MyXYZ FormString(string value)
        {
            string strValue = value;
            if (value.Contains("("))
            {
                strValue = value.Replace("(", "").Replace(")", "");
            }
            string[] xyz = strValue.Split(',');
            if (xyz.Count() == 3)
            {
                double x = double.Parse(xyz[0]);
                double y = double.Parse(xyz[1]);
                double z = double.Parse(xyz[2]);
                return new MyXYZ { X = x * 304.8, Y = y * 304.8, Z = z * 304.8 };
            }
            throw new Exception();
        }

        public static explicit operator Point(MyXYZ xyz)
        {
            return new Point(xyz.X, xyz.Y);
        }
    }
}
