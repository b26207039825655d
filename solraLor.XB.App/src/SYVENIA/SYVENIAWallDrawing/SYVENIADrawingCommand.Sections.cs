/*
 * Draws the A to F section views, the material table and the detail column of the wall drawing
 * into a ModelBase. The vertical sections A, E and F use the left-view outline, with rebars
 * projected by TransformToLeft. The horizontal sections B, C and D all go through DrawPlanSection
 * and differ only in which rebars they pass. B, C, D and E also add detail dimensions that take
 * the origin themselves and are therefore inserted at Point2D.Zero. The material table returns a
 * point below itself that a caller can use to continue drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using WW.Cad.Model.Entities;
using WW.Math;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallDrawing
{
    public partial class SYVENIADrawingCommand : BaseCommand
    {
        /// <summary>
        ///     图幅宽度
        /// </summary>
        private readonly int DwgFrameWidth = 17820;

        /// <summary>
        ///     图幅高度
        /// </summary>
        private readonly int DwgFramHeight = 12600;

        #region 断面图

        /// <summary>
        /// A-断面图：墙体竖向截面（左视方向），企口处的企口线，钢筋与墙厚
        /// </summary>
        private void DrawView_A(SYVENIAWall syveniaWall, ModelBase modelBase, Point2D origin)
        {
            // Draws the closed outline of the vertical section on the section boundary layer.
            modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetLeftViewVertex()) { Layer = modelBase.GetLayer(XBConfig.PCBoundarySection), Closed = true });
            var rabbet = syveniaWall.GetRabbetVertex();
            // The rabbet polyline is left open and is added only when GetRabbetVertex yields any
            // points.
            if (rabbet.Any())
            {
                modelBase.AddEntity(origin, new DxfLwPolyline(rabbet) { Layer = modelBase.GetLayer(XBConfig.PCBoundarySection) });
            }
            // The outer leaf bars are excluded. Rebars parallel to X are seen end-on and use
            // GetSideRotation; the others use the angle of their left-projected direction.
            DrawRebars(modelBase, origin, syveniaWall.StraightRebars.Where(x => x.Name != "夹心保温竖直分布筋"), x => x.TransformToLeft(), XYZ.BasisX, "-SideWidthHook", "-Front",
                x => Math.Abs(x.Normal.X) > 0.99 ? x.GetSideRotation() : Angle(x.Normal.TransformToLeft()));
            modelBase.AddEntity(origin, syveniaWall.GetAcutViewDims(modelBase));
            // The left view extends toward negative X, so the title is centred at -Width/2.
            DrawTitle(modelBase, "A-断面图", origin + new Vector2D(-syveniaWall.Width * 0.5, -900));
        }

        /// <summary>
        /// B-断面图：墙体水平截面，竖向钢筋（2#、1#）与水平钢筋，墙长与2#竖向钢筋的间距
        /// </summary>
        private void DrawView_B(SYVENIAWall syveniaWall, ModelBase modelBase, Point2D origin)
        {
            // Leaves out 3#竖向钢筋, which section C draws, and the outer leaf distribution bars.
            DrawPlanSection(syveniaWall, modelBase, origin, syveniaWall.StraightRebars.Where(x => x.Name != "3#竖向钢筋" && x.Name != "夹心保温竖直分布筋"));
            modelBase.AddEntity(origin, syveniaWall.GetBcutViewDims(modelBase));
            // 详图尺寸按所给原点直接定位
            modelBase.AddEntity(Point2D.Zero, syveniaWall.GetBCutViewDetails(modelBase, origin));
            DrawTitle(modelBase, "B-断面图", origin + new Vector2D(syveniaWall.Length * 0.5, -900));
        }

        /// <summary>
        /// C-断面图：墙底水平截面，3#竖向钢筋与套筒，其间距与保护层
        /// </summary>
        private void DrawView_C(SYVENIAWall syveniaWall, ModelBase modelBase, Point2D origin)
        {
            // Only the 3#竖向钢筋 are drawn, together with the sleeves seen from above as "-Top"
            // blocks.
            DrawPlanSection(syveniaWall, modelBase, origin, syveniaWall.StraightRebars.Where(x => x.Name == "3#竖向钢筋"));
            modelBase.AddEntity(origin, syveniaWall.Sleeves.Select(x => new DxfInsert(modelBase.GetBlock(x.GetBlockName() + "-Top"), x.Location.TransformToTop()) { Layer = modelBase.GetLayer("PC 套筒") }).ToList());
            modelBase.AddEntity(origin, syveniaWall.GetCcutViewDims(modelBase));
            // As in B, the detail dimensions are positioned from the origin passed in, so they are
            // added at zero.
            modelBase.AddEntity(Point2D.Zero, syveniaWall.GetCcutDetails(modelBase, origin));
            DrawTitle(modelBase, "C-断面图", origin + new Vector2D(syveniaWall.Length * 0.5, -900));
        }

        /// <summary>
        /// D-断面图：墙体水平截面，1#竖向钢筋与水平钢筋，钢筋伸出长度、1#竖向钢筋的间距与其到两面的距离
        /// </summary>
        private void DrawView_D(SYVENIAWall syveniaWall, ModelBase modelBase, Point2D origin)
        {
            // Any name containing "水平" qualifies, so every horizontal rebar kind is drawn along
            // with the 1#竖向钢筋.
            DrawPlanSection(syveniaWall, modelBase, origin, syveniaWall.StraightRebars.Where(x => x.Name == "1#竖向钢筋" || x.Name.Contains("水平")));
            modelBase.AddEntity(origin, syveniaWall.GetDcutViewDims(modelBase));
            modelBase.AddEntity(Point2D.Zero, syveniaWall.GetDcutDetails(modelBase, origin));
            DrawTitle(modelBase, "D-断面图", origin + new Vector2D(syveniaWall.Length * 0.5, -900));
        }

        /// <summary>
        /// E-断面图：过套筒的竖向截面（左视方向），钢筋与套筒，水平钢筋的间距与套筒、钢筋的定位
        /// </summary>
        private void DrawView_E(SYVENIAWall syveniaWall, ModelBase modelBase, Point2D origin)
        {
            // Like section A but without the rabbet line, and with the sleeves added as "-Side"
            // blocks.
            modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetLeftViewVertex()) { Layer = modelBase.GetLayer(XBConfig.PCBoundarySection), Closed = true });
            DrawRebars(modelBase, origin, syveniaWall.StraightRebars.Where(x => x.Name != "夹心保温竖直分布筋"), x => x.TransformToLeft(), XYZ.BasisX, "-SideWidthHook", "-Front",
                x => Math.Abs(x.Normal.X) > 0.99 ? x.GetSideRotation() : Angle(x.Normal.TransformToLeft()));
            modelBase.AddEntity(origin, syveniaWall.Sleeves.Select(x => new DxfInsert(modelBase.GetBlock(x.GetBlockName() + "-Side"), x.Location.TransformToLeft()) { Layer = modelBase.GetLayer("PC 套筒") }).ToList());
            modelBase.AddEntity(origin, syveniaWall.GetEcutViewDims(modelBase));
            modelBase.AddEntity(Point2D.Zero, syveniaWall.GetEcutDetails(modelBase, origin));
            DrawTitle(modelBase, "E-断面图", origin + new Vector2D(-syveniaWall.Width * 0.5, -900));
        }

        /// <summary>
        /// F-断面图：夹心保温墙的竖向截面，内叶墙、保温层与外叶板及其分布筋，保温层与外叶板厚；无外叶板时不画
        /// </summary>
        private void DrawView_F(SYVENIAWall syveniaWall, ModelBase modelBase, Point2D origin)
        {
            // Without an outer leaf there is no sandwich section to draw, so the method returns
            // before adding anything.
            if (syveniaWall.OutSlab == null) return;
            modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetLeftViewVertex()) { Layer = modelBase.GetLayer(XBConfig.PCBoundarySection), Closed = true });
            // The insulation and outer leaf side outlines are used unmirrored here, unlike in the
            // right view, which negates their X.
            modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetInsulationVertex()) { Layer = modelBase.GetLayer(XBConfig.PCHeatPreserve), Closed = true });
            modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetOutSlabSideVertex()) { Layer = modelBase.GetLayer(XBConfig.PCBoundarySection), Closed = true });
            // Unlike A and E, every rebar is included, so the outer leaf distribution bars also
            // appear.
            DrawRebars(modelBase, origin, syveniaWall.StraightRebars, x => x.TransformToLeft(), XYZ.BasisX, "-SideWidthHook", "-Front",
                x => Math.Abs(x.Normal.X) > 0.99 ? x.GetSideRotation() : Angle(x.Normal.TransformToLeft()));
            modelBase.AddEntity(origin, syveniaWall.GetFcutViewDims(modelBase));
            DrawTitle(modelBase, "F-断面图", origin + new Vector2D(-syveniaWall.Width * 0.5, -900));
        }

        /// <summary>
        /// 水平断面：墙体平面轮廓与所给钢筋（竖向的为截面，水平的按其平面方向）
        /// </summary>
        private void DrawPlanSection(SYVENIAWall syveniaWall, ModelBase modelBase, Point2D origin, IEnumerable<StraightRebar> rebars)
        {
            var outline = new DxfLwPolyline { Layer = modelBase.GetLayer(XBConfig.PCBoundarySection), Closed = true };
            // GetTopViewVertex items go straight into Vertices here, while the mirrored plan views
            // read only each Position and flip it.
            outline.Vertices.AddRange(syveniaWall.GetTopViewVertex());
            modelBase.AddEntity(origin, outline);
            // With sight along Z, vertical rebars appear as "-Side" sections, and the others as
            // "-TopWithArc" blocks rotated by GetRotationFixed.
            DrawRebars(modelBase, origin, rebars, x => x.TransformToTop(), XYZ.BasisZ, "-Side", "-TopWithArc", x => x.Normal.GetRotationFixed());
        }

        #endregion

        #region 线框 材料表 详图

        /// <summary>
        /// 材料表：表头在图框右上角，其下为各预埋件一行（DrawMaterials）；返回表下的点，钢筋表格由此接着画
        /// </summary>
        private Point2D DrawMaterialTable(SYVENIAWall syveniaWall, ModelBase modelBase, Point2D origin)
        {
            // The header is 2400 to the left of the frame's right edge and 300 below its top, at
            // origin plus (15420, 12300).
            var tableOrigin = new Point2D(origin.X + (DwgFrameWidth - 2400), origin.Y + (DwgFramHeight - 300));
            modelBase.AddEntity(tableOrigin, new DxfInsert(modelBase.GetBlock(XBConfig.PCMaterialList)) { Layer = modelBase.GetLayer(XBConfig.PCText) });
            // The rows start 520 below the header with a (0, -300) step, and DrawMaterials'
            // returned point is passed back to the caller.
            return DrawMaterials(syveniaWall, modelBase, new Vector2D(0, -300), tableOrigin - new Vector2D(0, 520));
        }

        /// <summary>
        /// 通用详图在钢筋表格下，其下为各种抗剪槽的a部详图与企口的b部详图（放大5倍）
        /// </summary>
        private void DrawDetailPart(SYVENIAWall syveniaWall, ModelBase modelBase, Point2D pointSchedule)
        {
            // The common details block is inserted right at the schedule point, and the specific
            // details are stacked below it.
            modelBase.AddEntity(pointSchedule, new DxfInsert(modelBase.GetBlock("SYVENIA-Common_details")) { Layer = modelBase.GetLayer(XBConfig.PCText) });
            // Each detail frame is 1500 wide and 1700 high about its origin; they are set one below another.
            var point = pointSchedule + new Vector2D(-750, -1015 - 1700);
            // Draws one detail per distinct block name among grooves named "抗剪槽". For example,
            // three grooves sharing two block names give two details.
            foreach (var groove in syveniaWall.AntiShearGrooves.Where(x => x.Name == "抗剪槽").GroupBy(x => x.GetBlockName()).Select(x => x.First()))
            {
                modelBase.AddEntity(point, syveniaWall.GetAntiShearGrooveDetails(groove, modelBase));
                // Each detail's title sits 400 below that detail's origin.
                DrawTitle(modelBase, "a部详图", point + new Vector2D(0, -400));
                // Each slot moves down by 1700, so the rabbet detail takes the next free slot
                // below the last groove detail.
                point += new Vector2D(0, -1700);
            }
            // The rabbet detail is added only when IsSetRabbet is true, at the current slot.
            if (syveniaWall.IsSetRabbet)
            {
                modelBase.AddEntity(point, syveniaWall.GetRabbetDetails(modelBase));
                DrawTitle(modelBase, "b部详图", point + new Vector2D(0, -400));
            }
        }

        #endregion
    }
}
