using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Views
{
    /// <summary>
    /// 倾斜角度的计算
    /// </summary>
    public class RotateConverter : IMultiValueConverter
    {
        #region IMultiValueConverter 成员
        /// <summary>
        /// Rotates by the angle from vector to +x about startPoint. The sign follows
        /// Vector.AngleBetween. If the values are not a Vector and a Point, for
        /// example DependencyProperty.UnsetValue during binding setup, UnsetValue is returned.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null)
            {
                if (!(values[0] is Vector) || !(values[1] is Point))
                    return DependencyProperty.UnsetValue;

                //方向向量
                var vector = (Vector)(values[0]);

                //起点
                var startPoint = (Point)(values[1]);
                // AngleBetween returns degrees in the range (-180, 180]. A zero vector gives NaN.
                double angle = Vector.AngleBetween(vector, new Vector(1, 0));
                var rotateTransform = new RotateTransform(angle, startPoint.X, startPoint.Y);

                //将其添加到TransformGroup对象中
                TransformGroup transformGroup = new TransformGroup();
                transformGroup.Children.Add(rotateTransform);
                return transformGroup;
            }
            return values;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[2];
        }
        #endregion
    }
}
