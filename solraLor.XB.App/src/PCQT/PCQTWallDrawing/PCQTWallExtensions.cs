/*
 * Turns a PCQTWall, whose sizes are integer millimetres and whose Revit geometry is in feet, into
 * CAD drawing data. Init fills the block table of a ModelBase with one block per component and
 * view, and only draws a block when a block of that name is missing, so it can run more than once.
 * The outline methods return vertex lists for the front, left, top and beam-opening views. The
 * dimension methods return lists of aligned dimensions and spacing texts for the sections and
 * views. The detail methods draw enlarged local sections, and the closing helpers convert feet to
 * millimetres and map 3D points onto view planes.
 */
using Autodesk.Revit.DB;
using ClipperLib;
using System;
using System.Collections.Generic;
using System.Linq;
using solraLor.XB.App.Drawing;
using solraLor.XB.App.PCB;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.DB.Rebar;
using solraLor.XB.Utilities;
using solraLor.XB.Utilities.Extension;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;

namespace solraLor.XB.App.PCQT.PCQTWallDrawing
{
    /// <summary>
    /// Static holder of extension methods with no fields of its own; the only state they touch is
    /// the ModelBase passed to Init and the dimension methods.
    /// </summary>
    public static class PCQTWallExtensions
    {
        /// <summary>
        /// 初始化PC构件图块
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <param name="modelBase"></param>
        public static void Init(this PCQTWall pcqtWall, ModelBase modelBase)
        {
            #region 线形钢筋
            // Each straight bar needs four view blocks, each keyed by GetBlockName() plus a
            // suffix; bars that share a block name share the blocks drawn for the first such bar.
            foreach (var rebar in pcqtWall.StraightRebars)
            {
                //梁腰筋-TopWithArc
                var blockName = rebar.GetBlockName() + "-TopWithArc";
                // The lookup by name is what prevents duplicates: a block is drawn and added only
                // when GetBlock finds nothing under this exact string, so a changed suffix points
                // at a different cached block.
                var block = modelBase.GetBlock(blockName);
                if (block == null)
                {
                    // The block made here is added to the model's block collection at once, so the
                    // next bar with the same name finds it on lookup.
                    block = rebar.DrawTopWithArc();
                    modelBase.Model.Blocks.Add(block);
                }


                //梁腰筋-Side
                blockName = rebar.GetBlockName() + "-Side";
                // The same look-up-then-draw pattern repeats for the side view; the local block
                // variable is reused for each view.
                block = modelBase.GetBlock(blockName);
                if (block == null)
                {
                    block = rebar.DrawSide();
                    modelBase.Model.Blocks.Add(block);
                }

                //梁腰筋-SideWithHook
                blockName = rebar.GetBlockName() + "-SideWidthHook";
                // The key built here carries the "-SideWidthHook" suffix, and that exact string is
                // the one the existence check uses.
                block = modelBase.GetBlock(blockName);
                if (block == null)
                {
                    block = rebar.DrawSideWithHook();
                    modelBase.Model.Blocks.Add(block);
                }

                //梁腰筋-Front
                blockName = rebar.GetBlockName() + "-Front";
                // The front view block closes the set of four for this bar.
                block = modelBase.GetBlock(blockName);
                if (block == null)
                {
                    block = rebar.DrawFront();
                    modelBase.Model.Blocks.Add(block);
                }

            }


            #endregion


            #region 孔洞
            // Sleeves get front, top and side blocks; only the front drawer takes the ModelBase as
            // an argument.
            foreach (var sleeve in pcqtWall.Sleeves)
            {
                // The front view key is GetBlockName() plus "-Front"; the top and side keys follow
                // the same pattern with their own suffixes.
                var blockName = sleeve.GetBlockName() + "-Front";
                var block = modelBase.GetBlock(blockName);
                if (block == null)
                {
                    block = sleeve.DrawFront(modelBase);
                    modelBase.Model.Blocks.Add(block);
                }


                //Top
                blockName = sleeve.GetBlockName() + "-Top";
                block = modelBase.GetBlock(blockName);
                if (block == null)
                {
                    block = sleeve.DrawTop();
                    modelBase.Model.Blocks.Add(block);
                }

                //Side
                blockName = sleeve.GetBlockName() + "-Side";
                block = modelBase.GetBlock(blockName);
                if (block == null)
                {
                    block = sleeve.DrawSide();
                    modelBase.Model.Blocks.Add(block);
                }
            }
            #endregion


            #region 抗剪槽
            // Anti-shear grooves get a front-view block only.
            foreach (var antiShearGroove in pcqtWall.AntiShearGrooves)
            {
                var blockName = antiShearGroove.GetBlockName() + "-Front";
                var block = modelBase.GetBlock(blockName);
                if (block == null)
                {
                    block = antiShearGroove.DrawFront();
                    modelBase.Model.Blocks.Add(block);
                }
            }
            #endregion


            #region 异型筋
            // Shaped bars get up to four view blocks: Front, OutFront, Side and Top; which drawer
            // is used depends on substrings of the block name.
            foreach (var rebar in pcqtWall.ComplexShapeRebars)
            {
                var blockName = rebar.GetBlockName() + "-Front";
                var block = modelBase.GetBlock(blockName);
                if (block == null)
                {
                    // Names containing 梁底筋, 梁腰筋 or 吊筋 are drawn by the beam-bar front drawer;
                    // every other name uses the plain DrawFront.
                    if (blockName.Contains("梁底筋")
                        || blockName.Contains("梁腰筋")
                        || blockName.Contains("吊筋"))
                    {
                        // LeftSideLength is passed through because the wall model treats the left
                        // projection as the X origin of the drawing.
                        block = rebar.DrawBeamBottomRebarFront(blockName, pcqtWall.LeftSideLength);
                    }
                    else
                    {
                        block = rebar.DrawFront();
                    }
                    modelBase.Model.Blocks.Add(block);
                }

                // The OutFront block exists only for 梁底筋 and 梁腰筋 bars; for other names the block
                // from GetBlock stays null and nothing is drawn.
                blockName = rebar.GetBlockName() + "-OutFront";
                block = modelBase.GetBlock(blockName);
                if (block == null)
                {
                    if (blockName.Contains("梁底筋")
                        || blockName.Contains("梁腰筋"))
                    {
                        block = rebar.DrawBeamBottomRebarFront(blockName, pcqtWall.LeftSideLength);
                    }
                    // This guard is needed because the branch above may leave block null, and a
                    // null block must not reach the block collection.
                    if (block != null)
                        modelBase.Model.Blocks.Add(block);
                }

                // Side view: bars named 竖直分布筋 use the dedicated vertical-bar side drawer, while
                // all others use DrawSide with the name.
                blockName = rebar.GetBlockName() + "-Side";
                block = modelBase.GetBlock(blockName);
                if (block == null)
                {
                    if (blockName.Contains("竖直分布筋"))
                    {
                        block = rebar.DrawVerticalRebarSide(blockName);
                    }
                    else
                    {
                        block = rebar.DrawSide(blockName);
                    }
                    modelBase.Model.Blocks.Add(block);
                }


                // The top view key, like the others, is rebuilt from GetBlockName() so that each
                // view is cached on its own.
                blockName = rebar.GetBlockName() + "-Top";
                block = modelBase.GetBlock(blockName);
                if (block == null)
                {
                    // For 竖直分布筋 the top-view block is produced by DrawSide under the "-Top" name;
                    // other bars use DrawTop, which also receives the whole wall.
                    if (blockName.Contains("竖直分布筋"))
                    {
                        block = rebar.DrawSide(blockName);
                    }
                    else
                    {
                        block = rebar.DrawTop(blockName, pcqtWall);
                    }
                    modelBase.Model.Blocks.Add(block);
                }

            }
            #endregion


            #region 梁闭口箍筋
            // Closed hoops get front, side and top blocks, each drawn without arguments.
            foreach (var rebar in pcqtWall.HoopRebars)
            {
                var blockName = rebar.GetBlockName() + "-Front";
                var block = modelBase.GetBlock(blockName);
                if (block == null)
                {
                    // The block returned by DrawFront is added under whatever name it carries,
                    // while the lookup above used the "-Front" key.
                    block = rebar.DrawFront();
                    modelBase.Model.Blocks.Add(block);
                }


                //Side
                blockName = rebar.GetBlockName() + "-Side";
                block = modelBase.GetBlock(blockName);
                if (block == null)
                {
                    block = rebar.DrawSide();
                    modelBase.Model.Blocks.Add(block);
                }

                //Top
                blockName = rebar.GetBlockName() + "-Top";
                block = modelBase.GetBlock(blockName);
                if (block == null)
                {
                    block = rebar.DrawTop();
                    modelBase.Model.Blocks.Add(block);
                }

            }

            #endregion


            #region 非箍筋
            // U-shaped bars get front, side and top blocks in the same look-up-then-draw pattern.
            foreach (var rebar in pcqtWall.URears)
            {
                var blockName = rebar.GetBlockName() + "-Front";
                var block = modelBase.GetBlock(blockName);
                if (block == null)
                {
                    // Both name tests, 箍筋 and U, lead to the same DrawFront call.
                    if (blockName.Contains("箍筋"))
                        block = rebar.DrawFront();
                    else if (blockName.Contains("U"))
                        block = rebar.DrawFront();
                    modelBase.Model.Blocks.Add(block);
                }


                // The side and top views need no name test.
                blockName = rebar.GetBlockName() + "-Side";
                block = modelBase.GetBlock(blockName);
                if (block == null)
                {
                    block = rebar.DrawSide();
                    modelBase.Model.Blocks.Add(block);
                }

                blockName = rebar.GetBlockName() + "-Top";
                block = modelBase.GetBlock(blockName);
                if (block == null)
                {
                    block = rebar.DrawTop();
                    modelBase.Model.Blocks.Add(block);
                }
            }

            #endregion


            #region 锚板
            // Anchor slabs get a left and a right front-view block, so both ends of a bar can show
            // a plate.
            foreach (var slab in pcqtWall.AnchorSlabs)
            {
                // The two keys differ only by the "-FrontLeft" and "-FrontRight" suffixes.
                var blockName = slab.GetBlockName() + "-FrontLeft";
                var block = modelBase.GetBlock(blockName);
                if (block == null)
                {
                    block = slab.DrawFrontLeft();
                    modelBase.Model.Blocks.Add(block);
                }

                blockName = slab.GetBlockName() + "-FrontRight";
                block = modelBase.GetBlock(blockName);
                if (block == null)
                {
                    block = slab.DrawFrontRight();
                    modelBase.Model.Blocks.Add(block);
                }
            }

            #endregion

        }

