/*
 * Draws the wall's inner elevation view into the CAD model, to the left of the A section view. The
 * wall outline and openings go in as closed polylines. A beam-bottom line is drawn only when the
 * beam width differs from the wall width, and an underlined title goes below. Every entity is
 * added relative to the computed origin, which is then stored in _innerViewOrigin so that other
 * views can be placed from it.
 */
using System.Linq;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB.PC;
using WW.Cad.Model.Entities;
using WW.Math;

namespace solraLor.XB.App.PCQT.PCQTWallDrawing
{
    public partial class PCQTDrawingCommand : BaseCommand
    {
        /// <summary>
        /// 内侧视图：墙板正面轮廓与开洞，位于A-断面图左侧；其原点存于_innerViewOrigin，
        /// B-断面图、配筋图与标高线以它定位
        /// </summary>
        private void DrawFrontView(PCQTWall pcqtWall, ModelBase modelBase)
        {
            // The inner view is the leftmost view: 1200 plus the wall length left of the A section.
            var origin = new Point2D(_acutViewOrigin.X - 1200 - pcqtWall.Length, _acutViewOrigin.Y);

            // The first border is the outline, the others are openings.
            var borders = pcqtWall.GetFront();
            modelBase.AddEntity(origin, borders.Select(x => (DxfEntity)new DxfLwPolyline(x)
            {
                Layer = modelBase.GetLayer(XBConfig.PCBoundary),
                Closed = true
            }));

            //梁底线
            if (pcqtWall.BeamWidth != pcqtWall.Width)
            {
                // The beam bottom is in wall coordinates. For example, level height 3000, beam
                // height 600 and beam-over-level 0 give a line at 2400.
                var beamBottom = pcqtWall.LevelHeight - pcqtWall.BeamHeight + pcqtWall.BeamOverLevelHeight;
                modelBase.AddEntity(origin, new DxfLine(new Point2D(0, beamBottom), new Point2D(pcqtWall.Length, beamBottom))
                {
                    Layer = modelBase.GetLayer("PC 梁虚线")
                });
            }

            //标注
            var text = DrawEx.Addtext(
                "内侧视图",
                new Point2D(pcqtWall.Length * 0.5, -600),
                ModelBase.TitleText,
                modelBase.GetLayer(XBConfig.PCText),
                modelBase.TitleStyle
            );
            var underline = new DxfLwPolyline(text.GetUnderline())
            {
                Layer = modelBase.GetLayer(XBConfig.PCText),
                ConstantWidth = 10
            };
            modelBase.AddEntity(origin, text);
            modelBase.AddEntity(origin, underline);

            // This is assigned last, so any view placed from _innerViewOrigin has to be drawn
            // after this method runs.
            _innerViewOrigin = origin;
        }
    }
}
