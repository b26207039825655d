/*
 * Builds the inner front elevation of a precast wall into a CAD model. It places block inserts for
 * each kind of rebar, anchor plates, sleeves and electrical boxes, then adds the wall outline,
 * window opening, a beam line, dimensions, the view title and two section marks. Every entity is
 * added through modelBase.AddEntity with the same origin p2, so all parts of the view move
 * together. 3D element positions are shifted left by the wall's LeftSideLength and then projected
 * into view coordinates by PCQTCWallExtensions.TransformToFront. Several rebar kinds are grouped
 * by coordinate and only the first of each group is drawn, so bars that coincide in this view
 * appear once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using solraLor.XB.License;
using WW;
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using WW.Math.Geometry;

using Wall = Autodesk.Revit.DB.Wall;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.App.PCQTC.PCQTCExtension;
using solraLor.XB.App.PCQT.PCQTWallDrawing;

namespace solraLor.XB.App.PCQTC.PCQTCDrawing
{
    public partial class PCQTCDrawingCommand : BaseCommand
    {
        /// <summary>
        /// Reads layout data from pcqtcWall and writes only into modelBase and the _innerViewOrigin
        /// field. It relies on every block and layer named here being resolvable through
        /// modelBase.GetBlock and modelBase.GetLayer.
        /// </summary>
        private void DrawFrontView(PCQTCWall pcqtcWall, ModelBase modelBase)
        {
            //左侧钢筋画法
            var right = pcqtcWall.Length + pcqtcWall.Width + 1200;
            // p2 lies left of _acutViewOrigin by Length + Width + 1200, on the same Y. For
            // example, Length 3000 and Width 200 put it 4400 to the left.
            var p2 = new Point2D(_acutViewOrigin.X - right, _acutViewOrigin.Y);
            // Horizontal distribution bars are inserted at their center and rotated by their
            // normal. The center is first shifted left by LeftSideLength, converted from mm to
            // feet to match the Revit XYZ, and then projected.
            modelBase.AddEntity(p2, pcqtcWall.StraightRebars.Where(x => x.Name == "水平分布钢筋")
                .Select(x =>
                {
                    // Each rebar uses its own block, named by its block name plus the suffix
                    // "-Front".
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);
                    var dxfInsert = new DxfInsert(block,
                        PCQTCWallExtensions.TransformToFront(x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                    {
                        Layer = modelBase.GetLayer("PC 水平筋（X）"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return dxfInsert;
                }).ToList());
            // Vertical distribution bars are placed the same way as the horizontal bars, on their
            // own layer.
            modelBase.AddEntity(p2, pcqtcWall.StraightRebars.Where(x => x.Name == "竖直分布筋")
                .Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);
                    var dxfInsert =
                        new DxfInsert(block,
                            PCQTCWallExtensions.TransformToFront(x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                        {
                            Layer = modelBase.GetLayer("PC 水平筋（Y）"),
                            Rotation = x.Normal.GetRotation()
                        };
                    return dxfInsert;
                }).ToList());

            // Window-edge vertical bars that share one X are grouped, and only the First of each
            // group is inserted, giving one insert per distinct X.
            foreach (var group in pcqtcWall.ComplexShapeRebars.Where(x => x.Name == "窗边竖向筋").GroupBy(a => a.Location.X))
            {
                modelBase.AddEntity(p2, group.Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);
                    // The insert point is the bar's vertical midpoint. Height runs from Location.Z
                    // to the end of the last rebar segment, so Location.Z 0 and an end Z of 3 ft
                    // give a point 1.5 ft up.
                    var height = x.RebarLines.Last().GetEndPoint(1).Z - x.Location.Z;
                    var point = x.Location.Add(XYZ.BasisZ * height / 2)
                        .Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet());
                    // Rotation comes from the direction of the first rebar segment, not from a
                    // normal as for the straight bars.
                    var dxfInsert = new DxfInsert(block, PCQTCWallExtensions.TransformToFront(point))
                    {
                        Layer = modelBase.GetLayer("PC 纵向筋"),
                        Rotation = x.RebarLines.First().Direction.GetRotation()
                    };
                    return dxfInsert;
                }).First());
            }

            // Corner-guard bars are grouped by X and Z together, so each distinct X/Z pair gets
            // exactly one insert.
            foreach (var group in pcqtcWall.ComplexShapeRebars.Where(x => x.Name == "护角筋")
                .GroupBy(a => new { a.Location.X, a.Location.Z }))
            {
                modelBase.AddEntity(p2, group.Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);
                    // No insertion point is passed here, unlike the positioned inserts above. The
                    // result therefore depends on the DxfInsert default, the block's own geometry
                    // and p2.
                    var dxfInsert = new DxfInsert(block)
                    {
                        Layer = modelBase.GetLayer("PC 护角筋")
                    };
                    return dxfInsert;
                }).First());
            }

            // Infill-wall connecting bars use the same center, shift, projection and normal
            // rotation as the distribution bars.
            modelBase.AddEntity(p2, pcqtcWall.StraightRebars.Where(x => x.Name == "填充墙连接钢筋")
                .Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);
                    var dxfInsert = new DxfInsert(block,
                        PCQTCWallExtensions.TransformToFront(x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                    {
                        Layer = modelBase.GetLayer("PC 墙 柱主筋"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return dxfInsert;
                }).ToList());

            // Closed beam stirrups, and the open stirrups below, are added only when at least one
            // exists. The other lists are passed to AddEntity even when they are empty.
            var closedHoops = pcqtcWall.HoopRebars.Where(x => x.Name == "梁闭口箍筋");
            if (closedHoops.Any())
            {
                modelBase.AddEntity(p2, closedHoops.Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);
                    var dxfInsert = new DxfInsert(block,
                        PCQTCWallExtensions.TransformToFront(x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return dxfInsert;
                }).ToList());
            }

            var openHoops = pcqtcWall.URears.Where(x => x.Name == "梁开口箍筋");
            if (openHoops.Any())
            {
                modelBase.AddEntity(p2, openHoops.Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);
                    // Open stirrups are raised by half of (LeftLength - Diameter) in mm before the
                    // left shift. For example, LeftLength 400 and Diameter 10 lift the point 195
                    // mm.
                    var dxfInsert = new DxfInsert(block,
                        PCQTCWallExtensions.TransformToFront(x.Location.Add(XYZ.BasisZ * (x.LeftLength - x.Diameter).MmToFeet() / 2)
                            .Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return dxfInsert;
                }).ToList());
            }

            // Beam bottom bars get one insert per distinct Location.Z, with no insertion point and
            // zero rotation.
            foreach (var group in pcqtcWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁底筋").GroupBy(a => a.Location.Z))
            {
                modelBase.AddEntity(p2, group.Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);
                    var dxfInsert = new DxfInsert(block)
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = 0
                    };
                    return dxfInsert;
                }).First());
            }

            // Straight beam waist bars are grouped by their whole Center point, so only bars with
            // an identical center collapse into one insert.
            foreach (var group in pcqtcWall.StraightRebars.Where(x => x.Name == "填充墙梁腰筋").GroupBy(a => a.Center))
            {
                modelBase.AddEntity(p2, group.Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);
                    var dxfInsert = new DxfInsert(block,
                        PCQTCWallExtensions.TransformToFront(x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return dxfInsert;
                }).First());
            }

            // Waist bars stored as complex shapes are handled like the bottom bars: one insert per
            // Location.Z, no insertion point and zero rotation.
            foreach (var group in pcqtcWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁腰筋").GroupBy(a => a.Location.Z))
            {
                modelBase.AddEntity(p2, group.Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);
                    var dxfInsert = new DxfInsert(block)
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = 0
                    };
                    return dxfInsert;
                }).First());
            }

            // Anchor plates are taken row by row (same Z), then column by column (same X) within
            // each row.
            foreach (var row in pcqtcWall.AnchorSlabs.Where(x => x.Name == "锚固板").GroupBy(a => a.Location.Z))
            {
                // mark counts the X-groups already drawn in the current row and restarts at zero
                // for every row.
                var mark = 0;
                foreach (var group in row.GroupBy(a => a.Location.X))
                {
                    modelBase.AddEntity(p2, group.Select(x =>
                    {
                        var blockName = x.GetBlockName() + "-FrontLeft";
                        // Only the second X-group in a row uses the -FrontRight block; the first
                        // group, and any third or later group, use -FrontLeft. The order follows
                        // GroupBy, which keeps the order in which keys first appear in the source.
                        if (mark == 1)
                        {
                            blockName = x.GetBlockName() + "-FrontRight";
                        }
                        var block = modelBase.GetBlock(blockName);
                        // The location is rebuilt as a new XYZ, shifted left and projected, and
                        // one insert is drawn per X-group.
                        var dxfInsert = new DxfInsert(block,
                            PCQTCWallExtensions.TransformToFront(new XYZ(x.Location.X, x.Location.Y, x.Location.Z)
                                .Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                        {
                            Layer = modelBase.GetLayer("PC 连接件")
                        };
                        return dxfInsert;
                    }).First());
                    mark++;
                }
            }

            // Window-edge stirrups are grouped by Center.Z, but each whole group is passed to
            // AddEntity, so every stirrup in the group gets an insert.
            foreach (var group in pcqtcWall.HoopRebars.Where(x => x.Name == "窗边箍筋").GroupBy(a => a.Center.Z))
            {
                modelBase.AddEntity(p2, group.Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);
                    var point = x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet());
                    var dxfInsert = new DxfInsert(block, PCQTCWallExtensions.TransformToFront(point))
                    {
                        Layer = modelBase.GetLayer("PC 钢筋放样")
                    };
                    return dxfInsert;
                }));
            }

            // GetFront returns the outline loops. At least one loop must exist, or the fronts[0]
            // index below throws.
            var fronts = pcqtcWall.GetFront();
            var dxfWipeout = new DxfWipeout { Layer = modelBase.GetLayer("PC 躯体轮廓") };


            // The first loop becomes a wipeout polygon on the outline layer. The loops from index
            // 1 onward are drawn as closed polylines on the boundary layer.
            dxfWipeout.SetWipeoutPolygon(fronts[0]);
            //主视图边线

            modelBase.AddEntity(p2, dxfWipeout);

            for (var k = 1; k < fronts.Count; k++)
            {
                modelBase.AddEntity(p2, new DxfLwPolyline(fronts[k])
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary),
                    Closed = true
                });
            }

            //门窗洞口左侧线上面
            var winLeftTop = pcqtcWall.GetWindowOpeningViewVertex(1);
            // A closed polyline through the vertices returned by GetWindowOpeningViewVertex(1).
            var dxfw = new DxfLwPolyline
            {
                Layer = modelBase.GetLayer(XBConfig.PCBoundary),
                Closed = true
            };
            dxfw.Vertices.AddRange(winLeftTop);

            modelBase.AddEntity(p2, dxfw);

            // The wall builds its own dimension entities from modelBase, and they are placed
            // relative to p2 like everything else.
            modelBase.AddEntity(p2, pcqtcWall.GetInnerViewDims(modelBase));

            //长方形轮廓
            if (pcqtcWall.BeamWidth != pcqtcWall.Width)
            {
                // This line is drawn only when the beam width differs from the wall width. It uses
                // view units directly, without TransformToFront, at y = LevelHeight - BeamHeight +
                // BeamOverLevelHeight, from x 0 to Length. For example, 2900 - 500 + 0 places it
                // at y 2400.
                modelBase.AddEntity(p2, new DxfLine(new Point2D(0, pcqtcWall.LevelHeight - pcqtcWall.BeamHeight + pcqtcWall.BeamOverLevelHeight),
                    new Point2D(pcqtcWall.Length, pcqtcWall.LevelHeight - pcqtcWall.BeamHeight + pcqtcWall.BeamOverLevelHeight))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });
            }



            // Sleeves are inserted L1 mm above their location, after the left shift, with no
            // rotation set.
            modelBase.AddEntity(p2, pcqtcWall.Sleeves.Select(x =>
            {
                var blockName = x.GetBlockName() + "-Front";
                var block = modelBase.GetBlock(blockName);
                var dxfInsert =
                    new DxfInsert(block,
                        PCQTCWallExtensions.TransformToFront(x.Location.Add(XYZ.BasisZ * x.L1.MmToFeet()).Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()))) { Layer = modelBase.GetLayer("PC 套筒") };
                return dxfInsert;
            }).ToList());
            //暗盒等


            modelBase.AddEntity(p2, pcqtcWall.ElectricalBoxes.Where(x => x.Name == "86Box" && x.HostfaceNormal.Y < -0.99)
                .Select(x =>
                {
                    // Only boxes whose host face normal has Y below -0.99, so facing almost
                    // straight along -Y, are drawn in this view. These positions are DbXYZ, and
                    // LeftSideLength is subtracted without MmToFeet, unlike the XYZ rebar
                    // positions.
                    var block = modelBase.GetBlock(XBConfig.PC86);
                    var dxfInsert = new DxfInsert(block, PCQTCWallExtensions.TransformToFront(new DbXYZ(x.Location.X - pcqtcWall.LeftSideLength, x.Location.Y, x.Location.Z)))
                    {
                        Layer = modelBase.GetLayer(XBConfig.PCElectricalBox)
                    };
                    return dxfInsert;
                }).ToList());

            modelBase.AddEntity(p2,
                pcqtcWall.ElectricalBoxes.Where(x => x.Name == "S19凹-INS" && x.HostfaceNormal.Y < -0.99).Select(
                    x =>
                    {
                        // Each recessed-box name maps to its own block name, and the lookup string
                        // is used exactly as written.
                        var block = modelBase.GetBlock("S19凹");
                        var dxfInsert =
                            new DxfInsert(block,
                                PCQTCWallExtensions.TransformToFront(new DbXYZ(x.Location.X - pcqtcWall.LeftSideLength,
                                    x.Location.Y, x.Location.Z)))
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCElectricalBox)
                            };
                        return dxfInsert;
                    }).ToList());
            modelBase.AddEntity(p2,
                pcqtcWall.ElectricalBoxes.Where(x => x.Name == "S32凹" && x.HostfaceNormal.Y < -0.99).Select(
                    x =>
                    {
                        var block = modelBase.GetBlock("s32凹");
                        var dxfInsert =
                            new DxfInsert(block,
                                PCQTCWallExtensions.TransformToFront(new DbXYZ(x.Location.X - pcqtcWall.LeftSideLength,
                                    x.Location.Y, x.Location.Z)))
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCElectricalBox)
                            };
                        return dxfInsert;
                    }).ToList());
            modelBase.AddEntity(p2,
                pcqtcWall.ElectricalBoxes.Where(x => x.Name == "S31凹-INS" && x.HostfaceNormal.Y < -0.99).Select(
                    x =>
                    {
                        var block = modelBase.GetBlock("s31凹");
                        var dxfInsert =
                            new DxfInsert(block,
                                PCQTCWallExtensions.TransformToFront(new DbXYZ(x.Location.X - pcqtcWall.LeftSideLength,
                                    x.Location.Y, x.Location.Z)))
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCElectricalBox)
                            };
                        return dxfInsert;
                    }).ToList());
            modelBase.AddEntity(p2,
                pcqtcWall.ElectricalBoxes.Where(x => x.Name == "圆洞" && x.HostfaceNormal.Y < -0.99).Select(
                    x =>
                    {
                        // Round holes are drawn as circles of radius 10 centered on the projected
                        // location.
                        var center = PCQTCWallExtensions.TransformToFront(new DbXYZ(x.Location.X - pcqtcWall.LeftSideLength,
                            x.Location.Y, x.Location.Z));
                        var dxf = new DxfCircle(center, 10) { Layer = modelBase.GetLayer(XBConfig.PCBoundary) };
                        return dxf;
                    }).ToList());
            modelBase.AddEntity(p2,
                pcqtcWall.ElectricalBoxes.Where(x => x.Name == "单线盒手孔" && x.HostfaceNormal.Y < -0.99).Select(
                    x =>
                    {
                        // The single hand-hole outline has four points: 50 either side at center
                        // height, down to 55 either side 180 below. That makes a trapezoid 100
                        // wide at the top and 110 at the bottom.
                        var center = PCQTCWallExtensions.TransformToFront(new DbXYZ(x.Location.X - pcqtcWall.LeftSideLength,
                            x.Location.Y, x.Location.Z));
                        var dxf = new DxfLwPolyline { Layer = modelBase.GetLayer(XBConfig.PCBoundary) };
                        dxf.Vertices.AddRange(new List<Point2D>
                        {
                            new Point2D(center.X - 55, center.Y - 180),
                            new Point2D(center.X - 50, center.Y),
                            new Point2D(center.X + 50, center.Y),
                            new Point2D(center.X + 55, center.Y - 180)
                        });
                        return dxf;
                    }).ToList());
            modelBase.AddEntity(p2,
                pcqtcWall.ElectricalBoxes.Where(x => x.Name == "双线盒手孔" && x.HostfaceNormal.Y < -0.99).Select(
                    x =>
                    {
                        // The double hand hole has the same shape at 170 wide on top and 180 at
                        // the bottom, 180 deep.
                        var center = PCQTCWallExtensions.TransformToFront(new DbXYZ(x.Location.X - pcqtcWall.LeftSideLength,
                            x.Location.Y, x.Location.Z));
                        var dxf = new DxfLwPolyline { Layer = modelBase.GetLayer(XBConfig.PCBoundary) };
                        dxf.Vertices.AddRange(new List<Point2D>
                        {
                            new Point2D(center.X - 90, center.Y - 180),
                            new Point2D(center.X - 85, center.Y),
                            new Point2D(center.X + 85, center.Y),
                            new Point2D(center.X + 90, center.Y - 180)
                        });
                        return dxf;
                    }).ToList());

            // The title text sits under the wall at half its length, 600 below the view origin.
            var text1 = DrawEx.Addtext("内视图", new Point2D(pcqtcWall.Length * 0.5, -600),
                ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
            // The underline follows the extent of the title text and is drawn as a polyline with
            // constant width 10.
            var underLineList = text1.GetUnderline();
            var underline = new DxfLwPolyline(underLineList) { Layer = modelBase.GetLayer(XBConfig.PCText), ConstantWidth = 10 };

            modelBase.AddEntity(p2, text1);
            modelBase.AddEntity(p2, underline);

            // Section mark A sits 300 right of the title's X and 700 down. A ZAxis of -Z reverses
            // the extrusion direction, which mirrors the block.
            modelBase.AddEntity(p2 + new Vector2D(pcqtcWall.Length * 0.5 + 300, -700),
                new DxfInsert(modelBase.GetBlock(XBConfig.SectionMark), new Point2D(0, 0))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCText),
                    ZAxis = -Vector3D.ZAxis
                });
            // The label uses the same shifted origin as its mark, so its (90, 120) position is
            // relative to that mark.
            modelBase.AddEntity(p2 + new Vector2D(pcqtcWall.Length * 0.5 + 300, -700),
                DrawEx.Addtext("A", new Point2D(90, 120), 150,
                    modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

            // Section mark B sits 500 left of the view at half of TotalHeight, turned a quarter
            // turn and mirrored the same way.
            modelBase.AddEntity(p2 + new Vector2D(-500, pcqtcWall.TotalHeight * 0.5),
                new DxfInsert(modelBase.GetBlock(XBConfig.SectionMark), new Point2D(0, 0))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCText),
                    ZAxis = -Vector3D.ZAxis,
                    Rotation = Math.PI * 0.5
                });
            modelBase.AddEntity(p2 + new Vector2D(-500, pcqtcWall.TotalHeight * 0.5),
                DrawEx.Addtext("B", new Point2D(110, -80), 150,
                    modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

            // p2 is kept in a field so the class can refer to this view's origin after the method
            // returns.
            _innerViewOrigin = p2;
        }

    }
}
