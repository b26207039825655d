/*
 * Multi-binding converter that, selected by the string key in values[0], returns a vertical gap:
 * the third parsed number minus the sum of the first two. The result is returned as a double.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace solraLor.XB.App.PCQT.PCQTWallFamily.Views
{
    public class DoubleConverter : IMultiValueConverter
    {
        #region IMultiValueConverter 成员
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null)
            {
                // Keys other than the two below fall through, and the input array is returned.
                var key = values[0].ToString();
                
                //右视剖面剪力墙顶部总高度
                if (key== "rightViewTotalToLevelHeightDim")
                {
                    //横坐标，默认为（0）
                    var lineBottomOffsetHeight = 0;
                    // int.TryParse sets the out value to 0 on failure, so decimal text such as
                    // "12.5" counts as 0. Example: offset 100, wall 2700 and interval 3000 give
                    // 200.0.
                    int.TryParse(values[1].ToString(), out lineBottomOffsetHeight);

                    //剪力墙的高度，默认为（0）
                    var wallHeight = 0;
                    int.TryParse(values[2].ToString(), out wallHeight);

                    //剪力墙到楼层的垂直距离，默认为（0）
                    var interval = 0;
                    int.TryParse(values[3].ToString(), out interval);

                    return (double)(interval - (lineBottomOffsetHeight + wallHeight));
                }
                
                //正视平面剪力墙顶部总高度
                if (key == "frontViewTotalToLevelTHeightDim")
                {
                    //剪力墙的高度，默认为（0）
                    var wallHeight = 0;
                    // This key reads the wall height first and the offset second, the reverse of
                    // the right-view key; the sum is the same either way.
                    int.TryParse(values[1].ToString(), out wallHeight);

                    //横坐标，默认为（0）
                    var centerOffsetdim = 0;
                    int.TryParse(values[2].ToString(), out centerOffsetdim);

                    //剪力墙到楼层的垂直距离，默认为（0）
                    var interval = 0;
                    int.TryParse(values[3].ToString(), out interval);

                    return (double)(interval - (centerOffsetdim + wallHeight));
                }
            }
            return values;
        }

        /// <summary>
        /// Returns a one-element array holding null; no conversion back is attempted.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[1];
        }

        #endregion
    }
}
