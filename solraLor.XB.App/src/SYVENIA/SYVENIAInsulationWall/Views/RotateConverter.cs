/*
 * Turns a direction vector and a pivot point into a WPF rotation, so a bound element turns to line
 * up with that direction about the pivot. It works as a multi-binding converter and returns the
 * rotation wrapped in a TransformGroup.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
namespace solraLor.XB.App.SYVENIA.SYVENIAInsulationWall.Views
{    
    public class RotateConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null )
            {
                // The binding must supply a Vector first and a Point second, or these casts throw.
                var vPos = (Vector)values[0];
                var updata = (Point)values[1];
                // Signed angle in degrees from vPos to the x-axis. For example, vPos (0,1) gives
                // -90.
                double angle = Vector.AngleBetween(vPos, new Vector(1, 0));
                RotateTransform srt = new
                RotateTransform(angle, updata.X,updata.Y);
                TransformGroup tg = new TransformGroup();
                tg.Children.Add(srt);
                return tg;
            }
            else return values;
        }
        /// <summary>
        /// Only two null slots come back, so target values are never updated from the view.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[2];
        }
    }
}