        /// <summary>
        /// 获取PC构件正视图轮廓
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <returns></returns>
        public static List<List<Point2D>> GetFront(this PCQTWall pcqtWall)
        {
            // The outer loop is built in feet in the XY plane: up TotalHeight from the origin,
            // right Length, down, then left back to the origin. For Length 3000 and TotalHeight
            // 2800 the corners are (0,0), (0,2800), (3000,2800) and (3000,0) in millimetres.
            var wallLine = Line.CreateBound(XYZ.Zero, XYZ.Zero.Add(XYZ.BasisY * pcqtWall.TotalHeight.MmToFeet()));
            // Each edge starts at the previous edge's end point, so the four lines form a closed
            // loop without gaps.
            var wallLine2 = Line.CreateBound(wallLine.GetEndPoint(1), wallLine.GetEndPoint(1).Add(XYZ.BasisX * pcqtWall.Length.MmToFeet()));
            var wallLine3 = Line.CreateBound(wallLine2.GetEndPoint(1), wallLine2.GetEndPoint(1).Add(-XYZ.BasisY * pcqtWall.TotalHeight.MmToFeet()));
            var wallLine4 = Line.CreateBound(wallLine3.GetEndPoint(1), wallLine3.GetEndPoint(1).Add(-XYZ.BasisX * pcqtWall.Length.MmToFeet()));

            // The outer loop is kept apart from the opening loops because the two lists go to the
            // profile cutter as separate arguments.
            var lines = new List<Line>
            {
                wallLine,
                wallLine2,
                wallLine3,
                wallLine4
            };

            // The opening loops collect four lines per beam opening, in the same winding as the
            // outer loop.
            var lines2 = new List<Line>();
            //梁洞
            foreach (var opening in pcqtWall.BeamOpenings)
            {
                // Openings with a null or empty ID are skipped, both here and in
                // GetSeconedBeamOpeningVertex.
                if (!string.IsNullOrEmpty(((Opening)opening).ID))
                {

                    // Location is in feet in model coordinates; its Z value gives the opening's
                    // bottom height.
                    var location = ((Opening)opening).Location;
                    // In this view opening.Length is the vertical extent and opening.Width the
                    // horizontal one.
                    double length = opening.Length;
                    //判断长度是否超出上边边界
                    var d = (DoubleEx.Feet2Mm(location.Z, 2) - pcqtWall.BottomOffset) + opening.Length - pcqtWall.TotalHeight;
                    // d is how far the opening's top rises above the wall top, measured from the
                    // wall base. For Z at 2500 mm, BottomOffset 100, Length 500 and TotalHeight
                    // 2800: 2400 + 500 - 2800 = 100, so the drawn height shrinks to 400.
                    if (d > 0)
                    {
                        // Only the drawn height is trimmed; the opening's own Length property
                        // keeps its value.
                        length -= d;
                    }

                    // Model X is moved by LeftSideLength and model Z by BottomOffset, so the
                    // opening is placed in the same frame as the outer loop, whose origin is the
                    // wall's bottom-left corner.
                    var beamOpeningStart = new XYZ(location.X - pcqtWall.LeftSideLength.MmToFeet(),
                        location.Z - pcqtWall.BottomOffset.MmToFeet(), 0);
                    // The opening is a rectangle drawn up, right, down and left from its
                    // bottom-left corner, using the clipped height and the full width.
                    var openingLine1 = Line.CreateBound(beamOpeningStart, beamOpeningStart.Add(XYZ.BasisY * length.MmToFeet()));
                    var openingLine2 = Line.CreateBound(openingLine1.GetEndPoint(1), openingLine1.GetEndPoint(1).Add(XYZ.BasisX * opening.Width.MmToFeet()));
                    var openingLine3 = Line.CreateBound(openingLine2.GetEndPoint(1), openingLine2.GetEndPoint(1).Add(-XYZ.BasisY * length.MmToFeet()));
                    var openingLine4 = Line.CreateBound(openingLine3.GetEndPoint(1), openingLine3.GetEndPoint(1).Add(-XYZ.BasisX * opening.Width.MmToFeet()));

                    lines2.Add(openingLine1);
                    lines2.Add(openingLine2);
                    lines2.Add(openingLine3);
                    lines2.Add(openingLine4);
                }
            }

            // The outer loop and the opening loops are handed to the profile cutter together; its
            // output lines are the edges flattened below.
            var facadeProfiles = PcbFloorUitils.GetCutedExtrusionProfiles(lines, lines2);

            // Every profile line adds both of its end points to one path, so lines that share a
            // point add that point twice in a row.
            List<ClipperLib.IntPoint> path = new List<ClipperLib.IntPoint>();
            foreach (var profile in facadeProfiles)
            {
                var start = profile.GetEndPoint(0);
                var end = profile.GetEndPoint(1);
                // Coordinates become whole millimetres, and BottomOffset is added back to Y, so
                // the returned outline sits at level height rather than at wall-base height.
                path.Add(new ClipperLib.IntPoint(Convert.ToInt64(start.X.FeetToMm()), Convert.ToInt64((start.Y.FeetToMm() + pcqtWall.BottomOffset))));
                path.Add(new ClipperLib.IntPoint(Convert.ToInt64(end.X.FeetToMm()), Convert.ToInt64((end.Y.FeetToMm() + pcqtWall.BottomOffset))));

            }
            // The single path is the only input to Clipper; there is no clip polygon.
            Clipper c = new ClipperLib.Clipper();
            c.AddPath(path, PolyType.ptSubject, true);

            List<List<IntPoint>> r = new List<List<IntPoint>>();
            // A difference with no clip polygons returns the subject resolved under the even-odd
            // rule into separate simple polygons. A path that loops around an opening thus ends up
            // as distinct polygons instead of one self-touching ring.
            c.Execute(ClipType.ctDifference, r, PolyFillType.pftEvenOdd);

            // Polygons are ordered by their smallest X, so the caller receives them left to right,
            // each already turned into Point2D values.
            var ouput = r.OrderBy(x => x.Min(y => y.X)).Select(x => x.Select(y => y.GetPoint2D()).ToList()).ToList();

            return ouput;
        }

        /// <summary>
        /// 获取左视图轮廓
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <returns></returns>
        public static DxfLwPolyline.VertexCollection GetLeftViewVertex(this PCQTWall pcqtWall)
        {
            // The left view maps each profile line, which lies in the YZ plane, to 2D: model Y
            // becomes X and model Z becomes Y.
            var lwpolyLine = new DxfLwPolyline.VertexCollection();

            // A null or empty Profiles list gives an empty vertex collection instead of an
            // exception.
            if (pcqtWall.Profiles != null && pcqtWall.Profiles.Any())
            {
                foreach (var profile in pcqtWall.Profiles)
                {
                    // Both end points of every line are added, so N lines give 2N vertices.
                    // Shifting by -Width places a section whose Y runs from 0 to Width between x =
                    // -Width and x = 0.
                    lwpolyLine.Add(new Point2D(profile.GetEndPoint(0).Y.FeetToMm(), profile.GetEndPoint(0).Z.FeetToMm()) + new Vector2D(-pcqtWall.Width, 0));
                    lwpolyLine.Add(new Point2D(profile.GetEndPoint(1).Y.FeetToMm(), profile.GetEndPoint(1).Z.FeetToMm()) + new Vector2D(-pcqtWall.Width, 0));
                }
            }
            return lwpolyLine;
        }

        /// <summary>
        /// 获取梁开洞轮廓
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <returns></returns>
        public static DxfLwPolyline.VertexCollection GetSeconedBeamOpeningVertex(this PCQTWall pcqtWall, int mark = 1)
        {
            // All beam openings are packed into one vertex collection, four vertices per opening,
            // each rectangle as deep as BeamWidth in plan.
            var lwpolyLine = new DxfLwPolyline.VertexCollection();

            if (pcqtWall.BeamOpenings != null)
            {
                foreach (var opening in pcqtWall.BeamOpenings)
                {
                    if (!string.IsNullOrEmpty(((Opening)opening).ID))
                    {
                        double displacement = 0;
                        // Only mark == -1 shifts the rectangles left by the wall length; any other
                        // value leaves them unshifted.
                        if (mark == -1)
                            displacement = -pcqtWall.Length;

                        // Left is measured from the model origin, so LeftSideLength is taken off.
                        // For Left 1200, LeftSideLength 200, Width 300 and BeamWidth 200 the
                        // corners are (1000,0), (1300,0), (1300,200) and (1000,200); with mark -1
                        // and Length 3000 they run from x = -2000 to x = -1700.
                        var start = new Point2D(displacement + opening.Left - pcqtWall.LeftSideLength, 0);
                        var vertex2 = start + new Vector2D(opening.Width, 0);
                        // The rectangle's height in this view is the beam width, not any size
                        // taken from the opening.
                        var vertex3 = vertex2 + new Vector2D(0, pcqtWall.BeamWidth);
                        var vertex4 = start + new Vector2D(0, pcqtWall.BeamWidth);
                        lwpolyLine.Add(start);
                        lwpolyLine.Add(vertex2);
                        lwpolyLine.Add(vertex3);
                        lwpolyLine.Add(vertex4);
                    }
                }
            }
            return lwpolyLine;
        }

        /// <summary>
        /// 获取梁左视图外轮廓
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <returns></returns>
        public static DxfLwPolyline.VertexCollection GetBeamLeftViewVertex(this PCQTWall pcqtWall)
        {
            // The beam cross-section is drawn as a rectangle with both diagonals, as one vertex
            // chain.
            var lwpolyLine = new DxfLwPolyline.VertexCollection();

            //外横截面

            var vertext1 = new Point2D(0, 0) + new Vector2D(-pcqtWall.Width, pcqtWall.LevelHeight - pcqtWall.BeamHeight + pcqtWall.BeamOverLevelHeight);
            // The bottom-left corner sits at x = -Width and at the beam-bottom height LevelHeight
            // - BeamHeight + BeamOverLevelHeight. For 3000, 500 and 100 the beam spans y = 2600 to
            // 3100, and for Width = BeamWidth = 200 it spans x = -200 to 0.
            var vertext2 = vertext1 + new Vector2D(pcqtWall.BeamWidth, 0);
            var vertext3 = vertext2 + new Vector2D(0, pcqtWall.BeamHeight);
            var vertext4 = vertext3 + new Vector2D(-pcqtWall.BeamWidth, 0);
            lwpolyLine.Add(vertext1);
            lwpolyLine.Add(vertext2);
            lwpolyLine.Add(vertext3);
            lwpolyLine.Add(vertext4);

            // After the four corners, the order v1, v3, v2, v4 closes the rectangle, runs diagonal
            // v1–v3, follows edge v3–v2, then runs diagonal v2–v4.
            lwpolyLine.Add(vertext1);
            lwpolyLine.Add(vertext3);
            lwpolyLine.Add(vertext2);
            lwpolyLine.Add(vertext4);

            return lwpolyLine;
        }

