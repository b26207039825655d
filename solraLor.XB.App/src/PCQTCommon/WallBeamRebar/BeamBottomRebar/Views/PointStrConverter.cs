/*
 * Acts as a WPF multi-value converter that turns a dimension name and a beam bottom-rebar shape
 * from a multi-binding into that dimension's start point.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar.Shapes;

namespace solraLor.XB.App.PCQTCommon.WallBeamRebar.BeamBottomRebar.Views
{
    /// <summary>
    /// 侧面中BeamMiddleRebar的转换器没有键的标注的起点（与侧面图形同一坐标）：values[0]为标注名，values[1]为侧面的底筋图形，
    /// 其后为其视图模型、设置与左距，改动时重算
    /// </summary>
    public class PointStrConverter : IMultiValueConverter
    {
        #region IMultiValueConverter 成员
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two values, or a second value that is not a BeamBottomRebarShape, leaves
            // shape null and yields Point (0,0).
            var shape = values != null && values.Length > 1 ? values[1] as BeamBottomRebarShape : null;
            return shape == null ? new Point() : shape.DimensionStart(values[0].ToString());
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Returns two null entries whatever value comes back.
            return new object[2];
        }
        #endregion
    }
}
