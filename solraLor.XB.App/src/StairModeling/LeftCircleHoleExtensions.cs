using System.Collections.Generic;
using System.Linq;

using solraLor.XB.App.PCB.StairModeling;

namespace solraLor.XB.App.StairModeling
{
    // 左侧贯通孔工具类
    public static class LeftCircleHoleExtensions
    {
        /// <summary>
        /// 获取图块名称
        /// </summary>
        public static string GetBlockName(this LeftCircleHole hole)
        {
            // Holes that match in name and all three sizes share one block. The "-Front" and
            // "-Top" names build on this.
            return $"{hole.Name}-{hole.TopRadius}-{hole.BelowRadius}-{hole.TotalHeight}";
        }

        /// <summary>
        /// 绘制立面图块
        /// </summary>
        public static WW.Cad.Model.Tables.DxfBlock DrawFront(this LeftCircleHole hole)
        {
            // The origin is the hole's top centre; the hole narrows from TopRadius at the top to
            // BelowRadius at TotalHeight below.
            var dxfBlock = new WW.Cad.Model.Tables.DxfBlock($"{hole.GetBlockName()}-Front");
            // Only the two sloped sides are drawn, with no top or bottom edge.
            dxfBlock.Entities.Add(new WW.Cad.Model.Entities.DxfLine(
                new WW.Math.Point2D(-hole.TopRadius, 0),
                new WW.Math.Point2D(-hole.BelowRadius, -hole.TotalHeight)));
            dxfBlock.Entities.Add(new WW.Cad.Model.Entities.DxfLine(
                new WW.Math.Point2D(hole.TopRadius, 0),
                new WW.Math.Point2D(hole.BelowRadius, -hole.TotalHeight)));
            return dxfBlock;
        }

        /// <summary>
        /// 绘制俯视图块
        /// </summary>
        public static WW.Cad.Model.Tables.DxfBlock DrawTop(this LeftCircleHole hole, Drawing.ModelBase modelBase)
        {
            var dxfBlock = new WW.Cad.Model.Tables.DxfBlock($"{hole.GetBlockName()}-Top");
            // The red centre-line cross reaches 65 each way from the hole centre.
            int length = 65;
            var dxfLine1 = new WW.Cad.Model.Entities.DxfLine(new WW.Math.Point2D(0, -length), new WW.Math.Point2D(0, length));
            dxfLine1.Color = WW.Cad.Model.Entities.EntityColors.Red;
            dxfLine1.LineType = modelBase.CenterLineType;
            dxfLine1.LineTypeScale = 0.05;
            dxfBlock.Entities.Add(dxfLine1);
            var dxfLine2 = new WW.Cad.Model.Entities.DxfLine(new WW.Math.Point2D(-length, 0), new WW.Math.Point2D(length, 0));
            dxfLine2.Color = WW.Cad.Model.Entities.EntityColors.Red;
            dxfLine2.LineType = modelBase.CenterLineType;
            dxfLine2.LineTypeScale = 0.05;
            dxfBlock.Entities.Add(dxfLine2);
            dxfBlock.Entities.Add(new WW.Cad.Model.Entities.DxfCircle(new WW.Math.Point2D(), hole.TopRadius));
            dxfBlock.Entities.Add(new WW.Cad.Model.Entities.DxfCircle(new WW.Math.Point2D(), hole.BelowRadius));
            return dxfBlock;
        }