        /// <summary>
        /// 获取PC构件顶视图轮廓
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <returns></returns>
        public static DxfLwPolyline.VertexCollection GetTopViewVertex(this PCQTWall pcqtWall, int width, string grooveName = "")
        {
            // Groove sizes default to zero, and with zeros the notch points collapse onto the
            // plain rectangle's edges.
            int depth = 0;
            int externalWidth = 0;
            int slopeWidth = 0;

            // Only the two named groove types fill the notch sizes, and both branches copy them in
            // the same way from the first groove of that name; an empty list or any other name
            // keeps the zeros.
            if (grooveName == "填充墙柔性材料")
            {
                var grooves = pcqtWall.AntiShearGrooves.Where(x => x.Name == grooveName).ToList();
                if (grooves.Any())
                {
                    var first = grooves.First();
                    depth = first.Depth;
                    externalWidth = first.ExternalWidth;
                    slopeWidth = first.SlopeWidth;
                }
            }
            else if (grooveName == "填充墙梁剪力槽")
            {
                var grooves = pcqtWall.AntiShearGrooves.Where(x => x.Name == grooveName).ToList();
                if (grooves.Any())
                {
                    var first = grooves.First();
                    depth = first.Depth;
                    externalWidth = first.ExternalWidth;
                    slopeWidth = first.SlopeWidth;
                }
            }



            // The outline runs a, b, c, d, e, f, j, g, h, i, l, k: the bottom edge, up the right
            // end with an inward notch, the top edge, then down the left end with the mirror-image
            // notch.
            var lwpolyLine = new DxfLwPolyline.VertexCollection();
            var a = new Point2D(0, 0);
            var b = new Point2D(pcqtWall.Length, 0);
            // (width - externalWidth) / 2 is integer division, so an odd difference is truncated:
            // 201 - 60 gives 70.
            var c = b + new Vector2D(0, ((width - externalWidth) / 2));
            // The notch goes in by depth and steps by slopeWidth on each side, so its inner flat
            // is externalWidth - 2*slopeWidth long. For width 200, externalWidth 60, depth 20 and
            // slopeWidth 10 at Length 3000: c = (3000,70), d = (2980,80), e = (2980,120), f =
            // (3000,130).
            var d = c + new Vector2D(-depth, slopeWidth);
            var e = d + new Vector2D(0, (externalWidth - 2 * slopeWidth));
            var f = e + new Vector2D(depth, slopeWidth);
            // j and g are the far corners at y = width; width is a parameter and may differ from
            // the wall's own Width.
            var j = b + new Vector2D(0, width);
            var g = a + new Vector2D(0, width);
            // The left-end points copy the Y values of the right-end notch, with depth measured
            // from x = 0 inward, so both ends match: h = (0,130), i = (20,120), l = (20,80), k =
            // (0,70) in the example above.
            var h = a + new Vector2D(0, f.Y);
            var i = a + new Vector2D(depth, e.Y);
            var l = a + new Vector2D(depth, d.Y);
            var k = a + new Vector2D(0, c.Y);

            lwpolyLine.Add(a);
            lwpolyLine.Add(b);
            lwpolyLine.Add(c);
            lwpolyLine.Add(d);
            lwpolyLine.Add(e);
            lwpolyLine.Add(f);
            lwpolyLine.Add(j);
            lwpolyLine.Add(g);
            lwpolyLine.Add(h);
            lwpolyLine.Add(i);
            lwpolyLine.Add(l);
            lwpolyLine.Add(k);

            return lwpolyLine;
        }


