/*
 * Draws the C cross-section of a precast infill wall into a CAD model: the wall outline, the beam
 * outline and dimensions, then each kind of rebar, sleeve and connector as block inserts, and
 * finally an underlined title. Everything is placed relative to a base point 1600 mm plus the
 * level height below _acutViewOrigin, so that field must already be set for this wall before the
 * call. Beam bars use a second insertion point that depends on _offsetX, while wall bars stay at
 * the base point. Bars are chosen by their Name, blocks by the bar's block name plus a view
 * suffix, and several kinds draw only one representative bar per group. The base point is stored
 * in _ccutViewOrigin at the end.
 */
using System;
using System.Linq;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.Extension;
using Point2D = WW.Math.Point2D;
using Vector2D = WW.Math.Vector2D;
using Point3D = WW.Math.Point3D;
using Autodesk.Revit.DB;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using solraLor.XB.App.PCQT.PCQTWallDrawing;

namespace solraLor.XB.App.PCQTC.PCQTCDrawing
{
    public partial class PCQTCDrawingCommand : BaseCommand
    {
        /// <summary>
        /// Reads _acutViewOrigin and _offsetX and writes _ccutViewOrigin. Every layer and block
        /// name used here is looked up on modelBase, so those names must exist in the model for the
        /// inserts to resolve.
        /// </summary>
        private void DrawView_C(PCQTCWall pcqtcWall, ModelBase modelBase)
        {
            // Example: a LevelHeight of 3000 gives 4600, so the view sits 4600 below the A-cut
            // origin at the same X.
            int height = 1600 + pcqtcWall.LevelHeight;
            Point2D location = new Point2D(_acutViewOrigin.X, _acutViewOrigin.Y - height);

            // The wall section is closed into a solid outline, while the beam outline below is
            // left open and drawn on the dashed beam layer.
            DxfLwPolyline.VertexCollection wallVertices = pcqtcWall.GetLeftViewVertex();
            DxfLwPolyline wallPolyline = new DxfLwPolyline
            {
                Closed = true,
                Layer = modelBase.GetLayer("PC 躯体剖面")
            };
            wallPolyline.Vertices.AddRange(wallVertices);

            DxfLwPolyline.VertexCollection beamVertices = pcqtcWall.GetBeamLeftViewVertex();
            DxfLwPolyline beamPolyline = new DxfLwPolyline
            {
                Closed = false,
                Layer = modelBase.GetLayer("PC 梁虚线")
            };
            beamPolyline.Vertices.AddRange(beamVertices);

            // Only the beam outline is shifted by _offsetX. The wall outline and the dimensions
            // stay at the base point, so _offsetX sets where the beam sits across the wall in this
            // view.
            modelBase.AddEntity(location + new Vector2D(_offsetX, 0), beamPolyline);
            modelBase.AddEntity(location, wallPolyline);
            modelBase.AddEntity(location, pcqtcWall.GetCcutViewDims(modelBase));

            // Example with Width 200 and BeamWidth 300: an _offsetX of 0 moves beam bars 100 to
            // the right; an _offsetX of 100 or -100 equals the width difference, so beam bars
            // follow the beam by _offsetX; any other offset leaves them at the base point.
            Point2D insertion = default(Point2D);
            if (System.Math.Abs(_offsetX) == 0)
            {
                insertion = location + new Vector2D(pcqtcWall.BeamWidth - pcqtcWall.Width, 0);
            }
            else if (System.Math.Abs(_offsetX) == System.Math.Abs(pcqtcWall.Width - pcqtcWall.BeamWidth))
            {
                insertion = location + new Vector2D(_offsetX, 0);
            }
            else
            {
                insertion = location;
            }

            // Secondary-beam main bars at the same height overlap in this view, so only the first
            // bar of each Z group is drawn. Its position is built by hand rather than through
            // TransformToLeft: drawing X is the bar's model Y in mm minus Width, and drawing Y is
            // its Z in mm.
            foreach (var foo in pcqtcWall.StraightRebars.Where(a => (a).Name == "次梁主筋")
           .GroupBy(a => a.Center.Z))
            {
                modelBase.AddEntity(location, foo
                    .Select(x =>
                    {
                        string blockName = x.GetBlockName() + "-Front";
                        DxfBlock block = modelBase.GetBlock(blockName);

                        DxfInsert insert = new DxfInsert(block, new Point3D
                        {
                            X = x.Center.Y.Feet2Mm() - pcqtcWall.Width,
                            Y = x.Center.Z.Feet2Mm(),
                            Z = 0
                        })
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = 0
                        };

                        return insert;
                    }).First());
            }

