using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallFamily.Views
{
    public class RotateConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            //第一个参数为图标的方向 第二个参数为图标中间的坐标点 
            //生成一个 根据该方向进行变换的  TransformGroup
            //然后将变换返回即可
            if (values != null)
            {
                // values[0] must be a Vector and values[1] a Point. Anything else, such as an unset
                // value during binding setup, gives UnsetValue, as in the PCQT converter.
                if (!(values[0] is Vector) || !(values[1] is Point))
                    return DependencyProperty.UnsetValue;
                var direction = (Vector)values[0];
                var point = (Point)values[1];
                // AngleBetween from the direction to +X gives degrees with the sign flipped. In
                // WPF the y axis points down, so this turns the marker to face its direction.
                var angle = Vector.AngleBetween(direction, new Vector(1.0, 0.0));

                // Rotates about the marker's centre, so the marker stays in place while it turns.
                RotateTransform rotateTransform = new RotateTransform(angle, point.X, point.Y);
                TransformGroup transfromgroup = new TransformGroup();
                transfromgroup.Children.Add(rotateTransform);
                return transfromgroup;
            }
            return values;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[2];
        }
    }
}
