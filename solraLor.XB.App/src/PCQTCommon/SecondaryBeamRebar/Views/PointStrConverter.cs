/*
 * Gives the measured sizes and dimension start points for a secondary beam on a wall. The wall
 * comes from values[1], and the beam is looked up on it by the name in values[2]; values from
 * index 3 on are parsed into v. A double target returns sizes read from the wall and the beam. A
 * Point target places the start of an elevation, opening or side view dimension, and the side view
 * depends on whether the beam sits on the front or the back face.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using solraLor.XB.App.PCQTCommon.SecondaryBeamRebar.Shapes;
using solraLor.XB.App.PCQTCommon.SecondaryBeamRebar.ViewModels;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.Extension;

namespace solraLor.XB.App.PCQTCommon.SecondaryBeamRebar.Views
{
    /// <summary>
    /// 标注的起点（mm，与各视图图形同一坐标，Y向上）：values[0]为标注名，其后为墙、次梁名称、次梁位置、左距、下距、
    /// 伸出长度、直段长度、弯折情况、弯折长度；绑定长度（double）时只取墙与次梁名称，返回所量的次梁尺寸
    /// </summary>
    public class PointStrConverter : IMultiValueConverter
    {
        #region IMultiValueConverter 成员
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // 窗口设数据上下文前（墙未到）或墙上没有所选次梁时不计算
            var wall = values != null && values.Length > 2 ? values[1] as PCQTWall : null;
            // Reading values[2] needs at least three values; a null wall or a name that FindSBeam
            // does not resolve leads to the fallback.
            var sBeam = wall == null ? null : SecondaryBeamRebarShape.FindSBeam(wall, values[2] as string);
            if (sBeam == null)
            {
                return targetType == typeof(double) ? (object)0.0 : new Point();
            }
            var key = values[0].ToString();
            var v = new double[values.Length];
            // Indices 1 and 2 stay 0 because the wall and beam are read directly; a null value
            // fails to parse and leaves 0.
            for (int i = 3; i < values.Length; i++)
            {
                double.TryParse(values[i]?.ToString(), out v[i]);
            }

            //梁底、梁顶与次梁顶的标高
            double beamBottom = wall.LevelHeight - wall.BeamHeight + wall.BeamOverLevelHeight;
            double beamTop = beamBottom + wall.BeamHeight;
            // sBeam.Length is the beam's vertical size here, the same value lvBeamHeight returns.
            // Beam bottom 2500 and beam height 600 give a top of 3100.
            double sBeamTop = sBeam.Bottom + sBeam.Length;

            if (targetType == typeof(double))
            {
                switch (key)
                {
                    //次梁（洞口）宽
                    case "lvBeamWidth":
                        return (double)sBeam.Width;
                    //次梁（洞口）高
                    case "lvBeamHeight":
                    case "frontView_SBeamHeight":
                        return (double)sBeam.Length;
                    //次梁顶至梁顶的高差
                    case "frontView_SBeamDiff":
                        // A secondary beam top of 2900 under a beam top of 3100 gives 200.
                        return beamTop - sBeamTop;
                    //次梁距墙左端
                    case "frontView_SBeamDistLeft":
                        return (double)(sBeam.Left - wall.LeftSideLength);
                    //次梁距墙右端
                    case "frontView_SBeamDistRight":
                        // This is the wall's right end minus the beam's right edge: left side 500,
                        // length 4000, and a beam at 2000 that is 300 wide give 2200.
                        return (double)(wall.LeftSideLength + wall.Length - sBeam.Left - sBeam.Width);
                }
                return 0.0;
            }

            //侧面：次梁所在墙面的X、主筋伸入墙内的方向（与FrontShapeBase相同）、次梁外端的X、主筋的Y
            bool isBack = values[3] is SBeamLocaltionOption location && location == SBeamLocaltionOption.Back;
            double beamLeft = sBeam.Location.Y.Feet2Mm();
            // On the back, the face is the far side of the wall and the direction into the wall is
            // -1. With beamLeft 0, wall width 200 and beam length 400, the front gives face 0 and
            // outer -400, and the back gives face 200 and outer 600.
            double faceY = beamLeft + (isBack ? wall.Width : 0);
            int direction = isBack ? -1 : 1;
            double outer = faceY - direction * sBeam.Length;
            // The rebar height is the beam bottom plus the bottom distance from v[5].
            double rebarZ = sBeam.Bottom + v[5];
            switch (key)
            {
                //立面梁高：梁右边，自梁底向上
                case "mainView_BeamHeight":
                    return new Point(wall.LeftSideLength + wall.Length, beamBottom);
                //立面梁长：梁顶边，自左端向右
                case "mainView_BeamLength":
                    return new Point(wall.LeftSideLength, beamTop);
                //次梁距墙左端：次梁底的高度上，自墙左端至次梁左边
                case "frontView_SBeamDistLeft":
                    return new Point(wall.LeftSideLength, sBeam.Bottom);
                //次梁距墙右端：次梁底的高度上，自次梁右边至墙右端
                case "frontView_SBeamDistRight":
                    return new Point(sBeam.Left + sBeam.Width, sBeam.Bottom);
                //定位左距：主筋高度上，自洞口左边至主筋
                case "leftDim":
                    return new Point(0, v[5]);
                //定位右距：主筋高度上，自主筋至洞口右边
                case "rightDim":
                    return new Point(v[4], v[5]);
                //定位上距：自主筋向上至洞口顶边
                case "topDim":
                    return new Point(v[4], v[5]);
                //定位下距：自洞口底边向上至主筋
                case "bottomDim":
                    return new Point(v[4], 0);
                //洞口宽：洞口顶边
                case "lvBeamWidth":
                    return new Point(0, sBeam.Length);
                //洞口高：洞口右边，自底向上
                case "lvBeamHeight":
                    return new Point(sBeam.Width, 0);
                //侧面梁高：梁背离次梁的一边，自梁底向上
                case "frontView_BeamHeight":
                    return new Point(beamLeft + (isBack ? 0 : wall.BeamWidth), beamBottom);
                //侧面梁宽：梁顶边
                case "frontView_BeamWidth":
                    return new Point(beamLeft, beamTop);
                //次梁高：次梁外端，自次梁底向上
                case "frontView_SBeamHeight":
                    return new Point(outer, sBeam.Bottom);
                //高差：次梁外端，自次梁顶向上至梁顶的高度
                case "frontView_SBeamDiff":
                    return new Point(outer, sBeamTop);
                //弯折长度：直段末端（墙面以内直段长度处）的弯折段，自其下端向上
                case "frontView_SBeamRebarBendLength":
                    // Only a Down bend moves the start down by the bend length; any other bend
                    // starts at the rebar height.
                    var bend = values[8] is SBeamMainRebarBendType type && type == SBeamMainRebarBendType.Down ? v[9] : 0;
                    return new Point(faceY + direction * v[7], rebarZ - bend);
                //伸出长度：主筋高度上，墙面至其外伸出长度处，自左向右
                case "frontView_SBeamRebarExtendLength":
                    // Math.Min picks the left end of the extension for either face: front face 0
                    // with 300 out gives -300, and back face 200 gives 200.
                    return new Point(Math.Min(faceY, faceY - direction * v[6]), rebarZ);
            }
            return new Point();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[2];
        }
        #endregion
    }
}
