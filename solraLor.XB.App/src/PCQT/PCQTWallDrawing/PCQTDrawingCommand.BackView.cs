/*
 * Draws the back elevation of a precast wall into a drawing model, placed to the left of the right
 * view. DrawBackView reads the wall's rebar collections, anchor plates, outline, openings and
 * embedded boxes. It turns each into DXF block inserts, polylines, lines or circles, and adds them
 * all relative to one insert point. Positions are shifted by the wall's left side length and
 * passed through TransformToBack, while outline points are mirrored by negating X. The method
 * reads _rightViewOrigin, so that field must be set before it runs, and it stores its own insert
 * point in _backViewOrigin.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using solraLor.XB.App.Base;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using System.Windows.Forms;
using DevExpress.Xpf.Core;
using solraLor.XB.App.Drawing;
using WW.Cad.Model.Entities;
using WW.Math;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.DB.Rebar;

namespace solraLor.XB.App.PCQT.PCQTWallDrawing
{
    public partial class PCQTDrawingCommand : BaseCommand
    {
        /// <summary>
        /// 对墙对象进行背面布置
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <param name="modelBase"></param>
        private void DrawBackView(PCQTWall pcqtWall, ModelBase modelBase)
        {
            // The back view sits left of the right view by a 1200 gap plus the wall width, at the
            // same Y. For example, a width of 200 puts the insert point 1400 left of
            // _rightViewOrigin, and every entity below is added relative to it.
            int num2 = 1200 + pcqtWall.Width;
            Point2D insertPoint = new Point2D(_rightViewOrigin.X - num2, _rightViewOrigin.Y);

            //横向水平筋
            modelBase.AddEntity(insertPoint, pcqtWall.StraightRebars.Where(x => x.Name == "水平分布钢筋").Select(x =>
            {
                // Each rebar has a pre-built block named by GetBlockName plus a view suffix, and
                // "-Front" picks the elevation block. The center is moved left by LeftSideLength,
                // converted from mm to feet, so the position is taken from the wall's left side
                // before TransformToBack maps it into the drawing.
                string name = x.GetBlockName() + "-Front";
                var block = modelBase.GetBlock(name);
                var insert = new DxfInsert(block, (x.Center - XYZ.BasisX * NumberEx.MmToFeet(pcqtWall.LeftSideLength)).TransformToBack());
                insert.Layer = modelBase.GetLayer("PC 水平筋（X）");
                insert.Rotation = x.Normal.GetRotation();
                return insert;
            }).ToList());

            //纵向竖筋
            foreach (var item in pcqtWall.ComplexShapeRebars.Where(x => x.Name == "竖直分布筋").GroupBy(a => a.Location.X))
            {
                // Bars are grouped by X and only the first bar of each group is drawn, so bars at
                // the same X position produce a single insert.
                modelBase.AddEntity(insertPoint, item.Select(x =>
                {
                    string name = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(name);
                    // The block is anchored at mid-height of the bar, with h running from the
                    // location to the end of the last segment. For example, location Z 0 and end Z
                    // 3 ft give a point 1.5 ft up.
                    var h = x.RebarLines.Last().GetEndPoint(1).Z - x.Location.Z;
                    var pt = x.Location + XYZ.BasisZ * h / 2 - XYZ.BasisX * NumberEx.MmToFeet(pcqtWall.LeftSideLength);
                    var insert = new DxfInsert(block, pt.TransformToBack());
                    insert.Layer = modelBase.GetLayer("PC 纵向筋");
                    insert.Rotation = x.RebarLines.First().Direction.GetRotation();
                    return insert;
                }).First());
            }

            //填充墙连接筋
            modelBase.AddEntity(insertPoint, pcqtWall.StraightRebars.Where(x => x.Name == "填充墙连接钢筋").Select(x =>
            {
                string name = x.GetBlockName() + "-Front";
                var block = modelBase.GetBlock(name);
                var insert = new DxfInsert(block, (x.Center - XYZ.BasisX * NumberEx.MmToFeet(pcqtWall.LeftSideLength)).TransformToBack());
                insert.Layer = modelBase.GetLayer("PC 墙 柱主筋");
                insert.Rotation = x.Normal.GetRotation();
                return insert;
            }).ToList());

            //梁箍筋闭口筋
            var beamHoopRebars = pcqtWall.HoopRebars.Where(x => x.Name == "梁闭口箍筋");
            if (beamHoopRebars.Any())
            {
                modelBase.AddEntity(insertPoint, beamHoopRebars.Select(x =>
                {
                    string name = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(name);
                    var insert = new DxfInsert(block, (x.Center - XYZ.BasisX * NumberEx.MmToFeet(pcqtWall.LeftSideLength)).TransformToBack());
                    insert.Layer = modelBase.GetLayer("PC 梁主筋");
                    insert.Rotation = x.Normal.GetRotation();
                    return insert;
                }).ToList());
            }

            //梁箍筋开口筋
            var beamURears = pcqtWall.URears.Where(x => x.Name == "梁开口箍筋");
            if (beamURears.Any())
            {
                modelBase.AddEntity(insertPoint, beamURears.Select(x =>
                {
                    string name = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(name);
                    // Open stirrups are placed at Location raised by half of (LeftLength minus
                    // Diameter) in mm. For example, LeftLength 500 and Diameter 10 lift the point
                    // 245 mm.
                    var insert = new DxfInsert(block, (x.Location + XYZ.BasisZ * NumberEx.MmToFeet(x.LeftLength - x.Diameter) / 2 - XYZ.BasisX * NumberEx.MmToFeet(pcqtWall.LeftSideLength)).TransformToBack());
                    insert.Layer = modelBase.GetLayer("PC 梁主筋");
                    insert.Rotation = x.Normal.GetRotation();
                    return insert;
                }).ToList());
            }

            //填充墙梁底筋 四秒钢筋
            foreach (var item in pcqtWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁底筋").GroupBy(a => a.Location.Z))
            {
                // Only the first bar at each Z level is drawn. It uses the "-OutFront" block and
                // is inserted at the fixed point (-Length, 0, 0), the left end of the mirrored
                // wall span, instead of at the bar's location.
                modelBase.AddEntity(insertPoint, item.Select(x =>
                {
                    string name = x.GetBlockName() + "-OutFront";
                    var block = modelBase.GetBlock(name);
                    var insert = new DxfInsert(block, new Point3D(-pcqtWall.Length, 0, 0));
                    insert.Layer = modelBase.GetLayer("PC 梁主筋");
                    insert.Rotation = x.RebarLines.First().Direction.GetRotation();
                    return insert;
                }).First());
            }

            //填充墙 梁腰筋 四秒钢筋
            foreach (var item in pcqtWall.StraightRebars.Where(x => x.Name == "填充墙梁腰筋").GroupBy(a => a.Center))
            {
                // Grouping by Center gives one insert per distinct center, so bars sharing a
                // center point appear once.
                modelBase.AddEntity(insertPoint, item.Select(x =>
                {
                    string name = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(name);
                    var insert = new DxfInsert(block, (x.Center - XYZ.BasisX * NumberEx.MmToFeet(pcqtWall.LeftSideLength)).TransformToBack());
                    insert.Layer = modelBase.GetLayer("PC 梁主筋");
                    insert.Rotation = x.Normal.GetRotation();
                    return insert;
                }).First());
            }

            //填充墙 梁腰筋 四秒钢筋
            foreach (var item in pcqtWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁腰筋").GroupBy(a => a.Location.Z))
            {
                // As with the beam bottom bars, this draws one "-OutFront" insert per Z level at
                // (-Length, 0, 0), whatever the bar's own location.
                modelBase.AddEntity(insertPoint, item.Select(x =>
                {
                    string name = x.GetBlockName() + "-OutFront";
                    var block = modelBase.GetBlock(name);
                    var insert = new DxfInsert(block, new Point3D(-pcqtWall.Length, 0, 0));
                    insert.Layer = modelBase.GetLayer("PC 梁主筋");
                    insert.Rotation = x.RebarLines.First().Direction.GetRotation();
                    return insert;
                }).First());
            }

            //锚固板
            foreach (var groupRebar in pcqtWall.AnchorSlabs.Where(x => x.Name == "锚固板").GroupBy(a => a.Location.Z))
            {
                // i counts X groups within one Z level. Only the second column (i == 1) uses the
                // "-FrontLeft" block; the first column and any third or later column use
                // "-FrontRight".
                int i = 0;
                foreach (var f in groupRebar.GroupBy(a => a.Location.X))
                {
                    modelBase.AddEntity(insertPoint, f.Select(x =>
                    {
                        string name = x.GetBlockName() + "-FrontRight";
                        if (i == 1)
                        {
                            name = x.GetBlockName() + "-FrontLeft";
                        }
                        var block = modelBase.GetBlock(name);
                        // Only the first plate at each X and Z pair is drawn, and no rotation is
                        // set on it.
                        var insert = new DxfInsert(block, (new XYZ(x.Location.X, x.Location.Y, x.Location.Z) - XYZ.BasisX * NumberEx.MmToFeet(pcqtWall.LeftSideLength)).TransformToBack());
                        insert.Layer = modelBase.GetLayer("PC 连接件");
                        return insert;
                    }).First());
                    i++;
                }
            }

            //绘制墙体
            var front = pcqtWall.GetFront()[0];
            // Index 0 of GetFront is used as the outer outline. Negating X mirrors the front
            // outline into the back view, and the outline is filled as a wipeout on the boundary
            // layer.
            var pts = front.Select(x => new Point2D(-x.X, x.Y)).ToList();
            var wipeout = new DxfWipeout { Layer = modelBase.GetLayer(XBConfig.PCBoundary) };
            wipeout.SetWipeoutPolygon(pts);
            modelBase.AddEntity(insertPoint, wipeout);

            //绘制墙体开洞
            var frontBorders = pcqtWall.GetFront();
            // Loops after the first are drawn as closed polylines for the openings. Starting at
            // index 1 keeps the outer outline from being drawn twice.
            for (int i = 1; i < frontBorders.Count; i++)
            {
                var item = frontBorders[i];
                var pts2 = item.Select(x => new Point2D(-x.X, x.Y)).ToList();
                modelBase.AddEntity(insertPoint, new DxfLwPolyline(pts2) { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true });
            }

            //背面尺寸
            modelBase.AddEntity(insertPoint, pcqtWall.GetBackViewDims(modelBase));

            //这里如果梁与墙厚度不一致进行修改
            if (pcqtWall.BeamWidth != pcqtWall.Width)
            {
                // When beam and wall thickness differ, a horizontal line across the mirrored span
                // from -Length to 0 is drawn at LevelHeight - BeamHeight + BeamOverLevelHeight.
                // For example, values of 2900, 500 and 50 give Y 2450.
                var line1 = new DxfLine(new Point2D(-pcqtWall.Length, pcqtWall.LevelHeight - pcqtWall.BeamHeight + pcqtWall.BeamOverLevelHeight), new Point2D(0, pcqtWall.LevelHeight - pcqtWall.BeamHeight + pcqtWall.BeamOverLevelHeight));
                line1.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
                modelBase.AddEntity(insertPoint, line1);
            }

            //绘制吊钉企口
            if (pcqtWall.WallRabbet != null)
            {
                // Each hanging pin gets an open trapezoid: a flat top 2a wide centered on the pin,
                // with sloped sides reaching b further out and c down. With a 75, b 20, c 30 and a
                // pin at (0,0), the points are (-95,-30), (-75,0), (75,0), (95,-30).
                int a = 75;
                int b = pcqtWall.WallRabbet.RabbetObliqueWidth;
                int c = pcqtWall.WallRabbet.RabbetDepth;
                var fds = pcqtWall.ElectricalBoxes.Where(x => x.Name == "pcqj吊钉").ToList();
                foreach (var item in fds)
                {
                    // Here LeftSideLength is subtracted from the location directly, without the
                    // MmToFeet conversion used for the rebars.
                    var pt = (new DbXYZ(item.Location.X - pcqtWall.LeftSideLength, item.Location.Y, item.Location.Z)).TransformToBack();
                    var detail = new DxfLwPolyline() { Layer = modelBase.GetLayer(XBConfig.PCBoundary) };
                    var rabbetPts = new List<Point2D>() { new Point2D(pt.X - a - b, pt.Y - c), new Point2D(pt.X - a, pt.Y), new Point2D(pt.X + a, pt.Y), new Point2D(pt.X + a + b, pt.Y - c) };
                    detail.Vertices.AddRange(rabbetPts);
                    modelBase.AddEntity(insertPoint, detail);
                }

            }

            //开洞 86
            modelBase.AddEntity(insertPoint, pcqtWall.ElectricalBoxes.Where(x => x.Name == "86Box" && x.HostfaceNormal.Y > 0.99).Select(x =>
            {
                // 86 boxes are drawn only when the host face normal's Y exceeds 0.99. The round
                // holes below test the absolute value, so they are drawn for a normal facing
                // either way.
                var block = modelBase.GetBlock(XBConfig.PC86);
                var insert = new DxfInsert(block, (new DbXYZ(x.Location.X - pcqtWall.LeftSideLength, x.Location.Y, x.Location.Z)).TransformToBack());
                insert.Layer = modelBase.GetLayer(XBConfig.PCElectricalBox);
                return insert;
            }).ToList());

            //开洞 S19
            modelBase.AddEntity(insertPoint, pcqtWall.ElectricalBoxes.Where(x => x.Name == "S19凹-INS" && x.HostfaceNormal.Y > 0.99).Select(x =>
            {
                var block = modelBase.GetBlock("S19凹");
                var insert = new DxfInsert(block, (new DbXYZ(x.Location.X - pcqtWall.LeftSideLength, x.Location.Y, x.Location.Z)).TransformToBack());
                insert.Layer = modelBase.GetLayer(XBConfig.PCElectricalBox);
                return insert;
            }).ToList());

            //开洞 圆洞
            modelBase.AddEntity(insertPoint, pcqtWall.ElectricalBoxes.Where(x => x.Name == "圆洞" && Math.Abs(x.HostfaceNormal.Y) > 0.99).Select(x =>
            {
                var pt = (new DbXYZ(x.Location.X - pcqtWall.LeftSideLength, x.Location.Y, x.Location.Z)).TransformToBack();
                // Each round hole is drawn as a circle of radius 10 at its transformed location.
                var detail = new DxfCircle(pt, 10) { Layer = modelBase.GetLayer(XBConfig.PCBoundary) };
                return detail;
            }).ToList());

            //绘制标题以及下划线
            DxfText text = DrawEx.Addtext("外观图", new Point2D(-pcqtWall.Length * 0.5, -600), ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
            DxfLwPolyline pl = new DxfLwPolyline(text.GetUnderline())
            {
                Layer = modelBase.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };
            modelBase.AddEntity(insertPoint, text);
            modelBase.AddEntity(insertPoint, pl);
            // The insert point is kept in the shared field _backViewOrigin once all entities have
            // been added.
            _backViewOrigin = insertPoint;
        }
    }
}
