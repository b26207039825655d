/*
 * Draws the top view of a PCQTC wall into a CAD model at a fixed height above the back view,
 * mirrored so the wall runs leftward from the view origin. It lays down the outline as a wipeout
 * and the secondary beam opening polyline, then places a block insert for each family of embedded
 * parts, picked out of the wall's collections by name, such as "次梁主筋", "梁闭口箍筋", "锚固板" or "pcqj吊钉".
 * Revit XYZ positions are moved into the view frame by subtracting LeftSideLength (through
 * MmToFeet) and then the wall Length on X. Rabbet lines and their dimensions depend on whether
 * hang nails exist and on the rabbet's name. A hatch of the outline, the beam-edge lines chosen by
 * the shared _offsetX field, and the underlined title finish the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using Line = WW.Cad.Model.Entities.DxfLine;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.App.PCQT.PCQTWallDrawing;

namespace solraLor.XB.App.PCQTC.PCQTCDrawing
{
    public partial class PCQTCDrawingCommand : BaseCommand
    {
        /// <summary>
        /// Builds every entity of the top view and adds it to modelBase, mostly through AddEntity
        /// with an anchor point. The method reads _backViewOrigin and _offsetX, so both must be set
        /// before it is called. It returns nothing and keeps no state of its own.
        /// </summary>
        private void DrawBackTopView(PCQTCWall pcqtcWall, ModelBase modelBase)
        {
            
            // The top view sits 1300 plus the level height above the back view origin. For
            // example, a LevelHeight of 2800 puts it 4100 higher, so taller walls push the view up
            // and keep it clear of the back view.
            var y = 1300 + pcqtcWall.LevelHeight;
            var BackTopViewOrigin = new Point2D(_backViewOrigin.X, _backViewOrigin.Y + y);
            // The outline uses the larger of beam width and wall width, so a wall wider than its
            // beam still gets its full footprint. The narrower beam edges are drawn later by the
            // _offsetX switch.
            var width = Math.Max(pcqtcWall.BeamWidth, pcqtcWall.Width);
            var outerVertices = pcqtcWall.GetTopViewVertex(width, "");
            // Negating X mirrors the outline so that it extends from the origin toward negative X.
            // Every later position subtracts the wall Length, or negates X, to land in this same
            // mirrored frame.
            var boundaryApex = outerVertices
                .Select(x => new Point2D(-x.X, x.Y))
                .ToList();
            // The outline is a wipeout rather than a polyline, so it masks whatever lies beneath
            // it inside the polygon. The same mirrored vertices are reused later as the hatch
            // boundary.
            var boundary = new DxfWipeout()
            {
                Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                
            };
            boundary.SetWipeoutPolygon(boundaryApex);

            // The secondary beam opening outline is fetched with an argument of -1 and closed, so
            // it draws as a loop. It is anchored separately from the wipeout because it may be
            // shifted by _offsetX.
            var vertices = pcqtcWall.GetSeconedBeamOpeningVertex(-1);
            var secondeBoundary = new DxfLwPolyline()
            {
                Layer = modelBase.GetLayer(XBConfig.PCBoundary),
                Closed = true
            };
            secondeBoundary.Vertices.AddRange(vertices);

            // 实体
            modelBase.AddEntity(BackTopViewOrigin, boundary);
            var startPosition = BackTopViewOrigin;
            // A positive _offsetX moves only the opening polyline up by that amount. A negative
            // one moves the part inserts instead, through pos below, so in both cases one group
            // moves by |_offsetX|. At zero nothing is shifted.
            if (_offsetX > 0)
            {
                startPosition += new Vector2D(0, _offsetX);
            }
            // The opening polyline is anchored at startPosition. That point equals
            // BackTopViewOrigin unless _offsetX is positive.
            modelBase.AddEntity(startPosition, secondeBoundary);
            // 尺寸
            modelBase.AddEntity(new Point2D(BackTopViewOrigin.X - pcqtcWall.Length, BackTopViewOrigin.Y),
                pcqtcWall.GetToptViewDims(modelBase));

            // 梁钢筋
            var pos = BackTopViewOrigin;
            // Every insert group below is anchored at pos. For example, an _offsetX of -50 lifts
            // all of them by 50 while the wipeout stays at the origin.
            if (_offsetX < 0)
            {
                pos += new Vector2D(0, -_offsetX);
            }
            // Bars are grouped by the X of their centre, and each group is added with one
            // AddEntity call. Each bar becomes a "-TopWithArc" insert, moved left by
            // LeftSideLength and by the wall Length, and rotated to match its normal.
            foreach (var rebars in pcqtcWall.StraightRebars.Where(a => a.Name == "次梁主筋").GroupBy(a=>a.Center.X))
            {
                // These inserts are anchored at pos, so the negative-offset shift applies to the
                // "次梁主筋" bars as well.
                modelBase.AddEntity(pos, rebars.Select(x => new DxfInsert(
                        modelBase.GetBlock(x.GetBlockName() + "-TopWithArc"),
                        (x.Center - XYZ.BasisX * (pcqtcWall.LeftSideLength.MmToFeet())).GetPoint3D() - (Vector2D.XAxis * pcqtcWall.Length))
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = x.Normal.GetRotation(),
                    })
                    .ToList());
            }

            // Sleeves named "次梁直螺纹套筒" are drawn only when at least one exists. All of them share
            // the "直螺纹套筒" block, rotated a quarter turn.
            var rs = pcqtcWall.RebarSleeves.Where(x => x.Name == "次梁直螺纹套筒");
            if (rs.Any())
            {
                // Sleeves are grouped by the X of their location, and .First() below keeps one
                // insert per group. Several sleeves at the same X therefore show as a single
                // symbol.
                foreach (var rebars in rs.GroupBy(a => a.Location.X))
                {
                    // Each group contributes one DxfInsert rather than a list, so AddEntity is
                    // called here with a single entity per X position.
                    modelBase.AddEntity(pos, rebars.Select(x =>
                        {
                            var block = modelBase.GetBlock("直螺纹套筒");
                            // Besides the usual LeftSideLength shift, the sleeve moves down in Y
                            // by ParamA minus ParamC, converted from mm. For example, ParamA 60
                            // and ParamC 20 move it 40 mm toward negative Y.
                            var xyz = x.Location.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())
                                .Add(-XYZ.BasisY * (x.ParamA - x.ParamC).MmToFeet());
                            return new DxfInsert(block, xyz.GetPoint3D() - (Vector2D.XAxis * pcqtcWall.Length))
                            {
                                Layer = modelBase.GetLayer("PC 连接件"),
                                Rotation = Math.PI / 2
                            };
                        })
                        .First());
                }
            }

            // Bars named "填充墙梁底筋" are grouped by the Z of their location, and each group is added
            // in one call. Each insert uses the bar's "-Top" block.
            foreach (var rebarList in pcqtcWall.ComplexShapeRebars.Where(x=>x.Name=="填充墙梁底筋").GroupBy(a => a.Location.Z))
            {
                
                modelBase.AddEntity(pos,rebarList.Select(x =>
                    {
                        var blockName = x.GetBlockName()+"-Top";
                        var block = modelBase.GetBlock(blockName);
                        // Every insert here sits at (-Length, 0, 0) whatever the bar's own
                        // location, and its rotation comes from the direction of the bar's first
                        // rebar line. RebarLines must therefore hold at least one line, or First()
                        // throws.
                        var insert = new DxfInsert(block, new Point3D(-pcqtcWall.Length, 0, 0))
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = x.RebarLines.First().Direction.GetRotation()
                        };
                        return insert;
                    })
                    .ToList());
            }
            
            // Anchor slabs named "锚固板" are grouped first by Z and then, within each Z, by X. Each
            // X group is added as one list of inserts on the "PC 连接件" layer.
            foreach (var grouping in pcqtcWall.AnchorSlabs.Where(x => x.Name == "锚固板").GroupBy(a => a.Location.Z))
            {
                // mark counts the X groups inside the current Z group and resets for each Z. It
                // selects the block variant used in the lambda below.
                var mark = 0;
                foreach (var slabs in grouping.GroupBy(a => a.Location.X))
                {
                    modelBase.AddEntity(pos, slabs.Select(x =>
                        {
                            var blockName = x.GetBlockName() + "-FrontLeft";
                            // Only the second X group (mark 1) uses the "-FrontRight" block. The
                            // first group and any third or later group keep "-FrontLeft". The
                            // lambda runs while ToList is built, which is before mark++ on the
                            // same pass.
                            if (mark==1)
                            {
                                blockName = x.GetBlockName() + "-FrontRight";
                            }
                            
                            var block = modelBase.GetBlock(blockName);
                            // The slab location is copied into a new XYZ, shifted left by
                            // LeftSideLength in feet, converted to a point, and moved by the wall
                            // Length into the mirrored frame.
                            return new DxfInsert(block, new XYZ(x.Location.X, x.Location.Y,x.Location.Z)
                                .Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()).GetPoint3D() - (Vector2D.XAxis*pcqtcWall.Length))
                            {
                                Layer = modelBase.GetLayer("PC 连接件")
                            };
                        })
                        .ToList());
                    mark++;
                }
            }
            

            // Bars named "填充墙连接钢筋" are added as one list without grouping. They use the "-Side"
            // block on the "PC 墙 柱主筋" layer, rotated by each bar's normal.
            modelBase.AddEntity(pos, pcqtcWall.StraightRebars.Where(x => x.Name == "填充墙连接钢筋").Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Side";
                    var block = modelBase.GetBlock(blockName);
                    var insert = new DxfInsert(block, (x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()))
                        .GetPoint3D() - (Vector2D.XAxis * pcqtcWall.Length))
                    {
                        Layer = modelBase.GetLayer("PC 墙 柱主筋"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return insert;
                })
                .ToList());
            
            // The Any check skips the AddEntity call when no closed hoops named "梁闭口箍筋" exist.
            // Each hoop found becomes a "-Top" insert placed from its centre.
            var hoopRebarsTop = pcqtcWall.HoopRebars.Where(x=>x.Name=="梁闭口箍筋");
            
            if (hoopRebarsTop.Any())
            {
                modelBase.AddEntity(pos, hoopRebarsTop.Select(x =>
                    {
                        var blockName = x.GetBlockName() + "-Top";
                        var block = modelBase.GetBlock(blockName);
                        var insert = new DxfInsert(block, (x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()))
                            .GetPoint3D() - (Vector2D.XAxis * pcqtcWall.Length))
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = x.Normal.GetRotation()
                        };
                        return insert;
                    })
                    .ToList());
            }

            
            // Open U-shaped bars named "梁开口箍筋" are drawn only if any exist. The enumerable is
            // evaluated again on each of the two passes below.
            var urears = pcqtcWall.URears.Where(x=>x.Name=="梁开口箍筋");
            
            if (urears.Any())
            {
                
                // Each U bar is inserted twice, once per pass. Pass 0 offsets it toward positive Y
                // and pass 1 toward negative Y, which gives a symmetric pair across the beam
                // width.
                for (int i = 0; i < 2; i++)
                {
                    modelBase.AddEntity(pos, urears.Select(x =>
                        {
                            var blockName = x.GetBlockName() + "-Top";
                            var block = modelBase.GetBlock(blockName);
                            // The base point is raised along Z by half of LeftLength minus
                            // Diameter, converted from mm, and then shifted left by
                            // LeftSideLength. For example, LeftLength 400 and Diameter 10 raise it
                            // 195 mm.
                            var basePoint = x.Location.Add(XYZ.BasisZ * (x.LeftLength - x.Diameter).MmToFeet() / 2)
                                .Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet());
                            // The side offset is half the beam width, minus the protective layer
                            // thickness, minus a fixed 31.5. For example, BeamWidth 200 and cover
                            // 25 give 100 − 25 − 31.5 = 43.5 mm each way. That value is converted
                            // by MmToFeet in the branches below.
                            var offsetLength = (pcqtcWall.BeamWidth / 2-pcqtcWall.ProtectiveLayerThickness-31.5);
                            var rotation = Math.PI / 2;
                            
                            if ( i == 0 )
                            {
                                basePoint = basePoint.Add(XYZ.BasisY * offsetLength.MmToFeet());
                            }
                            else
                            {
                                basePoint = basePoint.Add(-XYZ.BasisY  * offsetLength.MmToFeet());
                            }
                            var insert = new DxfInsert(block,(basePoint).GetPoint3D() - (Vector2D.XAxis * pcqtcWall.Length))
                            {
                                Layer = modelBase.GetLayer("PC 梁主筋"),
                                Rotation = rotation
                            };
                            return insert;
                        })
                        .ToList());
                }
                
                
            }

            

            // Extra closed hoops named "梁附加闭口箍筋" are added with no Any guard. They go on the "PC
            // 钢筋放样" layer, unlike the ordinary hoops above.
            var hoopRebars = pcqtcWall.HoopRebars.Where(x => x.Name == "梁附加闭口箍筋");
            
            modelBase.AddEntity(pos, hoopRebars.Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Top";
                    var block = modelBase.GetBlock(blockName);
                    var insert =
                        new DxfInsert(block, (x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()))
                            .GetPoint3D() - (Vector2D.XAxis * pcqtcWall.Length))
                        {
                            Layer = modelBase.GetLayer("PC 钢筋放样"),
                            Rotation = x.Normal.GetRotation()
                        };
                    return insert;
                })
                .ToList());
            // Extra U bars named "梁附加开口箍筋" repeat the two-pass placement of the ordinary U bars,
            // using the same Z lift and the same ±43.5-style side offset. Here there is no Any
            // guard around the loop.
            var urears2= pcqtcWall.URears.Where(x => x.Name == "梁附加开口箍筋");

            // Pass 0 adds the +Y copies and pass 1 the −Y copies, in the same way as the open-hoop
            // loop above.
            for (int i = 0; i < 2; i++)
            {
                modelBase.AddEntity(pos, urears2.Select(x =>
                    {
                        var blockName = x.GetBlockName() + "-Top";
                        var block = modelBase.GetBlock(blockName);
                        var basePoint = x.Location.Add(XYZ.BasisZ * (x.LeftLength - x.Diameter).MmToFeet() / 2)
                            .Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet());
                        var offsetLength = (pcqtcWall.BeamWidth / 2-pcqtcWall.ProtectiveLayerThickness-31.5);
                        var rotation = Math.PI / 2;
                            
                        if ( i == 0 )
                        {
                            basePoint = basePoint.Add(XYZ.BasisY * offsetLength.MmToFeet());
                        }
                        else
                        {
                            basePoint = basePoint.Add(-XYZ.BasisY  * offsetLength.MmToFeet());
                        }
                            
                        var insert = new DxfInsert(block, (basePoint)
                            .GetPoint3D() - (Vector2D.XAxis * pcqtcWall.Length))
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = rotation
                        };
                        return insert;
                    })
                    .ToList());
            }
            
            
            

            // 判断一侧是否有线盒
            
            var ebs = pcqtcWall.ElectricalBoxes.Where(x => x.Name == "pcqj吊钉").ToList();
        
            // When hang nails named "pcqj吊钉" exist, they are drawn and the rabbet lines are broken
            // around them. When none exist, the else branch draws the rabbet lines full length.
            if (ebs.Any())
            {
                // Each nail uses the "HangNail" block. Its X is reduced by LeftSideLength and then
                // by the wall Length, and its Y and Z are used as they stand.
                modelBase.AddEntity(pos, ebs.Select(x =>
                {
                    var block = modelBase.GetBlock("HangNail");
                    return new DxfInsert(block,
                            new Point3D(x.Location.X - pcqtcWall.LeftSideLength, x.Location.Y, x.Location.Z) -
                        (Vector2D.XAxis * pcqtcWall.Length))
                    {
                        Layer = modelBase.GetLayer("PC 预埋螺母-S")
                    };
                }).ToList());

                // 判断左侧是否带企口
                if (pcqtcWall.WallRabbet != null)
                {
                    // Only a rabbet named "企口" is drawn as interrupted polylines with gaps around
                    // the nails. Any other name gets four continuous lines plus a dimension chain
                    // through the nails.
                    if (pcqtcWall.WallRabbet.Name == "企口")
                    {
                        // Each nail leaves a gap of 75 on either side of its X. The inner rabbet
                        // line stops a further RabbetObliqueWidth away from the nail.
                        var offsetLength = 75;

                        // With a single nail, each rabbet line is split into two pieces, one on
                        // each side of it. With two or more nails, the else branch uses only the
                        // leftmost and rightmost by X.
                        if (ebs.Count == 1)
                        {
                            var electricalBox = pcqtcWall.ElectricalBoxes.First(x=>x.Name=="pcqj吊钉");
                            var xyz = new Point3D(electricalBox.Location.X - pcqtcWall.LeftSideLength, electricalBox.Location.Y,
                                electricalBox.Location.Z);
                            var line = new DxfLwPolyline()
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                            };
                            // The points are built unmirrored and then mapped by (x, y) → (−x,
                            // BeamWidth − y), so a y of BeamWidth − RabbetWidth lands at
                            // RabbetWidth and a y of BeamWidth lands at 0. For example, with
                            // BeamWidth 200, RabbetWidth 30 and a nail at X 1000, this polyline
                            // runs (0,30) → (−925,30) → (−925,0).
                            var apex = new List<Point2D>()
                            {
                                new Point2D(0, pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth),
                                new Point2D(xyz.X-offsetLength, pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth),
                                new Point2D(xyz.X-offsetLength, pcqtcWall.BeamWidth),
                            };
                            // This mapping is the same one used for every rabbet polyline in this
                            // block, and it places them all near y 0 of the view.
                            line.Vertices.AddRange(apex.Select(x => new Point2D(-x.X, -x.Y) + Vector2D.YAxis * pcqtcWall.BeamWidth)
                                .ToList());
                            modelBase.AddEntity(BackTopViewOrigin, line);
                            var line1 = new DxfLwPolyline()
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                            };
                            // The inner line sits RabbetObliqueWidth closer to the face and turns
                            // down that much earlier. For example, with an oblique width of 10 and
                            // the numbers above, it runs (0,20) → (−915,20) → (−915,0).
                            var apex1 = new List<Point2D>()
                            {
                                new Point2D(0, pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth + pcqtcWall.WallRabbet.RabbetObliqueWidth),
                                new Point2D(xyz.X-offsetLength - pcqtcWall.WallRabbet.RabbetObliqueWidth, pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth + pcqtcWall.WallRabbet.RabbetObliqueWidth),
                                new Point2D(xyz.X-offsetLength - pcqtcWall.WallRabbet.RabbetObliqueWidth, pcqtcWall.BeamWidth),
                            };
                            line1.Vertices.AddRange(apex1.Select(x => new Point2D(-x.X, -x.Y) + Vector2D.YAxis * pcqtcWall.BeamWidth)
                                .ToList());
                            modelBase.AddEntity(BackTopViewOrigin, line1);
                            var line2 = new DxfLwPolyline()
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                            };
                            // These two polylines mirror the left pieces on the far side of the
                            // nail. They start at the gap edge, X + 75 (plus the oblique width for
                            // the inner line), and run to the wall Length.
                            var apex2 = new List<Point2D>()
                            {
                                new Point2D(xyz.X+offsetLength, pcqtcWall.BeamWidth),
                                new Point2D(xyz.X+offsetLength, pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth),
                                new Point2D(pcqtcWall.Length, pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth),
                            };
                            line2.Vertices.AddRange(apex2.Select(x => new Point2D(-x.X, -x.Y) + Vector2D.YAxis * pcqtcWall.BeamWidth)
                                .ToList());
                            modelBase.AddEntity(BackTopViewOrigin, line2);
                            var line3 = new DxfLwPolyline()
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                            };
                            // With an oblique width of 10 and a nail at 1000, this inner piece
                            // starts at X 1085 and stays RabbetObliqueWidth inside the outer one.
                            var apex3 = new List<Point2D>()
                            {
                                new Point2D(xyz.X+offsetLength + pcqtcWall.WallRabbet.RabbetObliqueWidth, pcqtcWall.BeamWidth),
                                new Point2D(xyz.X+offsetLength + pcqtcWall.WallRabbet.RabbetObliqueWidth, pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth + pcqtcWall.WallRabbet.RabbetObliqueWidth),
                                new Point2D(pcqtcWall.Length, pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth + pcqtcWall.WallRabbet.RabbetObliqueWidth),
                            };
                            line3.Vertices.AddRange(apex3.Select(x => new Point2D(-x.X, -x.Y) + Vector2D.YAxis * pcqtcWall.BeamWidth)
                                .ToList());
                            modelBase.AddEntity(BackTopViewOrigin, line3);
                        }
                        else
                        {
                            // The nails are sorted by X so that First and Last are the extreme
                            // ones. Nails between them leave no gaps in the rabbet lines.
                            var electricalBoxes =
                                pcqtcWall.ElectricalBoxes.Where(x=>x.Name=="pcqj吊钉")
                                    .OrderBy(x => x.Location.X)
                                    .ToList();
                            // xyz is the leftmost nail and xyz1 the rightmost, both shifted by
                            // LeftSideLength into wall-local X.
                            var xyz = new Point3D(electricalBoxes.First().Location.X - pcqtcWall.LeftSideLength,
                                electricalBoxes.First().Location.Y,
                                electricalBoxes.First().Location.Z);
                            var xyz1 = new Point3D(electricalBoxes.Last().Location.X - pcqtcWall.LeftSideLength,
                                electricalBoxes.Last().Location.Y,
                                electricalBoxes.Last().Location.Z);
                            var line = new DxfLwPolyline()
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                            };
                            var apex = new List<Point2D>()
                            {
                                new Point2D(0, pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth),
                                new Point2D(xyz.X-offsetLength, pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth),
                                new Point2D(xyz.X-offsetLength, pcqtcWall.BeamWidth),
                            };
                            line.Vertices.AddRange(apex.Select(x => new Point2D(-x.X, -x.Y) + Vector2D.YAxis * pcqtcWall.BeamWidth)
                                .ToList());
                            modelBase.AddEntity(BackTopViewOrigin, line);
                            var line1 = new DxfLwPolyline()
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                            };
                            var apex1 = new List<Point2D>()
                            {
                                new Point2D(0, pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth + pcqtcWall.WallRabbet.RabbetObliqueWidth),
                                new Point2D(xyz.X-offsetLength - pcqtcWall.WallRabbet.RabbetObliqueWidth, pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth + pcqtcWall.WallRabbet.RabbetObliqueWidth),
                                new Point2D(xyz.X-offsetLength - pcqtcWall.WallRabbet.RabbetObliqueWidth, pcqtcWall.BeamWidth),
                            };
                            line1.Vertices.AddRange(apex1.Select(x => new Point2D(-x.X, -x.Y) + Vector2D.YAxis * pcqtcWall.BeamWidth)
                                .ToList());
                            modelBase.AddEntity(BackTopViewOrigin, line1);
                            var line2 = new DxfLwPolyline()
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                            };
                            // The middle piece of the outer line runs between the two gaps. It
                            // rises to the face at each end, 75 inside the first nail and 75
                            // before the last one.
                            var apex2 = new List<Point2D>()
                            {
                                new Point2D(xyz.X+offsetLength, pcqtcWall.BeamWidth),
                                new Point2D(xyz.X+offsetLength, pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth),
                                new Point2D(xyz1.X-offsetLength, pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth),
                                new Point2D(xyz1.X-offsetLength, pcqtcWall.BeamWidth),
                            };
                            line2.Vertices.AddRange(apex2.Select(x => new Point2D(-x.X, -x.Y) + Vector2D.YAxis * pcqtcWall.BeamWidth)
                                .ToList());
                            modelBase.AddEntity(BackTopViewOrigin, line2);
                            var line3 = new DxfLwPolyline()
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                            };
                            var apex3 = new List<Point2D>()
                            {
                                new Point2D(xyz1.X+offsetLength, pcqtcWall.BeamWidth),
                                new Point2D(xyz1.X+offsetLength, pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth),
                                new Point2D(pcqtcWall.Length, pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth),
                            };
                            line3.Vertices.AddRange(apex3.Select(x => new Point2D(-x.X, -x.Y) + Vector2D.YAxis * pcqtcWall.BeamWidth)
                                .ToList());
                            modelBase.AddEntity(BackTopViewOrigin, line3);
                            var line4 = new DxfLwPolyline()
                            {
                                Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                            };
                            // The middle inner piece is narrower than the outer one by
                            // RabbetObliqueWidth at each end, so the inner and outer lines of the
                            // middle section do not meet.
                            var apex4 = new List<Point2D>()
                            {
                                new Point2D(xyz.X+offsetLength + pcqtcWall.WallRabbet.RabbetObliqueWidth, pcqtcWall.BeamWidth),
                                new Point2D(xyz.X+offsetLength + pcqtcWall.WallRabbet.RabbetObliqueWidth, pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth + pcqtcWall.WallRabbet.RabbetObliqueWidth),
                                new Point2D(xyz1.X-offsetLength - pcqtcWall.WallRabbet.RabbetObliqueWidth, pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth + pcqtcWall.WallRabbet.RabbetObliqueWidth),
                                new Point2D(xyz1.X-offsetLength - pcqtcWall.WallRabbet.RabbetObliqueWidth, pcqtcWall.BeamWidth),
                            };
                            line4.Vertices.AddRange(apex4.Select(x => new Point2D(-x.X, -x.Y) + Vector2D.YAxis * pcqtcWall.BeamWidth)
                                .ToList());
                            modelBase.AddEntity(BackTopViewOrigin, line4);




                            // Five dimensions, each 300 below the line y = 0, chain across the
                            // wall in mirrored X. They cover the span from the origin to the first
                            // inner break, each 150-wide nail gap, the span from the last inner
                            // break to the wall end, and the span between the inner breaks.
                            modelBase.AddEntity(BackTopViewOrigin, DrawEx.AlignedDimension(new Point2D(0, 0),
                                new Point2D(-(xyz.X - offsetLength - pcqtcWall.WallRabbet.RabbetObliqueWidth), 0), -300,
                                modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                            // This dimension measures the gap around the first nail, from X − 75
                            // to X + 75. It is always 150 long.
                            modelBase.AddEntity(BackTopViewOrigin, DrawEx.AlignedDimension(new Point2D(-(xyz.X - offsetLength), 0),
                                new Point2D(-(xyz.X + offsetLength), 0), -300,
                                modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                            // This dimension runs from the far end of the wall to the inner break
                            // after the last nail, at xyz1.X + 75 + RabbetObliqueWidth.
                            modelBase.AddEntity(BackTopViewOrigin, DrawEx.AlignedDimension(new Point2D(-pcqtcWall.Length, 0),
                                new Point2D(-(xyz1.X + offsetLength + pcqtcWall.WallRabbet.RabbetObliqueWidth), 0), -300,
                                modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                            modelBase.AddEntity(BackTopViewOrigin, DrawEx.AlignedDimension(new Point2D(-(xyz1.X - offsetLength), 0),
                               new Point2D(-(xyz1.X + offsetLength), 0), -300,
                               modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                            // This dimension measures the middle span between the two inner
                            // breaks, from the first nail's X + 75 + oblique to the last nail's X
                            // − 75 − oblique.
                            modelBase.AddEntity(BackTopViewOrigin, DrawEx.AlignedDimension(new Point2D(-(xyz.X + offsetLength + pcqtcWall.WallRabbet.RabbetObliqueWidth), 0),
                               new Point2D(-(xyz1.X - offsetLength - pcqtcWall.WallRabbet.RabbetObliqueWidth), 0), -300,
                               modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));



                            // These dimensions go straight into Model.Entities instead of through
                            // AddEntity. Their points are therefore built in absolute coordinates
                            // by adding the view origin by hand, with p1 and p2 being the mirrored
                            // X of the first and last nails.
                            var d1 = new Vector2D(BackTopViewOrigin.X,BackTopViewOrigin.Y);
                            var p1 = new Point2D(-xyz.X,0) + d1;
                            var p2 = new Point2D(-xyz1.X,0) + d1;
                            // Four small dimensions measure RabbetObliqueWidth on each side of
                            // each end nail. Each gets an explicit text point 370 below the line
                            // and a final argument of 1. The third and fourth use p1.Y, which
                            // equals p2.Y because both come from a y of 0 plus the origin.
                            modelBase.Model.Entities.Add(DrawEx.AlignedDimension(
                                new Point2D(p1.X + offsetLength + pcqtcWall.WallRabbet.RabbetObliqueWidth, p1.Y),
                                new Point2D(p1.X + offsetLength, p1.Y), -300,
                                modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(p1.X + offsetLength, p1.Y-370),1));
                            modelBase.Model.Entities.Add(DrawEx.AlignedDimension(
                                new Point2D(p1.X - offsetLength - pcqtcWall.WallRabbet.RabbetObliqueWidth, p1.Y),
                                new Point2D(p1.X - offsetLength, p1.Y), -300,
                                modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(p1.X - offsetLength, p1.Y-370),1));
                            modelBase.Model.Entities.Add(DrawEx.AlignedDimension(
                                new Point2D(p2.X + offsetLength + pcqtcWall.WallRabbet.RabbetObliqueWidth, p1.Y),
                                new Point2D(p2.X + offsetLength, p1.Y), -300,
                                modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(p2.X + offsetLength, p1.Y-370),1));
                            modelBase.Model.Entities.Add(DrawEx.AlignedDimension(
                                new Point2D(p2.X - offsetLength - pcqtcWall.WallRabbet.RabbetObliqueWidth, p1.Y),
                                new Point2D(p2.X - offsetLength, p1.Y), -300,
                                modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(p2.X - offsetLength, p1.Y-370),1));
                        }
                    }
                    else
                    {
                        // For a rabbet not named "企口", four full-length lines are drawn, centred
                        // on the beam width. For example, BeamWidth 200, RabbetWidth 40 and
                        // oblique 10 give lines at y 80, 70, 120 and 130.
                        modelBase.AddEntity(BackTopViewOrigin, new DxfLine(new Point2D(0,
                                (pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth) / 2),
                            new Point2D(-pcqtcWall.Length, (pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth) / 2))
                        {
                            Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                        });
                        modelBase.AddEntity(BackTopViewOrigin, new DxfLine(new Point2D(0,
                                (pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth) / 2 - pcqtcWall.WallRabbet.RabbetObliqueWidth),
                            new Point2D(-pcqtcWall.Length,
                                (pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth) / 2 -
                                pcqtcWall.WallRabbet.RabbetObliqueWidth))
                        {
                            Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                        });
                        // This y equals BeamWidth minus the first line's y, so the upper pair
                        // mirrors the lower pair about the beam centre line.
                        modelBase.AddEntity(BackTopViewOrigin, new DxfLine(new Point2D(0,
                                pcqtcWall.BeamWidth - (pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth) / 2),
                            new Point2D(-pcqtcWall.Length,
                                pcqtcWall.BeamWidth -
                                (pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth) / 2))
                        {
                            Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                        });
                        modelBase.AddEntity(BackTopViewOrigin, new DxfLine(new Point2D(0,
                                pcqtcWall.BeamWidth - (pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth) / 2 +
                                pcqtcWall.WallRabbet.RabbetObliqueWidth),
                            new Point2D(-pcqtcWall.Length,
                                pcqtcWall.BeamWidth - (pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth) / 2 +
                                pcqtcWall.WallRabbet.RabbetObliqueWidth))
                        {
                            Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                        });
                        var ds = new List<DxfEntity>();
                        // The nail X positions are made wall-local, rounded to int by
                        // Convert.ToInt32, and put in ascending order with duplicates removed.
                        // This gives the break points of a single dimension chain.
                        var xyzs =
                            ebs.Select(x => Convert.ToInt32(x.Location.X - pcqtcWall.LeftSideLength)).Distinct()
                                .OrderBy(x => x).ToList();
                        
                        
                        // The chain list starts at 0, and the wall Length is appended after the
                        // nail positions. For example, nails at 500 and 1500 on a 3000 wall give
                        // [0, 500, 1500, 3000].
                        var xyzs1 = new List<int>();
                        xyzs1.Add(0);
                        // Adding Length to xyzs compiles only because xyzs is a List<int>, so
                        // Length must convert implicitly to int here.
                        xyzs.Add(pcqtcWall.Length);
                        xyzs1.AddRange(xyzs);

                        // Each consecutive pair gets one dimension, 200 below the line, and the
                        // break stops before the last index. With [0, 500, 1500, 3000], the pairs
                        // measure 3000→2500, 2500→1500 and 1500→0 in a frame where X runs from
                        // Length back to 0.
                        for (int i = 0; i < xyzs1.Count; i++)
                        {
                            if (i >= xyzs1.Count-1)
                            {
                                break;
                            }
                            ds.Add(DrawEx.AlignedDimension(new Point2D(pcqtcWall.Length - xyzs1[i], 0),
                                new Point2D(pcqtcWall.Length - xyzs1[i + 1], 0), -200,
                                modelBase.DimSubStyle,
                                modelBase.GetLayer(XBConfig.PCDim)));
                        }

                        // The chain is anchored Length to the left of the view origin, so the
                        // local X values of Length − x land on the same mirrored positions as the
                        // nails.
                        modelBase.AddEntity(new Point2D(BackTopViewOrigin.X - pcqtcWall.Length, BackTopViewOrigin.Y),
                            ds);
                    }
                }
            }
            else
            {
                // Without hang nails, a rabbet produces full-length lines only. No dimensions are
                // added here.
                if (pcqtcWall.WallRabbet != null)
                {
                    if (pcqtcWall.WallRabbet.Name == "企口")
                    {
                        // For "企口", a single pair of lines is drawn at BeamWidth − RabbetWidth and
                        // a further RabbetObliqueWidth below it. For example, BeamWidth 200,
                        // RabbetWidth 30 and oblique 10 give y 170 and 160, with no y mirroring.
                        modelBase.AddEntity(BackTopViewOrigin, new DxfLine(new Point2D(0,
                                (pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth)),
                            new Point2D(-pcqtcWall.Length, (pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth)))
                        {
                            Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                        });
                        modelBase.AddEntity(BackTopViewOrigin, new DxfLine(new Point2D(0,
                                (pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth) - pcqtcWall.WallRabbet.RabbetObliqueWidth),
                            new Point2D(-pcqtcWall.Length,
                                (pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth) -
                                pcqtcWall.WallRabbet.RabbetObliqueWidth))
                        {
                            Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                        });
                    }
                    else
                    {
                        // For other rabbet names, this draws the same four centred lines as the
                        // nail branch, without the dimension chain.
                        modelBase.AddEntity(BackTopViewOrigin, new DxfLine(new Point2D(0,
                                (pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth) / 2),
                            new Point2D(-pcqtcWall.Length, (pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth) / 2))
                        {
                            Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                        });
                        modelBase.AddEntity(BackTopViewOrigin, new DxfLine(new Point2D(0,
                                (pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth) / 2 - pcqtcWall.WallRabbet.RabbetObliqueWidth),
                            new Point2D(-pcqtcWall.Length,
                                (pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth) / 2 -
                                pcqtcWall.WallRabbet.RabbetObliqueWidth))
                        {
                            Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                        });
                        modelBase.AddEntity(BackTopViewOrigin, new DxfLine(new Point2D(0,
                                pcqtcWall.BeamWidth - (pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth) / 2),
                            new Point2D(-pcqtcWall.Length,
                                pcqtcWall.BeamWidth -
                                (pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth) / 2))
                        {
                            Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                        });
                        modelBase.AddEntity(BackTopViewOrigin, new DxfLine(new Point2D(0,
                                pcqtcWall.BeamWidth - (pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth) / 2 +
                                pcqtcWall.WallRabbet.RabbetObliqueWidth),
                            new Point2D(-pcqtcWall.Length,
                                pcqtcWall.BeamWidth - (pcqtcWall.BeamWidth - pcqtcWall.WallRabbet.RabbetWidth) / 2 +
                                pcqtcWall.WallRabbet.RabbetObliqueWidth))
                        {
                            Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                        });
                    }
                }
            }

            // Hatch
            var hatch = new DxfHatch()
            {
                HatchPatternType = HatchPatternType.Predefined,
                HatchStyle = HatchStyle.Outermost,
                Pattern = new DxfPattern("ANSI31"),
                Scale = 30,
                PixelSize = 7,
                Layer = modelBase.GetLayer(XBConfig.PCHatch)
            };

            // Pattern, scale and the other settings are copied from the first DxfHatch in the
            // hatch block, using a clone context within the same model. This overrides the values
            // set in the initializer above wherever CopyFrom sets them.
            var cloneContext = new CloneContext(modelBase.Model, modelBase.Model, ReferenceResolutionType.CloneUnits);
            hatch.CopyFrom(modelBase.GetBlock(XBConfig.HatchBlock).Entities
                .FirstOrDefault(x => x is DxfHatch), cloneContext);
            modelBase.AddEntity(BackTopViewOrigin, hatch);
            // The boundary paths copied from the block are cleared, so only the wall outline added
            // next bounds the hatch.
            hatch.BoundaryPaths.Clear();
            // The boundary is the mirrored outline shifted by the view origin, in absolute
            // coordinates, so the hatch covers the same area as the wipeout.
            var b =  boundaryApex.Select(x => new Point2D(x.X + BackTopViewOrigin.X, x.Y + BackTopViewOrigin.Y))
                .ToList();
                // A single closed external polyline path is added, flagged as external, polyline
                // and derived. With the outermost style, only this outer loop is filled.
                hatch.BoundaryPaths.Add(new DxfHatch.BoundaryPath()
                {
                    PolylineData = new DxfHatch.BoundaryPath.Polyline(b)
                    {
                        Closed = true
                    },IsExternal = true,Type = BoundaryPathType.External|BoundaryPathType.Polyline|BoundaryPathType.Derived
                });
            
            // 判断是否需要画矩形表示墙体
            if (pcqtcWall.Width > pcqtcWall.BeamWidth)
            {
                // The beam is narrower than the wall here, so the outline spans the wall width and
                // the beam edges are drawn at _offsetX and _offsetX + BeamWidth. An edge that
                // would fall on y 0 or y Width is left out.
                switch (_offsetX)
                {
                    // At offset 0 the beam's lower edge is the outline edge, so only the upper
                    // edge at BeamWidth is drawn. For example, Width 300 and BeamWidth 200 give a
                    // line at y 200.
                    case 0:
                        modelBase.AddEntity(BackTopViewOrigin, new DxfLine(new Point2D(-pcqtcWall.Length,
                                pcqtcWall.BeamWidth + _offsetX),
                            new Point2D(0, _offsetX + pcqtcWall.BeamWidth))
                        {
                            Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                        });
                        break;
                    // When the beam sits against the far side, its upper edge meets the outline
                    // and only the lower edge is drawn. For example, with Width 300 and BeamWidth
                    // 200 the offset is 100 and the line is at y 100.
                    case var _ when _offsetX == (pcqtcWall.Width - pcqtcWall.BeamWidth):
                        modelBase.AddEntity(BackTopViewOrigin, new DxfLine(new Point2D(-pcqtcWall.Length, _offsetX),
                            new Point2D(0, _offsetX))
                        {
                            Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                        });
                        break;
                    // Any other offset draws both beam edges. For example, an offset of 50 with
                    // BeamWidth 200 gives lines at y 50 and y 250.
                    default:
                        modelBase.AddEntity(BackTopViewOrigin, new DxfLine(new Point2D(-pcqtcWall.Length, _offsetX),
                            new Point2D(0, _offsetX))
                        {
                            Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                        });
                        
                        modelBase.AddEntity(BackTopViewOrigin, new DxfLine(new Point2D(-pcqtcWall.Length,
                                pcqtcWall.BeamWidth + _offsetX),
                            new Point2D(0, _offsetX + pcqtcWall.BeamWidth))
                        {
                            Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                        });
                        break;
                }
            }

            // The title is centred on the mirrored span at x −Length/2, 400 below the view. Its
            // underline comes from the text's own GetUnderline polyline, drawn with a constant
            // width of 10.
            var title = DrawEx.Addtext("俯视图", new Point2D(-pcqtcWall.Length * 0.5, -400),
                ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
            // The underline is built from the title before either is added, and both are anchored
            // at the view origin. This keeps them aligned with each other.
            var underLine = new DxfLwPolyline(title.GetUnderline())
            {
                Layer = modelBase.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };
            modelBase.AddEntity(BackTopViewOrigin, title);
            modelBase.AddEntity(BackTopViewOrigin, underLine);
        }
    }
}