        #region 尺寸标注
        /// <summary>
        /// 获取右视图尺寸标注
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <param name="modelBase"></param>
        /// <returns></returns>
        public static List<DxfEntity> GetRightViewDims(this PCQTWall pcqtWall, ModelBase modelBase)
        {
            // The right view only gets the thickness dimension, from x = -Width to 0, offset -300.
            var dims = new List<DxfEntity>();
            //宽度
            dims.Add(
                DrawEx.AlignedDimension(new Point2D(-pcqtWall.Width, 0), new Point2D(0, 0), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            return dims;

        }

        /// <summary>
        /// 左视图尺寸标注
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <param name="modelBase"></param>
        /// <returns></returns>
        public static List<DxfEntity> GetLeftViewDims(this PCQTWall pcqtWall, ModelBase modelBase)
        {
            // The left view dimensions the thickness from 0 to Width along the bottom.
            var dims = new List<DxfEntity>();
            //宽度
            dims.Add(
                DrawEx.AlignedDimension(new Point2D(0, 0), new Point2D(pcqtWall.Width, 0), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            // Along x = Width, the first vertical dimension runs from BottomOffset to the beam
            // bottom, LevelHeight - BeamHeight + BeamOverLevelHeight.
            dims.Add(
                DrawEx.AlignedDimension(new Point2D(pcqtWall.Width, pcqtWall.BottomOffset), new Point2D(pcqtWall.Width, pcqtWall.LevelHeight - pcqtWall.BeamHeight + pcqtWall.BeamOverLevelHeight), 200,
                                     modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            // The second vertical dimension runs from the beam bottom to the beam top, LevelHeight
            // + BeamOverLevelHeight; it is always BeamHeight long.
            dims.Add(
                DrawEx.AlignedDimension(new Point2D(pcqtWall.Width, pcqtWall.LevelHeight - pcqtWall.BeamHeight + pcqtWall.BeamOverLevelHeight), new Point2D(pcqtWall.Width, pcqtWall.LevelHeight + pcqtWall.BeamOverLevelHeight), 200,
                                     modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            return dims;
        }

        /// <summary>
        /// 获取A剖面尺寸标注
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <param name="modelBase"></param>
        /// <returns></returns>
        public static List<DxfEntity> GetAcutViewDims(this PCQTWall pcqtWall, ModelBase modelBase)
        {
            // The A section gets the thickness dimension, a chain of horizontal-bar heights with
            // spacing notes, dimensions for the connecting bars, and the beam-bar height chain on
            // the other face. The First call below throws when no bar is named 水平分布钢筋.
            var dims = new List<DxfEntity>();
            //宽度
            dims.Add(
                DrawEx.AlignedDimension(new Point2D(-pcqtWall.Width, 0), new Point2D(0, 0), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            // 水平分布筋
            int rebarDiameter =
                    pcqtWall.StraightRebars.First(
                        x => x.Name == "水平分布钢筋")
                        .Diameter;

            // Only bars whose centre Y is below half the wall thickness are kept, so the bars on a
            // single face are counted and those on the opposite face do not double every height.
            var heigthPointList =
                pcqtWall.StraightRebars.Where(
                    x => x.Name == "水平分布钢筋" && x.Center.Y < pcqtWall.Width.MmToFeet() * 0.5).Select(
                    x => DoubleEx.Feet2Mm(x.Center.Z, 2)).ToList();

            // BottomOffset and LevelHeight bound the chain, so it starts at the wall base and ends
            // at level height.
            heigthPointList.Add(pcqtWall.BottomOffset);
            heigthPointList.Add(pcqtWall.LevelHeight);

            // Sorting and then Distinct turns bars at the same height, and a bound that matches a
            // bar height, into one point.
            heigthPointList = heigthPointList.OrderBy(x => x).Distinct().ToList();
            // current marks the start of the run being gathered; spacing starts at 0 so the first
            // gap never matches.
            var current = heigthPointList[0];
            double spacing = 0;

            var cnt = 1;
            // Run-length grouping: equal gaps, within 0.5 mm, extend a run, and a different gap
            // closes the run from current to point1. For points 100, 200, 400, 600, 800 and 3000
            // the output is dimension 100–200, then 200–800 with a note at height 500 showing
            // spacing 200, then 800–3000 from the last-pair rule.
            for (int i = 0; i < heigthPointList.Count() - 1; i++)
            {
                var point1 = heigthPointList[i];

                var point2 = heigthPointList[i + 1];

                var a = point2 - point1;

                // The 0.5 mm tolerance absorbs the rounding to two decimals done by Feet2Mm.
                if (Math.Abs(a - spacing) < 0.5)
                {
                    cnt++;
                }
                else
                {
                    // On the first step current equals point1, so nothing is emitted and spacing
                    // stays 0; the first real gap is only taken up on the following step.
                    if (Math.Abs(current - point1) > 0.5)
                    {
                        // The dimension sits at x = 0 with offset 250, and the spacing text is
                        // placed at x = 310, just outside it.
                        dims.Add(DrawEx.AlignedDimension(new Point2D(0, current), new Point2D(0, point1), 250, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

                        //增加钢筋间距标静
                        if (cnt > 1)
                        {
                            var z = (current + point1) * 0.5;
                            // The note reads XBConfig.III, then the diameter, then "@", then the
                            // run's spacing; only runs of two or more equal gaps get one.
                            var dimDiameter = DrawEx.Addtext(string.Format("{0}{1}@{2}", XBConfig.III, rebarDiameter, spacing), new Point2D(310, z), 90, modelBase.GetLayer(XBConfig.PCDim), modelBase.DimTextStyle);
                            // The text is turned a quarter turn so that it reads along the
                            // vertical dimension line.
                            dimDiameter.Rotation = Math.PI * 0.5;
                            dims.Add(dimDiameter);
                        }

                        // The closed run's end becomes the new start, and the gap just measured
                        // becomes the spacing the next gaps are compared with.
                        current = point1;
                        spacing = a;
                        cnt = 1;
                    }


                }

                // The last pair of points is always dimensioned on its own, whatever the run state
                // is.
                if (i == heigthPointList.Count() - 2)
                    dims.Add(DrawEx.AlignedDimension(new Point2D(0, heigthPointList[i]), new Point2D(0, heigthPointList[i + 1]), 250, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));



            }

            // 非预应力筋 填充墙连接钢筋

            var stransRebars =
               pcqtWall.StraightRebars.Where(x => x.Name == "填充墙连接钢筋");


            // Each connecting bar is dimensioned from LevelHeight to its centre Z plus half its
            // length, in millimetres; equal heights are merged by Distinct.
            if (stransRebars.Any())
            {
                //非预应力筋 填充墙连接钢筋

                var heigthPointList1 = stransRebars.Select(
                    a => a.Center.Z.FeetToMm() + a.Length / 2d).Distinct().ToList();

                // These dimensions all use offset 250 and so share the horizontal-bar chain's
                // dimension line.
                for (int i = 0; i < heigthPointList1.Count; i++)
                {
                    dims.Add(DrawEx.AlignedDimension(new Point2D(0, pcqtWall.LevelHeight), new Point2D(0, heigthPointList1[i]), 250,
                                modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }
            }

            // 梁腰筋
            var rectShapeRebar =
                pcqtWall.ComplexShapeRebars.Where(
                 a => a.Name.Contains("梁腰筋") || a.Name.Contains("梁底筋")).Select(a => a.Location.Z.FeetToMm()).Distinct()
                    .ToList();

            // 梁腰筋 填充墙梁腰筋
            var straightRebarPoint =
                pcqtWall.StraightRebars.Where(
                    a => a.Name == "填充墙梁腰筋").Select(
                    a => a.Center.Z.FeetToMm()).Distinct().ToList();

            // Beam bar heights come from two sources, shaped 梁腰筋/梁底筋 bars by Location.Z and
            // straight 填充墙梁腰筋 bars by Center.Z, each made distinct on its own before they are
            // joined.
            rectShapeRebar.AddRange(straightRebarPoint);

            // The beam bottom and the beam top are added so that the chain covers the full beam
            // depth: 2600 and 3100 for LevelHeight 3000, BeamHeight 500 and BeamOverLevelHeight
            // 100.
            rectShapeRebar.Add(pcqtWall.LevelHeight - pcqtWall.BeamHeight + pcqtWall.BeamOverLevelHeight);
            rectShapeRebar.Add(pcqtWall.LevelHeight + pcqtWall.BeamOverLevelHeight);

            // The list is sorted but not made distinct again, so a height found in both sources
            // yields a zero-length dimension.
            rectShapeRebar = rectShapeRebar.OrderBy(a => a).ToList();

            // The chain is drawn along x = -Width at offset -200, the face opposite the
            // horizontal-bar chain.
            for (int i = 0; i < rectShapeRebar.Count - 1; i++)
            {
                dims.Add(DrawEx.AlignedDimension(new Point2D(-pcqtWall.Width, rectShapeRebar[i]),
                                             new Point2D(-pcqtWall.Width, rectShapeRebar[i + 1]), -200,
                                             modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }

            return dims;
        }

        /// <summary>
        /// 获取C剖面尺寸标注
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <param name="modelBase"></param>
        /// <returns></returns>
        public static List<DxfEntity> GetCcutViewDims(this PCQTWall pcqtWall, ModelBase modelBase)
        {
            // The C section repeats the A-section steps exactly: thickness, horizontal-bar runs
            // with spacing notes, connecting bars, then the beam-bar chain. The First call throws
            // when no 水平分布钢筋 bar exists.
            var dims = new List<DxfEntity>();
            //宽度
            dims.Add(
                DrawEx.AlignedDimension(new Point2D(-pcqtWall.Width, 0), new Point2D(0, 0), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            // 水平分布筋
            int rebarDiameter =
                pcqtWall.StraightRebars.First(
                    x => x.Name == "水平分布钢筋")
                    .Diameter;

            // As in the A section, only bars on the face below half the thickness are taken, with
            // heights rounded to two decimals.
            var heigthPointList =
                pcqtWall.StraightRebars.Where(
                    x => x.Name == "水平分布钢筋" && x.Center.Y < pcqtWall.Width.MmToFeet() * 0.5).Select(
                    x => DoubleEx.Feet2Mm(x.Center.Z, 2)).ToList();

            heigthPointList.Add(pcqtWall.BottomOffset);
            heigthPointList.Add(pcqtWall.LevelHeight);

            // Distinct after sorting merges equal heights before the run grouping starts.
            heigthPointList = heigthPointList.OrderBy(x => x).Distinct().ToList();
            var current = heigthPointList[0];
            double spacing = 0;

            var cnt = 1;
            for (int i = 0; i < heigthPointList.Count() - 1; i++)
            {
                var point1 = heigthPointList[i];

                var point2 = heigthPointList[i + 1];

                var a = point2 - point1;

                // The grouping is the same: equal gaps within 0.5 mm extend a run, and any other
                // gap closes it and resets current, spacing and cnt.
                if (Math.Abs(a - spacing) < 0.5)
                {
                    cnt++;
                }
                else
                {
                    if (Math.Abs(current - point1) > 0.5)
                    {
                        // Each closed run becomes a dimension at x = 0; a run of more than one gap
                        // also gets a rotated spacing note at x = 310.
                        dims.Add(DrawEx.AlignedDimension(new Point2D(0, current), new Point2D(0, point1), 250, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

                        //增加钢筋间距标静
                        if (cnt > 1)
                        {
                            var z = (current + point1) * 0.5;
                            var dimDiameter = DrawEx.Addtext(string.Format("{0}{1}@{2}", XBConfig.III, rebarDiameter, spacing), new Point2D(310, z), 90, modelBase.GetLayer(XBConfig.PCDim), modelBase.DimTextStyle);
                            dimDiameter.Rotation = Math.PI * 0.5;
                            dims.Add(dimDiameter);
                        }

                        current = point1;
                        spacing = a;
                        cnt = 1;
                    }


                }

                // The last pair is always dimensioned on its own.
                if (i == heigthPointList.Count() - 2)
                    dims.Add(DrawEx.AlignedDimension(new Point2D(0, heigthPointList[i]), new Point2D(0, heigthPointList[i + 1]), 250, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));



            }

            // 非预应力筋 填充墙连接钢筋

            var stransRebars =
               pcqtWall.StraightRebars.Where(x => x.Name == "填充墙连接钢筋");


            // Connecting-bar dimensions go from LevelHeight to each bar's centre Z plus half its
            // length.
            if (stransRebars.Any())
            {
                var heigthPointList1 = stransRebars.Select(
                    a => a.Center.Z.FeetToMm() + a.Length / 2d).Distinct().ToList();

                for (int i = 0; i < heigthPointList1.Count; i++)
                {
                    dims.Add(DrawEx.AlignedDimension(new Point2D(0, pcqtWall.LevelHeight), new Point2D(0, heigthPointList1[i]), 250,
                                modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }
            }

            //非预应力筋  梁腰筋
            var rectShapeRebar =
                pcqtWall.ComplexShapeRebars.Where(
                 a => a.Name.Contains("梁腰筋") || a.Name.Contains("梁底筋")).Select(a => a.Location.Z.FeetToMm()).Distinct()
                    .ToList();

            //非预应力筋  填充墙梁腰筋
            var straightRebarPoint =
                pcqtWall.StraightRebars.Where(
                     a => a.Name == "填充墙梁腰筋").Select(
                    a => a.Center.Z.FeetToMm()).Distinct().ToList();

            // Straight beam-bar heights are joined to the shaped ones, and the beam bottom and top
            // are added next.
            rectShapeRebar.AddRange(straightRebarPoint);

            rectShapeRebar.Add(pcqtWall.LevelHeight - pcqtWall.BeamHeight + pcqtWall.BeamOverLevelHeight);
            rectShapeRebar.Add(pcqtWall.LevelHeight + pcqtWall.BeamOverLevelHeight);

            rectShapeRebar = rectShapeRebar.OrderBy(a => a).ToList();

            // The beam chain sits at x = -Width with offset -200.
            for (int i = 0; i < rectShapeRebar.Count - 1; i++)
            {
                dims.Add(DrawEx.AlignedDimension(new Point2D(-pcqtWall.Width, rectShapeRebar[i]),
                                             new Point2D(-pcqtWall.Width, rectShapeRebar[i + 1]), -200,
                                             modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }

            return dims;
        }

        /// <summary>
        /// 获取B剖面尺寸标注
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <param name="modelBase"></param>
        /// <returns></returns>
        public static List<DxfEntity> GetBcutViewDims(this PCQTWall pcqtWall, ModelBase modelBase)
        {
            // The B section is a plan rectangle Length by Width with two dimensions.
            var dims = new List<DxfEntity>();

            // The length runs along y = 0, and the offset -Width moves its dimension line a full
            // wall thickness below the edge.
            dims.Add(DrawEx.AlignedDimension(new Point2D(0, 0), new Point2D(pcqtWall.Length, 0), -pcqtWall.Width, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            // The thickness runs up the right end at x = Length, offset by Width.
            dims.Add(DrawEx.AlignedDimension(new Point2D(pcqtWall.Length, 0), new Point2D(pcqtWall.Length, pcqtWall.Width), pcqtWall.Width, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            return dims;
        }

        /// <summary>
        /// 获取背视图尺寸标注
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <param name="modelBase"></param>
        /// <returns></returns>
        public static List<DxfEntity> GetBackViewDims(this PCQTWall pcqtWall, ModelBase modelBase)
        {
            // The back view is mirrored, so the length runs from 0 toward -Length.
            var dims = new List<DxfEntity>();
            //长度
            dims.Add(
                DrawEx.AlignedDimension(new Point2D(0, 0), new Point2D(-pcqtWall.Length, 0), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            dims.Add(
                DrawEx.AlignedDimension(new Point2D(-pcqtWall.Length, 0), new Point2D(-pcqtWall.Length, 0), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            //可见立面高度
            dims.Add(
               DrawEx.AlignedDimension(new Point2D(0, 0), new Point2D(0, pcqtWall.BottomOffset), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            // The vertical chain at x = 0 runs 0→BottomOffset, BottomOffset→BottomOffset +
            // TotalHeight, then up to LevelHeight. With 20, 2780 and 3000 the pieces are 20, 2780
            // and 200.
            dims.Add(
                DrawEx.AlignedDimension(new Point2D(0, pcqtWall.BottomOffset), new Point2D(0, (pcqtWall.BottomOffset + pcqtWall.TotalHeight)), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            // The top piece is LevelHeight minus the wall top, so it is zero when the wall reaches
            // the level exactly.
            dims.Add(
               DrawEx.AlignedDimension(new Point2D(0, (pcqtWall.BottomOffset + pcqtWall.TotalHeight)), new Point2D(0, pcqtWall.LevelHeight), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            return dims;
        }

        /// <summary>
        /// 获取D剖面尺寸标注
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <param name="modelBase"></param>
        /// <param name="verticalRebarName">标注位置的竖向筋（有窗填充墙为窗边竖向筋）</param>
        /// <returns></returns>
        public static List<DxfEntity> GetDcutViewDims(this PCQTWall pcqtWall, ModelBase modelBase, string verticalRebarName = "竖直分布筋")
        {
            // Only the first shaped bar named 填充墙梁底筋 is used, to find how far the bottom bar
            // projects past each end of the wall.
            var beamBottomRebar = pcqtWall.ComplexShapeRebars.Where(x => x.Name == "填充墙梁底筋").FirstOrDefault();

            var dims = new List<DxfEntity>();

            var list = new List<int>();

            var list1 = new List<int>();

            // With no such bar, the chain starts at 0 and ends at Length.
            if (beamBottomRebar != null)
            {
                // xx starts as the first leg's length in whole millimetres and is then adjusted by
                // the hook rule.
                var xx = beamBottomRebar.RebarLines.First().Length.FeetToMm();
                // The adjustments are: three legs with a start hook add 20 plus half the diameter;
                // no start hook takes 20 off; otherwise half the diameter is added. For a 300 mm
                // leg, three legs, a hook and a 13 mm bar: 300 + 20 + 6 = 326, since 13/2 is
                // integer division.
                if (beamBottomRebar.RebarLines.Count == 3 && beamBottomRebar.StartHook.Angle != 0)
                {
                    xx = xx + 20 + beamBottomRebar.Diameter / 2;
                }
                else
                {
                    // An angle of exactly 0 counts as no hook.
                    if (beamBottomRebar.StartHook.Angle == 0)
                    {
                        xx = xx - 20;
                    }
                    else
                    {
                        xx = xx + beamBottomRebar.Diameter / 2;
                    }
                }
                // The value is stored as negative so that the chain starts left of the wall's
                // start face.
                list.Add(-xx);
            }

            // 0, the wall's start face, is always a point of the chain.
            list.Add(0);

            // The vertical bars named verticalRebarName are placed relative to the wall start by
            // taking off LeftSideLength, then made distinct and sorted.
            list1 = pcqtWall.ComplexShapeRebars.Where(x => x.Name == verticalRebarName).Select(x => x.Location.X.FeetToMm() - pcqtWall.LeftSideLength).Distinct().OrderBy(x => x).ToList();

            // list1[0] throws when no bar of that name exists, so the D section needs at least one
            // vertical distribution bar. That first bar is added to the chain right after 0.
            list.Add(list1[0]);

            // Length is appended so that the bar chain reaches the wall's end face.
            list1.Add(pcqtWall.Length);

            // The end projection mirrors the start: the last leg with EndHook uses the same
            // three-way rule, and the point is placed at Length + yy.
            if (beamBottomRebar != null)
            {
                var yy = beamBottomRebar.RebarLines.Last().Length.FeetToMm();
                if (beamBottomRebar.RebarLines.Count == 3 && beamBottomRebar.EndHook.Angle != 0)
                {
                    yy = yy + 20 + beamBottomRebar.Diameter / 2;
                }
                else
                {
                    if (beamBottomRebar.EndHook.Angle == 0)
                    {
                        yy = yy - 20;
                    }
                    else
                    {
                        yy = yy + beamBottomRebar.Diameter / 2;
                    }
                }
                list1.Add(pcqtWall.Length + yy);
            }

            // The chain is ordered as: start projection, 0, the bar positions, Length, end
            // projection.
            list.AddRange(list1);

            // Each neighbouring pair becomes one dimension along y = 0 with offset -250.
            for (int i = 0; i < list.Count - 1; i++)
            {
                dims.Add(DrawEx.AlignedDimension(new Point2D(list[i], 0), new Point2D(list[i + 1], 0), -250,
                                modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }

            // The second chain, along y = BeamWidth, dimensions stirrup positions: closed 梁闭口箍筋
            // hoops first, relative to the wall start.
            list = pcqtWall.HoopRebars.Where(x => x.Name == "梁闭口箍筋").Select(x => x.Center.X.FeetToMm() - pcqtWall.LeftSideLength).Distinct().OrderBy(x => x).ToList();

            int diameter = 0;
            // The diameter comes from the first hoop of any name; with no hoops at all, open 梁开口箍筋
            // U bars are used instead. URears.First() throws when that list is empty too.
            if (pcqtWall.HoopRebars.Any())
            {
                diameter = pcqtWall.HoopRebars.First().Diameter;
            }
            else
            {
                list = pcqtWall.URears.Where(x => x.Name == "梁开口箍筋").Select(x => x.Location.X.FeetToMm() - pcqtWall.LeftSideLength).Distinct().OrderBy(x => x).ToList();
                diameter = pcqtWall.URears.First().Diameter;
            }

            // 0 is added so that the runs are measured from the wall start, then the points are
            // made distinct and sorted.
            list.Add(0);
            list = list.Distinct().OrderBy(x => x).ToList();
            // The last point is repeated so that the final gap is 0; that differs from any real
            // spacing and forces the last run to close inside the loop.
            list.Add(list.Last());

            // current starts at the smallest point, which is 0 unless a stirrup lies left of the
            // wall start.
            var current = list[0];
            int spacing = 0;
            int cnt = 1;

            // The first dimension runs from 0 to that smallest point.
            dims.Add(DrawEx.AlignedDimension(new Point2D(0, pcqtWall.BeamWidth), new Point2D(current, pcqtWall.BeamWidth), 250, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            // For stirrups at 50, 150, 250 and 350 the list is 0, 50, 150, 250, 350, 350. The
            // output is 0–50, then 50–350 with the note "@100" centred at x = 200, and the last
            // step finds gap 0, which closes the run.
            for (int i = 0; i < list.Count() - 1; i++)
            {
                var point1 = list[i];

                var point2 = list[i + 1];

                var a = point2 - point1;

                // spacing is an int here, so the 0.5 tolerance only matches equal whole-millimetre
                // gaps.
                if (Math.Abs(a - spacing) < 0.5)
                {
                    cnt++;
                }
                else
                {
                    // As in the height chains, the first step emits nothing because current equals
                    // point1.
                    if (Math.Abs(current - point1) > 0.5)
                    {
                        dims.Add(DrawEx.AlignedDimension(new Point2D(current, pcqtWall.BeamWidth), new Point2D(point1, pcqtWall.BeamWidth), 250, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

                        //增加钢筋间距标静
                        if (cnt > 1)
                        {
                            var z = (current + point1) * 0.5;
                            // The note sits 100 above the dimension line at the run's midpoint,
                            // with rotation 0 because this chain is horizontal.
                            var dimDiameter = DrawEx.Addtext(string.Format("{0}{1}@{2}", XBConfig.III, diameter, spacing), new Point2D(z, pcqtWall.BeamWidth + 100), 90, modelBase.GetLayer(XBConfig.PCDim), modelBase.DimTextStyle);
                            dimDiameter.Rotation = 0;
                            dims.Add(dimDiameter);
                        }


                        // current, spacing and cnt are reset to start the next run.
                        current = point1;
                        spacing = a;
                        cnt = 1;
                    }


                }

            }

            // The closing piece runs from the last stirrup to the wall's end face, Length.
            dims.Add(DrawEx.AlignedDimension(new Point2D(list.Last(), pcqtWall.BeamWidth), new Point2D(pcqtWall.Length, pcqtWall.BeamWidth), 250, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            // The beam width is dimensioned at the right end, from 0 to BeamWidth.
            dims.Add(DrawEx.AlignedDimension(new Point2D(pcqtWall.Length, 0), new Point2D(pcqtWall.Length, pcqtWall.BeamWidth), 250, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            return dims;
        }

        /// <summary>
        /// 获取俯视图尺寸标注
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <param name="modelBase"></param>
        /// <returns></returns>
        public static List<DxfEntity> GetToptViewDims(this PCQTWall pcqtWall, ModelBase modelBase)
        {
            // The top view gets a chain of connecting-bar positions, the wall or beam thickness
            // split at the right end, and the overall length.
            var dims = new List<DxfEntity>();
            //长度
            var stransRebars =
               pcqtWall.StraightRebars.Where(x => x.Name == "填充墙连接钢筋");

            // The chain is built only when connecting bars exist, so heigthPointList[0] below
            // always has an element.
            if (stransRebars.Any())
            {
                // Positions are made relative to the wall start by taking off LeftSideLength.
                var heigthPointList = stransRebars.Select(a => a.Center.X.FeetToMm() - pcqtWall.LeftSideLength).OrderBy(x => x).Distinct().ToList();

                // The chain runs from 0 through the bar positions and ends at Length, at offset
                // -200.
                var pointList = new List<int> { 0 };
                pointList.Add(heigthPointList[0]);

                heigthPointList.Add(pcqtWall.Length);

                pointList.AddRange(heigthPointList);
                for (int i = 0; i < pointList.Count - 1; i++)
                {
                    dims.Add(DrawEx.AlignedDimension(new Point2D(pointList[i], 0), new Point2D(pointList[i + 1], 0), -200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }
            }

            // rebar_width is only used in the else branch, where Width is no greater than
            // BeamWidth, so it equals BeamWidth there.
            var rebar_width = Math.Max(pcqtWall.Width, pcqtWall.BeamWidth);

            // When the wall is thicker than the beam, the thickness is split to show where the
            // beam sits across it.
            if (pcqtWall.Width > pcqtWall.BeamWidth)
            {
                // The beam's near face is taken as the smallest start-point Y among profile lines
                // whose midpoint lies above the beam bottom. Min() throws if no such line exists.
                var max_width = (from item in pcqtWall.Profiles
                                 where item.CenterPoint().Z.FeetToMm() > pcqtWall.LevelHeight - pcqtWall.BeamHeight + pcqtWall.BeamOverLevelHeight
                                 select item.GetEndPoint(0).Y).Min().FeetToMm();

                // A value of 0 means the beam is flush with the y = 0 face, so the split is
                // BeamWidth, then the rest.
                if (max_width == 0)
                {
                    dims.Add(DrawEx.AlignedDimension(new Point2D(pcqtWall.Length, 0), new Point2D(pcqtWall.Length, pcqtWall.BeamWidth), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dims.Add(DrawEx.AlignedDimension(new Point2D(pcqtWall.Length, pcqtWall.BeamWidth), new Point2D(pcqtWall.Length, pcqtWall.Width), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }
                else if (max_width == pcqtWall.Width - pcqtWall.BeamWidth)
                {
                    // A value of Width - BeamWidth means the beam is flush with the far face, so
                    // the split is the gap, then BeamWidth.
                    dims.Add(DrawEx.AlignedDimension(new Point2D(pcqtWall.Length, 0), new Point2D(pcqtWall.Length, max_width), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dims.Add(DrawEx.AlignedDimension(new Point2D(pcqtWall.Length, max_width), new Point2D(pcqtWall.Length, pcqtWall.Width), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }
                else
                {
                    // Otherwise the beam sits between the faces and the split has three pieces.
                    // For Width 300, BeamWidth 200 and a near face at 50 they are 0–50, 50–250 and
                    // 250–300.
                    dims.Add(DrawEx.AlignedDimension(new Point2D(pcqtWall.Length, 0), new Point2D(pcqtWall.Length, max_width), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dims.Add(DrawEx.AlignedDimension(new Point2D(pcqtWall.Length, max_width), new Point2D(pcqtWall.Length, max_width + pcqtWall.BeamWidth), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dims.Add(DrawEx.AlignedDimension(new Point2D(pcqtWall.Length, max_width + pcqtWall.BeamWidth), new Point2D(pcqtWall.Length, pcqtWall.Width), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }
            }
            else
            {
                // When the beam is at least as wide as the wall, a single dimension spans the beam
                // width.
                dims.Add(DrawEx.AlignedDimension(new Point2D(pcqtWall.Length, 0), new Point2D(pcqtWall.Length, rebar_width), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }
            //宽度
            dims.Add(
                DrawEx.AlignedDimension(new Point2D(0, pcqtWall.BeamWidth), new Point2D(pcqtWall.Length, pcqtWall.BeamWidth), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            return dims;
        }


        /// <summary>
        /// 获取仰视图尺寸标注
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <param name="modelBase"></param>
        /// <returns></returns>
        public static List<DxfEntity> GetBottomViewDims(this PCQTWall pcqtWall, ModelBase modelBase)
        {
            // The bottom view gets a chain of positions for the 螺纹盲孔 sleeves, plus the thickness
            // and the length.
            var dims = new List<DxfEntity>();

            // Only sleeves with that exact name take part.
            var sleeves = pcqtWall.Sleeves.Where(x => x.Name == "螺纹盲孔");

            if (sleeves.Any())
            {
                // Sleeve X is made relative to the wall start, then sorted and made distinct.
                var heigthPointList = sleeves.Select(
                    a => a.Location.X.FeetToMm() - pcqtWall.LeftSideLength).OrderBy(x => x).Distinct().ToList();

                // As in the top view, the chain starts at 0 and ends at Length.
                var pointList = new List<int> { 0 };
                pointList.Add(heigthPointList[0]);

                heigthPointList.Add(pcqtWall.Length);

                pointList.AddRange(heigthPointList);
                for (int i = 0; i < pointList.Count - 1; i++)
                {
                    dims.Add(DrawEx.AlignedDimension(new Point2D(pointList[i], 0), new Point2D(pointList[i + 1], 0), -200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }
            }
            //宽度
            dims.Add(DrawEx.AlignedDimension(new Point2D(pcqtWall.Length, 0), new Point2D(pcqtWall.Length, pcqtWall.Width), pcqtWall.BeamWidth, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            // The length is dimensioned along the far edge, y = Width, unlike the top view, which
            // uses y = BeamWidth.
            dims.Add(DrawEx.AlignedDimension(new Point2D(0, pcqtWall.Width), new Point2D(pcqtWall.Length, pcqtWall.Width), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            return dims;
        }
        #endregion

        #region 细部
        /// <summary>
        /// A向局部细部
        /// </summary>
        public static List<DxfEntity> GetPartA_Details(this PCQTWall pcqtWall, ModelBase modelBase)
        {
            // The a detail draws the beam-top edge at four times full size inside a frame
            // 8·BeamWidth wide and 6·BeamHeight tall. Dimensions get 0.25, the reciprocal of that
            // factor.
            var details = new List<DxfEntity>();

            // The frame is centred on x = 0 and spans y = 0 to 6·BeamHeight.
            var width = pcqtWall.BeamWidth * 8;
            var height = pcqtWall.BeamHeight * 6;

            var a1 = width / 2;
            var b1 = height / 2;
            var height2 = pcqtWall.BeamHeight;

            // bottomOffset is the height of the vertical edges before scaling. For BeamHeight 500,
            // LevelHeight 3000, TotalHeight 2780, BottomOffset 20 and BeamOverLevelHeight 100: 500
            // - 220 + 20 - 100 = 200.
            var bottomOffset = height2 - (pcqtWall.LevelHeight - pcqtWall.TotalHeight) + pcqtWall.BottomOffset
                               - pcqtWall.BeamOverLevelHeight;

            // The section starts 2·BeamWidth left of the frame's right edge. Its horizontal steps
            // add up to 4·BeamWidth, so it ends 2·BeamWidth right of the left edge, centred in the
            // frame.
            var hightPlus=2*pcqtWall.BeamWidth;

            //外边框
            details.Add(DrawEx.GetRentangle(new Point2D(-a1, 0), new Point2D(a1, 2 * b1), modelBase.GetLayer(XBConfig.PCText)));

            // The drawing starts at the bottom-right corner, at height BeamHeight, and moves
            // counter-clockwise over the top.
            var lt1 = new Point2D(a1 - hightPlus, height2);
           
            //底部为企口
            double rabbetDepth = 0, rabbetObliqueWidth = 0, rabbetWidth = 0;
            // With no WallRabbet, all three rabbet sizes stay 0 and the else branch draws a flat
            // top with zero-length groove segments.
            if (pcqtWall.WallRabbet != null)
            {
                rabbetDepth = pcqtWall.WallRabbet.RabbetDepth;
                rabbetObliqueWidth = pcqtWall.WallRabbet.RabbetObliqueWidth;
                rabbetWidth = pcqtWall.WallRabbet.RabbetWidth;
            }
            // A rabbet named 企口 is drawn as a raised tongue; any other rabbet is drawn as a sunken
            // groove.
            if (pcqtWall.WallRabbet != null && pcqtWall.WallRabbet.Name == "企口")
            {
                // The cast truncates a fractional depth, and taking the depth off keeps the
                // tongue's top where the flat top would have been.
                bottomOffset = bottomOffset - (int)rabbetDepth;
                //外边框
                details.Add(new DxfLine(lt1, lt1 + new Vector2D(0, 4 * bottomOffset))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });

                //肩宽1
                lt1 = lt1 + new Vector2D(0, 4 * bottomOffset);
                // From the right: a shoulder of RabbetWidth - RabbetObliqueWidth, a slope up by
                // RabbetDepth, then the left flat of BeamWidth - RabbetWidth.
                details.Add(new DxfLine(lt1, lt1 + new Vector2D(-4 * (rabbetWidth - rabbetObliqueWidth), 0))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });

                //斜宽1
                lt1 = lt1 + new Vector2D(-4 * (rabbetWidth - rabbetObliqueWidth), 0);
                details.Add(new DxfLine(lt1, lt1 + new Vector2D(-4 * rabbetObliqueWidth, 4 * rabbetDepth))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });

                lt1 = lt1 + new Vector2D(-4 * rabbetObliqueWidth, 4 * rabbetDepth);
                details.Add(new DxfLine(lt1, lt1 + new Vector2D(-4 * (pcqtWall.BeamWidth - rabbetWidth), 0))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });

                lt1 = lt1 + new Vector2D(-4 * (pcqtWall.BeamWidth - rabbetWidth), 0);

                // The left edge drops by bottomOffset + rabbetDepth, so lt1 returns to height
                // BeamHeight, where the groove drawing below starts.
                details.Add(new DxfLine(lt1, lt1 + new Vector2D(0, -4 * (bottomOffset + rabbetDepth)))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });


                lt1 = lt1 + new Vector2D(0, -4 * (bottomOffset + rabbetDepth));

                // labelCenter goes back up to the top-left point, so the chain of width dimensions
                // runs left to right over the top.
                var labelCenter = lt1 + new Vector2D(0, 4 * (bottomOffset + rabbetDepth));

                // The three widths add up to BeamWidth; the last dimension of the branch marks the
                // rabbet depth downward.
                details.Add(DrawEx.AlignedDimension(labelCenter, labelCenter + new Vector2D(((pcqtWall.BeamWidth - rabbetWidth) * 4), 0), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));

                labelCenter = labelCenter + new Vector2D(((pcqtWall.BeamWidth - rabbetWidth) * 4), 0);

                details.Add(DrawEx.AlignedDimension(labelCenter, labelCenter + new Vector2D((rabbetObliqueWidth * 4), 0), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));

                labelCenter = labelCenter + new Vector2D((rabbetObliqueWidth * 4), 0);

                details.Add(DrawEx.AlignedDimension(labelCenter, labelCenter + new Vector2D(((rabbetWidth - rabbetObliqueWidth) * 4), 0), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));

                labelCenter = labelCenter + new Vector2D(((rabbetWidth - rabbetObliqueWidth) * 4), 0);

                details.Add(DrawEx.AlignedDimension(labelCenter, labelCenter + new Vector2D(0, (-4 * rabbetDepth)), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));
            }
            else
            {
                // In the groove case the groove is centred: each shoulder is (BeamWidth -
                // RabbetWidth)/2, done in floating point so an odd difference keeps its half.
                var moveDistance = (pcqtWall.BeamWidth - rabbetWidth) / 2.0;

                //外边框
                details.Add(new DxfLine(lt1, lt1 + new Vector2D(0, 4 * bottomOffset))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });

                //肩宽1
                lt1 = lt1 + new Vector2D(0, 4 * bottomOffset);
                // Over the top from the right: shoulder, a slope down by the depth, the groove
                // floor of RabbetWidth - 2·RabbetObliqueWidth, a slope up, then the left shoulder.
                details.Add(new DxfLine(lt1, lt1 + new Vector2D(-moveDistance * 4, 0))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });

                //斜宽1
                lt1 = lt1 + new Vector2D(-moveDistance * 4, 0);
                details.Add(new DxfLine(lt1, lt1 + new Vector2D(-rabbetObliqueWidth * 4, -rabbetDepth * 4))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });

                //底宽
                lt1 = lt1 + new Vector2D(-rabbetObliqueWidth * 4, -rabbetDepth * 4);
                details.Add(new DxfLine(lt1, lt1 + new Vector2D(-4 * (rabbetWidth - 2 * rabbetObliqueWidth), 0))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });

                //斜宽1
                lt1 = lt1 + new Vector2D(-4 * (rabbetWidth - 2 * rabbetObliqueWidth), 0);
                details.Add(new DxfLine(lt1, lt1 + new Vector2D(-rabbetObliqueWidth * 4, rabbetDepth * 4))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });

                //肩宽1
                lt1 = lt1 + new Vector2D(-rabbetObliqueWidth * 4, rabbetDepth * 4);
                details.Add(new DxfLine(lt1, lt1 + new Vector2D(-moveDistance * 4, 0))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });

                lt1 = lt1 + new Vector2D(-moveDistance * 4, 0);

                details.Add(new DxfLine(lt1, lt1 + new Vector2D(0, -4 * bottomOffset))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });
                // The left edge goes down by bottomOffset, leaving lt1 at the base point of the
                // left edge for the groove below.
                lt1 = lt1 + new Vector2D(0, -4 * bottomOffset);
                // startPoint climbs back to the top-left corner to start the width chain.
                var startPoint = lt1 + new Vector2D(0, 4 * bottomOffset);
                details.Add(DrawEx.AlignedDimension(startPoint, startPoint + new Vector2D(moveDistance * 4, 0), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));

                startPoint = startPoint + new Vector2D(moveDistance * 4, 0);
                // The short sloped pieces use offset 300 while their neighbours use 200, which
                // puts their labels on a separate line.
                details.Add(DrawEx.AlignedDimension(startPoint, startPoint + new Vector2D(rabbetObliqueWidth * 4, 0), 300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));

                //中间标注
                startPoint = startPoint + new Vector2D(rabbetObliqueWidth * 4, 0);
                details.Add(DrawEx.AlignedDimension(startPoint, startPoint + new Vector2D((rabbetWidth - 2 * rabbetObliqueWidth) * 4, 0), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));

                startPoint = startPoint + new Vector2D((rabbetWidth - 2 * rabbetObliqueWidth) * 4, 0);
                details.Add(DrawEx.AlignedDimension(startPoint, startPoint + new Vector2D(rabbetObliqueWidth * 4, 0), 300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));


                //右侧标注
                startPoint = startPoint + new Vector2D(rabbetObliqueWidth * 4, 0);
                details.Add(DrawEx.AlignedDimension(startPoint, startPoint + new Vector2D(moveDistance * 4, 0), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));

                startPoint = startPoint + new Vector2D(moveDistance * 4, 0);
                // The chain ends with the groove depth, measured downward at the right end.
                details.Add(DrawEx.AlignedDimension(startPoint, startPoint + new Vector2D(0, -4 * rabbetDepth), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));

            }
            //梁剪力槽
            var antiShearGroove =
                pcqtWall.AntiShearGrooves.FirstOrDefault(x => x.Name == "填充墙梁剪力槽");

            // The shear groove on the beam face is drawn only when one named 填充墙梁剪力槽 exists.
            if (antiShearGroove != null)
            {
                // bottomparam is the groove's lower edge measured from the beam bottom; Location.Z
                // is taken as the groove centre, which is why half of ExternalHeight is taken off.
                var bottomparam = antiShearGroove.Location.Z.FeetToMm() - (pcqtWall.LevelHeight -
                                                                         pcqtWall.BeamHeight) -
                                  antiShearGroove.ExternalHeight * 0.5 - pcqtWall.BeamOverLevelHeight;

                // par is the side margin that centres the groove across the beam: (200 - 100) ×
                // 0.5 = 50 for BeamWidth 200 and ExternalWidth 100.
                var par = (pcqtWall.BeamWidth - antiShearGroove.ExternalWidth) * 0.5;

                // Both corners are offset from lt1, the base point left by the top-edge drawing,
                // and scaled by 4.
                var antiShreaGrooveLTPoint = lt1 + new Vector2D(4 * par, 4 * bottomparam);
                // The outer rectangle spans 4·ExternalWidth by 4·ExternalHeight.
                var antiShreaGrooveRBPoint = antiShreaGrooveLTPoint + new Vector2D((antiShearGroove.ExternalWidth * 4), (4 * antiShearGroove.ExternalHeight));

                //槽边框外部轮廓
                var antiShreaGrooveRentangle = DrawEx.GetRentangle(antiShreaGrooveLTPoint, antiShreaGrooveRBPoint, modelBase.GetLayer(XBConfig.PCBoundary));

                details.Add(antiShreaGrooveRentangle);

                //槽边框内部轮廓
                antiShreaGrooveLTPoint = antiShreaGrooveLTPoint + new Vector2D(4 * antiShearGroove.SlopeWidth, 4 * antiShearGroove.SlopeWidth);
                // The inner rectangle is inset by SlopeWidth on every side, so it is ExternalWidth
                // - 2·SlopeWidth by ExternalHeight - 2·SlopeWidth.
                antiShreaGrooveRBPoint = antiShreaGrooveLTPoint +
                                         new Vector2D((antiShearGroove.ExternalWidth - 2 * antiShearGroove.SlopeWidth) *
                                                      4,
                                                      4 * (antiShearGroove.ExternalHeight - 2 * antiShearGroove.SlopeWidth));

                var antiShreaGrooveRentangle2 = DrawEx.GetRentangle(antiShreaGrooveLTPoint, antiShreaGrooveRBPoint,
                                                                 modelBase.GetLayer(XBConfig.PCBoundary));

                details.Add(antiShreaGrooveRentangle2);

                // Joining each pair of corresponding vertices draws the sloped groove sides, which
                // works because both rectangles come from GetRentangle and so share the same
                // vertex order.
                for (int i = 0; i < antiShreaGrooveRentangle.Vertices.Count; i++)
                {
                    details.Add(new DxfLine(antiShreaGrooveRentangle.Vertices[i].Position,
                                            antiShreaGrooveRentangle2.Vertices[i].Position)
                    {
                        Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                    });
                }

                //标注
                var startPoint = lt1 + new Vector2D(4 * par, 0);
                // The bottom chain, par, SlopeWidth, inner width, SlopeWidth, par, adds up to
                // BeamWidth.
                details.Add(DrawEx.AlignedDimension(lt1, startPoint, -200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));

                details.Add(DrawEx.AlignedDimension(startPoint, startPoint + new Vector2D(antiShearGroove.SlopeWidth * 4, 0), -300,
                                     modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));

                startPoint = startPoint + new Vector2D(antiShearGroove.SlopeWidth * 4, 0);

                details.Add(DrawEx.AlignedDimension(startPoint, startPoint + new Vector2D(4 * (antiShearGroove.ExternalWidth - 2 * antiShearGroove.SlopeWidth), 0), -200,
                                     modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));

                startPoint = startPoint + new Vector2D(4 * (antiShearGroove.ExternalWidth - 2 * antiShearGroove.SlopeWidth), 0);
                details.Add(DrawEx.AlignedDimension(startPoint, startPoint + new Vector2D((antiShearGroove.SlopeWidth * 4), 0),
                                     -300,
                                     modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));

                startPoint = startPoint + new Vector2D((antiShearGroove.SlopeWidth * 4), 0);
                details.Add(DrawEx.AlignedDimension(startPoint, startPoint + new Vector2D(4 * par, 0), -200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));

                startPoint = startPoint + new Vector2D(4 * par, 0);
                // The vertical chain at the right goes up through bottomparam, SlopeWidth, the
                // inner height and SlopeWidth.
                details.Add(DrawEx.AlignedDimension(startPoint, startPoint + new Vector2D(0, 4 * bottomparam), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));

                startPoint = startPoint + new Vector2D(0, 4 * bottomparam);
                details.Add(DrawEx.AlignedDimension(startPoint, startPoint + new Vector2D(0, 4 * antiShearGroove.SlopeWidth),
                                     300,
                                     modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));

                startPoint = startPoint + new Vector2D(0, (4 * antiShearGroove.SlopeWidth));
                details.Add(DrawEx.AlignedDimension(startPoint, startPoint + new Vector2D(0, 4 * (antiShearGroove.ExternalHeight - 2 * antiShearGroove.SlopeWidth)), 200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));

                startPoint = startPoint + new Vector2D(0, 4 * (antiShearGroove.ExternalHeight - 2 * antiShearGroove.SlopeWidth));
                details.Add(DrawEx.AlignedDimension(startPoint, startPoint + new Vector2D(0, 4 * antiShearGroove.SlopeWidth),
                                     300,
                                     modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));


                // vOffsetTopToGroove is the groove centre measured from the beam bottom and sets
                // the label's height.
                int vOffsetTopToGroove = antiShearGroove.Location.Z.FeetToMm() - (pcqtWall.LevelHeight - pcqtWall.BeamHeight) - pcqtWall.BeamOverLevelHeight;

                int vOffsetStartToGroove = antiShearGroove.Location.Y.FeetToMm();

                // The label's X comes from the groove's model Y plus twice the wall-beam thickness
                // difference, both scaled into the detail.
                var ptLabel = lt1 + new Vector2D((antiShearGroove.Location.Y.FeetToMm()) * 4 + Math.Abs(pcqtWall.Width - pcqtWall.BeamWidth) * 2,
                    (vOffsetTopToGroove) * 4);

                // The label is 内凹 followed by the groove Depth.
                details.Add(DrawEx.Addtext(string.Format("{0}{1}", "内凹", antiShearGroove.Depth), ptLabel, 90,
                   modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
            }

            //细部名称标注
            details.Add(DrawEx.GetRentangle(new Point2D(a1 - 200, 0), new Point2D(a1, 200), modelBase.GetLayer(XBConfig.PCText)));
            // A 200 by 200 title box at the frame's bottom-right corner holds the detail name a部.
            details.Add(DrawEx.Addtext("a部", new Point2D(a1 - 100, 100), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

            return details;
        }

        /// <summary>
        /// B向局部细部
        /// </summary>
        public static List<DxfEntity> GetPartB_Details(this PCQTWall pcqtWall, ModelBase modelBase)
        {
            // The b detail shows the 填充墙柔性材料 strip as a notch in the beam face, at four times full
            // size, inside the same 8·BeamWidth by 6·BeamHeight frame as detail a.
            var details = new List<DxfEntity>();

            var width = pcqtWall.BeamWidth * 8;
            var height = pcqtWall.BeamHeight * 6;

            var a = width / 2;
            var b = height / 2;
            // standardHeight is 0, so the profile starts at y = 2·BeamHeight.
            var standardHeight = 0;
            var standardWidth20 = 2 * pcqtWall.BeamHeight;

            //外边框
            details.Add(DrawEx.GetRentangle(new Point2D(-a, 0), new Point2D(a, 2 * b), modelBase.GetLayer(XBConfig.PCText)));

            // First throws when no groove has this name.
            var antiShearGroove =
                    pcqtWall.AntiShearGrooves.First(x => x.Name == "填充墙柔性材料");

                // hsxParam is the margin on each side of the strip, so 2·hsxParam + ExternalWidth
                // equals BeamWidth.
                var hsxParam = (pcqtWall.BeamWidth - antiShearGroove.ExternalWidth) * 0.5;

                var hsxHeight1 = standardHeight + standardWidth20;
                // The profile starts 2·BeamWidth left of the frame's right edge.
                var lt1 = new Point2D(a - 2 * pcqtWall.BeamWidth, hsxHeight1);
                // The first line runs 4·BeamWidth to the left, giving the bottom edge of the
                // section.
                details.Add(new DxfLine(lt1, lt1 + new Vector2D(-4 * pcqtWall.BeamWidth, 0))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });
                lt1 = lt1 + new Vector2D(-4 * pcqtWall.BeamWidth, 0);
                // Up the left face: the lower margin, in by Depth, up ExternalWidth, back out,
                // then the upper margin; in all 4·BeamWidth.
                details.Add(new DxfLine(lt1, lt1 + new Vector2D(0, 4 * hsxParam))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });
                lt1 = lt1 + new Vector2D(0, 4 * hsxParam);

                // The notch enters by 4·Depth to the right, into the section.
                details.Add(new DxfLine(lt1, lt1 + new Vector2D(4 * antiShearGroove.Depth, 0))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });
                lt1 = lt1 + new Vector2D(4 * antiShearGroove.Depth, 0);
                details.Add(new DxfLine(lt1, lt1 + new Vector2D(0, 4 * antiShearGroove.ExternalWidth))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });
                lt1 = lt1 + new Vector2D(0, 4 * antiShearGroove.ExternalWidth);
                details.Add(new DxfLine(lt1, lt1 + new Vector2D(-4 * antiShearGroove.Depth, 0))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });
                lt1 = lt1 + new Vector2D(-4 * antiShearGroove.Depth, 0);

                details.Add(new DxfLine(lt1, lt1 + new Vector2D(0, 4 * hsxParam))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });
                lt1 = lt1 + new Vector2D(0, 4 * hsxParam);
                // The top edge runs back 4·BeamWidth to the right; the right side stays open.
                details.Add(new DxfLine(lt1, lt1 + new Vector2D(4 * pcqtWall.BeamWidth, 0))
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary)
                });

                //尺寸标注

                var startPoint = lt1;

                // Dimensions run down the left face from the top corner, lt1, which was not moved
                // after the last line: margin, strip width, margin.
                details.Add(DrawEx.AlignedDimension(startPoint, startPoint + new Vector2D(0, -hsxParam * 4), -200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));

                startPoint = startPoint + new Vector2D(0, -hsxParam * 4);
                details.Add(DrawEx.AlignedDimension(startPoint, startPoint + new Vector2D(0, -antiShearGroove.ExternalWidth * 4), -200
                    , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));

                startPoint = startPoint + new Vector2D(0, -antiShearGroove.ExternalWidth * 4);
                details.Add(DrawEx.AlignedDimension(startPoint, startPoint + new Vector2D(0, -hsxParam * 4), -200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));

                startPoint = startPoint + new Vector2D(0, -hsxParam * 4);
                // The last dimension gives the notch depth horizontally, from the bottom-left
                // corner.
                details.Add(DrawEx.AlignedDimension(startPoint, startPoint + new Vector2D(4 * antiShearGroove.Depth, 0), -200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.25));

            //细部名称标注
            details.Add(DrawEx.GetRentangle(new Point2D(a - 200, 0), new Point2D(a, 200), modelBase.GetLayer(XBConfig.PCText)));
            // The title box reads b部.
            details.Add(DrawEx.Addtext("b部", new Point2D(a - 100, 100), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));

            return details;
        }
        #endregion

        /// <summary>
        /// 获取梁闭口箍筋的重量
        /// </summary>
        /// <param name="rebar"></param>
        /// <returns></returns>
        public static double GetQuality(this HoopRebar rebar)
        {
            // @单位   HPB300 Φ8 0.395
            double kg_mValue = XBConfig.RebarQuality[rebar.Diameter] / 1000d; //Kg/m

            // The weight is the table value for the bar's diameter divided by 1000, times the
            // bar's Length; a table value of 395 with Length 2000 gives 0.395 × 2000 = 790.
            double kgValue = kg_mValue * rebar.Length;

            return kgValue;
        }

        #region tools

        /// <summary>
        /// 304.8 mm per foot, rounded to two decimals with midpoints away from zero: 1 ft gives
        /// 304.8 and 0.5 ft gives 152.4.
        /// </summary>
        public static double FeetToMmFloat(this double value)
        {
            return Math.Round(value * 304.8, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Each coordinate is converted on its own, keeping the fractional millimetres that the
        /// integer FeetToMm drops.
        /// </summary>
        public static Point3D GetPoint3DFloat(this XYZ xyz)
        {
            return new Point3D(xyz.X.FeetToMmFloat(), xyz.Y.FeetToMmFloat(), xyz.Z.FeetToMmFloat());
        }

        /// <summary>
        /// This matrix swaps Y and Z, mapping (x, y, z) to (x, z, y), so model height becomes the
        /// drawing's Y and depth moves to Z.
        /// </summary>
        public static Point3D TransformToFront(Point3D point)
        {
            // The matrix is symmetric, so it gives the same result whichever way Matrix3D reads
            // the three vectors.
            var m = new Matrix3D(new Vector3D(1, 0, 0),
                                 new Vector3D(0, 0, 1), new Vector3D(0, 1, 0));
            return m * point;
        }

        /// <summary>
        /// The DbXYZ coordinates are used as they are, without unit conversion.
        /// </summary>
        public static Point3D TransformToBack(this DbXYZ xyz)
        {
            var point = new Point3D(xyz.X, xyz.Y, xyz.Z);
            // The -1 mirrors X as well as swapping Y and Z, mapping (x, y, z) to (-x, z, y), so
            // the back view reads from the other side.
            var m = new Matrix3D(new Vector3D(-1, 0, 0),
                new Vector3D(0, 0, 1), new Vector3D(0, 1, 0));
            return m * point;
        }

        /// <summary>
        /// The DbXYZ overload uses the same Y–Z swap as the Point3D one.
        /// </summary>
        public static Point3D TransformToFront(this DbXYZ xyz)
        {
            var point = new Point3D(xyz.X, xyz.Y, xyz.Z);
            var m = new Matrix3D(new Vector3D(1, 0, 0),
                new Vector3D(0, 0, 1), new Vector3D(0, 1, 0));
            return m * point;
        }

        /// <summary>
        /// The XYZ overloads first go through GetPoint3D, unlike the DbXYZ ones.
        /// </summary>
        public static Point3D TransformToFront(this XYZ xyz)
        {
            var point = xyz.GetPoint3D();
            var m = new Matrix3D(new Vector3D(1, 0, 0),
                new Vector3D(0, 0, 1), new Vector3D(0, 1, 0));
            return m * point;
        }

        /// <summary>
        /// Unlike the front and back matrices, this one is not symmetric, so its effect depends on
        /// whether Matrix3D reads the vectors as rows or as columns.
        /// </summary>
        public static Point3D TransformToLeft(this XYZ xyz)
        {
            var point = xyz.GetPoint3D();
            // The left and right matrices differ only in the sign of the (1,0,0) entry.
            var m = new Matrix3D(new Vector3D(0, 0, 1),
                new Vector3D(-1, 0, 0), new Vector3D(0, 1, 0));
            return m * point;
        }

        /// <summary>
        /// Same mirrored Y–Z swap as the DbXYZ overload.
        /// </summary>
        public static Point3D TransformToBack(this XYZ xyz)
        {
            var point = xyz.GetPoint3D();
            var m = new Matrix3D(new Vector3D(-1, 0, 0),
                new Vector3D(0, 0, 1), new Vector3D(0, 1, 0));
            return m * point;
        }

        /// <summary>
        /// The right view matrix uses +1 where the left view uses -1.
        /// </summary>
        public static Point3D TransformToRight(this XYZ xyz)
        {
            var point = xyz.GetPoint3D();
            var m = new Matrix3D(new Vector3D(0, 0, 1),
                new Vector3D(1, 0, 0), new Vector3D(0, 1, 0));
            return m * point;
        }

        /// <summary>
        /// The identity matrix leaves the converted point unchanged.
        /// </summary>
        public static Point3D TransformToBottom(this XYZ xyz)//不是正投影
        {
            var point = xyz.GetPoint3D();
            // All three vectors are unit axes in order, so m * point equals point.
            var m = new Matrix3D(new Vector3D(1, 0, 0),
                new Vector3D(0, 1, 0), new Vector3D(0, 0, 1));
            return m * point;
        }

        /// <summary>
        /// The matrix mirrors X only, and DeleteZ drops depth, so (x, y, z) becomes (-x, y, 0).
        /// </summary>
        public static Point3D TransformToBackTop(this DbXYZ xyz)
        {
            var point = new Point3D(xyz.X, xyz.Y, xyz.Z);
            var m = new Matrix3D(new Vector3D(-1, 0, 0),
                new Vector3D(0, 1, 0), new Vector3D(0, 0, 1));
            // The result is flattened onto the drawing plane.
            return (m * point).DeleteZ();
        }
        #endregion

        /// <summary>
        /// X and Y are kept and Z is set to 0.
        /// </summary>
        public static Point3D DeleteZ(this Point3D point) => new Point3D(point.X, point.Y, 0);
    }
}
