/*
 * Draws the C cross-section of a wall into the CAD model. It adds the concrete outline, the beam
 * dashed line, dimensions, block inserts for the rebars, couplers and sleeves, guide lines for one
 * sleeve, and a titled underline. Most entities are placed relative to an origin derived from
 * _acutViewOrigin. Stirrups and infill-beam bars use a start point chosen from _offsetX. After
 * drawing, the origin is stored in _ccutViewOrigin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using solraLor.XB.Utilities.Extension;
using WW.Cad.Model.Entities;
using WW.Math;

namespace solraLor.XB.App.PCQT.PCQTWallDrawing
{
    public partial class PCQTDrawingCommand:BaseCommand
    {
        




        /// <summary>
        /// C断面图
        /// </summary>
        private void DrawView_C(PCQTWall pcqtWall, ModelBase modelBase)
        {

            // The view is placed 1600 plus LevelHeight below _acutViewOrigin; for example,
            // LevelHeight 2900 puts the origin 4500 below it.
            var height = 1600 + pcqtWall.LevelHeight;

            var origin = new Point2D(_acutViewOrigin.X, _acutViewOrigin.Y - height);

            var polyline = new DxfLwPolyline {Closed = true, Layer = modelBase.GetLayer("PC 躯体剖面") };

            var vertexCollection = pcqtWall.GetLeftViewVertex();

            polyline.Vertices.AddRange(vertexCollection);

            var dashedlineVertexCollection = pcqtWall.GetBeamLeftViewVertex();

            var dashedline = new DxfLwPolyline {Closed = false, Layer = modelBase.GetLayer("PC 梁虚线")};



            dashedline.Vertices.AddRange(dashedlineVertexCollection);


            // Only the beam dashed line is shifted horizontally by _offsetX; the closed outline
            // and the dimensions stay at the origin.
            modelBase.AddEntity(origin + new Vector2D(_offsetX, 0), dashedline);


            modelBase.AddEntity(origin, polyline);


            //Add dims

            modelBase.AddEntity(origin, pcqtWall.GetCcutViewDims(modelBase));

            //_start point
            Point2D sp = new Point2D();

            // Exact comparisons choose the start point for stirrups and infill-beam bars. For
            // example, with Width 200 and BeamWidth 250, an offset of 0 gives origin+(50,0), an
            // offset of -50 matches |200-250| and gives origin+(-50,0), and any other offset uses
            // the origin itself.
            if (Math.Abs(_offsetX) == 0)
            {
                sp = origin + new Vector2D(pcqtWall.BeamWidth - pcqtWall.Width, 0);
            }
            else if (Math.Abs(_offsetX) == Math.Abs(pcqtWall.Width - pcqtWall.BeamWidth))
            {
                sp = origin + new Vector2D(_offsetX, 0);
            }
            else sp = origin;

            //次梁主筋 纵筋 1
            foreach (var items in pcqtWall.StraightRebars.Where(a => a.Name == "次梁主筋").GroupBy(a => a.Center.Z))
            {
                // Select is lazy, so First runs the lambda only for the first bar of each Center.Z
                // group, and exactly one insert per distinct height is drawn. A group is never
                // empty, so First cannot throw.
                var insertFirst = items.Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Front";

                    var block = modelBase.GetBlock(blockName);

                    var insert = new DxfInsert(block,
                        new Point3D((x.Center.Y).Feet2Mm(2) - pcqtWall.Width,
                            (x.Center.Z).Feet2Mm(2), 0d))
                    { Layer = modelBase.GetLayer("PC 梁主筋"), Rotation = 0 };

                    return insert;
                }).First();


                modelBase.AddEntity(origin, insertFirst);
            }


            //次梁自螺纹套筒
            var threadedBarrels = pcqtWall.RebarSleeves.Where(x => x.Name == "次梁直螺纹套筒");

            if (threadedBarrels.Any())
            {
                foreach (var items in threadedBarrels.GroupBy(a => a.Location.Z))
                {
                    var insertFirst = items.Select(x =>
                    {

                        var block = modelBase.GetBlock("直螺纹套筒");

                        // The coupler is moved left by ParamA minus ParamC beyond the Y-based
                        // position; for example, ParamA 60 and ParamC 20 move it 40 further left.
                        var insert = new DxfInsert(block,
                            new Point3D((x.Location.Y).Feet2Mm(2) - pcqtWall.Width - (x.ParamA-x.ParamC), (x.Location.Z).Feet2Mm(2), 0d))
                        { Layer = modelBase.GetLayer("PC 连接件") };


                        return insert;
                    }).First();


                    modelBase.AddEntity(origin, insertFirst);
                }
            }


            //竖直方向钢筋  横筋
            modelBase.AddEntity(origin,
                pcqtWall.StraightRebars.Where(x => x.Name == "水平分布钢筋")
                    .Select(x =>
                    {
                        // Every horizontal distributed bar gets its own insert; unlike the grouped
                        // categories, nothing is filtered out here.
                        var blockName = x.GetBlockName() + "-Side";
                        var block = modelBase.GetBlock(blockName);
                        var insert = new DxfInsert(block, x.Center.TransformToLeft())
                        { Layer = modelBase.GetLayer("PC 水平筋（X）"), Rotation = x.Normal.GetRotation() };

                        return insert;
                    }).ToList());



            //纵筋 第二层
            foreach (var items in pcqtWall.ComplexShapeRebars.Where(x => x.Name == "竖直分布筋")
                .GroupBy(a => a.Location.Y))
            {
                // One insert per distinct Location.Y is drawn; FirstOrDefault still returns a bar
                // because groups are never empty.
                modelBase.AddEntity(origin,
                    items.Select(x =>
                    {
                        var blockName = x.GetBlockName() + "-Side";

                        var block = modelBase.GetBlock(blockName);

                        // The insertion point is fixed at (-Width, 0, 0) whatever the bar's
                        // location; only the rotation comes from the bar, as its first line
                        // direction crossed with Z.
                        var insert = new DxfInsert(block, new Point3D(-pcqtWall.Width, 0, 0))
                    { Layer = modelBase.GetLayer("PC 纵向筋"), Rotation = x.RebarLines.First().Direction.CrossProduct(XYZ.BasisZ).GetRotation() };

                        return insert;
                    }).FirstOrDefault());
            }




            //墙 柱主筋 

            var blankRebar = pcqtWall.StraightRebars.Where(x => x.Name == "填充墙连接钢筋");

            if (blankRebar.Any())
            {
                // Only the first wall connection bar is drawn, and the Any check keeps First from
                // throwing on an empty set.
                modelBase.AddEntity(origin,
                    blankRebar.Select(x =>
                    {
                        var blockName = x.GetBlockName() + "-Front";
                        var block = modelBase.GetBlock(blockName);
                        var insert = new DxfInsert(block, x.Center.TransformToLeft())
                        { Layer = modelBase.GetLayer("PC 墙 柱主筋"), Rotation = x.Normal.GetRotation() };

                        return insert;
                    }).First());
            }

            //箍筋信息
            var hr = pcqtWall.HoopRebars.Where(x => x.Name == "梁闭口箍筋");



            if (hr.Any())
            {

                // Closed stirrups are drawn relative to sp rather than origin, so they follow the
                // _offsetX choice made above; only the first one is drawn.
                modelBase.AddEntity(sp,
                    hr.Select(x =>
                    {
                        var blockName = x.GetBlockName() + "-Side";
                        var block = modelBase.GetBlock(blockName);
                        var insert = new DxfInsert(block, x.Center.TransformToLeft())
                        { Layer = modelBase.GetLayer("PC 梁主筋"), Rotation = XYZ.BasisX.GetRotation() };

                        return insert;
                    }).First());


            }




            var ur = pcqtWall.URears.Where(x => x.Name == "梁开口箍筋");

            if (ur.Any())
            {

                modelBase.AddEntity(sp,
                    ur.Select(x =>
                    {
                        var blockName = x.GetBlockName() + "-Side";
                        var block = modelBase.GetBlock(blockName);
                        // The open stirrup's location is lowered by half its diameter, which is
                        // given in millimetres and converted to feet before the left transform.
                        var insert =
                            new DxfInsert(block,
                                x.Location.Add(-XYZ.BasisZ * x.Diameter.MmToFeet() / 2).TransformToLeft())
                            {
                                Layer = modelBase.GetLayer("PC 梁主筋"),
                                Rotation = XYZ.BasisX.GetRotation()
                            };

                        return insert;
                    }).First());
            }


            //水平方向

            foreach (var items in pcqtWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁底筋")
                .GroupBy(a => a.Location.Z))
            {
                // Grouping by height does not thin out these bars: every bar in each group is
                // drawn.
                modelBase.AddEntity(sp,
                    items.Select(x =>
                    {
                        var blockName = x.GetBlockName() + "-Side";
                        var block = modelBase.GetBlock(blockName);
                        var insert = new DxfInsert(block, x.Location.TransformToLeft())
                        { Layer = modelBase.GetLayer("PC 梁主筋"), Rotation = x.RebarLines.First().Direction.GetRotation(), };


                        return insert;
                    }).ToList());
            }


            //填充墙梁腰筋
            foreach (var items in pcqtWall.StraightRebars.Where(x => x.Name == "填充墙梁腰筋").GroupBy(a => a.Center.Z))
            {
                modelBase.AddEntity(sp,
                    items.Select(x =>
                    {
                        var blockName = x.GetBlockName() + "-Side";
                        var block = modelBase.GetBlock(blockName);

                        // Straight waist bars are shifted along negative X by LeftSideLength
                        // before the transform, while the shaped waist bars below are not shifted.
                        var insert = new DxfInsert(block,
                            x.Center.Add(-XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).TransformToLeft())
                        { Layer = modelBase.GetLayer("PC 梁主筋"), Rotation = x.Normal.GetRotation() };

                        return insert;
                    }).ToList());
            }

            foreach (var items in pcqtWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁腰筋").GroupBy(a => a.Location.Z))
            {
                modelBase.AddEntity(sp,
                    items.Select(x =>
                    {
                        var blockName = x.GetBlockName() + "-Side";
                        var block = modelBase.GetBlock(blockName);

                        var insert = new DxfInsert(block,
                            x.Location.TransformToLeft())
                        { Layer = modelBase.GetLayer("PC 梁主筋"), Rotation = x.RebarLines.First().Direction.GetRotation() };

                        return insert;
                    }).ToList());
            }




            // The first U bar named 填充墙U型钢筋 whose normal is +Z is drawn, if there is one.
            // It is lowered by a full diameter, unlike the open stirrup.
            var insertU = pcqtWall.URears.Where(x => x.Name == "填充墙U型钢筋" && x.Normal.IsAlmostEqualTo(XYZ.BasisZ))
                .Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Side";

                    var block = modelBase.GetBlock(blockName);

                    var insert =
                        new DxfInsert(block, x.Location.Add(-XYZ.BasisZ * x.Diameter.MmToFeet()).TransformToLeft())
                        { Layer = modelBase.GetLayer("PC 墙 柱主筋"), Rotation = XYZ.BasisX.GetRotation() };

                    return insert;
                }).FirstOrDefault();


            if (insertU != null)
                modelBase.AddEntity(origin, insertU);


            //套筒预留孔洞



            if (pcqtWall.Sleeves.Any())
            {
                // Only the first sleeve is drawn; its insert is raised by L1 above its location.
                var item = pcqtWall.Sleeves.First();
                var blockName = item.GetBlockName() + "-Side";
                var block = modelBase.GetBlock(blockName);

                modelBase.AddEntity(origin, new DxfInsert(block, item.Location.Add(XYZ.BasisZ * item.L1.MmToFeet()).TransformToLeft()) { Layer = modelBase.GetLayer("PC 套筒") });

                int bottom = item.Location.Z.FeetToMm(2);

                int top = item.Height + bottom;

                // toY is measured from the wall face and runs to the far side of the sleeve. For
                // example, Width 200, sleeve Y 100 and OuterDiameter 40 give toY 120, so the lines
                // start at x -80. With Height 300 and bottom 50, the top lines lie at y 340 and
                // 320.
                int toY = pcqtWall.Width - item.Location.Y.FeetToMm(2) + item.OuterDiameter / 2;


                modelBase.AddEntity(origin,
                    new DxfLine(new Point2D(-pcqtWall.Width + toY, top - 10), new Point2D(0, top - 10))
                    { Layer = modelBase.GetLayer("PC 套筒") });

                modelBase.AddEntity(origin,
                    new DxfLine(new Point2D(-pcqtWall.Width + toY, top - 30), new Point2D(0, top - 30))
                    { Layer = modelBase.GetLayer("PC 套筒") });

                // The lower two lines start at the sleeve bottom plus 40 or 60 and end at
                // BottomOffset plus the same amount, so they slope when the sleeve bottom differs
                // from BottomOffset.
                modelBase.AddEntity(origin,
                    new DxfLine(new Point2D(-pcqtWall.Width + toY, bottom + 40),
                        new Point2D(0, pcqtWall.BottomOffset + 40)) { Layer = modelBase.GetLayer("PC 套筒") });

                modelBase.AddEntity(origin,
                    new DxfLine(new Point2D(-pcqtWall.Width + toY, bottom + 60),
                        new Point2D(0, pcqtWall.BottomOffset + 60)) { Layer = modelBase.GetLayer("PC 套筒") });
            }




            //拉筋信息


            var rebarGroups = pcqtWall.StraightRebars.Where(x => x.Name == "填充墙拉筋")
                .Select(x => x)
                .OrderBy(a => a.Center.X).GroupBy(a => a.Center.X.Round(2));

            foreach (var rebarGroup in rebarGroups)
            {


                // Bars are grouped by X rounded to two places, so nearly equal X positions fall
                // into the same column.
                var itemR = rebarGroup.ToList();

                // Columns with two or fewer tie bars are skipped; every bar in a larger column is
                // drawn.
                if (itemR.Count <= 2) continue;

                modelBase.AddEntity(origin, itemR.Select(x =>
                    {

                        var blockName = x.GetBlockName() + "-Front";

                        var block = modelBase.GetBlock(blockName);

                        // Every tie bar insert is turned by π regardless of the bar's normal.
                        var insert = new DxfInsert(block, x.Center.TransformToLeft())
                        { Layer = modelBase.GetLayer("PC 拉筋"), Rotation = Math.PI };
                        return insert;
                    }).ToList());


            }



            // The title is centred horizontally at half the wall width to the left of the origin
            // and sits 400 below it. The underline takes its vertices from the text's underline
            // geometry.
            var text = DrawEx.Addtext("C-断面图",
                new Point2D(-pcqtWall.Width * 0.5, -400),
                ModelBase.TitleText,
                modelBase.GetLayer(XBConfig.PCText),
                modelBase.TitleStyle);

            var underline = new DxfLwPolyline(text.GetUnderline()) { Layer = modelBase.GetLayer(XBConfig.PCText), ConstantWidth = 10 };

            modelBase.AddEntity(origin, text);
            modelBase.AddEntity(origin, underline);


            // The origin is saved so that code outside this method can read where this view was
            // placed.
            _ccutViewOrigin = origin;


        }


    }
}
