/*
 * Draws the left elevation of a wall into a CAD model. It first works out where the view goes: to
 * the left of `_backViewOrigin`, and horizontally shifted by `_offsetX` for the beam section, so
 * those shared fields must be set before this runs. It then adds the outline wipeouts and the beam
 * outline, dimensions, rebar and groove block inserts, an outline hatch and an underlined title.
 * Each entity is placed relative to either `leftViewOrigin` or `leftSideBeamOrigin`, and the final
 * origin is saved in `_leftViewOrigin`.
 */
using System.Collections.Generic;
using System.Linq;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB.PC;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using XYZ = Autodesk.Revit.DB.XYZ;
using Autodesk.Revit.Attributes;
using solraLor.XB.DB.Rebar;
using solraLor.XB.Utilities.Extension;
using Transformation4D = WW.Math.Transformation4D;
using Vector3D = WW.Math.Vector3D;
using Point3D = WW.Math.Point3D;
using Point2D = WW.Math.Point2D;
using XBConfig = solraLor.XB.App.Drawing.XBConfig;
using solraLor.XB.App.PCQTC.PCQTCExtension;
using solraLor.XB.App.PCQT.PCQTWallDrawing;

namespace solraLor.XB.App.PCQTC.PCQTCDrawing
{
    public partial class PCQTCDrawingCommand : BaseCommand
    {
        /// <summary>
        /// Most rebar families put in only one representative insert (`.First()`). Each `Any()`
        /// guard makes sure that `First()` always has an element.
        /// </summary>
        private void DrawLeftView(PCQTCWall pcqtcWall, ModelBase modelBase)
        {
            // The gap to the back view is a fixed 1200 plus the wall's Length and Width. For
            // example, Length 3000 and Width 200 put the origin 4400 left of the back view at the
            // same Y.
            var totalLength = 1200 + pcqtcWall.Length + pcqtcWall.Width;
            var leftViewOrigin = new Point2D(_backViewOrigin.X - totalLength, _backViewOrigin.Y);

            var leftViewVertex = pcqtcWall.GetLeftViewVertex();
            // Mirrors X so the outline reads as seen from the left. This negated list is reused by
            // both wipeouts. The hatch rebuilds its own list later with the origin added.
            var vertex = leftViewVertex.Select(x => new Point2D(-x.X, x.Y)).ToList();
            var polygon = new DxfWipeout()
            {
                Layer = modelBase.GetLayer(XBConfig.PCBoundary)
            };
            var beamLeftViewVertex = pcqtcWall.GetBeamLeftViewVertex();
            // Left open, unlike the wipeout outline. It is placed at `beamOrigin`, not at the view
            // origin.
            var beamPoly = new DxfLwPolyline() { Closed = false, Layer = modelBase.GetLayer("PC 梁虚线") };
            beamPoly.Vertices.AddRange(beamLeftViewVertex);

            Point2D leftSideBeamOrigin;

            // Picks the beam-section origin from `_offsetX`. With Width 300 and BeamWidth 200:
            // offset 0 shifts by +100, offset −100 shifts by +100, offset +100 shifts by −100, and
            // any other offset (such as 50) gives no shift.
            if (System.Math.Abs(_offsetX) == 0)
            {
                leftSideBeamOrigin = leftViewOrigin +
                                     new Vector2D(pcqtcWall.Width - pcqtcWall.BeamWidth, 0);
            }
            else if (System.Math.Abs(_offsetX) ==
                     System.Math.Abs(pcqtcWall.Width - pcqtcWall.BeamWidth))
            {
                leftSideBeamOrigin =
                    leftViewOrigin + new Vector2D(-_offsetX, 0);
            }
            else
            {
                leftSideBeamOrigin = leftViewOrigin;

            }

            // Starts at the wall's far edge (Width). If `_offsetX` is zero it adds the full Width
            // − BeamWidth. If it is some other value not matching that difference in size, it adds
            // half. With Width 300, BeamWidth 200 and offset 50 this gives 300 + 50 = 350. When
            // Width equals BeamWidth and the offset is 0, the outer test fails and no shift is
            // added.
            var beamOrigin = leftViewOrigin + new Vector2D(pcqtcWall.Width, 0);
            if (System.Math.Abs(_offsetX) != System.Math.Abs(pcqtcWall.Width - pcqtcWall.BeamWidth))
            {
                if (System.Math.Abs(_offsetX) == 0)
                {
                    beamOrigin +=
                        new Vector2D(pcqtcWall.Width - pcqtcWall.BeamWidth, 0);

                }
                else
                {
                    beamOrigin +=
                        new Vector2D((pcqtcWall.Width - pcqtcWall.BeamWidth) / 2d, 0);

                }
            }

            polygon.SetWipeoutPolygon(vertex);

            // In draw order, this first wipeout comes before every rebar insert. The second
            // wipeout, `back`, is added later between the U bars and the beam bottom bars.
            modelBase.AddEntity(leftViewOrigin, polygon);
            modelBase.AddEntity(beamOrigin, beamPoly);

            modelBase.AddEntity(leftViewOrigin, pcqtcWall.GetLeftViewDims(modelBase));

            // Uses the "-Front" block variant at the rebar centre converted with
            // `TransformToRight`, rotated to the rebar normal.
            var fillingWallConnectRebars = pcqtcWall.StraightRebars.Where(x => x.Name == "填充墙连接钢筋");

            if (fillingWallConnectRebars.Any())
            {
                modelBase.AddEntity(leftViewOrigin,
                    fillingWallConnectRebars
                        .Select(x =>
                        {
                            var blockName = $"{ x.GetBlockName()}-Front";
                            var block = modelBase.GetBlock(blockName);
                            var insert = new DxfInsert(block, x.Center.TransformToRight())
                            {
                                Layer = modelBase.GetLayer("PC 墙 柱主筋"),
                                Rotation = x.Normal.GetRotation()
                            };
                            return insert;
                        })
                        .First());
            }



            // Hoops use the "-Side" block and `TransformToLeft`, unlike the other families here.
            // After the rotation is set from `BasisX`, the insert is also turned π about Y through
            // `TransformMe`.
            var hoopRebarPBs = pcqtcWall.HoopRebars.Where(x => x.Name == "梁闭口箍筋");
            if (hoopRebarPBs.Any())
            {
                var transformConfig = new WW.Cad.Drawing.TransformConfig();
                var transform = WW.Math.Transformation4D.RotateY(System.Math.PI);

                modelBase.AddEntity(leftSideBeamOrigin,
                    hoopRebarPBs.Select(x =>
                    {
                        var blockName = $"{ x.GetBlockName()}-Side";
                        var block = modelBase.GetBlock(blockName);
                        var insert = new DxfInsert(block, x.Center.TransformToLeft())
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋")
                        };
                        insert.Rotation = XYZ.BasisX.GetRotation();
                        insert.TransformMe(transformConfig, transform);

                        return insert;
                    })
                        .First());
            }

