/*
 * Builds a WPF Point from a list of bound values, using the selector string in the first slot to
 * choose which later slots to read and how to add them into X and Y. When the values are null,
 * contain an unset value, or the selector matches none of the six cases, the input array itself is
 * returned.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace solraLor.XB.App.PCB.FloorAddedRebar.MultiValueConverter
{
    public class PointStrConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Before the window's data context is set the bound values are unset: nothing is placed.
            if (values != null && Array.IndexOf(values, DependencyProperty.UnsetValue) < 0)
            {
                var whichCombine = values[0].ToString();
                // For leftDim, X is the first parsed offset alone and Y is the double in slot 1
                // plus the second offset.
                if (whichCombine == "leftDim")
                {
                    // This slot must hold a boxed double; until it does, no value is produced.
                    if (!(values[1] is double))
                        return DependencyProperty.UnsetValue;
                    var value = (double)values[1];

                    int v;
                    int num;

                    // A slot that fails to parse leaves its int at 0, so that offset drops out of
                    // the sum.
                    int.TryParse(values[2].ToString(), out v);
                    int.TryParse(values[3].ToString(), out num);

                    return new Point(v, value + num);
                }
                else if (whichCombine == "rightDim")
                {
                    // These casts unbox, so slots 1 and 2 must hold boxed doubles for this case.
                    var value = (double)values[1];
                    var value1 = (double)values[2];

                    int v;
                    int num;

                    int.TryParse(values[3].ToString(), out v);
                    int.TryParse(values[4].ToString(), out num);

                    // rightDim and topDim combine identically: each double is shifted by its
                    // matching offset from slots 3 and 4.
                    return new Point(value + v, value1 + num);
                }
                else if (whichCombine == "topDim")
                {
                    var value = (double)values[1];
                    var value1 = (double)values[2];

                    int v;
                    int num;

                    int.TryParse(values[3].ToString(), out v);
                    int.TryParse(values[4].ToString(), out num);

                    return new Point(value + v, value1 + num);
                }
                else if (whichCombine == "bottomDim")
                {
                    var value = (double)values[1];

                    int v;
                    int num;

                    int.TryParse(values[2].ToString(), out v);
                    int.TryParse(values[3].ToString(), out num);

                    // Y comes only from the second offset, not from any bound double.
                    return new Point(value + v, num);
                }
                else if (whichCombine == "lengthDim")
                {
                    int maxBottomLength;
                    int skt;
                    int elec;

                    int.TryParse(values[1].ToString(), out maxBottomLength);
                    int.TryParse(values[2].ToString(), out skt);
                    int.TryParse(values[3].ToString(), out elec);

                    // Example: maxBottomLength 300, skt 10 and elec 5 give Point(10, 300 + 20 + 2
                    // * 5) = (10, 330).
                    return new Point(skt, maxBottomLength + 20 + 2 * elec);
                }
                else if (whichCombine == "widthDim")
                {
                    int maxleftLength;
                    int temp_skt;
                    int temp_elec;

                    int.TryParse(values[1].ToString(), out maxleftLength);
                    int.TryParse(values[2].ToString(), out temp_skt);
                    int.TryParse(values[3].ToString(), out temp_elec);

                    // Example: maxleftLength 200, temp_skt 10 and temp_elec 5 give Point(2 * 10 +
                    // 200, 5) = (220, 5).
                    return new Point(2 * temp_skt + maxleftLength, temp_elec);
                }
            }
            return values;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back yields a two-element array of nulls, whatever the input.
            return new object[2];
        }
    }
}
