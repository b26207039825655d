/*
 * Draws the A section of a PC wall into the drawing model, to the left of the left view. The view
 * holds the wall outline, a dashed beam outline, dimensions, one or more block inserts for each
 * named rebar group, the first sleeve with its marker lines, and an underlined title. All
 * wall-level geometry is placed at one origin taken from _leftViewOrigin. Beam rebars use a second
 * origin, origin1, which depends on _offsetX. Each insert uses the block named by the rebar's
 * GetBlockName plus a "-Side" or "-Front" suffix. The method reads _leftViewOrigin and _offsetX
 * and writes _acutViewOrigin.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using solraLor.XB.Utilities.Extension;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using WW.Math.Geometry;
using Entity = WW.Cad.Model.Entities;

namespace solraLor.XB.App.PCQT.PCQTWallDrawing
{
    public partial class PCQTDrawingCommand : BaseCommand
    {
        /// <summary>
        /// PC墙剖面图视图
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <param name="modelBase"></param>
        private void DrawView_A(PCQTWall pcqtWall, ModelBase modelBase)
        {
            // The view sits to the left of the left view by the wall width plus a 600-unit gap;
            // for a 200-wide wall, the origin moves 800 units left.
            int offsetX = 600 + pcqtWall.Width;

            var origin = new Point2D(_leftViewOrigin.X - offsetX, _leftViewOrigin.Y);

            //墙体
            var verts1 = pcqtWall.GetLeftViewVertex();
            // A closed polyline traces the wall section from the vertices that GetLeftViewVertex
            // returns.
            Entity.DxfLwPolyline arc = new Entity.DxfLwPolyline
            {
                Closed = true,
                Layer = modelBase.GetLayer("PC 躯体剖面")
            };
            arc.Vertices.AddRange(verts1);
            //梁
            var verts2 = pcqtWall.GetBeamLeftViewVertex();
            Entity.DxfLwPolyline beam = new Entity.DxfLwPolyline
            {
                Closed = false,
                Layer = modelBase.GetLayer("PC 梁虚线")
            };
            beam.Vertices.AddRange(verts2);
            // The beam outline is shifted horizontally by _offsetX, while the wall outline and
            // dimensions stay at the unshifted origin.
            modelBase.AddEntity(origin + new Vector2D(_offsetX, 0), beam);


            modelBase.AddEntity(origin, arc);
            //标注尺寸
            modelBase.AddEntity(origin, pcqtWall.GetAcutViewDims(modelBase));

            // origin1 places the beam rebars: with _offsetX zero it shifts by BeamWidth minus
            // Width (beam 250, wall 200 gives +50); when |_offsetX| equals |Width - BeamWidth| it
            // uses _offsetX itself; otherwise it is the wall origin.
            Point2D origin1;
            if (Math.Abs(_offsetX) == 0)
            {
                origin1 = origin + new Vector2D((pcqtWall.BeamWidth - pcqtWall.Width), 0);
            }
            else if (Math.Abs(_offsetX) == Math.Abs(pcqtWall.Width - pcqtWall.BeamWidth))
            {
                origin1 = origin + new Vector2D(_offsetX, 0);
            }
            else
            {
                origin1 = origin;
            }

            //填充墙连接
            var fillrebars = pcqtWall.StraightRebars.Where(x => x.Name == "填充墙连接钢筋");
            // Only the first fill-wall connection bar is drawn, using its "-Front" block; the Any
            // check makes the First call below succeed.
            if (fillrebars.Any())
            {
                modelBase.AddEntity(origin,
                    fillrebars.Select(x =>
                    {
                        var newname = $"{(x.GetBlockName())}-Front";
                        var block = modelBase.GetBlock(newname);
                        // TransformToLeft maps the bar's model-space center into this view's
                        // plane, and the bar's normal gives the insert rotation.
                        var pt1 = PCQTWallExtensions.TransformToLeft(x.Center);
                        var insert = new DxfInsert(block, pt1)
                        {
                            Layer = modelBase.GetLayer("PC 墙 柱主筋"),
                            Rotation = x.Normal.GetRotation()
                        };
                        return insert;
                    }).First()
                );
            }

            //水平筋
            modelBase.AddEntity(origin, pcqtWall.StraightRebars.Where(x => x.Name == "水平分布钢筋").Select(
                x =>
                {
                    var newname = $"{(x.GetBlockName())}-Side";
                    var block = modelBase.GetBlock(newname);
                    var pt1 = PCQTWallExtensions.TransformToLeft(x.Center);
                    var insert = new DxfInsert(block, pt1)
                    {
                        Layer = modelBase.GetLayer("PC 水平筋（X）"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return insert;
                }).ToList());

            //竖向分布接钢筋
            var group1 = pcqtWall.ComplexShapeRebars.Where(x => x.Name == "竖直分布筋").GroupBy(a => { return a.Location.Y; });
            foreach (var item in group1)
            {
                modelBase.AddEntity(origin, item.Select(
                    x =>
                    {
                        var newname = $"{(x.GetBlockName())}-Side";
                        var block = modelBase.GetBlock(newname);
                        // The insert point is fixed at (-Width, 0, 0) rather than taken from the
                        // bar location, so every group's insert lands at that same point.
                        var pt1 = new Point3D(-pcqtWall.Width, 0, 0);
                        var insert = new DxfInsert(block, pt1)
                        {
                            Layer = modelBase.GetLayer("PC 纵向筋"),
                            Rotation = x.RebarLines.First().Direction.CrossProduct(XYZ.BasisZ).GetRotation()
                        };
                        return insert;
                    }).FirstOrDefault());
            }

            //梁筋
            //闭口
            var hootrebars = pcqtWall.HoopRebars.Where(x => x.Name == "梁闭口箍筋");
            // Only the first closed beam hoop is drawn, at origin1 with a fixed X-axis rotation.
            if (hootrebars.Any())
            {
                modelBase.AddEntity(origin1, hootrebars.Select(x =>
                {
                    var newname = $"{(x.GetBlockName())}-Side";
                    var block = modelBase.GetBlock(newname);
                    var pt1 = PCQTWallExtensions.TransformToLeft(x.Center);
                    var insert = new DxfInsert(block, pt1)
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = XYZ.BasisX.GetRotation()
                    };
                    return insert;
                }).First());
            }

            //开口
            var urears = pcqtWall.URears.Where(x => x.Name == "梁开口箍筋");
            if (urears.Any())
            {
                modelBase.AddEntity(origin1,
                    urears.Select(x =>
                        {
                            var newname = $"{(x.GetBlockName())}-Side";
                            var block = modelBase.GetBlock(newname);
                            // The open stirrup's location is lowered by half its diameter,
                            // converted from mm to feet, before it is mapped to the view.
                            var pt1 = PCQTWallExtensions.TransformToLeft(x.Location.Add(-XYZ.BasisZ *
                                                  NumberEx.MmToFeet(x.Diameter) / 2));
                            var insert = new DxfInsert(block, pt1)
                            {
                                Layer = modelBase.GetLayer("PC 梁主筋"),
                                Rotation = XYZ.BasisX.GetRotation()
                            };
                            return insert;
                        }
                    ).First());
            }

            //纵向筋
            var group2 =
                pcqtWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁底筋")
                    .GroupBy(a => { return a.Location.Z; });
            foreach (var item in group2)
            {
                modelBase.AddEntity(origin1, item.Select(
                    x =>
                    {
                        var newname = $"{(x.GetBlockName())}-Side";
                        var block = modelBase.GetBlock(newname);
                        var pt1 = PCQTWallExtensions.TransformToLeft(x.Location);
                        var insert = new DxfInsert(block, pt1)
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = x.RebarLines.First().Direction.GetRotation()
                        };
                        return insert;
                    }));
            }

            //腰筋
            var group3 =
                pcqtWall.StraightRebars.Where(x => x.Name == "填充墙梁腰筋")
                    .GroupBy(a => { return a.Center.Z; });
            foreach (var item in group3)
            {
                modelBase.AddEntity(origin1, item.Select(
                    x =>
                    {
                        var newname = $"{(x.GetBlockName())}-Side";
                        var block = modelBase.GetBlock(newname);
                        // The waist bar's center is moved back along -X by LeftSideLength,
                        // converted to feet, before the transform.
                        var pt1 =
                            PCQTWallExtensions.TransformToLeft(x.Center.Add(-XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()));
                        var insert = new DxfInsert(block, pt1)
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = x.Normal.GetRotation()
                        };
                        return insert;
                    }));
            }

            // Complex-shape rebars with the same waist-bar name are drawn at their own locations,
            // with the rotation taken from their first rebar line.
            var group4 = pcqtWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁腰筋")
                    .GroupBy(a => { return a.Location.Z; });
            foreach (var item in group4)
            {
                modelBase.AddEntity(origin1, item.Select(
                    x =>
                    {
                        var newname = $"{(x.GetBlockName())}-Side";
                        var block = modelBase.GetBlock(newname);
                        var pt1 =
                            PCQTWallExtensions.TransformToLeft(x.Location);
                        var insert = new DxfInsert(block, pt1)
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = x.RebarLines.First().Direction.GetRotation()
                        };
                        return insert;
                    }));
            }


            //套筒
            if (pcqtWall.Sleeves.Any())
            {
                // Only the first sleeve is drawn; its point is raised by L1 and shifted by
                // LeftSideLength along -X, both converted from mm, before the transform.
                var sleeve = pcqtWall.Sleeves.First();
                var blockname = $"{(sleeve.GetBlockName())}-Side";
                var block = modelBase.GetBlock(blockname);
                modelBase.AddEntity(origin,
                    new DxfInsert(block,
                        PCQTWallExtensions.TransformToLeft(sleeve.Location.Add(XYZ.BasisZ * sleeve.L1.MmToFeet())
                            .Add(-XYZ.BasisX *
                                 pcqtWall.LeftSideLength
                                     .MmToFeet())))
                    {
                        Layer = modelBase.GetLayer("PC 套筒")
                    }
                );
                // lowerLineZ is the sleeve base elevation in mm, and upperLineZ adds the sleeve
                // Height to it.
                var lowerLineZ = pcqtWall.Sleeves.First().Location.Z.FeetToMm(2);
                var upperLineZ = pcqtWall.Sleeves.First().Height + lowerLineZ;
                // offsetY measures the sleeve's outer edge from the wall face: Width 200, Y 50 mm
                // and OuterDiameter 40 give 200 - 50 + 20 = 170, so the lines start at x = -30.
                var offsetY = pcqtWall.Width - pcqtWall.Sleeves.First().Location.Y.FeetToMm(2) +
                              pcqtWall.Sleeves.First().OuterDiameter / 2;
                // Two marker lines run from the sleeve edge to x = 0 at 10 and 30 below the sleeve
                // top.
                modelBase.AddEntity(origin,
                    new DxfLine(new Point2D(-pcqtWall.Width + offsetY, upperLineZ - 10),
                        new Point2D(0, upperLineZ - 10)) { Layer = modelBase.GetLayer("PC 套筒") });
                modelBase.AddEntity(origin,
                    new DxfLine(new Point2D(-pcqtWall.Width + offsetY, upperLineZ - 30),
                        new Point2D(0, upperLineZ - 30)) { Layer = modelBase.GetLayer("PC 套筒") });
                // For the two lower lines, the start height comes from lowerLineZ and the end
                // height from BottomOffset, so they slope whenever those two values differ.
                modelBase.AddEntity(origin,
                    new DxfLine(new Point2D(-pcqtWall.Width + offsetY, lowerLineZ + 40),
                        new Point2D(0, pcqtWall.BottomOffset + 40)) { Layer = modelBase.GetLayer("PC 套筒") });
                modelBase.AddEntity(origin,
                    new DxfLine(new Point2D(-pcqtWall.Width + offsetY, lowerLineZ + 60),
                        new Point2D(0, pcqtWall.BottomOffset + 60)) { Layer = modelBase.GetLayer("PC 套筒") });
            }

            //标注
            var text = DrawEx.Addtext(
                "A-断面图",
                new Point2D(-pcqtWall.Width * 0.5, -600),
                ModelBase.TitleText,
                modelBase.GetLayer(XBConfig.PCText),
                modelBase.TitleStyle
            );
            // The underline is built from the text's own geometry, so its length follows the
            // title's rendered extent.
            var underline = new DxfLwPolyline(text.GetUnderline())
            {
                Layer = modelBase.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };
            modelBase.AddEntity(origin, text);
            modelBase.AddEntity(origin, underline);

            // The computed origin is stored in _acutViewOrigin, so code that reads the field after
            // this call knows where the section was placed.
            _acutViewOrigin = origin;
        }
    }
}
