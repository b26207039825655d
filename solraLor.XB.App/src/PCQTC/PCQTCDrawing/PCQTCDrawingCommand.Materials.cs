/*
 * DrawMaterials writes a materials quantity table for one wall into a drawing, with one row for
 * each kind of embedded part the wall holds. Rows begin at pointMaterial. After each drawn row the
 * point moves by vectorDown, so the table grows by one step per row and is only as tall as the
 * parts found. Each row puts text, rotated 90, and a symbol at fixed offsets from the current
 * point, all at -150: a purpose label at -2575, the part name at -3250, the symbol at -2100, the
 * count at -1750 and, in most rows, a specification at -750. The method returns the point after
 * the last row so that the caller can place more content there.
 */
using System.Linq;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;

namespace solraLor.XB.App.PCQTC.PCQTCDrawing
{
    public partial class PCQTCDrawingCommand : BaseCommand
    {
        readonly int DwgFrameWidth = 17820;
        readonly int DwgFramHeight = 12600;

        /// <summary>
        /// 绘制材料需求数量
        /// </summary>
        private WW.Math.Point2D DrawMaterials(solraLor.XB.DB.PC.PCQTCWall pcqtcWall, Drawing.ModelBase modelBase, WW.Math.Vector2D vectorDown, WW.Math.Point2D pointMaterial)
        {
            // A row appears only when at least one electrical box has exactly this name, and its
            // count is the number of such boxes. For example, three "86Box" entries give the text
            // "3" at -1750. This row has no specification text at -750.
            if (pcqtcWall.ElectricalBoxes.ToList().Where(x => x.Name == "86Box").ToList().Any())
            {
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext("86线盒", new WW.Math.Point2D(-2575, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext("X1", new WW.Math.Point2D(-3250, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                // Texts pass pointMaterial together with an offset relative to it. Symbols pass
                // Point2D.Zero with pointMaterial already added into their position. Every row in
                // this method keeps this pairing, so a new row should follow it to line its symbol
                // up with its texts.
                modelBase.AddEntity(WW.Math.Point2D.Zero, new WW.Cad.Model.Entities.DxfInsert(modelBase.GetBlock(Drawing.XBConfig.PC86), pointMaterial + new WW.Math.Vector2D(-2100, -150)) { Layer = modelBase.GetLayer(Drawing.XBConfig.PCElectricalBox) });
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext($"{pcqtcWall.ElectricalBoxes.ToList().Where(x => x.Name == "86Box").ToList().Count}", new WW.Math.Point2D(-1750, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                pointMaterial += vectorDown;
            }

            // The filter matches the name "S19凹-INS", but the block inserted below is looked up as
            // "S19凹", without that suffix.
            if (pcqtcWall.ElectricalBoxes.ToList().Where(x => x.Name == "S19凹-INS").ToList().Any())
            {
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext("模板用INS", new WW.Math.Point2D(-2575, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext("S19凹", new WW.Math.Point2D(-3250, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(WW.Math.Point2D.Zero, new WW.Cad.Model.Entities.DxfInsert(modelBase.GetBlock($"S19凹"), pointMaterial + new WW.Math.Vector2D(-2100, -150)) { Layer = modelBase.GetLayer(Drawing.XBConfig.PCElectricalBox) });
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext($"{pcqtcWall.ElectricalBoxes.ToList().Where(x => x.Name == "S19凹-INS").ToList().Count}", new WW.Math.Point2D(-1750, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));

                // The specification column holds fixed text for each kind rather than a value read
                // from the parts.
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext("M14(O) L=55", new WW.Math.Point2D(-750, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                pointMaterial += vectorDown;
            }

            // This row and the "S31凹-INS" row below share the same purpose label. They differ only
            // in the matched name, the block, and the bolt text in the specification column.
            if (pcqtcWall.ElectricalBoxes.ToList().Where(x => x.Name == "S32凹").ToList().Any())
            {
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext("脱模、斜撑INS", new WW.Math.Point2D(-2575, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext("S32凹", new WW.Math.Point2D(-3250, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(WW.Math.Point2D.Zero, new WW.Cad.Model.Entities.DxfInsert(modelBase.GetBlock("s32凹"), pointMaterial + new WW.Math.Vector2D(-2100, -150)) { Layer = modelBase.GetLayer(Drawing.XBConfig.PCElectricalBox) });
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext($"{pcqtcWall.ElectricalBoxes.ToList().Where(x => x.Name == "S32凹").ToList().Count}", new WW.Math.Point2D(-1750, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));

                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext("M20(O) L=120", new WW.Math.Point2D(-750, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                pointMaterial += vectorDown;
            }

            // Matching is by exact name, so "S31凹-INS" and "S32凹" are counted separately even
            // though the rows look alike.
            if (pcqtcWall.ElectricalBoxes.ToList().Where(x => x.Name == "S31凹-INS").ToList().Any())
            {
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext("脱模、斜撑INS", new WW.Math.Point2D(-2575, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext("S31凹", new WW.Math.Point2D(-3250, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(WW.Math.Point2D.Zero, new WW.Cad.Model.Entities.DxfInsert(modelBase.GetBlock("s31凹"), pointMaterial + new WW.Math.Vector2D(-2100, -150)) { Layer = modelBase.GetLayer(Drawing.XBConfig.PCElectricalBox) });
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext($"{pcqtcWall.ElectricalBoxes.ToList().Where(x => x.Name == "S31凹-INS").ToList().Count}", new WW.Math.Point2D(-1750, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));

                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext("M20(O) L=150", new WW.Math.Point2D(-750, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                pointMaterial += vectorDown;
            }

            if (pcqtcWall.ElectricalBoxes.ToList().Where(x => x.Name == "圆洞").ToList().Any())
            {
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext("模板预留孔", new WW.Math.Point2D(-2575, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext("圆孔", new WW.Math.Point2D(-3250, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                // Round holes have no block, so a circle of radius 10 on the boundary layer stands
                // in as the symbol at the same column offset.
                modelBase.AddEntity(WW.Math.Point2D.Zero, new WW.Cad.Model.Entities.DxfCircle(pointMaterial + new WW.Math.Vector2D(-2100, -150), 10) { Layer = modelBase.GetLayer(Drawing.XBConfig.PCBoundary) });
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext($"{pcqtcWall.ElectricalBoxes.ToList().Where(x => x.Name == "圆洞").ToList().Count}", new WW.Math.Point2D(-1750, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                // The specification is the XBConfig.I value followed directly by the number 20,
                // with no separator between them.
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext($"{Drawing.XBConfig.I}{20}", new WW.Math.Point2D(-750, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                pointMaterial += vectorDown;
            }

            // Sleeves produce at most one row, whatever mix of kinds is present. The name and the
            // block come from the first sleeve only, while the count covers every sleeve in the
            // collection.
            if (pcqtcWall.Sleeves.Count > 0)
            {
                var sleeve = pcqtcWall.Sleeves.First();
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext("灌浆套筒", new WW.Math.Point2D(-2575, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext(sleeve.Name, new WW.Math.Point2D(-3250, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                // The block name is the sleeve's GetBlockName() result followed by "-Front". It is
                // scaled to half size on the "PC 套筒" layer.
                modelBase.AddEntity(WW.Math.Point2D.Zero, new WW.Cad.Model.Entities.DxfInsert(modelBase.GetBlock($"{sleeve.GetBlockName()}-Front"), pointMaterial + new WW.Math.Vector2D(-2100, -150)) {Layer = modelBase.GetLayer("PC 套筒"), ScaleFactor = new WW.Math.Vector3D(0.5, 0.5, 0.5) });
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext($"{pcqtcWall.Sleeves.Count}", new WW.Math.Point2D(-1750, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                pointMaterial += vectorDown;
            }

            // Lifting nails are looked up in ElectricalBoxes by the name "pcqj吊钉", not in a
            // collection of their own. Their symbol is the "HangNail" block on the "PC 预埋螺母-S"
            // layer.
            if (pcqtcWall.ElectricalBoxes.ToList().Where(x => x.Name == "pcqj吊钉").ToList().Any())
            {
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext("吊装用", new WW.Math.Point2D(-2575, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext("吊钉", new WW.Math.Point2D(-3250, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(WW.Math.Point2D.Zero, new WW.Cad.Model.Entities.DxfInsert(modelBase.GetBlock($"HangNail"), pointMaterial + new WW.Math.Vector2D(-2100, -150)) {Layer = modelBase.GetLayer("PC 预埋螺母-S") });
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext($"{pcqtcWall.ElectricalBoxes.ToList().Where(x => x.Name == "pcqj吊钉").ToList().Count}", new WW.Math.Point2D(-1750, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext("具体尺寸定位需与厂家复核", new WW.Math.Point2D(-750, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                pointMaterial += vectorDown;
            }

            // Anchor slabs named "锚固板" are grouped by OutDiameter, and each distinct diameter gets
            // its own row. For example, diameters 40, 40 and 50 give two rows with counts 2 and 1,
            // and the point moves down twice.
            if (pcqtcWall.AnchorSlabs.ToList().Where(x => x.Name == "锚固板").ToList().Any())
            {
                // The order of the rows follows the order in which each diameter first appears in
                // AnchorSlabs, since GroupBy keeps the order of the source.
                foreach (var item in pcqtcWall.AnchorSlabs.Where(x => x.Name == "锚固板").GroupBy(a => a.OutDiameter))
                {
                    modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext("解决钢筋拥堵", new WW.Math.Point2D(-2575, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                    modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext("锚固板", new WW.Math.Point2D(-3250, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                    modelBase.AddEntity(WW.Math.Point2D.Zero, new WW.Cad.Model.Entities.DxfInsert(modelBase.GetBlock("锚固板"), pointMaterial + new WW.Math.Vector2D(-2100, -150)) { Layer = modelBase.GetLayer("PC结-尺寸") });
                    modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext($"{item.ToList().Count}", new WW.Math.Point2D(-1750, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));

                    // Every slab in a group shares the same OutDiameter, so taking the first one
                    // is enough to look up the specification text for the whole row.
                    string Desc = solraLor.XB.App.PCQTCommon.PCQTWallUtils.GetAnchorSlabTypeDatas(item.First().OutDiameter);
                    modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext(Desc, new WW.Math.Point2D(-750, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                    pointMaterial += vectorDown;
                }
            }

            // Rebar sleeves are grouped by ParamD, so each row covers one value of ParamD. The
            // name shown is taken from the first sleeve in each group.
            var rebarSleeves = pcqtcWall.RebarSleeves;
            if (rebarSleeves.Any())
            {
                // For example, three sleeves with ParamD 16 and one with ParamD 20 give two rows.
                // The first shows "3" and "d16", and the second shows "1" and "d20".
                foreach (var item in rebarSleeves.GroupBy(a => a.ParamD))
                {
                    modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext("连接钢筋", new WW.Math.Point2D(-2575, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                    modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext(item.First().Name, new WW.Math.Point2D(-3250, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                    // Unlike the other rows, this symbol sits at -2170 and is scaled by 4. It is
                    // drawn on the "PC结-尺寸" layer, the same layer as the anchor slab rows.
                    modelBase.AddEntity(WW.Math.Point2D.Zero, new WW.Cad.Model.Entities.DxfInsert(modelBase.GetBlock("直螺纹套筒"), pointMaterial + new WW.Math.Vector2D(-2170, -150)) { Layer = modelBase.GetLayer("PC结-尺寸"), ScaleFactor = new WW.Math.Vector3D(4, 4, 4) });
                    modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext($"{item.ToList().Count}", new WW.Math.Point2D(-1750, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                    modelBase.AddEntity(pointMaterial, Drawing.DrawEx.Addtext($"d{item.First().ParamD}", new WW.Math.Point2D(-750, -150), 90, modelBase.GetLayer(Drawing.XBConfig.PCText), modelBase.DimTextStyle));
                    pointMaterial += vectorDown;
                }
            }

            // When the wall has none of these parts, no row is drawn and the returned point equals
            // the pointMaterial passed in.
            return pointMaterial;
        }
    }
}
