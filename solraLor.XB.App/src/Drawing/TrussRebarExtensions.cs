/*
 * Builds DXF blocks that draw a truss rebar from three sides, and computes a weighted total of its
 * bar lengths. Every block is named from the same dimension-based key plus a view suffix. The top
 * view is made of three straight bars and two mirrored zigzags that come from Vertices. The front
 * view outlines the top and bottom bars and traces the wavy diagonal bar as one closed polyline of
 * lines and bulged arcs. The side view places circles for each bar section and joins the diagonal
 * ends with offset lines and an arc. GetQuality looks up per-diameter factors in
 * XBConfig.RebarQuality, so every diameter used must be a key there.
 */
using System;
using System.Linq;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;

namespace solraLor.XB.App.Drawing
{
    public static class TrussRebarExtensions
    {
        /// <summary>
        /// The key combines the name and three dimensions, so two trusses that match on all four
        /// fields get the same block name. The draw methods add "-Top", "-Front" or "-Side" to it.
        /// </summary>
        public static string GetBlockName(this DB.TrussRebar trussRebar)
        {
            return $"{trussRebar.Name}-{trussRebar.Length}-{trussRebar.Width}-{trussRebar.Height}";
        }

        /// <summary>
        /// Draws the plan view centred on the origin, with X along the length and Y across the
        /// width.
        /// </summary>
        public static DxfBlock DrawTop(this DB.TrussRebar trussRebar)
        {
            DxfBlock block = new DxfBlock(trussRebar.GetBlockName() + "-Top");

            Vector2D vX = Vector2D.XAxis;
            Vector2D vY = Vector2D.YAxis;

            // The three bars lie at Y = +Width/2, 0 and −Width/2, and each spans X from −Length/2
            // to +Length/2.
            DxfLine start = new DxfLine
            {
                Start = Point3D.Zero - (Vector3D)vX * (double)trussRebar.Length / 2 + (Vector3D)vY * (double)trussRebar.Width / 2,
                End = Point3D.Zero + (Vector3D)vX * (double)trussRebar.Length / 2 + (Vector3D)vY * (double)trussRebar.Width / 2
            };
            DxfLine top = new DxfLine
            {
                Start = Point3D.Zero - (Vector3D)vX * (double)trussRebar.Length / 2,
                End = Point3D.Zero + (Vector3D)vX * (double)trussRebar.Length / 2
            };
            DxfLine end = new DxfLine
            {
                Start = Point3D.Zero - (Vector3D)vX * (double)trussRebar.Length / 2 - (Vector3D)vY * (double)trussRebar.Width / 2,
                End = Point3D.Zero + (Vector3D)vX * (double)trussRebar.Length / 2 - (Vector3D)vY * (double)trussRebar.Width / 2
            };
            // The two open polylines are the diagonal bars seen from above. Their zigzags are
            // mirror images, and both touch the outer bars at each turn.
            var pts = Vertices(trussRebar);
            DxfLwPolyline seq = new DxfLwPolyline();
            seq.Vertices.AddRange(pts[0]);
            seq.Closed = false;
            DxfLwPolyline seq2 = new DxfLwPolyline();
            seq2.Vertices.AddRange(pts[1]);
            seq2.Closed = false;
            block.Entities.Add(start);
            block.Entities.Add(top);
            block.Entities.Add(end);
            block.Entities.Add(seq);
            block.Entities.Add(seq2);

            return block;
        }

        public static double GetQuality(this DB.TrussRebar trussRebar)
        {
            // Every length is multiplied by 0.001 before it is weighted.
            double k = 0.001;
            // The bottom diameter counts twice and the top diameter once, which matches the two
            // bottom bars and one top bar drawn in DrawSide.
            double quality = XBConfig.RebarQuality[trussRebar.BottomDiameter] * trussRebar.Length * k * 2 +
                XBConfig.RebarQuality[trussRebar.TopDiameter] * trussRebar.Length * k;
            // Each diagonal segment covers half the wave length along the truss, half the width
            // across it, and the full height. For example, WaveLength 200, Width 80 and Height 70
            // give L = sqrt(100² + 40² + 70²) ≈ 128.45.
            int Dx = (int)trussRebar.WaveLength / 2; 
            double Dy = 0.5 * trussRebar.Width;
            double L = System.Math.Sqrt(Dx * Dx + Dy * Dy + trussRebar.Height * trussRebar.Height);
            // Length / Dx is the number of diagonal segments in one bar. The factor 2 accounts
            // for the two diagonal bars.
            quality += XBConfig.RebarQuality[trussRebar.ObliqueDiameter] * (trussRebar.Length / Dx) * L * 2 * k;
            return quality;
        }

