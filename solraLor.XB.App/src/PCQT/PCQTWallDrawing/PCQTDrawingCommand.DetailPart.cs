/*
 * Lays out two areas of a wall drawing sheet: a details area placed relative to a schedule point,
 * and a materials table built one row at a time. DrawDetailPart inserts a shared details block at
 * the schedule point, then places the wall's part A and part B detail entities below and to the
 * left of it, using offsets taken from the beam dimensions. DrawMaterials writes one table row for
 * each kind of embedded item found on the wall, at fixed column offsets from a moving point, and
 * steps that point by VectorDown after each row. Rows come out in a fixed order, and a kind with
 * no items adds no row. DrawMaterials returns the point below its last row so the caller can keep
 * drawing from there.
 */
using Autodesk.Revit.Attributes;
using System;
using System.Linq;
using WW.Cad.Model.Entities;
using WW.Math;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB.PC;

namespace solraLor.XB.App.PCQT.PCQTWallDrawing
{
    public partial class PCQTDrawingCommand : BaseCommand
    {
        /// <summary>
        /// The offsets scale with the beam size. For example, with BeamWidth 200 and BeamHeight
        /// 300, the width is 800 and the height is 1800, so part A goes at pointSchedule + (-800,
        /// -2815) and part B goes at (-800, -4615).
        /// </summary>
        private void DrawDetailPart(PCQTWall pcqtWall, ModelBase modelBase, Point2D pointSchedule)
        {
            // Fixed extra downward gap, added only to the first detail's offset, so that part A
            // starts below the details block.
            int detailHeight = 1015;
            modelBase.AddEntity(pointSchedule, new DxfInsert(modelBase.GetBlock("SYVENIA-Common_details")) { Layer = modelBase.GetLayer(XBConfig.PCText) });
            int pcqtWallWidth = pcqtWall.BeamWidth * 4;
            int pcqtWallHeight = pcqtWall.BeamHeight * 6;

            // Part A is shifted left by the scaled width and down by the scaled height plus the
            // fixed gap.
            Point2D pointSchedule_A_Details = pointSchedule + new Vector2D(-pcqtWallWidth, -pcqtWallHeight - detailHeight);
            Vector2D VectorDown = new Vector2D(0, -pcqtWallHeight);

            modelBase.AddEntity(pointSchedule_A_Details, pcqtWall.GetPartA_Details(modelBase));
            // Part B sits directly under part A, one scaled wall height lower, and uses the same
            // horizontal offset.
            pointSchedule_A_Details += VectorDown;
            modelBase.AddEntity(pointSchedule_A_Details, pcqtWall.GetPartB_Details(modelBase));
        }