            // Threaded sleeves use the same one-per-height pick. X is pulled back further by
            // ParamA minus ParamC, so with ParamA 60 and ParamC 20 the block sits 40 further
            // toward negative X.
            var sleeves = pcqtcWall.RebarSleeves.Where(x => x.Name == "次梁直螺纹套筒");
            if (sleeves.Any())
            {
                foreach (var foo in sleeves.GroupBy(a => a.Location.Z))
                {
                    modelBase.AddEntity(location, foo
                        .Select(x =>
                        {
                            DxfBlock block = modelBase.GetBlock("直螺纹套筒");

                            DxfInsert insert = new DxfInsert(block, new Point3D
                            {
                                X = x.Location.Y.Feet2Mm() - pcqtcWall.Width - (x.ParamA - x.ParamC),
                                Y = x.Location.Z.Feet2Mm(),
                                Z = 0
                            })
                            {
                                Layer = modelBase.GetLayer("PC 连接件")
                            };

                            return insert;
                        }).First());
                }
            }

            // All horizontal distribution bars are drawn, with no grouping; if there are none, an
            // empty list is passed.
            modelBase.AddEntity(location, pcqtcWall.StraightRebars.Where(x => x.Name == "水平分布钢筋").Select(x =>
            {
                string blockName = x.GetBlockName() + "-Side";
                DxfBlock block = modelBase.GetBlock(blockName);

                DxfInsert insert = new DxfInsert(block, x.Center.TransformToLeft())
                {
                    Layer = modelBase.GetLayer("PC 水平筋（X）"),
                    Rotation = x.Normal.GetRotation(),
                };

                return insert;
            }).ToList());

            // Window-edge vertical bars are grouped by Y and only one per group is kept, each at
            // its bar's own location.
            foreach (var foo in pcqtcWall.ComplexShapeRebars
                     .Where(x => (x).Name == "窗边竖向筋").GroupBy(a => a.Location.Y))
            {
                modelBase.AddEntity(location, foo
                    .Select(x =>
                    {
                        // The rotation is the direction of the first rebar line crossed with the Z
                        // axis, which gives the horizontal normal to that line. First() requires
                        // each bar to have at least one rebar line.
                        DxfBlock block = modelBase.GetBlock(x.GetBlockName() + "-Side");
                        DxfInsert insert = new DxfInsert(block, x.Location.TransformToLeft())
                        {
                            Layer = modelBase.GetLayer("PC 纵向筋"),
                            Rotation = x.RebarLines.First().Direction.CrossProduct(XYZ.BasisZ).GetRotation()
                        };
                        return insert;
                    }).FirstOrDefault());
            }


            // Only the first infill-wall link bar is drawn, at the base point, using the
            // front-view block rather than the side one.
            var linkrebars = pcqtcWall.StraightRebars.Where(x => x.Name == "填充墙连接钢筋");
            if (linkrebars.Any())
            {
                modelBase.AddEntity(location, linkrebars.Select(x =>
                {
                    string blockName = x.GetBlockName() + "-Front";
                    DxfBlock block = modelBase.GetBlock(blockName);

                    DxfInsert insert = new DxfInsert(block, x.Center.TransformToLeft())
                    {
                        Layer = modelBase.GetLayer("PC 墙 柱主筋"),
                        Rotation = x.Normal.GetRotation(),
                    };

                    return insert;
                }).First());
            }

            // Only the first closed stirrup is drawn, at the beam insertion point. It is lowered
            // by half its diameter, converted from mm to feet, before the transform, and its
            // rotation is fixed to the X axis rather than taken from the bar.
            var hoopRebars = pcqtcWall.HoopRebars.Where(x => x.Name == "梁闭口箍筋") ;
            if (hoopRebars.Any())
            {
                modelBase.AddEntity(insertion, hoopRebars.Select(x =>
                {
                    string blockName = x.GetBlockName() + "-Side";
                    DxfBlock block = modelBase.GetBlock(blockName);
                    DxfInsert insert = new DxfInsert(block, 
                        x.Center.Add(- XYZ.BasisZ * x.Diameter.MmToFeet() / 2).TransformToLeft())
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = XYZ.BasisX.GetRotation()
                    };

                    return insert;
                }).First());
            }

