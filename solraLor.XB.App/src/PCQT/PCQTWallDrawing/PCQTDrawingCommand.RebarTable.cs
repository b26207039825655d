/*
 * Draws a rebar schedule for a PCQTWall into a ModelBase drawing and tags the listed bars in the
 * wall's views with numbered leaders. The static overload first places the header block at
 * pointMaterial. It then walks the wall's rebar collections section by section, writing one
 * 300-high row per group of alike bars, or one row per category, while keeping a running row
 * number, bar count and GetQuality total. Each row's number is repeated in balloons at the ends of
 * leaders drawn relative to one of the four view origins. After a totals row, grid lines are drawn
 * from the row count and the table's bottom-right corner is returned; the instance overload feeds
 * in the command's stored view origins and keeps that corner in _pointSchedule.
 */
using Autodesk.Revit.Attributes;
using solraLor.XB.DB.PC;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using solraLor.XB.App.Base;
using System.Xml.Linq;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.DB;
using solraLor.XB.App.Drawing;

using solraLor.XB.Utilities;
using Autodesk.Revit.UI.Selection;
using WW.Cad.Drawing;
using WW.Math;
using WW.Math.Geometry;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;

using solraLor.XB.DB.Rebar;
using Autodesk.Revit.DB.Structure;

namespace solraLor.XB.App.PCQT.PCQTWallDrawing
{
    public partial class PCQTDrawingCommand : BaseCommand
    {
        #region 绘制钢筋表格

        /// <summary>
        /// 绘制钢筋表格
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <param name="modelBase"></param>
        /// <param name="pointMaterial"></param>
        private void DrawRebarTable(PCQTWall pcqtWall, ModelBase modelBase, Point2D pointMaterial)
        {
            // The four view origins are read from this command's fields, so those fields must
            // already hold the positions of the drawn views before this runs. The bottom-right
            // corner of the finished table, returned by the static overload, is stored in
            // _pointSchedule.
            this._pointSchedule = DrawRebarTable(pcqtWall, modelBase, pointMaterial, this._rebarViewOrigin, this._ecutViewOrigin, this._ccutViewOrigin, this._dcutViewOrigin);
        }

        /// <summary>
        /// 绘制钢筋表格（有窗填充墙出图共用）：引线标注在各视图原点处，返回钢筋表格插入点
        /// </summary>
        internal static Point2D DrawRebarTable(PCQTWall pcqtWall, ModelBase modelBase, Point2D pointMaterial,
            Point2D rebarViewOrigin, Point2D ecutViewOrigin, Point2D ccutViewOrigin, Point2D dcutViewOrigin)
        {
            //绘制表头
            modelBase.AddEntity(pointMaterial,
                new DxfInsert(modelBase.GetBlock(XBConfig.PCRebarSchedule))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCText)
                });
            //表头等高

            int tableHight = 300;
            //绘制钢筋数量表
            //原点偏移到设备编号处
            int headerHeight = 520;
            // Full table width. It equals the sum of the six column widths in segments (400 + 400
            // + 400 + 1500 + 400 + 400 = 3500), and every horizontal grid line drawn at the end
            // runs over it, from x = -3500 to x = 0 relative to the table origin.
            int segmentLength = 3500;
            //钢筋表格均以钢筋总表插入点为基点
            Point2D _schedulePoint = pointMaterial - new Vector2D(0, headerHeight);
            //以总表基点绘制，明细表
            int index = 1;
            // Running number of bars over every row. Each section adds the size of its group or
            // list after drawing its row, and the final value is printed in the count column of
            // the totals row.
            int count = 0;//钢筋根数（汇总）
            // Running GetQuality total over every row. Each section adds its row total already
            // rounded to two places, so the printed sum equals the sum of the printed row totals;
            // for example, rows of 12.34 and 5.6 give 17.94.
            double quality = 0.0;//钢筋重量（汇总）

            //按特定比例切分表格长度，输出矩形长宽

            List<int> segments = new List<int>() { 400, 400, 400, 1500, 400, 400 };


