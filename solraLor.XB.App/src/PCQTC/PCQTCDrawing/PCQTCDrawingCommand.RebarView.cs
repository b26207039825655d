/*
 * Draws the reinforcement front view of a precast wall into a CAD model, placed below the inner
 * view by 1600 plus the wall's level height. It draws the front section outlines, the wall
 * boundary and an optional beam line first. Each rebar category is then picked from the wall's
 * rebar collections by its Name and drawn as DxfInsert entities, each referencing a block named
 * after the rebar's block name plus a view suffix. Most positions are shifted back along X by
 * LeftSideLength and passed through TransformToFront, and several categories are grouped by
 * location so that only the first insert of each group is added. The method ends with the title,
 * its underline and the C, D and E section marks, and then stores the view origin in
 * _rebarViewOrigin.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using solraLor.XB.App.Drawing;
using solraLor.XB.App.Base;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using System.Linq;
using WW.Cad.Base;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using WW.Math.Geometry;
using DialogResult = System.Windows.Forms.DialogResult;
using Line = Autodesk.Revit.DB.Line;
using Math = System.Math;
using Point = Autodesk.Revit.DB.Point;
using solraLor.XB.App.PCQTC.PCQTCExtension;
using solraLor.XB.App.PCQT.PCQTWallDrawing;

namespace solraLor.XB.App.PCQTC.PCQTCDrawing
{
    public partial class PCQTCDrawingCommand : BaseCommand
    {
        /// <summary>
        /// Blocks and layers are fetched from modelBase by name throughout, and every AddEntity
        /// call receives innerViewOrigin, so the coordinates built below are local to this view.
        /// </summary>
        private void DrawRebarView(PCQTCWall pcqtcWall, ModelBase modelBase)
        {
            // The view sits under the inner view by the wall's level height plus a 1600 gap; for
            // example, LevelHeight 2900 gives offsetTop 4500, so this origin is 4500 below
            // _innerViewOrigin on Y while X is unchanged.
            var offsetTop = 1600 + pcqtcWall.LevelHeight;
            Point2D innerViewOrigin = new Point2D(_innerViewOrigin.X, _innerViewOrigin.Y - offsetTop);


            // Each entry returned by GetFront becomes its own closed polyline on the section
            // layer, so several front pieces stay separate outlines instead of being joined into
            // one.
            var front = pcqtcWall.GetFront();
            foreach (var singleFront in front)
            {
                var wallFrontPolyline = new DxfLwPolyline { Closed = true, Layer = modelBase.GetLayer("PC 躯体剖面") };
                wallFrontPolyline.Vertices.AddRange(singleFront);
                modelBase.AddEntity(innerViewOrigin, wallFrontPolyline);
            }

            // The wall boundary is one closed polyline built from these vertices on the PC
            // boundary layer, added after the section outlines.
            var vertices = pcqtcWall.GetWindowOpeningViewVertex(1);

            var wallPolyline = new DxfLwPolyline { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true };
            wallPolyline.Vertices.AddRange(vertices);
            modelBase.AddEntity(innerViewOrigin, wallPolyline);

            // The horizontal line is drawn only when the beam width differs from the wall width.
            // It spans the full length at LevelHeight − BeamHeight + BeamOverLevelHeight; for
            // example, 2900 − 500 + 0 puts it at y 2400.
            if (pcqtcWall.BeamWidth != pcqtcWall.Width)
            {
                modelBase.AddEntity(innerViewOrigin,
                    new DxfLine(new Point2D(0, pcqtcWall.LevelHeight - pcqtcWall.BeamHeight + pcqtcWall.BeamOverLevelHeight),
                        new Point2D(pcqtcWall.Length, pcqtcWall.LevelHeight - pcqtcWall.BeamHeight + pcqtcWall.BeamOverLevelHeight))
                    { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
            }
            #region 配筋简图绘制区
            //配筋简图绘制区

            //绘制水平分布筋
            var insertListHorizontalDistributedBar = pcqtcWall.StraightRebars.Where(x => x.Name == "水平分布钢筋").Select(x =>
                {
                    // Front-view blocks are looked up as the rebar's block name plus "-Front".
                    // Most categories below use the same naming; the tie bars use "-SideWidthHook"
                    // and the anchor plates use "-FrontLeft" or "-FrontRight".
                    string blockName = x.GetBlockName() + "-Front";
                    DxfBlock hh = modelBase.GetBlock(blockName);
                    // The bar centre is moved back along X by LeftSideLength, converted with
                    // MmToFeet, before TransformToFront maps it into the view, and the rotation
                    // comes from the bar's normal through GetRotation. The later categories that
                    // place inserts by position repeat this same X shift.
                    DxfInsert insert = new DxfInsert(hh, pcqtcWall.TransformToFront(x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                    {
                        Layer = modelBase.GetLayer("PC 水平筋（X）"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return insert;
                }).ToList();
            // Every matching bar gets its own insert here; nothing is grouped or deduplicated.
            modelBase.AddEntity(innerViewOrigin, insertListHorizontalDistributedBar);

            //绘制梁底筋
            var insertListHorizontalDistributedBarEx = pcqtcWall.StraightRebars.Where(x => x.Name == "梁配筋主筋").Select(x =>
            {
                // Beam main bars reuse the placement and the X-direction horizontal layer of the
                // distributed bars above.
                string blockName = x.GetBlockName() + "-Front";
                DxfBlock hh = modelBase.GetBlock(blockName);
                DxfInsert insert = new DxfInsert(hh, pcqtcWall.TransformToFront(x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                {
                    Layer = modelBase.GetLayer("PC 水平筋（X）"),
                    Rotation = x.Normal.GetRotation()
                };
                return insert;
            }).ToList();
            modelBase.AddEntity(innerViewOrigin, insertListHorizontalDistributedBarEx);

            //绘制竖直分布筋
            var insertListVerticalDistributedBar = pcqtcWall.StraightRebars.Where(x => x.Name == "竖直分布筋").Select(x =>
                {
                    string blockName = x.GetBlockName() + "-Front";
                    DxfBlock hh = modelBase.GetBlock(blockName);
                    DxfInsert insert = new DxfInsert(hh, pcqtcWall.TransformToFront(x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                    {
                        // Vertical distributed bars differ from the horizontal ones only in using
                        // the Y layer.
                        Layer = modelBase.GetLayer("PC 水平筋（Y）"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return insert;
                }).ToList();
            modelBase.AddEntity(innerViewOrigin, insertListVerticalDistributedBar);


            //绘制窗边竖向筋
            var windowBar = pcqtcWall.ComplexShapeRebars.Where(x => x.Name == "窗边竖向筋");
            // Window-edge bars are grouped by location X, and only the first bar of each group is
            // drawn, so bars sharing an X position yield a single insert.
            foreach (var groupRebars in windowBar.GroupBy(a => a.Location.X))
            {
                var insertListWindowBar = groupRebars.Select(x =>
                {
                    string blockName = x.GetBlockName() + "-Front";
                    DxfBlock hh = modelBase.GetBlock(blockName);
                    // The height runs from the bar's location to the end point of its last rebar
                    // line, and the insert sits at half that height; for example, location Z 0 and
                    // end Z 3 ft give a point 1.5 ft up. The rotation follows the first line's
                    // direction instead of a normal.
                    var height = (x.RebarLines.Last().GetEndPoint(1).Z - x.Location.Z);
                    var point = x.Location.Add(XYZ.BasisZ * height / 2).Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet());
                    DxfInsert insert = new DxfInsert(hh, pcqtcWall.TransformToFront(point))
                    {
                        Layer = modelBase.GetLayer("PC 纵向筋"),
                        Rotation = x.RebarLines.First().Direction.GetRotation()
                    };
                    return insert;
                }).First();
                modelBase.AddEntity(innerViewOrigin, insertListWindowBar);
            }

            //绘制护角筋
            foreach (var groupRebars in
                pcqtcWall.ComplexShapeRebars.Where(x => x.Name == "护角筋").GroupBy(a => new { a.Location.X, a.Location.Z }))
            {
                // Corner bars are grouped by X and Z together, with one insert per group. The
                // insert gets no insertion point or rotation, so the block's own coordinates land
                // directly in the view frame at innerViewOrigin.
                var insertListCornerReinforcedBar = groupRebars.Select(x =>
                {
                    string blockName = x.GetBlockName() + "-Front";
                    DxfBlock hh = modelBase.GetBlock(blockName);
                    DxfInsert insert = new DxfInsert(hh)
                    {
                        Layer = modelBase.GetLayer("PC 护角筋"),
                    };
                    return insert;
                }).First();
                modelBase.AddEntity(innerViewOrigin, insertListCornerReinforcedBar);
            }

            //绘制拉结钢筋
            var insertListSmallTieBar = pcqtcWall.StraightRebars.Where(x => x.Name == "填充墙连接钢筋").Select(x =>
                {
                    string blockName = x.GetBlockName() + "-Front";
                    DxfBlock hh = modelBase.GetBlock(blockName);
                    // Infill-wall connecting bars are all drawn, each placed like the distributed
                    // bars, on the wall/column main bar layer.
                    DxfInsert insert =
                        new DxfInsert(hh, pcqtcWall.TransformToFront(x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                        {
                            Layer = modelBase.GetLayer("PC 墙 柱主筋"),
                            Rotation = x.Normal.GetRotation()
                        };
                    return insert;
                }).ToList();
            modelBase.AddEntity(innerViewOrigin, insertListSmallTieBar);

            //绘制U型钢筋
            var insertListSmallTieBarEx = pcqtcWall.URears.Where(x => x.Name == "填充墙U型钢筋").Select(x =>
                {
                    string blockName = x.GetBlockName() + "-Front";
                    DxfBlock hh = modelBase.GetBlock(blockName);

                    // The U-bar position starts from its location rather than a centre, shifted
                    // back along X like the other bars.
                    var start = x.Location.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet());
                    // A normal with Z exactly 1 moves the start up along Z by half of LeftLength
                    // minus Diameter; any other normal moves it that distance along the normal
                    // itself. For example, LeftLength 200 and Diameter 10 move it 95 mm.
                    if (x.Normal.Z == 1)
                    {
                        start = start.Add(XYZ.BasisZ * NumberEx.MmToFeet(x.LeftLength - x.Diameter) / 2);
                    }
                    else
                    {
                        start = start.Add(x.Normal * NumberEx.MmToFeet(x.LeftLength - x.Diameter) / 2);
                    }


                    DxfInsert insert =
                        new DxfInsert(hh, pcqtcWall.TransformToFront(start))
                        {
                            Layer = modelBase.GetLayer("PC 墙 柱主筋"),
                            Rotation = x.Normal.GetRotation()
                        };
                    // For a normal with Z equal to −1, the rotation taken from the normal is
                    // replaced by a fixed −π/2.
                    if (x.Normal.Z == -1)
                    {
                        insert.Rotation = -Math.PI / 2;
                    }
                    return insert;
                }).ToList();
            modelBase.AddEntity(innerViewOrigin, insertListSmallTieBarEx);

            //绘制有窗时的拉筋
            var insertListWindowSmallTieBar = pcqtcWall.StraightRebars.Where(x => x.Name == "有窗填充墙拉筋").Select(x =>
                {
                    // Window tie bars use the side-hook block with a fixed rotation of −3π/4 and
                    // ignore the bar's normal.
                    string blockName = x.GetBlockName() + "-SideWidthHook";
                    DxfBlock hh = modelBase.GetBlock(blockName);
                    DxfInsert insert =
                        new DxfInsert(hh, pcqtcWall.TransformToFront(x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                        {
                            Layer = modelBase.GetLayer("PC 拉筋"),
                            Rotation = -Math.PI * 3 / 4
                        };
                    return insert;
                }).ToList();
            modelBase.AddEntity(innerViewOrigin, insertListWindowSmallTieBar);

            //绘制梁箍筋
            var beamHoopRebars = pcqtcWall.HoopRebars.Where(x => x.Name == "梁闭口箍筋");

            // Closed beam hoops are drawn only when at least one has this name.
            if (beamHoopRebars.Any())
            {
                var insertListBeamHoopRebars = beamHoopRebars.Select(x =>
                {
                    string blockName = x.GetBlockName() + "-Front";
                    DxfBlock hh = modelBase.GetBlock(blockName);
                    DxfInsert insert =
                        new DxfInsert(hh, pcqtcWall.TransformToFront(x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = x.Normal.GetRotation()
                        };
                    return insert;
                }).ToList();
                modelBase.AddEntity(innerViewOrigin, insertListBeamHoopRebars);
            }
            //绘制梁开口箍筋
            var beamUrears = pcqtcWall.URears.Where(x => x.Name == "梁开口箍筋");

            if (beamUrears.Any())
            {
                var insertListBeamURears = beamUrears.Select(x =>
                {
                    string blockName = x.GetBlockName() + "-Front";
                    DxfBlock hh = modelBase.GetBlock(blockName);
                    // Open beam stirrups are lifted along Z by half of LeftLength minus Diameter
                    // before the X shift, the same lift as the upward U-bar case above.
                    DxfInsert insert =
                        new DxfInsert(hh, pcqtcWall.TransformToFront(x.Location.Add(XYZ.BasisZ * NumberEx.MmToFeet(x.LeftLength - x.Diameter) / 2).Add(
                            -XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                        {
                            Layer = modelBase.GetLayer("PC 梁主筋"),
                            Rotation = x.Normal.GetRotation()
                        };
                    return insert;
                }).ToList();
                modelBase.AddEntity(innerViewOrigin, insertListBeamURears);
            }

            //绘制梁附加闭口箍筋
            var beamExHoopRebars = pcqtcWall.HoopRebars.Where(x => x.Name == "梁附加闭口箍筋").Select(x =>
            {
                // Additional closed hoops go on the lofting layer, and no Any check guards them;
                // with no matches, an empty list is passed to AddEntity.
                string blockName = x.GetBlockName() + "-Front";
                DxfBlock hh = modelBase.GetBlock(blockName);
                DxfInsert insert =
                    new DxfInsert(hh, pcqtcWall.TransformToFront(x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                    {
                        Layer = modelBase.GetLayer("PC 钢筋放样"),
                        Rotation = x.Normal.GetRotation()
                    };
                return insert;
            }).ToList();
            modelBase.AddEntity(innerViewOrigin, beamExHoopRebars);

            //绘制梁附加开口箍筋
            var beamExURears = pcqtcWall.URears.Where(x => x.Name == "梁附加开口箍筋").Select(x =>
            {
                string blockName = x.GetBlockName() + "-Front";
                DxfBlock hh = modelBase.GetBlock(blockName);
                // Additional open stirrups use the same Z lift as the open beam stirrups but go on
                // the lofting layer.
                DxfInsert insert =
                    new DxfInsert(hh, pcqtcWall.TransformToFront(x.Location.Add(XYZ.BasisZ * NumberEx.MmToFeet(x.LeftLength - x.Diameter) / 2).Add(
                        -XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                    {
                        Layer = modelBase.GetLayer("PC 钢筋放样"),
                        Rotation = x.Normal.GetRotation()
                    };
                return insert;
            }).ToList();
            modelBase.AddEntity(innerViewOrigin, beamExURears);

            //绘制梁配筋箍筋
            var beamUp = pcqtcWall.URears.Where(x => x.Name == "梁配筋箍筋").Select(x =>
            {
                string blockName = x.GetBlockName() + "-Front";
                DxfBlock hh = modelBase.GetBlock(blockName);
                // Beam stirrups taken from URears get the same half-length Z lift and go on the
                // beam main bar layer.
                DxfInsert insert =
                    new DxfInsert(hh, pcqtcWall.TransformToFront(x.Location.Add(XYZ.BasisZ * NumberEx.MmToFeet(x.LeftLength - x.Diameter) / 2).Add(
                        -XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = x.Normal.GetRotation()
                    };
                return insert;
            }).ToList();
            modelBase.AddEntity(innerViewOrigin, beamUp);

            //绘制吊筋
            foreach (var grouptListRebars in
                pcqtcWall.ComplexShapeRebars.Where(x => x.Name == "附加吊筋").GroupBy(a => a.Location.Z))
            {
                // Hanger bars are grouped by location Z, and the first of each group is inserted
                // with no position and zero rotation, so its block geometry alone sets where it
                // appears.
                var insertListHangBar = grouptListRebars.Select(x =>
                {
                    string blockName = x.GetBlockName() + "-Front";
                    DxfBlock hh = modelBase.GetBlock(blockName);
                    DxfInsert insert = new DxfInsert(hh)
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = 0
                    };
                    return insert;
                }).First();
                modelBase.AddEntity(innerViewOrigin, insertListHangBar);
            }

            //绘制填充墙梁底筋
            foreach (var groupRebars in
                pcqtcWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁底筋").GroupBy(a => a.Location.Z))
            {
                // Infill beam bottom bars follow the same pattern: grouped by Z, first insert
                // only, no insertion point.
                var insertListUnderRebar = groupRebars.Select(x =>
                {
                    string blockName = x.GetBlockName() + "-Front";
                    DxfBlock hh = modelBase.GetBlock(blockName);
                    DxfInsert insert = new DxfInsert(hh)
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = 0
                    };
                    return insert;
                }).First();
                modelBase.AddEntity(innerViewOrigin, insertListUnderRebar);
            }

            //绘制填充墙梁腰筋
            foreach (var groupRebars in
                 pcqtcWall.StraightRebars.Where(x => x.Name == "填充墙梁腰筋").GroupBy(a => a.Center))
            {
                // Straight waist bars are grouped by their centre point, with one insert per group
                // placed like the distributed bars.
                var insertListWaistRebars = groupRebars.Select(x =>
                {
                    string blockName = x.GetBlockName() + "-Front";
                    DxfBlock hh = modelBase.GetBlock(blockName);
                    DxfInsert insert = new DxfInsert(hh, pcqtcWall.TransformToFront(x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = x.Normal.GetRotation()
                    };
                    return insert;
                }).First();
                modelBase.AddEntity(innerViewOrigin, insertListWaistRebars);
            }

            //绘制填充墙梁腰筋 C尺寸结尾钢筋
            foreach (var groupRebars in
                 pcqtcWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁腰筋").GroupBy(a => a.Location.Z))
            {
                // Complex-shape bars with the waist bar name are grouped by Z and inserted without
                // a position, like the hanger bars.
                var insertListWaistRebars = groupRebars.Select(x =>
                {
                    string blockName = x.GetBlockName() + "-Front";
                    DxfBlock hh = modelBase.GetBlock(blockName);
                    DxfInsert insert = new DxfInsert(hh)
                    {
                        Layer = modelBase.GetLayer("PC 梁主筋"),
                        Rotation = 0
                    };
                    return insert;
                }).First();
                modelBase.AddEntity(innerViewOrigin, insertListWaistRebars);
            }



            //绘制套筒
            var insertRebarSleeves = pcqtcWall.RebarSleeves.Where(x => x.Name == "直螺纹套筒");
            if (insertRebarSleeves.Any())
            {
                foreach (var groupByZ in insertRebarSleeves.GroupBy(a => a.Location.Z))
                {
                    // mark is declared inside the Z loop, so it restarts at 0 for every Z level
                    // and counts that level's X groups in order of first appearance.
                    int mark = 0;
                    foreach (var groupByX in groupByZ.GroupBy(a => a.Location.X))
                    {
                        modelBase.AddEntity(innerViewOrigin, groupByX.Select(x =>
                        {
                            DxfBlock hh = modelBase.GetBlock("直螺纹套筒");
                            // The first X group shifts by LeftSideLength + ParamA − ParamC and the
                            // second by LeftSideLength + ParamC; later groups fall back to the
                            // first formula because only mark 1 is tested. For example,
                            // LeftSideLength 200, ParamA 50 and ParamC 20 give shifts of 230 then
                            // 220.
                            var location = x.Location.Add(-XYZ.BasisX * (pcqtcWall.LeftSideLength + x.ParamA - x.ParamC).MmToFeet());
                            if (mark == 1)
                            {
                                location = x.Location.Add(-XYZ.BasisX * (pcqtcWall.LeftSideLength + x.ParamC).MmToFeet());
                            }
                            DxfInsert insert = new DxfInsert(hh, pcqtcWall.TransformToFront(location)) { Layer = modelBase.GetLayer("PC 连接件") };
                            return insert;
                        }).First());
                        mark++;
                    }
                }
            }


            //绘制填充墙拉结筋
            var insertListWallSmallTieBar = pcqtcWall.StraightRebars.Where(x => x.Name == "填充墙梁拉筋").Select(x =>
                {
                    string blockName = x.GetBlockName() + "-SideWidthHook";
                    DxfBlock hh = modelBase.GetBlock(blockName);
                    // Infill beam ties repeat the window tie placement: side-hook block, fixed
                    // −3π/4 rotation, centre shifted along X.
                    DxfInsert insert =
                        new DxfInsert(hh, pcqtcWall.TransformToFront(x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                        {
                            Layer = modelBase.GetLayer("PC 拉筋"),
                            Rotation = -Math.PI * 3 / 4
                        };
                    return insert;
                }).ToList();
            modelBase.AddEntity(innerViewOrigin, insertListWallSmallTieBar);

            //绘制锚固板
            foreach (var grouptListAnchorSlab in
                pcqtcWall.AnchorSlabs.Where(x => x.Name == "锚固板").GroupBy(a => a.Location.Z))
            {
                // Within each Z level, the first X group of anchor plates uses the "-FrontLeft"
                // block and the second uses "-FrontRight"; any later group reverts to
                // "-FrontLeft".
                int mark = 0;
                foreach (var groupByX in grouptListAnchorSlab.GroupBy(a => a.Location.X))
                {
                    modelBase.AddEntity(innerViewOrigin, groupByX.Select(x =>
                    {
                        string blockName = x.GetBlockName() + "-FrontLeft";
                        if (mark == 1)
                        {
                            blockName = x.GetBlockName() + "-FrontRight";
                        }
                        DxfBlock hh = modelBase.GetBlock(blockName);
                        DxfInsert insert =
                            new DxfInsert(hh, pcqtcWall.TransformToFront(new XYZ(x.Location.X, x.Location.Y, x.Location.Z).Add(
                            -XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet())))
                            {
                                Layer = modelBase.GetLayer("PC 连接件"),
                            };
                        return insert;
                    }).First());
                    mark++;
                }
            }

            //绘制窗边箍筋
            foreach (var groupRebars in pcqtcWall.HoopRebars.Where(x => x.Name == "窗边箍筋").GroupBy(a => a.Center.Z))
            {
                // Window-edge hoops are grouped by centre Z, but every hoop in a group is passed
                // to AddEntity, not just the first as in the other grouped categories.
                modelBase.AddEntity(innerViewOrigin, groupRebars.Select(x =>
                {
                    string blockName = x.GetBlockName() + "-Front";
                    DxfBlock hh = modelBase.GetBlock(blockName);
                    var location = x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet());
                    DxfInsert insert = new DxfInsert(hh, pcqtcWall.TransformToFront(location)) { Layer = modelBase.GetLayer("PC 钢筋放样") };
                    return insert;
                }));
            }
            #endregion

            #region 绘制尺寸标注

            var textConfigPCQTCDrawing = ModelBase.TitleText;
            // The title is centred at half the wall length, 400 below the view origin, using the
            // title text configuration and style.
            var titleInsert = DrawEx.Addtext("配筋图", new Point2D(pcqtcWall.Length * 0.5, -400), textConfigPCQTCDrawing
                , modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
            // The underline is built from the title's own geometry with constant width 10, so it
            // follows the title's position and length.
            var underlinePolyline = new DxfLwPolyline(titleInsert.GetUnderline())
            {
                Layer = modelBase.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };
            modelBase.AddEntity(innerViewOrigin, titleInsert);
            modelBase.AddEntity(innerViewOrigin, underlinePolyline);

            //绘制符号
            modelBase.AddEntity(innerViewOrigin + new Vector2D(pcqtcWall.Length * 0.5 + 300, -500), new DxfInsert(modelBase.GetBlock(XBConfig.SectionMark), new Point2D(0, 0)) { Layer = modelBase.GetLayer(XBConfig.PCText), ZAxis = -Vector3D.ZAxis });
            // The letter C goes in the same frame as its section mark, 300 right of mid-length and
            // 500 below the origin; the mark's ZAxis of −Z flips its object coordinate system, and
            // the text is offset (90, 120) at height 150.
            modelBase.AddEntity(innerViewOrigin + new Vector2D(pcqtcWall.Length * 0.5 + 300, -500),
                DrawEx.Addtext("C", new Point2D(90, 120), 150, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

            // Mark D sits 500 left of the wall at beam mid-height, LevelHeight − BeamHeight / 2,
            // rotated π/2 and flipped like mark C; for example, 2900 − 250 gives y 2650.
            modelBase.AddEntity(innerViewOrigin + new Vector2D(-500, pcqtcWall.LevelHeight - pcqtcWall.BeamHeight / 2), new DxfInsert(modelBase.GetBlock(XBConfig.SectionMark), new Point2D(0, 0)) { Layer = modelBase.GetLayer(XBConfig.PCText), ZAxis = -Vector3D.ZAxis, Rotation = Math.PI / 2 });
            modelBase.AddEntity(innerViewOrigin + new Vector2D(-500, pcqtcWall.LevelHeight - pcqtcWall.BeamHeight / 2),
                DrawEx.Addtext("D", new Point2D(110, -80), 150, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

            // Mark E uses the same left offset and rotation as D but sits at half of TotalHeight,
            // with the same (110, −80) text offset.
            modelBase.AddEntity(innerViewOrigin + new Vector2D(-500, pcqtcWall.TotalHeight * 0.5), new DxfInsert(modelBase.GetBlock(XBConfig.SectionMark), new Point2D(0, 0)) { Layer = modelBase.GetLayer(XBConfig.PCText), ZAxis = -Vector3D.ZAxis, Rotation = Math.PI / 2 });
            modelBase.AddEntity(innerViewOrigin + new Vector2D(-500, pcqtcWall.TotalHeight * 0.5),
                DrawEx.Addtext("E", new Point2D(110, -80), 150, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

            #endregion
            // The field is set only at the end, so anything that reads _rebarViewOrigin sees this
            // view's position only after the method has run.
            _rebarViewOrigin = innerViewOrigin;
        }
    }
}
