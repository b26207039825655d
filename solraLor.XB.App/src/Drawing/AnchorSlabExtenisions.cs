/*
 * Builds two fixed-size front-view blocks for an anchor slab, a left and a mirrored right outline,
 * each one closed polyline. The slab supplies only the block name, which GetBlockName forms and
 * each method extends with a view suffix.
 */
using System;
using System.Collections.Generic;
using solraLor.XB.DB;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;

namespace solraLor.XB.App.Drawing
{
    public static class AnchorSlabExtenisions
    {
        public static string GetBlockName(this AnchorSlab anchorSlab)
        {
            return $"{anchorSlab.Name}-{anchorSlab.OutDiameter}";
        }

        public static DxfBlock DrawFrontLeft(this AnchorSlab anchorSlab)
        {
            // With dy 45 and thickness 18, lineOffset is 13.5, so the 18-high tab spans
            // 13.5..31.5, centred on the 45-high plate.
            int dx = 4; int dy = 45; int thickness = 18; double lineOffset = (dy - thickness) / 2d;
            var block = new DxfBlock(anchorSlab.GetBlockName() + "-FrontLeft");
            DxfLwPolyline line = new DxfLwPolyline();
            var v90 = new Vector2D(1, 0); var v0 = new Vector2D(0, 1); v90.Normalize(); v0.Normalize();
            // The outline is a 4-wide plate at x 0..4 with the tab at x 4..8, so the origin lies
            // on the plate's outer face.
            Point2D[] boundPoints = new Point2D[]
            {
               new Point2D(0, dy/2d), new Point2D(0, dy),new Point2D(dx,dy), new Point2D(dx, lineOffset+thickness), new Point2D(2*dx,lineOffset+thickness),
               new Point2D(2*dx, lineOffset), new Point2D(dx, lineOffset), new Point2D(dx,0),new Point2D(0,0)
            };
            for (int i = 0; i < boundPoints.Length; i++)
            {
                // Shifting by 22.5 centres the outline on y = 0. Indexing the array changes each
                // Point2D in place.
                boundPoints[i].Y -= dy / 2d;
            }

            line.Vertices.AddRange(boundPoints);
            line.Closed = true;
            block.Entities.Add(line);
            return block;
        }
        public static DxfBlock DrawFrontRight(this AnchorSlab anchorSlab)
        {
            int dx = 4; int dy = 45; int thickness = 18; double lineOffset = (dy - thickness) / 2d;
            var block = new DxfBlock(anchorSlab.GetBlockName() + "-FrontRight");
            DxfLwPolyline line = new DxfLwPolyline();
            var v90 = new Vector2D(1, 0); var v0 = new Vector2D(0, 1); v90.Normalize(); v0.Normalize();
            Point2D[] boundPoints = new Point2D[]
            {
               new Point2D(0, dy/2d), new Point2D(0, dy/2d+thickness/2d), new Point2D(dx,dy/2d+thickness/2d),new Point2D(dx,dy),new Point2D(2*dx,dy),
               new Point2D(2*dx, 0), new Point2D(dx,0), new Point2D(dx, lineOffset),new Point2D(0,lineOffset)
            };
            for (int i = 0; i < boundPoints.Length; i++)
            {
                boundPoints[i].Y -= dy / 2d;
                // Subtracting 2*dx = 8 moves the tab to x -8..-4 and the plate to -4..0, so the
                // plate's outer face again sits at x = 0.
                boundPoints[i].X -= 2 * dx;
            }

            line.Vertices.AddRange(boundPoints);
            line.Closed = true;
            block.Entities.Add(line);
            return block;
        }
    }
}
