/*
 * Draws a wall's rebar elevation into the shared CAD model, below the inner view, and stores that
 * view's origin in _rebarViewOrigin. It lays out the concrete outline, then inserts one prebuilt
 * block per rebar, tie, sleeve or anchor plate, chosen by element name. Every 3D point is first
 * shifted left by LeftSideLength (mm converted to feet) and then mapped to 2D with
 * TransformToFront. Blocks are looked up by GetBlockName plus a suffix, so those blocks must
 * already exist in modelBase. It finishes with the view title, its underline, and section marks C,
 * D and E.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using solraLor.XB.Utilities.Extension;
using WW.Cad.Base;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;

namespace solraLor.XB.App.PCQT.PCQTWallDrawing
{
    public partial class PCQTDrawingCommand : BaseCommand
    {


        /// <summary>
        /// Every entity is added relative to ori, so all local coordinates below are in the
        /// drawing's mm units measured from that origin.
        /// </summary>
        private void DrawRebarView(PCQTWall pcqtWall, ModelBase modelBase)
        {
            // The view sits 1600 plus the level height below the inner view. For example,
            // LevelHeight 2900 places ori 4500 below _innerViewOrigin.Y, at the same X.
            var offset = 1600 + pcqtWall.LevelHeight;
            var ori = new Point2D(_innerViewOrigin.X, _innerViewOrigin.Y - offset);

            var outline = new DxfLwPolyline
            {
                Closed = true,
                Layer = modelBase.GetLayer("PC 躯体剖面"),

            };
            // Only the first vertex loop returned by GetFront is drawn as the closed outline.
            outline.Vertices.AddRange(pcqtWall.GetFront()[0]);
            modelBase.AddEntity(ori, outline);

            // Uses exact inequality of the two widths; when they differ, a horizontal line across
            // the full Length marks the beam's lower edge, at LevelHeight - BeamHeight +
            // BeamOverLevelHeight.
            if (pcqtWall.BeamWidth != pcqtWall.Width)
            {
                modelBase.AddEntity(ori,
                    new DxfLine(new Point2D(0, pcqtWall.LevelHeight - pcqtWall.BeamHeight +
                                                pcqtWall.BeamOverLevelHeight),
                        new Point2D(pcqtWall.Length, pcqtWall.LevelHeight - pcqtWall.BeamHeight +
                                                     pcqtWall.BeamOverLevelHeight))
                    { Layer = modelBase.GetLayer("PC 躯体剖面") });
            }
            //水平分布钢筋
            modelBase.AddEntity(ori,
                pcqtWall.StraightRebars.Where(x => x.Name == "水平分布钢筋").Select(x =>
                {
                    // The "-Front" suffix selects the elevation variant of the block for this
                    // rebar.
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);
                    // The insert point is the rebar's centre moved left by LeftSideLength, so the
                    // wall's left side maps onto the local origin. Rotation follows the rebar's
                    // normal.
                    var dxfInsert = new DxfInsert(block,
                        (x.Center - XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).TransformToFront())
                    {
                        Layer = modelBase.GetLayer("PC 水平筋（X）"),
                        Rotation = x.Normal.GetRotation(),
                    };
                    return dxfInsert;
                }).ToList());
            //纵向钢筋
            foreach (var group in pcqtWall.ComplexShapeRebars.Where(x => x.Name == "竖直分布筋")
                .GroupBy(a => a.Location.X))
            {
                // Only the first rebar of each group with the same Location.X is drawn, so each
                // column of vertical bars appears once. Grouping uses exact double equality, so X
                // values that differ slightly form separate groups.
                modelBase.AddEntity(ori,
                    group.Select(x =>
                    {
                        var blockName = x.GetBlockName() + "-Front";
                        var block = modelBase.GetBlock(blockName);
                        // The height is the end Z of the last rebar line minus the start Z. Adding
                        // half of it puts the block at the bar's vertical midpoint.
                        var height = x.RebarLines.Last().GetEndPoint(1).Z - x.Location.Z;
                        var innerCenter = (x.Location + XYZ.BasisZ * height / 2
                                                      - XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet());

                        var dxfInsert = new DxfInsert(block, innerCenter.TransformToFront())
                        {
                            Layer = modelBase.GetLayer("PC 纵向筋"),
                            Rotation = x.RebarLines.First().Direction.GetRotation(),
                        };
                        return dxfInsert;
                    }).First());
            }
            //连接钢筋
            modelBase.AddEntity(ori,
                pcqtWall.StraightRebars.Where(x => x.Name == "填充墙连接钢筋").Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);
                    var dxfInsert = new DxfInsert(block,
                        (x.Center - XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).TransformToFront())
                    {
                        Layer = modelBase.GetLayer("PC 墙 柱主筋"),
                        Rotation = x.Normal.GetRotation(),
                    };
                    return dxfInsert;
                }).ToList());
            //U型钢筋
            modelBase.AddEntity(ori,
                pcqtWall.URears.Where(x => x.Name == "填充墙U型钢筋").Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);

                    var innerCenter = x.Location - XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet();
                    // The Z component is compared exactly with 1. For a U bar whose normal points
                    // straight up, the centre moves up along Z; otherwise it moves along the
                    // normal. The shift is half of (LeftLength - Diameter), e.g. LeftLength 200
                    // and Diameter 10 give a 95 mm shift.
                    if (x.Normal.Z == 1)
                    {
                        innerCenter = innerCenter +
                                      XYZ.BasisZ * (x.LeftLength - x.Diameter).MmToFeet() / 2;
                    }
                    else
                    {
                        innerCenter = innerCenter +
                                      x.Normal * (x.LeftLength - x.Diameter).MmToFeet() / 2;
                    }

                    var dxfInsert = new DxfInsert(block, innerCenter.TransformToFront())
                    {
                        Layer = modelBase.GetLayer("PC 墙 柱主筋"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return dxfInsert;
                }).ToList());
            //拉筋
            modelBase.AddEntity(ori,
                pcqtWall.StraightRebars.Where(x => x.Name == "填充墙拉筋").Select(x =>
                {
                    // Ties use the "-SideWidthHook" block variant, not "-Front".
                    var blockName = x.GetBlockName() + "-SideWidthHook";
                    var block = modelBase.GetBlock(blockName);
                    var dxfInsert = new DxfInsert(block,
                        (x.Center - XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).TransformToFront())
                    {
                        // A fixed rotation of -3π/4 radians (-135°) is used for every tie,
                        // regardless of its normal.
                        Layer = modelBase.GetLayer("PC 拉筋"),
                        Rotation = -2.356194490192345
                    };
                    return dxfInsert;
                }).ToList());
            //箍筋



            var closeBoundHoop = pcqtWall.HoopRebars.Where(x => x.Name == "梁闭口箍筋");
            // Any() only guards the AddEntity call; an empty selection is simply skipped.
            if (closeBoundHoop.Any())
            {
                modelBase.AddEntity(ori,
                   closeBoundHoop.Select(
                        x =>
                        {
                            var blockName = x.GetBlockName() + "-Front";
                            var block = modelBase.GetBlock(blockName);
                            var dxfInsert = new DxfInsert(block,
                                (x.Center - XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet())
                                .TransformToFront())
                            {
                                Layer = modelBase.GetLayer("PC 梁主筋"),
                                Rotation = x.Normal.GetRotation(),
                            };
                            return dxfInsert;
                        }).ToList());
            }

            var openBoundHoop = pcqtWall.URears.Where(x => x.Name == "梁开口箍筋");
            if (openBoundHoop.Any())
            {
                modelBase.AddEntity(ori,
                    openBoundHoop.Select(x =>
                    {
                        var blockName = x.GetBlockName() + "-Front";
                        var block = modelBase.GetBlock(blockName);
                        // Open stirrups are always shifted up along Z by half of (LeftLength -
                        // Diameter), whatever their normal, unlike the U bars above.
                        var dxfInsert = new DxfInsert(block,
                            (x.Location + XYZ.BasisZ * (x.LeftLength - x.Diameter).MmToFeet() / 2 -
                             XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).TransformToFront())
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = x.Normal.GetRotation(),
                        };
                        return dxfInsert;
                    }).ToList());
            }

            modelBase.AddEntity(ori,
               pcqtWall.HoopRebars.Where(x => x.Name == "梁附加闭口箍筋").Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);
                    var dxfInsert = new DxfInsert(block,
                        (x.Center - XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).TransformToFront())
                    {
                        // Additional stirrups use a separate layer from the main beam stirrups,
                        // which makes them easy to tell apart in the CAD file.
                        Layer = modelBase.GetLayer("PC 钢筋放样"),
                        Rotation = x.Normal.GetRotation(),
                    };
                    return dxfInsert;
                }).ToList());

            modelBase.AddEntity(ori,
                pcqtWall.URears.Where(x => x.Name == "梁附加开口箍筋").Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);
                    var dxfInsert = new DxfInsert(block,
                        (x.Location + XYZ.BasisZ * (x.LeftLength - x.Diameter).MmToFeet() / 2 -
                         XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).TransformToFront())
                    {
                        Layer = modelBase.GetLayer("PC 钢筋放样"),
                        Rotation = x.Normal.GetRotation(),
                    };
                    return dxfInsert;
                }).ToList());

            //附加吊筋
            foreach (var group in pcqtWall.ComplexShapeRebars.Where(x => x.Name == "附加吊筋")
                .GroupBy(a => a.Location.Z))
            {
                modelBase.AddEntity(ori,
                    group.Select(x =>
                        {
                            var blockName = x.GetBlockName() + "-Front";
                            var block = modelBase.GetBlock(blockName);

                            // No insert point is given, so the block is placed at the view origin
                            // with rotation 0. The block itself must carry its own position. Only
                            // the first bar per distinct Location.Z is drawn.
                            var dxfInsert = new DxfInsert(block)
                            {
                                Layer = modelBase.GetLayer("PC 梁主筋"),
                                Rotation = 0
                            };
                            return dxfInsert;
                        }).First());
            }
            //填充梁下底筋
            foreach (var group in
                pcqtWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁底筋")
                    .GroupBy(a => a.Location.Z))
            {
                modelBase.AddEntity(ori,
                    group.Select(x =>
                        {
                            var blockName = x.GetBlockName() + "-Front";
                            var block = modelBase.GetBlock(blockName);

                            // As with the hanger bars, the block is inserted at the origin and
                            // only one bar per Z level is drawn.
                            var dxfInsert = new DxfInsert(block)
                            {
                                Layer = modelBase.GetLayer("PC 梁主筋"),
                                Rotation = 0
                            };
                            return dxfInsert;
                        }).First());
            }

            //填充梁腰筋
            foreach (var group in pcqtWall.StraightRebars.Where(x => x.Name == "填充墙梁腰筋")
                .GroupBy(a => a.Center))
            {
                // Straight side bars are grouped by their full Center point, so only exact
                // duplicates collapse into one insert.
                modelBase.AddEntity(ori,
                    group.Select(x =>
                        {
                            var blockName = x.GetBlockName() + "-Front";
                            var block = modelBase.GetBlock(blockName);
                            var dxfInsert = new DxfInsert(block,
                                (x.Center - XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).TransformToFront())
                            {
                                Layer = modelBase.GetLayer("PC 梁主筋"),
                                Rotation = x.Normal.GetRotation(),
                            };
                            return dxfInsert;
                        }).First());
            }
            // Side bars modelled as complex shapes share the name with the straight ones above;
            // they are drawn per Z level at the origin, like the bottom bars.
            foreach (var group in pcqtWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁腰筋")
                .GroupBy(a => a.Location.Z))
            {
                modelBase.AddEntity(ori,
                    group.Select(x =>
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

            var sleeves = pcqtWall.RebarSleeves.Where(x => x.Name == "直螺纹套筒");
            if (sleeves.Any())
            {
                // Sleeves are grouped first by height, then by X within each height. mark counts
                // the X groups at a height and restarts at 0 for every new height.
                foreach (var group in sleeves.GroupBy(a => a.Location.Z))
                {
                    var mark = 0;
                    // GroupBy yields groups in the order of their first appearance in
                    // RebarSleeves, so which X group gets mark 1 depends on that order, not on the
                    // X value itself.
                    foreach (var a in group.GroupBy(a => a.Location.X))
                    {
                        modelBase.AddEntity(ori,
                            a.Select(x =>
                                {
                                    // Every sleeve uses the single named block "直螺纹套筒", with no
                                    // per-rebar suffix.
                                    var block = modelBase.GetBlock("直螺纹套筒");
                                    // For mark 0 and any mark above 1, the shift is LeftSideLength
                                    // + ParamA - ParamC. For example, LeftSideLength 300, ParamA
                                    // 60 and ParamC 20 give 340 mm.
                                    var innerCenter =
                                        x.Location - XYZ.BasisX * (pcqtWall.LeftSideLength + x.ParamA - x.ParamC)
                                                       .MmToFeet();
                                    if (mark == 1)
                                    {
                                        // The second X group at a height drops ParamA, so with the
                                        // same numbers the shift is 320 mm.
                                        innerCenter = x.Location - XYZ.BasisX * (pcqtWall.LeftSideLength + x.ParamC)
                                                                    .MmToFeet();
                                    }
                                    var dxfInsert = new DxfInsert(block, innerCenter.TransformToFront())
                                    {
                                        Layer = modelBase.GetLayer("PC 连接件")
                                    };
                                    return dxfInsert;
                                }).First());
                        // Incremented after the insert is added, so the lambda above sees this
                        // group's mark. Select is evaluated by First() before this line runs.
                        mark++;
                    }
                }
            }

            modelBase.AddEntity(ori,
                pcqtWall.StraightRebars.Where(x => x.Name == "填充墙梁拉筋").Select(x =>
                {
                    var blockName = x.GetBlockName() + "-SideWidthHook";
                    var block = modelBase.GetBlock(blockName);
                    var dxfInsert = new DxfInsert(block,
                        (x.Center - XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).TransformToFront())
                    {
                        Layer = modelBase.GetLayer("PC 拉筋"),
                        Rotation = -2.356194490192345
                    };
                    return dxfInsert;
                }).ToList());

            //锚固板
            foreach (var group in pcqtWall.AnchorSlabs.Where(x => x.Name == "锚固板")
                .GroupBy(a => a.Location.Z))
            {
                // mark restarts at 0 for each Z level, as with the sleeves.
                var mark = 0;
                foreach (var a in group.GroupBy(a => a.Location.X))
                {
                    modelBase.AddEntity(ori,
                        a.Select(x =>
                            {
                                var blockName = x.GetBlockName() + "-FrontLeft";
                                // The second X group at a height gets the "-FrontRight" block and
                                // every other group gets "-FrontLeft". Which group is second
                                // depends on the order in AnchorSlabs.
                                if (mark == 1)
                                {
                                    blockName = x.GetBlockName() + "-FrontRight";

                                }
                                var block = modelBase.GetBlock(blockName);
                                // The location is rebuilt as a new XYZ before the left shift, and
                                // no extra Z or parameter offset is applied.
                                var innerCenter =
                                    new XYZ(x.Location.X, x.Location.Y, x.Location.Z) - XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet();
                                var dxfInsert = new DxfInsert(block, innerCenter.TransformToFront())
                                {
                                    Layer = modelBase.GetLayer("PC 连接件")
                                };
                                return dxfInsert;
                            }).First());
                    mark++;
                }
            }



            // The title is centred on the wall's length, 400 below the view origin.
            var title = DrawEx.Addtext("配筋图", new Point2D(pcqtWall.Length * 0.5, -400),
                ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
            // The underline comes from the title's own extent and is drawn with a constant width
            // of 10.
            var line = new DxfLwPolyline(title.GetUnderline()) { Layer = modelBase.GetLayer(XBConfig.PCText), ConstantWidth = 10 };
            modelBase.AddEntity(ori, title);
            modelBase.AddEntity(ori, line);

            // Section mark C sits 300 right of centre and 500 below the origin. Its Z axis is set
            // to the negative Z axis.
            modelBase.AddEntity(ori + new Vector2D(pcqtWall.Length * 0.5 + 300, -500), new DxfInsert(modelBase.GetBlock(XBConfig.SectionMark), new Point2D(0, 0)) { Layer = modelBase.GetLayer(XBConfig.PCText), ZAxis = -Vector3D.ZAxis });
            modelBase.AddEntity(ori + new Vector2D(pcqtWall.Length * 0.5 + 300, -500), DrawEx.Addtext("C", new Point2D(90, 120), 150, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
            // Marks D and E sit 500 left of the wall, rotated a quarter turn. D is at mid-beam
            // height (LevelHeight - BeamHeight / 2) and E is at half of TotalHeight.
            modelBase.AddEntity(ori + new Vector2D(-500, pcqtWall.LevelHeight - pcqtWall.BeamHeight / 2), new DxfInsert(modelBase.GetBlock(XBConfig.SectionMark), new Point2D(0, 0)) { Layer = modelBase.GetLayer(XBConfig.PCText), ZAxis = -Vector3D.ZAxis, Rotation = Math.PI / 2 });
            modelBase.AddEntity(ori + new Vector2D(-500, pcqtWall.LevelHeight - pcqtWall.BeamHeight / 2), DrawEx.Addtext("D", new Point2D(110, -80), 150, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
            modelBase.AddEntity(ori + new Vector2D(-500, pcqtWall.TotalHeight * 0.5), new DxfInsert(modelBase.GetBlock(XBConfig.SectionMark), new Point2D(0, 0)) { Layer = modelBase.GetLayer(XBConfig.PCText), ZAxis = -Vector3D.ZAxis, Rotation = Math.PI / 2 });
            modelBase.AddEntity(ori + new Vector2D(-500, pcqtWall.TotalHeight * 0.5), DrawEx.Addtext("E", new Point2D(110, -80), 150, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
            // Stores the origin used for this view in the class field, once all entities have been
            // added.
            _rebarViewOrigin = ori;
        }

    }
}
