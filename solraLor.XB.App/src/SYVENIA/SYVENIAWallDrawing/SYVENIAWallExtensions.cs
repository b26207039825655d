/*
 * Extension methods that turn the wall model into 2D DXF drawing content: cached element blocks,
 * outline vertex lists for the front, side, top and outer-slab views, chains of aligned dimensions
 * for each view and section, and enlarged detail panels. Init registers every element block by
 * name in the ModelBase, and GetAntiShearGrooveDetails only looks its block up, so Init has to run
 * first. Outline builders go through Clipper with integer points and return the leftmost resulting
 * polygon. Dimension builders collect a coordinate list, frame it with the wall ends or bar
 * extensions, and emit one aligned dimension per consecutive pair, every one on the PCDim layer.
 * The Transform helpers at the end map model points into each view's 2D plane by permuting and
 * mirroring axes and then dropping Z.
 */
using ClipperLib;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using solraLor.XB.Utilities.Extension;
using WW.Cad.Model.Entities;
using WW.Math;
using WW.Cad.Model.Tables;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallDrawing
{
    /// <summary>
    /// Every member is a static extension method and none keeps state, so each result depends only
    /// on the wall, the ModelBase passed in and, for the detail methods, an origin point.
    /// </summary>
    public static class SYVENIAWallExtensions
    {
        /// <summary>
        /// Registers view blocks for each straight rebar, hoop rebar, sleeve and anti-shear groove
        /// in modelBase.Model.Blocks. Each block is keyed by the element's GetBlockName() plus a
        /// view suffix, and a view is drawn only when GetBlock finds no block of that name.
        /// Elements sharing a block name therefore reuse the first drawing, and a second call adds
        /// nothing, as long as each Draw method names its block with the same name and suffix used
        /// for the lookup here.
        /// </summary>
        public static void Init(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase)
        {
            // Straight bars get four blocks: top with arc, side, side with hook and front. The
            // suffix strings act as lookup keys, so if one here stopped matching the name its Draw
            // method gives the block, every call would draw and add that block again.
            foreach (var straightRebar in syveniaWall.StraightRebars)
            {
                var blockname = straightRebar.GetBlockName() + "-TopWithArc";
                var block = modelBase.GetBlock(blockname);
                if (block == null)
                {
                    block = straightRebar.DrawTopWithArc();
                    modelBase.Model.Blocks.Add(block);
                }

                blockname = straightRebar.GetBlockName() + "-Side";
                block = modelBase.GetBlock(blockname);
                if (block == null)
                {
                    block = straightRebar.DrawSide();
                    modelBase.Model.Blocks.Add(block);
                }

                blockname = straightRebar.GetBlockName() + "-SideWidthHook";
                block = modelBase.GetBlock(blockname);
                if (block == null)
                {
                    block = straightRebar.DrawSideWithHook();
                    modelBase.Model.Blocks.Add(block);
                }

                blockname = straightRebar.GetBlockName() + "-Front";
                block = modelBase.GetBlock(blockname);
                if (block == null)
                {
                    block = straightRebar.DrawFront();
                    modelBase.Model.Blocks.Add(block);
                }
            }
            // Hoop bars get four blocks: normal without hook, front, top section and top.
            foreach (var hoopRebar in syveniaWall.HoopRebars)
            {
                var blockname = hoopRebar.GetBlockName() + "-NormalWithoutHook";
                var block = modelBase.GetBlock(blockname);
                if (block == null)
                {
                    block = hoopRebar.DrawNormalWithoutHook();
                    modelBase.Model.Blocks.Add(block);
                }

                blockname = hoopRebar.GetBlockName() + "-Front";
                block = modelBase.GetBlock(blockname);
                if (block == null)
                {
                    block = hoopRebar.DrawFront();
                    modelBase.Model.Blocks.Add(block);
                }
                blockname = hoopRebar.GetBlockName() + "-TopSection";
                block = modelBase.GetBlock(blockname);
                if (block == null)
                {
                    block = hoopRebar.DrawTopSection();
                    modelBase.Model.Blocks.Add(block);
                }
                blockname = hoopRebar.GetBlockName() + "-Top";
                block = modelBase.GetBlock(blockname);
                if (block == null)
                {
                    block = hoopRebar.DrawTop();
                    modelBase.Model.Blocks.Add(block);
                }
            }
            // Sleeves get front, top and side blocks; only the front drawing is handed the
            // ModelBase.
            foreach (var sleeve in syveniaWall.Sleeves)
            {
                var blockname = sleeve.GetBlockName() + "-Front";
                var block = modelBase.GetBlock(blockname);
                if (block == null)
                {
                    block = sleeve.DrawFront(modelBase);
                    modelBase.Model.Blocks.Add(block);
                }
                blockname = sleeve.GetBlockName() + "-Top";
                block = modelBase.GetBlock(blockname);
                if (block == null)
                {
                    block = sleeve.DrawTop();
                    modelBase.Model.Blocks.Add(block);
                }

                blockname = sleeve.GetBlockName() + "-Side";
                block = modelBase.GetBlock(blockname);
                if (block == null)
                {
                    block = sleeve.DrawSide();
                    modelBase.Model.Blocks.Add(block);
                }
            }



            // Grooves get only a front block, which GetAntiShearGrooveDetails later inserts under
            // the same name.
            foreach (var groove in syveniaWall.AntiShearGrooves)
            {
                var blockname = groove.GetBlockName() + "-Front";
                var block = modelBase.GetBlock(blockname);
                if (block == null)
                {
                    block = groove.DrawFront();
                    modelBase.Model.Blocks.Add(block);
                }
            }
        }
        /// <summary>
        /// Returns the wall's front outline as polygons of Point2D, leftmost first: a rectangle
        /// from x = 0 to Length and from y = BottomOffset to BottomOffset + Height. The (int) casts
        /// truncate any fractional part of the top edge before it becomes an IntPoint.
        /// </summary>
        public static List<List<Point2D>> GetFront(this DB.PC.SYVENIAWall syveniaWall)
        {
            var tempRectLst = new List<IntPoint>()
            {
                new IntPoint(0,syveniaWall.BottomOffset),
                new IntPoint(syveniaWall.Length,syveniaWall.BottomOffset),
                new IntPoint(syveniaWall.Length,(int)(syveniaWall.Height+syveniaWall.BottomOffset)),
                new IntPoint(0,(int)(syveniaWall.Height+syveniaWall.BottomOffset)),
            };

            // Only a subject path is added, so the difference has nothing to subtract and Execute
            // returns the rectangle itself as Clipper normalises it.
            Clipper clipperERecs = new Clipper();
            clipperERecs.AddPath(tempRectLst, PolyType.ptSubject, true);
            List<List<IntPoint>> bottomWallProfile = new List<List<IntPoint>>();
            clipperERecs.Execute(ClipType.ctDifference, bottomWallProfile);

            // Polygons are ordered by their smallest X so index 0 is the leftmost; callers such as
            // GetFrontDims take element [0], which throws if Clipper returned nothing.
            return bottomWallProfile.OrderBy(x => x.Min(y => y.X)).Select(x => x.Select(y => y.GetPoint2D()).ToList()).ToList();
        }

        /// <summary>
        /// Builds front-view dimensions that locate electrical-box entries whose host face normal
        /// points along −Y (HostfaceNormal.Y below −0.99), using front-projected positions where X
        /// runs along the wall and Y is elevation. Two name groups are handled separately. The
        /// first is split into left and right halves by X against Length / 2 and dimensioned
        /// vertically at the wall ends. The second is split into upper and lower halves by Y
        /// against mid-height and dimensioned horizontally. Both comparisons are strict, so a box
        /// exactly on a split line is in neither half.
        /// </summary>
        public static List<DxfDimension> GetFrontDims(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase)
        {
            var front = syveniaWall.GetFront()[0];

            var dims = new List<DxfDimension>();
            var bottomEisToplst = syveniaWall.ElectricalBoxs.Where(x => (x.Name == "S19凹-INS" || x.Name == "圆洞") && x.HostfaceNormal.Y < -0.99).Select(x => x.Location.TransformToFront()).ToList();
            if (bottomEisToplst.Any())
            {
                #region 左侧
                // Left-half boxes are sorted by elevation, and the highest is kept in last before
                // the wall bottom and top are added as chain ends. Example: BottomOffset 20,
                // Height 2800 and boxes at Y 800 and 1500 give vertical dimensions 20–800,
                // 800–1500 and 1500–2820 at x = 0, offset by −(HRebar_LeftExtendedLength + 100).
                var IsToplst = bottomEisToplst.Where(x => x.X < syveniaWall.Length * 0.5).Select(x => x).OrderBy(x => x.Y).ToList();

                if (IsToplst.Any())
                {
                    var last = IsToplst.Last();

                    IsToplst.Insert(0, new Point3D(0, syveniaWall.BottomOffset, 0));
                    IsToplst.Add(new Point3D(0, syveniaWall.BottomOffset + syveniaWall.Height, 0));

                    for (int i = 0; i < IsToplst.Count - 1; i++)
                    {
                        dims.Add(DrawEx.AlignedDimension(new Point2D(0, IsToplst[i].Y),
                            new Point2D(0, IsToplst[i + 1].Y), -(syveniaWall.HRebar_LeftExtendedLength + 100), modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    }
                    // One horizontal dimension ties the highest left box back to the left wall end
                    // at its own elevation, from x = 0 to the box's X.
                    dims.Add(DrawEx.AlignedDimension(new Point2D(0, last.Y),
    new Point2D(last.X, last.Y), -150, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }

                // Right-half boxes use the same chain at x = Length with offset
                // HRebar_RightExtendedLength + 150. The X = 0 of the inserted end points is never
                // read; only their Y is.
                var noTopLst = bottomEisToplst.Where(x => x.X > syveniaWall.Length * 0.5).Select(x => x).OrderBy(x => x.Y).ToList();

                if (noTopLst.Any())
                {
                    var last = noTopLst.Last();

                    noTopLst.Insert(0, new Point3D(0, syveniaWall.BottomOffset, 0));
                    noTopLst.Add(new Point3D(0, syveniaWall.BottomOffset + syveniaWall.Height, 0));
                    for (int i = 0; i < noTopLst.Count - 1; i++)
                    {
                        dims.Add(DrawEx.AlignedDimension(new Point2D(syveniaWall.Length, noTopLst[i].Y),
                            new Point2D(syveniaWall.Length, noTopLst[i + 1].Y), syveniaWall.HRebar_RightExtendedLength + 150, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    }
                    dims.Add(DrawEx.AlignedDimension(new Point2D(syveniaWall.Length, last.Y),
    new Point2D(last.X, last.Y), -150, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

                }
                #endregion

            }
            // The second group uses two other names with the same −Y facing filter.
            var topEisToplst = syveniaWall.ElectricalBoxs.Where(x => (x.Name == "S32凹" || x.Name == "S31凹-INS") && x.HostfaceNormal.Y < -0.99).Select(x => x.Location.TransformToFront()).ToList();
            if (topEisToplst.Any())
            {

                // Upper-half boxes are sorted along the wall and chained horizontally from x = 0
                // to Length at LevelHeight, offset 300. Example: Length 3000 and boxes at X 600
                // and 2100 give 0–600, 600–2100 and 2100–3000. The leftmost box then gets a
                // vertical dimension from its elevation up to the wall top.
                var lstTop = topEisToplst.Where(x => x.Y > syveniaWall.Height * 0.5 + syveniaWall.BottomOffset).Select(x => x).OrderBy(x => x.X).ToList();
                if (lstTop.Any())
                {
                    var first = lstTop.First();

                    lstTop.Insert(0, new Point3D(0, 0, 0));
                    lstTop.Add(new Point3D(syveniaWall.Length, 0, 0));
                    for (int i = 0; i < lstTop.Count - 1; i++)
                    {
                        dims.Add(DrawEx.AlignedDimension(new Point2D(lstTop[i].X, syveniaWall.LevelHeight),
                            new Point2D(lstTop[i + 1].X, syveniaWall.LevelHeight), 300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    }
                    dims.Add(DrawEx.AlignedDimension(new Point2D(first.X, first.Y),
    new Point2D(first.X, syveniaWall.BottomOffset + syveniaWall.Height), -150, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }

                // Lower-half boxes are sorted by X then Y, and the chain is drawn at the elevation
                // of the last (rightmost) box rather than at a fixed line. That box also gets a
                // vertical dimension down to BottomOffset.
                var lstBottom = topEisToplst.Where(x => x.Y < syveniaWall.Height * 0.5 + syveniaWall.BottomOffset).Select(x => x).OrderBy(x => x.X).ThenBy(x => x.Y).ToList();
                if (lstBottom.Any())
                {
                    var last = lstBottom.Last();

                    lstBottom.Insert(0, new Point3D(0, 0, 0));
                    lstBottom.Add(new Point3D(syveniaWall.Length, 0, 0));
                    for (int i = 0; i < lstBottom.Count - 1; i++)
                    {
                        dims.Add(DrawEx.AlignedDimension(new Point2D(lstBottom[i].X, last.Y),
                            new Point2D(lstBottom[i + 1].X, last.Y), 300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    }
                    dims.Add(DrawEx.AlignedDimension(new Point2D(last.X, last.Y),
    new Point2D(last.X, syveniaWall.BottomOffset), -150, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }
            }



            return dims;
        }

        /// <summary>
        /// Dimensions the outer slab in its own frame, and OutSlab must be set. It draws a
        /// horizontal chain at y = 0, split at the left and right edge insets, and a vertical chain
        /// at x = 0 from OutSlabBottomOffset to the slab top, split at the top inset. An inset of
        /// zero or less adds no stop, so no zero-length dimension appears. Example: OutSalbLength
        /// 3000, LeftEdge 30 and RightEdge 0 give xs 0, 30, 3000 and dimensions 30 and 2970.
        /// </summary>
        public static List<DxfDimension> GetOutSlabDims(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase)
        {
            var salb = syveniaWall.OutSlab;

            var left = 0;
            var right = left + salb.OutSalbLength;
            var top = salb.OutSlabBottomOffset + salb.OutSlabHeight;

            var dims = new List<DxfDimension>();

            var xs = new List<int>();
            xs.Add(left);
            if (salb.LeftEdge > 0) xs.Add(left + salb.LeftEdge);
            if (salb.RightEdge > 0) xs.Add(right - salb.RightEdge);
            xs.Add(right);

            for (int i = 0; i < xs.Count - 1; i++)
            {
                dims.Add(DrawEx.AlignedDimension(new Point2D(xs[i], 0),
                    new Point2D(xs[i + 1], 0), -450, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }

            // The vertical chain only checks TopEdge; the bottom has no inset stop.
            var ys = new List<int>();
            ys.Add(salb.OutSlabBottomOffset);
            if (salb.TopEdge > 0) ys.Add(top - salb.TopEdge);

            ys.Add(top);

            for (int i = 0; i < ys.Count - 1; i++)
            {
                dims.Add(DrawEx.AlignedDimension(new Point2D(left, ys[i]),
                    new Point2D(left, ys[i + 1]), -450, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }



            return dims;
        }

        /// <summary>
        /// Returns the left-view outline with the wall thickness drawn toward negative X, from 0 to
        /// −Width, and elevations from BottomOffset to BottomOffset + Height. When a rabbet is set,
        /// its profile lines become integer points (−Y, Z) and are added as a second subject path.
        /// Execute uses Clipper's default even-odd fill, so area covered by both the rectangle and
        /// the profile drops out, cutting the rabbet from the outline. Only the leftmost polygon is
        /// returned.
        /// </summary>
        public static List<Point2D> GetLeftViewVertex(this DB.PC.SYVENIAWall syveniaWall)
        {
            var vertex = new DxfLwPolyline.VertexCollection();

            var tempRectLst = new List<IntPoint>()
            {
                new IntPoint(0,syveniaWall.BottomOffset),
                new IntPoint(-syveniaWall.Width,syveniaWall.BottomOffset),
                new IntPoint(-syveniaWall.Width,syveniaWall.Height+syveniaWall.BottomOffset),
                new IntPoint(0,syveniaWall.Height+syveniaWall.BottomOffset),
            };

            Clipper clipperERecs = new Clipper();
            clipperERecs.AddPath(tempRectLst, PolyType.ptSubject, true);
            if (syveniaWall.IsSetRabbet)
            {

                var profilePts = new List<IntPoint>();

                if (syveniaWall.WallRabbet.ProfileLines != null && syveniaWall.WallRabbet.ProfileLines.Any())
                {
                    foreach (var line in syveniaWall.WallRabbet.ProfileLines)
                    {
                        // Both endpoints of every line are appended in order, so connected profile
                        // lines repeat each shared corner. The Y is negated to match the
                        // rectangle's negative-X thickness direction.
                        profilePts.Add(new IntPoint(-line.GetEndPoint(0).Y.FeetToMm(2), line.GetEndPoint(0).Z.FeetToMm(2)));
                        profilePts.Add(new IntPoint(-line.GetEndPoint(1).Y.FeetToMm(2), line.GetEndPoint(1).Z.FeetToMm(2)));
                    }
                }
                clipperERecs.AddPath(profilePts, PolyType.ptSubject, true);
            }

            List<List<IntPoint>> bottomWallProfile = new List<List<IntPoint>>();
            clipperERecs.Execute(ClipType.ctDifference, bottomWallProfile);

            var front = bottomWallProfile.OrderBy(x => x.Min(y => y.X)).Select(x => x.Select(y => y.GetPoint2D()).ToList()).ToList();

            // Indexing [0] throws if Clipper returns no polygon, for instance for a rectangle of
            // zero area.
            var first = front[0];

            return first;
        }



        /// <summary>
        /// Collects the negated Y, in integer units, of the start point of every rabbet profile
        /// line, with duplicates removed; end points are not read. Returns an empty list when there
        /// are no profile lines.
        /// </summary>
        public static List<int> GetTopRabbetLocation(this DB.PC.SYVENIAWall syveniaWall)
        {
            var topLocations = new List<int>();


            if (syveniaWall.WallRabbet.ProfileLines != null && syveniaWall.WallRabbet.ProfileLines.Any())
            {
                foreach (var line in syveniaWall.WallRabbet.ProfileLines)
                {
                    topLocations.Add(-line.GetEndPoint(0).Y.FeetToMm(2));
                }

            }

            return topLocations.Distinct().ToList();
        }

        /// <summary>
        /// Returns a three-point polyline around the left view's top corner (0, BottomOffset +
        /// Height): the far end of the first profile line touching the corner, the corner itself,
        /// and the far end of the second touching line. A line touches when either endpoint
        /// approximately equals the corner. With no rabbet or fewer than two touching lines, the
        /// list is empty.
        /// </summary>
        public static List<Point2D> GetRabbetVertex(this DB.PC.SYVENIAWall syveniaWall)
        {
            List<Point2D> vertex = new List<Point2D>();

            List<Point2D> topvertex = new List<Point2D>();

            var topline = new Point2D(0, syveniaWall.BottomOffset + syveniaWall.Height);
            if (syveniaWall.IsSetRabbet)
            {

                var profilePts = new List<IntPoint>();

                if (syveniaWall.WallRabbet.ProfileLines != null && syveniaWall.WallRabbet.ProfileLines.Any())
                {
                    foreach (var line in syveniaWall.WallRabbet.ProfileLines)
                    {
                        // The count check sits at the top of the loop, so the loop ends on the
                        // iteration after the second match and a third touching line is never
                        // used.
                        if (topvertex.Count > 1)
                        {
                            break;
                        }
                        var start = new Point2D(-line.GetEndPoint(0).Y.FeetToMm(2), line.GetEndPoint(0).Z.FeetToMm(2));
                        var end = new Point2D(-line.GetEndPoint(1).Y.FeetToMm(2), line.GetEndPoint(1).Z.FeetToMm(2));

                        // The start is tested first, so a line with both ends at the corner
                        // contributes only its end point.
                        if (Point2D.AreApproxEqual(topline, start))
                        {
                            topvertex.Add(end);
                        }
                        else if (Point2D.AreApproxEqual(topline, end))
                        {
                            topvertex.Add(start);
                        }
                    }
                }
            }

            if (topvertex.Count == 2)
            {
                vertex.Add(topvertex.First());
                vertex.Add(topline);
                vertex.Add(topvertex.Last());
            }


            return vertex;
        }

        /// <summary>
        /// True when the smallest collected position reaches the back face. With Width 200, a start
        /// at −200 satisfies −200 &lt; −199. Min throws InvalidOperationException on an empty list,
        /// so the rabbet must have profile lines.
        /// </summary>
        public static bool RabbetIsInBackView(this DB.PC.SYVENIAWall syveniaWall)
        {
            return syveniaWall.GetTopRabbetLocation().Min() < -syveniaWall.Width + 1;
        }

        /// <summary>
        /// Flattens the outer slab's profile lines into side-view points (−Y, Z): two points per
        /// line in line order, with no joining or de-duplication, so connected lines yield each
        /// shared corner twice. Empty when there are no profile lines.
        /// </summary>
        public static List<Point2D> GetOutSlabSideVertex(this DB.PC.SYVENIAWall syveniaWall)
        {
            List<Point2D> vertex = new List<Point2D>();
            if (syveniaWall.OutSlab.Profiles != null && syveniaWall.OutSlab.Profiles.Any())
            {
                foreach (var line in syveniaWall.OutSlab.Profiles)
                {
                    vertex.Add(new Point2D(-line.GetEndPoint(0).Y.FeetToMm(2), line.GetEndPoint(0).Z.FeetToMm(2)));
                    vertex.Add(new Point2D(-line.GetEndPoint(1).Y.FeetToMm(2), line.GetEndPoint(1).Z.FeetToMm(2)));
                }
            }

            return vertex;
        }

        /// <summary>
        /// Top-view outline of the outer slab, which lies beyond the wall face and the insulation
        /// band: a rectangle from y = Width + InsulationLayerThickness up by OutSlabThickness and
        /// from x = 0 to OutSalbLength. Edge pieces at either end, when flagged and positive, are
        /// small rectangles filling the insulation band down to y = Width; Clipper unions them onto
        /// the slab. Example: Width 200, insulation 50, thickness 60, length 3000 and LeftEdge 30
        /// give the slab (0,250)–(3000,310) plus (0,200)–(30,250), merged into one outline with a
        /// step at the left end.
        /// </summary>
        public static List<Point2D> GetOutSlabTopVertex(this DB.PC.SYVENIAWall syveniaWall)
        {
            var vertex = new List<Point2D>();
            var leftSlab = syveniaWall.OutSlab;

            var tempVertex = new Point2D(0, syveniaWall.Width + leftSlab.InsulationLayerThickness);
            var tpstart = tempVertex;
            vertex.Add(tpstart);


            tpstart += new Vector2D(0, leftSlab.OutSlabThickness);
            vertex.Add(tpstart);
            tpstart += new Vector2D(leftSlab.OutSalbLength, 0);
            vertex.Add(tpstart);
            tpstart += new Vector2D(0, -leftSlab.OutSlabThickness);
            vertex.Add(tpstart);
            // toIntPointLst truncates each coordinate to int, so fractional sizes lose their
            // fraction in the Clipper path.
            var tpRect = vertex.toIntPointLst();

            var layLsts = new List<List<IntPoint>>();
            layLsts.Add(tpRect);

            #region 左边导角

            if (leftSlab.IsSetLeftEdge && leftSlab.LeftEdge > 0)
            {
                var leftEdge = new List<Point2D>();
                var lstart = tempVertex;

                leftEdge.Add(lstart);
                lstart += new Vector2D(0, -leftSlab.InsulationLayerThickness);
                leftEdge.Add(lstart);
                lstart += new Vector2D(leftSlab.LeftEdge, 0);
                leftEdge.Add(lstart);
                lstart += new Vector2D(0, leftSlab.InsulationLayerThickness);
                leftEdge.Add(lstart);

                var rLeft = leftEdge.toIntPointLst();
                layLsts.Add(rLeft);
            }
            #endregion



            #region 右边导角
            if (leftSlab.IsSetRightEdge && leftSlab.RightEdge > 0)
            {
                var leftEdge = new List<Point2D>();
                // The right piece starts at the slab's far end and steps back by RightEdge,
                // mirroring the left piece.
                var lstart = tempVertex + new Vector2D(leftSlab.OutSalbLength, 0);

                leftEdge.Add(lstart);
                lstart += new Vector2D(0, -leftSlab.InsulationLayerThickness);
                leftEdge.Add(lstart);
                lstart += new Vector2D(-leftSlab.RightEdge, 0);
                leftEdge.Add(lstart);
                lstart += new Vector2D(0, leftSlab.InsulationLayerThickness);
                leftEdge.Add(lstart);

                var rLeft = leftEdge.toIntPointLst();
                layLsts.Add(rLeft);
            }
            #endregion


            // With no edge piece, the plain four-point rectangle is returned as Point2D without
            // passing through Clipper.
            if (layLsts.Count < 2) return vertex;

            #region 裁边

            var res = new List<List<IntPoint>>();
            var si = layLsts.First();

            // Unions are chained: each step merges the current outline with one edge piece, and
            // only the first polygon of a result feeds the next step. An empty result keeps the
            // previous outline, and res holds the last non-empty result.
            for (int i = 1; i < layLsts.Count; i++)
            {
                var newClip2 = new List<List<IntPoint>>();
                Clipper clipperE2 = new Clipper();
                clipperE2.AddPath(si, PolyType.ptSubject, true);
                clipperE2.AddPath(layLsts[i], PolyType.ptSubject, true);
                clipperE2.Execute(ClipType.ctUnion, newClip2);
                if (newClip2.Count > 0)
                {
                    res = newClip2;
                    si = newClip2.First();
                }

            }


            // res stays empty only if every union came back empty; the unclipped rectangle is then
            // the fallback.
            if (res.Count == 0)
            {
                return vertex;
            }
            else
            {
                var rest = res.OrderBy(x => x.Min(y => y.X)).Select(x => x.Select(y => y.GetPoint2D()).ToList()).ToList();

                // As in the other outline builders, the polygon with the smallest X is returned.
                return rest[0]; ;
            }

            #endregion

        }

        /// <summary>
        /// Top-view insulation band between the wall face y = Width and y = Width +
        /// InsulationLayerThickness, running from x = LeftEdge to OutSalbLength − RightEdge. It
        /// reads LeftEdge and RightEdge directly, without the IsSetLeftEdge and IsSetRightEdge
        /// flags that GetOutSlabTopVertex checks. Example: length 3000, LeftEdge 30 and RightEdge
        /// 20 give x from 30 to 2980. The four points are left open, with the closing side implied.
        /// </summary>
        public static List<Point2D> GetInsulationTopVertex(this DB.PC.SYVENIAWall syveniaWall)
        {
            var vertex = new List<Point2D>();

            var left = syveniaWall.OutSlab;
            var tempVertex = new Point2D(left.LeftEdge, syveniaWall.Width);
            var tpstart = tempVertex;
            vertex.Add(tpstart);
            tpstart += new Vector2D(0, left.InsulationLayerThickness);
            vertex.Add(tpstart);

            tpstart += new Vector2D(left.OutSalbLength - left.LeftEdge - left.RightEdge, 0);
            vertex.Add(tpstart);
            tpstart += new Vector2D(0, -left.InsulationLayerThickness);
            vertex.Add(tpstart);

            return vertex;
        }

        /// <summary>
        /// Left-view insulation strip just beyond the wall's back face, from x = −Width out to
        /// −Width − InsulationLayerThickness. It starts at OutSlabBottomOffset + BottomEdge and
        /// spans OutSlabHeight − BottomEdge − TopEdge, so it stops short of the slab's bottom and
        /// top insets. Example: bottom offset 0, height 3000, BottomEdge 20 and TopEdge 30 give y
        /// from 20 to 2970.
        /// </summary>
        public static List<Point2D> GetInsulationVertex(this DB.PC.SYVENIAWall syveniaWall)
        {
            var left = syveniaWall.OutSlab;
            var vertex = new List<Point2D>();

            var leftTemp = new Point2D(-syveniaWall.Width, left.OutSlabBottomOffset + left.BottomEdge);
            var start = leftTemp;
            vertex.Add(start);

            start += new Vector2D(-left.InsulationLayerThickness, 0);
            vertex.Add(start);
            start += new Vector2D(0, left.OutSlabHeight - left.BottomEdge - left.TopEdge);
            vertex.Add(start);
            start += new Vector2D(left.InsulationLayerThickness, 0);
            vertex.Add(start);

            return vertex;
        }

        /// <summary>
        /// Right-view wall rectangle with thickness toward positive X (0 to Width) and elevations
        /// BottomOffset to BottomOffset + Height, the mirror of the left view's negative-X
        /// thickness.
        /// </summary>
        public static DxfLwPolyline.VertexCollection GetRightViewVertex(this DB.PC.SYVENIAWall syveniaWall)
        {
            var vertex = new DxfLwPolyline.VertexCollection();

            var positon = new Point2D() + new Vector2D(0, syveniaWall.BottomOffset);
            vertex.Add(positon);
            vertex.Add(new DxfLwPolyline.Vertex(positon + new Vector2D(syveniaWall.Width, 0)));
            vertex.Add(new DxfLwPolyline.Vertex(positon + new Vector2D(syveniaWall.Width, syveniaWall.Height)));
            vertex.Add(new DxfLwPolyline.Vertex(positon + new Vector2D(0, syveniaWall.Height)));


            return vertex;
        }

        /// <summary>
        /// Top-view wall rectangle (0,0)–(Length, Width), built directly with no clipping.
        /// </summary>
        public static DxfLwPolyline.VertexCollection GetTopViewVertex(this DB.PC.SYVENIAWall syveniaWall)
        {
            var vertex = new DxfLwPolyline.VertexCollection();

            var positon = new Point2D();
            vertex.Add(positon);
            vertex.Add(new DxfLwPolyline.Vertex(positon + new Vector2D(syveniaWall.Length, 0)));
            vertex.Add(new DxfLwPolyline.Vertex(positon + new Vector2D(syveniaWall.Length, syveniaWall.Width)));
            vertex.Add(new DxfLwPolyline.Vertex(positon + new Vector2D(0, syveniaWall.Width)));

            return vertex;
        }

        /// <summary>
        /// Top-view rectangle covering insulation and outer slab together, from y = Width to Width
        /// + OutSlabThickness + InsulationLayerThickness. It is shifted left by DisToInnerSlabLeft,
        /// so x runs from −DisToInnerSlabLeft to OutSalbLength − DisToInnerSlabLeft. Unlike
        /// GetOutSlabTopVertex, it ignores the edge insets.
        /// </summary>
        public static List<Point2D> GetOutSlabTopTotalVertex(this DB.PC.SYVENIAWall syveniaWall)
        {
            var vertex = new List<Point2D>();

            var leftSlab = syveniaWall.OutSlab;
            var tempVertex = new Point2D(-leftSlab.DisToInnerSlabLeft, syveniaWall.Width);
            var tpstart = tempVertex;
            vertex.Add(tpstart);


            tpstart += new Vector2D(0, leftSlab.OutSlabThickness + leftSlab.InsulationLayerThickness);
            vertex.Add(tpstart);
            tpstart += new Vector2D(leftSlab.OutSalbLength, 0);
            vertex.Add(tpstart);
            tpstart += new Vector2D(0, -leftSlab.OutSlabThickness - leftSlab.InsulationLayerThickness);
            vertex.Add(tpstart);

            return vertex;
        }

        #region 绘图
        /// <summary>
        /// A single overall length dimension from 0 to Length, using the main DimStyle instead of
        /// DimSubStyle.
        /// </summary>
        public static List<DxfEntity> GetBcutViewDims(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase)
        {
            var dims = new List<DxfEntity>();
            dims.Add(DrawEx.AlignedDimension(new Point2D(0, 0), new Point2D(syveniaWall.Length, 0), -450, modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
            return dims;
        }

        /// <summary>
        /// Back-top view, where X is mirrored so the wall spans 0 to −Length. X positions of
        /// entries with the given name are truncated to int, de-duplicated and sorted, framed with
        /// 0 and Length, then negated. Example: Length 3000 and positions 500 and 2500 give 0,
        /// −500, −2500, −3000 and dimensions 500, 2000 and 500.
        /// </summary>
        public static List<DxfEntity> GetBackTopViewDims(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase)
        {
            var dims = new List<DxfEntity>();

            try
            {
                var xs = syveniaWall.ElectricalBoxs.Where(x => x.Name == "pcqj吊钉").Select(x => (int)x.Location.X).Distinct().OrderBy(x => x).ToList();

                xs.Insert(0, 0);
                xs.Add(syveniaWall.Length);
                var xsReverse = xs.Select(x => -x).ToList();

                for (int i = 0; i < xsReverse.Count - 1; i++)
                {
                    dims.Add(DrawEx.AlignedDimension(new Point2D(xsReverse[i], 0),
                        new Point2D(xsReverse[i + 1], 0), 300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }
            }
            catch (Exception)
            {
                throw;
            }

            // Because of the mirroring, the wall's right end sits at x = −Length. The width is
            // dimensioned there, the right bar extension runs further negative from it, and the
            // left extension runs positive from 0.
            dims.Add(DrawEx.AlignedDimension(new Point2D(-syveniaWall.Length, -syveniaWall.Width),
                new Point2D(-syveniaWall.Length, 0), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            dims.Add(DrawEx.AlignedDimension(new Point2D(-syveniaWall.Length, 0),
                new Point2D(-syveniaWall.Length - syveniaWall.HRebar_RightExtendedLength, 0), 300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            dims.Add(DrawEx.AlignedDimension(new Point2D(0, 0),
                new Point2D(syveniaWall.HRebar_LeftExtendedLength, 0), 300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            return dims;
        }

        /// <summary>
        /// One width dimension from −Width to 0.
        /// </summary>
        public static List<DxfEntity> GetAcutViewDims(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase)
        {
            var dims = new List<DxfEntity>();
            dims.Add(DrawEx.AlignedDimension(new Point2D(-syveniaWall.Width, 0), new Point2D(0, 0), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            return dims;
        }

        /// <summary>
        /// Chains the insulation and outer-slab thicknesses outward from the back face at −Width.
        /// Example: Width 200, insulation 50 and slab 60 give dimensions from −200 to −250 and from
        /// −250 to −310.
        /// </summary>
        public static List<DxfEntity> GetFcutViewDims(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase)
        {
            var salb = syveniaWall.OutSlab;
            var dims = new List<DxfEntity>();

            var start = new Point2D(-syveniaWall.Width, 0);
            dims.Add(DrawEx.AlignedDimension(start, start + new Vector2D(-salb.InsulationLayerThickness, 0), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            start += new Vector2D(-salb.InsulationLayerThickness, 0);

            dims.Add(DrawEx.AlignedDimension(start, start + new Vector2D(-salb.OutSlabThickness, 0), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            return dims;
        }


        /// <summary>
        /// Horizontal chain over the X centres of bars with this name, framed by both wall ends and
        /// both bar extensions. The two Insert(0, …) calls run in this order so the list starts
        /// −HRebar_LeftExtendedLength, 0. Example: extensions of 200, Length 3000 and bars at 100
        /// and 2900 give −200, 0, 100, 2900, 3000, 3200 and dimensions 200, 100, 2800, 100, 200.
        /// Distinct runs before the frame is added, so a bar centred exactly on 0 or Length yields
        /// a zero-length segment.
        /// </summary>
        public static List<DxfEntity> GetCcutViewDims(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase)
        {
            var dims = new List<DxfEntity>();

            var verXs = syveniaWall.StraightRebars.Where(x => x.Name == "3#竖向钢筋").Select(x => x.Center.X.FeetToMm(2)).Distinct().OrderBy(x => x).ToList();
            verXs.Insert(0, 0);
            verXs.Insert(0, -syveniaWall.HRebar_LeftExtendedLength);

            verXs.Add(syveniaWall.Length);
            verXs.Add(syveniaWall.Length + syveniaWall.HRebar_RightExtendedLength);
            for (int i = 0; i < verXs.Count - 1; i++)
            {
                dims.Add(DrawEx.AlignedDimension(new Point2D(verXs[i], 0),
                    new Point2D(verXs[i + 1], 0), -250, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }
            return dims;
        }

        /// <summary>
        /// Bottom view, where TransformToBottom negates X so the wall spans −Length to 0. Bar
        /// centres form a chain at y = Width plus the insulation and slab thickness when an outer
        /// slab exists, which puts it outside those layers. The wall width and overall length
        /// follow, and when there are at least two sleeves, vertical dimensions for the first two.
        /// </summary>
        public static List<DxfEntity> GetBottomViewDims(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase)
        {
            var dims = new List<DxfEntity>();
            var xs = syveniaWall.StraightRebars.Where(x => x.Name == "3#竖向钢筋")
                .Select(x => x.Center.TransformToBottom().X).Distinct()
                .OrderBy(x => x).ToList();
            xs.Insert(0, -syveniaWall.Length);
            xs.Add(0);
            var offset = syveniaWall.OutSlab == null ? 0 : syveniaWall.OutSlab.InsulationLayerThickness + syveniaWall.OutSlab.OutSlabThickness;
            for (int i = 0; i < xs.Count - 1; i++)
            {
                dims.Add(DrawEx.AlignedDimension(new Point2D(xs[i], syveniaWall.Width + offset),
                    new Point2D(xs[i + 1], syveniaWall.Width + offset), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }

            dims.Add(DrawEx.AlignedDimension(new Point2D(-syveniaWall.Length, 0),
                new Point2D(-syveniaWall.Length, syveniaWall.Width), -(syveniaWall.HRebar_RightExtendedLength + 100), modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            dims.Add(DrawEx.AlignedDimension(new Point2D(-syveniaWall.Length, 0),
              new Point2D(0, 0), -200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));


            // Sleeves are sorted by model X before projection. The first is dimensioned up to the
            // face y = Width and the second down to y = 0; any further sleeves get no dimension.
            var sleeves = syveniaWall.Sleeves.OrderBy(x => x.Location.X).ToList();
            if (sleeves.Count > 1)
            {
                var start = (Point2D)sleeves[0].Location.TransformToBottom();
                var end = (Point2D)sleeves[1].Location.TransformToBottom();
                dims.Add(DrawEx.AlignedDimension(new Point2D(start.X, start.Y),
new Point2D(start.X, syveniaWall.Width), -150, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                dims.Add(DrawEx.AlignedDimension(new Point2D(end.X, end.Y),
new Point2D(end.X, 0), -150, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }




            return dims;
        }

        /// <summary>
        /// Draws the two bar extensions beyond the wall ends at y = 0. On the opposite face, y =
        /// Width, it draws a chain at offset 250 from 0 through the X centres of the bars matched
        /// by the ys query to Length.
        /// </summary>
        public static List<DxfEntity> GetDcutViewDims(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase)
        {
            var verXs = syveniaWall.StraightRebars.Where(x => x.Name == "2#竖向钢筋").Select(x => x.Center.X.FeetToMm(2)).Distinct().OrderBy(x => x).ToList();

            #region 绘图



            var dims = new List<DxfEntity>();
            verXs.Insert(0, 0);
            verXs.Insert(0, -syveniaWall.HRebar_LeftExtendedLength);
            verXs.Add(syveniaWall.Length);
            verXs.Add(syveniaWall.Length + syveniaWall.HRebar_RightExtendedLength);

            dims.Add(DrawEx.AlignedDimension(new Point2D(-syveniaWall.HRebar_LeftExtendedLength, 0),
                new Point2D(0, 0), -250, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            dims.Add(DrawEx.AlignedDimension(new Point2D(syveniaWall.Length, 0),
                new Point2D(syveniaWall.Length + syveniaWall.HRebar_RightExtendedLength, 0), -250, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            var ys = syveniaWall.StraightRebars.Where(x => x.Name == "1#竖向钢筋").Select(x => x.Center.X.FeetToMm(2)).Distinct().OrderBy(x => x).ToList();
            ys.Insert(0, 0);
            ys.Add(syveniaWall.Length);
            for (int i = 0; i < ys.Count - 1; i++)
            {
                dims.Add(DrawEx.AlignedDimension(new Point2D(ys[i], syveniaWall.Width),
                    new Point2D(ys[i + 1], syveniaWall.Width), 250, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }

            #endregion


            return dims;
        }

        /// <summary>
        /// Left-view vertical dimensions. Grooves whose host face normal points along +X are
        /// reduced to their bottom and top elevations, stored as X and Y of a Point2D, and chained
        /// from BottomOffset to the wall top at x = Width plus the outer-slab build-up. Example:
        /// BottomOffset 20, Height 2800 and grooves centred at 500 and 2000 with ExternalHeight 100
        /// give 20, 450, 550, 1950, 2050, 2820. The list is not re-sorted, so it stays in order
        /// only while the Z-sorted grooves do not overlap.
        /// </summary>
        public static List<DxfEntity> GetLeftViewDims(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase)
        {
            var outfacade = 0;
            if (syveniaWall.OutSlab != null)
            {
                outfacade = syveniaWall.OutSlab.InsulationLayerThickness + syveniaWall.OutSlab.OutSlabThickness;
            }
            var dims = new List<DxfEntity>();

            var grooves = syveniaWall.AntiShearGrooves.Where(x => x.Name == "抗剪槽" && x.HostfaceNormal.X > 0.99).OrderBy(x => x.Location.Z)
                .Select(x => new Point2D(x.Location.Z.Feet2Mm(2) - x.ExternalHeight * 0.5, x.Location.Z.Feet2Mm(2) + x.ExternalHeight * 0.5)).ToList();
            #region 抗剪槽
            var zs = new List<double>();
            foreach (var groove in grooves)
            {
                zs.Add(groove.X);
                zs.Add(groove.Y);
            }
            zs.Add(syveniaWall.BottomOffset + syveniaWall.Height);
            zs.Insert(0, syveniaWall.BottomOffset);
            for (int i = 0; i < zs.Count - 1; i++)
            {
                dims.Add(DrawEx.AlignedDimension(new Point2D(syveniaWall.Width + outfacade, zs[i]),
                    new Point2D(syveniaWall.Width + outfacade, zs[i + 1]), 300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }
            #endregion

            // The wall width, then three stacked dimensions at x = 0: floor to BottomOffset, the
            // wall height, and wall top to LevelHeight.
            dims.Add(DrawEx.AlignedDimension(new Point2D(0, 0), new Point2D(syveniaWall.Width, 0), -300, modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));

            dims.Add(DrawEx.AlignedDimension(new Point2D(0, 0), new Point2D(0, syveniaWall.BottomOffset), -200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            dims.Add(DrawEx.AlignedDimension(new Point2D(0, syveniaWall.BottomOffset + syveniaWall.Height), new Point2D(0, syveniaWall.BottomOffset), -200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            dims.Add(DrawEx.AlignedDimension(new Point2D(0, syveniaWall.BottomOffset + syveniaWall.Height), new Point2D(0, syveniaWall.LevelHeight), -200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            return dims;
        }

        /// <summary>
        /// Mirror of GetLeftViewDims for grooves whose normal points along −X. The groove chain
        /// sits at x = 0 with offset 300, the width runs from −Width to 0, and the level dimensions
        /// use offset 500. No outer-slab build-up is added here.
        /// </summary>
        public static List<DxfEntity> GetRightViewDims(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase)
        {
            var dims = new List<DxfEntity>();

            var grooves = syveniaWall.AntiShearGrooves.Where(x => x.Name == "抗剪槽" && x.HostfaceNormal.X < -0.99).OrderBy(x => x.Location.Z)
                .Select(x => new Point2D(x.Location.Z.Feet2Mm(2) - x.ExternalHeight * 0.5, x.Location.Z.Feet2Mm(2) + x.ExternalHeight * 0.5)).ToList();
            #region 抗剪槽
            var zs = new List<double>();
            foreach (var groove in grooves)
            {
                zs.Add(groove.X);
                zs.Add(groove.Y);
            }
            zs.Add(syveniaWall.BottomOffset + syveniaWall.Height);
            zs.Insert(0, syveniaWall.BottomOffset);
            for (int i = 0; i < zs.Count - 1; i++)
            {
                dims.Add(DrawEx.AlignedDimension(new Point2D(0, zs[i]),
                    new Point2D(0, zs[i + 1]), 300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }
            #endregion

            dims.Add(DrawEx.AlignedDimension(new Point2D(-syveniaWall.Width, 0), new Point2D(0, 0), -300, modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
            dims.Add(DrawEx.AlignedDimension(new Point2D(0, 0), new Point2D(0, syveniaWall.BottomOffset), 500, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            dims.Add(DrawEx.AlignedDimension(new Point2D(0, syveniaWall.BottomOffset + syveniaWall.Height), new Point2D(0, syveniaWall.BottomOffset), 500, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            dims.Add(DrawEx.AlignedDimension(new Point2D(0, syveniaWall.BottomOffset + syveniaWall.Height), new Point2D(0, syveniaWall.LevelHeight), 500, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            return dims;
        }

        /// <summary>
        /// Back view, with X mirrored so the wall runs from 0 to −Length. Without an outer slab it
        /// dimensions the wall length, both bar extensions and the three levels. With one it
        /// dimensions the slab's length and height instead, positioned by DisToInnerSlabLeft. It
        /// then chains boxes of one name facing +Y, the opposite side from GetFrontDims, per half
        /// as in the front view but mirrored.
        /// </summary>
        public static List<DxfEntity> GetBackViewDims(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase)
        {
            var dims = new List<DxfEntity>();
            #region 底部轴线
            if (syveniaWall.OutSlab == null)
            {
                dims.Add(DrawEx.AlignedDimension(new Point2D(0, 0), new Point2D(-syveniaWall.Length, 0), -300, modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));

                dims.Add(DrawEx.AlignedDimension(new Point2D(-syveniaWall.Length - syveniaWall.HRebar_RightExtendedLength, 0), new Point2D(-syveniaWall.Length, 0), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

                dims.Add(DrawEx.AlignedDimension(new Point2D(0, 0), new Point2D(syveniaWall.HRebar_LeftExtendedLength, 0), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                dims.Add(DrawEx.AlignedDimension(new Point2D(0, 0), new Point2D(0, syveniaWall.BottomOffset), syveniaWall.HRebar_LeftExtendedLength + 350, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                dims.Add(DrawEx.AlignedDimension(new Point2D(0, syveniaWall.BottomOffset + syveniaWall.Height), new Point2D(0, syveniaWall.BottomOffset), syveniaWall.HRebar_LeftExtendedLength + 350, modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
                dims.Add(DrawEx.AlignedDimension(new Point2D(0, syveniaWall.LevelHeight), new Point2D(0, syveniaWall.BottomOffset + syveniaWall.Height), syveniaWall.HRebar_LeftExtendedLength + 350, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            }
            else
            {
                // The slab length runs from DisToInnerSlabLeft to DisToInnerSlabLeft −
                // OutSalbLength in the mirrored frame.
                dims.Add(DrawEx.AlignedDimension(new Point2D(syveniaWall.OutSlab.DisToInnerSlabLeft, 0), new Point2D(-syveniaWall.OutSlab.OutSalbLength + syveniaWall.OutSlab.DisToInnerSlabLeft, 0), -300, modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
                var left = syveniaWall.OutSlab.DisToInnerSlabLeft;
                dims.Add(DrawEx.AlignedDimension(new Point2D(left, syveniaWall.OutSlab.OutSlabBottomOffset + syveniaWall.OutSlab.OutSlabHeight), new Point2D(left, syveniaWall.OutSlab.OutSlabBottomOffset), syveniaWall.HRebar_LeftExtendedLength - left + 350, modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));

                // The bottom-offset part is added only when OutSlabBottomOffset is positive, so no
                // zero-length dimension appears.
                if (syveniaWall.OutSlab.OutSlabBottomOffset > 0)
                    dims.Add(DrawEx.AlignedDimension(new Point2D(left, 0), new Point2D(left, syveniaWall.OutSlab.OutSlabBottomOffset), syveniaWall.HRebar_LeftExtendedLength - left + 350, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));


            }
            #endregion

            var bottomEisTopIs = syveniaWall.ElectricalBoxs.Where(x => x.Name == "S19凹-INS" && x.HostfaceNormal.Y > 0.99).Select(x => x.Location.TransformToFront()).ToList();
            if (bottomEisTopIs.Any())
            {

                #region 左侧

                // Halves are chosen on unmirrored front-projected X. Boxes below Length / 2 are
                // dimensioned at x = 0, with their horizontal dimension running to −X, and boxes
                // above go to x = −Length. Boxes exactly at Length / 2 are skipped.
                var IsTopLst = bottomEisTopIs.Where(x => x.X < syveniaWall.Length * 0.5).Select(x => x).OrderBy(x => x.Y).ToList();

                if (IsTopLst.Any())
                {
                    var last = IsTopLst.Last();

                    IsTopLst.Insert(0, new Point3D(0, syveniaWall.BottomOffset, 0));
                    IsTopLst.Add(new Point3D(0, syveniaWall.BottomOffset + syveniaWall.Height, 0));

                    for (int i = 0; i < IsTopLst.Count - 1; i++)
                    {
                        dims.Add(DrawEx.AlignedDimension(new Point2D(0, IsTopLst[i].Y),
                            new Point2D(0, IsTopLst[i + 1].Y), syveniaWall.HRebar_LeftExtendedLength + 150, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    }
                    dims.Add(DrawEx.AlignedDimension(new Point2D(0, last.Y),
                        new Point2D(-last.X, last.Y), -150, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }

                var noTopLst = bottomEisTopIs.Where(x => x.X > syveniaWall.Length * 0.5).Select(x => x).OrderBy(x => x.Y).ToList();

                if (noTopLst.Any())
                {
                    var last = noTopLst.Last();

                    noTopLst.Insert(0, new Point3D(0, syveniaWall.BottomOffset, 0));
                    noTopLst.Add(new Point3D(0, syveniaWall.BottomOffset + syveniaWall.Height, 0));
                    for (int i = 0; i < noTopLst.Count - 1; i++)
                    {
                        dims.Add(DrawEx.AlignedDimension(new Point2D(-syveniaWall.Length, noTopLst[i].Y),
                            new Point2D(-syveniaWall.Length, noTopLst[i + 1].Y), -syveniaWall.HRebar_RightExtendedLength - 100, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    }
                    dims.Add(DrawEx.AlignedDimension(new Point2D(-syveniaWall.Length, last.Y),
    new Point2D(-last.X, last.Y), -150, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }
                #endregion

            }
            return dims;

        }

        /// <summary>
        /// Section detail anchored at x = Origin.X + Length, with Origin.X truncated to int, and
        /// base y = Origin.Y, held in the variable named right. It stacks three dimensions at that
        /// x: the concrete between the two cover layers and the cover on each face. The two cover
        /// dimensions carry explicit text points, 70 below the base and 70 above base + Width.
        /// Example: Width 200 and ProtectiveLayerThickness 20 give 160, 20 and 20.
        /// </summary>
        public static List<DxfEntity> GetCcutDetails(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase, Point2D Origin)
        {
            var left = (int)Origin.X + syveniaWall.Length;
            var right = (int)Origin.Y;
            var dims = new List<DxfEntity>();


            dims.Add(DrawEx.AlignedDimension(new Point2D(left, right + syveniaWall.Width - syveniaWall.ProtectiveLayerThickness), new Point2D(left, right + syveniaWall.ProtectiveLayerThickness),
                200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            dims.Add(DrawEx.AlignedDimension(new Point2D(left, right),
                new Point2D(left, right + syveniaWall.ProtectiveLayerThickness), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(left + 149, right - 70), 1));
            dims.Add(DrawEx.AlignedDimension(new Point2D(left, right + syveniaWall.Width),
                new Point2D(left, right + syveniaWall.Width - syveniaWall.ProtectiveLayerThickness), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(left + 149, right + syveniaWall.Width + 70), 1));
            return dims;
        }

        /// <summary>
        /// Like GetCcutDetails, but the stops are the Y positions of the first bar of that name on
        /// each side of the mid-plane Width / 2. max holds the position below the mid-plane and min
        /// the one above. Example: Width 200 with bars at 40 and 160 gives spans 40 to 160, 0 to 40
        /// and 160 to 200. First throws if either side has no such bar.
        /// </summary>
        public static List<DxfEntity> GetDcutDetails(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase, Point2D Origin)
        {
            var left = (int)Origin.X + syveniaWall.Length;
            var right = (int)Origin.Y;
            var max = syveniaWall.StraightRebars.Where(x => x.Name == "1#竖向钢筋" && x.Center.Y.Feet2Mm(2) < syveniaWall.Width * 0.5).First().Center.Y.Feet2Mm(2);
            var min = syveniaWall.StraightRebars.Where(x => x.Name == "1#竖向钢筋" && x.Center.Y.Feet2Mm(2) > syveniaWall.Width * 0.5).First().Center.Y.Feet2Mm(2);
            var dims = new List<DxfEntity>();

            dims.Add(DrawEx.AlignedDimension(new Point2D(left, right + min), new Point2D(left, right + max),
                200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            dims.Add(DrawEx.AlignedDimension(new Point2D(left, right),
                new Point2D(left, right + max), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(left + 149, right - 70), 1));
            dims.Add(DrawEx.AlignedDimension(new Point2D(left, right + syveniaWall.Width),
                new Point2D(left, right + min), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(left + 149, right + syveniaWall.Width + 70), 1));



            return dims;
        }

        /// <summary>
        /// Dimensions, at x = 0, the gap from the top of a sleeve to the next bar above it. The
        /// sleeve is the first one past the mid-plane, and its top is its Height plus BottomOffset.
        /// The bar is the lowest bar of that name above that top, or the lowest hoop above it when
        /// no bar of that name exists. Example: sleeve Height 250, BottomOffset 20 and bars at 200
        /// and 350 give a dimension from 350 down to 270. First throws when the chosen group has
        /// nothing above.
        /// </summary>
        public static List<DxfEntity> GetRebarViewDims(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase)
        {
            var topIs = syveniaWall.Sleeves
                .Where(x => x.Location.Y.Feet2Mm(2) > syveniaWall.Width * 0.5).First();
            var SleeveTopZ = topIs.Height + syveniaWall.BottomOffset;

            var dims = new List<DxfEntity>();

            var temp = 0.0;

            if (syveniaWall.StraightRebars.Where(x => x.Name == "1#水平钢筋").Count() > 0)
            {
                temp = syveniaWall.StraightRebars.Where(x => x.Name == "1#水平钢筋" && x.Center.Z.FeetToMm(2) > SleeveTopZ).Select(x => x.Center.Z.Feet2Mm(2)).OrderBy(x => x).First();
            }
            else
            {
                temp = syveniaWall.HoopRebars.Where(x => x.Center.Z.FeetToMm(2) > SleeveTopZ).Select(x => x.Center.Z.Feet2Mm(2)).OrderBy(x => x).First();
            }

            dims.Add(DrawEx.AlignedDimension(new Point2D(0, temp), new Point2D(0, SleeveTopZ), -250, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            return dims;
        }

        /// <summary>
        /// Outer-slab bar layout as four stops: the slab's left end −DisToInnerSlabLeft, the first
        /// and last bar X, and the slab's right end. Example: DisToInnerSlabLeft 10, OutSalbLength
        /// 3000 and bars from 40 to 2950 give 50, 2910 and 40. At least one bar of that name is
        /// needed, since First and Last throw on an empty list.
        /// </summary>
        public static List<DxfEntity> GetOutSlabRebarViewDims(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase)
        {
            var dims = new List<DxfEntity>();

            var xs = syveniaWall.StraightRebars.Where(x => x.Name == "夹心保温竖直分布筋").Select(x => x.Center.X.FeetToMm(2)).OrderBy(x => x).ToList();
            var allxs = new List<int>() { -syveniaWall.OutSlab.DisToInnerSlabLeft, xs.First(), xs.Last(), -syveniaWall.OutSlab.DisToInnerSlabLeft + syveniaWall.OutSlab.OutSalbLength };
            for (int i = 0; i < allxs.Count - 1; i++)
            {
                dims.Add(DrawEx.AlignedDimension(new Point2D(allxs[i], 0),
                    new Point2D(allxs[i + 1], 0), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }

            return dims;
        }

        /// <summary>
        /// Vertical spacing dimensions for the bars on the −Y side of the mid-plane whose name
        /// contains the given substring, plus any projection of a vertical bar above the wall. Runs
        /// of equal gaps become one dimension labelled with XBConfig.III, the diameter and the
        /// spacing. The diameter comes from the first bar with the name checked first, or from the
        /// first hoop when there is none; First throws if there are no hoops either.
        /// </summary>
        public static List<DxfEntity> GetEcutViewDims(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase)
        {
            var dims = new List<DxfEntity>();

            var rebarDia = 0;

            if (syveniaWall.StraightRebars.Where(x => x.Name == "1#水平钢筋").Count() > 0)
            {
                rebarDia = syveniaWall.StraightRebars.First(x => x.Name == "1#水平钢筋").Diameter;
            }
            else
            {
                rebarDia = syveniaWall.HoopRebars.First().Diameter;
            }

            // The side filter compares Center.Y against half the width converted with MmToFeet,
            // while elevations come out in millimetres from Feet2Mm. The wall bottom and top are
            // added, and the list is sorted and de-duplicated so they bound the chain.
            var ys = syveniaWall.StraightRebars.Where(x => x.Name.Contains("水平") && x.Center.Y < syveniaWall.Width.MmToFeet() * 0.5).Select(x => x.Center.Z.Feet2Mm(2)).ToList();
            ys.Add(syveniaWall.BottomOffset);
            ys.Add(syveniaWall.BottomOffset + syveniaWall.Height);

            ys = ys.OrderBy(x => x).Distinct().ToList();

            var start = ys[0];
            var space = 0.0;
            var sum = 1;
            // Trace for elevations 20, 70, 270, 470, 670, 2820. The first gap only seeds the loop
            // because start equals current. The second gap closes 20–70, and the gaps of 200 then
            // build a run of three. The 2150 gap closes 70–670 and adds a label at y = 370 with
            // spacing 200. Finally, 670–2820 is added by the last-iteration branch. Gaps count as
            // equal within 0.5.
            for (int i = 0; i < ys.Count() - 1; i++)
            {
                var current = ys[i];
                var next = ys[i + 1];

                var temp = next - current;
                if (Math.Abs(temp - space) < 0.5)
                {
                    sum++;
                }
                else
                {
                    if (Math.Abs(start - current) > 0.5)
                    {
                        dims.Add(DrawEx.AlignedDimension(new Point2D(0, start), new Point2D(0, current), 250, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                        if (sum > 1)
                        {
                            var middle = (start + current) * 0.5;
                            // The label is turned a quarter turn to lie along the vertical chain,
                            // at x = 310 beside dimensions drawn at offset 250.
                            var text = DrawEx.Addtext($"{XBConfig.III}{rebarDia}@{space}", new Point2D(310, middle), 90, modelBase.GetLayer(XBConfig.PCDim), modelBase.DimTextStyle);
                            text.Rotation = Math.PI * 0.5;
                            dims.Add(text);
                        }

                        start = current;
                        space = temp;
                        sum = 1;
                    }
                }
                // The last gap always gets its own dimension here, whatever the state of the
                // current run.
                if (i == ys.Count() - 2)
                {
                    dims.Add(DrawEx.AlignedDimension(new Point2D(0, ys[i]), new Point2D(0, ys[i + 1]), 250, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }


            }
            // FirstOrDefault yields null when no such bar exists, so the projection check is skipped.
            var rebar = syveniaWall.StraightRebars.FirstOrDefault(x => x.Name == "2#竖向钢筋");

            if (rebar != null)
            {
                // The bar's top end is its centre plus half its length. Example: a centre at 1420
                // and a length of 3000 reach 2920, so with a wall top of 2820 the 100 projection
                // is dimensioned.
                if (rebar.Center.Z.Feet2Mm(2) + rebar.Length * 0.5 > syveniaWall.Height + syveniaWall.BottomOffset)
                {
                    dims.Add(DrawEx.AlignedDimension(new Point2D(0, syveniaWall.BottomOffset + syveniaWall.Height), new Point2D(0, rebar.Center.Z.Feet2Mm(2) + rebar.Length * 0.5), 250, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

                }
            }



            return dims;
        }

        /// <summary>
        /// Section detail in which model Y is drawn at x = Origin.X − Y and a model elevation Z at
        /// y = Origin.Y + Z. The wall therefore spans x from Origin.X − Width to Origin.X, and its
        /// bottom sits at right = Origin.Y + BottomOffset. The first sleeve on each side of the
        /// mid-plane sets horizontal dimensions from each face to that sleeve's outer edge and
        /// between the two edges. First throws if either side has no sleeve.
        /// </summary>
        public static List<DxfEntity> GetEcutDetails(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase, Point2D Origin)
        {
            var left = (int)Origin.X;
            var right = (int)Origin.Y + syveniaWall.BottomOffset;
            var botIs = syveniaWall.Sleeves
                .Where(x => x.Location.Y.Feet2Mm(2) < syveniaWall.Width * 0.5).First();
            var topIs = syveniaWall.Sleeves
                .Where(x => x.Location.Y.Feet2Mm(2) > syveniaWall.Width * 0.5).First();
            var dims = new List<DxfEntity>();

            // Example: Width 200, a top sleeve at Y 150 and a bottom sleeve at Y 50, both with
            // OuterDiameter 40, put the edges at Origin.X − 170 and Origin.X − 30, giving
            // dimensions 30, 30 and 140.
            dims.Add(DrawEx.AlignedDimension(new Point2D(left - syveniaWall.Width, right), new Point2D(left - topIs.Location.Y.Feet2Mm(2) - topIs.OuterDiameter * 0.5, right), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(left - 280, right - 250), 1));
            dims.Add(DrawEx.AlignedDimension(new Point2D(left, right),
                new Point2D(left - botIs.Location.Y.Feet2Mm(2) + botIs.OuterDiameter * 0.5, right), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(left + 80, right - 250), 1));

            dims.Add(DrawEx.AlignedDimension(new Point2D(left - topIs.Location.Y.Feet2Mm(2) - topIs.OuterDiameter * 0.5, right),
                new Point2D(left - botIs.Location.Y.Feet2Mm(2) + botIs.OuterDiameter * 0.5, right), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            #region sleeve gangjin 
            // Vertical chain on the far face, using the first bar of that name past the mid-plane:
            // bar bottom to wall bottom, bar bottom to sleeve top, wall top to sleeve top, and
            // wall top to bar top. Subtracting BottomOffset from right turns each absolute
            // elevation back into Origin.Y + Z.
            var rebar = syveniaWall.StraightRebars.First(x => x.Name == "3#竖向钢筋" && x.Center.Y.Feet2Mm(2) > syveniaWall.Width * 0.5);
            var rebarMin = rebar.Center.Z.Feet2Mm(2) - rebar.Length * 0.5;
            var rebarMax = rebar.Center.Z.Feet2Mm(2) + rebar.Length * 0.5;

            // The sleeve's top elevation is its location Z in millimetres, minus L1, plus its
            // Height.
            var sleeveHeight = topIs.Location.Z.Feet2Mm(2) - topIs.L1 + topIs.Height;

            dims.Add(DrawEx.AlignedDimension(new Point2D(left - syveniaWall.Width, right + rebarMin - syveniaWall.BottomOffset), new Point2D(left - syveniaWall.Width, right), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            dims.Add(DrawEx.AlignedDimension(new Point2D(left - syveniaWall.Width, right + rebarMin - syveniaWall.BottomOffset), new Point2D(left - syveniaWall.Width, right + sleeveHeight - syveniaWall.BottomOffset), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            dims.Add(DrawEx.AlignedDimension(new Point2D(left - syveniaWall.Width, right + syveniaWall.Height), new Point2D(left - syveniaWall.Width, right + sleeveHeight - syveniaWall.BottomOffset), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            dims.Add(DrawEx.AlignedDimension(new Point2D(left - syveniaWall.Width, right + syveniaWall.Height), new Point2D(left - syveniaWall.Width, right + rebarMax - syveniaWall.BottomOffset), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            #endregion

            return dims;
        }

        /// <summary>
        /// Horizontal chain at y = Origin.Y over the X centres of bars of that name, framed by 0
        /// and Length. A gap of 140 or less at an odd index has its text moved to the gap's
        /// midpoint, 310 below the chain, so adjacent short gaps alternate text positions. Example:
        /// stops 0, 50, 150, 3000 give 50 at the default position, 100 moved down, and 2850 at the
        /// default.
        /// </summary>
        public static List<DxfEntity> GetBCutViewDetails(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase, Point2D Origin)
        {
            var left = (int)Origin.X;
            var right = (int)Origin.Y;
            var dims = new List<DxfEntity>();

            var xs = syveniaWall.StraightRebars.Where(x => x.Name == "2#竖向钢筋").Select(x => x.Center.X.FeetToMm(2)).Distinct().OrderBy(x => x).ToList();
            xs.Insert(0, 0);
            xs.Add(syveniaWall.Length);

            for (int i = 0; i < xs.Count - 1; i++)
            {
                if (xs[i + 1] - xs[i] > 140)
                {
                    dims.Add(DrawEx.AlignedDimension(new Point2D(left + xs[i], right), new Point2D(left + xs[i + 1], right), -250, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }
                else
                {
                    if (i % 2 == 1)
                    {
                        dims.Add(DrawEx.AlignedDimension(new Point2D(left + xs[i], right), new Point2D(left + xs[i + 1], right), -250, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(left + 0.5 * (xs[i + 1] + xs[i]), right - 310), 1));

                    }
                    else
                    {
                        dims.Add(DrawEx.AlignedDimension(new Point2D(left + xs[i], right), new Point2D(left + xs[i + 1], right), -250, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

                    }
                }
            }


            return dims;
        }

        /// <summary>
        /// Builds a framed detail of one groove at five times scale. It contains a 1500 by 1700
        /// frame centred on x = 0, the two wall faces as vertical lines at x = 500 and 500 − 5 ×
        /// Width, a labelled corner box, the depth text, the groove's front block, and dimension
        /// chains across and up the groove. The block is only looked up here, so Init must already
        /// have created the groove's "-Front" block; otherwise the lookup returns null.
        /// </summary>
        public static List<DxfEntity> GetAntiShearGrooveDetails(this DB.PC.SYVENIAWall syveniaWall, DB.AntiShearGroove groove, ModelBase modelBase)
        {
            var dims = new List<DxfEntity>();

            #region 尺寸
            var wallWidth = syveniaWall.Width * 5;
            var halfWidth = 750;
            var size = 850;
            var margin = 100;
            var textexternal = 250;
            // textX is the midpoint between the two face lines. Example: Width 200 gives wallWidth
            // 1000 and textX = 750 − 250 − 500 = 0.
            var textX = halfWidth - textexternal - wallWidth * 0.5;

            dims.Add(DrawEx.GetRentangle(new Point2D(-halfWidth, 0), new Point2D(halfWidth, 2 * size), modelBase.GetLayer(XBConfig.PCText)));

            dims.Add(new DxfLine(new Point2D(halfWidth - textexternal, margin), new Point2D(halfWidth - textexternal, 2 * size - margin)) { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
            dims.Add(new DxfLine(new Point2D(halfWidth - textexternal - wallWidth, margin), new Point2D(halfWidth - textexternal - wallWidth, 2 * size - margin)) { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });

            dims.Add(DrawEx.GetRentangle(new Point2D(halfWidth - 200, 0), new Point2D(halfWidth, 200), modelBase.GetLayer(XBConfig.PCText)));
            dims.Add(DrawEx.Addtext("a部", new Point2D(halfWidth - 100, 100), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
            dims.Add(DrawEx.Addtext("内凹" + groove.Depth, new Point2D(textX, size), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

            var blockname = groove.GetBlockName() + "-Front";
            var block = modelBase.GetBlock(blockname);
            // The ScaleFactor of 5 matches the factor applied to the wall width and to every
            // groove size below.
            var insert = new DxfInsert(block, new Point3D(textX, size, 0))
            { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Rotation = groove.Normal.GetRotation(), ScaleFactor = new Vector3D(5, 5, 5) };
            dims.Add(insert);

            // The groove is drawn at five times scale around (textX, size), so its lower-left
            // corner lies 2.5 × ExternalWidth to the left and 2.5 × ExternalHeight below. The
            // horizontal chain runs from the left face to the groove, then across slope, flat and
            // slope, and on to the right face. Example: ExternalWidth 60 and SlopeWidth 10 give
            // drawn segments 50, 200 and 50 starting at x = −150.
            var start = new Point2D(textX - groove.ExternalWidth * 2.5, size - groove.ExternalHeight * 2.5);
            dims.Add(DrawEx.AlignedDimension(new Point2D(halfWidth - textexternal - wallWidth, size - groove.ExternalHeight * 2.5), start, -200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.2));

            dims.Add(DrawEx.AlignedDimension(start, start + new Vector2D(groove.SlopeWidth * 5, 0), -200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.2));
            start += new Vector2D(groove.SlopeWidth * 5, 0);
            dims.Add(DrawEx.AlignedDimension(start, start + new Vector2D((groove.ExternalWidth - groove.SlopeWidth * 2) * 5, 0), -200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.2));
            start += new Vector2D((groove.ExternalWidth - groove.SlopeWidth * 2) * 5, 0);
            dims.Add(DrawEx.AlignedDimension(start, start + new Vector2D(groove.SlopeWidth * 5, 0), -200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.2));
            start += new Vector2D(groove.SlopeWidth * 5, 0);
            dims.Add(DrawEx.AlignedDimension(start, new Point2D(halfWidth - textexternal, start.Y), -200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.2));




            // The vertical chain at the groove's right edge splits the height the same way: slope,
            // ExternalHeight − 2 × SlopeWidth, then slope, each times five.
            var start1 = new Point2D(textX + groove.ExternalWidth * 2.5, size - groove.ExternalHeight * 2.5);
            dims.Add(DrawEx.AlignedDimension(start1, start1 + new Vector2D(0, groove.SlopeWidth * 5), 170, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.2));

            start1 += new Vector2D(0, groove.SlopeWidth * 5);
            dims.Add(DrawEx.AlignedDimension(start1, start1 + new Vector2D(0, (groove.ExternalHeight - groove.SlopeWidth * 2) * 5), 170, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.2));

            start1 += new Vector2D(0, (groove.ExternalHeight - groove.SlopeWidth * 2) * 5);
            dims.Add(DrawEx.AlignedDimension(start1, start1 + new Vector2D(0, groove.SlopeWidth * 5), 170, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.2));
            #endregion

            return dims;
        }

        /// <summary>
        /// Draws the rabbet profile at five times scale inside the same 1500 by 1700 frame as the
        /// groove detail. The boundary goes from (500, 300) up 750, then across by (RabbetWidth +
        /// RabbetObliqueWidth) × 5 − 5 × Width, down the oblique, left by RabbetWidth × 5, and down
        /// to y = 300. The net horizontal travel is −5 × Width, so the last line lands on the far
        /// wall face. Example: Width 200, RabbetWidth 100, RabbetObliqueWidth 20 and RabbetDepth 30
        /// pass through (500, 1050), (100, 1050), (0, 900) and (−500, 900).
        /// </summary>
        public static List<DxfEntity> GetRabbetDetails(this DB.PC.SYVENIAWall syveniaWall, ModelBase modelBase)
        {
            var dims = new List<DxfEntity>();

            #region 尺寸
            var wallWidth = syveniaWall.Width * 5;
            var halfWidth = 750;
            var size = 850;
            var margin = 300;
            var height = 750;
            var textexternal = 250;

            dims.Add(DrawEx.GetRentangle(new Point2D(-halfWidth, 0), new Point2D(halfWidth, 2 * size), modelBase.GetLayer(XBConfig.PCText)));

            var start = new Point2D(halfWidth - textexternal, margin);
            dims.Add(new DxfLine(start, start + new Vector2D(0, height)) { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
            start += new Vector2D(0, height);

            // The top segment's length is negative, running left, whenever the rabbet and oblique
            // widths together are narrower than the wall.
            dims.Add(new DxfLine(start, start + new Vector2D((syveniaWall.RabbetWidth + syveniaWall.RabbetObliqueWidth) * 5 - wallWidth, 0)) { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
            dims.Add(DrawEx.AlignedDimension(start, start + new Vector2D((syveniaWall.RabbetWidth + syveniaWall.RabbetObliqueWidth) * 5 - wallWidth, 0), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.2));

            start += new Vector2D((syveniaWall.RabbetWidth + syveniaWall.RabbetObliqueWidth) * 5 - wallWidth, 0);
            dims.Add(new DxfLine(start, start + new Vector2D(-syveniaWall.RabbetObliqueWidth * 5, -syveniaWall.RabbetDepth * 5)) { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
            dims.Add(DrawEx.AlignedDimension(start, start + new Vector2D(-syveniaWall.RabbetObliqueWidth * 5, 0), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.2));

            start += new Vector2D(-syveniaWall.RabbetObliqueWidth * 5, -syveniaWall.RabbetDepth * 5);
            dims.Add(new DxfLine(start, start + new Vector2D(-syveniaWall.RabbetWidth * 5, 0)) { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
            // The rabbet width is dimensioned on the top line, RabbetDepth × 5 above the rabbet
            // floor.
            dims.Add(DrawEx.AlignedDimension(start + new Vector2D(0, syveniaWall.RabbetDepth * 5), start + new Vector2D(-syveniaWall.RabbetWidth * 5, syveniaWall.RabbetDepth * 5), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.2));

            start += new Vector2D(-syveniaWall.RabbetWidth * 5, 0);
            dims.Add(DrawEx.AlignedDimension(start, start + new Vector2D(0, syveniaWall.RabbetDepth * 5), -150, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.2));

            // The drop of −height + RabbetDepth × 5 ends this line at y = 300, level with the
            // start of the first boundary line.
            dims.Add(new DxfLine(start, start + new Vector2D(0, -height + syveniaWall.RabbetDepth * 5)) { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });

            dims.Add(DrawEx.GetRentangle(new Point2D(halfWidth - 200, 0), new Point2D(halfWidth, 200), modelBase.GetLayer(XBConfig.PCText)));
            dims.Add(DrawEx.Addtext("b部", new Point2D(halfWidth - 100, 100), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
            #endregion

            return dims;
        }

        /// <summary>
        /// Keeps X and Y and sets Z to 0; every Transform helper ends with this to flatten the
        /// mapped point into the view plane.
        /// </summary>
        public static Point3D DeleteZ(this Point3D point)
        {
            return new Point3D(point.X, point.Y, 0);
        }
        /// <summary>
        /// The matrix swaps Y and Z and is symmetric, so rows or columns give the same result: (x,
        /// y, z) becomes (x, z), with elevation as the drawing's Y. Example: (100, 50, 800) maps to
        /// (100, 800, 0).
        /// </summary>
        public static Point3D TransformToFront(this XYZ xyz)
        {
            var point = xyz.GetPoint3D();
            var m = new Matrix3D
                   (new Vector3D(1, 0, 0),
                   new Vector3D(0, 0, 1),
                   new Vector3D(0, 1, 0));
            return (m * point).DeleteZ();
        }
        /// <summary>
        /// An identity matrix, so the top view is just (x, y) with Z dropped.
        /// </summary>
        public static Point3D TransformToTop(this XYZ xyz)
        {
            var point = xyz.GetPoint3D();
            var m = new Matrix3D
                   (new Vector3D(1, 0, 0),
                   new Vector3D(0, 1, 0),
                   new Vector3D(0, 0, 1));
            return (m * point).DeleteZ();
        }
        /// <summary>
        /// Same mapping as the XYZ overload, but the point is built directly from the components
        /// instead of through GetPoint3D.
        /// </summary>
        public static Point3D TransformToFront(this DbXYZ xyz)
        {
            var point = new Point3D(xyz.X, xyz.Y, xyz.Z);
            var m = new Matrix3D
                   (new Vector3D(1, 0, 0),
                   new Vector3D(0, 0, 1),
                   new Vector3D(0, 1, 0));
            return (m * point).DeleteZ();
        }

        /// <summary>
        /// Mirrors X while swapping Y and Z, so (x, y, z) becomes (−x, z); this is why back-view
        /// code places the wall between 0 and −Length.
        /// </summary>
        public static Point3D TransformToBack(this XYZ xyz)
        {
            var point = xyz.GetPoint3D();
            var m = new Matrix3D
                   (new Vector3D(-1, 0, 0),
                   new Vector3D(0, 0, 1),
                   new Vector3D(0, 1, 0));
            return (m * point).DeleteZ();
        }
        /// <summary>
        /// Same mirrored mapping as the XYZ overload, built directly from the components.
        /// </summary>
        public static Point3D TransformToBack(this DbXYZ xyz)
        {
            var point = new Point3D(xyz.X, xyz.Y, xyz.Z);
            var m = new Matrix3D
                   (new Vector3D(-1, 0, 0),
                   new Vector3D(0, 0, 1),
                   new Vector3D(0, 1, 0));
            return (m * point).DeleteZ();
        }

        /// <summary>
        /// (x, y, z) becomes (−x, −y): the top view turned half a turn.
        /// </summary>
        public static Point3D TransformToBackTop(this XYZ xyz)
        {
            var point = xyz.GetPoint3D();
            var m = new Matrix3D
                   (new Vector3D(-1, 0, 0),
                   new Vector3D(0, -1, 0),
                   new Vector3D(0, 0, 1));
            return (m * point).DeleteZ();
        }
        public static Point3D TransformToBackTop(this DbXYZ xyz)
        {
            var point = new Point3D(xyz.X, xyz.Y, xyz.Z);
            var m = new Matrix3D
                   (new Vector3D(-1, 0, 0),
                   new Vector3D(0, -1, 0),
                   new Vector3D(0, 0, 1));
            return (m * point).DeleteZ();
        }

        /// <summary>
        /// (x, y, z) becomes (−x, y); GetBottomViewDims relies on this negation when it frames bar
        /// centres with −Length and 0.
        /// </summary>
        public static Point3D TransformToBottom(this XYZ xyz)
        {
            var point = xyz.GetPoint3D();
            var m = new Matrix3D
                   (new Vector3D(-1, 0, 0),
                   new Vector3D(0, 1, 0),
                   new Vector3D(0, 0, 1));
            return (m * point).DeleteZ();
        }
        /// <summary>
        /// The left and right matrices differ only in the sign of the second vector's first
        /// component. Whether Matrix3D reads these vectors as rows or columns, the two views
        /// therefore come out mirrored in one drawing axis.
        /// </summary>
        public static Point3D TransformToLeft(this XYZ xyz)
        {
            var point = xyz.GetPoint3D();
            var m = new Matrix3D
                   (new Vector3D(0, 0, 1),
                   new Vector3D(-1, 0, 0),
                   new Vector3D(0, 1, 0));
            return (m * point).DeleteZ();
        }
        public static Point3D TransformToRight(this XYZ xyz)
        {
            var point = xyz.GetPoint3D();
            var m = new Matrix3D
                   (new Vector3D(0, 0, 1),
                   new Vector3D(1, 0, 0),
                   new Vector3D(0, 1, 0));
            return (m * point).DeleteZ();
        }
        /// <summary>
        /// Angle between −Y and the bar's normal, corrected by the bar's Rotation weighted by the
        /// dot product of −Y and the normal. Example: normal (0, −1, 0) gives 0 − Rotation, normal
        /// (0, 1, 0) gives π + Rotation, and a normal perpendicular to Y leaves Rotation out.
        /// </summary>
        public static double GetSideRotation(this StraightRebar straightRebar)
        {
            var xyz = straightRebar.Normal;
            var db0 = Vector3D.GetAngle(-Vector3D.YAxis, (Vector3D)xyz.GetPoint3D());
            var rotation = db0 - Vector3D.DotProduct(-Vector3D.YAxis, new Vector3D(xyz.X, xyz.Y, xyz.Z)) * straightRebar.Rotation;
            return rotation;
        }

        /// <summary>
        /// Angle of the vector from the X axis, measured around the Z axis.
        /// </summary>
        public static double GetRotationFixed(this XYZ xyz)
        {
            return Vector3D.GetAngleAroundAxis(Vector3D.XAxis, (Vector3D)xyz.GetPoint3D(), Vector3D.ZAxis);
        }
        /// <summary>
        /// Casts each coordinate to int, truncating toward zero: 12.9 becomes 12 and −12.9 becomes
        /// −12. Outlines sent to Clipper can therefore shift by up to one unit.
        /// </summary>
        public static List<IntPoint> toIntPointLst(this List<Point2D> pts)
        {
            return pts.Select(x => new IntPoint((int)x.X, (int)x.Y)).ToList();
        }
        #endregion
    }
}
