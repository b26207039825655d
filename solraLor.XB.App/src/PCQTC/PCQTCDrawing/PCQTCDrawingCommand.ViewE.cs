/*
 * Draws the E cross-section of a wall as DXF entities in a drawing model, placed 1300 units below
 * the point held in _dcutViewOrigin, so that field must be set before this runs. It adds a closed
 * outline from the wall's top-view vertices, then inserts rebar blocks for horizontal, window-edge
 * longitudinal, vertical distribution, tie and hoop bars. Each bar is shifted along -X by the
 * wall's LeftSideLength, converted with MmToFeet. A title with an underline comes last, and the
 * view origin is saved to _ecutViewOrigin.
 */
using Autodesk.Revit.Attributes;
using solraLor.XB.App.Drawing;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.DB.PC;
using WW.Cad.Model;
using WW.Cad.Model.Tables;
using WW.Cad.Model.Entities;
using System.Collections.Generic;
using System.Linq;
using System;
using WW.Math;
using Autodesk.Revit.DB;
using solraLor.XB.DB;
using WW.Math.Geometry;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCQT.PCQTWallDrawing;

namespace solraLor.XB.App.PCQTC.PCQTCDrawing
{
    public partial class PCQTCDrawingCommand : BaseCommand
    {

        private void DrawView_E(PCQTCWall pcqtcWall, ModelBase modelBase)
        {
            // Vertical gap below the D-section origin; for example, a D origin of (0, 0) puts this
            // view's origin at (0, -1300).
            var dcutHeight = 1300;
            
            // Every entity below is added relative to this origin, so the whole section moves with
            // it.
            WW.Math.Point2D origin = new WW.Math.Point2D(this._dcutViewOrigin.X, this._dcutViewOrigin.Y - dcutHeight);

            // 绘制断面图 外框线段

            var lwVertices = pcqtcWall.GetTopViewVertex(pcqtcWall.Width, "填充墙柔性材料");

            // Closed so the last vertex from GetTopViewVertex joins the first and the outline
            // forms a full loop.
            var cutSectionFrame = new DxfLwPolyline
            {
                Layer = modelBase.GetLayer("PC 躯体剖面"),
                Closed = true
            };

            cutSectionFrame.Vertices.AddRange(lwVertices);

            modelBase.AddEntity(origin, cutSectionFrame);

            //横向分布筋
            foreach (var group in pcqtcWall.StraightRebars
                .Where(x => x.Name == "水平分布钢筋")
                .GroupBy(a => a.Center.Y))
            {
                // Only the first bar of each Center.Y group is inserted, so bars sharing a height
                // collapse to one block; the later groups insert every member.
                modelBase.AddEntity(origin, group.Select(x =>
                {
                    // The "-Front" suffix picks the front-facing variant of the bar's block, which
                    // GetBlock looks up by name.
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);
                    return new DxfInsert(block,
                        x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()).GetPoint3D())
                    {
                        Layer = modelBase.GetLayer("PC 水平筋（X）"),
                        Rotation = x.Normal.GetRotation()
                    };
                }).First());
            }

            //纵向筋
            foreach (var group in pcqtcWall.ComplexShapeRebars
                .Where(x => x.Name == "窗边竖向筋")
                .GroupBy(a => a.Location.Y))
            {
                // Window-edge bars are grouped by Location.Y and all inserted, using the top-view
                // block.
                modelBase.AddEntity(origin, group.Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Top";
                    var block = modelBase.GetBlock(blockName);
                    return new DxfInsert(block,
                        x.Location.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()).GetPoint3D())
                    {
                        // Rotation is fixed to that of -X instead of following each bar's own
                        // direction.
                        Layer = modelBase.GetLayer("PC 纵向筋"),
                        Rotation = -XYZ.BasisX.GetRotation()
                    };
                }).ToList());
            }

            //竖直分布筋
            foreach (var group in pcqtcWall.StraightRebars
                .Where(x => x.Name == "竖直分布筋")
                .GroupBy(a => a.Center.Y))
            {
                // Vertical distribution bars use the side-view block and keep the rotation from
                // each bar's Normal.
                modelBase.AddEntity(origin, group.Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Side";
                    var block = modelBase.GetBlock(blockName);
                    return new DxfInsert(block,
                        x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet()).GetPoint3D())
                    {
                        Layer = modelBase.GetLayer("PC 纵向筋"),
                        Rotation = x.Normal.GetRotation()
                    };
                }).ToList());
            }

            //拉筋
            foreach (var group in pcqtcWall.StraightRebars
                .Where(x => x.Name == "有窗填充墙拉筋")
                .GroupBy(a => a.Center.X))
            {
                // Ties are grouped by Center.X, and each one is inserted with a fixed quarter-turn
                // rotation of π/2.
                modelBase.AddEntity(origin, group.Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Front";
                    var block = modelBase.GetBlock(blockName);
                    var location = x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet());
                    return new DxfInsert(block, location.GetPoint3D())
                    {
                        Layer = modelBase.GetLayer("PC 拉筋"),
                        Rotation = Math.PI / 2
                    };
                }));
            }

            //箍筋
            foreach (var group in pcqtcWall.HoopRebars
                .Where(x => x.Name == "窗边箍筋")
                .GroupBy(a => a.Center.X))
            {
                // Hoops are handled the same way as ties, but use the side-view block and the
                // rebar layout layer.
                modelBase.AddEntity(origin, group.Select(x =>
                {
                    var blockName = x.GetBlockName() + "-Side";
                    var block = modelBase.GetBlock(blockName);
                    var location = x.Center.Add(-XYZ.BasisX * pcqtcWall.LeftSideLength.MmToFeet());
                    return new DxfInsert(block, location.GetPoint3D())
                    {
                        Layer = modelBase.GetLayer("PC 钢筋放样"),
                        Rotation = Math.PI / 2
                    };
                }));
            }

            //标题
            var title = DrawEx.Addtext("E-断面图",
                new Point2D(pcqtcWall.Length * 0.5, -500), ModelBase.TitleText,
                modelBase.GetLayer(XBConfig.PCText),
                modelBase.TitleStyle);

            // The underline follows the title's extent from GetUnderline and is drawn 10 units
            // wide on the same text layer.
            var underline = new DxfLwPolyline(title.GetUnderline())
            {
                Layer = modelBase.GetLayer(XBConfig.PCText), ConstantWidth = 10
            };

            // The title sits at half the wall length and 500 below this origin; a Length of 3000
            // places it at (1500, -500) relative to the origin.
            modelBase.AddEntity(origin, title);
            modelBase.AddEntity(origin, underline);

            // Saves the origin used for this view so that code outside this method can read it.
            this._ecutViewOrigin = origin;
        }
    }
}
