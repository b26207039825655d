/*
 * Draws the B section view of a precast wall into a CAD model. It places the wall outline from its
 * top-view vertices, the section dimensions, and an underlined title, all relative to one origin
 * point. When the wall has grooves named 填充墙柔性材料, it also adds a detail mark: a leader, a circle,
 * and a labelled box. The origin comes from the shared _innerViewOrigin field, shifted upward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using DevExpress.Xpf.Core;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using Window = System.Windows.Window;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using WW.Math.Geometry;
using CAD = WW.Cad.Model;
using Color = System.Windows.Media.Color;
using WW.Cad.IO;
using WW.Cad.Base;
using System.Windows;
using Autodesk.Revit.DB;
using WW.Cad.Drawing;

using Document = Autodesk.Revit.DB.Document;
using XYZ = Autodesk.Revit.DB.XYZ;

namespace solraLor.XB.App.PCQT.PCQTWallDrawing
{
    public partial class PCQTDrawingCommand:BaseCommand
    {
        #region B计剖

        private void DrawView_B(PCQTWall pcqtWall, ModelBase modelBase)
        {
            // The view sits LevelHeight + 1100 above the inner view origin; for example, a
            // LevelHeight of 3000 puts it 4100 higher.
            var lazBeam = pcqtWall.LevelHeight + 1100;
            Point2D originPointB = new Point2D(_innerViewOrigin.X, _innerViewOrigin.Y + lazBeam);
            
            var outerVertices = pcqtWall.GetTopViewVertex(pcqtWall.Width, "填充墙柔性材料");
            DxfLwPolyline wallBComponentDraw = new DxfLwPolyline
            {
                Closed = true, Layer = modelBase.GetLayer("PC 躯体轮廓")
            };
            wallBComponentDraw.Vertices.AddRange(outerVertices);

            modelBase.AddEntity(originPointB, wallBComponentDraw);
            
            modelBase.AddEntity(originPointB, pcqtWall.GetBcutViewDims(modelBase));
            // The title is centred at half the wall length and 400 below the view origin.
            var strD = DrawEx.Addtext("B-断面图",
                new WW.Math.Point2D(pcqtWall.Length * 0.5, -400), ModelBase.TitleText,
                modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
            
            var polyUnderline = new DxfLwPolyline(strD.GetUnderline())
            {
                Layer = modelBase.GetLayer(XBConfig.PCText)
            };
            // A width of 10 draws the underline as a thick line rather than a hairline.
            polyUnderline.ConstantWidth = 10;

            modelBase.AddEntity(originPointB, strD);
            modelBase.AddEntity(originPointB, polyUnderline);

            // Only grooves with this exact name trigger the detail mark; with none, the view ends
            // after the title.
            var t2 = pcqtWall.AntiShearGrooves.Where(a => a.Name == "填充墙柔性材料").ToList();

            if (t2.Any())
            {
                Point2D cricleCenterPoint = new Point2D(0, 0);
                var leader = new DxfLeader(modelBase.HeaderStyle)
                {
                    Layer = modelBase.GetLayer(XBConfig.PCText)
                };
                leader.Vertices.Add(cricleCenterPoint);
                leader.Vertices.Add(cricleCenterPoint + new WW.Math.Vector2D(-241, 300));
                leader.Vertices.Add(cricleCenterPoint + new WW.Math.Vector2D(-441, 300));
                // All detail entities share this anchor, raised by half the wall width, so their
                // offsets are relative to it; a width of 200 lifts the anchor by 100.
                modelBase.AddEntity(new Point2D(originPointB.X, originPointB.Y + pcqtWall.Width/2), leader);
                leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                //填充墙后浆孔
                modelBase.AddEntity(new Point2D(originPointB.X, originPointB.Y + pcqtWall.Width/2),new DxfCircle(cricleCenterPoint, pcqtWall.Width) {Layer = modelBase.GetLayer(XBConfig.PCText)});
                // The box spans (-641,200) to (-441,400), a 200 square whose right-edge midpoint
                // (-441,300) is the leader's last vertex. The "b部" label sits at its centre,
                // rotated 90.
                modelBase.AddEntity(new Point2D(originPointB.X, originPointB.Y + pcqtWall.Width/2),DrawEx.GetRentangle(cricleCenterPoint+new WW.Math.Vector2D(-641,200),cricleCenterPoint+new WW.Math.Vector2D(-441,400),modelBase.GetLayer(XBConfig.PCText)));
                modelBase.AddEntity(new Point2D(originPointB.X, originPointB.Y + pcqtWall.Width/2),DrawEx.Addtext("b部",cricleCenterPoint+new WW.Math.Vector2D(-541,300),90,modelBase.GetLayer(XBConfig.PCText),modelBase.DimTextStyle));
            }
        }

        #endregion
    }
}
