/*
 * A multi-value converter that builds a rotation about a given Point. The angle is the one that
 * turns the bound Vector onto the positive X axis, and the result is wrapped in a TransformGroup.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace solraLor.XB.App.PCB.FloorOpening.View
{
    public class RotateConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null)
            {
                Vector vector = (Vector)values[0];
                Point point = (Point)values[1];
                // The angle is in signed degrees, from vector to (1, 0). For a vector of (0, 1) it
                // is -90.
                double angle = Vector.AngleBetween(vector, new Vector(1, 0));
                // The rotation is centred on the bound point, so that point stays in place.
                RotateTransform rotateTransform = new RotateTransform(angle, point.X, point.Y);

                TransformGroup transformGroup = new TransformGroup();
                transformGroup.Children.Add(rotateTransform);
                return transformGroup;
            }
            return values;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[2] { null, null };
        }
    }
}