            //绘制水平筋明细表
            var groupHorizontalRebar = pcqtWall.StraightRebars.Where(x => x.Name == "水平分布钢筋")
                .GroupBy(x => new
                {
                    Length = x.Length,
                    Hook = x.Group(),
                    Diameter = x.Diameter,
                    StartLength = x.StartHook.Length,
                    EndLength = x.EndHook.Length
                });
            // Columns are laid out leftward from the right edge at x = 0: row total [-400, 0],
            // unit value [-800, -400], count [-1200, -800], shape sketch [-2700, -1200], diameter
            // [-3100, -2700] and row number [-3500, -3100]. The -segments[...]/2 sums give the
            // column centers -200, -600, -1000, -1950, -2900 and -3300. Row n = i + index spans y
            // from -300n to -300(n-1) below _schedulePoint, so its center is -300n + 150; with
            // index 1, the first row is centered at y = -150.
            for (int i = 0; i < groupHorizontalRebar.Count(); i++)
            {
                //绘制编号
                modelBase.AddEntity(Point2D.Zero,
                    new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", i + index)), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] - segments[4] - segments[5] / 2, -(i + index) * tableHight + tableHight / 2))
                    {
                        Layer = modelBase.GetLayer(XBConfig.PCText)
                    });
                //绘制钢筋表格中钢筋直径文本
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(
                    string.Format("{0}{1}", XBConfig.III, groupHorizontalRebar.ElementAt(i).Key.Diameter),
                    new Point2D(
                        -segments[0] - segments[1] - segments[2] - segments[3] - segments[4] / 2,
                       -(index + i) * tableHight + tableHight / 2
                        ), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                //绘制钢筋弯钩详图和文本
                switch (groupHorizontalRebar.ElementAt(i).Key.Hook)
                {
                    // The Group() part of the group key picks the sketch. Value 0 inserts
                    // ScheduleRebar0 with both the length and the start-hook length. Value 2 is
                    // handled next. Any other value matches no case, so the row gets no sketch and
                    // no length text.
                    case 0:
                        // Blocks get absolute positions built from _schedulePoint and are passed
                        // with Point2D.Zero as the base point. Texts get positions relative to
                        // _schedulePoint and are passed with _schedulePoint as the base point.
                        // This block's insertion point is at the shape column center, 50 below the
                        // row center where the length text goes.
                        modelBase.AddEntity(Point2D.Zero,
                            new DxfInsert(modelBase.GetBlock(string.Format("ScheduleRebar{0}", 0)), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 - 50))
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCText)
                            });
                        // Key.Length is printed as it is stored, with no conversion. This differs
                        // from the segment lengths of the shaped bars further down, which go
                        // through FeetToMm(2).
                        modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", groupHorizontalRebar.ElementAt(i).Key.Length), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                        // The start-hook length is placed 430 left of the shape column center, at
                        // x = -1950 - 430 = -2380. That is still inside the column, which spans
                        // -2700 to -1200.
                        modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", groupHorizontalRebar.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 430, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                        break;
                    // Value 2: the block name is built from the value itself, giving
                    // ScheduleRebar2, and only the bar length is written. The end-hook length is
                    // part of the key but is not printed.
                    case 2:
                        modelBase.AddEntity(Point2D.Zero,
                            new DxfInsert(modelBase.GetBlock(string.Format("ScheduleRebar{0}", groupHorizontalRebar.ElementAt(i).Key.Hook)), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 - 50))
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCText)
                            });
                        modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", groupHorizontalRebar.ElementAt(i).Key.Length), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                        break;
                }

                // The count column shows the number of bars in this group. The same number is
                // added to count at the end of the iteration.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", groupHorizontalRebar.ElementAt(i).Count()), new Point2D(-segments[0] - segments[1] - segments[2] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The unit column shows GetQuality() of the group's first bar, rounded to two
                // places. Bars in one group share length, Group() value, diameter and both hook
                // lengths, so the first bar is taken for all of them.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", groupHorizontalRebar.ElementAt(i).First().GetQuality().Round(2)), new Point2D(-segments[0] - segments[1] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The row total multiplies the unrounded unit value by the count and rounds only
                // the product. For example, 1.234 × 10 gives 12.34, while rounding the unit first
                // would give 1.23 × 10 = 12.3.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", (groupHorizontalRebar.ElementAt(i).First().GetQuality() * groupHorizontalRebar.ElementAt(i).Count()).Round(2)), new Point2D(-segments[0] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                #region 绘制钢筋根数的引线和标注
                // This takes the i-th group again. The grouping query is deferred, so each Count()
                // and ElementAt() call re-runs it over StraightRebars. GroupBy keeps the order in
                // which keys first appear, so the same i keeps pointing to the same group as long
                // as the collection is not changed while drawing.
                var hrbarLines = groupHorizontalRebar.ElementAt(i);
                // GroupBy never yields an empty group, so this test always passes and the First()
                // calls below always find a bar.
                if (hrbarLines.Any())
                {
                    // Every leader of this group shares the x coordinate at 40% of the wall
                    // Length, so all of them run vertically in the rebar view; for a Length of
                    // 3000 that is x = 1200.
                    var originX = pcqtWall.Length * 0.4;
                    // This is the common end height for the group: LevelHeight plus half of the
                    // first bar's Center.X after Feet2Mm. Every leader ends at this height, and
                    // the balloon sits 50 above it.
                    var originY = pcqtWall.LevelHeight + hrbarLines.First().Center.X.Feet2Mm() * 0.5;

                    // One leader per bar, so a group of 12 bars gets 12 vertical leaders
                    // converging on the same end point.
                    foreach (var rebar in hrbarLines)
                    {
                        // A new DxfLeader on the PCText layer, drawn with HeaderStyle.
                        var leader = new DxfLeader(modelBase.HeaderStyle) { Layer = modelBase.GetLayer(XBConfig.PCText) };

                        // Each leader starts at its bar's Center.Z after Feet2Mm plus half the
                        // diameter. For example, a bar of diameter 10 at height 500 starts at y =
                        // 505.
                        leader.Origin = new Point2D(originX, rebar.Center.Z.Feet2Mm() + rebar.Diameter * 0.5);
                        // The origin is also added as the first vertex. With the common end point
                        // as the second vertex, the leader is a single straight segment.
                        leader.Vertices.Add(leader.Origin);

                        leader.Vertices.Add(new Point2D(originX, originY));
                        // All coordinates in this block are in the rebar view's own frame, and
                        // rebarViewOrigin is passed as the base point for both leaders and
                        // balloon.
                        modelBase.AddEntity(rebarViewOrigin, leader);
                        // The arrow size is overridden on each leader to
                        // ModelBase.HeaderArrowSize, in place of the size coming from HeaderStyle.
                        leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                    }

                    // One balloon per group, carrying the same number index + i as its table row,
                    // centered 50 above the shared end point of the group's leaders.
                    var balloon = new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", (index + i))), new Point3D(originX, originY + 50, 0))
                    { Layer = modelBase.GetLayer(XBConfig.PCText) };
                    modelBase.AddEntity(rebarViewOrigin, balloon);
                }

                #endregion
                // The row total is added already rounded, matching the value printed in the total
                // column; the bar count follows.
                quality += (groupHorizontalRebar.ElementAt(i).First().GetQuality() * groupHorizontalRebar.ElementAt(i).Count()).Round(2);
                count += groupHorizontalRebar.ElementAt(i).Count();
            }
            // The horizontal rows used the numbers index to index + groups - 1, so index moves
            // past them. With 3 groups starting at 1, the next section starts at 4. With no
            // horizontal bars, index stays 1.
            index += groupHorizontalRebar.Count();
            //更新下一个表格的序号
            //绘制闭口箍筋明细表
            var closedHoopRebars = pcqtWall.HoopRebars.Where(x => x.Name.Contains(@"闭口箍筋")).Select(x => x).ToList();
            // Closed hoops are picked by Name containing 闭口箍筋, a substring test, where most other
            // sections test for equality. All of them share one row described by the first hoop.
            // An empty list draws nothing and uses no row number.
            if (closedHoopRebars.Any())
            {
                // Single-row sections use index directly, with no i, so this row's number is index
                // and its center lies at y = -300·index + 150.
                modelBase.AddEntity(Point2D.Zero,

                new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", index)), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] - segments[4] - segments[5] / 2, -index * tableHight + tableHight / 2))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCText)
                });
                //绘制钢筋直径
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(
                    string.Format("{0}{1}", XBConfig.III, closedHoopRebars.First().Diameter),
                    new Point2D(
                        -segments[0] - segments[1] - segments[2] - segments[3] - segments[4] / 2,
                       -index * tableHight + tableHight / 2
                        ), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                //绘制钢筋弯钩详图
                modelBase.AddEntity(Point2D.Zero,
                    new DxfInsert(modelBase.GetBlock(string.Format("ScheduleHoopRebar")),
                    _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2,
                    -index * tableHight + tableHight / 2 - 50))
                    { Layer = modelBase.GetLayer(XBConfig.PCText) });

                //绘制高度和宽度
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", closedHoopRebars.First().HoopRebarHeigh), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -index * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The width text sits 240 left of the shape column center and 20 higher than the
                // height text, which is written at the column center over the ScheduleHoopRebar
                // sketch.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", closedHoopRebars.First().HoopRebarWidth), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 240, -index * tableHight + tableHight / 2 + 20), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                //绘制钢筋根数
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", closedHoopRebars.Count), new Point2D(-segments[0] - segments[1] - segments[2] / 2, -index * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The unit value is taken from the first hoop only, like the height and width
                // above.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", closedHoopRebars.First().GetQuality().Round(2)), new Point2D(-segments[0] - segments[1] / 2, -index * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The row total uses the List Count property. It equals the Count() used for the
                // running totals below.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", (closedHoopRebars.First().GetQuality() * closedHoopRebars.Count).Round(2)), new Point2D(-segments[0] / 2, -index * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                #region 绘制根数的引线和标注

                // All hoop leaders end at x = -LeftSideLength - 100. A model X of 0 maps to
                // -LeftSideLength after the shift used for the start points, so the end is 100
                // left of that. The balloon goes 50 further left.
                var originX = -pcqtWall.LeftSideLength - 100;
                // All hoop leaders run horizontally at the first hoop's Center.Z after Feet2Mm, so
                // they differ only in their x start.
                var originY = closedHoopRebars.First().Center.Z.Feet2Mm();
                foreach (var rebar in closedHoopRebars)
                {
                    var leader = new DxfLeader(modelBase.HeaderStyle) { Layer = modelBase.GetLayer(XBConfig.PCText) };
                    // The hoop's Center.X after Feet2Mm, minus LeftSideLength, gives the start in
                    // the rebar view's frame. For example, X 800 with a LeftSideLength of 200
                    // starts at x = 600.
                    leader.Origin = new Point2D(rebar.Center.X.Feet2Mm() - pcqtWall.LeftSideLength, originY);
                    leader.Vertices.Add(leader.Origin);
                    leader.Vertices.Add(new Point2D(originX, originY));
                    modelBase.AddEntity(rebarViewOrigin, leader);
                    leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                }
                // The balloon is centered 50 left of the common end point, at the same height, and
                // numbered index.
                var balloon = new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", index)), new Point3D(originX - 50, originY, 0))
                { Layer = modelBase.GetLayer(XBConfig.PCText) };
                modelBase.AddEntity(rebarViewOrigin, balloon);

                #endregion
                // The running totals grow by this one row, and index then advances by exactly one
                // row.
                quality += (closedHoopRebars.First().GetQuality() * closedHoopRebars.Count()).Round(2);
                count += closedHoopRebars.Count();
                index++;
            }

            // Open hoops are taken from URears, not HoopRebars, by Name containing 开口箍筋. Like the
            // closed hoops, they share one row described by the first bar, and an empty list uses
            // no row number.
            var openHoopRebars = pcqtWall.URears.Where(x => x.Name.Contains(@"开口箍筋")).Select(x => x).ToList();

            if (openHoopRebars.Any())
            {
                // The number goes in the number column at the row center, using index as it
                // stands.
                modelBase.AddEntity(Point2D.Zero,

                new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", index)), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] - segments[4] - segments[5] / 2, -index * tableHight + tableHight / 2))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCText)
                });
                //绘制钢筋直径
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(
                                       string.Format("{0}{1}", XBConfig.III, openHoopRebars.First().Diameter),
                                       new Point2D(
                                           -segments[0] - segments[1] - segments[2] - segments[3] - segments[4] / 2,
                                          -index * tableHight + tableHight / 2
                                           ), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                //绘制钢筋弯钩详图
                modelBase.AddEntity(Point2D.Zero,
                new DxfInsert(modelBase.GetBlock(string.Format(@"开口箍筋")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2,
                    -index * tableHight + tableHight / 2 - 100))
                { Layer = modelBase.GetLayer(XBConfig.PCText) });
                //绘制高度和宽度
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", openHoopRebars.First().BottomLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -index * tableHight + tableHight / 2 - 100), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The start-hook length goes 100 above the row center, with 50 as the third
                // Addtext argument instead of the 90 used elsewhere. BottomLength sits 100 below
                // the center.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", openHoopRebars.First().StartHook.Length), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -index * tableHight + tableHight / 2 + 100), 50, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // LeftLength goes 150 left of the shape column center, 10 below the row center.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", openHoopRebars.First().LeftLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 150, -index * tableHight + tableHight / 2 - 10), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                //绘制钢筋根数
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", openHoopRebars.Count()), new Point2D(-segments[0] - segments[1] - segments[2] / 2, -index * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", openHoopRebars.First().GetQuality().Round(2)), new Point2D(-segments[0] - segments[1] / 2, -index * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", (openHoopRebars.First().GetQuality() * openHoopRebars.Count).Round(2)), new Point2D(-segments[0] / 2, -index * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                #region 绘制根数的引线和标注

                var originX = -pcqtWall.LeftSideLength - 100;
                // All leaders share one height: the first bar's Location.Z after Feet2Mm plus half
                // its LeftLength. For example, Z 300 with a LeftLength of 400 gives 500.
                var originY = openHoopRebars.First().Location.Z.Feet2Mm() + openHoopRebars.First().LeftLength / 2.0;
                foreach (var rebar in openHoopRebars)
                {
                    var leader = new DxfLeader(modelBase.HeaderStyle) { Layer = modelBase.GetLayer(XBConfig.PCText) };
                    // These bars use Location rather than Center. Location.X after Feet2Mm, minus
                    // LeftSideLength, is the leader start.
                    leader.Origin = new Point2D(rebar.Location.X.Feet2Mm() - pcqtWall.LeftSideLength, originY);
                    leader.Vertices.Add(leader.Origin);
                    leader.Vertices.Add(new Point2D(originX, originY));
                    modelBase.AddEntity(rebarViewOrigin, leader);
                    leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                }
                // The balloon is 50 left of the common end point and numbered index.
                var balloon = new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", index)), new Point3D(originX - 50, originY, 0))
                { Layer = modelBase.GetLayer(XBConfig.PCText) };
                modelBase.AddEntity(rebarViewOrigin, balloon);

                #endregion

                // The row total is added rounded to two places, then count grows and index
                // advances one row.
                quality += (openHoopRebars.First().GetQuality() * openHoopRebars.Count()).Round(2);
                count += openHoopRebars.Count();
                index++;
            }

            // Bars from ComplexShapeRebars named exactly 竖直分布筋 share one row described by the
            // first bar. Its sketch shows the lengths of the first and last entries of RebarLines,
            // converted with FeetToMm(2).
            var zzjb = pcqtWall.ComplexShapeRebars.Where(x => x.Name == @"竖直分布筋").Select(x => x).ToList();
            if (zzjb.Any())
            {
                modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", index)), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] - segments[4] - segments[5] / 2, -index * tableHight + tableHight / 2))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCText)
                });
                //绘制钢筋直径
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(
                    string.Format("{0}{1}", XBConfig.III, zzjb.First().Diameter),
                    new Point2D(
                        -segments[0] - segments[1] - segments[2] - segments[3] - segments[4] / 2,
                       -index * tableHight + tableHight / 2
                        ), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                //绘制钢筋弯钩详图
                modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock(string.Format(@"竖直分布筋")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 600, -index * tableHight + tableHight / 2 - 30)) { Layer = modelBase.GetLayer(XBConfig.PCText) });
                //绘制高度和宽度
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", zzjb.First().RebarLines.First().Length.FeetToMm(2)), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 150, -index * tableHight + tableHight / 2 + 40), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The last segment's length goes 470 right of the shape column center and 80 up,
                // while the first segment's length sits 150 left and 40 up. With a single segment
                // in RebarLines, both texts show the same value.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", zzjb.First().RebarLines.Last().Length.FeetToMm(2)), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 470, -index * tableHight + tableHight / 2 + 80), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                //绘制折线钢筋告诉
                modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock(@"右三角形"), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 300, -index * tableHight + 100)) { Layer = modelBase.GetLayer(XBConfig.PCText) });
                // The 右三角形 block and the two texts 20 and 120 are fixed literals, written whatever
                // the bar data is, with 60 as the third Addtext argument.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", 20), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 480, -index * tableHight + 100), 60, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", 120), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 350, -index * tableHight + 50), 60, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                //绘制钢筋根数
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", zzjb.Count()), new Point2D(-segments[0] - segments[1] - segments[2] / 2, -index * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The unit value comes from the first bar, and the row total multiplies it by the
                // list size before rounding.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", zzjb.First().GetQuality().Round(2)), new Point2D(-segments[0] - segments[1] / 2, -index * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", (zzjb.First().GetQuality() * zzjb.Count).Round(2)), new Point2D(-segments[0] / 2, -index * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                // The leaders end at x = -LeftSideLength - 100, matching the hoop sections, and
                // the balloon sits 50 further left.
                var originX = -pcqtWall.LeftSideLength - 100;
                // The shared height is mid-bar: the first bar's Location.Z after Feet2Mm plus half
                // its Length. For example, 100 + 2800 / 2 = 1500.
                var originY = zzjb.First().Location.Z.Feet2Mm() + zzjb.First().Length / 2.0;
                foreach (var rebar in zzjb)
                {
                    var leader = new DxfLeader(modelBase.HeaderStyle) { Layer = modelBase.GetLayer(XBConfig.PCText) };
                    // Each start is half a diameter left of the bar's shifted Location.X. A bar of
                    // diameter 12 at a shifted x of 600 starts at 594.
                    leader.Origin = new Point2D(rebar.Location.X.Feet2Mm() - pcqtWall.LeftSideLength - rebar.Diameter * 0.5, originY);
                    leader.Vertices.Add(leader.Origin);
                    leader.Vertices.Add(new Point2D(originX, originY));
                    modelBase.AddEntity(rebarViewOrigin, leader);
                    leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                }
                var balloon = new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", index)), new Point3D(originX - 50, originY, 0))
                { Layer = modelBase.GetLayer(XBConfig.PCText) };
                modelBase.AddEntity(rebarViewOrigin, balloon);

                // The running totals grow by this row, and index advances one.
                quality += (zzjb.First().GetQuality() * zzjb.Count()).Round(2);
                count += zzjb.Count();
                index++;
            }

            //绘制墙体连接钢筋
            var wallLinkRebar = pcqtWall.StraightRebars.Where(x => x.Name == @"填充墙连接钢筋").Select(x => x).ToList();

            // Link bars are StraightRebars named 填充墙连接钢筋. They share one row with the
            // ScheduleRebar2 sketch and the first bar's Length, printed without conversion 40
            // above the row center.
            if (wallLinkRebar.Any())
            {
                modelBase.AddEntity(Point2D.Zero,

                new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", index)), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] - segments[4] - segments[5] / 2, -index * tableHight + tableHight / 2))
                { Layer = modelBase.GetLayer(XBConfig.PCText) });
                //绘制钢筋直径
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(
                    string.Format("{0}{1}", XBConfig.III, wallLinkRebar.First().Diameter),
                    new Point2D(
                        -segments[0] - segments[1] - segments[2] - segments[3] - segments[4] / 2,
                       -index * tableHight + tableHight / 2
                        ), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                //绘制钢筋弯钩详图
                modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock(string.Format(@"ScheduleRebar2")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -index * tableHight + tableHight / 2 - 30)) { Layer = modelBase.GetLayer(XBConfig.PCText) });

                //绘制高度和宽度
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", wallLinkRebar.First().Length), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -index * tableHight + tableHight / 2 + 40), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                //绘制钢筋根数
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", wallLinkRebar.Count), new Point2D(-segments[0] - segments[1] - segments[2] / 2, -index * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The unit value and the row total both come from the first bar's GetQuality(), as
                // in the other single-row sections.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", wallLinkRebar.First().GetQuality().Round(2)), new Point2D(-segments[0] - segments[1] / 2, -index * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", (wallLinkRebar.First().GetQuality() * wallLinkRebar.Count).Round(2)), new Point2D(-segments[0] / 2, -index * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                #region 绘制引线和标注
                var originX = -pcqtWall.LeftSideLength - 100;
                // The leaders share the first bar's Center.Z after Feet2Mm plus half of the wall's
                // BeamHeight. For example, Z 2700 with a BeamHeight of 400 gives y = 2900.
                var originY = wallLinkRebar.First().Center.Z.Feet2Mm() + pcqtWall.BeamHeight / 2.0;
                foreach (var rebar in wallLinkRebar)
                {
                    //绘制引线和标注

                    var leader = new DxfLeader(modelBase.HeaderStyle) { Layer = modelBase.GetLayer(XBConfig.PCText) };
                    // Each start is the bar's Center.X after Feet2Mm, shifted left by
                    // LeftSideLength and by half the diameter.
                    leader.Origin = new Point2D(rebar.Center.X.Feet2Mm() - pcqtWall.LeftSideLength - rebar.Diameter * 0.5, originY);
                    leader.Vertices.Add(leader.Origin);
                    leader.Vertices.Add(new Point2D(originX, originY));
                    modelBase.AddEntity(rebarViewOrigin, leader);
                    leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                }

                // The balloon is placed 50 left of the common end point, at the same height, and
                // numbered index.
                var balloon = new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", index)), new Point3D(originX - 50, originY, 0))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCText)
                };
                modelBase.AddEntity(rebarViewOrigin, balloon);
                #endregion


                // The running totals grow by this row, and index advances by one.
                quality += (wallLinkRebar.First().GetQuality() * wallLinkRebar.Count()).Round(2);
                count += wallLinkRebar.Count();
                index++;
            }



            #region U形筋
            //绘制U形筋明细表

            var uRebarGroups = pcqtWall.URears
                .Where(x => x.Name == @"填充墙U型钢筋")
                .OrderBy(x => x.BottomLength)
                .GroupBy(x => new
                {
                    BottomLength = x.BottomLength,
                    Diameter = x.Diameter,
                    x.LeftLength,
                    x.RightLength,
                });

            // The U bars are ordered by BottomLength before grouping, and GroupBy keeps
            // first-appearance order, so rows run from the shortest to the longest bottom length.
            // Bars with an equal BottomLength but a different diameter, LeftLength or RightLength
            // get separate rows.
            for (int i = 0; i < uRebarGroups.Count(); i++)
            {
                //绘制编号
                modelBase.AddEntity(Point2D.Zero,

                    new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", i + index)), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] - segments[4] - segments[5] / 2, -(i + index) * tableHight + tableHight / 2))
                    {
                        Layer = modelBase.GetLayer(XBConfig.PCText)
                    });
                //绘制钢筋直径
                var dPrefix = uRebarGroups.ElementAt(i).Key.Diameter < 7 ? XBConfig.I : XBConfig.III;
                // The prefix (dPrefix) is XBConfig.I for diameters below 7 and XBConfig.III from 7
                // up; a 6 gets I, an 8 gets III.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(
                    string.Format("{0}{1}", dPrefix, uRebarGroups.ElementAt(i).Key.Diameter),
                    new Point2D(
                        -segments[0] - segments[1] - segments[2] - segments[3] - segments[4] / 2,
                       -(i + index) * tableHight + tableHight / 2
                        ), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                //绘制钢筋弯钩详图
                modelBase.AddEntity(Point2D.Zero,
                    new DxfInsert(modelBase.GetBlock(string.Format("U形钢筋")),
                    _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2,
                    -(i + index) * tableHight + tableHight / 2 - 50))
                    { Layer = modelBase.GetLayer(XBConfig.PCText) });
                //绘制高度和宽度

                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", uRebarGroups.ElementAt(i).Key.BottomLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 - 100), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // LeftLength is written 240 left of the shape column center. RightLength separates
                // groups but is not printed.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", uRebarGroups.ElementAt(i).Key.LeftLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 240, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                //绘制钢筋根数
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", uRebarGroups.ElementAt(i).Count()), new Point2D(-segments[0] - segments[1] - segments[2] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", uRebarGroups.ElementAt(i).First().GetQuality().Round(2)), new Point2D(-segments[0] - segments[1] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The row total is the first bar's unrounded GetQuality() times the group size,
                // rounded to two places.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", (uRebarGroups.ElementAt(i).First().GetQuality() * uRebarGroups.ElementAt(i).Count()).Round(2)), new Point2D(-segments[0] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                #region 视图最左端绘制引线和标注
                // This group's leader and balloon in the ecut view use ecutViewOrigin as their
                // base point.
                var _ecutViewOrigin = ecutViewOrigin;

                //绘制引线和标注
                var originX = pcqtWall.URears.Where(x => x.Name == @"填充墙U型钢筋").Select(x => x.Location.X.Feet2Mm()).OrderBy(a => a).Last() - pcqtWall.LeftSideLength;
                // originX, set just above, is the largest Location.X after Feet2Mm over all
                // 填充墙U型钢筋 bars, not only this group, minus LeftSideLength. Every group's leader
                // therefore starts at the same point. The list cannot be empty here, because the
                // loop only runs when such bars exist. originY is 200 beyond the wall Width.
                var originY = pcqtWall.Width + 200;
                // topToBeam is the wall Length. The leader bends there, runs 150 further right,
                // and the balloon is centered at Length + 200.
                var topToBeam = pcqtWall.Length;
                var leader = new DxfLeader(modelBase.HeaderStyle) { Layer = modelBase.GetLayer(XBConfig.PCText) };
                // The arrow starts at half the Width. For example, with Width 200 and Length 3000
                // the path is (x, 100) → (3000, 400) → (3150, 400), and the balloon sits at (3200,
                // 400).
                leader.Origin = new Point2D(originX, pcqtWall.Width * 0.5);
                leader.Vertices.Add(leader.Origin);
                leader.Vertices.Add(new Point2D(topToBeam, originY));
                leader.Vertices.Add(new Point2D(topToBeam + 150, originY));
                // The leader is added relative to the ecut view origin copy. Its arrow size is
                // then overridden like the others.
                modelBase.AddEntity(_ecutViewOrigin, leader);
                leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                // Every U group draws this leader and its balloon at the same coordinates; the
                // balloons differ only in their number, index + i.
                var balloon = new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", (index + i))), new Point3D(topToBeam + 200, originY, 0))
                { Layer = modelBase.GetLayer(XBConfig.PCText) };
                modelBase.AddEntity(_ecutViewOrigin, balloon);

                #endregion

                #region 底部视图绘制编号和逗留
                // The second leader for the group is drawn relative to ccutViewOrigin.
                var _ccutViewOrigin = ccutViewOrigin;

                //绘制引线和标注
                var originXX = pcqtWall.URears.Where(x => x.Name == @"填充墙U型钢筋")
                    .Select(x => x.Location.Z.Feet2Mm())
                    .OrderBy(a => a)
                    .First();
                // originXX, set just above, is the smallest Location.Z after Feet2Mm over all U
                // bars and serves as the y start at x = -Width/2. The leader bends to (Width,
                // 200), runs 100 right, and the balloon sits at Width + 150. For example, Width
                // 200 and a lowest Z of 50 give (-100, 50) → (200, 200) → (300, 200), with the
                // balloon at 350.
                var originXY = 200;
                var end = pcqtWall.Width;

                var leader1 = new DxfLeader(modelBase.HeaderStyle) { Layer = modelBase.GetLayer(XBConfig.PCText) };
                leader1.Origin = new Point2D(-pcqtWall.Width / 2.0, originXX);
                leader1.Vertices.Add(leader1.Origin);
                leader1.Vertices.Add(new Point2D(end, originXY));
                leader1.Vertices.Add(new Point2D(end + 100, originXY));
                modelBase.AddEntity(_ccutViewOrigin, leader1);
                leader1.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                var bottomBalloon = new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", (index + i))), new Point3D(end + 150, originXY, 0))
                { Layer = modelBase.GetLayer(XBConfig.PCText) };
                modelBase.AddEntity(_ccutViewOrigin, bottomBalloon);
                #endregion

                // The rounded row total and the group size are added for each U group.
                quality += (uRebarGroups.ElementAt(i).First().GetQuality() * uRebarGroups.ElementAt(i).Count()).Round(2);
                count += uRebarGroups.ElementAt(i).Count();
            }
            // index moves past all U rows at once, since the rows inside the loop were numbered
            // index + i.
            index += uRebarGroups.Count();
            #endregion

            //绘制填充墙梁底筋明细表
            var hrqzbd = pcqtWall.ComplexShapeRebars.Where(x => x.Name == @"填充墙梁底筋")
                .OrderBy(x => x.Location.Z)
                .GroupBy(x => new { x.Length, x.Diameter, Hook = x.Group(), StartLength = x.StartHook.Length, EndLength = x.EndHook.Length, rebarLineCount = x.RebarLines.Count, rebarLineZ = x.RebarLineZ() });

            // Beam bottom bars (填充墙梁底筋) are ordered by Location.Z and grouped by length, diameter,
            // Group(), both hook lengths, segment count and RebarLineZ(). Rows therefore follow
            // the height of each group's first bar.
            for (int i = 0; i < hrqzbd.Count(); i++)
            {
                // The diameter is kept for the text; the prefix is chosen from the same key value.
                var d = hrqzbd.ElementAt(i).Key.Diameter;
                //绘制编号
                modelBase.AddEntity(Point2D.Zero,

                    new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", i + index)), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] - segments[4] - segments[5] / 2, -(i + index) * tableHight + tableHight / 2))
                    {
                        Layer = modelBase.GetLayer(XBConfig.PCText)
                    });
                //绘制钢筋直径
                var prefix = hrqzbd.ElementAt(i).Key.Diameter < 7 ? XBConfig.I : XBConfig.III;
                // The prefix is XBConfig.I below diameter 7 and XBConfig.III otherwise, as for the
                // U bars.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(
                    string.Format("{0}{1}", prefix, d),
                    new Point2D(
                        -segments[0] - segments[1] - segments[2] - segments[3] - segments[4] / 2,
                       -(i + index) * tableHight + tableHight / 2
                        ), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // More than three segments selects the beamBottomRebar sketches, which show three
                // lengths (first, third and last segment) plus the triangle block. Three or fewer
                // selects ScheduleRebar2 to ScheduleRebar5, which show one summed length.
                // RebarLines[2] is only read on this branch, where the count is at least 4.
                if (hrqzbd.ElementAt(i).Key.rebarLineCount > 3)
                {
                    // Group() values 0 to 3 select beamBottomRebar0 to beamBottomRebar3. Any other
                    // value draws no sketch and no segment texts, but the triangle and its texts
                    // still follow.
                    switch (hrqzbd.ElementAt(i).Key.Hook)
                    {
                        case 0:
                            modelBase.AddEntity(Point2D.Zero,
                                new DxfInsert(modelBase.GetBlock(string.Format(@"beamBottomRebar0")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 600, -(i + index) * tableHight + tableHight / 2 - 20))
                                {
                                    Layer = modelBase.GetLayer(XBConfig.PCText)
                                });
                            // Segment lengths go through FeetToMm(2). The first sits 530 left of
                            // the shape column center and 60 up, the third at the center and 30
                            // up, and the last 500 right and 60 up.
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzbd.ElementAt(i).First().RebarLines.First().Length.FeetToMm(2)), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 530, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzbd.ElementAt(i).First().RebarLines[2].Length.FeetToMm(2)), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 + 30), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzbd.ElementAt(i).First().RebarLines.Last().Length.FeetToMm(2)), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 500, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            break;
                        case 1:
                            modelBase.AddEntity(Point2D.Zero,
                                  new DxfInsert(modelBase.GetBlock(string.Format(@"beamBottomRebar1")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 580, -(i + index) * tableHight + tableHight / 2 - 20))
                                  {
                                      Layer = modelBase.GetLayer(XBConfig.PCText)
                                  });
                            var l1 = hrqzbd.ElementAt(i).First().RebarLines.First().Length.FeetToMm(2);
                            var l2 = hrqzbd.ElementAt(i).First().RebarLines.Last().Length.FeetToMm(2);
                            // When the first bar's StartHook.Angle is nonzero, the first and last
                            // segment lengths swap places. With segments of 300 and 500, the left
                            // text then shows 500 and the right one 300.
                            if (hrqzbd.ElementAt(i).First().StartHook.Angle != 0)
                            {
                                var t = l1;
                                l1 = l2;
                                l2 = t;
                            }
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", l1), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 530, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzbd.ElementAt(i).First().RebarLines[2].Length.FeetToMm(2)), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 + 30), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", l2), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 500, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            // Only the start-hook length is written, 650 right of center and 40
                            // below; EndLength is not printed.
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzbd.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 650, -(i + index) * tableHight + tableHight / 2 - 40), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            break;

                        case 2:
                            modelBase.AddEntity(Point2D.Zero,
                                    new DxfInsert(modelBase.GetBlock(string.Format(@"beamBottomRebar2")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 600, -(i + index) * tableHight + tableHight / 2 - 30))
                                    {
                                        Layer = modelBase.GetLayer(XBConfig.PCText)
                                    });
                            // Case 2 prints the first and last segment lengths unswapped.
                            var l = hrqzbd.ElementAt(i).First().RebarLines.First().Length.FeetToMm(2);
                            var l22 = hrqzbd.ElementAt(i).First().RebarLines.Last().Length.FeetToMm(2);


                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", l), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 530, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzbd.ElementAt(i).First().RebarLines[2].Length.FeetToMm(2)), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 + 30), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", l22), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 500, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                            // The start-hook length is written twice: 680 right and 680 left of
                            // the shape column center, both 50 below the row center.
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzbd.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 680, -(i + index) * tableHight + tableHight / 2 - 50), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzbd.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 680, -(i + index) * tableHight + tableHight / 2 - 50), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            break;

                        case 3:
                            modelBase.AddEntity(Point2D.Zero,
                                    new DxfInsert(modelBase.GetBlock(string.Format(@"beamBottomRebar3")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 600, -(i + index) * tableHight + tableHight / 2 - 30))
                                    {
                                        Layer = modelBase.GetLayer(XBConfig.PCText)
                                    });
                            var lll = hrqzbd.ElementAt(i).First().RebarLines.First().Length.FeetToMm(2);
                            var ll22 = hrqzbd.ElementAt(i).First().RebarLines.Last().Length.FeetToMm(2);

                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", lll), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 530, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzbd.ElementAt(i).First().RebarLines[2].Length.FeetToMm(2)), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 + 30), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", ll22), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 500, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                            // Case 3 also writes StartLength twice: the left copy 50 below center
                            // and the right copy 60 above.
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzbd.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 680, -(i + index) * tableHight + tableHight / 2 - 50), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzbd.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 680, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                            break;
                    }
                    //绘制折线钢筋告诉
                    modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock(@"右三角形"), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 300, -(i + index) * tableHight + 100)) { Layer = modelBase.GetLayer(XBConfig.PCText) });
                    // As in the vertical bar row, the triangle block and the fixed texts 20 and
                    // 120 are drawn for every multi-segment row, whatever its hook case; here the
                    // 20 sits at +450 rather than +480.
                    modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", 20), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 450, -(i + index) * tableHight + 100), 60, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                    modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", 120), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 350, -(i + index) * tableHight + 50), 60, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                }
                else
                {
                    // The branch for three or fewer segments maps Group() 0, 1, 2 and 3 to
                    // ScheduleRebar2, 3, 4 and 5 and prints one total length.
                    switch (hrqzbd.ElementAt(i).Key.Hook)
                    {
                        case 0:
                            modelBase.AddEntity(Point2D.Zero,
                                new DxfInsert(modelBase.GetBlock(string.Format(@"ScheduleRebar2")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 - 50))
                                {
                                    Layer = modelBase.GetLayer(XBConfig.PCText)
                                });
                            // Case 0 prints the sum of every segment length, each after
                            // FeetToMm(2), with nothing added; for example, 1500 + 100 = 1600.
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzbd.ElementAt(i).First().RebarLines.Sum(a => a.Length.FeetToMm(2))), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            break;
                        case 1:
                            modelBase.AddEntity(Point2D.Zero,
                                  new DxfInsert(modelBase.GetBlock(string.Format(@"ScheduleRebar3")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 - 80))
                                  {
                                      Layer = modelBase.GetLayer(XBConfig.PCText)
                                  });
                            // Case 1 adds 20 to the summed segments: 1500 + 100 prints as 1620.
                            // The start-hook length follows 450 to the right.
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzbd.ElementAt(i).First().RebarLines.Sum(a => a.Length.FeetToMm(2)) + 20), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzbd.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 450, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            break;

                        case 2:

                            modelBase.AddEntity(Point2D.Zero,
                                new DxfInsert(modelBase.GetBlock(string.Format(@"ScheduleRebar4")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 - 80))
                                {
                                    Layer = modelBase.GetLayer(XBConfig.PCText)
                                });
                            // Case 2 adds 40 to the summed segments: 1500 + 100 prints as 1640.
                            // The start-hook length sits 490 left and 10 up.
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzbd.ElementAt(i).First().RebarLines.Sum(a => a.Length.FeetToMm(2)) + 40), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzbd.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 490, -(i + index) * tableHight + tableHight / 2 + 10), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            break;

                        case 3:
                            modelBase.AddEntity(Point2D.Zero,
                                new DxfInsert(modelBase.GetBlock(string.Format(@"ScheduleRebar5")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2))
                                {
                                    Layer = modelBase.GetLayer(XBConfig.PCText)
                                });
                            // Case 3 also adds 40, but places the text 60 above the row center.
                            // The start-hook length goes 500 right at the same height.
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzbd.ElementAt(i).First().RebarLines.Sum(a => a.Length.FeetToMm(2)) + 40), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzbd.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 500, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            break;

                    }
                }


                //绘制钢筋根数
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzbd.ElementAt(i).Count()), new Point2D(-segments[0] - segments[1] - segments[2] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                // The unit value and row total come from the group's first bar, as in the other
                // grouped sections.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzbd.ElementAt(i).First().GetQuality().Round(2)), new Point2D(-segments[0] - segments[1] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", (hrqzbd.ElementAt(i).First().GetQuality() * hrqzbd.ElementAt(i).Count()).Round(2)), new Point2D(-segments[0] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));


                #region 绘制引线和标注
                // This group's leaders are drawn in the rebar view.
                var _rebarViewOrigin = rebarViewOrigin;
                // offsetY holds the group's Location.Z values after Feet2Mm in ascending order. It
                // has at least one entry, because groups are never empty.
                var offsetY = hrqzbd.ElementAt(i).OrderBy(x => x.Location.Z).Select(x => x.Location.Z.Feet2Mm()).ToList();
                // This starting originX is replaced on the first pass of the loop below. The
                // balloon therefore ends up at the last, which is the highest, Z plus 100.
                var originX = offsetY.Last() + i * 100;
                // Here originY holds an x coordinate: Length + LeftSideLength, where every leader
                // bends. It is passed first in Point2D(originY, originX) below.
                var originY = pcqtWall.Length + pcqtWall.LeftSideLength;


                foreach (var item in offsetY)
                {
                    // Each leader bends 100 above its own bar, so the leaders of one group stay
                    // parallel.
                    originX = item + 100.0;
                    var leader = new DxfLeader(modelBase.HeaderStyle) { Layer = modelBase.GetLayer(XBConfig.PCText) };

                    var offset = 0;
                    // Groups with more than three segments raise the arrow start by 20 above the
                    // bar's Z.
                    if (hrqzbd.ElementAt(i).Key.rebarLineCount > 3)
                    {
                        offset = 20;
                    }
                    // Each leader starts at x = Length - 10, at the bar's height. For example,
                    // with Length 3000, LeftSideLength 200 and Z 150: (2990, 150) → (3200, 250) →
                    // (3350, 250).
                    leader.Origin = new Point2D(pcqtWall.Length - 10, item + offset);
                    leader.Vertices.Add(leader.Origin);
                    leader.Vertices.Add(new Point2D(originY, originX));
                    leader.Vertices.Add(new Point2D(originY + 150, originX));
                    modelBase.AddEntity(_rebarViewOrigin, leader);
                    leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                }
                // One balloon per group at (Length + LeftSideLength + 200, highest Z + 100),
                // numbered index + i.
                var balloon = new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", index + i)), new Point3D(originY + 200, originX, 0))
                { Layer = modelBase.GetLayer(XBConfig.PCText) };
                modelBase.AddEntity(_rebarViewOrigin, balloon);

                #endregion


                // The group's rounded total and its size are added to the running sums.
                quality += (hrqzbd.ElementAt(i).First().GetQuality() * hrqzbd.ElementAt(i).Count()).Round(2);
                count += hrqzbd.ElementAt(i).Count();
            }

            // index moves past all beam bottom rows.
            index += hrqzbd.Count();

            //绘制附加吊筋明细表
            var zbFJDJ = pcqtWall.ComplexShapeRebars.Where(x => x.Name == "附加吊筋").ToList();
            // Hanger bars (附加吊筋) are drawn only when present; otherwise index is left untouched.
            if (zbFJDJ.Any())
            {
                // curves comes from the first hanger bar overall and is reused for every group's
                // triangle texts. It needs at least two segments for curves[1], and RebarLines[2]
                // is read further down.
                var curves = zbFJDJ.First().RebarLines;
                // first is the AngleTo result between the directions of the first and second
                // segments; Math.Sin and Math.Cos below treat it as radians.
                var first = curves.First().Direction.AngleTo(curves[1].Direction);
                // Groups are ordered by the X of their first bar, using the same key fields as the
                // beam bottom bars.
                var ecjJJ2 = zbFJDJ.OrderBy(x => x.Location.X)
                    .GroupBy(x => new { x.Length, x.Diameter, Hook = x.Group(), StartLength = x.StartHook.Length, EndLength = x.EndHook.Length, rebarLineCount = x.RebarLines.Count, rebarLineZ = x.RebarLineZ() });
                for (int i = 0; i < ecjJJ2.Count(); i++)
                {
                    var d = ecjJJ2.ElementAt(i).Key.Diameter;

                    //绘制编号
                    modelBase.AddEntity(Point2D.Zero,

                        new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", i + index)), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] - segments[4] - segments[5] / 2, -(i + index) * tableHight + tableHight / 2))
                        {
                            Layer = modelBase.GetLayer(XBConfig.PCText)
                        });
                    //绘制钢筋直径
                    var prefix = ecjJJ2.ElementAt(i).Key.Diameter < 7 ? XBConfig.I : XBConfig.III;
                    modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(
                        string.Format("{0}{1}", prefix, d),
                        new Point2D(
                            -segments[0] - segments[1] - segments[2] - segments[3] - segments[4] / 2,
                           -(i + index) * tableHight + tableHight / 2
                            ), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                    // Every hanger row uses the beamBottomRebar0 sketch with the first, third and
                    // last segment lengths, whatever Group() returns.
                    modelBase.AddEntity(Point2D.Zero,
                                 new DxfInsert(modelBase.GetBlock(string.Format(@"beamBottomRebar0")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 600, -(i + index) * tableHight + tableHight / 2 - 20))
                                 {
                                     Layer = modelBase.GetLayer(XBConfig.PCText)
                                 });
                    modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", ecjJJ2.ElementAt(i).First().RebarLines.First().Length.FeetToMm(2)), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 530, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                    modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", ecjJJ2.ElementAt(i).First().RebarLines[2].Length.FeetToMm(2)), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 + 30), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                    modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", ecjJJ2.ElementAt(i).First().RebarLines.Last().Length.FeetToMm(2)), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 500, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                    modelBase.AddEntity(Point2D.Zero,
                        new DxfInsert(modelBase.GetBlock(@"右三角形"), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 300, -(i + index) * tableHight + 100)) { Layer = modelBase.GetLayer(XBConfig.PCText) });
                    // The triangle texts split the second segment along the angle:
                    // sin(angle)·length and cos(angle)·length, rounded by Convert.ToInt32 to the
                    // nearest integer with ties to even. For 60° and 400 this gives 346 and 200;
                    // for 45° and 424.26, both give 300.
                    modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", Convert.ToInt32(Math.Sin(first) * curves[1].Length.FeetToMm(2))), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 450, -(i + index) * tableHight + 100), 60, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                    modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", Convert.ToInt32(Math.Cos(first) * curves[1].Length.FeetToMm(2))), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 350, -(i + index) * tableHight + 50), 60, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                    //绘制钢筋根数
                    modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", ecjJJ2.ElementAt(i).Count()), new Point2D(-segments[0] - segments[1] - segments[2] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                    modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", ecjJJ2.ElementAt(i).First().GetQuality().Round(2)), new Point2D(-segments[0] - segments[1] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                    modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", (ecjJJ2.ElementAt(i).First().GetQuality() * ecjJJ2.ElementAt(i).Count()).Round(2)), new Point2D(-segments[0] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));


                    #region 绘制引线和标注
                    var _rebarViewOrigin = rebarViewOrigin;
                    // The leader starts at the group's first bar. h is its Location.Z, and ty is
                    // its Location.X minus LeftSideLength, both via FeetToMm(2).
                    var h = ecjJJ2.ElementAt(i).First().Location.Z.FeetToMm(2);
                    var ty = ecjJJ2.ElementAt(i).First().Location.X.FeetToMm(2) - pcqtWall.LeftSideLength;

                    var leader2 = new DxfLeader(modelBase.HeaderStyle) { Layer = modelBase.GetLayer(XBConfig.PCText) };
                    leader2.Origin = new Point2D(ty, h);
                    leader2.Vertices.Add(leader2.Origin);
                    // The leader runs 100 right and 2 × BeamHeight up, then 150 further right; the
                    // balloon sits at ty + 300. With BeamHeight 400 and a start of (1000, 2800):
                    // (1100, 3600) → (1250, 3600), balloon at 1300.
                    leader2.Vertices.Add(new Point2D(ty + 100, h + 2 * pcqtWall.BeamHeight));
                    leader2.Vertices.Add(new Point2D(ty + 250, h + 2 * pcqtWall.BeamHeight));
                    modelBase.AddEntity(_rebarViewOrigin, leader2);
                    leader2.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                    var balloon = new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", (index + i))), new Point3D(ty + 300, h + 2 * pcqtWall.BeamHeight, 0))
                    { Layer = modelBase.GetLayer(XBConfig.PCText) };
                    modelBase.AddEntity(_rebarViewOrigin, balloon);

                    #endregion
                    // The group's rounded total and size are added.
                    quality += (ecjJJ2.ElementAt(i).First().GetQuality() * ecjJJ2.ElementAt(i).Count()).Round(2);
                    count += ecjJJ2.ElementAt(i).Count();
                }
                // index advances only inside the if, so no row numbers are used when there are no
                // hanger bars.
                index += ecjJJ2.Count();
            }

            //绘制填充墙梁腰筋（直筋）明细表
            var waistRebars = pcqtWall.StraightRebars.Where(x => x.Name == @"填充墙梁腰筋")
                .OrderBy(x => x.Center.Z)
                .GroupBy(x => new { x.Length, x.Diameter, Hook = x.Group(), StartLength = x.StartHook.Length, EndLength = x.EndHook.Length });

            // Straight 填充墙梁腰筋 bars are ordered by Center.Z and grouped like the horizontal bars.
            // Group() 0 to 3 select ScheduleRebar4, 3, 2 and 5 respectively, which is a different
            // mapping from the shaped bars' short branch (0→2, 1→3, 2→4, 3→5).
            for (int i = 0; i < waistRebars.Count(); i++)
            {
                // The diameter d is printed after the I/III prefix, which is chosen by whether it
                // is below 7.
                var d = waistRebars.ElementAt(i).Key.Diameter;
                //绘制编号
                modelBase.AddEntity(Point2D.Zero,
                    new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", i + index)), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] - segments[4] - segments[5] / 2, -(i + index) * tableHight + tableHight / 2))
                    {
                        Layer = modelBase.GetLayer(XBConfig.PCText)
                    });
                //绘制钢筋直径
                var prefix = waistRebars.ElementAt(i).Key.Diameter < 7 ? XBConfig.I : XBConfig.III;
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(
                    string.Format("{0}{1}", prefix, d),
                    new Point2D(
                        -segments[0] - segments[1] - segments[2] - segments[3] - segments[4] / 2,
                       -(i + index) * tableHight + tableHight / 2
                        ), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                //绘制钢筋弯钩详图和文本
                switch (waistRebars.ElementAt(i).Key.Hook)
                {
                    case 0:
                        modelBase.AddEntity(Point2D.Zero,
                            new DxfInsert(modelBase.GetBlock(string.Format(@"ScheduleRebar4")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 - 50))
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCText)
                            });
                        // Length is printed unconverted at the shape column center; the start-hook
                        // length sits 490 left and 10 up.
                        modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", waistRebars.ElementAt(i).Key.Length), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                        modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", waistRebars.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 490, -(i + index) * tableHight + tableHight / 2 + 10), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                        break;
                    case 1:
                        modelBase.AddEntity(Point2D.Zero,
                            new DxfInsert(modelBase.GetBlock(string.Format(@"ScheduleRebar3")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 - 80))
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCText)
                            });
                        // Case 1 puts the start-hook length 450 right, at the row center.
                        modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", waistRebars.ElementAt(i).Key.Length), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                        modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", waistRebars.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 450, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                        break;
                    case 2:
                        modelBase.AddEntity(Point2D.Zero,
                            new DxfInsert(modelBase.GetBlock(string.Format(@"ScheduleRebar2")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 - 80))
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCText)
                            });
                        // Case 2 prints only the length.
                        modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", waistRebars.ElementAt(i).Key.Length), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                        break;
                    case 3:
                        modelBase.AddEntity(Point2D.Zero,
                            new DxfInsert(modelBase.GetBlock(string.Format(@"ScheduleRebar5")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2))
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCText)
                            });
                        // Case 3 places both texts 60 above the row center, with the start-hook
                        // length 500 right.
                        modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", waistRebars.ElementAt(i).Key.Length), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                        modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", waistRebars.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 500, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                        break;
                }

                //绘制钢筋根数
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", waistRebars.ElementAt(i).Count()), new Point2D(-segments[0] - segments[1] - segments[2] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", waistRebars.ElementAt(i).First().GetQuality().Round(2)), new Point2D(-segments[0] - segments[1] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", (waistRebars.ElementAt(i).First().GetQuality() * waistRebars.ElementAt(i).Count()).Round(2)), new Point2D(-segments[0] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                #region 绘制引线和标注
                var _rebarViewOrigin = rebarViewOrigin;
                // offsetY lists the group's Center.Z values after Feet2Mm in ascending order, and
                // is never empty.
                var offsetY = waistRebars.ElementAt(i).Select(x => x.Center.Z.Feet2Mm()).OrderBy(a => a).ToList();
                // This initial originX is replaced in the loop, so the balloon lands at the
                // highest Z plus 100.
                var originX = offsetY.Last() * i * 100.0;
                var originY = pcqtWall.Length + pcqtWall.LeftSideLength;

                foreach (var item in offsetY)
                {
                    originX = item + 100.0;
                    var leader = new DxfLeader(modelBase.HeaderStyle) { Layer = modelBase.GetLayer(XBConfig.PCText) };
                    // No extra offset applies here: every arrow starts at (Length - 10, Z), and
                    // the leader bends at x = Length + LeftSideLength, 100 higher.
                    leader.Origin = new Point2D(pcqtWall.Length - 10, item);
                    leader.Vertices.Add(leader.Origin);
                    leader.Vertices.Add(new Point2D(originY, originX));
                    leader.Vertices.Add(new Point2D(originY + 150, originX));
                    modelBase.AddEntity(_rebarViewOrigin, leader);
                    leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                }
                // The balloon is 200 right of the bend x, numbered index + i.
                var balloon = new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", index + i)), new Point3D(originY + 200, originX, 0))
                { Layer = modelBase.GetLayer(XBConfig.PCText) };
                modelBase.AddEntity(_rebarViewOrigin, balloon);

                #endregion

                // The rounded group total and count are added.
                quality += (waistRebars.ElementAt(i).First().GetQuality() * waistRebars.ElementAt(i).Count()).Round(2);
                count += waistRebars.ElementAt(i).Count();
            }

            // index moves past the straight waist rows.
            index += waistRebars.Count();

            //绘制填充墙梁腰筋明细表
            var hrqzyj = pcqtWall.ComplexShapeRebars.Where(x => x.Name == @"填充墙梁腰筋")
                .OrderBy(x => x.Location.Z)
                .GroupBy(x => new { x.Length, x.Diameter, Hook = x.Group(), StartLength = x.StartHook.Length, EndLength = x.EndHook.Length, rebarLineCount = x.RebarLines.Count, rebarLineZ = x.RebarLineZ() });

            // Shaped 填充墙梁腰筋 bars from ComplexShapeRebars follow the same sketch and text rules as
            // the beam bottom bars; only the condition for raising the leader start differs.
            for (int i = 0; i < hrqzyj.Count(); i++)
            {
                var d = hrqzyj.ElementAt(i).Key.Diameter;
                //绘制编号
                modelBase.AddEntity(Point2D.Zero,

                    new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", i + index)), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] - segments[4] - segments[5] / 2, -(i + index) * tableHight + tableHight / 2))
                    {
                        Layer = modelBase.GetLayer(XBConfig.PCText)
                    });
                //绘制钢筋直径
                var prefix = hrqzyj.ElementAt(i).Key.Diameter < 7 ? XBConfig.I : XBConfig.III;
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(
                    string.Format("{0}{1}", prefix, d),
                    new Point2D(
                        -segments[0] - segments[1] - segments[2] - segments[3] - segments[4] / 2,
                       -(i + index) * tableHight + tableHight / 2
                        ), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                // More than three segments selects the beamBottomRebar sketches with three segment
                // lengths, and RebarLines[2] is safe to read because there are at least four.
                if (hrqzyj.ElementAt(i).Key.rebarLineCount > 3)
                {
                    switch (hrqzyj.ElementAt(i).Key.Hook)
                    {
                        case 0:
                            modelBase.AddEntity(Point2D.Zero,
                                new DxfInsert(modelBase.GetBlock(string.Format(@"beamBottomRebar0")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 600, -(i + index) * tableHight + tableHight / 2 - 20))
                                {
                                    Layer = modelBase.GetLayer(XBConfig.PCText)
                                });
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzyj.ElementAt(i).First().RebarLines.First().Length.FeetToMm(2)), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 530, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzyj.ElementAt(i).First().RebarLines[2].Length.FeetToMm(2)), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 + 30), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzyj.ElementAt(i).First().RebarLines.Last().Length.FeetToMm(2)), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 500, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            break;
                        case 1:
                            modelBase.AddEntity(Point2D.Zero,
                                  new DxfInsert(modelBase.GetBlock(string.Format(@"beamBottomRebar1")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 580, -(i + index) * tableHight + tableHight / 2 - 20))
                                  {
                                      Layer = modelBase.GetLayer(XBConfig.PCText)
                                  });
                            var l1 = hrqzyj.ElementAt(i).First().RebarLines.First().Length.FeetToMm(2);
                            var l2 = hrqzyj.ElementAt(i).First().RebarLines.Last().Length.FeetToMm(2);
                            // As for the beam bottom bars, a nonzero StartHook.Angle swaps which
                            // of the first and last segment lengths is printed on the left.
                            if (hrqzyj.ElementAt(i).First().StartHook.Angle != 0)
                            {
                                var t = l1;
                                l1 = l2;
                                l2 = t;
                            }
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", l1), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 530, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzyj.ElementAt(i).First().RebarLines[2].Length.FeetToMm(2)), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 + 30), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", l2), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 500, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzyj.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 650, -(i + index) * tableHight + tableHight / 2 - 40), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            break;

                        case 2:
                            modelBase.AddEntity(Point2D.Zero,
                                    new DxfInsert(modelBase.GetBlock(string.Format(@"beamBottomRebar2")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 600, -(i + index) * tableHight + tableHight / 2 - 30))
                                    {
                                        Layer = modelBase.GetLayer(XBConfig.PCText)
                                    });
                            var l = hrqzyj.ElementAt(i).First().RebarLines.First().Length.FeetToMm(2);
                            var l22 = hrqzyj.ElementAt(i).First().RebarLines.Last().Length.FeetToMm(2);


                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", l), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 530, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzyj.ElementAt(i).First().RebarLines[2].Length.FeetToMm(2)), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 + 30), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", l22), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 500, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                            // The start-hook length appears on both sides of the sketch, each 680
                            // from the center.
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzyj.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 680, -(i + index) * tableHight + tableHight / 2 - 50), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzyj.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 680, -(i + index) * tableHight + tableHight / 2 - 50), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            break;

                        case 3:
                            modelBase.AddEntity(Point2D.Zero,
                                    new DxfInsert(modelBase.GetBlock(string.Format(@"beamBottomRebar3")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 600, -(i + index) * tableHight + tableHight / 2 - 30))
                                    {
                                        Layer = modelBase.GetLayer(XBConfig.PCText)
                                    });
                            var lll = hrqzyj.ElementAt(i).First().RebarLines.First().Length.FeetToMm(2);
                            var ll22 = hrqzyj.ElementAt(i).First().RebarLines.Last().Length.FeetToMm(2);

                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", lll), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 530, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzyj.ElementAt(i).First().RebarLines[2].Length.FeetToMm(2)), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 + 30), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", ll22), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 500, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                            // Case 3 writes StartLength 680 left, 50 down, and 680 right, 60 up.
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzyj.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 680, -(i + index) * tableHight + tableHight / 2 - 50), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzyj.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 680, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            break;
                    }

                    //绘制折线钢筋告诉
                    modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock(@"右三角形"), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 300, -(i + index) * tableHight + 100)) { Layer = modelBase.GetLayer(XBConfig.PCText) });
                    // The triangle block and the fixed texts 20 and 120 are drawn for every
                    // multi-segment row of this section.
                    modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", 20), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 450, -(i + index) * tableHight + 100), 60, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                    modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", 120), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 350, -(i + index) * tableHight + 50), 60, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                }
                else
                {
                    // With three or fewer segments, Group() 0 to 3 select ScheduleRebar2 to
                    // ScheduleRebar5, printing the summed segment lengths plus 0, 20, 40 or 40.
                    switch (hrqzyj.ElementAt(i).Key.Hook)
                    {
                        case 0:
                            modelBase.AddEntity(Point2D.Zero,
                                new DxfInsert(modelBase.GetBlock(string.Format(@"ScheduleRebar2")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 - 50))
                                {
                                    Layer = modelBase.GetLayer(XBConfig.PCText)
                                });
                            // Case 0 prints the plain sum of the converted segment lengths.
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzyj.ElementAt(i).First().RebarLines.Sum(a => a.Length.FeetToMm(2))), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            break;
                        case 1:
                            modelBase.AddEntity(Point2D.Zero,
                                  new DxfInsert(modelBase.GetBlock(string.Format(@"ScheduleRebar3")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 - 80))
                                  {
                                      Layer = modelBase.GetLayer(XBConfig.PCText)
                                  });
                            // Case 1 prints the sum plus 20; for example, 800 + 200 + 20 = 1020.
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzyj.ElementAt(i).First().RebarLines.Sum(a => a.Length.FeetToMm(2)) + 20), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzyj.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 450, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            break;

                        case 2:
                            modelBase.AddEntity(Point2D.Zero,
                                    new DxfInsert(modelBase.GetBlock(string.Format(@"ScheduleRebar4")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 - 80))
                                    {
                                        Layer = modelBase.GetLayer(XBConfig.PCText)
                                    });
                            // Case 2 prints the sum plus 40; the start-hook length sits 490 left.
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzyj.ElementAt(i).First().RebarLines.Sum(a => a.Length.FeetToMm(2)) + 40), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzyj.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 490, -(i + index) * tableHight + tableHight / 2 + 10), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            break;

                        case 3:
                            modelBase.AddEntity(Point2D.Zero,
                                    new DxfInsert(modelBase.GetBlock(string.Format(@"ScheduleRebar5")), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2))
                                    {
                                        Layer = modelBase.GetLayer(XBConfig.PCText)
                                    });
                            // Case 3 prints the sum plus 40, 60 above center, with the start-hook
                            // length 500 right.
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzyj.ElementAt(i).First().RebarLines.Sum(a => a.Length.FeetToMm(2)) + 40), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzyj.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 500, -(i + index) * tableHight + tableHight / 2 + 60), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                            break;

                    }
                }



                //绘制钢筋根数
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzyj.ElementAt(i).Count()), new Point2D(-segments[0] - segments[1] - segments[2] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                // The unit value and row total come from the first bar of the group.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzyj.ElementAt(i).First().GetQuality().Round(2)), new Point2D(-segments[0] - segments[1] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", (hrqzyj.ElementAt(i).First().GetQuality() * hrqzyj.ElementAt(i).Count()).Round(2)), new Point2D(-segments[0] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                #region 绘制引线和标注
                var _rebarViewOrigin = rebarViewOrigin;
                // The group's Location.Z values after Feet2Mm, in ascending order.
                var offsetY = hrqzyj.ElementAt(i).OrderBy(x => x.Location.Z).Select(x => x.Location.Z.Feet2Mm()).ToList();
                // Replaced in the first loop pass, so the balloon uses the highest Z plus 100.
                var originX = offsetY.Last() + i * 100;
                var originY = pcqtWall.Length + pcqtWall.LeftSideLength;


                foreach (var item in offsetY)
                {
                    originX = item + 100.0;
                    var leader = new DxfLeader(modelBase.HeaderStyle) { Layer = modelBase.GetLayer(XBConfig.PCText) };
                    var offset = 0;
                    // The 20 raise applies only when the group has more than three segments and
                    // its RebarLineZ() key is above 1; the beam bottom rows needed only the
                    // segment count.
                    if (hrqzyj.ElementAt(i).Key.rebarLineCount > 3 && hrqzyj.ElementAt(i).Key.rebarLineZ > 1)
                    {
                        offset = 20;
                    }
                    // Each leader starts at (Length - 10, Z + offset), bends at (Length +
                    // LeftSideLength, Z + 100) and runs 150 right.
                    leader.Origin = new Point2D(pcqtWall.Length - 10, item + offset);
                    leader.Vertices.Add(leader.Origin);
                    leader.Vertices.Add(new Point2D(originY, originX));
                    leader.Vertices.Add(new Point2D(originY + 150, originX));
                    modelBase.AddEntity(_rebarViewOrigin, leader);
                    leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                }
                // One balloon per group, 200 right of the bend x, numbered index + i.
                var balloon = new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", index + i)), new Point3D(originY + 200, originX, 0))
                { Layer = modelBase.GetLayer(XBConfig.PCText) };
                modelBase.AddEntity(_rebarViewOrigin, balloon);

                #endregion


                // The rounded group total and size are added.
                quality += (hrqzyj.ElementAt(i).First().GetQuality() * hrqzyj.ElementAt(i).Count()).Round(2);
                count += hrqzyj.ElementAt(i).Count();
            }



            // index moves past the shaped waist rows.
            index += hrqzyj.Count();

            //绘制填充墙拉筋明细表
            var hrqzlj = pcqtWall.StraightRebars.Where(x => x.Name == @"填充墙拉筋")
                .OrderBy(x => x.Length)
                .GroupBy(x => new
                {
                    Length = x.Length,
                    Hook = x.Group(),
                    Diameter = x.Diameter,
                    StartLength = x.StartHook.Length,
                    EndLength = x.EndHook.Length
                });
            // 填充墙拉筋 ties are ordered by Length before grouping, so rows run from the shortest tie
            // to the longest.
            for (int i = 0; i < hrqzlj.Count(); i++)
            {
                //绘制编号
                modelBase.AddEntity(Point2D.Zero,

                    new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", i + index)), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] - segments[4] - segments[5] / 2, -(i + index) * tableHight + tableHight / 2))
                    {
                        Layer = modelBase.GetLayer(XBConfig.PCText)
                    });
                //绘制钢筋直径
                var prefix = hrqzlj.ElementAt(i).Key.Diameter < 7 ? XBConfig.I : XBConfig.III;
                // The prefix follows the same diameter-below-7 rule as the other sections.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(
                    string.Format("{0}{1}", prefix, hrqzlj.ElementAt(i).Key.Diameter),
                    new Point2D(
                        -segments[0] - segments[1] - segments[2] - segments[3] - segments[4] / 2,
                       -(i + index) * tableHight + tableHight / 2
                        ), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                //绘制钢筋弯钩详图和文本
                modelBase.AddEntity(Point2D.Zero,
                    new DxfInsert(modelBase.GetBlock(string.Format("ScheduleRebar{0}", 0)), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 - 50))
                    {
                        // ScheduleRebar0 is inserted at half scale in X and Y, with a Z factor of
                        // 0, for tie rows only.
                        Layer = modelBase.GetLayer(XBConfig.PCText),
                        ScaleFactor = new Vector3D(0.5, 0.5, 0)
                    });
                // Length is printed unconverted at the shape column center.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzlj.ElementAt(i).Key.Length), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The start-hook length goes 240 left of the center.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzlj.ElementAt(i).Key.StartLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 - 240, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                //绘制钢筋根数
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzlj.ElementAt(i).Count()), new Point2D(-segments[0] - segments[1] - segments[2] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", hrqzlj.ElementAt(i).First().GetQuality().Round(2)), new Point2D(-segments[0] - segments[1] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The row total is the unrounded unit value times the group size, rounded to two
                // places.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", (hrqzlj.ElementAt(i).First().GetQuality() * hrqzlj.ElementAt(i).Count()).Round(2)), new Point2D(-segments[0] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));


                #region 视图最左端绘制引线和标注
                // The tie leaders are drawn in the ecut view.
                var _ecutViewOrigin = ecutViewOrigin;
                // originX is the smallest Center.X after Feet2Mm over all ties, not only this
                // group. With LeftSideLength subtracted it becomes the arrow's x, so every group's
                // leader starts at the same point.
                var originX = pcqtWall.StraightRebars.Where(x => x.Name == @"填充墙拉筋").Select(x => x.Center.X.Feet2Mm()).OrderBy(a => a).First();
                var originY = pcqtWall.Width + 200;
                // The bend is at 60% of the wall Length, Width + 200 high. For Length 3000 and
                // Width 200: (x, 100) → (1800, 400) → (1950, 400), with the balloon at 2000.
                var topToBeam = pcqtWall.Length * 0.6;


                var leader = new DxfLeader(modelBase.HeaderStyle) { Layer = modelBase.GetLayer(XBConfig.PCText) };
                leader.Origin = new Point2D(originX - pcqtWall.LeftSideLength, pcqtWall.Width * 0.5);
                leader.Vertices.Add(leader.Origin);
                leader.Vertices.Add(new Point2D(topToBeam, originY));
                leader.Vertices.Add(new Point2D(topToBeam + 150, originY));
                modelBase.AddEntity(_ecutViewOrigin, leader);
                leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;

                // Every tie group's balloon lands at the same position, differing only in its
                // number index + i.
                var balloon = new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", index + i)), new Point3D(topToBeam + 200, originY, 0))
                { Layer = modelBase.GetLayer(XBConfig.PCText) };
                modelBase.AddEntity(_ecutViewOrigin, balloon);

                #endregion



                // The rounded group total and size are added.
                quality += (hrqzlj.ElementAt(i).First().GetQuality() * hrqzlj.ElementAt(i).Count()).Round(2);
                count += hrqzlj.ElementAt(i).Count();
            }



            // index moves past the tie rows.
            index += hrqzlj.Count();

            //绘制次梁主筋明细表
            var ecjL = pcqtWall.StraightRebars.Where(x => x.Name == @"次梁主筋")
                .GroupBy(x => new
                {
                    Length = x.Length,
                    Hook = x.Group(),
                    Diameter = x.Diameter,
                    StartLength = x.StartHook.Length,
                    EndLength = x.EndHook.Length
                });
            // 次梁主筋 bars from StraightRebars are grouped in source order, with no OrderBy, so rows
            // follow first appearance.
            for (int i = 0; i < ecjL.Count(); i++)
            {
                //绘制编号
                modelBase.AddEntity(Point2D.Zero,

                    new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", i + index)), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] - segments[4] - segments[5] / 2, -(i + index) * tableHight + tableHight / 2))
                    {
                        Layer = modelBase.GetLayer(XBConfig.PCText)
                    });
                //绘制钢筋直径
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(
                    string.Format("{0}{1}", XBConfig.III, ecjL.ElementAt(i).Key.Diameter),
                    new Point2D(
                        -segments[0] - segments[1] - segments[2] - segments[3] - segments[4] / 2,
                       -(i + index) * tableHight + tableHight / 2
                        ), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                //绘制钢筋弯钩详图和文本
                switch (ecjL.ElementAt(i).Key.Hook)
                {

                    // Group() 1 uses ScheduleRebar3 with the length and the EndLength 430 right.
                    // Value 2 uses ScheduleRebar2 with the length only. Other values leave the
                    // shape cell empty.
                    case 1:
                        modelBase.AddEntity(Point2D.Zero,
                            new DxfInsert(modelBase.GetBlock(string.Format("ScheduleRebar{0}", 3)), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 - 50))
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCText)
                            });
                        modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", ecjL.ElementAt(i).Key.Length), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                        modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", ecjL.ElementAt(i).Key.EndLength), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2 + 430, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                        break;
                    case 2:
                        modelBase.AddEntity(Point2D.Zero,
                            new DxfInsert(modelBase.GetBlock(string.Format("ScheduleRebar{0}", ecjL.ElementAt(i).Key.Hook)), _schedulePoint + new Vector2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2 - 50))
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCText)
                            });
                        modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", ecjL.ElementAt(i).Key.Length), new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                        break;

                }
                //绘制钢筋根数
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", ecjL.ElementAt(i).Count()), new Point2D(-segments[0] - segments[1] - segments[2] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The unit and total columns follow the same first-bar rule as the other grouped
                // rows.
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", ecjL.ElementAt(i).First().GetQuality().Round(2)), new Point2D(-segments[0] - segments[1] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", (ecjL.ElementAt(i).First().GetQuality() * ecjL.ElementAt(i).Count()).Round(2)), new Point2D(-segments[0] / 2, -(i + index) * tableHight + tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

                #region 截面视图绘制引线和标注
                var _ccutViewOrigin = ccutViewOrigin;
                // The group's bars are split by raw Center.Z, before Feet2Mm, so bars at exactly
                // the same height share one leader in the ccut view.
                foreach (var layerRebars in ecjL.ElementAt(i).GroupBy(a => a.Center.Z))
                {
                    var z = layerRebars.Key.Feet2Mm();
                    // The leader starts at (Center.Y - LeftSideLength, Z) of the first bar in the
                    // layer. It goes 100 left and 100 up, then 300 further left, and the balloon
                    // sits at y - 450. For example, (500, 300) → (400, 400) → (100, 400), balloon
                    // at 50.
                    var y = layerRebars.First().Center.Y.Feet2Mm() - pcqtWall.LeftSideLength;
                    var leader = new DxfLeader(modelBase.HeaderStyle) { Layer = modelBase.GetLayer(XBConfig.PCText) };
                    leader.Origin = new Point2D(y, z);
                    leader.Vertices.Add(leader.Origin);
                    leader.Vertices.Add(new Point2D(y - 100, z + 100));
                    leader.Vertices.Add(new Point2D(y - 400, z + 100));
                    modelBase.AddEntity(_ccutViewOrigin, leader);
                    leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                    var layerBalloon = new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", (index + i))), new Point3D(y - 450, z + 100, 0))
                    { Layer = modelBase.GetLayer(XBConfig.PCText) };
                    // Each layer gets its own balloon, all numbered index + i.
                    modelBase.AddEntity(_ccutViewOrigin, layerBalloon);
                }
                #endregion

                #region 剖面视图绘制引线和标注
                // A second set of leaders for the same group goes into the dcut view.
                var _dcutViewOrigin = dcutViewOrigin;
                var originX = -pcqtWall.LeftSideLength - 100;
                // These leaders share one height: half the first bar's Center.Y after Feet2Mm,
                // minus 30. For example, Y 600 gives 270.
                var originY = ecjL.ElementAt(i).First().Center.Y.Feet2Mm() / 2.0 - 30;
                foreach (var rebar in ecjL.ElementAt(i))
                {
                    var leader = new DxfLeader(modelBase.HeaderStyle) { Layer = modelBase.GetLayer(XBConfig.PCText) };
                    // Each start is the bar's Center.X after Feet2Mm minus LeftSideLength, and
                    // every leader ends at x = -LeftSideLength - 100.
                    leader.Origin = new Point2D(rebar.Center.X.Feet2Mm() - pcqtWall.LeftSideLength, originY);
                    leader.Vertices.Add(leader.Origin);
                    leader.Vertices.Add(new Point2D(originX, originY));
                    modelBase.AddEntity(_dcutViewOrigin, leader);
                    leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                }

                // The balloon sits 50 left of the common end, numbered index + i.
                var balloon = new DxfInsert(modelBase.GetNumHeader(string.Format("{0}", (index + i))), new Point3D(originX - 50, originY, 0))
                { Layer = modelBase.GetLayer(XBConfig.PCText) };
                modelBase.AddEntity(_dcutViewOrigin, balloon);
                #endregion


                // The rounded group total and size are added.
                quality += (ecjL.ElementAt(i).First().GetQuality() * ecjL.ElementAt(i).Count()).Round(2);
                count += ecjL.ElementAt(i).Count();

            }
            // After this, index is one more than the number of data rows.
            index += ecjL.Count();

            //绘制合计数
            _schedulePoint += (index - 1) * new Vector2D(0, -tableHight);
            // Just above, _schedulePoint moved down by index - 1 rows to the bottom of the last
            // data row; with 4 data rows index is 5, so it moved 1200. The totals row is written
            // 150 below it, with 合计 in the number column, count in the count column and quality in
            // the total column.
            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext("合计", new Point2D(-segments[0] - segments[1] - segments[2] - segments[3] - segments[4] - segments[5] / 2, -tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", count), new Point2D(-segments[0] - segments[1] - segments[2] / 2, -tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
            modelBase.AddEntity(_schedulePoint, DrawEx.Addtext(string.Format("{0}", quality), new Point2D(-segments[0] / 2, -tableHight / 2), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

            // One more row down puts _schedulePoint at the bottom-right corner of the totals row,
            // which is the point returned.
            _schedulePoint += tableHight * new Vector2D(0, -1);
            // tableOrigin is the top-right corner of the first data row, the same point
            // _schedulePoint started from.
            var tableOrigin = pointMaterial - new Vector2D(0, headerHeight);
            // length is the body height: index × 300, covering the data rows plus the totals row.
            // With 4 data rows it is 1500.
            var length = (tableOrigin - _schedulePoint).Y;
            // The (int) cast applies to length before the integer division, so rowCount equals
            // index; 1500 / 300 gives 5.
            var rowCount = (int)length / tableHight;

            //钢筋表格横向线
            for (int i = 0; i < rowCount; i++)
            {
                // Each line is drawn under a row: the first at -300, the last at -rowCount * 300. The
                // line at the top of the first row is not drawn by this loop.
                var height = (double)-(i + 1) * tableHight;//高度加一，下一个插入点开始绘制
                // Each line runs from x = -3500 to x = 0 relative to tableOrigin, so it spans all
                // six columns.
                modelBase.AddEntity(tableOrigin,
                    new DxfLine(new Point2D(-segmentLength, height), new Point2D(0, height))
                    { Layer = modelBase.GetLayer(XBConfig.PCText) });

            }

            //钢筋表格纵向线
            var columnX = 0;
            // Seven vertical lines for six columns, at x offsets 0, 400, 800, 1200, 2700, 3100 and
            // 3500 left of the corner. columnX is advanced only after drawing, so the first line
            // is the right edge.
            for (int i = 0; i < segments.Count + 1; i++)
            {

                // Each vertical line starts at the bottom of the totals row and rises rowCount * 300.
                // That brings it exactly to tableOrigin, where the horizontal lines begin.
                modelBase.AddEntity(Point2D.Zero, new DxfLine(_schedulePoint + new Vector2D(-columnX, 0), _schedulePoint + new Vector2D(-columnX, rowCount * tableHight)) { Layer = modelBase.GetLayer(XBConfig.PCText) });
                // The guard skips the advance after the last line, since segments has no entry at
                // position 6.
                if (i != segments.Count)
                {
                    // Adding the width of the column just closed moves to the next column's left
                    // border.
                    columnX += segments[i];
                }
            }
            //获取钢筋表格插入点
            return _schedulePoint;
        }
        #endregion
    }
}
