/*
 * Builds, from a bound direction vector and pivot point, a transform that rotates by the vector's
 * angle around that pivot; converting back gives two empty slots.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;

namespace solraLor.XB.App.PCF.Views
{
    public class RotateConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null)
            {
                // values[0] must be a Vector and values[1] a Point, or these casts throw.
                Vector vec = (Vector)values[0];
                Point p = (Point)values[1];
                // Signed angle in degrees from vec to the positive x axis: for vec (1,1) the cross
                // product is -1 and the dot product 1, giving -45.
                double angle = Vector.AngleBetween(vec, new Vector(1, 0));
                RotateTransform rt = new RotateTransform(angle, p.X, p.Y);
                TransformGroup tg = new TransformGroup();
                tg.Children.Add(rt);
                return tg;
            }
            else return values;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[2];
        }
    }
}