            // Each insertion point is lowered along Z by half the bar diameter, with the diameter
            // converted from mm to feet before it is subtracted from the Revit location.
            var uRears = pcqtcWall.URears.Where(x => x.Name == "梁开口箍筋");
            if (uRears.Any())
            {
                modelBase.AddEntity(leftSideBeamOrigin,
                    uRears.Select(x =>
                        {
                            var blockName = $"{ x.GetBlockName()}-Side";
                            var block = modelBase.GetBlock(blockName);

                            var insert = new DxfInsert(block,
                                (x.Location - XYZ.BasisZ * x.Diameter.MmToFeet() / 2).TransformToRight())
                            {
                                Layer = modelBase.GetLayer("PC 梁主筋")
                            };

                            insert.Rotation = XYZ.BasisX.GetRotation();
                            return insert;
                        })
                        .First());
            }

            var back = new DxfWipeout()
            {
                Layer = modelBase.GetLayer(XBConfig.PCBoundary)
            };

            back.SetWipeoutPolygon(vertex);
            // Same mirrored outline as the first wipeout, added again at this point in the entity
            // order.
            modelBase.AddEntity(leftViewOrigin, back);

            // Unlike the single-insert families, every bar is inserted. Grouping by height only
            // splits them into one `AddEntity` call per Z level.
            var complexShapeRebarPbs = pcqtcWall.ComplexShapeRebars
                .Where(x => x.Name == "填充墙梁底筋")
                .GroupBy(a => a.Location.Z);

