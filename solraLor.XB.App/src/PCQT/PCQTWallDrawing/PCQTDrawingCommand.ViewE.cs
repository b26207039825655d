/*
 * Draws the E cross-section of a PCQT wall into a drawing model. It adds the wall outline, then
 * rebar blocks for the horizontal bars, vertical bars, U-bars and tie bars, and finally a title
 * with an underline. Every entity is added relative to one center point, which sits 1300 units
 * below _dcutViewOrigin, so that field must be set before this runs. The center is then kept in
 * _ecutViewOrigin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;

using solraLor.XB.Utilities.Extension;
using solraLor.XB.App.Base;

using System.Windows;
using WW.Cad.Model.Entities;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using WW.Math;
using solraLor.XB.DB.Rebar;
using solraLor.XB.DB.PC;

namespace solraLor.XB.App.PCQT.PCQTWallDrawing
{
    public partial class PCQTDrawingCommand : BaseCommand
    {
        private void DrawView_E(PCQTWall pcqtWall, ModelBase modelBase)
        {
            // Vertical offset of this view below the D-section origin, in drawing units.
            int gap = 1300;

            var center = new Point2D(_dcutViewOrigin.X, _dcutViewOrigin.Y - gap);

            var points = pcqtWall.GetTopViewVertex(pcqtWall.Width, "填充墙柔性材料");
            // Closed outline of the wall's top-view vertices, taken at the wall's full width.
            var EouterPolyLine = new DxfLwPolyline() { Closed = true };
            EouterPolyLine.Layer = modelBase.GetLayer("PC 躯体剖面");
            EouterPolyLine.Vertices.AddRange(points);
            modelBase.AddEntity(center, EouterPolyLine);

            //横向钢筋(Y向)
            foreach (var item in pcqtWall.StraightRebars.Where(x => x.Name == "水平分布钢筋").GroupBy(a => a.Center.Y).ToList())
            {
                // Bars are grouped by the Y of their center, and only the first bar of each group
                // is inserted, giving one symbol per Y position; its rotation comes from that
                // bar's normal.
                modelBase.AddEntity(center, item.Select(x =>
                {
                    var insertName = x.GetBlockName() + "-Front";
                    var insertBlock = modelBase.GetBlock(insertName);
                    var insert = new DxfInsert(insertBlock, x.Center.Add(-XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).GetPoint3D());//插入生成点在墙左侧面
                    insert.Layer = modelBase.GetLayer("PC 水平筋（X）");
                    insert.Rotation = x.Normal.GetRotation();
                    return insert;
                }).First());
            }
            //竖向钢筋(X向)
            foreach (var item in pcqtWall.ComplexShapeRebars.Where(x => x.Name == "竖直分布筋").GroupBy(a => a.Location.Y).ToList())
            {
                // Unlike the horizontal bars, the whole list of each Y group is passed, not just
                // its first bar. Each block uses the fixed rotation of the -X direction.
                modelBase.AddEntity(center, item.Select(x =>
                {
                    var insertName = x.GetBlockName() + "-Top";
                    var insertBlock = modelBase.GetBlock(insertName);
                    var insert = new DxfInsert(insertBlock, x.Location.Add(-XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet()).GetPoint3D());//插入生成点在墙左侧面
                    insert.Layer = modelBase.GetLayer("PC 纵向筋");
                    insert.Rotation = -XYZ.BasisX.GetRotation();
                    return insert;
                }).ToList());
            }

            //U型筋
            foreach (var item in pcqtWall.URears.Where(x => x.Name == "填充墙U型钢筋" && x.Normal.X != 0).GroupBy(a => a.Normal.X).ToList())
            {
                // Only U-bars whose normal has a nonzero X are used, grouped by that X, so the
                // first bar on each side is drawn.
                modelBase.AddEntity(center, item.Select(x =>
                {
                    var insertName = x.GetBlockName() + "-Side";
                    var insertBlock = modelBase.GetBlock(insertName);
                    var ptLocation = x.Location.Add(-XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet());
                    ptLocation = ptLocation.Add(-x.Normal * (x.Diameter.MmToFeet()));//U型钢筋弯曲半径等于钢筋直径
                    var insert = new DxfInsert(insertBlock, ptLocation.GetPoint3D());//插入生成点在墙左侧面
                    insert.Layer = modelBase.GetLayer("PC 墙 柱主筋");
                    // For Normal.X = 1 the rotation is -π/2, and for -1 it is π/2.
                    insert.Rotation = (-x.Normal.X * Math.PI / 2);
                    return insert;
                }).First());
            }
            //拉筋
            foreach (var item in pcqtWall.StraightRebars.Where(x => x.Name == "填充墙拉筋").GroupBy(a => a.Center.Y).ToList())
            {
                // The whole projected group is passed here rather than its first item, with every
                // block turned by π/2.
                modelBase.AddEntity(center, item.Select(x =>
                {
                    var insertName = x.GetBlockName() + "-Front";
                    var insertBlock = modelBase.GetBlock(insertName);
                    var ptLocation = x.Center.Add(-XYZ.BasisX * pcqtWall.LeftSideLength.MmToFeet());
                    var insert = new DxfInsert(insertBlock, ptLocation.GetPoint3D());//插入生成点在墙左侧面
                    insert.Layer = modelBase.GetLayer("PC 拉筋");
                    insert.Rotation = Math.PI / 2;
                    return insert;
                }));
            }

            // The title sits at half the wall length, 500 units below the view center.
            DxfText viewName = DrawEx.Addtext("E-断面图", new Point2D(pcqtWall.Length * 0.5, -500),
                 ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
            DxfLwPolyline viewUnderline = new DxfLwPolyline(viewName.GetUnderline());
            viewUnderline.Layer = modelBase.GetLayer(XBConfig.PCText);
            // The underline is drawn with a constant width of 10.
            viewUnderline.ConstantWidth = 10.0;
            modelBase.AddEntity(center,viewName);
            modelBase.AddEntity(center,viewUnderline);
            // Records where this view was placed.
            _ecutViewOrigin = center;
        }
    }
}
