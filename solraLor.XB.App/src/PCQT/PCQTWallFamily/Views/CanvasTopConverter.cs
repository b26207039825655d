/*
 * Multi-binding converter that returns a vertical position: the Y of the Point in values[0] plus a
 * number parsed from the text of values[1].
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Views
{
    /// <summary>
    /// 显示坐标轴
    /// </summary>
    public class CanvasTopConverter : IMultiValueConverter
    {
        #region IMultiValueConverter 成员
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null)
            {
                // 起点点位      
                var startpoint = (Point)(values[0]);
                // Text that fails to parse leaves topdim at 0, so the result is just the point's
                // Y. Parsing uses the current culture. Example: Y 200 and "35" give 235.
                var topdim = 0.0;
                double.TryParse(values[1].ToString(),out topdim);
                var top = startpoint.Y + topdim;
                return top;
            }
            // A null array is returned as is, that is, null.
            return values;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[1];
        }
        #endregion
    }
}
