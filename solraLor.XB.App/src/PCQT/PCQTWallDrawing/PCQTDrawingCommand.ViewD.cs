/*
 * Draws the D section view of a PC wall into the model. The concrete outlines and dimensions are
 * placed at one origin, and every rebar, stirrup, sleeve and anchor plate is placed as a block
 * insert at a second origin. Both origins start 1300 units below _rebarViewOrigin, and _offsetX
 * moves one or the other upward. Each family is picked from the wall's collections by Name, and
 * its points are shifted left by LeftSideLength, converted from millimetres to feet, before
 * becoming insert points. A title and underline are added at the unshifted origin, which is then
 * stored in _dcutViewOrigin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.Extension;
using WW.Cad.Model.Entities;
using WW.Math;
using WW.Math.Geometry;
namespace solraLor.XB.App.PCQT.PCQTWallDrawing
{
    public partial class PCQTDrawingCommand : BaseCommand
    {
        private void DrawView_D(PCQTWall pcqtWall, ModelBase modelBase)
        {
            // Changing this moves the whole D view, title included, relative to the rebar view
            // origin.
            var residual = 1300;
            var viewOrigin = new Point2D(_rebarViewOrigin.X, _rebarViewOrigin.Y - residual);
            
            var dxfLwPolylineD1 = new DxfLwPolyline
            {
                Closed = true,
                Layer = modelBase.GetLayer("PC 躯体剖面")
            }; 
            // The first outline comes from the wall's top-view vertices for the beam width, and
            // the second from its opening vertices with argument 1; both are closed polylines on
            // the same layer.
            var d1 = pcqtWall.GetTopViewVertex(pcqtWall.BeamWidth, "填充墙梁剪力槽");
            dxfLwPolylineD1.Vertices.AddRange(d1);
            
            var dxfLwPolylineD2 = new DxfLwPolyline
            {
                Closed = true,
                Layer = modelBase.GetLayer("PC 躯体剖面")
            }; 
            var d2 = pcqtWall.GetSeconedBeamOpeningVertex(1);
            dxfLwPolylineD2.Vertices.AddRange(d2);

            // Only one group is shifted, upward by the size of _offsetX. With _offsetX = -200 the
            // rebar inserts move up 200 and the outlines stay at viewOrigin; with 200 the outlines
            // and dimensions move up instead; with zero both use viewOrigin. The X offset is
            // applied along Y.
            var moveViewOrigin = viewOrigin;
            if(_offsetX < 0)
                moveViewOrigin = viewOrigin + new Vector2D(0, -_offsetX);
            var downViewOrigin = viewOrigin;
            if (_offsetX > 0)
                downViewOrigin = viewOrigin + new Vector2D(0, +_offsetX);

            modelBase.AddEntity(downViewOrigin, dxfLwPolylineD1);
            modelBase.AddEntity(downViewOrigin, dxfLwPolylineD2);
            
            // Dimensions share downViewOrigin with the outlines, so the two stay aligned whichever
            // way _offsetX shifts.
            modelBase.AddEntity(downViewOrigin, pcqtWall.GetDcutViewDims(modelBase));

            //梁底筋
            var rebarBeams = pcqtWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁底筋");
            // Grouping by height only batches the inserts into one AddEntity call per level; every
            // matching bar is still drawn.
            var rebarBeamsSlap = rebarBeams.GroupBy(a => a.Location.Z);
            foreach (var items in rebarBeamsSlap)
            {
                modelBase.AddEntity(moveViewOrigin, items.Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Top";
                    var block = modelBase.GetBlock(blockName);
                    var insert = new DxfInsert(block);
                    insert.Layer = modelBase.GetLayer("PC 梁主筋");
                    // Unlike the other families, no insert point is passed here; only the rotation
                    // comes from the bar, read from its first rebar line's direction.
                    insert.Rotation = x.RebarLines.First().Direction.GetRotation();
                    return insert;
                }).ToList());
            }

            //竖直分布筋
            var verticalRebars = pcqtWall.ComplexShapeRebars.Where(x => x.Name == "竖直分布筋");
            var verticalRebarSlabs = verticalRebars.GroupBy(a => a.Location.Z);
            foreach (var items in verticalRebarSlabs)
            {
                modelBase.AddEntity(moveViewOrigin, items.Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Top";
                    var block = modelBase.GetBlock(blockName);
                    // Each vertical bar is anchored at the end point of its last rebar line,
                    // shifted left, and given a fixed half-turn rotation.
                    var insert = new DxfInsert(block, x.RebarLines.Last().GetEndPoint(1).Add(-XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).GetPoint3D());
                    insert.Layer = modelBase.GetLayer("PC 纵向筋");
                    insert.Rotation = Math.PI;
                    return insert;
                }).ToList());
            }

            //连接钢筋
            modelBase.AddEntity(moveViewOrigin, pcqtWall.StraightRebars.Where(x => x.Name == "填充墙连接钢筋").Select(x =>
            {
                var blockName = x.GetBlockName() + "-Side";
                var block = modelBase.GetBlock(blockName);
                // Connection bars use the "-Side" block variant and take their rotation from the
                // bar's normal.
                var insert = new DxfInsert(block, x.Center.Add(-XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).GetPoint3D());
                insert.Layer = modelBase.GetLayer("PC 墙 柱主筋");
                insert.Rotation = x.Normal.GetRotation();
                return insert;
            }).ToList());

            //闭口箍
            var closedRearHS = pcqtWall.HoopRebars.Where(x => x.Name == "梁闭口箍筋");
            if (closedRearHS.Any())
                modelBase.AddEntity(moveViewOrigin, closedRearHS.Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Top";
                    var block = modelBase.GetBlock(blockName);
                    var insert = new DxfInsert(block, x.Center.Add(-XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).GetPoint3D());
                    insert.Layer = modelBase.GetLayer("PC 梁主筋");
                    insert.Rotation = x.Normal.GetRotation();
                    return insert;
                }).ToList());

            //外开口
            var outOpenningHS = pcqtWall.URears.Where(x => x.Name == "梁开口箍筋");
            if (outOpenningHS.Any())
            {
                // Each open stirrup is inserted twice, on either side of the beam centre: pass 0
                // at +insertDis in Y and pass 1 at -insertDis. ToList runs the query inside the
                // pass, so the lambda reads the current i; a deferred query would see the loop's
                // final value instead.
                for (int i = 0; i < 2; i++)
                {
                    modelBase.AddEntity(moveViewOrigin, outOpenningHS.Select(x =>
                    {
                        var blockName = x.GetBlockName() + "-Top";
                        var block = modelBase.GetBlock(blockName);
                        // The point is raised by half of (LeftLength - Diameter). For example,
                        // LeftLength 300 and Diameter 8 give 146 mm, then converted to feet.
                        var insertPoint = x.Location
                            .Add(XYZ.BasisZ * (x.LeftLength - x.Diameter).MmToFeet() / 2.0).Add(-XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet());
                        // Half the beam width, less the cover and a fixed 31.5 mm. For example,
                        // BeamWidth 200 and cover 20 give 100 - 20 - 31.5 = 48.5 mm.
                        var insertDis = pcqtWall.BeamWidth / 2.0 - pcqtWall.ProtectiveLayerThickness - 31.5;
                        var rotation = Math.PI / 2;
                        if (i == 0)
                        {
                            insertPoint = insertPoint.Add(XYZ.BasisY * insertDis.MmToFeet());
                        }
                        else
                        {
                            insertPoint = insertPoint.Add(-XYZ.BasisY * insertDis.MmToFeet());
                        }

                        var insert = new DxfInsert(block, insertPoint.GetPoint3D());
                        insert.Layer = modelBase.GetLayer("PC 梁主筋");
                        insert.Rotation = rotation;
                        return insert;
                    }).ToList());
                }
            }

            //附加闭口
            modelBase.AddEntity(moveViewOrigin, pcqtWall.HoopRebars.Where(x => x.Name == "梁附加闭口箍筋").Select(x =>
            {
                var blockName = x.GetBlockName() + "-Top";
                var block = modelBase.GetBlock(blockName);
                // Additional closed stirrups are built like the closed stirrups above but go on a
                // separate layer.
                var insert = new DxfInsert(block, x.Center.Add(-XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).GetPoint3D());
                insert.Layer = modelBase.GetLayer("PC 钢筋放样");
                insert.Rotation = x.Normal.GetRotation();
                return insert;
            }).ToList());


            //附加开口
            var outAddOpenningHS = pcqtWall.URears.Where(x => x.Name == "梁附加开口箍筋");
            // Uses the same two-sided placement as the open stirrups, but without the Any check,
            // so each pass hands AddEntity a list even when no bar matches.
            for (int i = 0; i < 2; i++)
            {
              
                modelBase.AddEntity(moveViewOrigin, outAddOpenningHS.Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Top";
                    var block = modelBase.GetBlock(blockName);
                    var insertPoint = x.Location
                        .Add(XYZ.BasisZ * (x.LeftLength - x.Diameter).MmToFeet() / 2.0).Add(-XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet());
                    var insertDis = pcqtWall.BeamWidth / 2.0 - pcqtWall.ProtectiveLayerThickness - 31.5;
                    var rotation = Math.PI / 2;
                    if (i == 0)
                    {
                        insertPoint = insertPoint.Add(XYZ.BasisY * insertDis.MmToFeet());
                    }
                    else
                    {
                        insertPoint = insertPoint.Add(-XYZ.BasisY * insertDis.MmToFeet());
                    }

                    var insert = new DxfInsert(block, insertPoint.GetPoint3D());
                    insert.Layer = modelBase.GetLayer("PC 梁主筋");
                    insert.Rotation = rotation;
                    return insert;
                }).ToList());
            }

            //次梁主筋
            var secondStraightRears = pcqtWall.StraightRebars.Where(a => a.Name == "次梁主筋");
            // Bars are batched by the X of their centre and use the "-TopWithArc" block variant.
            foreach (var items in secondStraightRears.GroupBy(a => a.Center.X))
            {
                modelBase.AddEntity(moveViewOrigin, items.Select(x =>
                {
                    var blockName = x.GetBlockName() + "-TopWithArc";
                    var block = modelBase.GetBlock(blockName);
                    var insert = new DxfInsert(block, x.Center.Add(-XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).GetPoint3D());
                    insert.Layer = modelBase.GetLayer("PC 梁主筋");
                    insert.Rotation = x.Normal.GetRotation();
                    return insert;
                }).ToList());
            }

            #region 直螺纹套筒

            var sleeves = pcqtWall.RebarSleeves.Where(x => x.Name == "次梁直螺纹套筒");
            if (sleeves.Any())
            {
                // Only the first sleeve of each X group is inserted, so sleeves with exactly equal
                // X produce a single block.
                foreach (var items in sleeves.GroupBy(a => a.Location.X))
                {
                    modelBase.AddEntity(moveViewOrigin, items.Select(x =>
                    {
                        var block = modelBase.GetBlock("直螺纹套筒");
                        // The point moves left by LeftSideLength and back along Y by ParamA -
                        // ParamC millimetres.
                        var point = x.Location
                            .Add(-XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet())
                            .Add(-XYZ.BasisY * (x.ParamA - x.ParamC).MmToFeet());
                        var insert = new DxfInsert(block, point.GetPoint3D());
                        insert.Layer = modelBase.GetLayer("PC 连接件");
                        insert.Rotation = Math.PI / 2.0;
                        return insert;
                    }).First());
                }
            }

            #endregion

            #region 锚固板

            var frontRightSlabs = pcqtWall.AnchorSlabs.Where(x => x.Name == "锚固板");
            var anchorSlabs = frontRightSlabs.GroupBy(a => a.Location.Z);
            foreach (var items in anchorSlabs)
            {
                // mark counts the X groups within one height and restarts at each height. The
                // groups arrive in order of first appearance: the second gets "-FrontRight", while
                // the first and any third or later get "-FrontLeft".
                var mark = 0;
                foreach (var item in items.GroupBy(a => a.Location.X))
                {
                    modelBase.AddEntity(moveViewOrigin, item.Select(x =>
                    {
                        var blockName = x.GetBlockName() + "-FrontLeft";
                        if (mark == 1)
                            blockName = x.GetBlockName() + "-FrontRight";
                        var block = modelBase.GetBlock(blockName);
                        var insert = new DxfInsert(block,
                            new XYZ(x.Location.X, x.Location.Y, x.Location.Z).
                                Add(-XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).GetPoint3D());
                        insert.Layer = modelBase.GetLayer("PC 连接件");
                        return insert;
                    }).ToList());
                    mark++;
                }
            }

            #endregion

            // The title is centred at half the wall length, 500 units below the origin. It and its
            // underline use viewOrigin, so _offsetX never moves them.
            var dcutViewTitle = DrawEx.Addtext("D-断面图", new Point2D(pcqtWall.Length * 0.5, -500),
                ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
            // The underline follows the points returned by GetUnderline, drawn at constant width
            // 10.
            var underlineD = new DxfLwPolyline(dcutViewTitle.GetUnderline())
            {
                Layer = modelBase.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };
            modelBase.AddEntity(viewOrigin, dcutViewTitle);
            modelBase.AddEntity(viewOrigin, underlineD);

            // Stores the unshifted origin in a field so it stays available after this method
            // returns.
            _dcutViewOrigin = viewOrigin;
        }
    }
}
