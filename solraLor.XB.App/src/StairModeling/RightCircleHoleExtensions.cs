/*
 * Extension methods that turn a RightCircleHole into DXF drawing content for a through-hole detail
 * sheet. GetBlockName builds a key from the hole's dimensions, and DrawFront and DrawTop build
 * elevation and plan blocks named from that key. DrawDetails looks each block up by name in
 * modelBase, creates and registers it in modelBase.Model.Blocks only when absent, and inserts it
 * at three times scale. It then adds dimensions, a section outline, a title, a frame and
 * protective-rebar leaders, and returns these loose entities for the caller to place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using solraLor.XB.App.PCB.StairModeling;
using solraLor.XB.App.PCB;
using solraLor.XB.DB;

namespace solraLor.XB.App.StairModeling
{
    // 贯穿孔工具类
    public static class RightCircleHoleExtensions
    {
        /// <summary>
        /// 获取图块名称
        /// </summary>
        public static string GetBlockName(this RightCircleHole hole)
        {
            // The key joins the name with all five dimensions, so holes that match in every field
            // share one cached block, and any dimension change yields a distinct block name.
            return $"{hole.Name}-{hole.GroutBelowRadius}-{hole.GroutHeight}-" +
                $"{hole.GroutTopRadius}-{hole.ConnectRadius}-{hole.TotalHeight}";
        }

        /// <summary>
        /// 绘制立面图块
        /// </summary>
        public static WW.Cad.Model.Tables.DxfBlock DrawFront(this RightCircleHole hole)
        {
            // Geometry is in the hole's own units, with the origin at the top centre and depth
            // running toward negative y; the two tapered sides run from the top radius at y=0 to
            // the lower radius at -GroutHeight.
            var dxfBlock = new WW.Cad.Model.Tables.DxfBlock($"{hole.GetBlockName()}-Front");
            // 灌浆
            dxfBlock.Entities.Add(new WW.Cad.Model.Entities.DxfLine(
                new WW.Math.Point2D(-hole.GroutTopRadius, 0),
                new WW.Math.Point2D(-hole.GroutBelowRadius, -hole.GroutHeight)));
            dxfBlock.Entities.Add(new WW.Cad.Model.Entities.DxfLine(
                new WW.Math.Point2D(hole.GroutTopRadius, 0),
                new WW.Math.Point2D(hole.GroutBelowRadius, -hole.GroutHeight)));
            // Closes the bottom of the grout trapezoid; the top edge at y=0 is left undrawn.
            dxfBlock.Entities.Add(new WW.Cad.Model.Entities.DxfLine(
                new WW.Math.Point2D(-hole.GroutBelowRadius, -hole.GroutHeight),
                new WW.Math.Point2D(hole.GroutBelowRadius, -hole.GroutHeight)));
            // Connection bore walls run from the grout bottom down to -TotalHeight, open at the
            // bottom.
            dxfBlock.Entities.Add(new WW.Cad.Model.Entities.DxfLine(
                new WW.Math.Point2D(-hole.ConnectRadius, -hole.GroutHeight),
                new WW.Math.Point2D(-hole.ConnectRadius, -hole.TotalHeight)));
            dxfBlock.Entities.Add(new WW.Cad.Model.Entities.DxfLine(
                new WW.Math.Point2D(hole.ConnectRadius, -hole.GroutHeight),
                new WW.Math.Point2D(hole.ConnectRadius, -hole.TotalHeight)));
            return dxfBlock;
        }

        /// <summary>
        /// 绘制俯视图块
        /// </summary>
        public static WW.Cad.Model.Tables.DxfBlock DrawTop(this RightCircleHole hole, Drawing.ModelBase modelBase)
        {
            // Plan block: two crossing centre lines with a fixed half length of 65, independent of
            // the radii, plus three concentric circles at the origin.
            var dxfBlock = new WW.Cad.Model.Tables.DxfBlock($"{hole.GetBlockName()}-Top");
            int length = 65;
            var dxfLine1 = new WW.Cad.Model.Entities.DxfLine(new WW.Math.Point2D(0, -length), new WW.Math.Point2D(0, length));
            dxfLine1.Color = WW.Cad.Model.Entities.EntityColors.Red;
            dxfLine1.LineType = modelBase.CenterLineType;
            // A small line type scale shortens the centre-line dash pattern relative to the
            // model's line type definition.
            dxfLine1.LineTypeScale = 0.05;
            dxfBlock.Entities.Add(dxfLine1);
            var dxfLine2 = new WW.Cad.Model.Entities.DxfLine(new WW.Math.Point2D(-length, 0), new WW.Math.Point2D(length, 0));
            dxfLine2.Color = WW.Cad.Model.Entities.EntityColors.Red;
            dxfLine2.LineType = modelBase.CenterLineType;
            dxfLine2.LineTypeScale = 0.05;
            dxfBlock.Entities.Add(dxfLine2);
            dxfBlock.Entities.Add(new WW.Cad.Model.Entities.DxfCircle(new WW.Math.Point2D(), hole.GroutBelowRadius));
            dxfBlock.Entities.Add(new WW.Cad.Model.Entities.DxfCircle(new WW.Math.Point2D(), hole.GroutTopRadius));
            dxfBlock.Entities.Add(new WW.Cad.Model.Entities.DxfCircle(new WW.Math.Point2D(), hole.ConnectRadius));
            return dxfBlock;
        }

        /// <summary>
        /// 绘制三视图详细图
        /// </summary>
        public static List<WW.Cad.Model.Entities.DxfEntity> DrawDetails(this RightCircleHole hole,
            Drawing.ModelBase modelBase, PCStair pcStair)
        {
            List<WW.Cad.Model.Entities.DxfEntity> entities = new List<WW.Cad.Model.Entities.DxfEntity>();
            // Only the Circle groove style gets the left and plan views; every style still gets
            // the right view, title, frame and rebar annotation below.
            if (pcStair.GrooveStyle == GrooveStyleOptions.Circle)
            {
                // Converts the hole's X from Revit feet to mm and scales it by 3, the same factor
                // used for the inserts and dimension points; e.g. X = 0.5 ft ≈ 152.4 mm gives
                // 457.2.
                double mm = hole.Location.X.FeetToMmFloat() * 3;
                // 左视图
                string name = $"{hole.GetBlockName()}-Front";
                // Reuses a block already registered under this name, so the same name is not added
                // to the model twice.
                WW.Cad.Model.Tables.DxfBlock block = modelBase.GetBlock(name);
                if (block == null)
                {
                    block = hole.DrawFront();
                    modelBase.Model.Blocks.Add(block);
                }
                WW.Cad.Model.Entities.DxfInsert insert = new WW.Cad.Model.Entities.DxfInsert(block,
                    new WW.Math.Point3D(mm, 0, 0));
                insert.Layer = modelBase.GetLayer("PC 躯体剖面");
                // The factor of 3 matches the *3 applied to every dimension coordinate, so the
                // dimension points land on the inserted block geometry.
                insert.ScaleFactor = new WW.Math.Vector3D(3, 3, 0);
                entities.Add(insert);
                // Dimensions, in order: origin to hole centre, top grout width, grout depth, grout
                // bottom to slab bottom, full slab thickness; negative offsets place the bottom
                // widths on the opposite side.
                entities.Add(Drawing.DrawEx.AlignedDimension(new WW.Math.Point2D(),
                    new WW.Math.Point2D(mm, 0), 300, modelBase.DimSubStyle, modelBase.GetLayer(Drawing.XBConfig.PCDim), 0.3333));
                entities.Add(Drawing.DrawEx.AlignedDimension(new WW.Math.Point2D(mm - hole.GroutTopRadius * 3, 0),
                    new WW.Math.Point2D(mm + hole.GroutTopRadius * 3, 0), 150, modelBase.DimSubStyle, modelBase.GetLayer(Drawing.XBConfig.PCDim), 0.3333));
                entities.Add(Drawing.DrawEx.AlignedDimension(new WW.Math.Point2D(),
                    new WW.Math.Point2D(0, -hole.GroutHeight * 3), 150, modelBase.DimSubStyle, modelBase.GetLayer(Drawing.XBConfig.PCDim), 0.3333));
                entities.Add(Drawing.DrawEx.AlignedDimension(new WW.Math.Point2D(0, -pcStair.PlatformFloorThickness * 3),
                    new WW.Math.Point2D(0, -hole.GroutHeight * 3), 150, modelBase.DimSubStyle, modelBase.GetLayer(Drawing.XBConfig.PCDim), 0.3333));
                entities.Add(Drawing.DrawEx.AlignedDimension(new WW.Math.Point2D(),
                    new WW.Math.Point2D(0, -pcStair.PlatformFloorThickness * 3), 300, modelBase.DimSubStyle, modelBase.GetLayer(Drawing.XBConfig.PCDim), 0.3333));
                entities.Add(Drawing.DrawEx.AlignedDimension(
                    new WW.Math.Point2D(mm - hole.GroutBelowRadius * 3, -hole.GroutHeight * 3),
                    new WW.Math.Point2D(mm + hole.GroutBelowRadius * 3, -hole.GroutHeight * 3), -150, modelBase.DimSubStyle, modelBase.GetLayer(Drawing.XBConfig.PCDim), 0.3333));
                entities.Add(Drawing.DrawEx.AlignedDimension(
                    new WW.Math.Point2D(mm - hole.ConnectRadius * 3, -pcStair.PlatformFloorThickness * 3),
                    new WW.Math.Point2D(mm + hole.ConnectRadius * 3, -pcStair.PlatformFloorThickness * 3), -150, modelBase.DimSubStyle, modelBase.GetLayer(Drawing.XBConfig.PCDim), 0.3333));
                // 俯视图
                int y = -pcStair.PlatformFloorThickness * 3 - 1200;
                // A vertical boundary line through x=0, 1400 long and centred on the plan view.
                entities.Add(new WW.Cad.Model.Entities.DxfLine(
                    new WW.Math.Point2D(0, y - 700),
                    new WW.Math.Point2D(0, y + 700))
                { Layer = modelBase.GetLayer(Drawing.XBConfig.PCBoundary) });
                name = $"{hole.GetBlockName()}-Top";
                block = modelBase.GetBlock(name);
                if (block == null)
                {
                    block = hole.DrawTop(modelBase);
                    modelBase.Model.Blocks.Add(block);
                }
                insert = new WW.Cad.Model.Entities.DxfInsert(block,
                    new WW.Math.Point3D(mm, y, 0));
                insert.Layer = modelBase.GetLayer(Drawing.XBConfig.PCBoundary);
                insert.ScaleFactor = new WW.Math.Vector3D(3, 3, 0);
                entities.Add(insert);
                // Offsets of 330, -300, -450 and -600 stack the plan dimensions at growing
                // distances so they don't overlap; all three diameters are measured along y - 50.
                entities.Add(Drawing.DrawEx.AlignedDimension(
                    new WW.Math.Point2D(0, y), new WW.Math.Point2D(mm, y), 330, modelBase.DimSubStyle, modelBase.GetLayer(Drawing.XBConfig.PCDim), 0.3333));
                entities.Add(Drawing.DrawEx.AlignedDimension(
                    new WW.Math.Point2D(mm - hole.ConnectRadius * 3, y - 50),
                    new WW.Math.Point2D(mm + hole.ConnectRadius * 3, y - 50), -300, modelBase.DimSubStyle, modelBase.GetLayer(Drawing.XBConfig.PCDim), 0.3333));
                entities.Add(Drawing.DrawEx.AlignedDimension(
                    new WW.Math.Point2D(mm - hole.GroutBelowRadius * 3, y - 50),
                    new WW.Math.Point2D(mm + hole.GroutBelowRadius * 3, y - 50), -450, modelBase.DimSubStyle, modelBase.GetLayer(Drawing.XBConfig.PCDim), 0.3333));
                entities.Add(Drawing.DrawEx.AlignedDimension(
                    new WW.Math.Point2D(mm - hole.GroutTopRadius * 3, y - 50),
                    new WW.Math.Point2D(mm + hole.GroutTopRadius * 3, y - 50), -600, modelBase.DimSubStyle, modelBase.GetLayer(Drawing.XBConfig.PCDim), 0.3333));
            }

            // 右视图
            var dxfLines = new WW.Cad.Model.Entities.DxfLwPolyline() { Closed = false };
            dxfLines.Layer = modelBase.GetLayer("PC 躯体剖面");
            var vertices = new WW.Cad.Model.Entities.DxfLwPolyline.VertexCollection();
            vertices.Add(new WW.Cad.Model.Entities.DxfLwPolyline.Vertex(
                new WW.Math.Point2D(-450 * 2, 0)));
            vertices.Add(new WW.Cad.Model.Entities.DxfLwPolyline.Vertex(
                new WW.Math.Point2D(0, 0)));
            vertices.Add(new WW.Cad.Model.Entities.DxfLwPolyline.Vertex(
                new WW.Math.Point2D(0, -pcStair.PlatformFloorThickness * 3)));
            vertices.Add(new WW.Cad.Model.Entities.DxfLwPolyline.Vertex(
                new WW.Math.Point2D(-450 * 2, -pcStair.PlatformFloorThickness * 3)));
            dxfLines.Vertices.AddRange(vertices);
            entities.Add(dxfLines);

            // The underline is derived from the text's extents, so the text must be created before
            // it.
            var text = "贯通孔1 详细图".Addtext(new WW.Math.Point2D(-420, -2860),
                Drawing.ModelBase.TitleText, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.TitleStyle);
            WW.Cad.Model.Entities.DxfLwPolyline underline = new WW.Cad.Model.Entities.DxfLwPolyline(
                Drawing.DxfExtensions.GetUnderline(text))
            { Layer = modelBase.GetLayer(Drawing.XBConfig.PCText), ConstantWidth = 10 };
            entities.Add(text);
            entities.Add(underline);
            // 表框
            entities.Add(Drawing.DrawEx.GetRentangle(new WW.Math.Point2D(-1570, -3060),
                new WW.Math.Point2D(730, 60 * 10), modelBase.GetLayer(Drawing.XBConfig.PCText)));
            // 楼梯保护层钢筋
            List<StairProtectHoleRebar> rebars = pcStair.ProtectHoleRebars.Where(x =>
                x.Center.X.FeetToMmFloat() > -pcStair.StairLength * 0.5).ToList();
            if (rebars.Any())
            {
                // Each height is the rebar centre Z in mm, truncated to int, taken relative to the
                // platform thickness and scaled by 3; e.g. Z = 100 mm with thickness 200 gives
                // -300. Equal heights collapse to one entry, sorted ascending.
                List<int> yValues = rebars.Select(x =>
                    ((int)x.Center.Z.FeetToMmFloat() - pcStair.PlatformFloorThickness) * 3).Distinct().OrderBy(x => x).ToList();
                foreach (int y in yValues)
                {
                    // One leader per distinct height: from x=-610 at that height it rises
                    // vertically to y=250, then runs to the shared apex (-1260, 250), so all
                    // leaders meet at one label point.
                    WW.Cad.Model.Entities.DxfLeader arc = new WW.Cad.Model.Entities.DxfLeader(modelBase.HeaderStyle);
                    arc.Layer = modelBase.GetLayer(Drawing.XBConfig.PCText);
                    var origin = new WW.Math.Point3D(-610, y, 0);
                    var apex = new WW.Math.Point3D(-1260, 250, 0);
                    arc.Origin = origin;
                    arc.Vertices.Add(arc.Origin);
                    arc.Vertices.Add(new WW.Math.Point3D(origin.X, 250, 0));
                    arc.Vertices.Add(apex);
                    arc.DimensionStyleOverrides.ArrowSize = Drawing.ModelBase.HeaderArrowSize;
                    entities.Add(arc);
                }
                // The count shown is the number of distinct heights, not the number of rebars; the
                // diameter and length come from the first rebar only.
                entities.Add($"{yValues.Count}{Drawing.XBConfig.III}{rebars.First().Diameter}  L={rebars.First().Length}".
                    Addtext(new WW.Math.Point2D(-900, 300), 90,
                    modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                // Adding the slab bottom and top (0) around the sorted heights lets the loop
                // chain-dimension every gap; e.g. thickness 200 and heights [-300] give [-600,
                // -300, 0], which is two dimensions.
                yValues.Insert(0, -pcStair.PlatformFloorThickness * 3);
                yValues.Add(0);
                for (int i = 0; i < yValues.Count() - 1; i++)
                {
                    entities.Add(Drawing.DrawEx.AlignedDimension(new WW.Math.Point2D(-170 * 2, yValues[i]),
                        new WW.Math.Point2D(-170 * 2, yValues[i + 1]), -120, modelBase.DimSubStyle, modelBase.GetLayer(Drawing.XBConfig.PCDim), 0.3333));
                }
            }
            // The returned list holds only loose entities; any blocks created above were already
            // added to modelBase.Model.Blocks.
            return entities;
        }
    }
}
