/*
 * Chooses a Visibility from a multi-binding whose first value is a key string and whose later
 * values are flags. Six rabbet dimension keys show or hide a view from one boolean. The
 * "rabbetDetailTab" key shows if either of two booleans is true. Any other key is treated as a
 * count or number and collapses only when it reads "0".
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace solraLor.XB.App.SYVENIA.SYVENIAInsulationWall.Views
{
    public class VisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values!=null)
            {
                // The six dimension branches from here down share the same rule: values[1] is
                // parsed as a boolean, true gives Visible and anything else gives Hidden. Hidden
                // keeps the element's layout space, so these dimensions do not shift neighbouring
                // items when toggled.
                if (values[0].ToString()== "RdViewTopRabbetObliqueWidthDim")
                {
                    bool result = false;
                    // TryParse leaves result false when the text is not "True" or "False" in any
                    // letter case, so an unparseable flag hides the dimension.
                    bool.TryParse(values[1].ToString(), out result);
                    if (result)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Hidden;
                    }
                }
                else if (values[0].ToString() == "RdViewTopRabbetWidthDim")
                {
                    bool result = false;
                    bool.TryParse(values[1].ToString(), out result);
                    if (result)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Hidden;
                    }
                }
                else if (values[0].ToString() == "RdViewTopRabbeDepthDim")
                {
                    bool result = false;
                    bool.TryParse(values[1].ToString(), out result);
                    if (result)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Hidden;
                    }
                }
                else if (values[0].ToString() == "RdViewBottomRabbetObliqueWidthDim")
                {
                    bool result = false;
                    bool.TryParse(values[1].ToString(), out result);
                    if (result)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Hidden;
                    }
                }
                else if (values[0].ToString() == "RdViewBottomRabbetWidthDim")
                {
                    bool result = false;
                    bool.TryParse(values[1].ToString(), out result);
                    if (result)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Hidden;
                    }
                }
                else if (values[0].ToString() == "RdViewBottomRabbeDepthDim")
                {
                    bool result = false;
                    bool.TryParse(values[1].ToString(), out result);
                    if (result)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Hidden;
                    }
                }
                else if (values[0].ToString() == "rabbetDetailTab")
                {
                    bool top = false;
                    bool bottom = false;
                    bool.TryParse(values[1].ToString(), out top);
                    bool.TryParse(values[2].ToString(), out bottom);
                    // Top false and bottom true still gives Visible. Only both false, or both
                    // unparseable, hide the tab.
                    if (top||bottom)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Hidden;
                    }
                }
                else if (values[0].ToString() != "0")
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
                
            }
            else return values;
        }
        /// <summary>
        /// Conversion is one-way; ConvertBack supplies two null entries no matter how many targets
        /// the binding has.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[2];
        }
    }
}
