/*
 * Draws the right-hand elevation of a PCQT wall into the model held by modelBase, using the wall's
 * left-view outline and TransformToLeft to project wall and rebar points. It first fixes a view
 * origin from the drawing frame size and wall height, then derives a separate beam origin from the
 * class field _offsetX. Masking wipeouts, the beam outline, dimensions and rebar, groove and
 * sleeve block inserts are placed relative to one of these two origins. A hatch and an underlined
 * title follow. The computed origin is stored in _rightViewOrigin at the end.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.Extension;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using DxfBlock = WW.Cad.Model.Tables.DxfBlock;
using Point = WW.Math.Point2D;
using Vector = WW.Math.Vector2D;

namespace solraLor.XB.App.PCQT.PCQTWallDrawing
{
    /// <summary>
    /// pcqt出图命令
    /// </summary>
    public partial class PCQTDrawingCommand : BaseCommand
    {
        /// <summary>
        /// 绘制右视图
        /// </summary>
        private void DrawRightView(PCQTWall pcqtWall, ModelBase modelBase, Point origin)
        {
            // The origin sits at the frame's top-right corner, pulled left by 2400 + labelWidth +
            // offsetLabletoFrame (7050 in total) and down by 300 + height. For example, with
            // LevelHeight 3000 it lands at (origin.X + DwgFrameWidth - 7050, origin.Y +
            // DwgFramHeight - 5300).
            var labelWidth = 3650;
            var height = 2000 + pcqtWall.LevelHeight;
            var offsetLabletoFrame = 1* 1000;
            var rightViewOrigin =
            new Point(origin.X + DwgFrameWidth - 2400 - labelWidth - offsetLabletoFrame,
                origin.Y - 300 + DwgFramHeight - height);

            // These vertices are used three times: for the first wipeout polygon, for the second
            // wipeout, and again for the hatch boundary near the end.
            var locations = pcqtWall.GetLeftViewVertex();

            var points = locations.Select(x=> new Point(x.X, x.Y)).ToList();

            // The wipeout polygon uses the raw view-local vertices and is positioned by adding it
            // at rightViewOrigin.
            var wipeout = new DxfWipeout(){Layer = modelBase.GetLayer(XBConfig.PCBoundary)};
            wipeout.SetWipeoutPolygon(points);

            var beamViewVertex = pcqtWall.GetBeamLeftViewVertex();
            // The beam outline is left open and drawn on the dashed beam layer. It is placed at
            // rightViewOrigin shifted by _offsetX, not at beamOrigin.
            var loc_beam = new DxfLwPolyline(){Closed = false };
            loc_beam.Layer = modelBase.GetLayer("PC 梁虚线");
            loc_beam.Vertices.AddRange(beamViewVertex);


            Point beamOrigin;
            // beamOrigin picks a horizontal shift for the beam rebar. For example, with Width 200
            // and BeamWidth 250: _offsetX 0 gives +50, _offsetX ±50 gives _offsetX itself, and any
            // other value gives no shift.
            if (Math.Abs(_offsetX) == 0)
            {
                beamOrigin = rightViewOrigin + new Vector(pcqtWall.BeamWidth - pcqtWall.Width, 0);
            }
            else if (Math.Abs(_offsetX) == Math.Abs(pcqtWall.Width - pcqtWall.BeamWidth))
            {
                beamOrigin =  rightViewOrigin + new Vector(_offsetX, 0);
            }
            else
            {
                beamOrigin = rightViewOrigin;
            }
            
            modelBase.AddEntity(rightViewOrigin, wipeout); 
            modelBase.AddEntity(rightViewOrigin + new Vector(_offsetX, 0), loc_beam);

            // Dimensions come ready-built from the wall and are positioned at the view origin.
            modelBase.AddEntity( rightViewOrigin, pcqtWall.GetRightViewDims(modelBase));

            // 连接筋

            var connectRebars = pcqtWall.StraightRebars.Where(x => x.Name == "填充墙连接钢筋");
            if (connectRebars.Any())
            {
                var connectInserts = connectRebars.Select(x =>
                {
                    var blockName =  $"{x.GetBlockName()}-Front";
                    var block = modelBase.GetBlock(blockName);
                    var hoopRebarInsert = new DxfInsert(block, PCQTWallExtensions.TransformToLeft(x.Center))
                    {
                        Layer = modelBase.GetLayer("PC 墙 柱主筋"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return hoopRebarInsert;
                });

                modelBase.AddEntity(rightViewOrigin, connectInserts.First());
            }

            var hoopRebars = pcqtWall.HoopRebars.Where(x => x.Name == "梁闭口箍筋");
            if (hoopRebars.Any())
            {
                // Closed beam stirrups use the side-view block with a fixed BasisX rotation. As
                // above, only the first one is built and placed, here at beamOrigin.
                var hoopInserts = hoopRebars.Select(x =>
                {
                    var blockName = $"{x.GetBlockName()}-Side";
                    var block = modelBase.GetBlock(blockName);
                    var hoopRebarInsert = new DxfInsert(block, PCQTWallExtensions.TransformToLeft(x.Center))
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = XYZ.BasisX.GetRotation()
                    };
                    return hoopRebarInsert;
                });

                modelBase.AddEntity(beamOrigin, hoopInserts.First());
            }

            var uRebars = pcqtWall.URears.Where(x => x.Name == "梁开口箍筋");
            if (uRebars.Any())
            {
                var hoopInserts = uRebars.Select(x =>
                {
                    var blockName = $"{x.GetBlockName()}-Side";
                    var block = modelBase.GetBlock(blockName);
                    // The insert point is lowered along Z by half the bar diameter, converted from
                    // mm to feet before projection. A 10 mm bar moves down by 5 mm.
                    var hoopRebarInsert = new DxfInsert(block, PCQTWallExtensions.TransformToLeft(x.Location.Add(-XYZ.BasisZ*x.Diameter.MmToFeet() / 2)))
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = XYZ.BasisX.GetRotation()
                    };
                    return hoopRebarInsert;
                });

                modelBase.AddEntity(beamOrigin, hoopInserts.First());
            }

            // This second wipeout uses the same polygon as the first. It is added after the
            // stirrup inserts and before the longitudinal bar inserts.
            var rightBoundary = new DxfWipeout() {Layer = modelBase.GetLayer(XBConfig.PCBoundary)};
            rightBoundary.SetWipeoutPolygon(points);
            modelBase.AddEntity(rightViewOrigin, rightBoundary);

            // 梁有2排钢筋
            var complexRebars1 = pcqtWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁底筋").GroupBy(a => a.Location.Z);
            // Each Z level of bottom bars forms one group. Unlike the stirrups, every insert in
            // each group is added, so grouping only orders the inserts by level. The block is
            // placed at the start point of the bar's first line and rotated along that line.
            foreach (var complexRebars in complexRebars1)
            {
                var complexRebarInserts = complexRebars.Select(x =>
                {
                    var blockName =$"{x.GetBlockName()}-Side";
                    var block = modelBase.GetBlock(blockName);
                    var cplexRebarInsert =
                        new DxfInsert(block, PCQTWallExtensions.TransformToLeft(x.RebarLines.First().GetEndPoint(0)))
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = x.RebarLines.First().Direction.GetRotation()
                        };
                    return cplexRebarInsert;
                });

                modelBase.AddEntity(beamOrigin, complexRebarInserts);
            }

            // Straight waist bars are shifted back along X by LeftSideLength (mm converted to
            // feet) before projection. All of them are drawn.
            var straightRebars1 = pcqtWall.StraightRebars.Where(x => x.Name == "填充墙梁腰筋").GroupBy(a => a.Center.Z);
            foreach (var straightRebars in straightRebars1)
            {
                var complexRebarInserts = straightRebars.Select(x =>
                {
                    var blockName = $"{x.GetBlockName()}-Side";
                    var block = modelBase.GetBlock(blockName);
                    var cplexRebarInsert =
                        new DxfInsert(block, PCQTWallExtensions.TransformToLeft(x.Center.Add(-XYZ.BasisX*pcqtWall.LeftSideLength.MmToFeet())))
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = x.Normal.GetRotation()
                        };
                    return cplexRebarInsert;
                });

                modelBase.AddEntity(beamOrigin, complexRebarInserts);
            }


            // Complex-shaped waist bars are placed like the bottom bars: at the start of the first
            // line, with all inserts added.
            var complexRebars2 = pcqtWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁腰筋").GroupBy(a =>a.Location.Z  );
            foreach (var complexRebars in complexRebars2)
            {
                var complexRebarInserts = complexRebars.Select(x =>
                {
                    var blockName =  $"{x.GetBlockName()}-Side";
                    var block = modelBase.GetBlock(blockName);
                    var cplexRebarInsert =
                        new DxfInsert(block, PCQTWallExtensions.TransformToLeft(x.RebarLines.First().GetEndPoint(0)))
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = x.RebarLines.First().Direction.GetRotation()
                        };
                    return cplexRebarInsert;
                });

                modelBase.AddEntity(beamOrigin, complexRebarInserts);
            }

            
            // 抗剪槽
            var grooves = pcqtWall.AntiShearGrooves.GroupBy(a => a.Name);

            // Grooves are handled per name. The beam shear-groove name is placed at beamOrigin,
            // and every other name at the view origin.
            foreach (var groove in grooves)
            {
                var correspondOrigin = rightViewOrigin;
                if (groove.Key == "填充墙梁剪力槽")
                {
                    correspondOrigin = beamOrigin;
                }
                // Only grooves whose host face points along -X, within 0.99 of it, face this view.
                // At most one insert is drawn per groove name.
                var grooveInsert = groove.Where(x => x.HostfaceNormal.X < -0.99).Select(x =>
                {
                    var blockName = $"{x.GetBlockName()}-Front"; ;

                    var block = modelBase.GetBlock(blockName);
                    var antiShearGrooveInsert = new DxfInsert(block, PCQTWallExtensions.TransformToLeft(x.Location))
                    {
                        Layer = modelBase.GetLayer(XBConfig.PCBoundary),
                        Rotation = x.Normal.GetRotation()
                    };
                    return antiShearGrooveInsert;
                }).FirstOrDefault();
                // FirstOrDefault yields null when no groove in the group passes the normal filter,
                // and then nothing is added.
                if (grooveInsert != null)
                {
                    modelBase.AddEntity(correspondOrigin, grooveInsert);
                }
            }

            // 套筒
            var rebarSleeves = pcqtWall.RebarSleeves.Where(x => x.Name == "直螺纹套筒");

            if (rebarSleeves.Any() )
            {
                // Sleeves are grouped by Z, then by Y inside each Z group. Only the first sleeve
                // of each (Z, Y) pair is drawn, at beamOrigin.
                var rebarGroups = rebarSleeves.GroupBy(a => a.Location.Z);

                foreach (var group in rebarGroups)
                {
                    var rebarSleevesGroups = group.GroupBy(a => a.Location.Y);

                    foreach (var rebarGroup in rebarSleevesGroups)
                    {
                        modelBase.AddEntity( beamOrigin,
                            rebarGroup.Select(x =>
                            {                                
                                var blockName = $"直螺纹套筒-d{x.ParamD}";
                                var block = modelBase.GetBlock(blockName);
                                // The block is created on first use and registered in the model,
                                // so later sleeves with the same ParamD reuse it. For ParamD 20
                                // the name is "直螺纹套筒-d20", and it holds concentric circles of
                                // radius ParamB/2 and 10.
                                if (block == null)
                                {
                                    block = new DxfBlock(blockName);
                                    modelBase.Model.Blocks.Add(block);
                                    var circle = new DxfCircle(Point.Zero, x.ParamB/2);

                                    var minCircle = new DxfCircle(Point.Zero, x.ParamD/2);
                                    block.Entities.Add(circle);
                                    block.Entities.Add(minCircle);
                                }

                                var insert = new DxfInsert(block, PCQTWallExtensions.TransformToLeft(x.Location))
                                {
                                    Layer = modelBase.GetLayer("PC 梁主筋")
                                };

                                return insert;
                            }).First());
                    }
                }
            }

            // 填充
            var hatch = new DxfHatch()
            {
                HatchPatternType = HatchPatternType.Predefined,
                HatchStyle = HatchStyle.Outermost,
                Pattern = new DxfPattern("ANSI31"),
                Scale = 30,
                PixelSize = 7,
                Layer = modelBase.GetLayer(XBConfig.PCHatch)
            };
            // Missing references are cloned within the same model. The hatch then copies the first
            // DxfHatch found in the HatchBlock template block, after the initializer values have
            // been set.
            var cloneContext = new CloneContext(modelBase.Model, modelBase.Model, ReferenceResolutionType.CloneMissing);
            hatch.CopyFrom(modelBase.GetBlock(XBConfig.HatchBlock).Entities.FirstOrDefault(x => x is DxfHatch), cloneContext);
            modelBase.AddEntity(rightViewOrigin, hatch);
            // Boundaries inherited from the template are cleared only after the hatch has been
            // added. They are then replaced by one closed external polyline.
            hatch.BoundaryPaths.Clear();
            // Unlike the wipeout polygons, the hatch boundary vertices are offset by
            // rightViewOrigin explicitly before use.
            var hatchPoints = locations.Select(x => new Point(x.X + rightViewOrigin.X, x.Y + rightViewOrigin.Y)).ToList();
            hatch.BoundaryPaths.Add(new DxfHatch.BoundaryPath()
            {
                PolylineData = new DxfHatch.BoundaryPath.Polyline(hatchPoints) { Closed = true },
                IsExternal = true,
                Type = BoundaryPathType.External | BoundaryPathType.Polyline | BoundaryPathType.Derived
            });

            // The title is placed relative to the view origin at half the wall width to the left
            // and 600 below. A Width of 200 gives (-100, -600).
            var rightText = DrawEx.Addtext("右视图", new Point(-pcqtWall.Width * 0.5, -600),
                ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);

            // The underline is built from the text's own underline geometry and kept on the same
            // text layer.
            var rightUnderline = new DxfLwPolyline(rightText.GetUnderline())
            {
                Layer = modelBase.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };

            modelBase.AddEntity(rightViewOrigin, rightText);
            modelBase.AddEntity(rightViewOrigin, rightUnderline);
            // The origin used for this view is saved in the class field so other code can reuse
            // it.
            _rightViewOrigin = rightViewOrigin;
        }
    }
}
