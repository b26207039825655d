/*
 * Builds the back top view of a PCQT wall inside a ModelBase drawing, mirrored in X so that
 * positions along the wall run leftward from the view origin. DrawBackTopView first places the
 * wall outline as a wipeout, then the beam opening and the top view dimensions. It then adds block
 * inserts for each named group of bars, sleeves, anchor plates, hoops and lifting parts, followed
 * by rabbet lines with their dimensions, a hatch over the outline, beam edge lines and a title. It
 * reads the class fields _backViewOrigin and _offsetX but does not change them. Most entities are
 * placed relative to a view origin through AddEntity; the hatch boundary and four dimensions are
 * given in drawing coordinates instead.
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
using solraLor.XB.Utilities.Extension;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Math;

namespace solraLor.XB.App.PCQT.PCQTWallDrawing
{
    public partial class PCQTDrawingCommand : BaseCommand
    {
        /// <summary>
        /// Draws into modelBase and returns nothing. Lengths such as LeftSideLength go through
        /// MmToFeet before they are combined with Revit XYZ positions, so they are treated as
        /// millimetres there. Elsewhere they are used directly as drawing units.
        /// </summary>
        private void DrawBackTopView(PCQTWall pcqtWall, ModelBase modelBase)
        {
            // The view sits above the back view by 1100 plus the wall's LevelHeight, with X
            // unchanged; for LevelHeight 200 the origin Y becomes _backViewOrigin.Y + 1300.
            var levelHeight = 1100 + pcqtWall.LevelHeight;
            var BackTopViewOrigin = new Point2D(_backViewOrigin.X, _backViewOrigin.Y + levelHeight);
            // The larger of BeamWidth and Width is passed to GetTopViewVertex, so with BeamWidth
            // 200 and Width 180 the outline vertices are built for 200.
            var wallWidth = Math.Max(pcqtWall.BeamWidth, pcqtWall.Width);
            var vertexCollections = pcqtWall.GetTopViewVertex(wallWidth);
            // Negating X mirrors the top-view vertices, so a vertex at (1000, 200) becomes (-1000,
            // 200). The same corners list is reused later for the hatch boundary, so changing it
            // here moves both the wipeout and the hatch.
            var corners = vertexCollections.Select(x => new Point2D(-x.X, x.Y)).ToList();
            // The wipeout masks whatever lies under the outline polygon. It is added at the view
            // origin before the opening, the rebar inserts and the other linework.
            var wipeout = new DxfWipeout();
            wipeout.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
            wipeout.SetWipeoutPolygon(corners);
            // The opening vertices are added as returned, without the X negation applied to the
            // outline corners.
            var opening = pcqtWall.GetSeconedBeamOpeningVertex();
            var polyline = new DxfLwPolyline { Closed = true };
            polyline.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
            polyline.Vertices.AddRange(opening);
            modelBase.AddEntity(BackTopViewOrigin, wipeout);
            // _offsetX moves one of two groups up. A positive value lifts the opening polyline by
            // _offsetX, a negative value lifts every rebar and lifting insert by its magnitude,
            // and zero leaves both at the view origin. With _offsetX -50 the rebars move up 50 and
            // the opening stays put.
            var openingOrigin = BackTopViewOrigin;
            if (_offsetX > 0)
            {
                openingOrigin += new Vector2D(0, _offsetX);
            }
            modelBase.AddEntity(openingOrigin, polyline);
            // The dimension set is placed at origin.X - Length, so a local X equal to Length in
            // those dimensions lands on the view origin.
            modelBase.AddEntity(new Point2D(BackTopViewOrigin.X - pcqtWall.Length, BackTopViewOrigin.Y),
                pcqtWall.GetToptViewDims(modelBase));

            // All insert groups below share rebarOrigin, while the rabbet lines, hatch and beam
            // edges use BackTopViewOrigin, so only the inserts follow a negative _offsetX.
            var rebarOrigin = BackTopViewOrigin;
            if (_offsetX < 0)
            {
                rebarOrigin += new Vector2D(0, -_offsetX);
            }

            // Bars are grouped by Center.X, and each distinct X gets its own AddEntity call with
            // the list of inserts at that X. Each bar uses the "-TopWithArc" variant of its own
            // block.
            foreach (var item in pcqtWall.StraightRebars.Where(a => a.Name == "次梁主筋").GroupBy(a => a.Center.X))
            {
                modelBase.AddEntity(rebarOrigin,
                    item.Select(x =>
                    {
                        var cname = x.GetBlockName() + "-TopWithArc";
                        var cblock = modelBase.GetBlock(cname);
                        // LeftSideLength is converted with MmToFeet and subtracted from the Revit
                        // center before GetPoint3D. The point is then moved left by Length in
                        // drawing units. The sleeve, anchor plate, connecting bar and hoop inserts
                        // below repeat this same pair of shifts.
                        var insert = new DxfInsert(cblock, (x.Center - XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).GetPoint3D() -
                                                           (Vector3D)Vector2D.XAxis * pcqtWall.Length);
                        insert.Layer = modelBase.GetLayer("PC 梁主筋");
                        // Rotation comes from the bar's normal through GetRotation, so bars
                        // pointing different ways share one block but turn individually.
                        insert.Rotation = x.Normal.GetRotation();
                        return insert;
                    }).ToList());
            }

            var rebarSleeves = pcqtWall.RebarSleeves.Where(x => x.Name == "次梁直螺纹套筒");
            if (rebarSleeves.Any())
            {
                // Sleeves are grouped by Location.X, and First keeps one insert per group, so
                // sleeves stacked at the same X are drawn once. Four sleeves at two X values give
                // two inserts, and AddEntity receives a single entity per call here rather than a
                // list.
                foreach (var item in rebarSleeves.GroupBy(a => a.Location.X))
                {
                    modelBase.AddEntity(rebarOrigin,
                        item.Select(x =>
                        {
                            var cblock = modelBase.GetBlock("直螺纹套筒");
                            // Besides the LeftSideLength shift, each sleeve is moved down in Y by
                            // ParamA - ParamC converted to feet. With ParamA 60 and ParamC 20 that
                            // is 40 mm.
                            var location = x.Location - XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet() - XYZ.BasisY * (x.ParamA - x.ParamC).MmToFeet();
                            var insert = new DxfInsert(cblock, location.GetPoint3D() - (Vector3D)Vector2D.XAxis * pcqtWall.Length);
                            insert.Layer = modelBase.GetLayer("PC 连接件");
                            // Every sleeve gets the same fixed rotation of π/2, a quarter turn,
                            // instead of one derived from the element.
                            insert.Rotation = Math.PI / 2;
                            return insert;
                        }).First());
                }
            }

            // Bottom bars are grouped by Location.Z, with one AddEntity call per level. Every
            // insert sits at the same point (-Length, 0, 0), so inserts differ only by their
            // "-Top" block and by a rotation taken from the first rebar line's direction.
            foreach (var item in pcqtWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁底筋")
                         .GroupBy(a => a.Location.Z))
            {
                modelBase.AddEntity(rebarOrigin,
                    item.Select(x =>
                    {
                        var cname = x.GetBlockName() + "-Top";
                        var cblock = modelBase.GetBlock(cname);
                        var insert = new DxfInsert(cblock, new Point3D(-pcqtWall.Length, 0, 0));
                        insert.Layer = modelBase.GetLayer("PC 梁主筋");
                        insert.Rotation = x.RebarLines.First().Direction.GetRotation();
                        return insert;
                    }).ToList());
            }

            // Anchor plates are grouped by Z, then by X within each Z. mark counts the X groups in
            // the order GroupBy first meets them, not sorted by X. Only the group seen second
            // (mark 1) gets "-FrontRight"; the first group and any third or later group keep
            // "-FrontLeft".
            foreach (var item in pcqtWall.AnchorSlabs.Where(x => x.Name == "锚固板").GroupBy(a => a.Location.Z))
            {
                var mark = 0;
                foreach (var item1 in item.GroupBy(a => a.Location.X))
                {
                    // ToList runs the Select lambda before mark++ below, so each group's inserts
                    // read that group's mark value. A lazy sequence enumerated later would see the
                    // incremented value instead.
                    modelBase.AddEntity(rebarOrigin,
                        item1.Select(x =>
                        {
                            var cname = x.GetBlockName() + "-FrontLeft";
                            if (mark == 1)
                            {
                                cname = x.GetBlockName() + "-FrontRight";
                            }

                            var cblock = modelBase.GetBlock(cname);
                            var location = new XYZ(x.Location.X, x.Location.Y, x.Location.Z);
                            var insert = new DxfInsert(cblock,
                                (location - XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).GetPoint3D() - (Vector3D)Vector2D.XAxis * pcqtWall.Length);
                            // Unlike the bars, anchor plate inserts get no rotation, so their
                            // orientation comes from the chosen Left or Right block.
                            insert.Layer = modelBase.GetLayer("PC 连接件");
                            return insert;
                        }).ToList());
                    mark++;
                }
            }

            // Connecting bars are not grouped. All of them go into one AddEntity call with their
            // "-Side" block, positioned and rotated like the main bars.
            modelBase.AddEntity(rebarOrigin,
                pcqtWall.StraightRebars.Where(x => x.Name == "填充墙连接钢筋").Select(x =>
                {
                    var cname = x.GetBlockName() + "-Side";
                    var cblock = modelBase.GetBlock(cname);
                    var insert = new DxfInsert(cblock,
                        (x.Center - XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).GetPoint3D() - (Vector3D)Vector2D.XAxis * pcqtWall.Length);
                    insert.Layer = modelBase.GetLayer("PC 墙 柱主筋");
                    insert.Rotation = x.Normal.GetRotation();
                    return insert;
                }).ToList());

            // Closed hoops are added only when at least one exists. They use the "-Top" block and
            // the normal-based rotation.
            var hoops = pcqtWall.HoopRebars.Where(x => x.Name == "梁闭口箍筋");
            if (hoops.Any())
            {
                modelBase.AddEntity(rebarOrigin,
                hoops.Select(x =>
                {
                    var cname = x.GetBlockName() + "-Top";
                    var cblock = modelBase.GetBlock(cname);
                    var insert = new DxfInsert(cblock, (x.Center - XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).GetPoint3D() - (Vector3D)Vector2D.XAxis * pcqtWall.Length);
                    insert.Layer = modelBase.GetLayer("PC 梁主筋");
                    insert.Rotation = x.Normal.GetRotation();
                    return insert;
                }).ToList());
            }

            // Open hoops are drawn twice, once on each side of the beam, by the height loop below.
            var uRears = pcqtWall.URears.Where(x => x.Name == "梁开口箍筋");
            if (uRears.Any())
            {
                for (int height = 0; height < 2; height++)
                {
                    modelBase.AddEntity(rebarOrigin,
                    uRears.Select(x =>
                    {
                        var cname = x.GetBlockName() + "-Top";
                        var cblock = modelBase.GetBlock(cname);
                        // Each open hoop is raised in Z by half of LeftLength - Diameter,
                        // converted to feet, and shifted by LeftSideLength like the other inserts.
                        var location = x.Location + XYZ.BasisZ * (x.LeftLength - x.Diameter).MmToFeet() / 2 - XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet();
                        // The side offset for BeamWidth 200 and ProtectiveLayerThickness 20 is 100
                        // - 20 - 31.5 = 48.5 mm. Pass 0 adds it in +Y and pass 1 subtracts it,
                        // giving two inserts 97 mm apart.
                        var offset = pcqtWall.BeamWidth / 2d - pcqtWall.ProtectiveLayerThickness - 31.5;
                        // scale holds an angle of π/2 and is assigned to Rotation, not to any
                        // scale property.
                        var scale = Math.PI / 2;
                        if (height == 0)
                            location += XYZ.BasisY * offset.MmToFeet();
                        else
                        {
                            location -= XYZ.BasisY * offset.MmToFeet();
                        }
                        var insert = new DxfInsert(cblock, (location).GetPoint3D() - (Vector3D)Vector2D.XAxis * pcqtWall.Length);
                        insert.Layer = modelBase.GetLayer("PC 梁主筋");
                        insert.Rotation = scale;
                        return insert;
                    }).ToList());
                }
            }

            // Additional closed hoops use the "PC 钢筋放样" layer, while the plain closed hoops use
            // "PC 梁主筋". This call has no Any guard, so it runs even when the filter matches
            // nothing.
            modelBase.AddEntity(rebarOrigin,
                pcqtWall.HoopRebars.Where(x => x.Name == "梁附加闭口箍筋").Select(x =>
                {
                    var cname = x.GetBlockName() + "-Top";
                    var cblock = modelBase.GetBlock(cname);
                    var insert = new DxfInsert(cblock, (x.Center - XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).GetPoint3D() - (Vector3D)Vector2D.XAxis * pcqtWall.Length);
                    insert.Layer = modelBase.GetLayer("PC 钢筋放样");
                    insert.Rotation = x.Normal.GetRotation();
                    return insert;
                }).ToList());
            // Additional open hoops repeat the two-pass placement of the open hoops above: the
            // same Z lift, the same ±offset in Y and the same fixed rotation.
            for (int height = 0; height < 2; height++)
            {
                modelBase.AddEntity(rebarOrigin,
                pcqtWall.URears.Where(x => x.Name == "梁附加开口箍筋").Select(x =>
                {
                    var cname = x.GetBlockName() + "-Top";
                    var cblock = modelBase.GetBlock(cname);
                    var location = x.Location + XYZ.BasisZ * (x.LeftLength - x.Diameter).MmToFeet() / 2 - XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet();
                    var offset =pcqtWall.BeamWidth / 2d - pcqtWall.ProtectiveLayerThickness - 31.5;
                    var scale = Math.PI / 2;
                    if (height == 0)
                        location += XYZ.BasisY * offset.MmToFeet();
                    else
                    {
                        location -= XYZ.BasisY * offset.MmToFeet();
                    }
                    var insert = new DxfInsert(cblock, (location).GetPoint3D() - (Vector3D)Vector2D.XAxis * pcqtWall.Length);
                    insert.Layer = modelBase.GetLayer("PC 梁主筋");
                    insert.Rotation = scale;
                    return insert;
                }).ToList());
            }

            // ToList materialises the "pcqj吊钉" elements once. Count, Any, Select and the later
            // sort then reuse the same list, and Count picks the single-element or multi-element
            // rabbet layout.
            var electricalBoxs = pcqtWall.ElectricalBoxes.Where(x => x.Name == "pcqj吊钉").ToList();
            if (electricalBoxs.Any())
            {
                modelBase.AddEntity(rebarOrigin,
                    electricalBoxs.Select(x =>
                    {
                        var cblock = modelBase.GetBlock("HangNail");
                        // Here LeftSideLength is subtracted without MmToFeet, and the point goes
                        // through TransformToBackTop instead of the GetPoint3D and -Length shift
                        // used for the other inserts.
                        var insert = new DxfInsert(cblock,
                            new DbXYZ(x.Location.X - pcqtWall.LeftSideLength, x.Location.Y, x.Location.Z).TransformToBackTop());
                        insert.Layer = modelBase.GetLayer("PC 预埋螺母-S");
                        return insert;
                    }).ToList());

                // With lifting elements present, "企口" rabbet lines are broken around them and
                // other rabbets get chain dimensions at their X positions. The outer else handles
                // the case with no such elements.
                if (pcqtWall.WallRabbet != null)
                {
                    if (pcqtWall.WallRabbet.Name == "企口")
                    {
                        // xOffset is the half-width of the gap left around an element. An element
                        // at X 1000 leaves a gap from 925 to 1075, which is drawn mirrored between
                        // -925 and -1075.
                        int xOffset = 75;
                        if (electricalBoxs.Count == 1)
                        {
                            // This looks up the first "pcqj吊钉" element in ElectricalBoxes again;
                            // in this branch it is the single element of electricalBoxs.
                            var angle = pcqtWall.ElectricalBoxes.First(x => x.Name == "pcqj吊钉");
                            var pos = new Point3D(angle.Location.X - pcqtWall.LeftSideLength, angle.Location.Y, angle.Location.Z);

                            // Each rabbet polyline is built in local coordinates, with x along the
                            // wall from 0 to Length and y across the beam. The Select then maps
                            // (x, y) to (-x, BeamWidth - y). With BeamWidth 200 and RabbetWidth
                            // 50, local y = 150 lands at 50 and the edge y = 200 lands at 0. This
                            // first polyline runs from the wall end to the gap start and then
                            // turns to the beam edge.
                            var polyline1 = new DxfLwPolyline();
                            polyline1.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
                            polyline1.Vertices.AddRange(new List<Point2D>
                            {
                                new Point2D(0, pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth),
                                new Point2D(
                                    pos.X - xOffset,
                                    pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth),
                                new Point2D(pos.X - xOffset, pcqtWall.BeamWidth)
                            }.Select(x => new Point2D(-x.X,
                                    -x.Y) + Vector2D.YAxis * pcqtWall.BeamWidth)
                                .ToList());
                            modelBase.AddEntity(BackTopViewOrigin, polyline1);

                            // The second polyline sits RabbetObliqueWidth nearer the edge in local
                            // y and stops RabbetObliqueWidth sooner along x. With
                            // RabbetObliqueWidth 20 it runs at local y 170, mapped to 30, and
                            // turns at pos.X - 95.
                            DxfLwPolyline polyline2 = new();
                            polyline2.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
                            polyline2.Vertices.AddRange(new List<Point2D>
                            {
                                new Point2D(0, pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth +
                                               pcqtWall.WallRabbet.RabbetObliqueWidth),
                                new Point2D(pos.X - xOffset - pcqtWall.WallRabbet.RabbetObliqueWidth,
                                    pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth +
                                    pcqtWall.WallRabbet.RabbetObliqueWidth),
                                new Point2D(
                                    pos.X - xOffset - pcqtWall.WallRabbet.RabbetObliqueWidth,
                                    pcqtWall.BeamWidth)
                            }.Select(x => new Point2D(-x.X,
                                    -x.Y) + Vector2D.YAxis * pcqtWall.BeamWidth)
                                .ToList());
                            modelBase.AddEntity(BackTopViewOrigin, polyline2);

                            // Polylines three and four repeat the first two on the far side of the
                            // gap. They start at pos.X + xOffset, or that plus RabbetObliqueWidth,
                            // and run to Length.
                            DxfLwPolyline polyline3 = new();
                            polyline3.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
                            polyline3.Vertices.AddRange(new List<Point2D>
                            {
                                new Point2D(pos.X + xOffset, pcqtWall.BeamWidth),
                                new Point2D(
                                    pos.X + xOffset,
                                    pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth),
                                new Point2D(pcqtWall.Length,
                                    pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth)
                            }.Select(x => new Point2D(-x.X,
                                    -x.Y) + Vector2D.YAxis * pcqtWall.BeamWidth)
                                .ToList());
                            modelBase.AddEntity(BackTopViewOrigin, polyline3);

                            DxfLwPolyline polyline4 = new();
                            polyline4.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
                            polyline4.Vertices.AddRange(new List<Point2D>
                            {
                                new Point2D(pos.X + xOffset + pcqtWall.WallRabbet.RabbetObliqueWidth,
                                    pcqtWall.BeamWidth),
                                new Point2D(
                                    pos.X + xOffset + pcqtWall.WallRabbet.RabbetObliqueWidth,
                                    pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth +
                                    pcqtWall.WallRabbet.RabbetObliqueWidth), new Point2D(pcqtWall.Length,
                                    pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth +
                                    pcqtWall.WallRabbet.RabbetObliqueWidth)
                            }.Select(x => new Point2D(-x.X,
                                    -x.Y) + Vector2D.YAxis * pcqtWall.BeamWidth)
                                .ToList());
                            modelBase.AddEntity(BackTopViewOrigin, polyline4);
                        }
                        else
                        {
                            // With two or more elements, they are sorted by X and only the first
                            // and last are used as gap centres. Any element between them lies
                            // under the continuous polylines five and six, with no gap.
                            var xSort = electricalBoxs.Where(x => x.Name == "pcqj吊钉").OrderBy(x=>x.Location.X).ToList();
                            
                            var angle1 = new Point3D(xSort.First().Location.X - pcqtWall.LeftSideLength,
                                xSort.First().Location.Y,
                                xSort.First().Location.Z);
                            var angle2 = new Point3D(xSort.Last().Location.X - pcqtWall.LeftSideLength,
                                xSort.Last().Location.Y,
                                xSort.Last().Location.Z);

                            // Polylines one to four match the single-element case, with the gap
                            // around angle1 at the near end and the gap around angle2 at the far
                            // end.
                            DxfLwPolyline polyline1 = new();
                            polyline1.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
                            polyline1.Vertices.AddRange(new List<Point2D>
                            {
                                new Point2D(0, pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth),
                                new Point2D(
                                    angle1.X - xOffset,
                                    pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth),
                                new Point2D(angle1.X - xOffset, pcqtWall.BeamWidth)
                            }.Select(x => new Point2D(-x.X,
                                    -x.Y) + Vector2D.YAxis * pcqtWall.BeamWidth)
                                .ToList());
                            modelBase.AddEntity(BackTopViewOrigin, polyline1);

                            DxfLwPolyline polyline2 = new();
                            polyline2.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
                            polyline2.Vertices.AddRange(new List<Point2D>
                            {
                                new Point2D(0, pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth +
                                               pcqtWall.WallRabbet.RabbetObliqueWidth),
                                new Point2D(
                                    angle1.X - xOffset - pcqtWall.WallRabbet.RabbetObliqueWidth,
                                    pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth +
                                    pcqtWall.WallRabbet.RabbetObliqueWidth),
                                new Point2D(angle1.X - xOffset - pcqtWall.WallRabbet.RabbetObliqueWidth,
                                    pcqtWall.BeamWidth)
                            }.Select(x => new Point2D(-x.X,
                                    -x.Y) + Vector2D.YAxis * pcqtWall.BeamWidth)
                                .ToList());
                            modelBase.AddEntity(BackTopViewOrigin, polyline2);

                            DxfLwPolyline polyline3 = new();
                            polyline3.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
                            polyline3.Vertices.AddRange(new List<Point2D>
                            {
                                new Point2D(angle2.X + xOffset, pcqtWall.BeamWidth),
                                new Point2D(angle2.X + xOffset, pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth),
                                new Point2D(pcqtWall.Length, pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth)
                            }.Select(x => new Point2D(-x.X,
                                -x.Y) + Vector2D.YAxis * pcqtWall.BeamWidth)
                                .ToList());
                            modelBase.AddEntity(BackTopViewOrigin, polyline3);

                            DxfLwPolyline polyline4 = new();
                            polyline4.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
                            polyline4.Vertices.AddRange(new List<Point2D>
                            {
                                new Point2D(angle2.X + xOffset + pcqtWall.WallRabbet.RabbetObliqueWidth,
                                    pcqtWall.BeamWidth),
                                new Point2D(angle2.X + xOffset + pcqtWall.WallRabbet.RabbetObliqueWidth,
                                    pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth +
                                    pcqtWall.WallRabbet.RabbetObliqueWidth), new Point2D(pcqtWall.Length,
                                    pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth +
                                    pcqtWall.WallRabbet.RabbetObliqueWidth)
                            }.Select(x => new Point2D(-x.X,
                                    -x.Y) + Vector2D.YAxis * pcqtWall.BeamWidth)
                                .ToList());
                            modelBase.AddEntity(BackTopViewOrigin, polyline4);

                            // Polylines five and six bridge from just after the first gap to just
                            // before the last one, turning to the beam edge at both ends. The
                            // inner one is shortened by RabbetObliqueWidth on each side.
                            DxfLwPolyline polyline5 = new();
                            polyline5.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
                            polyline5.Vertices.AddRange(new List<Point2D>
                            {
                                new Point2D(angle1.X + xOffset, pcqtWall.BeamWidth),
                                new Point2D(angle1.X + xOffset, pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth),
                                new Point2D(angle2.X - xOffset, pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth),
                                new Point2D(angle2.X - xOffset, pcqtWall.BeamWidth)
                            }.Select(x => new Point2D(-x.X,
                                    -x.Y) + Vector2D.YAxis * pcqtWall.BeamWidth)
                                .ToList());
                            modelBase.AddEntity(BackTopViewOrigin, polyline5);

                            DxfLwPolyline polyline6 = new();
                            polyline6.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
                            polyline6.Vertices.AddRange(new List<Point2D>
                            {
                                new Point2D(angle1.X + xOffset + pcqtWall.WallRabbet.RabbetObliqueWidth,
                                    pcqtWall.BeamWidth),
                                new Point2D(angle1.X + xOffset + pcqtWall.WallRabbet.RabbetObliqueWidth,
                                    pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth +
                                    pcqtWall.WallRabbet.RabbetObliqueWidth),
                                new Point2D(angle2.X - xOffset - pcqtWall.WallRabbet.RabbetObliqueWidth,
                                    pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth +
                                    pcqtWall.WallRabbet.RabbetObliqueWidth),
                                new Point2D(angle2.X - xOffset - pcqtWall.WallRabbet.RabbetObliqueWidth,
                                    pcqtWall.BeamWidth)
                            }.Select(x => new Point2D(-x.X,
                                    -x.Y) + Vector2D.YAxis * pcqtWall.BeamWidth)
                                .ToList());
                            modelBase.AddEntity(BackTopViewOrigin, polyline6);


                            // Five chain dimensions at -300 are given relative to
                            // BackTopViewOrigin in mirrored X. With Length 3000, elements at 500
                            // and 2500, and RabbetObliqueWidth 20, they span 0 to -405, -425 to
                            // -575, -3000 to -2595, -2425 to -2575 and -595 to -2405.
                            modelBase.AddEntity(BackTopViewOrigin, DrawEx.AlignedDimension(new Point2D(0,  0),
                                new Point2D(-(angle1.X - xOffset - pcqtWall.WallRabbet.RabbetObliqueWidth),  0),
                                -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                            modelBase.AddEntity(BackTopViewOrigin, DrawEx.AlignedDimension(new Point2D(-(angle1.X - xOffset),  0),
                                new Point2D(-(angle1.X + xOffset),  0), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                            modelBase.AddEntity(BackTopViewOrigin,
                                DrawEx.AlignedDimension(new Point2D(-pcqtWall.Length,  0),
                                    new Point2D(-(angle2.X + xOffset + pcqtWall.WallRabbet.RabbetObliqueWidth),
                                         0), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                            modelBase.AddEntity(BackTopViewOrigin, DrawEx.AlignedDimension(new Point2D(-(angle2.X - xOffset),  0),
                                new Point2D(-(angle2.X + xOffset),  0), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                            modelBase.AddEntity(BackTopViewOrigin,
                                DrawEx.AlignedDimension(new Point2D(-(angle1.X + xOffset + pcqtWall.WallRabbet.RabbetObliqueWidth),  0),
                                    new Point2D(-(angle2.X - xOffset - pcqtWall.WallRabbet.RabbetObliqueWidth),  0),
                                    -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                            
                            // These four dimensions go straight into Model.Entities rather than
                            // through AddEntity, so rPoint adds the view origin by hand. Each one
                            // measures the RabbetObliqueWidth strip beside a gap edge and passes
                            // an extra point 370 below to AlignedDimension. With origin X 10000
                            // and angle1 500, the first one runs from 9595 to 9575.
                            var rPoint = new Vector2D(BackTopViewOrigin.X, BackTopViewOrigin.Y);
                            var dPoint1 = new Point2D(-angle1.X, 0) + rPoint;
                            var dPoint2 = new Point2D(-angle2.X, 0) + rPoint;
                            modelBase.Model.Entities.Add(DrawEx.AlignedDimension(new Point2D(dPoint1.X + xOffset + pcqtWall.WallRabbet.RabbetObliqueWidth, dPoint1.Y),
                                new Point2D(dPoint1.X + xOffset,  dPoint1.Y), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)
                                ,new Point2D(dPoint1.X + xOffset,  dPoint1.Y -370),1));
                            modelBase.Model.Entities.Add(DrawEx.AlignedDimension(new Point2D(dPoint1.X - xOffset - pcqtWall.WallRabbet.RabbetObliqueWidth, dPoint1.Y),
                                new Point2D(dPoint1.X - xOffset,  dPoint1.Y), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)
                                ,new Point2D(dPoint1.X - xOffset,  dPoint1.Y -370),1));
                            // dPoint1.Y is used for the angle2 dimensions too; both points have Y
                            // equal to the origin's Y, so the row stays level.
                            modelBase.Model.Entities.Add(DrawEx.AlignedDimension(new Point2D(dPoint2.X + xOffset + pcqtWall.WallRabbet.RabbetObliqueWidth, dPoint1.Y),
                                new Point2D(dPoint2.X + xOffset,  dPoint1.Y), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)
                                ,new Point2D(dPoint2.X + xOffset,  dPoint1.Y -370),1));
                            modelBase.Model.Entities.Add(DrawEx.AlignedDimension(new Point2D(dPoint2.X - xOffset - pcqtWall.WallRabbet.RabbetObliqueWidth, dPoint1.Y),
                                new Point2D(dPoint2.X - xOffset,  dPoint1.Y), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)
                                ,new Point2D(dPoint2.X - xOffset,  dPoint1.Y -370),1));
                        }
                    }
                    else
                    {
                        // Other rabbets draw four full-length lines, symmetric about the beam
                        // centre and not mirrored in y. With BeamWidth 200, RabbetWidth 50 and
                        // RabbetObliqueWidth 10 they lie at y = 75, 65, 125 and 135.
                        modelBase.AddEntity(BackTopViewOrigin,
                            new DxfLine(new Point2D(0, (pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth) / 2),
                                    new Point2D(-pcqtWall.Length, (pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth) / 2))
                                { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
                        modelBase.AddEntity(BackTopViewOrigin, new DxfLine(new Point2D(0,
                                    (pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth) / 2 -
                                    pcqtWall.WallRabbet.RabbetObliqueWidth),
                                new Point2D(-pcqtWall.Length, (pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth) / 2 - pcqtWall.WallRabbet.RabbetObliqueWidth))
                            { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
                        modelBase.AddEntity(BackTopViewOrigin,
                            new DxfLine(
                                    new Point2D(0,
                                        pcqtWall.BeamWidth - (pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth) / 2),
                                    new Point2D(-pcqtWall.Length,
                                        pcqtWall.BeamWidth - (pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth) / 2))
                                { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
                        modelBase.AddEntity(BackTopViewOrigin,
                            new DxfLine(
                                    new Point2D(0,
                                        pcqtWall.BeamWidth - (pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth) / 2 +
                                        pcqtWall.WallRabbet.RabbetObliqueWidth),
                                    new Point2D(-pcqtWall.Length, pcqtWall.BeamWidth - (pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth) / 2 + pcqtWall.WallRabbet.RabbetObliqueWidth))
                                { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
                        List<DxfEntity> dim = new();
                        // Element X offsets are rounded to int with Convert.ToInt32, so halves
                        // round to even. Elements sharing an X collapse to one value, and the
                        // values are sorted ascending. offsetDims[0] exists because this code runs
                        // only inside the Any branch.
                        var offsetDims = electricalBoxs.Select(x => Convert.ToInt32(x.Location.X - pcqtWall.LeftSideLength)).Distinct().OrderBy(x => x).ToList();
                        var offsetDimspoint = new List<int>();
                        offsetDimspoint.Add(0);
                        offsetDimspoint.Add(offsetDims[0]);
                        offsetDims.Add(pcqtWall.Length);
                        offsetDimspoint.AddRange(offsetDims);
                        // One dimension is made for each consecutive pair in offsetDimspoint,
                        // which starts at 0 and has Length appended at the end.
                        for (int i = 0; i < offsetDimspoint.Count - 1; i++)
                        {
                            // Points are written as Length - p and placed at origin.X - Length, so
                            // offset p lands at origin.X - p. With Length 3000 and p 500, the
                            // local X is 2500. This chain uses DimStyle at -200, not the
                            // DimSubStyle used above.
                            dim.Add(DrawEx.AlignedDimension(new Point2D(pcqtWall.Length - offsetDimspoint[i], 0),
                                new Point2D(pcqtWall.Length - offsetDimspoint[i + 1],  0), -200, modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
                        }
                        
                        modelBase.AddEntity(new Point2D(BackTopViewOrigin.X - pcqtWall.Length, BackTopViewOrigin.Y), dim);
                    }
                }
            }
            else
            {
                // With no lifting elements, the rabbet lines run the whole length from 0 to
                // -Length, with no gaps and no chain dimensions.
                if (pcqtWall.WallRabbet != null)
                {
                    if (pcqtWall.WallRabbet.Name == "企口")
                    {
                        // "企口" without elements draws two lines at y = BeamWidth - RabbetWidth and
                        // RabbetObliqueWidth below it: 150 and 130 for BeamWidth 200, RabbetWidth
                        // 50 and RabbetObliqueWidth 20.
                        modelBase.AddEntity(BackTopViewOrigin,
                            new DxfLine(
                                new Point2D(0, pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth),
                                new Point2D(-pcqtWall.Length, pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth))
                            { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
                        modelBase.AddEntity(BackTopViewOrigin,
                            new DxfLine(
                                new Point2D(0, pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth - pcqtWall.WallRabbet.RabbetObliqueWidth),
                                new Point2D(-pcqtWall.Length, pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth - pcqtWall.WallRabbet.RabbetObliqueWidth))
                            { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
                    }
                    else
                    {
                        // These are the same four symmetric lines as the branch with elements,
                        // here without the dimension chain.
                        modelBase.AddEntity(BackTopViewOrigin, new DxfLine(new Point2D(0, (pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth) / 2),
                                new Point2D(-pcqtWall.Length, (pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth) / 2))
                            { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
                        modelBase.AddEntity(BackTopViewOrigin, new DxfLine(new Point2D(0,
                                    (pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth) / 2 -
                                    pcqtWall.WallRabbet.RabbetObliqueWidth),
                                new Point2D(-pcqtWall.Length, (pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth) / 2 - pcqtWall.WallRabbet.RabbetObliqueWidth))
                            { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
                        modelBase.AddEntity(BackTopViewOrigin,
                            new DxfLine(
                                    new Point2D(0,
                                        pcqtWall.BeamWidth - (pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth) / 2),
                                    new Point2D(-pcqtWall.Length, pcqtWall.BeamWidth - (pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth) / 2))
                                { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
                        modelBase.AddEntity(BackTopViewOrigin,
                            new DxfLine(
                                    new Point2D(0,
                                        pcqtWall.BeamWidth - (pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth) / 2 +
                                        pcqtWall.WallRabbet.RabbetObliqueWidth),
                                    new Point2D(-pcqtWall.Length, pcqtWall.BeamWidth - (pcqtWall.BeamWidth - pcqtWall.WallRabbet.RabbetWidth) / 2 + pcqtWall.WallRabbet.RabbetObliqueWidth))
                                { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
                    }
                }
            }

            // The hatch is first set to the predefined "ANSI31" pattern at scale 30 on the PCHatch
            // layer, before CopyFrom copies the template hatch into it.
            var dxfhatch = new DxfHatch()
            {
                HatchPatternType = HatchPatternType.Predefined,
                HatchStyle = HatchStyle.Outer,
                Pattern = new DxfPattern("ANSI31"),
                Scale = 30,
                PixelSize = 7
            };
            dxfhatch.Layer = modelBase.GetLayer(XBConfig.PCHatch);
            var hatch = dxfhatch;
            // The clone context uses the current model as both source and target. The template is
            // the first DxfHatch inside the HatchBlock block.
            var cloneContext =
                new CloneContext(modelBase.Model, modelBase.Model, ReferenceResolutionType.ClearAndDetach);
            hatch.CopyFrom(modelBase.GetBlock(XBConfig.HatchBlock).Entities
                .FirstOrDefault(x => x is DxfHatch), cloneContext);
            // The hatch is handed to AddEntity before its boundary is replaced. The boundaries
            // copied from the template are then cleared, and the new boundary points are given in
            // drawing coordinates by adding BackTopViewOrigin to each corner.
            modelBase.AddEntity(BackTopViewOrigin, hatch);
            hatch.BoundaryPaths.Clear();
            var hatchPoints = corners.Select(x => new Point2D(x.X + BackTopViewOrigin.X, x.Y + BackTopViewOrigin.Y))
                .ToList();
            // The single external polyline boundary reuses the mirrored outline corners, so the
            // hatch fills the same shape as the wipeout.
            hatch.BoundaryPaths.Add(new DxfHatch.BoundaryPath
            {
                PolylineData = new DxfHatch.BoundaryPath.Polyline(hatchPoints)
                {
                    Closed = true
                },
                IsExternal = true,
                Type = BoundaryPathType.External | BoundaryPathType.Polyline | BoundaryPathType.Derived
            });

            // Beam edge lines are drawn only when the wall is wider than the beam. With Width 300
            // and BeamWidth 200: _offsetX 0 gives one line at y = 200, _offsetX 100 gives one line
            // at y = 100, and _offsetX 50 gives lines at 50 and 250.
            if (pcqtWall.Width > pcqtWall.BeamWidth)
            {
                if (_offsetX == 0)
                {
                    modelBase.AddEntity(BackTopViewOrigin,
                        new DxfLine(new Point2D(-pcqtWall.Length, pcqtWall.BeamWidth + _offsetX),
                            new Point2D(0, _offsetX + pcqtWall.BeamWidth))
                            { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
                }
                else if (_offsetX == pcqtWall.Width - pcqtWall.BeamWidth)
                {
                    modelBase.AddEntity(BackTopViewOrigin,
                        new DxfLine(new Point2D(-pcqtWall.Length, _offsetX),
                            new Point2D(0, _offsetX)) { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
                }
                else
                {
                    modelBase.AddEntity(BackTopViewOrigin,
                        new DxfLine(new Point2D(-pcqtWall.Length, _offsetX),
                            new Point2D(0, _offsetX)) { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
                    modelBase.AddEntity(BackTopViewOrigin,
                        new DxfLine(new Point2D(-pcqtWall.Length, pcqtWall.BeamWidth + _offsetX),
                            new Point2D(0, _offsetX + pcqtWall.BeamWidth))
                            { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
                }
            }

            // The title "俯视图" is placed 400 below the view origin at half the wall length in
            // mirrored X.
            var dxftext = DrawEx.Addtext("俯视图", new Point2D(-pcqtWall.Length * 0.5, -400),
                ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
            // The underline is built from the text's geometry by GetUnderline. It goes on the same
            // text layer with a constant width of 10.
            var underline = new DxfLwPolyline(DxfExtensions.GetUnderline(dxftext));
            underline.Layer = modelBase.GetLayer(XBConfig.PCText);
            underline.ConstantWidth = 10;
            modelBase.AddEntity(BackTopViewOrigin, dxftext);
            modelBase.AddEntity(BackTopViewOrigin, underline);
        }
    }
}