            // Open stirrups get the same treatment as closed ones: first bar only, lowered by half
            // a diameter, fixed X-axis rotation.
            var uRears = pcqtcWall.URears.Where(x => (x).Name == "梁开口箍筋");
            if (uRears.Any())
            {
                modelBase.AddEntity(insertion, uRears.Select(x =>
                {
                    string blockName = x.GetBlockName() + "-Side";
                    DxfBlock block = modelBase.GetBlock(blockName);
                    DxfInsert insert = new DxfInsert(block,
                        x.Location.Add(-XYZ.BasisZ * x.Diameter.MmToFeet() / 2).TransformToLeft())
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = XYZ.BasisX.GetRotation()
                    };

                    return insert;
                }).First());
            }

            // Every beam main bar is drawn at the beam insertion point, on the horizontal-bar
            // layer, with the rotation taken from each bar's own normal.
            modelBase.AddEntity(insertion, pcqtcWall.StraightRebars.Where(x => (x).Name == "梁配筋主筋").Select(x =>
            {
                string blockName = x.GetBlockName() + "-Side";
                DxfBlock block = modelBase.GetBlock(blockName);

                DxfInsert insert = new DxfInsert(block, x.Center.TransformToLeft())
                {
                    Layer = modelBase.GetLayer("PC 水平筋（X）"),
                    Rotation = x.Normal.GetRotation(),
                };

                return insert;
            }).ToList());

            // Beam reinforcement stirrups are reduced to the first bar, placed like the other
            // stirrups.
            var urear2 = pcqtcWall.URears.Where(x => (x).Name == "梁配筋箍筋");
            if (urear2.Any())
            {
                modelBase.AddEntity(insertion, urear2.Select(x =>
                {
                    string blockName = x.GetBlockName() + "-Side";
                    DxfBlock block = modelBase.GetBlock(blockName);
                    DxfInsert insert = new DxfInsert(block,
                        x.Location.Add(-XYZ.BasisZ * x.Diameter.MmToFeet() / 2).TransformToLeft())
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = XYZ.BasisX.GetRotation()
                    };

                    return insert;
                }).First());
            }

            // Beam bottom bars are grouped by Z, but every bar in each group is drawn; the
            // grouping only splits them into one AddEntity call per height.
            foreach (var foo in pcqtcWall.ComplexShapeRebars
                             .Where(x => x.Name == "填充墙梁底筋").GroupBy(a => a.Location.Z))
            {
                modelBase.AddEntity(insertion, foo
                    .Select(x =>
                    {
                        DxfBlock block = modelBase.GetBlock(x.GetBlockName() + "-Side");
                        DxfInsert insert = new DxfInsert(block, x.Location.TransformToLeft())
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = x.RebarLines.First().Direction.GetRotation()
                        };
                        return insert;
                    }));
            }

            // Straight waist bars are moved back along model X by LeftSideLength, converted from
            // mm to feet, before the transform. The cast requires pcqtcWall to be a PCQTWall at
            // runtime.
            foreach (var foo in pcqtcWall.StraightRebars
                .Where(x => (x).Name == "填充墙梁腰筋").GroupBy(a => a.Center.Z))
            {
                modelBase.AddEntity(insertion, foo
                    .Select(x =>
                    {
                        DxfBlock block = modelBase.GetBlock(x.GetBlockName() + "-Side");
                        DxfInsert insert = new DxfInsert(block, x.Center.Add(
                                - XYZ.BasisX * ((PCQTWall)pcqtcWall).LeftSideLength.MmToFeet()).TransformToLeft())
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = x.Normal.GetRotation()
                        };
                        return insert;
                    }));
            }

            // Complex-shape waist bars are drawn at their own location without the LeftSideLength
            // shift applied to the straight ones. Their rotation follows the first rebar line's
            // direction.
            foreach (var foo in pcqtcWall.ComplexShapeRebars
                     .Where(x => x.Name == "填充墙梁腰筋").GroupBy(a => a.Location.Z))
            {
                modelBase.AddEntity(insertion, foo
                    .Select(x =>
                    {
                        DxfBlock block = modelBase.GetBlock(x.GetBlockName() + "-Side");
                        DxfInsert insert = new DxfInsert(block, x.Location.TransformToLeft())
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = x.RebarLines.First().Direction.GetRotation()
                        };
                        return insert;
                    }));
            }

           
            // Only the first vertical-normal U bar is drawn, none when the wall has none. It is
            // lowered by a full diameter, unlike the beam bars.
            modelBase.AddEntity(location, pcqtcWall.URears.Where(x => x.Name == "填充墙U型钢筋" && x.Normal.IsAlmostEqualTo(XYZ.BasisZ))
                .Select(x =>
                {
                    string blockName = x.GetBlockName() + "-Side";
                    DxfBlock block = modelBase.GetBlock(blockName);
                    DxfInsert insert = new DxfInsert(block, 
                            x.Location.Add(- XYZ.BasisZ * x.Diameter.MmToFeet()).TransformToLeft())
                    {
                        Layer = modelBase.GetLayer("PC 墙 柱主筋"),
                        Rotation = XYZ.BasisX.GetRotation()
                    };

                    return insert;
                }).Take(1));

            // All U bars whose normal is along X are drawn, using the top-view block at the base
            // point with a fixed X-axis rotation.
            modelBase.AddEntity(location, pcqtcWall.URears.Where(x => x.Name == "填充墙U型钢筋" && x.Normal.IsAlmostEqualTo(XYZ.BasisX))
                .Select(x =>
                {
                    string blockName = x.GetBlockName() + "-Top";
                    DxfBlock block = modelBase.GetBlock(blockName);
                    DxfInsert insert = new DxfInsert(block, x.Location.TransformToLeft())
                    {
                        Layer = modelBase.GetLayer("PC 墙 柱主筋"),
                        Rotation = XYZ.BasisX.GetRotation()
                    };

                    return insert;
                }).ToList());

            // Only the first sleeve is drawn. Its block is raised by L1 above the sleeve location,
            // and four guide lines are added on the sleeve layer.
            if (pcqtcWall.Sleeves.Any())
            {
                var sleeve = pcqtcWall.Sleeves.First();
                string blockName = sleeve.GetBlockName() + "-Side";
                DxfBlock block = modelBase.GetBlock(blockName);

                modelBase.AddEntity(location, new DxfInsert(block, sleeve.Location.Add(XYZ.BasisZ * sleeve.L1.MmToFeet()).TransformToLeft())
                {
                    Layer = modelBase.GetLayer("PC 套筒"),
                });

                // The sleeve spans from its location Z in mm up by Height. Example: Z at 500 and
                // Height 250 give startZ 500 and endZ 750.
                int startZ = sleeve.Location.Z.FeetToMm();
                int endZ = sleeve.Height + startZ;
                // Example: Width 200, sleeve Y of 100 mm and OuterDiameter 40 give x = 120, so
                // each line starts at -200 + 120 = -80, the sleeve's outer edge, and runs to
                // drawing X 0.
                int x = pcqtcWall.Width - sleeve.Location.Y.FeetToMm() + sleeve.OuterDiameter / 2;
                // These two horizontal lines sit 20 and 36 below the sleeve top and span from the
                // sleeve edge to X 0.
                modelBase.AddEntity(location, new DxfLine(
                    new Point2D(-pcqtcWall.Width + x, endZ - 20), new Point2D(0, endZ - 20)) { Layer = modelBase.GetLayer("PC 套筒") });

                modelBase.AddEntity(location, new DxfLine(
                    new Point2D(-pcqtcWall.Width + x, endZ - 36), new Point2D(0, endZ - 36)) { Layer = modelBase.GetLayer("PC 套筒") });

                // These two lines start 34 and 59 above the sleeve bottom but end at BottomOffset
                // plus the same amounts at X 0. They slope whenever startZ differs from
                // BottomOffset.
                modelBase.AddEntity(location, new DxfLine(
                    new Point2D(-pcqtcWall.Width + x, startZ + 34), new Point2D(0, pcqtcWall.BottomOffset + 34)) { Layer = modelBase.GetLayer("PC 套筒") });

                modelBase.AddEntity(location, new DxfLine(
                    new Point2D(-pcqtcWall.Width + x, startZ + 59), new Point2D(0, pcqtcWall.BottomOffset + 59)) { Layer = modelBase.GetLayer("PC 套筒") });

            }

            // Tie bars are sorted by X and then grouped by X rounded with Round(2), so bars whose
            // X differs only beyond that precision fall into the same column.
            var enumerable = pcqtcWall.StraightRebars.Where(x => x.Name == "填充墙拉筋").Select(x=>x)
                .OrderBy(a => a.Center.X).GroupBy(a => a.Center.X.Round(2));

            foreach (IGrouping<double, StraightRebar> grouping in enumerable)
            {
                var tempRebars = grouping.ToList();
                // Only columns holding more than two ties are drawn, and then every tie in them is
                // drawn; columns with one or two ties are skipped. Each insert is turned by π.
                if (tempRebars.Count > 2)
                {
                    modelBase.AddEntity(location, tempRebars.Select(x =>
                    {
                        string blockName = x.GetBlockName() + "-Front";
                        DxfBlock block = modelBase.GetBlock(blockName);

                        DxfInsert insert = new DxfInsert(block, x.Center.TransformToLeft())
                        {
                            Layer = modelBase.GetLayer("PC 拉筋"),
                            Rotation = Math.PI
                        };

                        return insert;
                    }).ToList());
                }
            }

            // The title is centred over the wall width, 400 below the base point, with an
            // underline of constant width 10 on the same text layer.
            var text = DrawEx.Addtext(@"C-断面图", new Point2D(-pcqtcWall.Width * 0.5, -400), ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
            DxfLwPolyline underline = new DxfLwPolyline(text.GetUnderline())
            {
                Layer = modelBase.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };

            modelBase.AddEntity(location, text);
            modelBase.AddEntity(location, underline);

            // The base point is recorded in _ccutViewOrigin only after everything for this view
            // has been added.
            _ccutViewOrigin = location;

        }
    }
}