        /// <summary>
        /// Draws the elevation with X along the length and Y up, starting from a baseline at Y = 0.
        /// </summary>
        public static DxfBlock DrawFront(this DB.TrussRebar trussRebar)
        {
            DxfBlock block = new DxfBlock(trussRebar.GetBlockName() + "-Front");
            var vY = Vector2D.YAxis;
            var vX = Vector2D.XAxis;
            var o = Point2D.Zero;

            // The bottom bar is a closed rectangle BottomDiameter tall, sitting on Y = 0.
            Point2D[] square = {
                o+vX*((double)trussRebar.Length/2)+vY*trussRebar.BottomDiameter,
                o+vX*((double)trussRebar.Length/2),
                o-vX*((double)trussRebar.Length/2),
                o-vX*((double)trussRebar.Length/2)+vY*trussRebar.BottomDiameter
            };
            DxfLwPolyline seq0 = new DxfLwPolyline();
            seq0.Vertices.AddRange(square);
            seq0.Closed = true;

            // The top bar is a closed rectangle whose upper edge is at Height, reaching
            // TopDiameter down from it.
            Point2D[] square2 = {
                o+vX*((double)trussRebar.Length/2)+vY*trussRebar.Height,
                o+vX*((double)trussRebar.Length/2)+vY*(trussRebar.Height-trussRebar.TopDiameter),
                o-vX*((double)trussRebar.Length/2)+vY*(trussRebar.Height-trussRebar.TopDiameter),
                o-vX*((double)trussRebar.Length/2)+vY*trussRebar.Height
            };
            DxfLwPolyline seq1 = new DxfLwPolyline();
            seq1.Vertices.AddRange(square2);
            seq1.Closed = true;

            DxfLwPolyline seq2 = new DxfLwPolyline();
            seq2.Closed = true;
            // Bends on the bar centreline have radius r = WaveLength/10. The bottom and top bend
            // centres are WaveLength/2 apart across and ObliqueHeight − 2r apart up. Atan gives
            // the slope of the line between the centres, and asin(2r/d) turns it into the straight
            // leg tangent to both bends. Example: WaveLength 200 and ObliqueHeight 100 give
            // atan(60/100) + asin(40/116.6) ≈ 0.540 + 0.350 ≈ 0.890 rad. The same angle is the arc
            // swept at each bend.
            double angle = System.Math.Atan(((double)trussRebar.ObliqueHeight - (double)trussRebar.WaveLength / 10 * 2) / ((double)trussRebar.WaveLength / 2))
                + System.Math.Asin((double)trussRebar.WaveLength / 10 * 2 / System.Math.Sqrt(System.Math.Pow((double)trussRebar.WaveLength / 2, 2) + System.Math.Pow(trussRebar.ObliqueHeight - (double)trussRebar.WaveLength / 10 * 2, 2)));
            // These are the chord components of an arc that turns from horizontal through the
            // given angle. X is R·sin(angle) and Y reduces to R·(1 − cos(angle)). The in pair uses
            // the inner edge radius r − ObliqueDiameter/2, and the out pair uses the outer edge
            // radius r + ObliqueDiameter/2.
            double inX = ((double)trussRebar.WaveLength / 10 - (double)trussRebar.ObliqueDiameter / 2) * System.Math.Sin(angle);
            double inY = ((double)trussRebar.WaveLength / 10 - (double)trussRebar.ObliqueDiameter / 2) - (inX / System.Math.Tan(angle));
            double outX = ((double)trussRebar.WaveLength / 10 + (double)trussRebar.ObliqueDiameter / 2) * System.Math.Sin(angle);
            double outY = ((double)trussRebar.WaveLength / 10 + (double)trussRebar.ObliqueDiameter / 2) - (outX / System.Math.Tan(angle));
            // The straight leg takes up whatever the two arcs leave of a half wave, so outX + dx +
            // inX = WaveLength/2 and outY + dy + inY = ObliqueHeight. Example: angle 0.890 and
            // ObliqueDiameter 8 give inX ≈ 12.4 and outX ≈ 18.7, so dx ≈ 68.9 and dy ≈ 85.2. Their
            // ratio matches tan(angle).
            double dx = (double)trussRebar.WaveLength / 2 - inX - outX;
            double dy = (double)trussRebar.ObliqueHeight - inY - outY;
            DxfLwPolyline.VertexCollection startV = new DxfLwPolyline.VertexCollection();
            DxfLwPolyline.VertexCollection waveV = new DxfLwPolyline.VertexCollection();
            DxfLwPolyline.VertexCollection endV = new DxfLwPolyline.VertexCollection();
            // waveV is the lower edge of one rising half wave. It starts at the left end on Y = 0,
            // follows the outer-radius bottom arc and the straight leg, then ends at the apex
            // after the inner-radius top arc.
            Point2D p2 = o - vX * (double)trussRebar.Length / 2;
            waveV.Add(new DxfLwPolyline.Vertex(p2, DxfVertex2D.GetBulgeFromIncludedAngle(angle)));
            p2 += new Vector2D(outX, outY);
            waveV.Add((p2));
            p2 += new Vector2D(dx, dy);
            waveV.Add(new DxfLwPolyline.Vertex(p2, -DxfVertex2D.GetBulgeFromIncludedAngle(angle)));
            p2 += new Vector2D(inX, inY);
            waveV.Add(new DxfLwPolyline.Vertex(p2, -DxfVertex2D.GetBulgeFromIncludedAngle(angle)));
            // endV continues from the apex as the mirror image, going over the crest and down the
            // leg to the outer arc. It ends back on Y = 0 one full WaveLength from the start.
            p2 += new Vector2D(inX, -inY);
            endV.Add((p2));
            p2 += new Vector2D(dx, -dy);
            endV.Add(new DxfLwPolyline.Vertex(p2, DxfVertex2D.GetBulgeFromIncludedAngle(angle)));
            p2 += new Vector2D(outX, -outY);
            endV.Add((p2));
            DxfLwPolyline.VertexCollection startV2 = new DxfLwPolyline.VertexCollection();
            DxfLwPolyline.VertexCollection waveV2 = new DxfLwPolyline.VertexCollection();
            DxfLwPolyline.VertexCollection endV2 = new DxfLwPolyline.VertexCollection();
            // The upper edge of the bar starts ObliqueDiameter higher and is built from the same
            // pieces. Here the bottom bends use the inner radius and the top bends use the outer
            // radius.
            Point2D p3 = o - vX * (double)trussRebar.Length / 2 + new Vector2D(0, trussRebar.ObliqueDiameter);
            waveV2.Add((p3));
            p3 += new Vector2D(inX, inY);
            waveV2.Add(new DxfLwPolyline.Vertex(p3, DxfVertex2D.GetBulgeFromIncludedAngle(-angle)));
            p3 += new Vector2D(dx, dy);
            waveV2.Add((p3));
            p3 += new Vector2D(outX, outY);
            waveV2.Add(new DxfLwPolyline.Vertex(p3, DxfVertex2D.GetBulgeFromIncludedAngle(angle)));
            p3 += new Vector2D(outX, -outY);
            endV2.Add(new DxfLwPolyline.Vertex(p3, DxfVertex2D.GetBulgeFromIncludedAngle(angle)));
            p3 += new Vector2D(dx, -dy);
            endV2.Add((p3));
            p3 += new Vector2D(inX, -inY);
            endV2.Add(new DxfLwPolyline.Vertex(p3, DxfVertex2D.GetBulgeFromIncludedAngle(-angle)));
            // The loop runs once per half wave. Example: Length 1000 and WaveLength 200 give 1000
            // / 100 = 10 passes, which alternate five rising and five falling copies.
            for (int i = 0; i < ((int)trussRebar.Length / ((int)trussRebar.WaveLength / 2)); i++)
            {
                if (i % 2 == 0 )
                {
                    startV.AddRange(waveV.Select(x => new DxfLwPolyline.Vertex(x.Position + new Vector2D((int)trussRebar.WaveLength / 2 * i, 0), x.Bulge)));
                    startV2.AddRange(waveV2.Select(x => new DxfLwPolyline.Vertex(x.Position + new Vector2D((int)trussRebar.WaveLength / 2 * i, 0), x.Bulge)));
                }
                else
                {
                    // endV already sits half a wave to the right of waveV. Shifting it by the
                    // previous pass's offset (i − 1) therefore puts it directly after that rising
                    // copy.
                    startV.AddRange(endV.Select(x => new DxfLwPolyline.Vertex(x.Position + new Vector2D((int)trussRebar.WaveLength / 2 * (i-1), 0), x.Bulge)));
                    startV2.AddRange(endV2.Select(x => new DxfLwPolyline.Vertex(x.Position + new Vector2D((int)trussRebar.WaveLength / 2 * (i - 1), 0), x.Bulge)));
                }
            }
            // The upper edge is reversed and then appended after the lower edge, so the closed
            // polyline runs right along the bottom and back left along the top.
            startV2.Reverse();

            seq2.Vertices.AddRange(startV);
            seq2.Vertices.AddRange(startV2);

            block.Entities.Add(seq0);
            block.Entities.Add(seq1);
            block.Entities.Add(seq2);

            return block;
        }

