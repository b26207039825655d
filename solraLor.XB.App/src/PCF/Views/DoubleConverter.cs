/*
 * Turns bound values into a single length for a dimension label, choosing the formula by the
 * dimension-type string in values[0]. The other slots are read as integers with int.TryParse, so
 * text that does not parse counts as 0, or are cast to PcWall. Types that match no branch, and a
 * null array, get the values array itself back. ConvertBack returns a one-element array holding
 * null.
 */
using System;
using System.Windows.Data;
using solraLor.XB.App.PCWall;

namespace solraLor.XB.App.PCF.Views
{
    public class DoubleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null)
            {
                // values[0] must be non-null, because ToString is called on it directly.
                string dimType = values[0].ToString();
                if (dimType == "osViewRightDim")
                {
                    int height = 0;
                    int wallThick = 0;
                    int.TryParse(values[1].ToString(), out height);
                    int.TryParse(values[2].ToString(), out wallThick);
                    var wall = values[3] as PcWall;
                    // If slot 3 is not a PcWall, Binding.DoNothing leaves the bound target at its
                    // current value.
                    if (wall == null)
                        return Binding.DoNothing;
                    // The absolute value makes the result independent of sign: wallThick 300,
                    // height 100 and Length 250 give 300 - 100 - 250 = -50, which is returned as
                    // 50.
                    double value = wallThick - height - wall.Length;
                    return Math.Abs(value);
                }
                else if (dimType == "osViewDisTopDim")
                {
                    int wallThick = 0;
                    int heights = 0;
                    int.TryParse(values[1].ToString(), out wallThick);
                    int.TryParse(values[2].ToString(), out heights);
                    var wall = values[3] as PcWall;
                    // With heights 500, BottomOffset 50, wallThick 20 and Height 300 this gives
                    // 500 - (50 - 20) - 300 = 170.
                    double temp = heights - (wall.BottomOffset - wallThick) - wall.Height;
                    return Math.Abs(temp);
                }
                else if (dimType == "osViewDisLevelDim")
                {
                    int wallThick = 0;
                    int heights = 0;
                    var wall = values[1] as PcWall;
                    // A wall with LevelHeight 0 returns 0 before slots 2 and 3 are parsed.
                    if (wall.LevelHeight == 0)
                        return 0d;
                    int.TryParse(values[2].ToString(), out wallThick);
                    int.TryParse(values[3].ToString(), out heights);
                    // No Math.Abs here, so the result can be negative: LevelHeight 100, wallThick
                    // 30 and heights 120 give -50.
                    double temp = wall.LevelHeight - wallThick - heights;
                    return temp;
                }
            }
            return values;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[1];
        }
    }
}
