/*
 * Decides an element's visibility from multi-binding values whose first item names the element.
 * For six dimension names, the second item is read as a checkbox state. For the rabbet tab, the
 * second and third items are both read, and either being true shows the tab. Any other first value
 * shows the element unless its text is "0", which collapses it. Converting back gives two empty
 * slots.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace solraLor.XB.App.PCF.Views
{
    public class VisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null)
            {
                // Each of the six dimension branches works the same way: the second value's text
                // is parsed as a boolean, true shows the element and anything else hides it.
                if (values[0].ToString() == "RdViewTopRabbetObliqueWidthDim")
                {
                    bool Checked = false;
                    // TryParse sets Checked to false on text it cannot read as True or False (case
                    // ignored), so "1" or an empty string hides the element rather than throwing.
                    Boolean.TryParse(values[1].ToString(), out Checked);
                    if (Checked)
                        return Visibility.Visible;
                    else
                        return Visibility.Hidden;
                }
                else if (values[0].ToString() == "RdViewTopRabbetWidthDim")
                {
                    bool Checked = false;
                    Boolean.TryParse(values[1].ToString(), out Checked);
                    if (Checked)
                        return Visibility.Visible;
                    else
                        return Visibility.Hidden;
                }
                else if (values[0].ToString() == "RdViewTopRabbeDepthDim")
                {
                    bool Checked = false;
                    Boolean.TryParse(values[1].ToString(), out Checked);
                    if (Checked)
                        return Visibility.Visible;
                    else
                        return Visibility.Hidden;
                }
                else if (values[0].ToString() == "RdViewBottomRabbetObliqueWidthDim")
                {
                    bool Checked = false;
                    Boolean.TryParse(values[1].ToString(), out Checked);
                    if (Checked)
                        return Visibility.Visible;
                    else
                        return Visibility.Hidden;
                }
                else if (values[0].ToString() == "RdViewBottomRabbetWidthDim")
                {
                    bool Checked = false;
                    Boolean.TryParse(values[1].ToString(), out Checked);
                    if (Checked)
                        return Visibility.Visible;
                    else
                        return Visibility.Hidden;
                }
                else if (values[0].ToString() == "RdViewBottomRabbeDepthDim")
                {
                    bool Checked = false;
                    Boolean.TryParse(values[1].ToString(), out Checked);
                    if (Checked)
                        return Visibility.Visible;
                    else
                        return Visibility.Hidden;
                }
                //Hide rabbet detail tab control if both isNovaTop & isNovaBottom checkboxes are false
                else if (values[0].ToString() == "rabbetDetailTab")
                {
                    // Needs three bound values: with top "True" and bottom "False" the tab is
                    // shown, and only both false or unparseable hides it.
                    bool isNovaTop = false;
                    bool isNovaBttm = false;
                    Boolean.TryParse(values[1].ToString(), out isNovaTop);
                    Boolean.TryParse(values[2].ToString(), out isNovaBttm);
                    if(isNovaTop || isNovaBttm)
                        return Visibility.Visible;
                    else
                        return Visibility.Hidden;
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
        /// Returns a two-slot array of nulls whatever the value.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[2];
        }
    }
}
