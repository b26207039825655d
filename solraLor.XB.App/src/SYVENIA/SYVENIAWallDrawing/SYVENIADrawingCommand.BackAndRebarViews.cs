/*
 * Draws the outer elevation, right side, outer top, bottom, inner rebar and outer leaf rebar views
 * of a wall into a ModelBase, each relative to a given origin. Each view adds a closed outline and
 * adds the outer leaf and insulation outlines only when OutSlab is set. It then adds rebars
 * through DrawRebars, sleeves and embedded items as inserted blocks, the wall's own dimension set,
 * and a title 900 below the origin. Outline vertices are mirrored here by negating X, and
 * sometimes Y, while rebars, sleeves and boxes go through the wall's per-view Transform methods.
 * DrawRebars picks a section block or a length block by comparing each rebar's direction with the
 * view's sight axis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.DB.PC;
using solraLor.XB.DB;
using WW.Cad.Model.Entities;
using WW.Math;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallDrawing
{
    public partial class SYVENIADrawingCommand : BaseCommand
    {
        #region 视图

        /// <summary>
        /// 外视图：墙体外侧面（镜像），有外叶板时加外叶板轮廓；钢筋、套筒、外侧面上的预埋件，企口在外侧时的企口看线
        /// </summary>
        private void DrawBackView(SYVENIAWall syveniaWall, ModelBase modelBase, Point2D origin)
        {
            // Takes the first polygon from GetFront and negates each X, so the outline is mirrored
            // into the outside-face view and spans from -Length to 0.
            modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetFront()[0].Select(x => new Point2D(-x.X, x.Y))) { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true });
            if (syveniaWall.OutSlab != null)
            {
                var slab = syveniaWall.OutSlab;
                // In the mirrored frame the slab runs from DisToInnerSlabLeft-OutSalbLength to
                // DisToInnerSlabLeft. For example, a distance of 20 and a length of 3040 give x
                // from -3020 to 20.
                modelBase.AddEntity(origin, DrawEx.GetRentangle(new Point2D(slab.DisToInnerSlabLeft - slab.OutSalbLength, slab.OutSlabBottomOffset),
                    new Point2D(slab.DisToInnerSlabLeft, slab.OutSlabBottomOffset + slab.OutSlabHeight), modelBase.GetLayer(XBConfig.PCBoundary)));
            }
            // The rabbet line is drawn only when a rabbet is set and RabbetIsInBackView returns
            // true.
            if (syveniaWall.IsSetRabbet && syveniaWall.RabbetIsInBackView())
            {
                // This is the rabbet bottom, measured down from the wall top. For example,
                // BottomOffset 20, Height 2800 and depth 50 give y=2770, drawn across the mirrored
                // width from -Length to 0.
                var rabbetBottom = syveniaWall.BottomOffset + syveniaWall.Height - syveniaWall.RabbetDepth;
                modelBase.AddEntity(origin, new DxfLine(new Point2D(-syveniaWall.Length, rabbetBottom), new Point2D(0, rabbetBottom)) { Layer = modelBase.GetLayer(XBConfig.PCBoundaryOpeningSection) });
            }
            // With sight along BasisY, rebars running through the wall thickness use the "-Side"
            // section block and all others use "-Front". Rotation comes from each direction after
            // TransformToBack.
            DrawRebars(modelBase, origin, syveniaWall.StraightRebars, x => x.TransformToBack(), XYZ.BasisY, "-Side", "-Front", x => Angle(x.Normal.TransformToBack()));
            modelBase.AddEntity(origin, syveniaWall.Sleeves.Select(x => new DxfInsert(modelBase.GetBlock(x.GetBlockName() + "-Front"), x.Location.TransformToBack()) { Layer = modelBase.GetLayer("PC 套筒") }).ToList());
            // Only boxes whose host face normal points along +Y (Y>0.99) are drawn; boxes with a
            // null normal are skipped before the Y check.
            DrawBoxes(modelBase, origin, syveniaWall.ElectricalBoxs.Where(x => x.HostfaceNormal != null && x.HostfaceNormal.Y > 0.99), x => x.TransformToBack());
            modelBase.AddEntity(origin, syveniaWall.GetBackViewDims(modelBase));
            // The title is centred under the mirrored wall at x=-Length/2.
            DrawTitle(modelBase, "外视图", origin + new Vector2D(-syveniaWall.Length * 0.5, -900));
        }

        /// <summary>
        /// 右视图：墙体侧面，有外叶板时加保温层与外叶板（左视图的镜像）；钢筋与套筒
        /// </summary>
        private void DrawRightView(SYVENIAWall syveniaWall, ModelBase modelBase, Point2D origin)
        {
            var outline = new DxfLwPolyline { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true };
            // The side outline is used as returned. The insulation and outer leaf vertices below
            // are negated in X to mirror them into the same frame.
            outline.Vertices.AddRange(syveniaWall.GetRightViewVertex());
            modelBase.AddEntity(origin, outline);
            if (syveniaWall.OutSlab != null)
            {
                modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetInsulationVertex().Select(x => new Point2D(-x.X, x.Y))) { Layer = modelBase.GetLayer(XBConfig.PCHeatPreserve), Closed = true });
                modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetOutSlabSideVertex().Select(x => new Point2D(-x.X, x.Y))) { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true });
            }
            // With sight along BasisX, rebars parallel to X are seen end-on and drawn with their
            // own GetSideRotation and the "-SideWidthHook" block. The others are drawn with
            // "-Front" blocks at the angle of their projected direction.
            DrawRebars(modelBase, origin, syveniaWall.StraightRebars, x => x.TransformToRight(), XYZ.BasisX, "-SideWidthHook", "-Front",
                x => Math.Abs(x.Normal.X) > 0.99 ? x.GetSideRotation() : Angle(x.Normal.TransformToRight()));
            modelBase.AddEntity(origin, syveniaWall.Sleeves.Select(x => new DxfInsert(modelBase.GetBlock(x.GetBlockName() + "-Side"), x.Location.TransformToRight()) { Layer = modelBase.GetLayer("PC 套筒") }).ToList());
            modelBase.AddEntity(origin, syveniaWall.GetRightViewDims(modelBase));
            // This view is not mirrored in X, so the title sits at +Width/2.
            DrawTitle(modelBase, "右视图", origin + new Vector2D(syveniaWall.Width * 0.5, -900));
        }

        /// <summary>
        /// 外侧俯视图：墙体平面自外侧看（X、Y皆镜像），外叶板与保温层；钢筋、套筒与吊钉
        /// </summary>
        private void DrawBackTopView(SYVENIAWall syveniaWall, ModelBase modelBase, Point2D origin)
        {
            // Both X and Y are negated, flipping the plan into the outside view; the wall then
            // lies below the origin.
            modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetTopViewVertex().Select(x => new Point2D(-x.Position.X, -x.Position.Y))) { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true });
            if (syveniaWall.OutSlab != null)
            {
                // 外叶板与保温层的平面自外叶板左端量起，墙的X为其X减DisToInnerSlabLeft
                var dis = syveniaWall.OutSlab.DisToInnerSlabLeft;
                // dis - x.X both shifts slab coordinates into wall coordinates and mirrors them:
                // wall x = x - dis, and negating that gives dis - x. For example, dis 20 and slab
                // x 0 give 20.
                modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetOutSlabTopVertex().Select(x => new Point2D(dis - x.X, -x.Y))) { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true });
                modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetInsulationTopVertex().Select(x => new Point2D(dis - x.X, -x.Y))) { Layer = modelBase.GetLayer(XBConfig.PCHeatPreserve), Closed = true });
            }
            DrawRebars(modelBase, origin, syveniaWall.StraightRebars, x => x.TransformToBackTop(), XYZ.BasisZ, "-Side", "-TopWithArc", x => Angle(x.Normal.TransformToBackTop()));
            modelBase.AddEntity(origin, syveniaWall.Sleeves.Select(x => new DxfInsert(modelBase.GetBlock(x.GetBlockName() + "-Top"), x.Location.TransformToBackTop()) { Layer = modelBase.GetLayer("PC 套筒") }).ToList());
            // Only items named "pcqj吊钉" are drawn here, using the block that BoxBlocks gives for
            // that name.
            modelBase.AddEntity(origin, syveniaWall.ElectricalBoxs.Where(x => x.Name == "pcqj吊钉").Select(x => new DxfInsert(modelBase.GetBlock(BoxBlocks[x.Name]), x.Location.TransformToBackTop()) { Layer = modelBase.GetLayer("PC 预埋螺母-S") }).ToList());
            modelBase.AddEntity(origin, syveniaWall.GetBackTopViewDims(modelBase));
            // Because Y was flipped, the title goes below the plan depth: Width plus 900 below the
            // origin.
            DrawTitle(modelBase, "外侧俯视图", origin + new Vector2D(-syveniaWall.Length * 0.5, -syveniaWall.Width - 900));
        }

        /// <summary>
        /// 仰视图：墙体平面自下看（X镜像），外叶板；钢筋与套筒
        /// </summary>
        private void DrawBottomView(SYVENIAWall syveniaWall, ModelBase modelBase, Point2D origin)
        {
            // Only X is negated, so the plan keeps its Y direction, unlike the outer top view.
            modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetTopViewVertex().Select(x => new Point2D(-x.Position.X, x.Position.Y))) { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true });
            if (syveniaWall.OutSlab != null)
            {
                var dis = syveniaWall.OutSlab.DisToInnerSlabLeft;
                // The slab outline uses the same dis - X mirror as the outer top view but keeps Y.
                // Insulation is not drawn in this view.
                modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetOutSlabTopVertex().Select(x => new Point2D(dis - x.X, x.Y))) { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true });
            }
            DrawRebars(modelBase, origin, syveniaWall.StraightRebars, x => x.TransformToBottom(), XYZ.BasisZ, "-Side", "-TopWithArc", x => Angle(x.Normal.TransformToBottom()));
            modelBase.AddEntity(origin, syveniaWall.Sleeves.Select(x => new DxfInsert(modelBase.GetBlock(x.GetBlockName() + "-Top"), x.Location.TransformToBottom()) { Layer = modelBase.GetLayer("PC 套筒") }).ToList());
            modelBase.AddEntity(origin, syveniaWall.GetBottomViewDims(modelBase));
            DrawTitle(modelBase, "仰视图", origin + new Vector2D(-syveniaWall.Length * 0.5, -900));
        }

        /// <summary>
        /// 配筋图：墙体轮廓，内叶墙的钢筋、箍筋与套筒，套筒顶至其上第一道水平筋的尺寸
        /// </summary>
        private void DrawRebarView(SYVENIAWall syveniaWall, ModelBase modelBase, Point2D origin)
        {
            // The first GetFront polygon is used unmirrored, so the wall spans from 0 to Length.
            modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetFront()[0]) { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true });
            // Rebars named "夹心保温竖直分布筋" are left out here; only DrawOutSlabRebarView draws them in
            // its own view.
            DrawRebars(modelBase, origin, syveniaWall.StraightRebars.Where(x => x.Name != "夹心保温竖直分布筋"), x => x.TransformToFront(), XYZ.BasisY, "-Side", "-Front", x => Angle(x.Normal.TransformToFront()));
            // Hoop rebars are inserted at their Center as "-Front" blocks on the PCRebarX layer.
            modelBase.AddEntity(origin, syveniaWall.HoopRebars.Select(x => new DxfInsert(modelBase.GetBlock(x.GetBlockName() + "-Front"), x.Center.TransformToFront()) { Layer = modelBase.GetLayer(XBConfig.PCRebarX) }).ToList());
            modelBase.AddEntity(origin, syveniaWall.Sleeves.Select(x => new DxfInsert(modelBase.GetBlock(x.GetBlockName() + "-Front"), x.Location.TransformToFront()) { Layer = modelBase.GetLayer("PC 套筒") }).ToList());
            modelBase.AddEntity(origin, syveniaWall.GetRebarViewDims(modelBase));
            // The title is centred under the unmirrored wall at x=Length/2.
            DrawTitle(modelBase, "配筋图", origin + new Vector2D(syveniaWall.Length * 0.5, -900));
        }

        /// <summary>
        /// 外叶板配筋图：外叶板轮廓（其左端在墙左端左侧DisToInnerSlabLeft处）与其分布筋、尺寸；无外叶板时不画
        /// </summary>
        private void DrawOutSlabRebarView(SYVENIAWall syveniaWall, ModelBase modelBase, Point2D origin)
        {
            var slab = syveniaWall.OutSlab;
            // With no outer leaf, this view draws nothing at all, not even a title.
            if (slab == null) return;
            // Unmirrored, the slab spans from -DisToInnerSlabLeft to
            // OutSalbLength-DisToInnerSlabLeft. For example, a distance of 20 and a length of 3040
            // give -20 to 3020.
            modelBase.AddEntity(origin, DrawEx.GetRentangle(new Point2D(-slab.DisToInnerSlabLeft, slab.OutSlabBottomOffset),
                new Point2D(slab.OutSalbLength - slab.DisToInnerSlabLeft, slab.OutSlabBottomOffset + slab.OutSlabHeight), modelBase.GetLayer(XBConfig.PCBoundary)));
            DrawRebars(modelBase, origin, syveniaWall.StraightRebars.Where(x => x.Name == "夹心保温竖直分布筋"), x => x.TransformToFront(), XYZ.BasisY, "-Side", "-Front", x => Angle(x.Normal.TransformToFront()));
            modelBase.AddEntity(origin, syveniaWall.GetOutSlabRebarViewDims(modelBase));
            // The slab dimensions are inserted at an origin shifted left by DisToInnerSlabLeft, so
            // they are measured from the slab's left end.
            modelBase.AddEntity(origin + new Vector2D(-slab.DisToInnerSlabLeft, 0), syveniaWall.GetOutSlabDims(modelBase));
            // The title is centred under the slab, at OutSalbLength/2 - DisToInnerSlabLeft.
            DrawTitle(modelBase, "外叶板配筋图", origin + new Vector2D(slab.OutSalbLength * 0.5 - slab.DisToInnerSlabLeft, -900));
        }

        #endregion

        /// <summary>
        /// 视图中的直钢筋：与视线平行的画其截面图块，其余画其长度图块，按rotation转
        /// </summary>
        private void DrawRebars(ModelBase modelBase, Point2D origin, IEnumerable<StraightRebar> rebars, Func<XYZ, Point3D> transform, XYZ sight,
            string sectionBlock, string lengthBlock, Func<StraightRebar, double> rotation)
        {
            // Rebars without a Center or a Normal are skipped, since both the position and the
            // block choice need them.
            foreach (var rebar in rebars.Where(x => x.Center != null && x.Normal != null))
            {
                // An absolute dot product above 0.99 means the rebar lies within about 8° of the
                // sight axis, so it is seen end-on and gets the section block suffix.
                var section = Math.Abs(rebar.Normal.DotProduct(sight)) > 0.99;
                modelBase.AddEntity(origin, new DxfInsert(modelBase.GetBlock(rebar.GetBlockName() + (section ? sectionBlock : lengthBlock)), transform(rebar.Center))
                {
                    // The layer depends only on the rebar itself: vertical rebars go on "PC 墙 柱主筋"
                    // and all others on PCRebarX, whatever the view.
                    Layer = modelBase.GetLayer(Math.Abs(rebar.Normal.Z) > 0.99 ? "PC 墙 柱主筋" : XBConfig.PCRebarX),
                    Rotation = rotation(rebar)
                });
            }
        }

        /// <summary>
        /// 视图中的预埋件：有图块的画其图块，其余画一小圆
        /// </summary>
        private void DrawBoxes(ModelBase modelBase, Point2D origin, IEnumerable<ElectricalBox> boxes, Func<DbXYZ, Point3D> transform)
        {
            foreach (var box in boxes)
            {
                var location = transform(box.Location);
                // A name found in BoxBlocks gives a block insert; any other name gives a circle of
                // radius 10. The cast lets both branches of the conditional share the DxfEntity
                // type.
                modelBase.AddEntity(origin, BoxBlocks.TryGetValue(box.Name, out string blockName)
                    ? new DxfInsert(modelBase.GetBlock(blockName), location) { Layer = modelBase.GetLayer(XBConfig.PCElectricalBox) }
                    : (DxfEntity)new DxfCircle(location, 10) { Layer = modelBase.GetLayer(XBConfig.PCElectricalBox) });
            }
        }

        /// <summary>
        /// 投影后方向的转角
        /// </summary>
        private static double Angle(Point3D direction)
        {
            // Atan2 returns radians in (-π, π]. For example, direction (0, 1) gives π/2 and (-1,
            // 0) gives π.
            return Math.Atan2(direction.Y, direction.X);
        }
    }
}
