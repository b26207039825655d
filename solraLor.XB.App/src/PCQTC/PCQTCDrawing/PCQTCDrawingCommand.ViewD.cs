/*
 * Draws section view D of a wall into a CAD model. The view sits 1300 below _rebarViewOrigin. It
 * draws the beam outline and the opening outline as closed polylines, then the section dimensions.
 * Next it places one block insert per selected rebar, sleeve or anchor plate, picking them by
 * name, with most of them shifted left by LeftSideLength. Last it adds a title with an underline
 * and stores the view's base point in _dcutViewOrigin. _offsetX is read to lift either the
 * outlines or the rebars, so the two sets line up.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Math;
using WW.Math.Geometry;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.App.PCQTC.PCQTCExtension;
using solraLor.XB.App.PCQT.PCQTWallDrawing;

namespace solraLor.XB.App.PCQTC.PCQTCDrawing
{
    public partial class PCQTCDrawingCommand
    {
        private void DrawView_D(PCQTCWall pcqtcWall, ModelBase modelBase)
        {
            // The view's base point is the rebar view origin moved down by 1300; for example, an
            // origin of (0, 5000) gives pt = (0, 3700).
            var bottomOffset = 1300;
            var pt = new Point2D(_rebarViewOrigin.X, _rebarViewOrigin.Y - bottomOffset);
            // The beam outline vertices come from the wall's top-view shape at BeamWidth, and the
            // opening outline below comes from GetSeconedBeamOpeningVertex(1); both polylines are
            // closed and share one layer.
            var vertices = pcqtcWall.GetTopViewVertex(pcqtcWall.BeamWidth, "填充墙梁剪力槽");
            var beamOutlinePolyline = new DxfLwPolyline()
            {
                Closed = true,
                Layer = modelBase.GetLayer("PC 躯体剖面")
            };
            beamOutlinePolyline.Vertices.AddRange(vertices);
            var verticess = pcqtcWall.GetSeconedBeamOpeningVertex(1);
            var openeeingOutlinePolyline = new DxfLwPolyline()
            {
                Closed = true,
                Layer = modelBase.GetLayer("PC 躯体剖面")
            };
            openeeingOutlinePolyline.Vertices.AddRange(verticess);

            var topPt = pt;
            if (_offsetX > 0) topPt += new Vector2D(0, _offsetX);
            modelBase.AddEntity(topPt, beamOutlinePolyline);
            modelBase.AddEntity(topPt, openeeingOutlinePolyline);

            // Dimensions are placed at the plain pt and take no part in the _offsetX shift.
            modelBase.AddEntity(pt, pcqtcWall.GetDcutViewDims(modelBase));


            var pttop = pt;
            if (_offsetX < 0) pttop += new Vector2D(0, -_offsetX);

            //梁底筋
            foreach (var group in pcqtcWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁底筋").GroupBy(a => a.Location.Z))
            {
                modelBase
                    .AddEntity(pttop, group?.Select(x =>
                        {
                            var blockName = $"{x.GetBlockName()}-Top";
                            var block = modelBase.GetBlock(blockName);
                            return new DxfInsert(block)
                            {
                                Layer = modelBase.GetLayer("PC 梁主筋"),
                                Rotation = x.RebarLines.First().Direction.GetRotation()
                            };
                        }).ToList());
            }
            // One batch per distinct X; each insert sits at the end point of the rebar's last
            // line, shifted left by LeftSideLength (millimetres converted to feet), and is turned
            // by π.
            foreach (var group in pcqtcWall.ComplexShapeRebars.Where(x => x.Name == "窗边竖向筋").GroupBy(a => a.Location.X))
            {
                modelBase.AddEntity(pttop, group.Select(x =>
                {
                    var blockName = $"{x.GetBlockName()}-Top";
                    var block = modelBase.GetBlock(blockName);
                    // XYZ values are in feet, so every millimetre offset in this method goes
                    // through MmToFeet before it is added.
                    var line = x.RebarLines.Last().GetEndPoint(1).Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet());
                    return new DxfInsert(block, line.GetPoint3D())
                    {
                        Layer = modelBase.GetLayer("PC 纵向筋"),
                        Rotation = Math.PI
                    };
                }).ToList());
            }

            //上 下部筋
            modelBase.AddEntity(pttop, pcqtcWall.StraightRebars.Where(x => x.Name == "填充墙连接钢筋").Select(x =>
            {
                // These rebars use the side-view block variant, while most other categories here
                // use the top variant.
                var blockName = $"{x.GetBlockName()}-Side";
                var block = modelBase.GetBlock(blockName);
                var insert = new DxfInsert(block, x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()).GetPoint3D())
                {
                    Layer = modelBase.GetLayer("PC 墙 柱主筋"),
                    Rotation = x.Normal.GetRotation()
                };
                return insert;
            }).ToList());

            //梁闭口箍筋
            var beamHoopRebars = pcqtcWall.HoopRebars.Where(x => x.Name == "梁闭口箍筋");
            // The block inserts are only built and added when at least one hoop of this name
            // exists.
            if (beamHoopRebars.Any())
            {
                modelBase
                    .AddEntity(pttop, beamHoopRebars.Select(x =>
                    {
                        var blockName = $"{x.GetBlockName()}-Top";
                        var block = modelBase.GetBlock(blockName);
                        return new DxfInsert(block, x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()).GetPoint3D())
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = x.Normal.GetRotation()
                        };
                    }).ToList());
            }
            //开口箍
            var beamOpenRebars = pcqtcWall.URears.Where(x => x.Name == "梁开口箍筋");
            if (beamOpenRebars.Any())
            {
                // Two passes draw each open hoop twice, mirrored across the beam centre in Y: pass
                // 0 adds +dis and pass 1 adds −dis.
                for (int i = 0; i < 2; i++)
                {
                    modelBase
                    .AddEntity(pttop, beamOpenRebars.Select(x =>
                    {
                        var blockName = $"{x.GetBlockName()}-Top";
                        var block = modelBase.GetBlock(blockName);
                        // The origin is raised in Z by half of (LeftLength − Diameter) before the
                        // left shift by LeftSideLength.
                        var newOrigin = x.Location.Add(XYZ.BasisZ * (x.LeftLength - x.Diameter).MmToFeet() / 2)
                        .Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet());
                        // For example, BeamWidth 200 and cover 20 give dis = 100 − 20 − 31.5 =
                        // 48.5 mm on each side of the centre.
                        var dis = pcqtcWall.BeamWidth / 2 - pcqtcWall.ProtectiveLayerThickness - 31.5;
                        var angle = Math.PI / 2;
                        if (i == 0)
                        {
                            newOrigin = newOrigin.Add(XYZ.BasisY * dis.MmToFeet());
                        }
                        else
                        {
                            newOrigin = newOrigin.Add(-XYZ.BasisY * dis.MmToFeet());
                        }
                        return new DxfInsert(block, newOrigin.GetPoint3D())
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = angle
                        };
                    }).ToList());
                }
            }
            //梁附加闭口箍筋
            modelBase
                    .AddEntity(pttop, pcqtcWall.HoopRebars.Where(x => x.Name == "梁附加闭口箍筋").Select(x =>
                    {
                        var blockName = $"{x.GetBlockName()}-Top";
                        var block = modelBase.GetBlock(blockName);
                        return new DxfInsert(block, x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()).GetPoint3D())
                        {
                            Layer = modelBase.GetLayer("PC 钢筋放样"),
                            Rotation = x.Normal.GetRotation()
                        };
                    }).ToList());
            //梁附加开口箍筋
            for (int i = 0; i < 2; i++)
            {
                modelBase
                .AddEntity(pttop, pcqtcWall.URears.Where(x => x.Name == "梁附加开口箍筋").Select(x =>
                {
                    var blockName = $"{x.GetBlockName()}-Top";
                    var block = modelBase.GetBlock(blockName);
                    var newOrigin = x.Location.Add(XYZ.BasisZ * (x.LeftLength - x.Diameter).MmToFeet() / 2)
                    .Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet());

                    var dis = pcqtcWall.BeamWidth / 2 - pcqtcWall.ProtectiveLayerThickness - 31.5;
                    var angle = Math.PI / 2;
                    if (i == 0)
                    {
                        newOrigin = newOrigin.Add(XYZ.BasisY * dis.MmToFeet());
                    }
                    else
                    {
                        newOrigin = newOrigin.Add(-XYZ.BasisY * dis.MmToFeet());
                    }
                    return new DxfInsert(block, newOrigin.GetPoint3D())
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = angle
                    };
                }).ToList());
            }
            var minors = pcqtcWall.StraightRebars.Where(a => a.Name == "次梁主筋");
            //梁主筋
            foreach (var group in minors.GroupBy(a => a.Center.X))
            {
                modelBase.AddEntity(pttop, group.Select(x =>
                 {
                     var blockName = $"{x.GetBlockName()}-TopWithArc";
                     var block = modelBase.GetBlock(blockName);
                     return new DxfInsert(block, x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()).GetPoint3D())
                     {
                         Layer = modelBase.GetLayer("PC 梁主筋"),
                         Rotation = x.Normal.GetRotation()
                     };
                 }).ToList());
            }
            // 连接件
            var straightSleeves = pcqtcWall.RebarSleeves.Where(x => x.Name == "次梁直螺纹套筒");
            if (straightSleeves.Any())
            {
                // The sleeve block is looked up once and shared by all inserts.
                var blockStraightSleeve = modelBase.GetBlock("直螺纹套筒");
                foreach (var group in straightSleeves.GroupBy(a => a.Location.X))
                {
                    // Only the first sleeve of each distinct X is drawn because of First(), so
                    // sleeves that share an X but differ in Y or Z produce a single insert.
                    modelBase.AddEntity(pttop, group.Select(x =>
                    {
                        // Besides the left shift, the sleeve moves in −Y by ParamA − ParamC.
                        var newOrigin = x.Location.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()).Add(-XYZ.BasisY * (x.ParamA - x.ParamC).MmToFeet());
                        return new DxfInsert(blockStraightSleeve, newOrigin.GetPoint3D())
                        {
                            Layer = modelBase.GetLayer("PC 连接件"),
                            Rotation = Math.PI / 2
                        };
                    }).First());
                }
            }

            // 锚固板
            foreach (var group in pcqtcWall.AnchorSlabs.Where(x => x.Name == "锚固板").GroupBy(a => a.Location.Z))
            {
                // mark restarts at 0 for each Z level and counts its X groups: group 0 uses
                // FrontLeft, group 1 uses FrontRight, and group 2 or later falls back to
                // FrontLeft.
                int mark = 0;
                foreach (var item in group.GroupBy(a => a.Location.X))
                {
                    // ToList runs the lambda right away, before mark++ below, so every insert in a
                    // group sees that group's mark value.
                    modelBase
                        .AddEntity(pttop, item?.Select(x =>
                        {
                            var blockName = $"{x.GetBlockName()}-FrontLeft";
                            if (mark == 1)
                            {
                                blockName = $"{x.GetBlockName()}-FrontRight";
                            }
                            var block = modelBase.GetBlock(blockName);
                            // The location is copied unchanged and only the left shift is applied;
                            // the inserts have no rotation.
                            var newOrigin = new XYZ((x.Location.X), x.Location.Y, x.Location.Z)
                        .Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet());
                            return new DxfInsert(block, newOrigin.GetPoint3D())
                            {
                                Layer = modelBase.GetLayer("PC 连接件"),
                            };
                        }).ToList());
                    mark++;
                }
            }
            var title = "D-断面图";
            // The title is centred at half the wall length in X and 500 below; it is placed
            // relative to pt along with the underline.
            var text = DrawEx.Addtext(title, new Point2D(pcqtcWall.Length * .5, -500), ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);

            // The underline polyline follows the text's underline points with a constant width of
            // 10.
            var polyline = new DxfLwPolyline(text.GetUnderline())
            {
                Layer = modelBase.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };
            modelBase.AddEntity(pt, text);
            modelBase.AddEntity(pt, polyline);
            // The stored origin is the unshifted pt, not topPt or pttop.
            _dcutViewOrigin = pt;
        }
    }
}
