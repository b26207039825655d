/*
 * Builds DXF blocks for an anti-shear groove seen from the front, bottom and left. Each view is an
 * outer rectangle centred on the origin, an inner rectangle inset by SlopeWidth on every side, and
 * four lines joining matching corners to show the sloped sides. The front view uses the full
 * ExternalHeight. The bottom and left views scale it by one component of the stair's
 * BottomFaceLineDirection. Block names carry all five groove sizes, so grooves differing in any of
 * them get separate names, and the view suffix separates the three views of one groove.
 */
using System;
using solraLor.XB.App.StairModeling;
using solraLor.XB.DB;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;

namespace solraLor.XB.App.Drawing
{
    public static class AntiShearGrooveExtensions
    {
        public static string GetBlockName(this AntiShearGroove groove)
        {
            return $"{groove.Name}-{groove.ExternalWidth}-{groove.ExternalHeight}-{groove.Depth}-{groove.SlopeWidth}";
        }
        /// <summary>
        /// 绘制正视图
        /// </summary>
        /// <param name="groove"></param>
        /// <returns></returns>
        public static DxfBlock DrawFront(this AntiShearGroove groove)
        {
            DxfBlock blockDefinition = new DxfBlock(groove.GetBlockName() + "-Front");

            // Example: ExternalWidth 100 and ExternalHeight 60 give corners (-50,-30) and (50,30).
            var rentangle1 = DrawEx.GetRentangle(new Point2D(-groove.ExternalWidth * 0.5, -groove.ExternalHeight * 0.5),
                new Point2D(groove.ExternalWidth * 0.5, groove.ExternalHeight * 0.5));
            blockDefinition.Entities.Add(rentangle1);

            // With SlopeWidth 10 the inner corners are (-40,-20) and (40,20). A SlopeWidth above
            // half the width or height makes the inner corners cross past each other.
            var rentangle2 = DrawEx.GetRentangle(new Point2D(-groove.ExternalWidth * 0.5 + groove.SlopeWidth, -groove.ExternalHeight * 0.5 + groove.SlopeWidth),
               new Point2D(groove.ExternalWidth * 0.5 - groove.SlopeWidth, groove.ExternalHeight * 0.5 - groove.SlopeWidth));
            blockDefinition.Entities.Add(rentangle2);

            //for rendering
            blockDefinition.Entities.Add(new DxfLine(new Point2D(-groove.ExternalWidth * 0.5, -groove.ExternalHeight * 0.5),
               new Point2D(-groove.ExternalWidth * 0.5 + groove.SlopeWidth, -groove.ExternalHeight * 0.5 + groove.SlopeWidth)));
            // Together with the line above, each of the four lines runs from an outer corner to
            // the matching inner corner, for example (50,-30) to (40,-20).
            blockDefinition.Entities.Add(new DxfLine(new Point2D(groove.ExternalWidth * 0.5, -groove.ExternalHeight * 0.5),
                new Point2D(groove.ExternalWidth * 0.5 - groove.SlopeWidth, -groove.ExternalHeight * 0.5 + groove.SlopeWidth)));
            blockDefinition.Entities.Add(new DxfLine(new Point2D(-groove.ExternalWidth * 0.5, groove.ExternalHeight * 0.5),
                new Point2D(-groove.ExternalWidth * 0.5 + groove.SlopeWidth, groove.ExternalHeight * 0.5 - groove.SlopeWidth)));
            blockDefinition.Entities.Add(new DxfLine(new Point2D(groove.ExternalWidth * 0.5, groove.ExternalHeight * 0.5),
              new Point2D(groove.ExternalWidth * 0.5 - groove.SlopeWidth, groove.ExternalHeight * 0.5 - groove.SlopeWidth)));
            return blockDefinition;
        }

