/*
 * Draws the back elevation of a PCQTC wall into a ModelBase. Every entity is added relative to an
 * anchor p1, which sits to the left of _rightViewOrigin, so that field must be set before this
 * runs. Each rebar, anchor slab or box category is filtered by Name and placed as a DxfInsert of a
 * named block. Its point is shifted left by LeftSideLength and mapped through TransformToBack. The
 * method then adds the mirrored outline, holes, window opening, dimensions, rabbet lines,
 * electrical boxes and the title, and stores p1 in _backViewOrigin.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using System.Linq;
using Autodesk.Revit.DB;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using solraLor.XB.Utilities.Extension;
using WW.Cad.Model.Entities;
using WW.Math;
using solraLor.XB.App.PCQTC.PCQTCExtension;
using solraLor.XB.App.PCQT.PCQTWallDrawing;

namespace solraLor.XB.App.PCQTC.PCQTCDrawing
{
    public partial class PCQTCDrawingCommand : BaseCommand
    {
        private void DrawBackView(PCQTCWall pcqtcWall, ModelBase modelBase)
        {
            // The anchor is placed 1200 + Width mm left of the right view's origin; a 200 mm wall
            // puts it 1400 to the left. All AddEntity calls below are offset by this point.
            var p1 = _rightViewOrigin + new Vector2D(-(1200 + pcqtcWall.Width), 0);

            // 水平筋
            modelBase.AddEntity(p1,
                pcqtcWall.StraightRebars.Where(x => x.Name == "水平分布钢筋").Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);
                    // The rebar centre is moved in −X by LeftSideLength, converted from mm to
                    // Revit feet, so positions are measured from the wall's left side.
                    // TransformToBack then projects the 3D point into the back-view plane, and the
                    // rotation comes from the bar's normal.
                    var di = new DxfInsert(block, (x.Center - XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()).TransformToBack())
                    {
                        Layer = modelBase.GetLayer("PC 水平筋（X）"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return di;
                }).ToList());
            // 竖向筋
            modelBase.AddEntity(p1,
                pcqtcWall.StraightRebars.Where(x => x.Name == "竖直分布筋").Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);
                    var di = new DxfInsert(block, (x.Center - XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()).TransformToBack())
                    {
                        Layer = modelBase.GetLayer("PC 水平筋（Y）"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return di;
                }).ToList());

            // 纵向筋
            foreach (var group in pcqtcWall.ComplexShapeRebars.Where(x => x.Name == "窗边竖向筋").GroupBy(a => a.Location.X))
            {
                modelBase.AddEntity(p1,
                    group.Select(x => 
                    {
                        var blockName = x.GetBlockName() + "-Front";
                        var block = modelBase.GetBlock(blockName);
                        // This is the height from the bar's location up to the end of its last
                        // segment. The cast requires that segment to be a Line, otherwise it
                        // throws InvalidCastException.
                        var arc = ((Line)x.RebarLines.Last()).GetEndPoint(1).Z - x.Location.Z;
                        // The insert point is lifted by half that height to centre the block
                        // vertically. For example, location Z 1 ft with end Z 5 ft gives arc 4 and
                        // an insert Z of 3 ft.
                        var dx = x.Location.Add(XYZ.BasisZ * arc /2).Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet());
                        var di = new DxfInsert(block, dx.TransformToBack())
                        {
                            Layer = modelBase.GetLayer("PC 纵向筋"),
                            Rotation = x.RebarLines.First().Direction.GetRotation()
                        };
                        return di;
                    }).First());
            }

            // 填充墙连接钢筋
            modelBase.AddEntity(p1,
                pcqtcWall.StraightRebars.Where(x => x.Name == "填充墙连接钢筋").Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);
                    var di = new DxfInsert(block, (x.Center - XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()).TransformToBack())
                    {
                        Layer = modelBase.GetLayer("PC 墙 柱主筋"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return di;
                }).ToList());
            // The Any check skips AddEntity when there are no closed stirrups. The Where is
            // deferred, so it is evaluated again by Select.
            var hoopRebars = pcqtcWall.HoopRebars.Where(x => x.Name == "梁闭口箍筋");
            if (hoopRebars.Any())
            {
                modelBase.AddEntity(p1,
                    hoopRebars.Select(x =>
                    {
                        var blockName = x.GetBlockName() + "-Front";
                        var block = modelBase.GetBlock(blockName);
                        var di = new DxfInsert(block, (x.Center - XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()).TransformToBack())
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = x.Normal.GetRotation()
                        };
                        return di;
                    }).ToList());
            }
            var urears = pcqtcWall.URears.Where(x => x.Name == "梁开口箍筋");
            if (urears.Any())
            {
                modelBase.AddEntity(p1,
                    urears.Select(x =>
                    {
                        var blockName = x.GetBlockName() + "-Front";
                        var block = modelBase.GetBlock(blockName);
                        // Open stirrups are raised by half of (LeftLength − Diameter) mm. For
                        // example, LeftLength 300 and Diameter 10 put the insert 145 mm above
                        // Location.
                        var di = new DxfInsert(block, (x.Location + XYZ.BasisZ * (x.LeftLength-x.Diameter).MmToFeet() / 2 - XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()).TransformToBack())
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = x.Normal.GetRotation()
                        };
                        return di;
                    }).ToList());
            }

            // 护角筋
            foreach (var group in pcqtcWall.ComplexShapeRebars.Where(x => x.Name == "护角筋").GroupBy(
                a => new { X = a.Location.X, Z = a.Location.Z }))
            {
                modelBase.AddEntity(p1,
                    group.Select(x =>
                    {                      
                        var blockName = x.GetBlockName() + "-OutFront";
                        var block = modelBase.GetBlock(blockName);
                        // The block's base point is overwritten in place with this bar's position
                        // in mm relative to the left side, before the insert is built.
                        block.BasePoint =new Vector3D( (x.Location.X.FeetToMm(2) - pcqtcWall.LeftSideLength), x.Location.Z.FeetToMm(2), 0);
                        // The rotation defaults to 1.5π. It is 0.5π only for bars both below and
                        // left of the window location, or both above and right of it. A bar with Z
                        // or X exactly equal to the window's keeps 1.5π.
                        var rotation = Math.PI*1.5;
                        if (x.Location.Z.CompareTo(pcqtcWall.WindowOpening.Location.Z)<0)
                        {
                            if (x.Location.X.CompareTo(pcqtcWall.WindowOpening.Location.X) < 0)
                            {
                                rotation= Math.PI * 0.5;
                            }
                        }
                        else if(x.Location.Z.CompareTo(pcqtcWall.WindowOpening.Location.Z) > 0)
                        {
                            if (x.Location.X.CompareTo(pcqtcWall.WindowOpening.Location.X) > 0)
                            {
                                rotation = Math.PI * 0.5;
                            }
                        }
                        var di = new DxfInsert(block, (x.Location - XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()).TransformToBack())
                        {
                            Layer = modelBase.GetLayer("PC 护角筋"),
                            Rotation = rotation
                        };
                        return di;
                    }).First());
            }

            // 填充墙梁底筋 
            foreach (var group in pcqtcWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁底筋").GroupBy(
                a => a.Location.Z))
            {
                modelBase.AddEntity(p1,
                    group.Select(x =>
                    {
                        var blockName = x.GetBlockName() + "-OutFront";
                        var block = modelBase.GetBlock(blockName);
                        var di = new DxfInsert(block, new Point3D(-pcqtcWall.Length, 0, 0))
                        {                            
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = x.RebarLines.First().Direction.GetRotation()
                        };
                        return di;
                    }).First());
            }

            // 填充墙梁腰筋
            foreach (var group in
                pcqtcWall.StraightRebars.Where(x => x.Name == "填充墙梁腰筋").GroupBy(a => a.Center))
            {
                modelBase.AddEntity(p1,
                    group.Select(x =>
                    {
                        var blockName = x.GetBlockName() + "-Front";
                        var block = modelBase.GetBlock(blockName);
                        var di = new DxfInsert(block, (x.Center - XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()).TransformToBack())
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = x.Normal.GetRotation()
                        };
                        return di;
                    }).First());
            }
            // 填充墙梁腰筋 (多个箍筋在一个位置)
            foreach (var group in
                pcqtcWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁腰筋").GroupBy(a => a.Location.Z))
            {
                modelBase.AddEntity(p1,
                    group.Select(x =>
                    {
                        var blockName = x.GetBlockName() + "-OutFront";
                        var block = modelBase.GetBlock(blockName);                        
                        var di = new DxfInsert(block, new Point3D(-pcqtcWall.Length, 0, 0))
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = x.RebarLines.First().Direction.GetRotation()
                        };
                        return di;
                    }).First());
            }
            // 锚固板
            foreach (var group in pcqtcWall.AnchorSlabs.Where(x => x.Name == "锚固板").GroupBy(x => x.Location.Z))
            {
                // mark counts the X groups within one Z row. The first uses the "-FrontRight"
                // block, the second "-FrontLeft", and a third or later reverts to "-FrontRight"
                // because only mark == 1 switches. The order follows the first appearance in
                // AnchorSlabs, not sorted X.
                var mark = 0;
                foreach (var anThorGroup in group.GroupBy(a => a.Location.X))
                {
                    modelBase.AddEntity(p1,
                    anThorGroup.Select(x =>
                        {
                            var blockName = x.GetBlockName() + "-FrontRight";
                            if (mark ==1)
                            {
                                blockName = x.GetBlockName() + "-FrontLeft";
                            }
                            var block = modelBase.GetBlock(blockName);
                            // Location is copied into a new XYZ before the shift, and no rotation
                            // is set for anchor slabs.
                            var di = new DxfInsert(block, new XYZ(x.Location.X, x.Location.Y, x.Location.Z).Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()).TransformToBack())
                            {
                                Layer = modelBase.GetLayer("PC 连接件")
                            };
                            return di;
                        }).First());
                    mark++;
                    }
                }

            // 钢筋放样
            foreach (var item in from item in pcqtcWall.HoopRebars where item.Name == "窗边箍筋" group item by item.Center.Z)
            {
                modelBase.AddEntity(p1,
                    item.Select(x =>
                    {
                        var blockName = x.GetBlockName() + "-Front";
                        var block = modelBase.GetBlock(blockName);
                        var ddd = x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet());
                        var di = new DxfInsert(block, ddd.TransformToBack())
                        {
                            Layer = modelBase.GetLayer("PC 钢筋放样")
                        };
                        return di;
                    }));
            }
            // 背面边框和图名

            var boundary = pcqtcWall.GetFront()[0];
            var bBoundary = boundary.Select(x => new Point2D(-x.X, x.Y)).ToList();
            DxfWipeout wipeout = new DxfWipeout()
            {
                Layer = modelBase.GetLayer(XBConfig.PCBoundary)
            };
            wipeout.SetWipeoutPolygon(bBoundary);
            modelBase.AddEntity(p1, wipeout);

            //开洞
            var boundaryList = pcqtcWall.GetFront();
            // Entries from index 1 onward are drawn as closed mirrored polylines, with no wipeout.
            for (var i = 1; i < boundaryList.Count; i++)
            {
                var item = boundaryList[i];
                var bbm = item.Select(x => new Point2D(-x.X, x.Y)).ToList();

                modelBase.AddEntity(p1, new DxfLwPolyline(bbm)
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary),
                    Closed = true,
                });
            }

            //窗户口
            var vertex = pcqtcWall.GetWindowOpeningViewVertex(-1);
            DxfLwPolyline viewOpening = new DxfLwPolyline()
            {
                Layer = modelBase.GetLayer(XBConfig.PCBoundary),
                Closed = true,
            };
            viewOpening.Vertices.AddRange(vertex);
            modelBase.AddEntity(p1 - new Vector2D(pcqtcWall.Length, 0), viewOpening);
            //轴线尺寸
            modelBase.AddEntity(p1, pcqtcWall.GetBackViewDims(modelBase));
            //高度尺寸
            if (pcqtcWall.BeamWidth != pcqtcWall.Width)
            {
                modelBase.AddEntity(p1, new DxfLine(new Point2D(-pcqtcWall.Length, pcqtcWall.LevelHeight - pcqtcWall.BeamHeight + pcqtcWall.BeamOverLevelHeight), new Point2D(0, pcqtcWall.LevelHeight - pcqtcWall.BeamHeight + pcqtcWall.BeamOverLevelHeight))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });
            }
            //内凹线
            if(pcqtcWall.WallRabbet!=null)
            {                           
                // Each "pcqj吊钉" entry gets an open four-point polyline. It has a flat top 2 × 75
                // wide at the point, and each end drops RabbetDepth over RabbetObliqueWidth.
                int bevelingDistance = 75;
                int bevelingMinLength = pcqtcWall.WallRabbet.RabbetObliqueWidth;
                int wallRabbetTopOffset = pcqtcWall.WallRabbet.RabbetDepth;

                var electricalBoxList = pcqtcWall.ElectricalBoxes.Where(x => x.Name == "pcqj吊钉").ToList();
                foreach (var electricalBox in electricalBoxList)
                {
                    // LeftSideLength is subtracted directly here, with no feet conversion, so
                    // Location is treated in the same units as LeftSideLength.
                    var convertedPoint = new DbXYZ(electricalBox.Location.X - pcqtcWall.LeftSideLength, electricalBox.Location.Y, electricalBox.Location.Z).TransformToBack();
                    var rabbetLine = new DxfLwPolyline()
                    {
                        Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                    };
                    // For example, a point (1000, 2800) with oblique width 50 and depth 20 gives
                    // vertices (875, 2780), (925, 2800), (1075, 2800) and (1125, 2780).
                    rabbetLine.Vertices.AddRange(new List<Point2D>
                    {
                        new Point2D(convertedPoint.X - bevelingDistance - bevelingMinLength, convertedPoint.Y - wallRabbetTopOffset),
                        new Point2D(convertedPoint.X - bevelingDistance, convertedPoint.Y),
                        new Point2D(convertedPoint.X + bevelingDistance, convertedPoint.Y),
                        new Point2D(convertedPoint.X + bevelingDistance + bevelingMinLength, convertedPoint.Y - wallRabbetTopOffset)
                    });
                    modelBase.AddEntity(p1, rabbetLine);
                }
            }
            // 86电气盒
            modelBase.AddEntity(p1, pcqtcWall.ElectricalBoxes.Where(x => x.Name == "86Box" && x.HostfaceNormal.Y>0.99).Select(x =>
            {
                var block = modelBase.GetBlock(XBConfig.PC86);
                var di = new DxfInsert(block, new DbXYZ(x.Location.X - pcqtcWall.LeftSideLength, x.Location.Y, x.Location.Z).TransformToBack())
                {
                    Layer = modelBase.GetLayer(XBConfig.PCElectricalBox)
                };
                return di;
            }).ToList());
            // S19电气盒
            modelBase.AddEntity(p1, pcqtcWall.ElectricalBoxes.Where(x => x.Name == "S19凹-INS" && x.HostfaceNormal.Y > 0.99).Select(x =>
            {
                var block = modelBase.GetBlock("S19凹");
                var di = new DxfInsert(block, new DbXYZ(x.Location.X - pcqtcWall.LeftSideLength, x.Location.Y, x.Location.Z).TransformToBack())
                {
                    Layer = modelBase.GetLayer(XBConfig.PCElectricalBox)
                };
                return di;
            }).ToList());
            // 圆洞
            modelBase.AddEntity(p1, pcqtcWall.ElectricalBoxes.Where(x => x.Name == "圆洞" && Math.Abs(x.HostfaceNormal.Y)>0.99).Select(x =>
            {
                var position = new DbXYZ(x.Location.X - pcqtcWall.LeftSideLength, x.Location.Y, x.Location.Z).TransformToBack();
                // Each hole is a circle of radius 10 on the boundary layer, centred at the
                // projected location.
                var dxfCircle = new DxfCircle(position, 10)
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                };
                return dxfCircle;
            }).ToList());
            // 图名
            var text = DrawEx.Addtext("外观图", new Point2D(-pcqtcWall.Length * 0.5, -600), ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
            // The underline is built from the text's own extent with a constant width of 10.
            var underLine = new DxfLwPolyline(text.GetUnderline())
            {
                Layer = modelBase.GetLayer(XBConfig.PCText),
                ConstantWidth = 10,
            };
            modelBase.AddEntity(p1, text);
            modelBase.AddEntity(p1, underLine);
            // The anchor is stored so later drawing steps can position relative to the back view.
            _backViewOrigin = p1;
        }
    }
}