            foreach (var complexShapeRebarPb in complexShapeRebarPbs)
            {
                modelBase.AddEntity(leftSideBeamOrigin, complexShapeRebarPb.Select(x =>
                {
                    var blockName = $"{ x.GetBlockName()}-Side";
                    var block = modelBase.GetBlock(blockName);
                    var insert = new DxfInsert(block, x.Location.TransformToRight())
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = x.RebarLines.First().Direction.GetRotation()
                    };

                    return insert;

                }));
            }

            // Each centre is moved back along −X by `LeftSideLength`, converted to feet, before
            // the transform.
            var straightRebarPbs = pcqtcWall.StraightRebars
                .Where(x => x.Name == "填充墙梁腰筋")
                .GroupBy(a => a.Center.Z);

            foreach (var straightRebarPb in straightRebarPbs)
            {
                modelBase.AddEntity(leftSideBeamOrigin, straightRebarPb.Select(x =>
                {
                    var blockName = $"{ x.GetBlockName()}-Side";
                    var block = modelBase.GetBlock(blockName);
                    var insert = new DxfInsert(block,
                        x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()).TransformToRight())
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = x.Normal.GetRotation()
                    };

                    return insert;
                }));
            }

            // Picks complex-shape bars that carry the same name as the straight waist bars above.
            // Rotation comes from the first rebar line's direction, and `First()` throws if a bar
            // has no lines.
            var complexBeamRebarPbs = pcqtcWall.ComplexShapeRebars
                .Where(x => x.Name == "填充墙梁腰筋")
                .GroupBy(a => a.Location.Z);

            foreach (var straightRebarPb in complexBeamRebarPbs)
            {
                modelBase.AddEntity(leftSideBeamOrigin, straightRebarPb.Select(x =>
                {
                    var blockName = $"{ x.GetBlockName()}-Side";
                    var block = modelBase.GetBlock(blockName);
                    var insert = new DxfInsert(block, x.Location.TransformToRight())
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = x.RebarLines.First().Direction.GetRotation(),

                    };

                    return insert;
                }));
            }

            // Groups by Z and then Y, so exactly one sleeve is drawn per (Z, Y) position.
            var sleeves = pcqtcWall.RebarSleeves.Where(x => x.Name == "直螺纹套筒").ToList();
            if (sleeves.Any())
            {
                foreach (var sleevesBase in sleeves.GroupBy(a => a.Location.Z))
                {
                    foreach (var sleeveses in sleevesBase.GroupBy(b => b.Location.Y))
                    {
                        modelBase.AddEntity(leftSideBeamOrigin,
                            sleeveses.Select(
                            x =>
                            {
                                var blockName = $"直螺纹套筒-d{x.ParamD}";
                                var block = modelBase.GetBlock(blockName);
                                // The block is created on first use and cached in the model under
                                // a name keyed only on `ParamD`. It holds two concentric circles:
                                // radius `ParamB/2` for the sleeve and `ParamD/2` for the bar, for
                                // example 20 and 10 for `ParamB` 40 and `ParamD` 20. Later sleeves
                                // with the same `ParamD` reuse it even if `ParamB` differs.
                                if (block == null)
                                {
                                    block = new DxfBlock($"直螺纹套筒-d{x.ParamD}");
                                    modelBase.Model.Blocks.Add(block);

                                    var sleevePolyline = new DxfCircle(Point2D.Zero, x.ParamB / 2d);
                                    var rebarPolyline = new DxfCircle(Point2D.Zero, x.ParamD / 2d);
                                    block.Entities.Add(sleevePolyline);
                                    block.Entities.Add(rebarPolyline);
                                }

                                var insert = new DxfInsert(block, x.Location.TransformToRight());
                                insert.Layer = modelBase.GetLayer("PC 梁主筋");

                                return insert;

                            })
                            .First());
                    }
                }
            }

            // Keeps only grooves whose host face normal points almost exactly along +X. They are
            // then grouped by name, with one insert per name.
            var groove = pcqtcWall.AntiShearGrooves.Where(x => x.HostfaceNormal.X > 0.99).ToList();
            if (groove.Any())
            {
                foreach (var antiShearGrooveBase in groove.GroupBy(a => a.Name))
                {
                    var grooveLeftViewOrigin = leftViewOrigin;
                    // This one name switches to the beam-section origin and adds a height
                    // dimension plus a leader, circle, box and label marker.
                    if (antiShearGrooveBase.Key == "有窗填充墙梁剪力槽")
                    {
                        grooveLeftViewOrigin = leftSideBeamOrigin;
                        var antiShearGroove = antiShearGrooveBase.FirstOrDefault();
                        if (antiShearGroove != null)
                        {
                            var dimEntitys = new List<DxfEntity>();

                            // Converts the groove centre height to mm and drops half the external
                            // height to reach its lower edge. For example, a centre at 3000 with
                            // `ExternalHeight` 40 gives 2980. The dimension runs from `LevelHeight
                            // − BeamHeight + BeamOverLevelHeight` down to that edge, offset −100
                            // to the side. `Convert.ToInt32` rounds to the nearest integer.
                            var z = antiShearGroove.Location.Z.Feet2Mm(2);
                            z -= antiShearGroove.ExternalHeight / 2d;
                            dimEntitys.Add(DrawEx.AlignedDimension(
                                new Point2D(0,
                                    pcqtcWall.LevelHeight - pcqtcWall.BeamHeight + pcqtcWall.BeamOverLevelHeight),
                                new Point2D(0, System.Convert.ToInt32(z)),
                                -100,
                                modelBase.DimStyle,
                                modelBase.GetLayer(XBConfig.PCDim)));
                            modelBase.AddEntity(new Point2D(grooveLeftViewOrigin.X, grooveLeftViewOrigin.Y),
                                    dimEntitys);
                        }
                        // Marker anchor: the beam centre across its width (`BeamWidth/2` shifted
                        // by `_offsetX`) at the groove's centre height.
                        var beamOriginPointb =
                            new Point2D(pcqtcWall.BeamWidth * 0.5 + _offsetX,
                                antiShearGroove.Location.Z.Feet2Mm(2));

                        // The leader goes from the anchor up-left to (−241, 400), then level to
                        // (−341, 400). That is the right edge of the box drawn below, from (−541,
                        // 300) to (−341, 500), whose centre (−441, 400) holds the label rotated
                        // 90°.
                        var cishutongZhujingLeader = new DxfLeader(modelBase.HeaderStyle)
                        {
                            Layer = modelBase.GetLayer(XBConfig.PCText)
                        };

                        cishutongZhujingLeader.Vertices.Add((Point3D)beamOriginPointb);
                        cishutongZhujingLeader.Vertices.Add((Point3D)(beamOriginPointb + new Vector2D(-241, 400)));
                        cishutongZhujingLeader.Vertices.Add((Point3D)(beamOriginPointb + new Vector2D(-341, 400)));
                        modelBase.AddEntity(grooveLeftViewOrigin, cishutongZhujingLeader);
                        // The arrow size override is applied after the leader has been added to
                        // the model.
                        cishutongZhujingLeader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;

                        // The circle radius is half the beam height, centred on the anchor.
                        modelBase.AddEntity(grooveLeftViewOrigin,
                            new DxfCircle(beamOriginPointb, pcqtcWall.BeamHeight / 2d)
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCText)
                            });

                        modelBase.AddEntity(grooveLeftViewOrigin,
                            DrawEx.GetRentangle(beamOriginPointb + new Vector2D(-541, 300), 
                                beamOriginPointb + new Vector2D(-341, 500), 
                                modelBase.GetLayer(XBConfig.PCText)));
                        modelBase.AddEntity(grooveLeftViewOrigin,
                            DrawEx.Addtext("a部", beamOriginPointb + new Vector2D(-441, 400), 90,
                                modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                    }

                    modelBase.AddEntity(grooveLeftViewOrigin,
                        antiShearGrooveBase.Select(x =>
                        {
                            // Uses the "-Front" groove block at the location converted with
                            // `TransformToRight`, with rotation from the groove normal.
                            var blockName = $"{ x.GetBlockName()}-Front";
                            var block = modelBase.GetBlock(blockName);
                            var insert = new DxfInsert(block, x.Location.TransformToRight())
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCBoundary),
                                Rotation = x.Normal.GetRotation()
                            };
                            return insert;
                        })
                            .First());
                }
            }




            // The settings set here are then overwritten by `CopyFrom`, which copies the first
            // hatch found in the shared hatch block. `CloneMissing` clones any referenced objects
            // that the model lacks.
            var hatch = new DxfHatch()
            {
                HatchPatternType = HatchPatternType.Predefined,
                HatchStyle = HatchStyle.Outermost,
                Pattern = new DxfPattern("ANSI31"),
                Scale = 30,
                PixelSize = 7,
                Layer = modelBase.GetLayer(XBConfig.PCHatch)
            };
            var cloneContext = new WW.Cad.Model.CloneContext(modelBase.Model, modelBase.Model,
                WW.Cad.Model.ReferenceResolutionType.CloneMissing);
            hatch.CopyFrom(
                modelBase.GetBlock(XBConfig.HatchBlock).Entities.FirstOrDefault(x => x is DxfHatch),
                cloneContext);

            modelBase.AddEntity(leftViewOrigin, hatch);
            // The copied boundary is discarded so that only the wall outline is hatched.
            hatch.BoundaryPaths.Clear();

            // Unlike `vertex`, these points include `leftViewOrigin` explicitly, so the boundary
            // is built in absolute coordinates.
            var newVertex = leftViewVertex.Select(x => new Point2D(-x.X + leftViewOrigin.X, x.Y + leftViewOrigin.Y)).ToList();
            hatch.BoundaryPaths.Add(new DxfHatch.BoundaryPath
            {
                PolylineData = new DxfHatch.BoundaryPath.Polyline(newVertex) { Closed = true },
                IsExternal = true,
                Type = BoundaryPathType.External | BoundaryPathType.Polyline | BoundaryPathType.Derived
            });


            // The title is centred under the view at Width/2, 600 below the origin.
            var tile = DrawEx.Addtext("左视图", new Point2D(pcqtcWall.Width * 0.5, -600),
                ModelBase.TitleText,
                modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
            // The underline comes from the text's own extent and has a constant width of 10.
            var line2 = new DxfLwPolyline(tile.GetUnderline()) { Layer = modelBase.GetLayer(XBConfig.PCText), ConstantWidth = 10 };

            modelBase.AddEntity(leftViewOrigin, tile);
            modelBase.AddEntity(leftViewOrigin, line2);
            // Saved for later use by other members of the partial class.
            _leftViewOrigin = leftViewOrigin;
        }
    }
}