        /// <summary>
        /// Draws the cross-section with X across the width and Y up. Each bar appears as a circle,
        /// and the diagonal bars as bands rising toward the top bar.
        /// </summary>
        public static DxfBlock DrawSide(this DB.TrussRebar trussRebar)
        {
            DxfBlock block = new DxfBlock(trussRebar.GetBlockName() + "-Side");

            // The top circle touches Y = Height from below. The bottom circles sit on Y = 0 and
            // touch the outer edges at X = ±Width/2.
            DxfCircle top = new DxfCircle(new Point2D(0, trussRebar.Height - (double)trussRebar.TopDiameter / 2), (double)trussRebar.TopDiameter / 2);
            DxfCircle biasL = new DxfCircle(new Point2D(-(double)trussRebar.Width / 2 + (double)trussRebar.BottomDiameter / 2, (double)trussRebar.BottomDiameter / 2), (double)trussRebar.BottomDiameter / 2);
            DxfCircle biasR = new DxfCircle(new Point2D((double)trussRebar.Width / 2 - (double)trussRebar.BottomDiameter / 2, (double)trussRebar.BottomDiameter / 2), (double)trussRebar.BottomDiameter / 2);
            // 2·√(R1·R2) is the horizontal distance between the centres of two touching circles
            // that lie under the same line. It places the diagonal's upper centre beside the top
            // bar, both touching Y = Height. Example: TopDiameter 10 and ObliqueDiameter 6 give
            // 2·√15 ≈ 7.75.
            double biasHeight = 2 * System.Math.Sqrt((double)trussRebar.TopDiameter / 2 * (double)trussRebar.ObliqueDiameter / 2);
            // The diagonal's lower circle touches the inner side of each bottom bar. Example:
            // Width 80, BottomDiameter 10 and ObliqueDiameter 6 give 40 − 10 − 3 = 27.
            double biasWidth = (double)trussRebar.Width / 2 - (double)trussRebar.BottomDiameter - (double)trussRebar.ObliqueDiameter / 2;
            double topHeight = (double)trussRebar.Height - (double)trussRebar.ObliqueDiameter / 2;
            double bottomHeight = (double)trussRebar.ObliqueDiameter / 2;
            DxfCircle biasInL = new DxfCircle(new Point2D(-biasWidth, bottomHeight), (double)trussRebar.ObliqueDiameter / 2);
            DxfCircle biasInR = new DxfCircle(new Point2D(biasWidth, bottomHeight), (double)trussRebar.ObliqueDiameter / 2);

            // Turning the bar direction by −90° and scaling it to ObliqueDiameter/2 gives the
            // offset to the band's two side lines.
            Vector2D biasInDirectionR = new Vector2D(biasHeight - biasWidth, topHeight - bottomHeight);
            biasInDirectionR.Normalize();
            Vector2D biasInOffsetR = Vector2D.FromAngle(biasInDirectionR.GetAngle() - System.Math.PI / 2);
            biasInOffsetR.Normalize();
            biasInOffsetR *= (double)trussRebar.ObliqueDiameter / 2;
            DxfLine biasInTopR = new DxfLine(new Point2D(biasWidth, bottomHeight) + biasInOffsetR, new Point2D(biasHeight, topHeight) + biasInOffsetR);
            DxfLine biasInBottomR = new DxfLine(new Point2D(biasWidth, bottomHeight) - biasInOffsetR, new Point2D(biasHeight, topHeight) - biasInOffsetR);
            // The half circle runs from the offset angle through the bar direction, so it caps the
            // upper end. The lower end is already covered by biasInR.
            DxfArc biasInCenterR = new DxfArc(new Point3D(biasHeight, topHeight, 0), (double)trussRebar.ObliqueDiameter / 2, biasInOffsetR.GetAngle(), biasInOffsetR.GetAngle() + System.Math.PI);

            // The left band mirrors the right one in X, so its direction has the opposite X part.
            Vector2D biasInDirectionL = new Vector2D(biasWidth - biasHeight, topHeight - bottomHeight);
            biasInDirectionL.Normalize();
            Vector2D biasInOffsetL = Vector2D.FromAngle(biasInDirectionL.GetAngle() - System.Math.PI / 2);
            biasInOffsetL.Normalize();
            biasInOffsetL *= (double)trussRebar.ObliqueDiameter / 2;
            DxfLine biasInTopL = new DxfLine(new Point2D(-biasWidth, bottomHeight) + biasInOffsetL, new Point2D(-biasHeight, topHeight) + biasInOffsetL);
            DxfLine biasInBottomL = new DxfLine(new Point2D(-biasWidth, bottomHeight) - biasInOffsetL, new Point2D(-biasHeight, topHeight) - biasInOffsetL);
            DxfArc biasInCenterL = new DxfArc(new Point3D(-biasHeight, topHeight, 0), (double)trussRebar.ObliqueDiameter / 2, biasInOffsetL.GetAngle(), biasInOffsetL.GetAngle() + System.Math.PI);
            block.Entities.Add(top);
            block.Entities.Add(biasL);
            block.Entities.Add(biasR);
            block.Entities.Add(biasInL);
            block.Entities.Add(biasInR);
            block.Entities.Add(biasInTopR);
            block.Entities.Add(biasInBottomR);
            block.Entities.Add(biasInCenterR);
            block.Entities.Add(biasInTopL);
            block.Entities.Add(biasInBottomL);
            block.Entities.Add(biasInCenterL);
            return block;
        }

