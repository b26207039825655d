/*
 * Draws the B cross-section of a PCQTC wall into the model. Every entity is added relative to one
 * insertion point, raised above the inner view origin by the wall's level height. It adds a closed
 * body outline, the section dimensions and an underlined title. When the wall has matching
 * anti-shear grooves, it also adds a detail marker made of a leader, a circle, a boxed label and
 * text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using solraLor.XB.App.Base;
using solraLor.XB.DB;
using solraLor.XB.Utilities;
using solraLor.XB.DB.PC;
using WW.Cad.Model.Entities;
using WW.Math;
using solraLor.XB.App.Drawing;
using solraLor.XB.App.PCQT.PCQTWallDrawing;

namespace solraLor.XB.App.PCQTC.PCQTCDrawing
{
    public partial class PCQTCDrawingCommand : BaseCommand
    {
        private void DrawView_B(PCQTCWall pcqtcWall, ModelBase modelBase)
        {
            // For example, a LevelHeight of 200 gives an elevation of 1500, so the view sits 1500
            // units above the origin in Y.
            var elevation = 1300 + pcqtcWall.LevelHeight;
            //计算视图位置
            var pt = new Point2D(_innerViewOrigin.X, _innerViewOrigin.Y + elevation);

            // Vertices come from the wall's top view at its full width, filtered by the
            // flexible-material name; Closed joins the last vertex back to the first.
            var vertices = pcqtcWall.GetTopViewVertex(pcqtcWall.Width, "填充墙柔性材料");
            //躯体轮廓线
            var lwP = new DxfLwPolyline
            {
                Layer = modelBase.GetLayer("PC 躯体轮廓"),
                Closed = true
            };

            lwP.Vertices.AddRange(vertices);
            modelBase.AddEntity(pt, lwP);

            //B断面尺寸
            modelBase.AddEntity(pt,pcqtcWall.GetBcutViewDims(modelBase));

            //B-断面图文字
            var cText = DrawEx.Addtext($"B-断面图", new Point2D((pcqtcWall.Length * 0.5), -400),
                ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);

            // The underline is built from the title text's own geometry, so it follows the text's
            // length and position.
            var line = new DxfLwPolyline(cText.GetUnderline())
            {
                Layer = modelBase.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };

            modelBase.AddEntity(pt, cText);
            modelBase.AddEntity(pt, line);


            //绘制防剪槽
            var antiShearGrooves = pcqtcWall.AntiShearGrooves.Where(a => a.Name == "填充墙柔性材料").ToList();

            // The marker's position does not depend on where the grooves are; it is drawn once at
            // fixed offsets from the wall's mid-width point.
            if (antiShearGrooves.Any())
            {
                var referencePoint = new Point2D(0, 0);

                var leader = new DxfLeader(modelBase.HeaderStyle)
                {
                    Layer = modelBase.GetLayer(XBConfig.PCText)
                };

                leader.Vertices.Add(referencePoint);
                // The leader rises 300 and runs left to -441, ending at the right edge of the
                // label box added below.
                leader.Vertices.Add(referencePoint + new Vector2D(-241, 300));
                leader.Vertices.Add(referencePoint + new Vector2D(-441, 300));
                modelBase.AddEntity(new Point2D(pt.X, pt.Y + pcqtcWall.Width / 2d), leader);
                leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                // The circle's radius equals the wall width, so it encloses the whole section
                // depth around the anchor.
                modelBase.AddEntity(new Point2D(pt.X, pt.Y + pcqtcWall.Width / 2d),
                    new DxfCircle(referencePoint, pcqtcWall.Width)
                    {
                        Layer = modelBase.GetLayer(XBConfig.PCText)
                    });
                // The box spans -641 to -441 in X and 200 to 400 in Y; its centre (-541, 300) is
                // where the "b部" label is placed.
                modelBase.AddEntity(new Point2D(pt.X, pt.Y + pcqtcWall.Width / 2d),
                    DrawEx.GetRentangle(referencePoint + new Vector2D(-641, 200),
                        referencePoint + new Vector2D(-441, 400),
                        modelBase.GetLayer(XBConfig.PCText)));
                modelBase.AddEntity(new Point2D(pt.X, pt.Y + pcqtcWall.Width / 2d),
                    DrawEx.Addtext($"b部", referencePoint + new Vector2D(-541, 300),
                        90,
                        modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
            }

        }

    }
}