        /// <summary>
        /// Every row uses the same column offsets from pointMaterial: -3250 for the item label,
        /// -2575 for the purpose text, -2100 for the symbol, -1750 for the count and -750 for the
        /// remark, with all text rotated 90. Some rows leave the remark column empty. pointMaterial
        /// moves by VectorDown once per row written.
        /// </summary>
        private Point2D DrawMaterials(PCQTWall pcqtWall, ModelBase modelBase, Vector2D VectorDown, Point2D pointMaterial)
        {
            // Items are matched by exact, case-sensitive comparison of Name, so a box whose name
            // differs in spelling or case adds no row.
            if (pcqtWall.ElectricalBoxes.Where(x => x.Name == "86Box").ToList().Any())
            {
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext("86线盒", new Point2D(-2575, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext("X1", new Point2D(-3250, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // Symbols are passed with Point2D.Zero and an insertion point already shifted by
                // pointMaterial, while texts are passed with pointMaterial and a relative
                // position. The two forms line up on the same row.
                modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock(XBConfig.PC86), (Point3D)(pointMaterial + new Vector2D(-2100, -150))) { Layer = modelBase.GetLayer(XBConfig.PCElectricalBox) });
                // The count column re-runs the same name filter, so three matching boxes print
                // "3".
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"{pcqtWall.ElectricalBoxes.Where(x => x.Name == "86Box").ToList().Count}", new Point2D(-1750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                pointMaterial += VectorDown;
            }
            if (pcqtWall.ElectricalBoxes.Where(x => x.Name == "S19凹-INS").ToList().Any())
            {
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext("模板用INS", new Point2D(-2575, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext("S19凹", new Point2D(-3250, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock("S19凹"), (Point3D)(pointMaterial + new Vector2D(-2100, -150))) { Layer = modelBase.GetLayer(XBConfig.PCElectricalBox) });
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"{pcqtWall.ElectricalBoxes.Where(x => x.Name == "S19凹-INS").ToList().Count}", new Point2D(-1750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // Unlike the 86 box row, this row fills the remark column with a fixed text.
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext("M14(O) L=55", new Point2D(-750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                pointMaterial += VectorDown;
            }
            if (pcqtWall.ElectricalBoxes.Where(x => x.Name == "S32凹").ToList().Any())
            {
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext("脱模、斜撑INS", new Point2D(-2575, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext("S32凹", new Point2D(-3250, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The block is looked up by its own name string, which is separate from the Name
                // used to match items.
                modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock("s32凹"), (Point3D)(pointMaterial + new Vector2D(-2100, -150))) { Layer = modelBase.GetLayer(XBConfig.PCElectricalBox) });
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"{pcqtWall.ElectricalBoxes.Where(x => x.Name == "S32凹").ToList().Count}", new Point2D(-1750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext("M20(O) L=120", new Point2D(-750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                pointMaterial += VectorDown;
            }
            if (pcqtWall.ElectricalBoxes.Where(x => x.Name == "S31凹-INS").ToList().Any())
            {
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext("脱模、斜撑INS", new Point2D(-2575, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext("S31凹", new Point2D(-3250, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock("s31凹"), (Point3D)(pointMaterial + new Vector2D(-2100, -150))) { Layer = modelBase.GetLayer(XBConfig.PCElectricalBox) });
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"{pcqtWall.ElectricalBoxes.Where(x => x.Name == "S31凹-INS").ToList().Count}", new Point2D(-1750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext("M20(O) L=150", new Point2D(-750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                pointMaterial += VectorDown;
            }
            if (pcqtWall.ElectricalBoxes.Where(x => x.Name == "圆洞").ToList().Any())
            {
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext("模板预留孔", new Point2D(-2575, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext("圆孔", new Point2D(-3250, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The round-hole row draws a circle of radius 10 on the boundary layer instead of
                // inserting a block.
                modelBase.AddEntity(Point2D.Zero, new DxfCircle(pointMaterial + new Vector2D(-2100, -150), 10) { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"{string.Format("{0}", pcqtWall.ElectricalBoxes.Where(x => x.Name == "圆洞").ToList().Count)}", new Point2D(-1750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The remark is XBConfig.I followed directly by 20.
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"{string.Format("{0}{1}", XBConfig.I, 20)}", new Point2D(-750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                pointMaterial += VectorDown;
            }
            // A single row covers every sleeve. The label and symbol come from the first sleeve
            // only, while the count covers the whole collection, so sleeves with different names
            // still share one row.
            if (pcqtWall.Sleeves.Count > 0)
            {
                var sleeveItem = pcqtWall.Sleeves.First();
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext("螺纹盲孔", new Point2D(-2575, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext(sleeveItem.Name, new Point2D(-3250, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                var tagblock = pointMaterial + new Vector2D(-2100, -150);
                // The block name is the sleeve's block name with "-Front" appended, and the block
                // is inserted at half scale.
                var point = new DxfInsert(modelBase.GetBlock(sleeveItem.GetBlockName() + "-Front"), (Point3D)tagblock) { Layer = modelBase.GetLayer("PC 套筒"), ScaleFactor = new Vector3D(0.5, 0.5, 0.5) };
                modelBase.AddEntity(Point2D.Zero, point);
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"{string.Format("{0}", pcqtWall.Sleeves.Count)}", new Point2D(-1750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                pointMaterial += VectorDown;
            }
            // Lifting items are stored among ElectricalBoxes and picked out by name, like the
            // other boxes.
            if (pcqtWall.ElectricalBoxes.Where(x => x.Name == "pcqj吊钉").ToList().Any())
            {
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext("吊装用", new Point2D(-2575, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext("吊钉", new Point2D(-3250, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                var tagblock = pointMaterial + new Vector2D(-2100, -150);
                var point = new DxfInsert(modelBase.GetBlock("HangNail"), (Point3D)tagblock) { Layer = modelBase.GetLayer("PC 预埋螺母-S") };
                modelBase.AddEntity(Point2D.Zero, point);
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"{string.Format("{0}", pcqtWall.ElectricalBoxes.Where(x => x.Name == "pcqj吊钉").ToList().Count)}", new Point2D(-1750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext("具体尺寸定位需与厂家复核", new Point2D(-750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                pointMaterial += VectorDown;
            }
            // Anchor slabs are filtered by name and then grouped by OutDiameter, giving one row
            // per diameter. For example, diameters 20, 20 and 25 give two rows, with counts 2 and
            // 1, in order of first appearance.
            var tmp_AnchorSlabs = pcqtWall.AnchorSlabs.Where(x => x.Name == "锚固板").ToList();
            if (tmp_AnchorSlabs.Any())
            {
                foreach (var item in tmp_AnchorSlabs.GroupBy(a => a.OutDiameter))
                {
                    modelBase.AddEntity(pointMaterial, DrawEx.Addtext("解决钢筋拥堵", new Point2D(-2575, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                    modelBase.AddEntity(pointMaterial, DrawEx.Addtext("锚固板", new Point2D(-3250, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                    modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock("锚固板"), (Point3D)(pointMaterial + new Vector2D(-2100, -150))) { Layer = modelBase.GetLayer("PC结-尺寸") });
                    modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"{item.ToList().Count}", new Point2D(-1750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                    // Every slab in a group has the same OutDiameter, so the first item stands for
                    // the group when looking up the remark text.
                    var TypeDatas = PCQTCommon.PCQTWallUtils.GetAnchorSlabTypeDatas(item.First().OutDiameter);
                    modelBase.AddEntity(pointMaterial, DrawEx.Addtext(TypeDatas, new Point2D(-750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                    pointMaterial += VectorDown;
                }
            }
            // Rebar sleeves are not filtered by name. They are grouped by ParamD, one row per
            // value.
            var tmp_Sleeves = pcqtWall.RebarSleeves;
            if (tmp_Sleeves.Any())
            {
                foreach (var item in tmp_Sleeves.GroupBy(a => a.ParamD))
                {
                    modelBase.AddEntity(pointMaterial, DrawEx.Addtext("连接钢筋", new Point2D(-2575, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                    // The label shows only the first sleeve's name in the group, even if other
                    // sleeves in the group are named differently.
                    modelBase.AddEntity(pointMaterial, DrawEx.Addtext(item.First().Name, new Point2D(-3250, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                    // This symbol sits at -2170 instead of -2100 and is scaled by 4, unlike the
                    // other symbol inserts.
                    modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock("直螺纹套筒"), (Point3D)(pointMaterial + new Vector2D(-2170, -150))) { Layer = modelBase.GetLayer("PC结-尺寸"), ScaleFactor = new Vector3D(4, 4, 4) });
                    modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"{item.ToList().Count}", new Point2D(-1750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                    // The remark is "d" followed by ParamD, so a ParamD of 16 prints "d16".
                    modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"d{item.First().ParamD}", new Point2D(-750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                    pointMaterial += VectorDown;
                }
            }
            // If no row was drawn, this is the point that was passed in; otherwise it lies one
            // VectorDown below the last row.
            return pointMaterial;
        }
    }
}
