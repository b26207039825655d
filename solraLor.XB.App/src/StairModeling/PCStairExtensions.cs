/*
 * Extension methods that turn a PCStair's dimensions into DXF geometry for a set of orthographic
 * drawing views. Init registers one block per distinct component name and view suffix in the
 * ModelBase. Each view has two methods: an entity method that builds outline polylines and edge
 * lines, and a Dims method that builds chains of aligned and linear dimensions, leaders and
 * labels. Both share one frame: the stair's right end sits at X = 0, length runs toward negative
 * X, and width runs along +Y; in the side views, height runs along −X instead. The front profile
 * is built as a vertex list, and the back profile mirrors it. GetStepDetails draws an enlarged
 * tread detail inside a circle, and small helpers convert Revit feet to millimetres, build centred
 * text and remap 3D points between view planes.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using solraLor.XB.App.Drawing;
using solraLor.XB.App.PCB;
using solraLor.XB.App.PCB.StairModeling;
using solraLor.XB.DB;
using solraLor.XB.DB.Rebar;
using solraLor.XB.Utilities.Extension;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
namespace solraLor.XB.App.StairModeling
{
    /// <summary>
    /// Init is the only method here that adds to modelBase.Model.Blocks. The view methods return
    /// new entity lists for the caller to place, and the Transform helpers return new points
    /// instead of changing their input.
    /// </summary>
    public static class PCStairExtensions
    {
        /// <summary>
        /// 初始化 pcStair 模块的钢筋详图
        /// </summary>
        /// <param name="pcStair"></param>
        /// <param name="modelBase"></param>
        public static void Init(this PCStair pcStair, ModelBase modelBase)
        {
            // Every loop below follows one pattern. The block name is GetBlockName() plus a view
            // suffix; GetBlock looks it up, and the block is drawn and added only when the lookup
            // returns null. Components that share a name therefore yield a single block drawn from
            // the first of them, and a second call to Init adds nothing that is already present.
            foreach (var item in pcStair.Rebar1s)
            {
                var blockName = item.GetBlockName() + "-Front";
                var dxfBlock = modelBase.GetBlock(blockName);
                if (dxfBlock == null)
                {
                    // This family's front drawing is given the stair. Rebar6s, the anti-slide
                    // profiles and the holes are drawn from their own data alone.
                    dxfBlock = item.DrawFront(pcStair);
                    modelBase.Model.Blocks.Add(dxfBlock);
                }
            }
            foreach (var item in pcStair.Rebar2s)
            {
                var blockName = item.GetBlockName() + "-Front";
                var dxfBlock = modelBase.GetBlock(blockName);
                if (dxfBlock == null)
                {
                    dxfBlock = item.DrawFront(pcStair);
                    modelBase.Model.Blocks.Add(dxfBlock);
                }
            }
            // Rebar3s, like HoopRebars further down, are registered under the "-Side" suffix with
            // a side drawing instead of a front drawing.
            foreach (var item in pcStair.Rebar3s)
            {
                var blockName = item.GetBlockName() + "-Side";
                var dxfBlock = modelBase.GetBlock(blockName);
                if (dxfBlock == null)
                {
                    dxfBlock = item.DrawSide();
                    modelBase.Model.Blocks.Add(dxfBlock);
                }
            }
            foreach (var item in pcStair.Rebar4s)
            {
                var blockName = item.GetBlockName() + "-Front";
                var dxfBlock = modelBase.GetBlock(blockName);
                if (dxfBlock == null)
                {
                    dxfBlock = item.DrawFront(pcStair);
                    modelBase.Model.Blocks.Add(dxfBlock);
                }
            }

            foreach (var item in pcStair.Rebar6s)
            {
                var blockName = item.GetBlockName() + "-Front";
                var dxfBlock = modelBase.GetBlock(blockName);
                if (dxfBlock == null)
                {
                    dxfBlock = item.DrawFront();
                    modelBase.Model.Blocks.Add(dxfBlock);
                }
            }
            foreach (var item in pcStair.HoopRebars)
            {
                var blockName = item.GetBlockName() + "-Side";
                var dxfBlock = modelBase.GetBlock(blockName);
                if (dxfBlock == null)
                {
                    dxfBlock = item.DrawSide();
                    modelBase.Model.Blocks.Add(dxfBlock);
                }
            }
            foreach (var item in pcStair.ProtectStepRebars)
            {
                var blockName = item.GetBlockName() + "-Front";
                var dxfBlock = modelBase.GetBlock(blockName);
                if (dxfBlock == null)
                {
                    dxfBlock = item.DrawFront(pcStair);
                    modelBase.Model.Blocks.Add(dxfBlock);
                }
            }
            foreach (var item in pcStair.TrapezoidAntiSlides)
            {
                var blockName = item.GetBlockName() + "-Front";
                var dxfBlock = modelBase.GetBlock(blockName);
                if (dxfBlock == null)
                {
                    dxfBlock = item.DrawFront();
                    modelBase.Model.Blocks.Add(dxfBlock);
                }
            }
            // Flow grooves need both a bottom block and a left block. The two names are checked
            // independently, so if only one exists already, the other is still created.
            foreach (var item in pcStair.FlowGrooves)
            {
                var blockName = item.GetBlockName() + "-Bottom";
                var dxfBlock = modelBase.GetBlock(blockName);
                if (dxfBlock == null)
                {
                    dxfBlock = item.DrawBottom(pcStair);
                    modelBase.Model.Blocks.Add(dxfBlock);
                }
                blockName = item.GetBlockName() + "-Left";
                dxfBlock = modelBase.GetBlock(blockName);
                if (dxfBlock == null)
                {
                    dxfBlock = item.DrawLeft(pcStair);
                    modelBase.Model.Blocks.Add(dxfBlock);
                }
            }
            foreach (var item in pcStair.ArcAntiSlides)
            {
                var blockName = item.GetBlockName() + "-Front";
                var dxfBlock = modelBase.GetBlock(blockName);
                if (dxfBlock == null)
                {
                    dxfBlock = item.DrawFront();
                    modelBase.Model.Blocks.Add(dxfBlock);
                }
            }
            // Holes need a top block and a front block. DrawTop is handed the ModelBase rather
            // than the stair, while DrawFront takes no argument.
            foreach (var item in pcStair.RightCircleHoles)
            {
                var blockName = item.GetBlockName() + "-Top";
                var dxfBlock = modelBase.GetBlock(blockName);
                if (dxfBlock == null)
                {
                    dxfBlock = item.DrawTop(modelBase);
                    modelBase.Model.Blocks.Add(dxfBlock);
                }
                blockName = item.GetBlockName() + "-Front";
                dxfBlock = modelBase.GetBlock(blockName);
                if (dxfBlock == null)
                {
                    dxfBlock = item.DrawFront();
                    modelBase.Model.Blocks.Add(dxfBlock);
                }
            }
            // Left holes repeat the right-hole steps, so a left hole and a right hole with the
            // same block name share both blocks.
            foreach (var item in pcStair.LeftCircleHoles)
            {
                var blockName = item.GetBlockName() + "-Top";
                var dxfBlock = modelBase.GetBlock(blockName);
                if (dxfBlock == null)
                {
                    dxfBlock = item.DrawTop(modelBase);
                    modelBase.Model.Blocks.Add(dxfBlock);
                }
                blockName = item.GetBlockName() + "-Front";
                dxfBlock = modelBase.GetBlock(blockName);
                if (dxfBlock == null)
                {
                    dxfBlock = item.DrawFront();
                    modelBase.Model.Blocks.Add(dxfBlock);
                }
            }

        }
        /// <summary>
        /// Builds the side profile of the stair for the front view. The origin is the bottom right
        /// corner of the lower landing, length runs toward −X and height toward +Y. The vertices
        /// run along the lower landing top, down its right face, along the soffit through the two
        /// intersect points, up the upper landing's left face, and then down the steps. Only the
        /// vertex list is returned; the caller decides on layer and closing.
        /// </summary>
        public static DxfLwPolyline.VertexCollection GetFrontViewVertex(this PCStair pcstair)
        {
            var vertices = new DxfLwPolyline.VertexCollection();
            // rebarStepX is the chamfer size in drawing units. Both chamfer cases below cut a 10
            // by 10 corner off each step nosing.
            int rebarStepX = 10;

            Point2D basePoint = new Point2D(0, 0);

            // 按顺序添加正立面图的所有顶点
            vertices.Add(new DxfLwPolyline.Vertex(basePoint + new Vector2D(-pcstair.PlatformFloorLength, pcstair.PlatformFloorThickness)));
            // The segment from (0, PlatformFloorThickness) down to (0, 0) is the right face of the
            // lower landing.
            vertices.Add(new DxfLwPolyline.Vertex(basePoint + new Vector2D(0, pcstair.PlatformFloorThickness)));
            // 右上点
            vertices.Add(new DxfLwPolyline.Vertex(basePoint));

            // Only the X of RightBottomIntersectPoint is read, so this vertex sits on y = 0.
            // LeftTopIntersectPoint contributes both of its coordinates.
            vertices.Add(new DxfLwPolyline.Vertex(basePoint + new Vector2D(pcstair.RightBottomIntersectPoint.X, 0)));
            vertices.Add(new DxfLwPolyline.Vertex(basePoint + new Vector2D(pcstair.LeftTopIntersectPoint.X, pcstair.LeftTopIntersectPoint.Y)));

            // otherPoint is the top left corner (−StairLength, StairHeight). The vertex one
            // PlatformFloorThickness below it is the bottom of the upper landing's left face.
            Point2D otherPoint = new Point2D(-pcstair.StairLength, pcstair.StairHeight);
            vertices.Add(new DxfLwPolyline.Vertex(otherPoint + new Vector2D(0, -pcstair.PlatformFloorThickness)));
            // 左上点
            vertices.Add(new DxfLwPolyline.Vertex(otherPoint));

            // case1:不倒角
            if (pcstair.StepChamfer == StepChamferOptions.None)
            {
                var tmpPoint = otherPoint + new Vector2D(pcstair.PlatformFloorLength, 0);
                // The loop runs StepFloorNumber + 1 times and adds a tread point and a riser foot
                // each time. Example with PlatformFloorLength 400, PlatformFloorThickness 200,
                // StepFloorWidth 260, StepFloorHeigh 175, StepFloorNumber 8, StairLength 2880 and
                // StairHeight 1775: tmpPoint is (−2480, 1775), i = 0 gives (−2480, 1775) and
                // (−2480, 1600), and i = 8 gives (−400, 375) and (−400, 200). That last point is
                // the first vertex, and it coincides only when StairLength = 2·PlatformFloorLength
                // + N·StepFloorWidth and StairHeight − PlatformFloorThickness =
                // (N+1)·StepFloorHeigh.
                for (int i = 0; i <= pcstair.StepFloorNumber; i++)
                {
                    // p2 is the nosing of step i, and p3 is one riser height directly below it,
                    // where the next tread begins.
                    var p2 = tmpPoint + new Vector2D(i * pcstair.StepFloorWidth, -i * pcstair.StepFloorHeigh);
                    var p3 = p2 + new Vector2D(0, -pcstair.StepFloorHeigh);
                    vertices.Add(new DxfLwPolyline.Vertex(p2));
                    vertices.Add(new DxfLwPolyline.Vertex(p3));
                }
            }
            // case:2 倒直线角
            else if (pcstair.StepChamfer == StepChamferOptions.StraightLine)
            {
                // The start is shifted 10 to the left, so p lies on the tread 10 short of each
                // nosing corner. p2, at p + (10, −10), lies 10 down the riser, and the segment
                // p→p2 is the 45° chamfer.
                var tmpPoint = otherPoint + new Vector2D(pcstair.PlatformFloorLength - rebarStepX, 0);
                for (int i = 0; i <= pcstair.StepFloorNumber; i++)
                {
                    var p = tmpPoint + new Vector2D(i * pcstair.StepFloorWidth, -i * pcstair.StepFloorHeigh);
                    // In the example, step i = 0 gives p (−2490, 1775), p2 (−2480, 1765) and p3
                    // (−2480, 1600).
                    var p2 = p + new Vector2D(rebarStepX, -rebarStepX);
                    var p3 = p + new Vector2D(rebarStepX, -pcstair.StepFloorHeigh);
                    vertices.Add(new DxfLwPolyline.Vertex(p));
                    vertices.Add(new DxfLwPolyline.Vertex(p2));
                    vertices.Add(new DxfLwPolyline.Vertex(p3));
                }
            }
            // case:3 倒圆弧角
            else if (pcstair.StepChamfer == StepChamferOptions.Arc)
            {
                var tmpPoint = otherPoint + new Vector2D(pcstair.PlatformFloorLength - rebarStepX, 0);
                for (int i = 0; i <= pcstair.StepFloorNumber; i++)
                {
                    var p = tmpPoint + new Vector2D(i * pcstair.StepFloorWidth, -i * pcstair.StepFloorHeigh);
                    var p2 = p + new Vector2D(rebarStepX, -rebarStepX);
                    var p3 = p + new Vector2D(rebarStepX, -pcstair.StepFloorHeigh);
                    // 圆弧段
                    vertices.Add(new DxfLwPolyline.Vertex(p));
                    // The bulge on the second vertex at p applies to the segment from it to p2. An
                    // included angle of −π/2 gives a bulge of tan(−π/8), about −0.414, which is a
                    // clockwise quarter arc. Travelling down-right, a clockwise arc bulges toward
                    // the nosing corner, so the edge is rounded outward with radius 10.
                    vertices.Add(new DxfLwPolyline.Vertex(p, DxfVertex2D.GetBulgeFromIncludedAngle(-System.Math.PI / 2.0)));
                    // 直线段
                    vertices.Add(new DxfLwPolyline.Vertex(p2));
                    vertices.Add(new DxfLwPolyline.Vertex(p3));
                }
            }

            return vertices;
        }
        /// <summary>
        /// Mirrors the front profile across the X axis to get the back view. Each Y is negated, for
        /// example (−400, 375) becomes (−400, −375). Each bulge is negated too, because mirroring
        /// reverses the turning direction of every arc; without this the rounded nosings would
        /// curve into the steps.
        /// </summary>
        public static DxfLwPolyline.VertexCollection GetBackViewVertex(this PCStair pcstair)
        {
            var vertices = new DxfLwPolyline.VertexCollection();

            var frontViewVertex = pcstair.GetFrontViewVertex();
            vertices.AddRange(
                frontViewVertex.Select(x =>
                    new DxfLwPolyline.Vertex(
                        new Point2D(x.Position.X, -x.Position.Y),
                        -x.Bulge
                        )
                    )
                );
            return vertices;
        }
        /// <summary>
        /// Draws the right view. X carries height, with the top of the stair at −StairHeight and
        /// the bottom face at 0, and Y carries the stair width. The result is one closed outline
        /// that may carry a landing-join tab, one line per step across the full width, and a line
        /// at the landing's inner thickness.
        /// </summary>
        public static List<DxfEntity> GetRightViewEntities(this PCStair pcstair, ModelBase modelBase)
        {
            var entities = new List<DxfEntity>() { };
            Point2D basePoint = new Point2D(0, 0);
            Vector2D Y = Vector2D.YAxis;
            Vector2D X = Vector2D.XAxis;

            var polyLine = new DxfLwPolyline()
            {
                Layer = modelBase.GetLayer(XBConfig.PCBoundary),
                Closed = true
            };
            var polyVertex = new DxfLwPolyline.VertexCollection();
            // The walk starts at (−StairHeight, 0) and goes up the width to (−StairHeight,
            // StairWidth). Each branch below then adds the remaining corners, and Closed = true
            // supplies the last edge back to the start.
            basePoint += X * (-pcstair.StairHeight);
            polyVertex.Add(basePoint);
            basePoint += Y * pcstair.StairWidth;
            polyVertex.Add(basePoint);
            // A positive PlatformJoinLength adds a tab one PlatformFloorThickness deep and
            // PlatformJoinLength wide, attached along the bottom face. With Left the tab lies
            // below y = 0; otherwise it lies above y = StairWidth.
            if (pcstair.PlatformJoinLength > 0)
            {
                if (pcstair.PlatformJoinMode == PlatformJoinOptions.Left)
                {
                    // Left join corners, for example with StairWidth 1200, PlatformJoinLength 300
                    // and PlatformFloorThickness 200: (0, 1200), then (0, −300), then (−200,
                    // −300), then (−200, 0). Closing returns to (−StairHeight, 0).
                    basePoint += X * pcstair.StairHeight;
                    polyVertex.Add(basePoint);
                    basePoint += -Y * (pcstair.StairWidth + pcstair.PlatformJoinLength);
                    polyVertex.Add(basePoint);
                    basePoint += -X * pcstair.PlatformFloorThickness;
                    polyVertex.Add(basePoint);
                    basePoint += Y * pcstair.PlatformJoinLength;
                    polyVertex.Add(basePoint);
                }
                else
                {
                    // Right join corners: (−PlatformFloorThickness, StairWidth), then StairWidth +
                    // PlatformJoinLength further up, then across to x = 0, and then straight down
                    // to (0, 0).
                    basePoint += X * (-pcstair.PlatformFloorThickness + pcstair.StairHeight);
                    polyVertex.Add(basePoint);
                    basePoint += Y * pcstair.PlatformJoinLength;
                    polyVertex.Add(basePoint);
                    basePoint += X * pcstair.PlatformFloorThickness;
                    polyVertex.Add(basePoint);
                    basePoint += -Y * (pcstair.PlatformJoinLength + pcstair.StairWidth);
                    polyVertex.Add(basePoint);
                }

            }
            else
            {
                // Without a join the outline is the plain rectangle from −StairHeight to 0 by 0 to
                // StairWidth.
                basePoint += X * pcstair.StairHeight;
                polyVertex.Add(basePoint);
                basePoint += -Y * pcstair.StairWidth;
                polyVertex.Add(basePoint);
            }
            polyLine.Vertices.AddRange(polyVertex);
            // One line per riser at x = −StairHeight + i·StepFloorHeigh for i = 0 to
            // StepFloorNumber. With the example numbers these run from −1775 to −375 in steps of
            // 175.
            for (int i = 0; i < pcstair.StepFloorNumber + 1; i++)
            {
                var tmpPoint = new Point2D(-pcstair.StairHeight + i * pcstair.StepFloorHeigh, 0);
                var dxfline1 = new DxfLine(tmpPoint, tmpPoint + Y * pcstair.StairWidth) { Layer = modelBase.GetLayer(XBConfig.PCBoundary) };
                entities.Add(dxfline1);
                if (pcstair.StepChamfer != StepChamferOptions.None)
                {
                    var tmpPoint2 = new Point2D(-pcstair.StairHeight + i * pcstair.StepFloorHeigh + 10, 0);
                    var dxfline2 = new DxfLine(tmpPoint2, tmpPoint2 + Y * pcstair.StairWidth) { Layer = modelBase.GetLayer(XBConfig.PCBoundary) };
                    entities.Add(dxfline2);
                }
            }
            //平台底外壁线
            var dxfline3 = new DxfLine(new Point2D(-pcstair.PlatformFloorThickness, 0),
                                       new Point2D(-pcstair.PlatformFloorThickness, pcstair.StairWidth))
            { Layer = modelBase.GetLayer(XBConfig.PCBoundary) };
            // The line at x = −PlatformFloorThickness is −200 in the example, one step height
            // beyond the last riser line at −375.
            entities.Add(dxfline3);

            // The outline is appended after the lines, so it is the last entity in the returned
            // list.
            entities.Add(polyLine);
            return entities;
        }
        /// <summary>
        /// Dimensions for the right view. Part dimensions use DimSubStyle at offset ±200, and
        /// overall sizes use DimStyle at ±400, so totals sit outside the chains they sum.
        /// </summary>
        public static List<DxfEntity> GetRightViewDims(this PCStair pcstair, ModelBase modelBase)
        {
            var dxfEntities = new List<DxfEntity>() { };

            // This is the stair width measured along the top edge at x = −StairHeight.
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairHeight, pcstair.StairWidth),
                                              new Point2D(-pcstair.StairHeight, 0), -200,
                                              modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            // Along the x = 0 edge, the join adds its own part dimension, and the total then spans
            // StairWidth + PlatformJoinLength. With Left the join lies from −PlatformJoinLength to
            // 0; otherwise it lies from StairWidth up.
            if (pcstair.PlatformJoinLength > 0)
            {
                if (pcstair.PlatformJoinMode == PlatformJoinOptions.Left)
                {
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(0, 0)
                                                            , new Point2D(0, -pcstair.PlatformJoinLength)
                                                            , 200
                                                            , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(0, 0)
                                                            , new Point2D(0, pcstair.StairWidth)
                                                            , 200
                                                            , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(0, -pcstair.PlatformJoinLength)
                                                            , new Point2D(0, pcstair.StairWidth)
                                                            , 400
                                                            , modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }
                else
                {
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(0, 0)
                                                            , new Point2D(0, pcstair.StairWidth)
                                                            , 200
                                                            , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(0, pcstair.StairWidth)
                                                            , new Point2D(0, pcstair.StairWidth + pcstair.PlatformJoinLength)
                                                            , 200
                                                            , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(0, 0)
                                                            , new Point2D(0, pcstair.StairWidth + pcstair.PlatformJoinLength)
                                                            , 400
                                                            , modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }
            }
            else
            {
                // Without a join, the width at x = 0 is already a total, so it uses DimStyle even
                // at offset 200.
                dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(0, 0)
                                                        , new Point2D(0, pcstair.StairWidth)
                                                        , 200
                                                        , modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }


            // Overall height along the y = StairWidth edge at offset 400. The two parts that
            // follow split it at −PlatformFloorThickness.
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairHeight, pcstair.StairWidth)
                                                    , new Point2D(0, pcstair.StairWidth)
                                                    , 400
                                                    , modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(0, pcstair.StairWidth)
                                                    , new Point2D(-pcstair.PlatformFloorThickness, pcstair.StairWidth)
                                                    , 200
                                                    , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            // The override text states the riser chain. StepFloorHeigh is printed with one
            // decimal; with the example this reads "175.0 × 9 = 1575", where 9 is StepFloorNumber
            // + 1 and 1575 is StairHeight − PlatformFloorThickness.
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairHeight, pcstair.StairWidth)
                                                    , new Point2D(-pcstair.PlatformFloorThickness, pcstair.StairWidth)
                                                    , 200
                                                    , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)
                                                    , $"{pcstair.StepFloorHeigh.ToString("f1")} × {(pcstair.StepFloorNumber + 1).ToString()} = {(pcstair.StairHeight - pcstair.PlatformFloorThickness).ToString()}"));

            return dxfEntities;
        }
        /// <summary>
        /// Draws the top view: length along −X and width along +Y. The outline is closed and may
        /// include the landing-join tab, and there is one line per step edge plus a chamfer line
        /// when the nosing is chamfered.
        /// </summary>
        public static List<DxfEntity> GetTopViewEntities(this PCStair pcstair, ModelBase modelBase)
        {
            var entities = new List<DxfEntity>() { };
            Point2D basePoint = new Point2D(0, 0);
            Vector2D Y = Vector2D.YAxis;
            Vector2D X = Vector2D.XAxis;

            var polyLine = new DxfLwPolyline()
            {
                Layer = modelBase.GetLayer(XBConfig.PCBoundary),
                Closed = true
            };
            var polyVertex = new DxfLwPolyline.VertexCollection();

            // The outline starts at the far left corner (−StairLength, 0) and goes up to
            // (−StairLength, StairWidth) before branching.
            basePoint += X * (-pcstair.StairLength);
            polyVertex.Add(basePoint);
            basePoint += Y * pcstair.StairWidth;
            polyVertex.Add(basePoint);

            if (pcstair.PlatformJoinLength > 0)
            {
                // tempWidth is the length of the join tab. It is −RightBottomIntersectPoint.X when
                // that point lies further left than −PlatformFloorLength, and PlatformFloorLength
                // otherwise. Example with PlatformFloorLength 400: an X of −520 gives 520, and an
                // X of −300 gives 400.
                var tempWidth = pcstair.RightBottomIntersectPoint.X < -pcstair.PlatformFloorLength ? -pcstair.RightBottomIntersectPoint.X : pcstair.PlatformFloorLength;
                if (pcstair.PlatformJoinMode == PlatformJoinOptions.Left)
                {
                    // Left join corners: (0, StairWidth), (0, −PlatformJoinLength), (−tempWidth,
                    // −PlatformJoinLength) and (−tempWidth, 0), followed by an explicit
                    // (−PlatformFloorLength, 0) on the bottom edge before the outline closes.
                    basePoint += X * pcstair.StairLength;
                    polyVertex.Add(basePoint);
                    basePoint += -Y * (pcstair.StairWidth + pcstair.PlatformJoinLength);
                    polyVertex.Add(basePoint);
                    basePoint += -X * (tempWidth);
                    polyVertex.Add(basePoint);
                    basePoint += Y * pcstair.PlatformJoinLength;
                    polyVertex.Add(basePoint);
                    // This point lies on the bottom edge between the tab and the far left corner,
                    // so the closing edge still runs along y = 0.
                    polyVertex.Add(new Point2D(-pcstair.PlatformFloorLength, 0));
                }
                else
                {
                    // Right join: a point (−PlatformFloorLength, StairWidth) is placed on the top
                    // edge first. basePoint, which is still at (−StairLength, StairWidth), then
                    // jumps to (−tempWidth, StairWidth) and goes around the tab above the stair,
                    // ending at (0, 0).
                    polyVertex.Add(new Point2D(-pcstair.PlatformFloorLength, pcstair.StairWidth));
                    basePoint += X * (-tempWidth + pcstair.StairLength);
                    polyVertex.Add(basePoint);
                    basePoint += Y * pcstair.PlatformJoinLength;
                    polyVertex.Add(basePoint);
                    basePoint += X * tempWidth;
                    polyVertex.Add(basePoint);
                    basePoint += -Y * (pcstair.PlatformJoinLength + pcstair.StairWidth);
                    polyVertex.Add(basePoint);
                }

            }
            else
            {
                // Without a join the outline is the rectangle 0 to −StairLength by 0 to
                // StairWidth.
                basePoint += X * pcstair.StairLength;
                polyVertex.Add(basePoint);
                basePoint += -Y * pcstair.StairWidth;
                polyVertex.Add(basePoint);
            }
            polyLine.Vertices.AddRange(polyVertex);

            // Step edges start where the upper landing ends, −StairLength + PlatformFloorLength,
            // which is −2480 in the example. The last of the StepFloorNumber + 1 lines falls at
            // −400 = −PlatformFloorLength.
            var startPosX = -pcstair.StairLength + pcstair.PlatformFloorLength;
            for (int i = 0; i < pcstair.StepFloorNumber + 1; i++)
            {
                var tmpPoint = new Point2D(startPosX + i * pcstair.StepFloorWidth, 0);
                var dxfline1 = new DxfLine(tmpPoint, tmpPoint + Y * pcstair.StairWidth) { Layer = modelBase.GetLayer(XBConfig.PCBoundary) };
                entities.Add(dxfline1);
                if (pcstair.StepChamfer != StepChamferOptions.None)
                {
                    // The chamfer line is drawn 10 toward −X of each step edge, mirroring the +10
                    // offset used in the right view.
                    var tmpPoint2 = tmpPoint - X * 10;
                    var dxfline2 = new DxfLine(tmpPoint2, tmpPoint2 + Y * pcstair.StairWidth) { Layer = modelBase.GetLayer(XBConfig.PCBoundary) };
                    entities.Add(dxfline2);
                }
            }


            entities.Add(polyLine);
            return entities;
        }
        /// <summary>
        /// Dimensions and leaders for the top view. These cover through-hole position chains on
        /// both long edges, the overall and split widths including any join, the length split into
        /// landings and steps, S31 position chains with a leader, and anti-slide edge margins.
        /// </summary>
        public static List<DxfEntity> GetTopViewDims(this PCStair pcstair, ModelBase modelBase)
        {
            var dxfEntities = new List<DxfEntity>() { };

            // These two offsets also set the leader elbow: 200 sideways and 347 up from the hole
            // or item, followed by a 300 horizontal tail.
            var horizontalDimOffset = 200;
            var verticalDimOffset = 347;
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairLength, pcstair.StairWidth),
                                                     new Point2D(-pcstair.StairLength, 0), -400,
                                                     modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));

            #region 贯通孔手动渲染

            // Only holes whose host face normal has Z above 0.99, that is facing up, are
            // dimensioned. The Y positions are converted from Revit feet to millimetres.
            if (pcstair.LeftCircleHoles.Any(x => x.HostfaceNormal.Z > 0.99))
            {
                var dimData = pcstair.LeftCircleHoles.Where(x => x.HostfaceNormal.Z > 0.99).
                                                Select(x => x.Location.Y.FeetToMm(2)).ToList();
                // Max() on an empty list throws, so at least one up-facing hole is needed. The
                // check above filters by normal.
                var polyHead = dimData.Max();
                // The stair edges 0 and StairWidth are appended, and the list is then sorted with
                // duplicates dropped. Distinct keeps the sorted order, so consecutive pairs form
                // the chain. Example: holes at 300 and 900 with width 1200 give [0, 300, 900,
                // 1200] and dimensions of 300, 600 and 300.
                dimData.Add(0);
                dimData.Add(pcstair.StairWidth);
                dimData = dimData.OrderBy(x => x).Distinct().ToList();
                for (int i = 0; i < dimData.Count() - 1; i++)
                {
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairLength, dimData[i])
                                                            , new Point2D(-pcstair.StairLength, dimData[i + 1])
                                                            , -horizontalDimOffset
                                                            , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }
                // The leader X is read from the first entry of LeftCircleHoles. polyHead, the
                // highest up-facing hole Y, was taken before the edges were appended, so it is a
                // hole position and not StairWidth.
                var XdataHead = pcstair.LeftCircleHoles.First().Location.X.FeetToMm(2);
                var leader = new DxfLeader(modelBase.HeaderStyle)
                {
                    Layer = modelBase.GetLayer(XBConfig.PCText),
                };
                // The leader runs from the hole to an elbow 200 left and 347 up, then a further
                // 300 left. The label is centred 150 left and 50 above the elbow.
                leader.Origin = new Point2D(XdataHead, polyHead);
                leader.Vertices.Add(leader.Origin);
                leader.Vertices.Add(new Point2D(XdataHead - horizontalDimOffset, polyHead + verticalDimOffset));
                leader.Vertices.Add(new Point2D(XdataHead - horizontalDimOffset, polyHead + verticalDimOffset) + Vector2D.XAxis * -300);

                // ArrowSize is overridden per leader, so HeaderStyle's own arrow size does not
                // apply here.
                leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                dxfEntities.Add(leader);
                // The label is drawn at height 90 through Addtext, centred on its point.
                dxfEntities.Add(Addtext("贯通孔2", new Point2D(XdataHead - horizontalDimOffset, polyHead + verticalDimOffset) + new Vector2D(-150, 50), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
            }
            #endregion
            // The right-edge chain and the overall width must cover the join. With Left, the lower
            // bound and the overall dimension's start move down to −PlatformJoinLength; otherwise
            // the upper bound becomes StairWidth + PlatformJoinLength.
            var startBasePoint = new Point2D();
            var lowSide = 0;
            var highSide = pcstair.StairWidth;
            if (pcstair.PlatformJoinLength > 0)
            {
                if (pcstair.PlatformJoinMode == PlatformJoinOptions.Left)
                {
                    startBasePoint -= Vector2D.YAxis * pcstair.PlatformJoinLength;
                    lowSide = -pcstair.PlatformJoinLength;
                }
                else
                {
                    highSide = pcstair.StairWidth + pcstair.PlatformJoinLength;
                }
            }
            #region 贯通孔2手动渲染
            // This is the same procedure as for the left holes, but on the x = 0 edge at offset
            // +200, with the join-aware bounds. Example with a Left join of 300, holes at 250 and
            // 950, and width 1200: [−300, 250, 950, 1200].
            if (pcstair.RightCircleHoles.Any(x => x.HostfaceNormal.Z > 0.99))
            {
                var dimData = pcstair.RightCircleHoles.Where(x => x.HostfaceNormal.Z > 0.99)
                                                      .Select(x => x.Location.Y.FeetToMm(2)).ToList();
                var polyHead = dimData.Max();
                dimData.Add(lowSide);
                dimData.Add(highSide);
                dimData = dimData.OrderBy(x => x).Distinct().ToList();
                for (int i = 0; i < dimData.Count() - 1; i++)
                {
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(0, dimData[i])
                                                            , new Point2D(0, dimData[i + 1])
                                                            , 200
                                                            , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }
                // This leader mirrors the left one, going to the right: +200 and +300, with the
                // label 150 right of the elbow.
                var XdataHead = pcstair.RightCircleHoles.First().Location.X.FeetToMm(2);
                var leader = new DxfLeader(modelBase.HeaderStyle)
                {
                    Layer = modelBase.GetLayer(XBConfig.PCText),
                };
                leader.Origin = new Point2D(XdataHead, polyHead);
                leader.Vertices.Add(leader.Origin);
                leader.Vertices.Add(new Point2D(XdataHead + horizontalDimOffset, polyHead + verticalDimOffset));
                leader.Vertices.Add(new Point2D(XdataHead + horizontalDimOffset, polyHead + verticalDimOffset) + Vector2D.XAxis * 300);

                leader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
                dxfEntities.Add(leader);
                dxfEntities.Add(Addtext("贯通孔1", new Point2D(XdataHead + horizontalDimOffset, polyHead + verticalDimOffset) + new Vector2D(150, 50), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
            }
            #endregion

            // The overall width from startBasePoint spans PlatformJoinLength + StairWidth, so it
            // includes the join whichever side it is on.
            dxfEntities.Add(DrawEx.AlignedDimension(startBasePoint, startBasePoint + (pcstair.PlatformJoinLength + pcstair.StairWidth) * Vector2D.YAxis, 400, modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
            // Overall length at −700, outside the −480 chain of upper landing, steps and lower
            // landing below it.
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(), new Point2D(-pcstair.StairLength, 0), -700,
                                                        modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairLength + pcstair.PlatformFloorLength, 0),
                                                    new Point2D(-pcstair.StairLength, 0), -480,
                                                     modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.PlatformFloorLength, 0),
                                                    new Point2D(0, 0), -480,
                                                    modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            // This is the middle part of the length chain, whose text states the tread count. With
            // the example it reads "260 × 8 = 2080", and 2080 is StairLength −
            // 2·PlatformFloorLength.
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairLength + pcstair.PlatformFloorLength, 0),
                                                    new Point2D(-pcstair.PlatformFloorLength, 0), -480,
                                                     modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)
                                                     , $"{pcstair.StepFloorWidth.ToString()} × {pcstair.StepFloorNumber.ToString()} = {(pcstair.StairLength - pcstair.PlatformFloorLength * 2).ToString()}"
                                                     ));
            // s31横向标注
            var polyData = pcstair.S31s.Where(x => x.HostfaceNormal.Z > 0.99)
                                       .Select(x => x.Location.X.FeetToMm(2)).ToList();
            // Like the hole chains, Min and Max need at least one up-facing S31 item; the S31
            // dimensions are skipped when there is none.
            if (polyData.Count > 0)
            {
            // The smallest and largest X are kept before the stair ends are appended. polyAttaform
            // anchors the leader, and polyAttachpoint positions the vertical chain.
            var polyAttaform = polyData.Min();
            var polyAttachpoint = polyData.Max();
            // The ends −StairLength and 0 close the chain along the y = StairWidth edge at offset
            // 400.
            polyData.Add(-pcstair.StairLength);
            polyData.Add(0);
            polyData = polyData.OrderBy(x => x).Distinct().ToList();
            for (int i = 0; i < polyData.Count() - 1; i++)
            {
                dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(polyData[i], pcstair.StairWidth)
                                                        , new Point2D(polyData[i + 1], pcstair.StairWidth)
                                                        , 400
                                                        , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }
            // s31纵向标注
            var LeaderYData = pcstair.S31s.Where(x => x.HostfaceNormal.Z > 0.99 && x.Location.X > -pcstair.StairLength.MmToFeet() * 0.5)
                                          .Select(x => x.Location.Y.FeetToMm(2)).ToList();
            // LeaderYData keeps only up-facing S31 items right of mid-length. The comparison is
            // done in feet, and with StairLength 2880 the cut is at −1440 mm. The edges 0 and
            // StairWidth are then added as in the hole chains.
            var polyYHead = LeaderYData.Max();
            LeaderYData.Add(0);
            LeaderYData.Add(pcstair.StairWidth);
            LeaderYData = LeaderYData.OrderBy(x => x).Distinct().ToList();
            for (int i = 0; i < LeaderYData.Count() - 1; i++)
            {
                // The vertical chain is placed at the largest S31 X, polyAttachpoint, on the side
                // given by offset −250.
                dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(polyAttachpoint, LeaderYData[i])
                                                        , new Point2D(polyAttachpoint, LeaderYData[i + 1])
                                                        , -250
                                                        , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }

            DxfLeader polyLeader = new DxfLeader(modelBase.HeaderStyle)
            {
                Layer = modelBase.GetLayer(XBConfig.PCText),
            };
            // The leader starts at the leftmost S31 X and the highest Y among the right-half
            // items, then goes +200 and +347 with a +300 tail, like the right-hole leader.
            polyLeader.Origin = new Point2D(polyAttaform, polyYHead);
            polyLeader.Vertices.Add(polyLeader.Origin);
            polyLeader.Vertices.Add(new Point2D(polyAttaform + horizontalDimOffset, polyYHead + verticalDimOffset));
            polyLeader.Vertices.Add(new Point2D(polyAttaform + horizontalDimOffset, polyYHead + verticalDimOffset) + Vector2D.XAxis * 300);

            polyLeader.DimensionStyleOverrides.ArrowSize = ModelBase.HeaderArrowSize;
            dxfEntities.Add(polyLeader);
            dxfEntities.Add(Addtext("s31(凹)", new Point2D(polyAttaform + horizontalDimOffset, polyYHead + verticalDimOffset) + new Vector2D(150, 50), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
            }

            // 水平标注
            var antiSlideWidth = pcstair.StairWidth;
            // The first arc profile's ExternalHeight sets the width. If trapezoid profiles also
            // exist, the trapezoid's value replaces it because it is checked second. With neither,
            // the width stays at StairWidth and no margin is drawn.
            if (pcstair.ArcAntiSlides.Count > 0)
            {
                antiSlideWidth = pcstair.ArcAntiSlides.First().ExternalHeight;
            }
            if (pcstair.TrapezoidAntiSlides.Count > 0)
            {
                antiSlideWidth = pcstair.TrapezoidAntiSlides.First().ExternalHeight;
            }
            // A narrower profile is treated as centred, so each margin is half the difference.
            // Example: StairWidth 1200 and ExternalHeight 1000 give margins 0 to 100 and 1100 to
            // 1200.
            if (antiSlideWidth < pcstair.StairWidth)
            {
                // The margins are dimensioned at an X about halfway along the steps. With the
                // example, −400 − 4·260 = −1440, which is exactly mid-length.
                var x = -pcstair.PlatformFloorLength - pcstair.StepFloorNumber / 2 * pcstair.StepFloorWidth;
                var y = 0.5 * (pcstair.StairWidth - antiSlideWidth);

                dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(x, 0)
                                                        , new Point2D(x, y)
                                                        , -160
                                                        , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(x, pcstair.StairWidth)
                                                        , new Point2D(x, pcstair.StairWidth - y)
                                                        , -160
                                                        , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }
            return dxfEntities;
        }
        /// <summary>
        /// Draws the bottom view as closed shapes. A rectangle is drawn for each landing's
        /// underside, from −StairLength to the left intersect X and from the right intersect X to
        /// 0. The soffit between them is either a plain rectangle or a polygon that carries the
        /// join. In this view a Left join extends above y = StairWidth, which is the opposite side
        /// from the top view.
        /// </summary>
        public static List<DxfEntity> GetBottomViewEntities(this PCStair pcstair, ModelBase modelBase)
        {
            var entities = new List<DxfEntity>() { };
            // The upper landing underside spans from −StairLength to LeftTopIntersectPoint.X
            // across the full width.
            var Rectangle = DrawEx.GetRentangle(new Point2D(-pcstair.StairLength, 0),
                                                    new Point2D(pcstair.LeftTopIntersectPoint.X, pcstair.StairWidth));
            Rectangle.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
            entities.Add(Rectangle);
            // x is the right intersect X. The lower landing underside spans from x to 0 and grows
            // by PlatformJoinLength on the join side.
            var x = pcstair.RightBottomIntersectPoint.X;
            if (pcstair.PlatformJoinLength > 0)
            {
                if (pcstair.PlatformJoinMode == PlatformJoinOptions.Left)
                {
                    var rentangle = DrawEx.GetRentangle(new Point2D(x, 0),
                                                    new Point2D(0, pcstair.StairWidth + pcstair.PlatformJoinLength));
                    rentangle.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
                    entities.Add(rentangle);
                }
                else
                {
                    var rentangle = DrawEx.GetRentangle(new Point2D(x, -pcstair.PlatformJoinLength),
                                                    new Point2D(0, pcstair.StairWidth));
                    rentangle.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
                    entities.Add(rentangle);
                }
            }
            else
            {
                var rentangle = DrawEx.GetRentangle(new Point2D(x, 0),
                                                    new Point2D(0, pcstair.StairWidth));
                rentangle.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
                entities.Add(rentangle);
            }

            Point2D basePoint = new Point2D(pcstair.LeftTopIntersectPoint.X, 0);
            Vector2D Y = Vector2D.YAxis;
            Vector2D X = Vector2D.XAxis;
            // If the right intersect lies left of −PlatformFloorLength, the join is covered by the
            // lower landing rectangle, and the soffit is a simple rectangle between the two
            // intersect Xs.
            if (pcstair.RightBottomIntersectPoint.X < -pcstair.PlatformFloorLength)
            {
                var rentangle = DrawEx.GetRentangle(new Point2D(pcstair.LeftTopIntersectPoint.X, 0),
                                                    new Point2D(pcstair.RightBottomIntersectPoint.X, pcstair.StairWidth));
                rentangle.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
                entities.Add(rentangle);
            }
            else
            {
                // Otherwise the soffit outline starts at (LeftTopIntersectPoint.X, 0) and goes up
                // the width, and the join notch is cut into its right part.
                var polyLine = new DxfLwPolyline()
                {
                    Layer = modelBase.GetLayer(XBConfig.PCBoundary),
                    Closed = true
                };
                var polyVertex = new DxfLwPolyline.VertexCollection();
                polyVertex.Add(basePoint);
                basePoint += Y * pcstair.StairWidth;
                polyVertex.Add(basePoint);
                if (pcstair.PlatformJoinLength > 0)
                {
                    if (pcstair.PlatformJoinMode == PlatformJoinOptions.Left)
                    {
                        // Left join: from (−PlatformFloorLength, StairWidth) the outline goes up
                        // PlatformJoinLength, then right by RightBottomIntersectPoint.X +
                        // PlatformFloorLength to the right intersect X, and then down to y = 0.
                        // Example: X −300 with PlatformFloorLength 400 gives a 100 step to (−300,
                        // …).
                        var tmpPoint = new Point2D(-pcstair.PlatformFloorLength, pcstair.StairWidth);
                        polyVertex.Add(tmpPoint);
                        tmpPoint += Y * pcstair.PlatformJoinLength;
                        polyVertex.Add(tmpPoint);
                        tmpPoint += X * (pcstair.RightBottomIntersectPoint.X + pcstair.PlatformFloorLength);
                        polyVertex.Add(tmpPoint);
                        tmpPoint += -Y * (pcstair.PlatformJoinLength + pcstair.StairWidth);
                        polyVertex.Add(tmpPoint);
                    }
                    else
                    {
                        // Right join: the outline runs down the right intersect X to
                        // −PlatformJoinLength, left to −PlatformFloorLength, and then back up to y
                        // = 0.
                        var tmpPoint = new Point2D(pcstair.RightBottomIntersectPoint.X, pcstair.StairWidth);
                        polyVertex.Add(tmpPoint);
                        tmpPoint += -Y * (pcstair.PlatformJoinLength + pcstair.StairWidth);
                        polyVertex.Add(tmpPoint);
                        tmpPoint += -X * (pcstair.RightBottomIntersectPoint.X + pcstair.PlatformFloorLength);
                        polyVertex.Add(tmpPoint);
                        tmpPoint += Y * pcstair.PlatformJoinLength;
                        polyVertex.Add(tmpPoint);
                    }
                }
                else
                {
                    // With no join, the right side of the soffit is the straight edge at the right
                    // intersect X.
                    polyVertex.Add(new Point2D(pcstair.RightBottomIntersectPoint.X, pcstair.StairWidth));
                    polyVertex.Add(new Point2D(pcstair.RightBottomIntersectPoint.X, 0));
                }
                polyLine.Vertices.AddRange(polyVertex);
                entities.Add(polyLine);
            }
            return entities;
        }
        /// <summary>
        /// Dimensions for the bottom view. These are the overall length and width, a split of the
        /// length into landing and soffit parts on both long edges, the join-aware width at x = 0,
        /// and the flow-groove widths at both intersect Xs.
        /// </summary>
        public static List<DxfEntity> GetBottomViewDims(this PCStair pcstair, ModelBase modelBase)
        {
            var dxfEntities = new List<DxfEntity>() { };
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairLength, pcstair.StairWidth)
                                                    , new Point2D(0, pcstair.StairWidth)
                                                    , 400
                                                    , modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairLength, 0)
                                                    , new Point2D(-pcstair.StairLength, pcstair.StairWidth)
                                                    , -400
                                                    , modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));

            // When the right intersect lies left of −PlatformFloorLength, the three parts along
            // the top edge are upper landing, soffit and lower landing, measured between the
            // intersect Xs.
            if (pcstair.RightBottomIntersectPoint.X < -pcstair.PlatformFloorLength)
            {
                dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairLength, pcstair.StairWidth)
                                                        , new Point2D(pcstair.LeftTopIntersectPoint.X, pcstair.StairWidth)
                                                        , 200
                                                        , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(pcstair.RightBottomIntersectPoint.X, pcstair.StairWidth)
                                                        , new Point2D(pcstair.LeftTopIntersectPoint.X, pcstair.StairWidth)
                                                        , 200
                                                        , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(pcstair.RightBottomIntersectPoint.X, pcstair.StairWidth)
                                                        , new Point2D(0, pcstair.StairWidth)
                                                        , 200
                                                        , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }
            else
            {
                // Otherwise, sides are chosen by PlatformJoinMode alone. One long edge is split at
                // −PlatformFloorLength, and the other is split at both intersect Xs. Left puts the
                // landing split on the top edge, and any other mode puts it on the bottom edge.
                if (pcstair.PlatformJoinMode == PlatformJoinOptions.Left)
                {
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.PlatformFloorLength, pcstair.StairWidth)
                                                        , new Point2D(0, pcstair.StairWidth)
                                                        , 200
                                                        , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.PlatformFloorLength, pcstair.StairWidth)
                                                        , new Point2D(-pcstair.StairLength, pcstair.StairWidth)
                                                        , 200
                                                        , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(pcstair.LeftTopIntersectPoint.X, 0)
                                                        , new Point2D(-pcstair.StairLength, 0)
                                                        , -200
                                                        , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(pcstair.LeftTopIntersectPoint.X, 0)
                                                        , new Point2D(pcstair.RightBottomIntersectPoint.X, 0)
                                                        , -200
                                                        , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(0, 0)
                                                        , new Point2D(pcstair.RightBottomIntersectPoint.X, 0)
                                                        , -200
                                                        , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }
                else
                {

                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(pcstair.LeftTopIntersectPoint.X, pcstair.StairWidth)
                                                        , new Point2D(-pcstair.StairLength, pcstair.StairWidth)
                                                        , 200
                                                        , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(pcstair.LeftTopIntersectPoint.X, pcstair.StairWidth)
                                                        , new Point2D(pcstair.RightBottomIntersectPoint.X, pcstair.StairWidth)
                                                        , 200
                                                        , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(0, pcstair.StairWidth)
                                                        , new Point2D(pcstair.RightBottomIntersectPoint.X, pcstair.StairWidth)
                                                        , 200
                                                        , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.PlatformFloorLength, 0)
                                                        , new Point2D(0, 0)
                                                        , -200
                                                        , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.PlatformFloorLength, 0)
                                                        , new Point2D(-pcstair.StairLength, 0)
                                                        , -200
                                                        , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }
            }
            // The total width at x = 0 covers the join. With Left it goes from 0 to StairWidth +
            // PlatformJoinLength; otherwise it goes from −PlatformJoinLength to StairWidth. This
            // matches where GetBottomViewEntities draws the tab.
            var tmpwitdh = pcstair.StairWidth;
            var startHeight = 0;
            if (pcstair.PlatformJoinLength > 0)
            {
                if (pcstair.PlatformJoinMode == PlatformJoinOptions.Left)
                {
                    tmpwitdh = pcstair.StairWidth + pcstair.PlatformJoinLength;
                }
                else
                {
                    startHeight = -pcstair.PlatformJoinLength;
                }
            }
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(0, startHeight)
                                                    , new Point2D(0, tmpwitdh)
                                                    , 400
                                                    , modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));

            // The groove dimensions go below the part by default and flip to +200 only with a
            // Right join, whose tab occupies the area below.
            var y = -200;
            if (pcstair.PlatformJoinLength > 0 && pcstair.PlatformJoinMode == PlatformJoinOptions.Right)
            {
                y = 200;
            }
            if (pcstair.FlowGrooves.Count > 0)
            {
                // The groove's Y is mirrored into this view as StairWidth minus its millimetre
                // value; a groove at 30 with width 1200 is drawn at 1170. A 20-unit span is
                // dimensioned inward from each intersect X.
                var height = -(pcstair.FlowGrooves.First().Location.Y).FeetToMm(2) + pcstair.StairWidth;
                dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(pcstair.LeftTopIntersectPoint.X, height)
                                                    , new Point2D(pcstair.LeftTopIntersectPoint.X + 20, height)
                                                    , y
                                                    , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(pcstair.RightBottomIntersectPoint.X, height)
                                                    , new Point2D(pcstair.RightBottomIntersectPoint.X - 20, height)
                                                    , y
                                                    , modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }

            return dxfEntities;
        }
        /// <summary>
        /// Draws the left view. As in the right view, height runs along −X and width along +Y. A
        /// rectangle marks the lower landing section from −PlatformFloorThickness to 0, and a
        /// closed outline covers the rest of the height, including any join tab.
        /// </summary>
        public static List<DxfEntity> GetLeftViewEntities(this PCStair pcstair, ModelBase modelBase)
        {
            var entities = new List<DxfEntity>() { };
            // The rectangle from x = −PlatformFloorThickness to 0 is the lower landing's thickness
            // across the full width.
            var Rectangle = DrawEx.GetRentangle(new Point2D(-pcstair.PlatformFloorThickness, 0),
                                                    new Point2D(0, pcstair.StairWidth));
            Rectangle.Layer = modelBase.GetLayer(XBConfig.PCBoundary);
            entities.Add(Rectangle);
            Point2D basePoint = new Point2D(-pcstair.PlatformFloorThickness, pcstair.StairWidth);

            Vector2D Y = Vector2D.YAxis;
            Vector2D X = Vector2D.XAxis;

            var polyLine = new DxfLwPolyline()
            {
                Layer = modelBase.GetLayer(XBConfig.PCBoundary),
                Closed = true
            };
            var polyVertex = new DxfLwPolyline.VertexCollection();
            // The outline starts at the landing rectangle's inner edge, (−PlatformFloorThickness,
            // StairWidth) and then (−PlatformFloorThickness, 0), so the two shapes share that
            // edge.
            polyVertex.Add(basePoint);
            basePoint += Y * (-pcstair.StairWidth);
            polyVertex.Add(basePoint);


            // In this view the join tab sits at the top end, near x = −StairHeight. It is one
            // PlatformFloorThickness deep and lies below y = 0 for Left and above StairWidth
            // otherwise.
            if (pcstair.PlatformJoinLength > 0)
            {
                if (pcstair.PlatformJoinMode == PlatformJoinOptions.Left)
                {
                    // Left join: (−StairHeight + PlatformFloorThickness, 0), down to
                    // −PlatformJoinLength, out to −StairHeight, and then up to StairWidth. Closing
                    // returns to the starting point.
                    var point = new Point2D(-pcstair.StairHeight + pcstair.PlatformFloorThickness, 0);
                    polyVertex.Add(point);
                    point += Y * -pcstair.PlatformJoinLength;
                    polyVertex.Add(point);
                    point += X * -pcstair.PlatformFloorThickness;
                    polyVertex.Add(point);
                    point += Y * (pcstair.PlatformJoinLength + pcstair.StairWidth);
                    polyVertex.Add(point);
                }
                else
                {
                    // Right join: (−StairHeight, 0), up to StairWidth + PlatformJoinLength, in by
                    // PlatformFloorThickness, and then down by PlatformJoinLength to y =
                    // StairWidth.
                    var point = new Point2D(-pcstair.StairHeight, 0);
                    polyVertex.Add(point);
                    point += Y * (pcstair.PlatformJoinLength + pcstair.StairWidth);
                    polyVertex.Add(point);
                    point += X * (pcstair.PlatformFloorThickness);
                    polyVertex.Add(point);
                    point += Y * -pcstair.PlatformJoinLength;
                    polyVertex.Add(point);
                }
            }
            else
            {
                var point = new Point2D(-pcstair.StairHeight, 0);
                polyVertex.Add(point);
                point += Y * pcstair.StairWidth;
                polyVertex.Add(point);
            }
            polyLine.Vertices.AddRange(polyVertex);
            entities.Add(polyLine);
            return entities;
        }
        /// <summary>
        /// Dimensions for the left view. The width chain at x = −StairHeight splits off any join.
        /// The height chain along the long edge nearer the join marks a landing thickness at both
        /// ends, and one overall height closes the view.
        /// </summary>
        public static List<DxfEntity> GetLeftViewDims(this PCStair pcstair, ModelBase modelBase)
        {
            var dxfEntities = new List<DxfEntity>() { };

            if (pcstair.PlatformJoinLength > 0)
            {
                if (pcstair.PlatformJoinMode == PlatformJoinOptions.Left)
                {
                    // Left join: the total width from −PlatformJoinLength to StairWidth is at
                    // −400, with join and stair parts at −200.
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairHeight, pcstair.StairWidth),
                                                      new Point2D(-pcstair.StairHeight, -pcstair.PlatformJoinLength), -400,
                                                      modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairHeight, -pcstair.PlatformJoinLength),
                                                      new Point2D(-pcstair.StairHeight, 0), -200,
                                                      modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairHeight, 0),
                                                      new Point2D(-pcstair.StairHeight, pcstair.StairWidth), -200,
                                                      modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    // Height split along y = 0 into PlatformFloorThickness, StairHeight −
                    // 2·PlatformFloorThickness and PlatformFloorThickness. With the example: 200,
                    // 1375, 200.
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairHeight + pcstair.PlatformFloorThickness, 0),
                                                      new Point2D(-pcstair.StairHeight, 0), -200,
                                                      modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairHeight + pcstair.PlatformFloorThickness, 0),
                                                      new Point2D(-pcstair.PlatformFloorThickness, 0), -200,
                                                      modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(0, 0),
                                                      new Point2D(-pcstair.PlatformFloorThickness, 0), -200,
                                                      modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }
                else
                {
                    // Right join: the same chains mirrored. The width total runs from 0 to
                    // StairWidth + PlatformJoinLength, and the height split is placed along y =
                    // StairWidth at offset +200.
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairHeight, pcstair.StairWidth + pcstair.PlatformJoinLength),
                                                     new Point2D(-pcstair.StairHeight, 0), -400,
                                                     modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairHeight, pcstair.StairWidth),
                                                      new Point2D(-pcstair.StairHeight, 0), -200,
                                                      modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairHeight, pcstair.PlatformJoinLength + pcstair.StairWidth),
                                                      new Point2D(-pcstair.StairHeight, pcstair.StairWidth), -200,
                                                      modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairHeight + pcstair.PlatformFloorThickness, pcstair.StairWidth),
                                                      new Point2D(-pcstair.StairHeight, pcstair.StairWidth), 200,
                                                      modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairHeight + pcstair.PlatformFloorThickness, pcstair.StairWidth),
                                                      new Point2D(-pcstair.PlatformFloorThickness, pcstair.StairWidth), 200,
                                                      modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                    dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(0, pcstair.StairWidth),
                                                      new Point2D(-pcstair.PlatformFloorThickness, pcstair.StairWidth), 200,
                                                      modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
                }
            }
            else
            {
                // Without a join, the single width dimension is the total, so it uses DimStyle.
                dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairHeight, pcstair.StairWidth),
                                                    new Point2D(-pcstair.StairHeight, 0), -200,
                                                    modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }


            // This is the overall height from 0 to −StairHeight at −400, outside every height part
            // above.
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(),
                                              new Point2D(-pcstair.StairHeight, 0), -400,
                                              modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
            return dxfEntities;
        }
        /// <summary>
        /// Dimensions for the front view, laid out over the profile from GetFrontViewVertex.
        /// Horizontal chains run above and below the profile, vertical chains run beside both ends,
        /// and there are the soffit length, the intersect spans and a stair-thickness dimension
        /// perpendicular to the bottom face.
        /// </summary>
        public static List<DxfEntity> GetFrontViewDims(this PCStair pcstair, ModelBase modelBase)
        {
            var dxfEntities = new List<DxfEntity>() { };


            // The upper landing's length is measured along the top at StairHeight with offset 200.
            dxfEntities.Add(DrawEx.LinearDimension(new Point2D(-pcstair.StairLength, pcstair.StairHeight),
                                                    new Point2D(-pcstair.StairLength + pcstair.PlatformFloorLength, pcstair.StairHeight), 200, 0,
                                                    modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            // The two points differ in height by StairHeight − PlatformFloorThickness −
            // StepFloorHeigh. The offset adds half that difference to 200, so counted from the
            // points' midpoint the chain sits at StairHeight + 200, level with the landing
            // dimension before it.
            dxfEntities.Add(DrawEx.LinearDimension(new Point2D(-pcstair.StairLength + pcstair.PlatformFloorLength, pcstair.StairHeight),
                                                    new Point2D(-pcstair.PlatformFloorLength, pcstair.PlatformFloorThickness + pcstair.StepFloorHeigh),
                                                    0.5 * (pcstair.StairHeight - pcstair.PlatformFloorThickness - pcstair.StepFloorHeigh) + 200, 0,
                                                    modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)
                                                     , $"{pcstair.StepFloorWidth.ToString()} × {pcstair.StepFloorNumber.ToString()} = {(pcstair.StairLength - pcstair.PlatformFloorLength * 2).ToString()}"));

            // The same arithmetic applies here. The midpoint height is PlatformFloorThickness +
            // StepFloorHeigh/2, and the offset StairHeight − PlatformFloorThickness −
            // StepFloorHeigh/2 + 200 brings the line again to StairHeight + 200.
            dxfEntities.Add(DrawEx.LinearDimension(new Point2D(0, pcstair.PlatformFloorThickness),
                                                   new Point2D(-pcstair.PlatformFloorLength, pcstair.PlatformFloorThickness + pcstair.StepFloorHeigh),
                                                   pcstair.StairHeight - pcstair.PlatformFloorThickness - pcstair.StepFloorHeigh * 0.5 + 200, 0,
                                                   modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            // The chain under the profile starts with the part of the lower landing's underside,
            // from the right intersect X to 0, at −200.
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(pcstair.RightBottomIntersectPoint.X, 0), new Point2D(), -200,
                                                    modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(pcstair.LeftTopIntersectPoint.X, pcstair.StairHeight - pcstair.PlatformFloorThickness),
                                                    new Point2D(-pcstair.StairLength, pcstair.StairHeight - pcstair.PlatformFloorThickness),
                                                    -200 - (pcstair.StairHeight - pcstair.PlatformFloorThickness), modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            // The horizontal span between the two intersect points. Their midpoint height is
            // (StairHeight − PlatformFloorThickness)/2, so −200 minus that half puts the line at y
            // = −200 with the other bottom parts.
            dxfEntities.Add(DrawEx.LinearDimension(new Point2D(pcstair.RightBottomIntersectPoint.X, 0),
                                                   new Point2D(pcstair.LeftTopIntersectPoint.X, pcstair.StairHeight - pcstair.PlatformFloorThickness)
                                                        , -200 - 0.5 * (pcstair.StairHeight - pcstair.PlatformFloorThickness)
                                                        , 0, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairLength, pcstair.StairHeight), new Point2D(-pcstair.StairLength, pcstair.StairHeight - pcstair.PlatformFloorThickness), -200,
                                                    modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            // The vertical rise from the upper landing's underside to the bottom, with angle 90.
            // The midpoint X is −(StairLength + PlatformFloorLength)/2, so the offset −200 −
            // (StairLength − PlatformFloorLength)/2 lands at x = −StairLength − 200, beside the
            // landing-thickness dimension at −200.
            dxfEntities.Add(DrawEx.LinearDimension(new Point2D(-pcstair.StairLength, pcstair.StairHeight - pcstair.PlatformFloorThickness),
                                                   new Point2D(-pcstair.PlatformFloorLength, 0)
                                                        , -200 - 0.5 * (pcstair.StairLength - pcstair.PlatformFloorLength)
                                                        , 90, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(), new Point2D(0, pcstair.PlatformFloorThickness), 200,
                                                    modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            // The riser chain on the right side. From the midpoint X (−StairLength +
            // PlatformFloorLength)/2, the offset 200 + (StairLength − PlatformFloorLength)/2 lands
            // at x = 200, beside the lower landing thickness. The text is the same riser formula
            // as in the right view.
            dxfEntities.Add(DrawEx.LinearDimension(new Point2D(0, pcstair.PlatformFloorThickness),
                                                   new Point2D(-pcstair.StairLength + pcstair.PlatformFloorLength, pcstair.StairHeight)
                                                        , 200 + 0.5 * (pcstair.StairLength - pcstair.PlatformFloorLength)
                                                        , 90, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)
                                                        , $"{pcstair.StepFloorHeigh.ToString("f1")} × {(pcstair.StepFloorNumber + 1).ToString()} = {(pcstair.StairHeight - pcstair.PlatformFloorThickness).ToString()}"));
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(pcstair.LeftTopIntersectPoint.X, pcstair.StairHeight - pcstair.PlatformFloorThickness),
                                                    new Point2D(pcstair.RightBottomIntersectPoint.X, 0), 200,
                                                    modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            //梯板厚尺寸
            var basePoint = new Point2D(-pcstair.PlatformFloorLength - 3 * pcstair.StepFloorWidth, pcstair.PlatformFloorThickness + 3 * pcstair.StepFloorHeigh);
            // The thickness dimension starts at (−PlatformFloorLength − 3·StepFloorWidth,
            // PlatformFloorThickness + 3·StepFloorHeigh), which is (−1180, 725) in the example,
            // the inner corner three steps above the lower landing. BasisZ × direction gives (−dy,
            // dx), the bottom-face direction turned 90° counterclockwise in plan. The dimension
            // therefore runs square to the soffit, and its length is StairThickness when that
            // direction has unit length.
            var tempvector = Autodesk.Revit.DB.XYZ.BasisZ.CrossProduct(pcstair.BottomFaceLineDirection);
            var offvector = new Vector2D(tempvector.X, tempvector.Y);
            dxfEntities.Add(DrawEx.AlignedDimension(basePoint, basePoint + offvector * pcstair.StairThickness, 200,
                                                    modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            return dxfEntities;
        }
        /// <summary>
        /// Dimensions for the back view. This is the front-view layout mirrored top to bottom:
        /// heights are written as StairHeight minus the front height, so chains that sat above the
        /// profile sit below it, and offsets change sign.
        /// </summary>
        public static List<DxfEntity> GetBackViewDims(this PCStair pcstair, ModelBase modelBase)
        {
            var dxfEntities = new List<DxfEntity>() { };

            // The upper landing length is now measured along y = 0 at −200, the mirror of the
            // front view's StairHeight + 200.
            dxfEntities.Add(DrawEx.LinearDimension(new Point2D(-pcstair.StairLength, 0),
                                                    new Point2D(-pcstair.StairLength + pcstair.PlatformFloorLength, 0), -200, 0,
                                                    modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            // The midpoint height is (StairHeight − PlatformFloorThickness − StepFloorHeigh)/2,
            // and its negation minus 200 puts this chain at y = −200 beside the landing part. The
            // third part below uses the same balancing.
            dxfEntities.Add(DrawEx.LinearDimension(new Point2D(-pcstair.StairLength + pcstair.PlatformFloorLength, 0),
                                                    new Point2D(-pcstair.PlatformFloorLength, pcstair.StairHeight - pcstair.PlatformFloorThickness - pcstair.StepFloorHeigh),
                                                    -(0.5 * (pcstair.StairHeight - pcstair.PlatformFloorThickness - pcstair.StepFloorHeigh)) - 200, 0,
                                                    modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)
                                                     , $"{pcstair.StepFloorWidth.ToString()} × {pcstair.StepFloorNumber.ToString()} = {(pcstair.StairLength - pcstair.PlatformFloorLength * 2).ToString()}"));

            dxfEntities.Add(DrawEx.LinearDimension(new Point2D(0, pcstair.StairHeight - pcstair.PlatformFloorThickness),
                                                new Point2D(-pcstair.PlatformFloorLength, pcstair.StairHeight - pcstair.PlatformFloorThickness - pcstair.StepFloorHeigh),
                                                -(pcstair.StairHeight - pcstair.PlatformFloorThickness - pcstair.StepFloorHeigh * 0.5) - 200, 0,
                                                modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));


            // Along the top at StairHeight, the chain from the right intersect X to 0 is offset
            // 200 upward.
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(pcstair.RightBottomIntersectPoint.X, pcstair.StairHeight),
                                                 new Point2D(0, pcstair.StairHeight), 200,
                                                 modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(pcstair.LeftTopIntersectPoint.X, pcstair.PlatformFloorThickness),
                                                 new Point2D(-pcstair.StairLength, pcstair.PlatformFloorThickness), 200 + (pcstair.StairHeight - pcstair.PlatformFloorThickness),
                                                 modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            // The intersect span between heights StairHeight and PlatformFloorThickness. 200 plus
            // half their difference lands at StairHeight + 200 from the midpoint.
            dxfEntities.Add(DrawEx.LinearDimension(new Point2D(pcstair.RightBottomIntersectPoint.X, pcstair.StairHeight),
                                                new Point2D(pcstair.LeftTopIntersectPoint.X, pcstair.PlatformFloorThickness)
                                                     , 200 + 0.5 * (pcstair.StairHeight - pcstair.PlatformFloorThickness)
                                                     , 0, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));

            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairLength, 0), new Point2D(-pcstair.StairLength, pcstair.PlatformFloorThickness), -200,
                                                    modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            // A vertical span beside the left end. The offset balances the midpoint X exactly as
            // in the front view, so it lands at x = −StairLength − 200.
            dxfEntities.Add(DrawEx.LinearDimension(new Point2D(-pcstair.StairLength, pcstair.PlatformFloorThickness),
                                                   new Point2D(-pcstair.PlatformFloorLength, pcstair.StairHeight)
                                                        , -200 - 0.5 * (pcstair.StairLength - pcstair.PlatformFloorLength)
                                                        , 90, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));


            // The overall height at the left end uses DimStyle at −400, outside the −200 part
            // chain.
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(-pcstair.StairLength, 0), new Point2D(-pcstair.StairLength, pcstair.StairHeight), -400,
                                                    modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
            dxfEntities.Add(DrawEx.AlignedDimension(new Point2D(0, pcstair.StairHeight), new Point2D(0, pcstair.StairHeight - pcstair.PlatformFloorThickness), 200,
                                                modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            // The riser chain on the right at x = 200, with the same formula text as the front
            // view.
            dxfEntities.Add(DrawEx.LinearDimension(new Point2D(0, pcstair.StairHeight - pcstair.PlatformFloorThickness),
                                                  new Point2D(-pcstair.StairLength + pcstair.PlatformFloorLength, 0)
                                                       , 200 + 0.5 * (pcstair.StairLength - pcstair.PlatformFloorLength)
                                                       , 90, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim),
                                                       $"{pcstair.StepFloorHeigh.ToString("f1")} × {(pcstair.StepFloorNumber + 1).ToString()} = {(pcstair.StairHeight - pcstair.PlatformFloorThickness).ToString()}"));

            return dxfEntities;
        }
        /// <summary>
        /// Draws an enlarged tread profile inside a circle centred at Origin. The profile is open
        /// and appears only when the nosing is chamfered or the tread has anti-slip grooves;
        /// otherwise only the circle is returned. Drawn sizes are five times real size, and
        /// dimensions scale their values by 0.2.
        /// </summary>
        public static List<DxfEntity> GetStepDetails(this PCStair pcstair, ModelBase modelBase, Point2D Origin)
        {
            Vector2D X = Vector2D.XAxis;
            Vector2D Y = Vector2D.YAxis;
            var entities = new List<DxfEntity>() { };
            var dxfCircle = new DxfCircle(Origin, 8.0 * 1000.0 / 16.0)//圆半径500
            {
                Layer = modelBase.GetLayer(XBConfig.PCText)
            };


            #region 梯踏板示意详图

            // The profile goes on a layer fetched by name, and the same layer is assigned again
            // inside the branch below.
            var polyLine = new DxfLwPolyline() { Closed = false, Layer = modelBase.GetLayer("PC 躯体剖面") };
            var polyVertex = new DxfLwPolyline.VertexCollection();
            // The nosing corner sits 125 right of Origin. x and y are truncated to int, so Origin
            // (1000.6, 200.4) gives (1125, 200). The final vertex is placed from the unrounded
            // Origin.
            int rebarStepX = 125;
            int rebarStepY = 0;
            int x = (int)Origin.X + rebarStepX;
            int y = (int)Origin.Y + rebarStepY;
            // With neither a chamfer nor a groove the profile is skipped. The circle is still
            // added after this block.
            if (pcstair.StepChamfer != StepChamferOptions.None || pcstair.AntislipGroove != AntislipGrooveOptions.None)
            {
                polyLine.Layer = modelBase.GetLayer("PC 躯体剖面");
                // The riser starts 477 below the nosing. Relative to Origin that is (125, −477),
                // at a distance of about 493, just inside the 500 radius.
                polyVertex.Add(new Point2D(x, y - 477));

                if (pcstair.StepChamfer == StepChamferOptions.StraightLine)
                {
                    // The straight chamfer cuts 50 off each side of the nosing corner. At the 0.2
                    // scale this is the 10 chamfer of GetFrontViewVertex.
                    polyVertex.Add(new Point2D(x, y - 50));
                    polyVertex.Add(new Point2D(x - 50, y));

                    // Both chamfer legs get aligned dimensions with explicit text positions and a
                    // trailing 0.2, the same factor the radial dimensions set as
                    // LinearScaleFactor. Under that factor, 50 reads 10.
                    entities.Add(DrawEx.AlignedDimension(new Point2D(x, y - 50), new Point2D(x, y), 150, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(x + 80, y + 50), 0.2));
                    entities.Add(DrawEx.AlignedDimension(new Point2D(x - 50, y), new Point2D(x, y), 150, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(x + 50, y + 170), 0.2));
                }
                else if (pcstair.StepChamfer == StepChamferOptions.Arc)
                {
                    polyVertex.Add(new Point2D(x, y - 50));
                    // A bulge for +π/2 makes the segment from (x, y − 50) to (x − 50, y) a
                    // counterclockwise quarter arc. It bulges toward the nosing corner, around the
                    // centre (x − 50, y − 50).
                    polyVertex.Add(new DxfLwPolyline.Vertex(new Point2D(x, y - 50), DxfVertex2D.GetBulgeFromIncludedAngle(System.Math.PI / 2.0)));
                    polyVertex.Add(new Point2D(x - 50, y));
                    //半径
                    var dimArc = new DxfDimension.Radial(modelBase.DimSubStyle)
                    {
                        ArcLineIntersectionPoint = new Point3D(x - 50 + System.Math.Sqrt(3) * 0.5 * 50, y - 50 + 25, 0),
                        Center = new Point3D(x - 50, y - 50, 0),
                        Layer = modelBase.GetLayer(XBConfig.PCDim),
                    };
                    // The radial dimension touches the arc at 30° from its centre: (50·√3/2, 25) ≈
                    // (43.3, 25) from (x − 50, y − 50). LinearScaleFactor 0.2 makes the 50 radius
                    // read 10, and ArrowSize 50 sizes the arrows at this enlarged scale.
                    dimArc.DimensionStyleOverrides.ArrowSize = 50;
                    dimArc.DimensionStyleOverrides.OverrideLinearScaleFactor = true;
                    dimArc.DimensionStyleOverrides.LinearScaleFactor = 0.2;
                    entities.Add(dimArc);
                }
                else
                {
                    // Without a chamfer the profile turns square at the nosing corner (x, y).
                    polyVertex.Add(new Point2D(x, y));
                }

                // startPoint is the nosing corner, and every groove dimension is measured from it.
                var startPoint = new Point2D(x, y);
                if (pcstair.AntislipGroove == AntislipGrooveOptions.Trapezoid)
                {
                    // Two trapezoid grooves are cut into the tread, starting 200 and 350 left of
                    // the nosing. Each goes 10 left and 15 down, 30 along the bottom, and 10 left
                    // and 15 up, so it is 50 wide at the top, 30 at the bottom and 15 deep.
                    var tmpPoint = new Point2D(x - 200, y);
                    polyVertex.Add(tmpPoint);
                    {
                        // The first groove's corners are (x − 210, y − 15), (x − 240, y − 15) and
                        // (x − 250, y).
                        tmpPoint += -X * 10 - Y * 15;
                        polyVertex.Add(tmpPoint);
                        tmpPoint += -X * 30;
                        polyVertex.Add(tmpPoint);
                        tmpPoint += -X * 10 + Y * 15;
                        polyVertex.Add(tmpPoint);

                    }
                    tmpPoint = new Point2D(x - 350, y);
                    polyVertex.Add(tmpPoint);
                    {
                        tmpPoint += -X * 10 - Y * 15;
                        polyVertex.Add(tmpPoint);
                        tmpPoint += -X * 30;
                        polyVertex.Add(tmpPoint);
                        tmpPoint += -X * 10 + Y * 15;
                        polyVertex.Add(tmpPoint);

                    }
                    // The chain along the tread reads 200, 50, 100 and 50 in drawing units, from
                    // the nosing to the far edge of the second groove. Under the 0.2 factor these
                    // read 40, 10, 20 and 10.
                    entities.Add(DrawEx.AlignedDimension(startPoint, new Point2D(startPoint.X - 200, startPoint.Y), 220, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.2));
                    entities.Add(DrawEx.AlignedDimension(new Point2D(startPoint.X - 250, startPoint.Y), new Point2D(startPoint.X - 200, startPoint.Y), 220, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.2));
                    entities.Add(DrawEx.AlignedDimension(new Point2D(startPoint.X - 350, startPoint.Y), new Point2D(startPoint.X - 400, startPoint.Y), 220, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.2));
                    entities.Add(DrawEx.AlignedDimension(new Point2D(startPoint.X - 350, startPoint.Y), new Point2D(startPoint.X - 250, startPoint.Y), 220, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(startPoint.X - 300, startPoint.Y + 160), 0.2));
                    // The slope widths are measured from y − 15 to y with offset −300, and the
                    // bottom widths from points both at y − 15 with offset −292.5. Counted from
                    // each pair's midpoint (y − 7.5 and y − 15) both give y − 307.5, so all of
                    // them share one line.
                    entities.Add(DrawEx.HorizontalLinearDim(new Point2D(startPoint.X - 240, startPoint.Y - 15), new Point2D(startPoint.X - 250, startPoint.Y), -300, modelBase.DimSubStyle,
                        new Point2D(startPoint.X - 280, startPoint.Y - 240), modelBase.GetLayer(XBConfig.PCDim), 0.2));
                    entities.Add(DrawEx.HorizontalLinearDim(new Point2D(startPoint.X - 210, startPoint.Y - 15), new Point2D(startPoint.X - 200, startPoint.Y), -300, modelBase.DimSubStyle,
                        new Point2D(startPoint.X - 160, startPoint.Y - 240), modelBase.GetLayer(XBConfig.PCDim), 0.2));
                    entities.Add(DrawEx.HorizontalLinearDim(new Point2D(startPoint.X - 210, startPoint.Y - 15), new Point2D(startPoint.X - 240, startPoint.Y - 15), -292.5, modelBase.DimSubStyle,
                        new Point2D(startPoint.X - 225, startPoint.Y - 380), modelBase.GetLayer(XBConfig.PCDim), 0.2));
                    entities.Add(DrawEx.HorizontalLinearDim(new Point2D(startPoint.X - 390, startPoint.Y - 15), new Point2D(startPoint.X - 400, startPoint.Y), -300, modelBase.DimSubStyle,
                        new Point2D(startPoint.X - 430, startPoint.Y - 240), modelBase.GetLayer(XBConfig.PCDim), 0.2));
                    entities.Add(DrawEx.HorizontalLinearDim(new Point2D(startPoint.X - 390, startPoint.Y - 15), new Point2D(startPoint.X - 360, startPoint.Y - 15), -292.5, modelBase.DimSubStyle,
                        new Point2D(startPoint.X - 375, startPoint.Y - 380), modelBase.GetLayer(XBConfig.PCDim), 0.2));
                    entities.Add(DrawEx.HorizontalLinearDim(new Point2D(startPoint.X - 360, startPoint.Y - 15), new Point2D(startPoint.X - 350, startPoint.Y), -300, modelBase.DimSubStyle,
                        new Point2D(startPoint.X - 320, startPoint.Y - 360), modelBase.GetLayer(XBConfig.PCDim), 0.2));
                    // The groove depth of 15 is measured at the far edge of the second groove,
                    // with the text placed to the left.
                    entities.Add(DrawEx.AlignedDimension(new Point2D(startPoint.X - 400, startPoint.Y), new Point2D(startPoint.X - 400, startPoint.Y - 15), -100, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(startPoint.X - 500, startPoint.Y + 40), 0.2));
                }
                else if (pcstair.AntislipGroove == AntislipGrooveOptions.Semicircle)
                {
                    var tmpPoint = new Point2D(x - 200, y);
                    // A bulge of −1 (included angle −π) turns each 50-long segment into a
                    // clockwise semicircle. Travelling left along the tread, it dips below y,
                    // giving a groove 25 deep centred 225 and 375 left of the nosing.
                    polyVertex.Add(new DxfLwPolyline.Vertex(tmpPoint, DxfVertex2D.GetBulgeFromIncludedAngle(-System.Math.PI)));
                    {
                        tmpPoint += -X * 50;
                        polyVertex.Add(tmpPoint);
                    }
                    tmpPoint = new Point2D(x - 350, y);
                    polyVertex.Add(new DxfLwPolyline.Vertex(tmpPoint, DxfVertex2D.GetBulgeFromIncludedAngle(-System.Math.PI)));
                    {
                        tmpPoint += -X * 50;
                        polyVertex.Add(tmpPoint);
                    }
                    entities.Add(DrawEx.AlignedDimension(startPoint, new Point2D(startPoint.X - 200, startPoint.Y), 220, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.2));
                    entities.Add(DrawEx.AlignedDimension(new Point2D(startPoint.X - 250, startPoint.Y), new Point2D(startPoint.X - 200, startPoint.Y), 220, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.2));
                    entities.Add(DrawEx.AlignedDimension(new Point2D(startPoint.X - 350, startPoint.Y), new Point2D(startPoint.X - 400, startPoint.Y), 220, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), 0.2));
                    entities.Add(DrawEx.AlignedDimension(new Point2D(startPoint.X - 350, startPoint.Y), new Point2D(startPoint.X - 250, startPoint.Y), 220, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(startPoint.X - 300, startPoint.Y + 160), 0.2));
                    // The depth dimension of 25 is taken at the far edge of the second groove, the
                    // same place as the trapezoid depth.
                    entities.Add(DrawEx.AlignedDimension(new Point2D(startPoint.X - 400, startPoint.Y), new Point2D(startPoint.X - 400, startPoint.Y - 25), -100, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim), new Point2D(startPoint.X - 500, startPoint.Y + 40), 0.2));
                    // Each radial dimension touches its semicircle at its lowest point, directly
                    // below the centre on the tread line. Under the 0.2 factor the radius 25 reads
                    // 5.
                    var dimArc1 = new DxfDimension.Radial(modelBase.DimSubStyle)
                    {
                        ArcLineIntersectionPoint = new Point3D(startPoint.X - 225, startPoint.Y - 25, 0),
                        Center = new Point3D(startPoint.X - 225, startPoint.Y, 0),
                        Layer = modelBase.GetLayer(XBConfig.PCDim),
                    };
                    dimArc1.DimensionStyleOverrides.ArrowSize = 50;
                    dimArc1.DimensionStyleOverrides.OverrideLinearScaleFactor = true;
                    dimArc1.DimensionStyleOverrides.LinearScaleFactor = 0.2;
                    entities.Add(dimArc1);
                    var dimArc2 = new DxfDimension.Radial(modelBase.DimSubStyle)
                    {
                        ArcLineIntersectionPoint = new Point3D(startPoint.X - 375, startPoint.Y - 25, 0),
                        Center = new Point3D(startPoint.X - 375, startPoint.Y, 0),
                        Layer = modelBase.GetLayer(XBConfig.PCDim)
                    };
                    dimArc2.DimensionStyleOverrides.ArrowSize = 50;
                    dimArc2.DimensionStyleOverrides.OverrideLinearScaleFactor = true;
                    dimArc2.DimensionStyleOverrides.LinearScaleFactor = 0.2;
                    entities.Add(dimArc2);
                }

                // The profile ends 500 left of Origin on the circle, so the tread runs out to the
                // circle edge.
                polyVertex.Add((Origin + new Vector2D(-500, 0)));
                polyLine.Vertices.AddRange(polyVertex);
                entities.Add(polyLine);
            }


            #endregion


            // The circle is added after any profile, so it is always present even when no profile
            // was drawn.
            entities.Add(dxfCircle);
            return entities;
        }
        /// <summary>
        /// Converts Revit feet to millimetres (304.8 per foot), rounded to two decimals with
        /// midpoints away from zero. For example, 0.123456 becomes 37.6293888, which rounds to
        /// 37.63.
        /// </summary>
        public static double FeetToMmFloat(this double value)
        {
            return Math.Round(value * 304.8, 2, MidpointRounding.AwayFromZero);
        }
        /// <summary>
        /// Converts each coordinate of a Revit XYZ with FeetToMmFloat, so a Revit point becomes a
        /// millimetre Point3D.
        /// </summary>
        public static Point3D GetPoint3DFloat(this XYZ xyz)
        {
            return new Point3D(xyz.X.FeetToMmFloat(), xyz.Y.FeetToMmFloat(), xyz.Z.FeetToMmFloat());
        }
        /// <summary>
        /// Builds centred text at point with a 0.7 width factor. With centre and middle alignment,
        /// DXF positions text by its second alignment point, so AlignmentPoint2 is set to the same
        /// point as the insertion point.
        /// </summary>
        public static DxfText Addtext(this string txt, Point2D point, double height, DxfLayer layer, DxfTextStyle txtStyle)
        {
            DxfText dxfText3 = new DxfText(txt, new Point3D(point.X, point.Y, 0), height)
            {
                Layer = layer,
                Style = txtStyle,
                //text居中
                HorizontalAlignment = TextHorizontalAlignment.Center,
                VerticalAlignment = TextVerticalAlignment.Middle,
                WidthFactor = 0.7,
                AlignmentPoint2 = new Point3D(point.X, point.Y, 0)
            };
            return dxfText3;
        }
        /// <summary>
        /// The same text as the overload above, with an explicit colour set afterwards.
        /// </summary>
        public static DxfText Addtext(this string txt, Point2D point, double height, DxfLayer layer, DxfTextStyle txtStyle, EntityColor color)
        {
            var tmpText = Addtext(txt, point, height, layer, txtStyle);
            tmpText.Color = color;
            return tmpText;
        }
        /// <summary>
        /// The three vectors form a symmetric matrix that swaps Y and Z, so (x, y, z) becomes (x,
        /// z, y) whichever way they are read, as rows or as columns.
        /// </summary>
        public static Point3D TransformToFront(this Point3D point)
        {
            var matrix = new Matrix3D(new Vector3D(1, 0, 0), new Vector3D(0, 0, 1), new Vector3D(0, 1, 0));
            return matrix * point;
        }
        /// <summary>
        /// A diagonal matrix that negates Y only: (x, y, z) becomes (x, −y, z).
        /// </summary>
        public static Point3D TransformToBottom(this Point3D point)
        {
            var matrix = new Matrix3D(new Vector3D(1, 0, 0), new Vector3D(0, -1, 0), new Vector3D(0, 0, 1));
            return matrix * point;
        }
        /// <summary>
        /// X is kept, and Y and Z are exchanged with one of them negated, so unlike
        /// TransformToFront this mapping also mirrors.
        /// </summary>
        public static Point3D TransformToBack(this Point3D point)
        {
            var matrix = new Matrix3D(new Vector3D(1, 0, 0), new Vector3D(0, 0, 1), new Vector3D(0, -1, 0));
            return matrix * point;
        }
        /// <summary>
        /// Y is kept, and X and Z are exchanged with one of them negated, which brings the stair's
        /// end face into the drawing plane.
        /// </summary>
        public static Point3D TransformToLeft(this Point3D point)
        {
            var matrix = new Matrix3D(new Vector3D(0, 0, -1), new Vector3D(0, 1, 0), new Vector3D(1, 0, 0));
            return matrix * point;
        }
    }
}
