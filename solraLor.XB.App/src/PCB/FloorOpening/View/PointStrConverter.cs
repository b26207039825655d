/*
 * A multi-value converter that turns a status tag and related values into a Point used to place an
 * element. values[0] selects the case. "leftDim" gives x = 0 and y = the opening minimum Y plus
 * half the rectangle Width, or the circle radius. "topDim" gives y = 0 and x = the opening minimum
 * X plus half the rectangle Length, or the radius. "lengthDim" offsets an integer by 100 on Y. Any
 * other tag offsets it by 50 on X.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using solraLor.XB.App.PCB.FloorOpening.ViewModel;

namespace solraLor.XB.App.PCB.FloorOpening.View
{
    public class PointStrConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Before the window's data context is set the bound values are unset: nothing is placed.
            if (values != null && Array.IndexOf(values, DependencyProperty.UnsetValue) < 0)
            {
                string status = values[0].ToString();
                if (status == "leftDim")
                {
                    double topBuildingMinY = (double)values[1];
                    double topOpenMinY = (double)values[2];

                    RectangleOpeningSize rectangleOpeningSize = values[3] as RectangleOpeningSize;
                    CircleOpeningSize circleOpeningSize = values[4] as CircleOpeningSize;
                    ShapeType shapeType = (ShapeType)values[5];
                    Vector vector = (Vector)values[6];

                    double yOffset = 0;
                    if (shapeType == ShapeType.Rectangle)
                    {
                        // A rectangle Width of 200 gives an offset of 100. With topOpenMinY at 50,
                        // the result is (0, 150).
                        yOffset = rectangleOpeningSize.Width / 2;
                    }
                    else if (shapeType == ShapeType.Circle)
                    {
                        yOffset = circleOpeningSize.Radius;
                    }

                    return new Point(0, topOpenMinY + yOffset);
                }
                else if (status == "topDim")
                {
                    double leftBuildingMinX = (double)values[1];
                    double leftOpenMinX = (double)values[2];

                    RectangleOpeningSize rectangleOpeningSize = values[3] as RectangleOpeningSize;
                    CircleOpeningSize circleOpeningSize = values[4] as CircleOpeningSize;
                    ShapeType shapeType = (ShapeType)values[5];
                    Vector vector = (Vector)values[6];

                    double xOffset = 0;
                    if (shapeType == ShapeType.Rectangle)
                    {
                        xOffset = rectangleOpeningSize.Length / 2;
                    }
                    else if (shapeType == ShapeType.Circle)
                    {
                        xOffset = circleOpeningSize.Radius;
                    }

                    // As in the left case, the X here starts from the opening minimum
                    // leftOpenMinX.
                    return new Point(leftOpenMinX + xOffset, 0);
                }
                else if (status == "lengthDim")
                {
                    // TryParse leaves 0 on failure, so a value such as "12.5" gives (0, 100).
                    int.TryParse(values[1].ToString(), out int yOffset);
                    return new Point(0, yOffset + 100);
                }
                else
                {
                    // Any status other than the three tags reaches this branch.
                    int.TryParse(values[1].ToString(), out int xOffset);
                    return new Point(xOffset + 50, 0);
                }
            }

            // When values are unset, the input array itself is returned.
            return values;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[2] { null, null };
        }
    }
}
