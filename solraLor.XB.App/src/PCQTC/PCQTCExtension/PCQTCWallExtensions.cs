/*
 * Adds the windowed infill wall's own drawing steps on top of PCQTWallExtensions: Init builds the
 * plain wall's blocks and then back-view blocks for bars named 护角筋, while the other methods return
 * the window outline and inner-view dimensions as DXF entities. The Transform methods only forward
 * to the point extension methods.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using solraLor.XB.App.Drawing;
using solraLor.XB.App.PCQT.PCQTWallDrawing;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using WW.Cad.Model.Entities;
using WW.Math;

namespace solraLor.XB.App.PCQTC.PCQTCExtension
{
    /// <summary>
    /// 有窗填充墙出图：窗洞口与护角筋。其余（轮廓、尺寸、详图、图块）同预制填充墙，用 PCQTWallExtensions
    /// </summary>
    public static class PCQTCWallExtensions
    {
        /// <summary>
        /// 初始化PC构件图块：预制填充墙的图块，另加护角筋的背视图图块（-OutFront）
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <param name="modelBase"></param>
        public static void Init(this PCQTCWall pcqtWall, ModelBase modelBase)
        {
            // Creates the ordinary wall blocks first; the loop only adds the extra back-view ones.
            PCQTWallExtensions.Init(pcqtWall, modelBase);
            foreach (var rebar in pcqtWall.ComplexShapeRebars)
            {
                // A rebar gets a block only if its name contains 护角筋 and GetBlock returns null for
                // that name, so repeated Init calls add no duplicates.
                var blockName = rebar.GetBlockName() + "-OutFront";
                if (blockName.Contains("护角筋") && modelBase.GetBlock(blockName) == null)
                {
                    // Drawn with DrawBeamBottomRebarFront, given the left cast-in-place length.
                    modelBase.Model.Blocks.Add(rebar.DrawBeamBottomRebarFront(blockName, pcqtWall.LeftSideLength));
                }
            }
        }

        /// <summary>
        /// 获取窗洞口轮廓（正视图，mark = -1 时为背视图中左右镜像、自墙另一端量起）
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <param name="mark"></param>
        /// <returns></returns>
        public static DxfLwPolyline.VertexCollection GetWindowOpeningViewVertex(this PCQTCWall pcqtWall, int mark = 1)
        {
            // A wall without a window gets an empty vertex list.
            var lwpolyLine = new DxfLwPolyline.VertexCollection();
            var opening = pcqtWall.WindowOpening;
            if (opening != null)
            {
                // mark -1 mirrors across the wall: length 3000, Left 800 and Width 900 put the
                // opening's left edge at 3000 - 800 - 900 = 1300.
                var left = mark == -1 ? pcqtWall.Length - opening.Left - opening.Width : opening.Left;
                var start = new Point2D(left, opening.Bottom);
                // Four vertices counter-clockwise from bottom-left, with opening.Length as the
                // height.
                lwpolyLine.Add(start);
                lwpolyLine.Add(start + new Vector2D(opening.Width, 0));
                lwpolyLine.Add(start + new Vector2D(opening.Width, opening.Length));
                lwpolyLine.Add(start + new Vector2D(0, opening.Length));
            }
            return lwpolyLine;
        }

        /// <summary>
        /// 获取内视图尺寸标注：墙长分为窗左、窗宽、窗右，墙高分为窗下、窗高、窗上
        /// </summary>
        /// <param name="pcqtWall"></param>
        /// <param name="modelBase"></param>
        /// <returns></returns>
        public static List<DxfEntity> GetInnerViewDims(this PCQTCWall pcqtWall, ModelBase modelBase)
        {
            // WindowOpening is read here without a null check, so the wall must have a window.
            var dims = new List<DxfEntity>();
            var opening = pcqtWall.WindowOpening;
            var top = pcqtWall.BottomOffset + pcqtWall.TotalHeight;
            // Three chained dimensions along y 0 at offset -300, e.g. 0–800, 800–1700 and
            // 1700–3000.
            var xs = new[] { 0, opening.Left, opening.Left + opening.Width, pcqtWall.Length };
            for (int i = 1; i < xs.Length; i++)
            {
                dims.Add(DrawEx.AlignedDimension(new Point2D(xs[i - 1], 0), new Point2D(xs[i], 0), -300, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }
            // Three chained dimensions on the right end, x = Length, at offset -200, from the wall
            // bottom up to BottomOffset + TotalHeight.
            var ys = new[] { pcqtWall.BottomOffset, opening.Bottom, opening.Bottom + opening.Length, top };
            for (int i = 1; i < ys.Length; i++)
            {
                dims.Add(DrawEx.AlignedDimension(new Point2D(pcqtWall.Length, ys[i - 1]), new Point2D(pcqtWall.Length, ys[i]), -200, modelBase.DimSubStyle, modelBase.GetLayer(XBConfig.PCDim)));
            }
            return dims;
        }

        /// <summary>
        /// 获取D剖面尺寸标注：竖向筋为窗边竖向筋
        /// </summary>
        public static List<DxfEntity> GetDcutViewDims(this PCQTCWall pcqtWall, ModelBase modelBase) =>
            PCQTWallExtensions.GetDcutViewDims(pcqtWall, modelBase, "窗边竖向筋");

        /// <summary>
        /// Forward to the point extensions so callers can reach them through the wall.
        /// </summary>
        public static Point3D TransformToFront(this PCQTCWall pcqtWall, XYZ xyz) => xyz.TransformToFront();

        public static Point3D TransformToBottom(this PCQTCWall pcqtWall, XYZ xyz) => xyz.TransformToBottom();

        public static Point3D TransformToFront(XYZ xyz) => xyz.TransformToFront();

        public static Point3D TransformToFront(DbXYZ xyz) => xyz.TransformToFront();

        public static Point3D TransformToLeft(XYZ xyz) => xyz.TransformToLeft();
    }
}