        /// <summary>
        /// Returns the two zigzag polylines for DrawTop. Index 0 starts at the +Width/2 edge and
        /// index 1 at the −Width/2 edge, and both start at X = −Length/2.
        /// </summary>
        private static Point2D[][] Vertices(DB.TrussRebar trussRebar)
        {
            // Example: Length 1100 and WaveLength 200 give five full waves and a remainder of 100.
            int outLength = (int)trussRebar.Length / (int)trussRebar.WaveLength;
            int innerLength = (int)trussRebar.Length % (int)trussRebar.WaveLength;

            Point2D[][] verticess = new Point2D[2][];

            Vector2D vX = Vector2D.XAxis;
            Vector2D vY = Vector2D.YAxis;

            vX.Normalize();
            vY.Normalize();

            // Each step moves half a wave along X and the full width across it. vX2 goes toward +Y
            // and vX1 toward −Y.
            Vector2D vX2 = new Vector2D(vX * (double)trussRebar.WaveLength / 2 + vY * (double)trussRebar.Width / 2);
            Vector2D vX1 = new Vector2D(vX * (double)trussRebar.WaveLength / 2 - vY * (double)trussRebar.Width / 2);

            Point2D work1 = Point2D.Zero - vX * (double)trussRebar.Length / 2 + vY * (double)trussRebar.Width / 2;
            Point2D work2 = Point2D.Zero - vX * (double)trussRebar.Length / 2 - vY * (double)trussRebar.Width / 2;

            Point2D[] vertices1 = new Point2D[outLength * 2 + 1];
            Point2D[] vertices2 = new Point2D[outLength * 2 + 1];

            // Each full wave adds two points after the start point. A remainder adds one more
            // slot, so the 1100 example needs 12 points.
            if (innerLength > 0)
            {
                vertices1 = new Point2D[outLength * 2 + 2];
                vertices2 = new Point2D[outLength * 2 + 2];
            }

            vertices1[0] = work1;
            vertices2[0] = work2;
            // The two chains take opposite steps, so they cross at each quarter wave and together
            // form a mirrored lattice.
            for (int i = 0; i < outLength; i++)
            {
                work1 += vX1;
                vertices1[i * 2 + 1] = work1;
                work1 += vX2;
                vertices1[(i * 2 + 2)] = work1;

                work2 += vX2;
                vertices2[(i * 2 + 1)] = work2;
                work2 += vX1;
                vertices2[(i * 2 + 2)] = work2;

                // On the last wave, a remainder adds one more half-wave step to each chain. In the
                // 1100 example, the chains end at X = −550 + 1000 + 100 = 550.
                if (i == outLength - 1 && innerLength > 0)
                {
                    work1 += vX1;
                    vertices1[(i * 2 + 3)] = work1;
                    work2 += vX2;
                    vertices2[(i * 2 + 3)] = work2;
                }
            }
            verticess[0] = vertices1;
            verticess[1] = vertices2;
            return verticess;
        }
    }
}
