using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace solraLor.XB.App.PCB.StairModeling.View {

    /// <summary>
    /// Places each named dimension of the stair window on the edge it measures, in the views'
    /// millimetres (X along the stair, Y up, as StairShape and StairTopVeiwShape draw). values[0] is
    /// the dimension's name, then StairLength, StairHeight, StepFloorWidth, StepFloorNumber,
    /// PlatformFloorThickness, StairWidth, PlatformJoinLength and PlatformJoinMode. Bound to a
    /// StartPoint it gives the point; bound to a Vector (the waist thickness) the direction.
    /// </summary>
    public class PointStrConverter : IMultiValueConverter {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            // 窗口设数据上下文前参数未到，不计算
            if(values == null || Array.IndexOf(values, DependencyProperty.UnsetValue) >= 0 || Array.IndexOf(values, null) >= 0)
                return targetType == typeof(Vector) ? (object)new Vector(1, 0) : new Point();
            var v = new double[8];
            for(var i = 1; i < 8; i++)
                double.TryParse(values[i].ToString(), out v[i]);
            double length = v[1], height = v[2], stepWidth = v[3], stepNumber = v[4], platThickness = v[5], width = v[6], joinLength = v[7];
            // 平台板长度与每阶踏步高度，与StairShape相同
            var platLength = (length - stepWidth * stepNumber) * 0.5;
            var stepHeight = (height - platThickness) / (stepNumber + 1);
            var right = values[8] is PlatformJoinOptions mode && mode == PlatformJoinOptions.Right;
            switch(values[0].ToString()) {
                // 楼梯长度：沿图形顶边
                case "lengthDim":
                    return new Point(0, height);
                // 楼梯高度：沿图形左边
                case "heightDim":
                    return new Point(0, 0);
                // 平台板厚：下部平台板中部，自底面向上
                case "platformDim":
                    return new Point(length - platLength / 2, 0);
                // 梯板厚度：第一阶前缘垂直于梯板底面向下；方向按DimensionControl的转法给出（Y取反）
                case "thicknessDim":
                    var nosing = new Point(length - platLength, platThickness) - new Point(platLength, height - stepHeight);
                    nosing.Normalize();
                    var normal = new Vector(nosing.Y, -nosing.X);
                    if(targetType == typeof(Vector))
                        return new Vector(normal.X, -normal.Y);
                    return new Point(platLength, height - stepHeight);
                // 踏步宽度：第一阶踏面
                case "stepWidthDim":
                    return new Point(platLength, height - stepHeight);
                // 楼梯宽度：俯视图左边（左连接时楼梯在连接板之上，与StairTopVeiwShape相同）
                case "stairWidthDim":
                    return new Point(0, right || joinLength <= 0 ? 0 : joinLength);
                // 平台连接长度：俯视连接板中部，自其靠楼梯一侧（右连接）或外侧（左连接）向上
                case "platformJoinLengthDim":
                    return new Point(length - platLength / 2, right ? width : 0);
            }
            return targetType == typeof(Vector) ? (object)new Vector(1, 0) : new Point();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            return new object[2];
        }
    }
}
