/*
 * Draws a bottom rebar into a WPF GeometryGroup as an outlined band of bar thickness.
 * CreateBottomRebar calls CreateShape twice, once at the given location and once one bar diameter
 * lower, so the two calls trace the upper and lower edges of the bar. Each CreateShape call adds a
 * left and a right StreamGeometry that both start at the location and run outward. Each can end in
 * a quarter-circle hook with a straight tail of 15 bar diameters. CreateBottomRebar then joins the
 * returned end points pairwise to cap both ends of the band.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using solraLor.XB.App.PCB;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;

namespace solraLor.XB.App.PCQTCommon.WallBeamRebar
{
    public static class BeamRebarUtils
    {
        public static void CreateBottomRebar(
            GeometryGroup geometryGroup,
            PCQTWall pcqtWall,

            Point location,
            double leftAnchorLenghth,
            double rightAnchorLenghth,
            int bottomRebarDiameter, /*底筋直径*/

            int bottomRebarInnerBend,//内弯
            int bottomRebarOutBend_Left,//1外弯（左）  2外弯（右）  3双外弯 0 无外弯
            int bottomRebarOutBend_Right
            )
        {
            // The second edge sits bottomRebarDiameter below the first in +Y, which gives the
            // drawn band the bar's thickness.
            Point p1 = new Point(location.X, location.Y + bottomRebarDiameter);
            List<Point> profile1 = CreateShape(geometryGroup, pcqtWall,
              leftAnchorLenghth,
              rightAnchorLenghth,
              location, bottomRebarDiameter, bottomRebarInnerBend, bottomRebarOutBend_Left, bottomRebarOutBend_Right, 1);
            // Mark 1 for the upper edge and 0 for the lower one tells CreateShape which edge it is
            // drawing, so each hook can give its inner side the smaller radius.
            List<Point> profile2 = CreateShape(geometryGroup, pcqtWall, leftAnchorLenghth, rightAnchorLenghth, p1, bottomRebarDiameter, bottomRebarInnerBend, bottomRebarOutBend_Left, bottomRebarOutBend_Right, 0);

            var sg = new StreamGeometry();
            sg.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext context = sg.Open())
            {
                // Each profile list holds exactly two points, left end first and then right end,
                // because every branch in CreateShape adds one point per side. These two figures
                // draw the short cap lines that close the band at each end.
                context.BeginFigure(profile1[0], true, false);
                context.LineTo(profile2[0], true, true);

                context.BeginFigure(profile1[1], true, false);
                context.LineTo(profile2[1], true, true);

            }
            // Frozen once built, so the geometry can no longer change after it joins the group.
            sg.Freeze();
            geometryGroup.Children.Add(sg);
        }

        /// <summary>
        /// Returns two points, the end of the left figure and then the end of the right figure. As
        /// a side effect it adds both figures to geometryGroup.
        /// </summary>
        private static List<Point> CreateShape(GeometryGroup geometryGroup,
            PCQTWall pcqtWall,
                                            double leftAnchorLenghth,
                                           double rightAnchorLenghth,
                                           Point location,
                                           int bottomRebarDiameter, //底筋直径
                                           int bottomRebarInnerBend,//内弯
                                           int bottomRebarOutBend_Left,//1外弯（左）  2外弯（右）  3双外弯 0 无外弯
                                           int bottomRebarOutBend_Right,
                                            int mark = 0


            )
        {

            // The bend size is the fixed value 16 plus the bar diameter. For a 20 bar, bend_length
            // and outerBendRadius are both 36.
            int rebarDiameter = 16;
            double bend_length = (rebarDiameter + bottomRebarDiameter);
            double outerBendRadius = bend_length;

            // The sine of a quarter turn is 1 and its cosine is practically 0. So offsetX is 15
            // diameters (300 for a 20 bar), offsetY is near zero, and each hook tail is a vertical
            // segment.
            double offsetX = Math.Sin(Math.PI * 0.5) * 15 * bottomRebarDiameter;
            double offsetY = Math.Cos(Math.PI * 0.5) * 15 * bottomRebarDiameter;
            List<Point> outPointList = new List<Point>();
            List<Point> anchorPoint_Left = new List<Point>();
            List<Point> anchorPoint_Right = new List<Point>();

            // Values 1 and 3 give a single straight anchor point per side, placed half the wall
            // length plus the anchor length away from location. The loops below then draw nothing,
            // and each figure runs straight to that point.
            if (bottomRebarInnerBend == 1 || bottomRebarInnerBend == 3)
            {
                //生成左侧内折，
                //去除弯曲筋
                double len = location.X - pcqtWall.Length / 2 - leftAnchorLenghth;
                Point pt = new Point(len, location.Y);
                anchorPoint_Left.Add(pt);

                //生成右侧内折，
                //去除弯曲筋
                Point rpt = new Point(location.X + pcqtWall.Length / 2 + rightAnchorLenghth, location.Y);
                anchorPoint_Right.Add(rpt);
            }
            else
            {
                // Otherwise each side gets three points: a base point, an inner point 20 lower,
                // and an outer point extended by the anchor length plus 20. The left base is
                // measured from LeftSideLength, not from location.X.
                Point pt_base_Left = new Point((double)pcqtWall.LeftSideLength + 140, location.Y);
                Point pt_inner_Left = new Point((double)pcqtWall.LeftSideLength + 20, pt_base_Left.Y + 20);
                Point pt_outer_Left = new Point(pt_inner_Left.X - leftAnchorLenghth - 20, pt_inner_Left.Y);
                //生成左侧折弯
                anchorPoint_Left.Add(pt_base_Left);
                anchorPoint_Left.Add(pt_inner_Left);
                anchorPoint_Left.Add(pt_outer_Left);
                //生成右侧折弯
                Point pt_base_Right = new Point((location.X + pcqtWall.Length / 2 - 140), location.Y);
                Point pt_inner_Right = new Point(pt_base_Right.X + 120, pt_base_Right.Y + 20);
                Point pt_outer_Right = new Point(pt_inner_Right.X + rightAnchorLenghth + 20, pt_inner_Right.Y);

                //添加底筋右线数据
                anchorPoint_Right.Add(pt_base_Right);
                anchorPoint_Right.Add(pt_inner_Right);
                anchorPoint_Right.Add(pt_outer_Right);

            }

            // 2------------------------左边 折弯----------------------
            StreamGeometry leftGeometry = new StreamGeometry();
            leftGeometry.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext context = leftGeometry.Open())
            {
                // te2 starts as the last anchor point; the hook branches shift it before drawing
                // the arc.
                Point te2 = anchorPoint_Left.Last();

                context.BeginFigure(location, true, false);

                // Lines run through every anchor point except the last one, which stays in te2 as
                // the start of the hook or plain end.
                for (int i = 0; i < anchorPoint_Left.Count - 1; i++)
                {
                    context.LineTo(anchorPoint_Left[i], true, true);
                }

                // Only 1 and 2 produce a hook. Any other value, 3 included, ends the left figure
                // with a straight line to the last anchor point.
                if (bottomRebarOutBend_Left == 1)//1外弯（左弯）  2外弯（右弯）  3双外弯 0 无外弯
                {
                    int innerR = (int)bend_length;
                    // 内边缘
                    if (mark == 0)
                    {
                        innerR = (int)(bend_length - bottomRebarDiameter);
                    }
                    te2 = new Point(te2.X + (outerBendRadius), te2.Y);
                    var mp = new Point(te2.X, te2.Y + innerR);
                    // The arc end is the point GeometryShapeUtils.RotatePoint returns for te2, mp
                    // and a quarter turn, where mp lies innerR below te2.
                    Point leftEndPoint = GeometryShapeUtils.RotatePoint(te2, mp, Math.PI / 2, true);

                    context.LineTo(te2, true, true);
                    context.ArcTo(leftEndPoint, new Size(innerR, innerR), 0, false, SweepDirection.Counterclockwise, true, true);

                    // The tail runs offsetX further in +Y from the arc end, and its end becomes
                    // the point returned for this side.
                    Point outEndPoint = new Point( leftEndPoint.X - offsetY , leftEndPoint.Y + offsetX);
                    context.LineTo(outEndPoint, true, true);
                    outPointList.Add(outEndPoint);
                }
                else if (bottomRebarOutBend_Left == 2)
                {
                    int innerR = (int)bend_length;
                    // 内边缘
                    if (mark == 1)
                    {
                        innerR = (int)(bend_length - bottomRebarDiameter);
                    }
                    te2 = new Point(te2.X + (outerBendRadius), te2.Y);

                    var mp = new Point(te2.X - innerR, te2.Y);
                    Point leftEndPoint = GeometryShapeUtils.RotatePoint(te2, mp, Math.PI / 2, true);
                    context.LineTo(te2, true, true);
                    context.ArcTo(leftEndPoint, new Size(innerR, innerR), 0, false, SweepDirection.Clockwise, true, true);

                    Point outEndPoint = new Point(leftEndPoint.X - offsetY, leftEndPoint.Y - offsetX);
                    context.LineTo(outEndPoint, true, true);
                    outPointList.Add(outEndPoint);
                }
                else
                {
                    // Without a hook, the last anchor point itself is the end recorded for this
                    // side.
                    context.LineTo(te2, true, true);
                    outPointList.Add(te2);
                }

            }
            leftGeometry.Freeze();
            // 5------------------------------右边 折弯-------------------------
            StreamGeometry rightGeometry = new StreamGeometry();
            rightGeometry.FillRule = FillRule.EvenOdd;
            using (StreamGeometryContext context = rightGeometry.Open())
            {
                Point te2 = anchorPoint_Right.Last();
                context.BeginFigure(location, true, false);

                for (int i = 0; i < anchorPoint_Right.Count - 1; i++)
                {
                    context.LineTo(anchorPoint_Right[i], true, true);
                }

                // Mirrors the left side: te2 moves by outerBendRadius in -X instead of +X, and the
                // sweep directions are swapped. The tails still run in +Y for hook 1 and in -Y for
                // hook 2.
                if (bottomRebarOutBend_Right == 1) //1外弯（左弯）  2外弯（右弯）  3双外弯 0 无外弯
                {
                    var innerR = bend_length;
                    if (mark == 0)
                    {
                        innerR = bend_length - bottomRebarDiameter;
                    }
                    te2 = new Point(te2.X - (outerBendRadius), te2.Y);
                    // 内边缘

                    var mp = new Point(te2.X + innerR, te2.Y);
                    Point rightEndPoint = GeometryShapeUtils.RotatePoint(te2, mp, Math.PI / 2, true);

                    context.LineTo(te2, true, true);
                    context.ArcTo(rightEndPoint, new Size(innerR, innerR), 0, false, SweepDirection.Clockwise, true, true);
                    context.LineTo(new Point(rightEndPoint.X - offsetY, rightEndPoint.Y + offsetX), true, true);
                    outPointList.Add(new Point(rightEndPoint.X - offsetY, rightEndPoint.Y + offsetX));
                }
                else if (bottomRebarOutBend_Right == 2)
                {
                    var innerR = bend_length;
                    // As on the left, hook 2 shrinks the upper edge's radius, here with mp innerR
                    // above te2.
                    if (mark == 1)
                    {
                        innerR = bend_length - bottomRebarDiameter;
                    }
                    te2 = new Point(te2.X - (outerBendRadius), te2.Y);
                    // 内边缘
                    var mp = new Point(te2.X, te2.Y - innerR);

                    Point rightEndPoint = GeometryShapeUtils.RotatePoint(te2, mp, Math.PI / 2, true);

                    context.LineTo(te2, true, true);
                    context.ArcTo(rightEndPoint, new Size(innerR, innerR), 0, false, SweepDirection.Counterclockwise, true, true);
                    context.LineTo(new Point(rightEndPoint.X - offsetY, rightEndPoint.Y - offsetX), true, true);
                    outPointList.Add(new Point(rightEndPoint.X - offsetY, rightEndPoint.Y - offsetX));

                }
                else
                {
                    // Without a hook, the right figure ends at its last anchor point, which
                    // becomes the second returned point.
                    context.LineTo(te2, true, true);
                    outPointList.Add(te2);
                }
            }
            rightGeometry.Freeze();

            // Both figures go into the caller's group here, and CreateBottomRebar later adds its
            // end caps to the same group.
            geometryGroup.Children.Add(leftGeometry);
            geometryGroup.Children.Add(rightGeometry);
            return outPointList;
        }
    }
}
