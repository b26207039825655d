/*
 * Draws a side view of a wall panel with a beam into a CAD model. A view origin is placed from the
 * drawing frame size, and the panel outline is then added as a wipeout, a hatch and a title.
 * Rebar, sleeve and shear-groove block inserts are added on top, each placed from its 3D location
 * converted by TransformToLeft. Beam-related inserts are placed relative to an alignment point
 * derived from _offsetX, while wall items use the view origin. The origin is finally stored in
 * _rightViewOrigin for use elsewhere in the partial class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using solraLor.XB.Utilities.Extension;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using XYZ = Autodesk.Revit.DB.XYZ;
using Polyline = WW.Cad.Model.Entities.DxfLwPolyline;
using Line = Autodesk.Revit.DB.Line;
using solraLor.XB.App.PCQT.PCQTWallDrawing;

namespace solraLor.XB.App.PCQTC.PCQTCDrawing
{
    public partial class PCQTCDrawingCommand : BaseCommand
    {
        #region 右视图

        /// <summary>
        /// Adds every entity of the right view to modelBase relative to origin, which is the
        /// lower-left corner of the drawing frame. It reads the _offsetX field and writes the
        /// _rightViewOrigin field.
        /// </summary>
        private void DrawRightView(PCQTCWall pcqtcWall,
            ModelBase modelBase,
            Point2D origin
        )
        {
            int offsetX = 2400;
            int LinesToCenltinesLenth = 3650;
            int distanceY1 = 300;
            int distanceY2 = 2000 + pcqtcWall.LevelHeight;
            int spaceFromMiddle = 1000;

            // The origin is measured back from the frame's top-right corner. For example, with
            // LevelHeight 3000, X = origin.X + DwgFrameWidth - 7050 (2400 + 3650 + 1000) and Y =
            // origin.Y + DwgFramHeight - 5300 (300 + 2000 + 3000), so a taller level pushes the
            // view further down.
            Point2D rightViewOrigin = new Point2D(
                origin.X + (DwgFrameWidth - offsetX - LinesToCenltinesLenth - spaceFromMiddle),
                origin.Y + (DwgFramHeight - distanceY1 - distanceY2));

            // The outline polygon comes from the left-view vertices. pts is reused below for the
            // second wipeout and for the hatch boundary.
            Polyline.VertexCollection leftViewVertex = pcqtcWall.GetLeftViewVertex();
            var pts = leftViewVertex.Select(x => new Point2D(x.X, x.Y)).ToList();
            DxfWipeout dxfWipeout = new DxfWipeout();
            dxfWipeout.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
            dxfWipeout.SetWipeoutPolygon(pts);

            // The beam outline is an open polyline. It is always shifted by _offsetX when added
            // below, whichever alignment branch sets pt.
            var beamLeftViewVertex = pcqtcWall.GetBeamLeftViewVertex();
            var poly = new DxfLwPolyline
                {Closed = false, Layer = modelBase.GetLayer("PC 梁虚线")};
            poly.Vertices.AddRange(beamLeftViewVertex);

            // pt is the insertion point for beam rebar and for windowed beam grooves. Its branch
            // is chosen by how _offsetX compares with the width difference between wall and beam.
            var pt = new Point2D();
            // 梁顶对齐
            if (Math.Abs(_offsetX) == 0)
            {
                // For example, with Width 250 and BeamWidth 200, a zero _offsetX shifts pt by -50
                // along X. If _offsetX were ±50 instead, the next branch would use _offsetX itself
                // as the shift.
                pt = rightViewOrigin + new Vector2D(pcqtcWall.BeamWidth - pcqtcWall.Width, 0);
            }
            // 梁底对齐
            else if (Math.Abs(_offsetX) == Math.Abs(pcqtcWall.Width - pcqtcWall.BeamWidth))
            {
                pt = rightViewOrigin + new Vector2D(_offsetX, 0);
            }
            // 梁中线对齐
            else
            {
                pt = rightViewOrigin;
            }

            // The first wipeout goes in before the beam polyline, the dimensions and the rebar
            // inserts.
            modelBase.AddEntity(rightViewOrigin, dxfWipeout);
            //梁右视图decorate
            modelBase.AddEntity(rightViewOrigin + new Vector2D(_offsetX, 0), poly);
            modelBase.AddEntity(rightViewOrigin, pcqtcWall.GetRightViewDims(modelBase));

            #region 填充墙连接筋
            {
                var straightRebarSetRight = pcqtcWall.StraightRebars.Where(x => x.Name == "填充墙连接钢筋");
                // The Any() check keeps First() from throwing on an empty set. Only one insert,
                // that of the first matching bar, is drawn for the whole set.
                if (straightRebarSetRight.Any())
                {
                    modelBase.AddEntity(rightViewOrigin,
                        straightRebarSetRight.Select(x =>
                        {
                            // Block names are built as the rebar's block name plus a view suffix.
                            // The block is expected to exist already in the model.
                            string blockName = x.GetBlockName() + "-" + "Front";
                            var block = modelBase.GetBlock(blockName);
                            var insert = new DxfInsert(block, x.Center.TransformToLeft());
                            insert.Layer = modelBase.GetLayer("PC 墙 柱主筋");
                            insert.Rotation = x.Normal.GetRotation();
                            return insert;
                        }).First());
                }
            }
            #endregion

            #region 梁筋

            //窗体的
            {
                // Closed beam stirrups are placed at pt and not at the view origin, so they follow
                // the beam alignment. As with the connection bars, only the first stirrup is
                // drawn.
                var UrearSetRight = pcqtcWall.HoopRebars.Where(x => x.Name == "梁闭口箍筋");
                if (UrearSetRight.Any())
                {
                    modelBase.AddEntity(pt, UrearSetRight.Select(x =>
                    {
                        string blockName = x.GetBlockName() + "-" + "Side";
                        var hostBlock = modelBase.GetBlock(blockName);
                        var dxfInsert = new DxfInsert(hostBlock, x.Center.TransformToLeft());
                        dxfInsert.Layer = modelBase.GetLayer("PC 梁主筋");
                        dxfInsert.Rotation = XYZ.BasisX.GetRotation();
                        return dxfInsert;
                    }).First());
                }
            }

            {
                var StraightRebarSetRight = pcqtcWall.URears.Where(x => x.Name == "梁开口箍筋");
                if (StraightRebarSetRight.Any())
                {
                    modelBase.AddEntity(pt, StraightRebarSetRight.Select(x =>
                    {
                        string blockName = x.GetBlockName() + "-" + "Side";
                        var hostBlock = modelBase.GetBlock(blockName);
                        // The insert point is moved down by half the bar diameter, with the
                        // diameter converted from millimetres to feet. This places the block from
                        // the bar centre rather than its location line.
                        var dxfInsert = new DxfInsert(hostBlock,
                            x.Location.Add(-XYZ.BasisZ * x.Diameter.MmToFeet() / 2).TransformToLeft());
                        dxfInsert.Layer = modelBase.GetLayer("PC 梁主筋");
                        dxfInsert.Rotation = XYZ.BasisX.GetRotation();
                        return dxfInsert;
                    }).First());
                }
            }

            #endregion

            {
                // A second wipeout with the same polygon is added after the connection-bar and
                // stirrup inserts, so its place in the entity order differs from the first one.
                DxfWipeout wall = new DxfWipeout();
                wall.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
                wall.SetWipeoutPolygon(pts);
                modelBase.AddEntity(rightViewOrigin, wall);
            }

            #region 梁底筋、梁腰筋

            // Bars are grouped by the exact Z of their location, and each group is added in one
            // call. Every bar in a group is drawn, unlike the First()-only sets above.
            foreach (var pcqtcWallRebarGroupBottomLine in pcqtcWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁底筋")
                .GroupBy(a => a.Location.Z))
            {
                modelBase.AddEntity(pt,
                    pcqtcWallRebarGroupBottomLine.Select(x =>
                    {
                        string blockName = x.GetBlockName() + "-" + "Side";
                        var hostBlock = modelBase.GetBlock(blockName);
                        var dxfInsert = new DxfInsert(hostBlock, x.Location.TransformToLeft());
                        dxfInsert.Layer = modelBase.GetLayer("PC 梁主筋");
                        // The rotation comes from the first rebar line's direction, so this
                        // assumes each bar has at least one line.
                        dxfInsert.Rotation = x.RebarLines.First().Direction.GetRotation();
                        return (DxfEntity) dxfInsert;
                    })
                );
            }

            foreach (var pcqtcWallRebarGroupBottomLine in pcqtcWall.StraightRebars.Where(x => x.Name == "填充墙梁腰筋")
                .GroupBy(a => a.Center.Z))
            {
                modelBase.AddEntity(pt,
                    pcqtcWallRebarGroupBottomLine.Select(x =>
                    {
                        string blockName = x.GetBlockName() + "-" + "Side";
                        var hostBlock = modelBase.GetBlock(blockName);
                        // Each waist bar centre is moved by LeftSideLength along -X before
                        // conversion. This offsets it into the beam's side-view frame.
                        var dxfInsert = new DxfInsert(hostBlock,
                            x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()).TransformToLeft());
                        dxfInsert.Layer = modelBase.GetLayer("PC 梁主筋");
                        dxfInsert.Rotation = x.Normal.GetRotation();
                        return (DxfEntity) dxfInsert;
                    })
                );
            }

            foreach (var pcqtcWallRebarGroupBottomLine in pcqtcWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁腰筋")
                .GroupBy(a => a.Location.Z))
            {
                modelBase.AddEntity(pt,
                    pcqtcWallRebarGroupBottomLine.Select(x =>
                    {
                        string blockName = x.GetBlockName() + "-" + "Side";
                        var hostBlock = modelBase.GetBlock(blockName);
                        var dxfInsert = new DxfInsert(hostBlock, x.Location.TransformToLeft());
                        dxfInsert.Layer = modelBase.GetLayer("PC 梁主筋");
                        dxfInsert.Rotation = x.RebarLines.First().Direction.GetRotation();
                        return (DxfEntity) dxfInsert;
                    })
                );
            }

            #endregion

            #region 直螺纹套筒

            var rebarSleeveSetRight = pcqtcWall.RebarSleeves.Where(x => x.Name == "直螺纹套筒");
            if (rebarSleeveSetRight.Any())
            {
                // Sleeves are grouped by exact Z and then by exact Y. Only the first sleeve of
                // each (Z, Y) pair is drawn, giving one symbol per position in this view.
                foreach (var af in rebarSleeveSetRight.GroupBy(a => a.Location.Z))
                {
                    foreach (var spacingGroup in af.GroupBy(a => a.Location.Y))
                    {
                        modelBase.AddEntity(pt, spacingGroup.Select(x =>
                        {
                            string blockName = string.Format("直螺纹套筒-d{0}", x.ParamD);
                            var block = modelBase.GetBlock(blockName);
                            // A block named by ParamD is created and added to the model when none
                            // exists. This lets later sleeves of the same diameter find it.
                            if (block == null)
                            {
                                block = new DxfBlock(string.Format("直螺纹套筒-d{0}", x.ParamD));
                                modelBase.Model.Blocks.Add(block);
                            }

                            // Two concentric circles with radii ParamB/2 and ParamD/2 are appended
                            // to the block. Because First() stops the Select after one element,
                            // this runs once per (Z, Y) group.
                            DxfCircle circle = new DxfCircle(Point2D.Zero, x.ParamB / 2);
                            DxfCircle circle2 = new DxfCircle(Point2D.Zero, x.ParamD / 2);
                            block.Entities.Add(circle);
                            block.Entities.Add(circle2);

                            var dxfInsert = new DxfInsert(block, x.Location.TransformToLeft());
                            dxfInsert.Layer = modelBase.GetLayer("PC 梁主筋");
                            return dxfInsert;
                        }).First());
                    }
                }
            }

            #endregion

            #region 剪力槽

            foreach (var wallSlotsByDir in pcqtcWall.AntiShearGrooves.GroupBy(a => a.Name))
            {
                var pt2 = new Point2D();
                // Grooves named for the windowed beam follow the beam alignment point. All other
                // groove groups use the view origin.
                if (wallSlotsByDir.Key == "有窗填充墙梁剪力槽")
                {
                    pt2 = pt;
                }
                else
                {
                    pt2 = rightViewOrigin;
                }

                modelBase.AddEntity(pt2,
                    wallSlotsByDir.Where(x => x.HostfaceNormal.X < -0.99).Select(x =>
                    {
                        string blockName = x.GetBlockName() + "-" + "Front";
                        var block = modelBase.GetBlock(blockName);
                        var dxfInsert = new DxfInsert(block, x.Location.TransformToLeft());
                        dxfInsert.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
                        dxfInsert.Rotation = x.Normal.GetRotation();
                        return dxfInsert;
                    }).Take(1));
            }

            #endregion

            #region 后期处理

            {
                // Hatch
                var hatch = new DxfHatch
                {
                    HatchPatternType = HatchPatternType.Predefined,
                    HatchStyle = HatchStyle.Outer,
                    Pattern = new DxfPattern("ANSI31"),
                    Scale = 30,
                    PixelSize = 7,
                    Layer = modelBase.GetLayer(XBConfig.PCHatch)
                };

                // The hatch takes its settings from the first hatch in the configured hatch block.
                // CloneMissing lets referenced objects be cloned into the same model where they
                // are missing.
                var context = new CloneContext(modelBase.Model, modelBase.Model, ReferenceResolutionType.CloneMissing);
                hatch.CopyFrom(modelBase.GetBlock(XBConfig.HatchBlock).Entities.OfType<DxfHatch>().FirstOrDefault(),
                    context);

                modelBase.AddEntity(rightViewOrigin, hatch);

                // The boundary copied from the template is replaced with the outline polygon,
                // closed and marked external. Unlike the other entities, its points are shifted by
                // rightViewOrigin directly.
                hatch.BoundaryPaths.Clear();
                var pl = pts.Select(x =>
                    new Point2D(x.X + rightViewOrigin.X, x.Y + rightViewOrigin.Y)).ToList();
                hatch.BoundaryPaths.Add(new DxfHatch.BoundaryPath
                {
                    PolylineData = new DxfHatch.BoundaryPath.Polyline(pl) {Closed = true},
                    IsExternal = true,
                    Type = BoundaryPathType.External | BoundaryPathType.Polyline | BoundaryPathType.Derived,
                });
            }

            {
                // The title is centred horizontally at half the wall width, 600 units below the
                // view origin. The underline is generated from the text geometry and drawn 10
                // units wide on the same layer.
                var text = DrawEx.Addtext("右视图", new Point2D(-pcqtcWall.Width * 0.5, -600),
                    ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
                var underline =
                    new DxfLwPolyline(text.GetUnderline())
                    {
                        ConstantWidth = 10, Layer = modelBase.GetLayer(XBConfig.PCText)
                    };
                modelBase.AddEntity(rightViewOrigin, text);
                modelBase.AddEntity(rightViewOrigin, underline);
            }

            #endregion

            // The computed origin is kept in a field so that code outside this method can
            // reference the right view's position.
            _rightViewOrigin = rightViewOrigin;
        }

        #endregion
    }
}
