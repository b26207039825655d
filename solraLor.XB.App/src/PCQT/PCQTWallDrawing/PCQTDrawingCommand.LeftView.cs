/*
 * Draws the left elevation of a PCQT wall into a CAD model and records where it was placed. The
 * view sits to the left of _backViewOrigin and is built as a sequence of entities: the mirrored
 * wall outline as a wipeout, the beam line, dimensions, block inserts for rebars, grooves and
 * sleeves, a hatch and a title. Points not in the wall outline use one of two anchors. The first
 * is leftViewOrigin; the second is origin, which is moved by _offsetX to line up with the beam.
 * The result is kept in _leftViewOrigin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using solraLor.XB.Utilities.Extension;
using WW.Cad.Drawing;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using Point = Autodesk.Revit.DB.Point;

namespace solraLor.XB.App.PCQT.PCQTWallDrawing
{
    public partial class PCQTDrawingCommand : BaseCommand
    {
        /// <summary>
        /// Its sign and size decide both the beam anchor origin and the beam line anchor in
        /// DrawLeftView.
        /// </summary>
        int _offsetX;//0的时候表示是左侧叠合梁 +的时候是沿着X方向往右走 -的时候沿X方向往左走

        /// <summary>
        /// Reads _backViewOrigin when it starts and writes _leftViewOrigin at the end.
        /// </summary>
        void DrawLeftView(PCQTWall pcqtWall, ModelBase modelBase)
        {
            // Horizontal gap to the left of the back view, e.g. Length 3000 and Width 200 give
            // 4400, so the view starts 4400 units left of _backViewOrigin.
            var leftview = 1200 + pcqtWall.Length + pcqtWall.Width;
            var leftViewOrigin = new Point2D(_backViewOrigin.X - leftview, _backViewOrigin.Y);

            //1.绘制外轮廓
            var outlines = pcqtWall.GetLeftViewVertex();
            // Negating X mirrors the outline so the view faces the other way; these points stay
            // relative to leftViewOrigin and are reused for the second wipeout.
            var vertices = outlines.Select(x => new Point2D(-x.X, x.Y)).ToList();
            var wipeout = new DxfWipeout
            {
                Layer = modelBase.GetLayer(XBConfig.PCBoundary)
            };

            //绘制叠合梁外轮廓
            var beamOutlines = pcqtWall.GetBeamLeftViewVertex();
            var beamWipeout = new DxfLwPolyline()
            {
                Closed = false
            };
            // The beam polyline stays open, so it is drawn as a line run rather than a closed
            // shape.
            beamWipeout.Layer = modelBase.GetLayer("PC 梁虚线");
            beamWipeout.Vertices.AddRange(beamOutlines);//叠合梁的线

            var origin = new Point2D();

            // Example with Width 300 and BeamWidth 200 (difference 100): _offsetX 0 gives origin
            // +100 in X. If Width equals BeamWidth, this branch also wins for _offsetX 0 and adds
            // nothing.
            if (Math.Abs(_offsetX) == 0) //如果是左侧叠合梁
            {
                origin = leftViewOrigin +
                              new Vector2D(pcqtWall.Width - pcqtWall.BeamWidth, 0);
            }
            else if (Math.Abs(_offsetX) == Math.Abs(pcqtWall.Width - pcqtWall.BeamWidth)) //如果是右侧的叠合梁
            {
                // _offsetX 100 moves origin to -100 and _offsetX -100 moves it to +100, cancelling
                // the offset.
                origin = leftViewOrigin +
                              new Vector2D(-_offsetX, 0);
            }
            else
            {
                // Any other offset leaves origin on leftViewOrigin.
                origin = leftViewOrigin;
            }

            // The beam line starts Width to the right of the view origin and is moved further only
            // when the beam is not at the offset whose size equals Width - BeamWidth.
            var beamOriginPoint1 = leftViewOrigin +
                          new Vector2D(pcqtWall.Width, 0);//当前情况的逻辑是处于中间的时候
            
            if (Math.Abs(_offsetX) != Math.Abs(pcqtWall.Width - pcqtWall.BeamWidth))//既不是在左侧也不是在右侧
            {
                if (Math.Abs(_offsetX) == 0)
                {
                    // With Width 300 and BeamWidth 200, _offsetX 0 puts the line at +400. When
                    // Width equals BeamWidth, the outer test fails for 0 and the line stays at
                    // +300.
                    beamOriginPoint1 = beamOriginPoint1 +
                          new Vector2D(pcqtWall.Width - pcqtWall.BeamWidth, 0);//如果是在左侧需要再偏移
                }
                else
                {
                // Any other offset adds half the difference, e.g. _offsetX 50 gives +350.
                beamOriginPoint1 = beamOriginPoint1 +
                          new Vector2D((pcqtWall.Width - pcqtWall.BeamWidth) / 2.0, 0);//如果中间需要再偏移
                }
            }

            wipeout.SetWipeoutPolygon(vertices);
           
            // The wipeout is added before the rebar inserts, so it is placed earlier in the entity
            // order.
            modelBase.AddEntity(leftViewOrigin, wipeout);
            modelBase.AddEntity(beamOriginPoint1, beamWipeout);

            //绘制标注
            modelBase.AddEntity(leftViewOrigin, pcqtWall.GetLeftViewDims(modelBase));

            //绘制a部

            var ashs2 = pcqtWall.StraightRebars.Where(x => x.Name == "填充墙连接钢筋");

            // Only the first matching bar is inserted, because .First() is applied after Select.
            if (ashs2.Any())
            {
                //增加混凝土墙筋
                modelBase.AddEntity(leftViewOrigin,
                    ashs2.Select(x =>
                        {
                            var blockName = x.GetBlockName() + "-Front";
                            var blockRef = modelBase.GetBlock(blockName);
                            var blockDef = new DxfInsert(blockRef, x.Center.TransformToRight());
                            blockDef.Layer = modelBase.GetLayer("PC 墙 柱主筋");
                            blockDef.Rotation = x.Normal.GetRotation();
                            return blockDef;
                        })
                        .First());
            }

            //绘制T部和J部

            var hos2 = pcqtWall.HoopRebars.Where(x => x.Name == "梁闭口箍筋");
            if (hos2.Any())
            {
                // The insert is built in the left-hand transform and then turned 180° about Y,
                // which flips its X, so it reads the same way as the mirrored outline.
                var trans = new TransformConfig();
                var transform = Transformation4D.RotateY(Math.PI);
                //增加混凝土墙筋
                modelBase.AddEntity(origin,
                    hos2.Select(x =>
                        {
                            var blockName = x.GetBlockName() + "-Side";
                            var blockRef = modelBase.GetBlock(blockName);
                            var blockDef = new DxfInsert(blockRef, x.Center.TransformToLeft());
                            blockDef.Layer = modelBase.GetLayer("PC 梁主筋");
                            // All hoops get the rotation of the X axis, whatever their own
                            // direction is.
                            blockDef.Rotation = Autodesk.Revit.DB.XYZ.BasisX.GetRotation();
                            blockDef.TransformMe(trans, transform);
                            return blockDef;
                        })
                        .First());
            }

            // Like the hoops, only the first matching open stirrup is inserted, at origin.
            var uhs2 = pcqtWall.URears.Where(x => x.Name == "梁开口箍筋");
            if (uhs2.Any())
            {
                //增加混凝土墙筋
                modelBase.AddEntity(origin,
                    uhs2.Select(x =>
                        {
                            var blockName = x.GetBlockName() + "-Side";
                            var blockRef = modelBase.GetBlock(blockName);
                            // The insert point is dropped by half the bar diameter, which is
                            // converted from mm to feet, e.g. diameter 10 lowers it by 5 mm.
                            var blockDef = new DxfInsert(blockRef,
                                x.Location.Add(-XYZ.BasisZ * NumberEx.MmToFeet(x.Diameter) / 2).TransformToRight());
                            blockDef.Layer = modelBase.GetLayer("PC 梁主筋");
                            blockDef.Rotation = Autodesk.Revit.DB.XYZ.BasisX.GetRotation();
                            return blockDef;
                        })
                        .First());
            }

            // A second wipeout with the same polygon and layer is added after the hoop and
            // open-stirrup inserts and before the bottom and waist bars.
            wipeout = new DxfWipeout
            {
                Layer = modelBase.GetLayer(XBConfig.PCBoundary)
            };
            wipeout.SetWipeoutPolygon(vertices);
            modelBase.AddEntity(leftViewOrigin, wipeout);

            //绘制钢筋钢筋-梁底筋

            var cs2 = pcqtWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁底筋");
            // Bars are grouped by height, and every bar in a group is added, since there is no
            // .First() here.
            foreach (var a in cs2.GroupBy(a => a.Location.Z))
            {
                modelBase.AddEntity(origin,
                    //增加混凝土墙筋
                    a.Select(x =>
                        {
                            var blockName = x.GetBlockName() + "-Side";
                            var blockRef = modelBase.GetBlock(blockName);

                            // The insert point is the start of the bar's first line, and its
                            // rotation comes from that line's direction.
                            var blockDef = new DxfInsert(blockRef,
                                x.RebarLines.First().GetEndPoint(0).TransformToRight());
                            blockDef.Layer = modelBase.GetLayer("PC 梁主筋");
                            blockDef.Rotation = x.RebarLines.First().Direction.GetRotation();
                            return blockDef;
                        }));
            }

            //绘制钢筋钢筋-梁腰筋

            var cs = pcqtWall.StraightRebars.Where(x => x.Name == "填充墙梁腰筋");

            foreach (var a in cs.GroupBy(a => a.Center.Z))
            {
                modelBase.AddEntity(origin,
                    //增加混凝土墙筋
                    a.Select(x =>
                        {
                            var blockName = x.GetBlockName() + "-Side";
                            var blockRef = modelBase.GetBlock(blockName);

                            // Each waist bar is moved back along X by LeftSideLength (mm converted
                            // to feet) before the transform, so it lines up with origin.
                            var blockDef = new DxfInsert(blockRef,
                                x.Center.Add(-XYZ.BasisX * (pcqtWall.LeftSideLength).MmToFeet())
                                    .TransformToRight());
                            blockDef.Layer = modelBase.GetLayer("PC 梁主筋");
                            blockDef.Rotation = x.Normal.GetRotation();
                            return blockDef;
                        }));
            }

            var cs3 = pcqtWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁腰筋");

            foreach (var a in cs3.GroupBy(a => a.Location.Z))
            {
                modelBase.AddEntity(origin,
                    //增加混凝土墙筋
                    a.Select(x =>
                        {
                            var blockName = x.GetBlockName() + "-Side";
                            var blockRef = modelBase.GetBlock(blockName);

                            var blockDef = new DxfInsert(blockRef,
                                x.RebarLines.First().GetEndPoint(0).TransformToRight());
                            blockDef.Layer = modelBase.GetLayer("PC 梁主筋");
                            blockDef.Rotation = x.RebarLines.First().Direction.GetRotation();
                            return blockDef;
                        }));
            }

            // This filter only decides whether any groove is drawn; the loop below then groups
            // every groove by Name.
            var cs4 = pcqtWall.AntiShearGrooves.Where(x => x.HostfaceNormal.X > 0.99).ToList();

            if (cs4.Any())
            {
                foreach (var a in pcqtWall.AntiShearGrooves.GroupBy(a => a.Name))
                {
                    var grooveOrigin = leftViewOrigin;
                    // Only this group is anchored at origin and gets the dimension and the
                    // callout; every other group stays on leftViewOrigin.
                    if (a.Key == "填充墙梁剪力槽") //绘制T部图例
                    {
                        grooveOrigin = origin;
                        var x1 = a.FirstOrDefault();
                        if (x1 != null)
                        {
                            var entities = new List<DxfEntity>();

                            // Converts the groove centre height from feet to mm and then takes off
                            // half ExternalHeight to reach its lower edge. For example, a centre
                            // at 2800 with ExternalHeight 40 gives 2780.
                            double y = x1.Location.Z.Feet2Mm(2);
                            y -= x1.ExternalHeight / 2.0;

                            // Vertical dimension at x 0, offset -100, from the beam soffit
                            // (LevelHeight - BeamHeight + BeamOverLevelHeight) to the groove's
                            // lower edge. Convert.ToInt32 rounds y to the nearest integer.
                            entities.Add(DrawEx.AlignedDimension(new Point2D(0,
                                    pcqtWall.LevelHeight - pcqtWall.BeamHeight + pcqtWall.BeamOverLevelHeight),
                                new Point2D(0, Convert.ToInt32(y)),
                                -100, modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
                            modelBase.AddEntity(new Point2D(grooveOrigin.X, grooveOrigin.Y),
                                entities);

                            //标注
                            var dimPoint = new Point2D(pcqtWall.BeamWidth * 0.5 + _offsetX, (x1.Location.Z.Feet2Mm(2)));
                            var d1 = new DxfLeader(modelBase.HeaderStyle)
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCText),
                            };
                            // Leader path: it starts at the groove, rises 400 while moving 241
                            // left, then runs 100 further left to x -341. That end point is the
                            // right edge of the label box.
                            d1.Vertices.Add(dimPoint);
                            d1.Vertices.Add(dimPoint + new Vector2D(-241, 400));
                            d1.Vertices.Add(dimPoint + new Vector2D(-341, 400));

                            modelBase.AddEntity(grooveOrigin, d1);
                            // ArrowSize is set after the leader has already been handed to
                            // AddEntity.
                            d1.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                            // The circle's radius is half the beam height around the callout
                            // point, so it marks a region one beam height across.
                            modelBase.AddEntity(grooveOrigin, new DxfCircle(dimPoint, pcqtWall.BeamHeight / 2.0)
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCText)
                            });
                            // A 200 by 200 box spanning x -541 to -341 and y 300 to 500, relative
                            // to the callout point. Its centre (-441, 400) is where the label text
                            // goes.
                            modelBase.AddEntity(grooveOrigin,
                                DrawEx.GetRentangle(dimPoint + new Vector2D(-541, 300), dimPoint + new Vector2D(-341, 500),
                                    modelBase.GetLayer(XBConfig.PCText)));
                            modelBase.AddEntity(grooveOrigin,
                                DrawEx.Addtext("a部", dimPoint + new Vector2D(-441, 400), 90,
                                    modelBase.GetLayer(XBConfig.PCText),
                                    modelBase.DimTextStyle));
                        }
                    }

                    modelBase.AddEntity(grooveOrigin,
                        //增加混凝土墙筋
                        a.Select(x =>
                            {
                                // Only the first groove of each name group is inserted, using its
                                // Front block.
                                var blockName = x.GetBlockName() + "-Front";
                                var blockRef = modelBase.GetBlock(blockName);

                                var blockDef = new DxfInsert(blockRef, x.Location.TransformToRight());
                                blockDef.Rotation = x.Normal.GetRotation();
                                blockDef.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
                                return blockDef;
                            })
                            .First());
                }
            }

            var cs5 = pcqtWall.RebarSleeves.Where(x => x.Name == "直螺纹套筒");

            if (cs5.Any())
            {
                // Sleeves are grouped by Z and then by Y, and the first sleeve of each pair of
                // keys is inserted.
                foreach (var a in cs5.GroupBy(a => a.Location.Z))
                {
                    foreach (var b in a.GroupBy(s => s.Location.Y))
                        modelBase.AddEntity(origin,
                            //增加混凝土墙筋
                            b.Select(x =>
                                {
                                    var blockRef = modelBase.GetBlock($"直螺纹套筒-d{x.ParamD}");
                                    // The block is named after ParamD and is created in the model
                                    // on first use, so later sleeves of the same size reuse it.
                                    if (blockRef == null)
                                    {
                                        blockRef = new DxfBlock($"直螺纹套筒-d{x.ParamD}");
                                        modelBase.Model.Blocks.Add(blockRef);
                                    }

                                    // Two concentric circles centred on the block origin, with
                                    // diameters ParamB and ParamD, added to the block's entities.
                                    var dxfCircle = new DxfCircle(Point2D.Zero, x.ParamB / 2.0);
                                    var dxfCircle1 = new DxfCircle(Point2D.Zero, x.ParamD / 2.0);
                                    blockRef.Entities.Add(dxfCircle);
                                    blockRef.Entities.Add(dxfCircle1);


                                    var blockDef = new DxfInsert(blockRef, x.Location.TransformToRight());
                                    blockDef.Layer = modelBase.GetLayer("PC 梁主筋");
                                    return blockDef;
                                })
                                .First());
                }
            }

            //绘制截面填充样式
            var hatch = new DxfHatch
            {
                Layer = modelBase.GetLayer(XBConfig.PCHatch),
                HatchPatternType = HatchPatternType.Predefined,
                HatchStyle = HatchStyle.Outer,
                Pattern = new DxfPattern("ANSI31"),
                Scale = 30,
                PixelSize = 7
            };

            // Copies the first hatch found in the HatchBlock template, and CloneAll also brings
            // along the entities that hatch refers to.
            var hatchCloneContext = new CloneContext(modelBase.Model, modelBase.Model, ReferenceResolutionType.CloneAll);
            hatch.CopyFrom(
                modelBase.GetBlock(XBConfig.HatchBlock).Entities.FirstOrDefault(x => x is DxfHatch),
                hatchCloneContext);

            modelBase.AddEntity(leftViewOrigin, hatch);
            // The boundary is rebuilt after the hatch is added, and its points include
            // leftViewOrigin directly, unlike vertices, which are relative to the origin passed to
            // AddEntity.
            hatch.BoundaryPaths.Clear();
            var vertices2 = outlines.Select(x => new Point2D(-x.X + leftViewOrigin.X, x.Y + leftViewOrigin.Y)).ToList();
            hatch.BoundaryPaths.Add(new DxfHatch.BoundaryPath()
            {
                PolylineData = new DxfHatch.BoundaryPath.Polyline(vertices2)
                {
                    Closed = true
                },
                IsExternal = true,
                Type = BoundaryPathType.External | BoundaryPathType.Polyline | BoundaryPathType.Derived
            });

            //增加标题
            var title = DrawEx.Addtext("左视图", new Point2D(pcqtWall.Width * 0.5, -600), ModelBase.TitleText,
                modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);

            // The underline follows the title's extent with a constant width of 10. Both are
            // placed relative to leftViewOrigin, with the title centred at half the wall width and
            // 600 below.
            var underline = new DxfLwPolyline(title.GetUnderline())
            {
                Layer = modelBase.GetLayer(XBConfig.PCText),
                ConstantWidth = 10,
            };

            modelBase.AddEntity(leftViewOrigin, title);
            modelBase.AddEntity(leftViewOrigin, underline);
            // Stored so that later steps can place things relative to this view.
            _leftViewOrigin = leftViewOrigin;
        }

    }
}
