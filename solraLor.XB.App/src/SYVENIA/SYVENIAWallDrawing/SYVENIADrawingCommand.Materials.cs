/*
 * Draws two parts of a PC component sheet: a materials table listing the embedded items found in a
 * wall, and the level lines with their height dimension. DrawMaterials checks a fixed sequence of
 * item kinds in the wall's ElectricalBoxs and Sleeves. For each kind present, it writes one row
 * (code, description, symbol, count and sometimes a spec note), then moves the row cursor by
 * vectorDown. It returns the next free row position so the caller can keep appending rows below.
 * DrawLevel draws a bottom line and a top line LevelHeight apart, puts a half-scale level sign on
 * each, and adds a vertical dimension between them.
 */
using Autodesk.Revit.UI;
using System;
using System.Linq;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.App.SYVENIA.SYVENIAWallDrawing;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities;
using WW.Cad.Base;
using WW.Cad.Drawing;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Attributes;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallDrawing
{
    /// <summary>
    /// PC构件出图
    /// </summary>
    public partial class SYVENIADrawingCommand : BaseCommand
    {

        /// <summary>
        /// Rows appear only for kinds that occur, always in this order, and every row uses the same
        /// columns relative to pointMaterial: code at x -3250, description at -2575, symbol at
        /// -2100, count at -1750, note at -750, with all text rotated 90. Example: a wall with
        /// three "86Box" items and nothing else gets one row showing count 3, and the method
        /// returns pointMaterial + vectorDown.
        /// </summary>
        private Point2D DrawMaterials(SYVENIAWall syveNiaWall, ModelBase modelBase, Vector2D vectorDown, Point2D pointMaterial)
        {

            // Items are matched on exact Name equality, so a name with different case or extra
            // characters adds nothing to this row or its count.
            if (syveNiaWall.ElectricalBoxs.ToList().Where(x => x.Name == "86Box").ToList().Any())
            {
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"86线盒", new Point2D(-2575, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"X1", new Point2D(-3250, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The symbol is added with base Point2D.Zero at the absolute point pointMaterial +
                // (-2100, -150), while the texts use pointMaterial as base with relative offsets,
                // so both land on the same row.
                modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock(XBConfig.PC86), pointMaterial + new Vector2D(-2100, -150)) { Layer = modelBase.GetLayer(XBConfig.PCElectricalBox) });
                // The count is the number of ElectricalBoxs entries carrying this exact name.
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"{syveNiaWall.ElectricalBoxs.ToList().Where(x => x.Name == "86Box").ToList().Count()}", new Point2D(-1750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The cursor moves only after a row is drawn, so kinds that are missing leave no
                // blank rows.
                pointMaterial += vectorDown;
            }

            if (syveNiaWall.ElectricalBoxs.ToList().Where(x => x.Name == "S19凹-INS").ToList().Any())
            {
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"模板用INS", new Point2D(-2575, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"S19", new Point2D(-3250, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock("S19凹"), pointMaterial + new Vector2D(-2100, -150)) { Layer = modelBase.GetLayer(XBConfig.PCElectricalBox) });
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"{syveNiaWall.ElectricalBoxs.ToList().Where(x => x.Name == "S19凹-INS").ToList().Count()}", new Point2D(-1750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // Unlike the 86 box row, this row fills the fifth (note) column with the fixed
                // insert specification.
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"M14(O) L=55", new Point2D(-750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                pointMaterial += vectorDown;
            }

            if (syveNiaWall.ElectricalBoxs.ToList().Where(x => x.Name == "S32凹").ToList().Any())
            {
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"脱模、斜撑INS", new Point2D(-2575, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"S32", new Point2D(-3250, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The block is looked up by its own name, not by the item name used in the match
                // above.
                modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock("s32凹"), pointMaterial + new Vector2D(-2100, -150)) { Layer = modelBase.GetLayer(XBConfig.PCElectricalBox) });
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"{syveNiaWall.ElectricalBoxs.ToList().Where(x => x.Name == "S32凹").ToList().Count()}", new Point2D(-1750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"M20(O) L=120", new Point2D(-750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                pointMaterial += vectorDown;
            }

            if (syveNiaWall.ElectricalBoxs.ToList().Where(x => x.Name == "S31凹-INS").ToList().Any())
            {
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"脱模、斜撑INS", new Point2D(-2575, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"S31", new Point2D(-3250, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock("s31凹"), pointMaterial + new Vector2D(-2100, -150)) { Layer = modelBase.GetLayer(XBConfig.PCElectricalBox) });
                // The count again comes from the exact item name "S31凹-INS", even though the
                // symbol block is looked up as "s31凹".
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"{syveNiaWall.ElectricalBoxs.ToList().Where(x => x.Name == "S31凹-INS").ToList().Count()}", new Point2D(-1750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"M20(O) L=150", new Point2D(-750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                pointMaterial += vectorDown;
            }

            if (syveNiaWall.ElectricalBoxs.ToList().Where(x => x.Name == "圆洞").ToList().Any())
            {
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"模板预留孔", new Point2D(-2575, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"圆孔", new Point2D(-3250, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // Round holes have no block, so the symbol is a circle of radius 10 on the
                // boundary layer.
                modelBase.AddEntity(Point2D.Zero, new DxfCircle(pointMaterial + new Vector2D(-2100, -150), 10) { Layer = modelBase.GetLayer(XBConfig.PCBoundary) });
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"{syveNiaWall.ElectricalBoxs.ToList().Where(x => x.Name == "圆洞").ToList().Count()}", new Point2D(-1750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The note is XBConfig.I followed by the literal 20.
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"{XBConfig.I}20", new Point2D(-750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                pointMaterial += vectorDown;
            }

            // Sleeves are tested by collection count rather than by name.
            if (syveNiaWall.Sleeves.Count > 0)
            {
                // The row's name and symbol come from the first sleeve only, while the count
                // covers every sleeve, so sleeves of different types share one row.
                Sleeve sleeve = syveNiaWall.Sleeves.First();
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"灌浆套筒", new Point2D(-2575, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"{sleeve.Name}", new Point2D(-3250, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                // The block name is the sleeve's block name plus "-Front", inserted at half scale
                // on the "PC 套筒" layer.
                modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock(sleeve.GetBlockName() + "-Front"), pointMaterial + new Vector2D(-2100, -150)) { Layer = modelBase.GetLayer("PC 套筒"), ScaleFactor = new Vector3D(0.5, 0.5, 0.5) });
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"{syveNiaWall.Sleeves.Count}", new Point2D(-1750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                pointMaterial += vectorDown;
            }

            // Lifting pins are stored among ElectricalBoxs and are recognised only by the name
            // "pcqj吊钉".
            if (syveNiaWall.ElectricalBoxs.ToList().Where(x => x.Name == "pcqj吊钉").ToList().Any())
            {
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"吊装用", new Point2D(-2575, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"吊钉", new Point2D(-3250, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(Point2D.Zero, new DxfInsert(modelBase.GetBlock("HangNail"), pointMaterial + new Vector2D(-2100, -150)) { Layer = modelBase.GetLayer("PC 预埋螺母-S") });
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"{syveNiaWall.ElectricalBoxs.ToList().Where(x => x.Name == "pcqj吊钉").ToList().Count()}", new Point2D(-1750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                modelBase.AddEntity(pointMaterial, DrawEx.Addtext($"具体尺寸定位需与厂家复核", new Point2D(-750, -150), 90, modelBase.GetLayer(XBConfig.PCText), modelBase.DimTextStyle));
                pointMaterial += vectorDown;
            }

            // The returned point is the position where the next row would go, after any rows drawn
            // here.
            return pointMaterial;
        }

        /// <summary>
        /// 绘制标高
        /// </summary>
        /// <param name="syveNiaWall"></param>
        /// <param name="modelBase"></param>
        /// <param name="origin"></param>
        /// <param name="startx"></param>
        /// <param name="endx"></param>
        private void DrawLevel(SYVENIAWall syveNiaWall, ModelBase modelBase, Point2D origin, double startx, double endx)
        {
            // With base (0, origin.Y), x runs from startx to endx as given while y is relative to
            // origin.Y. This line sits at origin.Y and the next one at origin.Y + LevelHeight.
            modelBase.AddEntity(new Point2D(0, origin.Y), new DxfLine(new Point2D(startx, 0), new Point2D(endx, 0)) { Layer = modelBase.GetLayer("PC 轴线") });
            modelBase.AddEntity(new Point2D(0, origin.Y), new DxfLine(new Point2D(startx, (double)syveNiaWall.LevelHeight), new Point2D(endx, (double)syveNiaWall.LevelHeight)) { Layer = modelBase.GetLayer("PC 轴线") });
            // Each line gets its own insert of the "LevelSign" block at half scale. The insert is
            // built at the local origin and placed when it is added.
            DxfInsert levelSignBottom = new DxfInsert(modelBase.GetBlock("LevelSign"), new Point3D(0, 0, 0))
            {
                ScaleFactor = new Vector3D(0.5, 0.5, 0.5),
            };
            // The attribute is tagged 标高 and shows the text 结构标高, at (150, 125) with height 105,
            // on the PC text layer.
            levelSignBottom.Attributes.Add(
                 new DxfAttribute(
                     new DxfAttributeDefinition("标高", new Point3D(150.0, 125.0, 0.0), 105.0) { Layer = modelBase.GetLayer(XBConfig.PCText) },
                     "结构标高"
                     )
                 );
            // The top sign is a separate insert built the same way as the bottom one, with its own
            // attribute.
            DxfInsert levelSignTop = new DxfInsert(modelBase.GetBlock("LevelSign"), new Point3D(0, 0, 0))
            {
                ScaleFactor = new Vector3D(0.5, 0.5, 0.5),
            };
            levelSignTop.Attributes.Add(
                new DxfAttribute(
                    new DxfAttributeDefinition("标高", new Point3D(150.0, 125.0, 0.0), 105.0) { Layer = modelBase.GetLayer(XBConfig.PCText) },
                    "结构标高"
                    )
                );
            // Both signs sit 170 to the right of startx, at the bottom line height and the top
            // line height.
            modelBase.AddEntity(new Point2D(startx + 170, origin.Y), levelSignBottom);
            modelBase.AddEntity(new Point2D(startx + 170, origin.Y + syveNiaWall.LevelHeight), levelSignTop);
            // The dimension is relative to origin and is placed at x = -(HRebar_LeftExtendedLength
            // + 300), left of the left horizontal rebar extension. It spans y 0 to LevelHeight
            // with offset -200. Example: with an extension of 400, it sits at x -700 from origin.X
            // and measures LevelHeight.
            modelBase.AddEntity(new Point2D(origin.X, origin.Y), DrawEx.AlignedDimension(new Point2D((double)(-syveNiaWall.HRebar_LeftExtendedLength - 300), 0), new Point2D((double)(-syveNiaWall.HRebar_LeftExtendedLength - 300), (double)syveNiaWall.LevelHeight), -200, modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));

        }
    }
}