        /// <summary>
        /// 绘制详细图（剖面、俯视图、左平台端面与辅强筋），按三倍比例绘制
        /// </summary>
        public static List<WW.Cad.Model.Entities.DxfEntity> DrawDetails(this LeftCircleHole hole,
            Drawing.ModelBase modelBase, PCStair pcStair)
        {
            List<WW.Cad.Model.Entities.DxfEntity> entities = new List<WW.Cad.Model.Entities.DxfEntity>();
            var dimLayer = modelBase.GetLayer(Drawing.XBConfig.PCDim);
            // The section and plan of the hole are drawn only for the circular groove style. The
            // end face, title, frame and rebar notes follow in every case.
            if (pcStair.GrooveStyle == GrooveStyleOptions.Circle)
            {
                // 孔到楼梯左端的距离，左端在原点，向右为正
                double mm = (hole.Location.X.FeetToMmFloat() + pcStair.StairLength) * 3;
                // 剖面
                string name = $"{hole.GetBlockName()}-Front";
                // A block is created and registered only once per name. Later holes with the same
                // sizes reuse it.
                WW.Cad.Model.Tables.DxfBlock block = modelBase.GetBlock(name);
                if (block == null)
                {
                    block = hole.DrawFront();
                    modelBase.Model.Blocks.Add(block);
                }
                // The block is inserted at 3x to match the coordinates, which are all scaled by 3.
                // The 0.3333 on each dimension is the reciprocal of that scale.
                entities.Add(new WW.Cad.Model.Entities.DxfInsert(block, new WW.Math.Point3D(mm, 0, 0))
                {
                    Layer = modelBase.GetLayer("PC 躯体剖面"),
                    ScaleFactor = new WW.Math.Vector3D(3, 3, 0)
                });
                // This dimension runs from the stair's left end at the origin to the hole centre.
                entities.Add(Drawing.DrawEx.AlignedDimension(new WW.Math.Point2D(),
                    new WW.Math.Point2D(mm, 0), 300, modelBase.DimSubStyle, dimLayer, 0.3333));
                // The top diameter is measured at Y=0 and the bottom diameter at -TotalHeight*3.
                // Their offsets of 150 and -150 place them on opposite sides.
                entities.Add(Drawing.DrawEx.AlignedDimension(new WW.Math.Point2D(mm - hole.TopRadius * 3, 0),
                    new WW.Math.Point2D(mm + hole.TopRadius * 3, 0), 150, modelBase.DimSubStyle, dimLayer, 0.3333));
                entities.Add(Drawing.DrawEx.AlignedDimension(
                    new WW.Math.Point2D(mm - hole.BelowRadius * 3, -hole.TotalHeight * 3),
                    new WW.Math.Point2D(mm + hole.BelowRadius * 3, -hole.TotalHeight * 3), -150, modelBase.DimSubStyle, dimLayer, 0.3333));
                // 俯视图
                int y = -pcStair.PlatformFloorThickness * 3 - 1200;
                name = $"{hole.GetBlockName()}-Top";
                block = modelBase.GetBlock(name);
                if (block == null)
                {
                    block = hole.DrawTop(modelBase);
                    modelBase.Model.Blocks.Add(block);
                }
                // The plan view sits 1200 below the scaled slab bottom. A thickness of 200 gives y
                // = -1800.
                entities.Add(new WW.Cad.Model.Entities.DxfInsert(block, new WW.Math.Point3D(mm, y, 0))
                {
                    Layer = modelBase.GetLayer(Drawing.XBConfig.PCBoundary),
                    ScaleFactor = new WW.Math.Vector3D(3, 3, 0)
                });
                // The offsets of -300 and -450 keep the two diameter dimensions from overlapping.
                entities.Add(Drawing.DrawEx.AlignedDimension(
                    new WW.Math.Point2D(mm - hole.BelowRadius * 3, y - 50),
                    new WW.Math.Point2D(mm + hole.BelowRadius * 3, y - 50), -300, modelBase.DimSubStyle, dimLayer, 0.3333));
                entities.Add(Drawing.DrawEx.AlignedDimension(
                    new WW.Math.Point2D(mm - hole.TopRadius * 3, y - 50),
                    new WW.Math.Point2D(mm + hole.TopRadius * 3, y - 50), -450, modelBase.DimSubStyle, dimLayer, 0.3333));
            }

            // 左视图：平台板端部
            var dxfLines = new WW.Cad.Model.Entities.DxfLwPolyline() { Closed = false, Layer = modelBase.GetLayer("PC 躯体剖面") };
            // The end face is open on the right. It is 900 wide and three times the slab thickness
            // deep.
            dxfLines.Vertices.Add(new WW.Math.Point2D(450 * 2, 0));
            dxfLines.Vertices.Add(new WW.Math.Point2D(0, 0));
            dxfLines.Vertices.Add(new WW.Math.Point2D(0, -pcStair.PlatformFloorThickness * 3));
            dxfLines.Vertices.Add(new WW.Math.Point2D(450 * 2, -pcStair.PlatformFloorThickness * 3));
            entities.Add(dxfLines);

            var text = "贯通孔2 详细图".Addtext(new WW.Math.Point2D(420, -2860),
                Drawing.ModelBase.TitleText, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.TitleStyle);
            entities.Add(text);
            entities.Add(new WW.Cad.Model.Entities.DxfLwPolyline(Drawing.DxfExtensions.GetUnderline(text))
            { Layer = modelBase.GetLayer(Drawing.XBConfig.PCText), ConstantWidth = 10 });
            // 表框
            entities.Add(Drawing.DrawEx.GetRentangle(new WW.Math.Point2D(-730, -3060),
                new WW.Math.Point2D(1570, 60 * 10), modelBase.GetLayer(Drawing.XBConfig.PCText)));
            // 左平台的贯通孔辅强筋，高度自平台顶面量起
            List<StairProtectHoleRebar> rebars = pcStair.ProtectHoleRebars.Where(x =>
                x.Center.X.FeetToMmFloat() < -pcStair.StairLength * 0.5).ToList();
            // If no bars lie left of -StairLength/2, no leader, note or dimension chain is drawn.
            if (rebars.Any())
            {
                // Heights are taken from the platform top and scaled by 3, then deduplicated and
                // sorted ascending. Z is truncated to int before subtracting. Z 2900 with
                // StairHeight 3000 gives -300.
                List<int> yValues = rebars.Select(x =>
                    ((int)x.Center.Z.FeetToMmFloat() - pcStair.StairHeight) * 3).Distinct().OrderBy(x => x).ToList();
                // Every leader ends on the same landing, from (610,250) to (1260,250).
                foreach (int y in yValues)
                {
                    var leader = new WW.Cad.Model.Entities.DxfLeader(modelBase.HeaderStyle) { Layer = modelBase.GetLayer(Drawing.XBConfig.PCText) };
                    leader.Origin = new WW.Math.Point3D(610, y, 0);
                    leader.Vertices.Add(leader.Origin);
                    leader.Vertices.Add(new WW.Math.Point3D(610, 250, 0));
                    leader.Vertices.Add(new WW.Math.Point3D(1260, 250, 0));
                    leader.DimensionStyleOverrides.ArrowSize = Drawing.ModelBase.HeaderArrowSize;
                    entities.Add(leader);
                }
                // The count is the number of distinct heights, not the number of bars. The
                // diameter and length come from the first bar only.
                entities.Add($"{yValues.Count}{Drawing.XBConfig.III}{rebars.First().Diameter}  L={rebars.First().Length}".
                    Addtext(new WW.Math.Point2D(900, 300), 90,
                    modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                // Adding the slab bottom and top turns the heights into a chain. Thickness 200
                // with one bar at -300 gives [-600,-300,0], so two dimensions of 300.
                yValues.Insert(0, -pcStair.PlatformFloorThickness * 3);
                yValues.Add(0);
                for (int i = 0; i < yValues.Count - 1; i++)
                {
                    entities.Add(Drawing.DrawEx.AlignedDimension(new WW.Math.Point2D(170 * 2, yValues[i]),
                        new WW.Math.Point2D(170 * 2, yValues[i + 1]), 120, modelBase.DimSubStyle, dimLayer, 0.3333));
                }
            }
            return entities;
        }
    }
}