        /// <summary>
        /// 绘制下视图
        /// </summary>
        /// <param name="groove"></param>
        /// <param name="pcstair"></param>
        /// <returns></returns>
        public static DxfBlock DrawBottom(this AntiShearGroove groove, PCStair pcstair)
        {
            // height is half the projected height. With ExternalHeight 60 and a direction X of 0.8
            // it is 24, so the rectangle spans y -24..24. Math.Abs stops a negative component from
            // flipping the rectangle, and a zero component collapses the outer rectangle to a
            // line.
            var height = groove.ExternalHeight * Math.Abs(pcstair.BottomFaceLineDirection.X) * 0.5;
            DxfBlock blockDefinition = new DxfBlock(groove.GetBlockName() + "-Bottom");

            var rentangle1 = DrawEx.GetRentangle(new Point2D(-groove.ExternalWidth * 0.5, -height), new Point2D(groove.ExternalWidth * 0.5, height));
            blockDefinition.Entities.Add(rentangle1);

            // The inset stays the unscaled SlopeWidth, so only the rectangle heights are
            // foreshortened, not the slope band.
            var rentangle2 = DrawEx.GetRentangle(new Point2D(-groove.ExternalWidth * 0.5 + groove.SlopeWidth, -height + groove.SlopeWidth),
                new Point2D(groove.ExternalWidth * 0.5 - groove.SlopeWidth, height - groove.SlopeWidth));
            blockDefinition.Entities.Add(rentangle2);

            //for rendering
            blockDefinition.Entities.Add(new DxfLine(new Point2D(-groove.ExternalWidth * 0.5, -height), new Point2D(-groove.ExternalWidth * 0.5 + groove.SlopeWidth, -height + groove.SlopeWidth)));
            blockDefinition.Entities.Add(new DxfLine(new Point2D(groove.ExternalWidth * 0.5, -height), new Point2D(groove.ExternalWidth * 0.5 - groove.SlopeWidth, -height + groove.SlopeWidth)));
            blockDefinition.Entities.Add(new DxfLine(new Point2D(-groove.ExternalWidth * 0.5, height), new Point2D(-groove.ExternalWidth * 0.5 + groove.SlopeWidth, height - groove.SlopeWidth)));
            blockDefinition.Entities.Add(new DxfLine(new Point2D(groove.ExternalWidth * 0.5, height), new Point2D(groove.ExternalWidth * 0.5 - groove.SlopeWidth, height - groove.SlopeWidth)));
            return blockDefinition;
        }

        /// <summary>
        /// 绘制左视图
        /// </summary>
        /// <param name="groove"></param>
        /// <param name="pcstair"></param>
        /// <returns></returns>
        public static DxfBlock DrawLeft(this AntiShearGroove groove, PCStair pcstair)
        {
            // This matches the bottom view but scales by the Y component. For a direction of (0.8,
            // 0.6) and ExternalHeight 60, the half-height here is 18, against 24 in the bottom
            // view.
            var height = groove.ExternalHeight * Math.Abs(pcstair.BottomFaceLineDirection.Y) * 0.5;
            DxfBlock blockDefinition = new DxfBlock(groove.GetBlockName() + "-Left");

            var rentangle1 = DrawEx.GetRentangle(new Point2D(-groove.ExternalWidth * 0.5, -height), new Point2D(groove.ExternalWidth * 0.5, height));
            blockDefinition.Entities.Add(rentangle1);

            var rentangle2 = DrawEx.GetRentangle(new Point2D(-groove.ExternalWidth * 0.5 + groove.SlopeWidth, -height + groove.SlopeWidth),
                new Point2D(groove.ExternalWidth * 0.5 - groove.SlopeWidth, height - groove.SlopeWidth));
            blockDefinition.Entities.Add(rentangle2);

            //for rendering
            blockDefinition.Entities.Add(new DxfLine(new Point2D(-groove.ExternalWidth * 0.5, -height), new Point2D(-groove.ExternalWidth * 0.5 + groove.SlopeWidth, -height + groove.SlopeWidth)));
            blockDefinition.Entities.Add(new DxfLine(new Point2D(groove.ExternalWidth * 0.5, -height), new Point2D(groove.ExternalWidth * 0.5 - groove.SlopeWidth, -height + groove.SlopeWidth)));
            blockDefinition.Entities.Add(new DxfLine(new Point2D(-groove.ExternalWidth * 0.5, height), new Point2D(-groove.ExternalWidth * 0.5 + groove.SlopeWidth, height - groove.SlopeWidth)));
            blockDefinition.Entities.Add(new DxfLine(new Point2D(groove.ExternalWidth * 0.5, height), new Point2D(groove.ExternalWidth * 0.5 - groove.SlopeWidth, height - groove.SlopeWidth)));
            return blockDefinition;
        }

    }
}
