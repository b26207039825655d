using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
using solraLor.XB.App.PCQT.PCQTWallDrawing;
using solraLor.XB.App.Properties;
using solraLor.XB.DB;
using solraLor.XB.DB.PC;
using solraLor.XB.Utilities.Extension;
using solraLor.XB.Utilities.Filters;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;

namespace solraLor.XB.App.SYVENIA.SYVENIAWallDrawing
{
    public partial class SYVENIADrawingCommand:BaseCommand
    {
        /// <summary>
        /// 预埋件在视图中所用的图块，按族类型名
        /// </summary>
        private static readonly Dictionary<string, string> BoxBlocks = new Dictionary<string, string>
        {
            { "86Box", XBConfig.PC86 },
            { "S19凹-INS", "S19凹" },
            { "S32凹", "s32凹" },
            { "S31凹-INS", "s31凹" },
            { "pcqj吊钉", "HangNail" },
        };

        /// <summary>
        /// The command picks a wall, lays out every view at fixed offsets, and then saves a DWG.
        /// </summary>
        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Reference reference;
            try
            {
                // Only instances whose family holds the wall data can be picked; a cancelled pick
                // throws and ends the command.
                reference = ActiveUIDocument.Selection.PickObject(ObjectType.Element,
                    new SelectionFilterByFunc(x => x is FamilyInstance instance
                                                   && instance.Symbol.Family.GetData<SYVENIAWall>(Resources.PcqWallGuid, "pcWallData") != null, true),
                    "选择预制剪力墙实例");
            }
            catch
            {
                // Any pick failure, including a cancel, ends the command without a message.
                return Result.Failed;
            }

            if (reference == null)
            {
                TaskDialog.Show("预制设计", "请选择预制剪力墙实例");
                return Result.Failed;
            }

            // The selection filter only accepts FamilyInstances whose family holds wall data, so
            // the cast and GetData succeed here.
            var familyInstance = ActiveDocument.GetElement(reference.ElementId) as FamilyInstance;
            var syveniaWall = familyInstance.Symbol.Family.GetData<SYVENIAWall>(Resources.PcqWallGuid, "pcWallData");

            var modelBase = new ModelBase();
            syveniaWall.Init(modelBase);

            // 外叶板连同保温层的厚度与一个立面所占的宽度，各视图按此让开
            var outFacade = syveniaWall.OutSlab == null ? 0 : syveniaWall.OutSlab.InsulationLayerThickness + syveniaWall.OutSlab.OutSlabThickness;
            // For example, extensions of 200 and 200 with Length 3000 give 5400.
            var viewLength = syveniaWall.HRebar_LeftExtendedLength + syveniaWall.Length + syveniaWall.HRebar_RightExtendedLength + 2000;
            // This is 0 without an out slab, so every offset built from it collapses.
            var disToInnerSlabLeft = syveniaWall.OutSlab == null ? 0 : syveniaWall.OutSlab.DisToInnerSlabLeft;

            // 内视图在原点，其右依次为左视图、外视图（镜像）与右视图；俯视图在内视图上方，外侧俯视图在外视图上方，仰视图在内视图下方
            var frontOrigin = Point2D.Zero;
            // The left view extends toward −X, so a Width is added after the front view and its
            // right extension. For example, Length 3000, extension 200 and Width 200 give 5400.
            var leftOrigin = new Point2D(syveniaWall.Length + syveniaWall.HRebar_RightExtendedLength + 2000 + syveniaWall.Width, 0);
            // The outer view is mirrored and extends left from its origin, so it is pushed a full
            // viewLength plus facade.
            var backOrigin = leftOrigin + new Vector2D(viewLength + outFacade, 0);
            // The right view starts just after the outer view's origin, because the outer view
            // lies to its left.
            var rightOrigin = backOrigin + new Vector2D(syveniaWall.HRebar_LeftExtendedLength + disToInnerSlabLeft + 1500, 0);
            var topOrigin = new Point2D(0, syveniaWall.LevelHeight + 1500);
            var backTopOrigin = backOrigin + new Vector2D(0, syveniaWall.LevelHeight + 1500 + syveniaWall.Width + outFacade);
            // X = Length because the bottom view is mirrored in X and extends left.
            var bottomOrigin = new Point2D(syveniaWall.Length, -1500 - syveniaWall.Width - outFacade);
            // 配筋图在仰视图下方，其右为外叶板配筋图；B、C、D断面图依次在配筋图下方，A、E、F断面图在其右，
            // 图框左下角在其下，材料表、钢筋表格与详图在图框右侧
            var rebarOrigin = new Point2D(0, -syveniaWall.LevelHeight - 2500);
            var outSlabRebarOrigin = rebarOrigin + new Vector2D(viewLength + disToInnerSlabLeft, 0);
            var bcutOrigin = rebarOrigin + new Vector2D(0, -2000 - syveniaWall.Width - outFacade);
            var ccutOrigin = bcutOrigin + new Vector2D(0, -2000 - syveniaWall.Width);
            var dcutOrigin = ccutOrigin + new Vector2D(0, -2000 - syveniaWall.Width);
            var acutOrigin = new Point2D(viewLength + syveniaWall.Width + outFacade, dcutOrigin.Y);
            var ecutOrigin = acutOrigin + new Vector2D(1500 + syveniaWall.Width + outFacade, 0);
            var fcutOrigin = ecutOrigin + new Vector2D(1500 + syveniaWall.Width + outFacade, 0);
            // The frame starts 1500 left of the leftmost bar extension and 1500 below the D
            // section.
            var frameOrigin = new Point2D(-syveniaWall.HRebar_LeftExtendedLength - 1500, dcutOrigin.Y - 1500);

            DrawFrontView(syveniaWall, modelBase, frontOrigin);
            DrawLeftView(syveniaWall, modelBase, leftOrigin);
            DrawTopView(syveniaWall, modelBase, topOrigin);
            DrawBackView(syveniaWall, modelBase, backOrigin);
            DrawRightView(syveniaWall, modelBase, rightOrigin);
            DrawBackTopView(syveniaWall, modelBase, backTopOrigin);
            DrawBottomView(syveniaWall, modelBase, bottomOrigin);
            DrawRebarView(syveniaWall, modelBase, rebarOrigin);
            DrawOutSlabRebarView(syveniaWall, modelBase, outSlabRebarOrigin);
            DrawView_A(syveniaWall, modelBase, acutOrigin);
            DrawView_B(syveniaWall, modelBase, bcutOrigin);
            DrawView_C(syveniaWall, modelBase, ccutOrigin);
            DrawView_D(syveniaWall, modelBase, dcutOrigin);
            DrawView_E(syveniaWall, modelBase, ecutOrigin);
            DrawView_F(syveniaWall, modelBase, fcutOrigin);
            DrawLevel(syveniaWall, modelBase, frontOrigin, frontOrigin.X - syveniaWall.HRebar_LeftExtendedLength - 500, rightOrigin.X + syveniaWall.Width + 1500);
            PCQTDrawingCommand.DrawWireframe(modelBase, frameOrigin);
            // This returns the point where the rebar table starts, so the material table must be
            // drawn first.
            var pointMaterial = DrawMaterialTable(syveniaWall, modelBase, frameOrigin);
            // 钢筋表格为预制填充墙出图的（其按填充墙的钢筋名称列行），引线标注在配筋图与E、C、D断面图处
            var pointSchedule = PCQTDrawingCommand.DrawRebarTable(new PCQTWall
            {
                Length = syveniaWall.Length,
                Width = syveniaWall.Width,
                LevelHeight = syveniaWall.LevelHeight,
                BottomOffset = syveniaWall.BottomOffset,
                StraightRebars = syveniaWall.StraightRebars,
                HoopRebars = syveniaWall.HoopRebars
            }, modelBase, pointMaterial, rebarOrigin, ecutOrigin, ccutOrigin, dcutOrigin);
            // The detail part is placed at the point returned by the rebar table.
            DrawDetailPart(syveniaWall, modelBase, pointSchedule);
            modelBase.AddEntity(leftOrigin + new Vector2D(3000, -1000), DrawEx.Addtext(familyInstance.Name, Point2D.Zero, ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle));

            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "CAD图纸 (*.dwg)|*.dwg";
            saveFileDialog.DefaultExt = ".dwg";
            saveFileDialog.Title = "剪力墙出图";
            saveFileDialog.FileName = familyInstance.Name;
            // Cancelling the save still returns Succeeded, and nothing is written.
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                modelBase.Save(saveFileDialog.FileName);
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// 内视图：墙体轮廓、钢筋、套筒、预埋件（外侧面上的除外）、企口看线与尺寸
        /// </summary>
        private void DrawFrontView(SYVENIAWall syveniaWall, ModelBase modelBase, Point2D origin)
        {
            modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetFront()[0]) { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true });

            // Bars along Y show as their section, the others lengthwise at their direction.
            DrawRebars(modelBase, origin, syveniaWall.StraightRebars, x => x.TransformToFront(), XYZ.BasisY, "-Side", "-Front",
                x => System.Math.Abs(x.Normal.Y) > 0.99 ? 0 : Angle(x.Normal.TransformToFront()));

            // Sleeves without a Location are skipped.
            foreach (var sleeve in syveniaWall.Sleeves.Where(x => x.Location != null))
            {
                modelBase.AddEntity(origin, new DxfInsert(modelBase.GetBlock(sleeve.GetBlockName() + "-Front"), sleeve.Location.TransformToFront()) { Layer = modelBase.GetLayer("PC 套筒") });
            }

            // Boxes with a null host face normal are excluded from both this view and the outer
            // view.
            DrawBoxes(modelBase, origin, syveniaWall.ElectricalBoxs.Where(x => x.HostfaceNormal != null && x.HostfaceNormal.Y < 0.99), x => x.TransformToFront());

            modelBase.AddEntity(origin, syveniaWall.GetFrontDims(modelBase));
            // This is the overall length dimension, 450 below the wall base line.
            modelBase.AddEntity(origin, DrawEx.AlignedDimension(new Point2D(0, 0), new Point2D(syveniaWall.Length, 0), -450, modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
            // 企口不在外侧面时画在内视图：企口底的看线
            if (syveniaWall.IsSetRabbet && !syveniaWall.RabbetIsInBackView())
            {
                // For example, BottomOffset 20, Height 2800 and RabbetDepth 50 put the line at
                // 2770.
                var rabbetBottom = syveniaWall.BottomOffset + syveniaWall.Height - syveniaWall.RabbetDepth;
                modelBase.AddEntity(origin, new DxfLine(new Point2D(0, rabbetBottom), new Point2D(syveniaWall.Length, rabbetBottom)) { Layer = modelBase.GetLayer(XBConfig.PCBoundaryOpeningSection) });
            }
            DrawTitle(modelBase, "内视图", origin + new Vector2D(syveniaWall.Length * 0.5, -900));
        }

        /// <summary>
        /// 左视图：墙体截面，有外叶板时加保温层与外叶板；钢筋与套筒
        /// </summary>
        private void DrawLeftView(SYVENIAWall syveniaWall, ModelBase modelBase, Point2D origin)
        {
            modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetLeftViewVertex()) { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true });
            if (syveniaWall.OutSlab != null)
            {
                modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetInsulationVertex()) { Layer = modelBase.GetLayer(XBConfig.PCHeatPreserve), Closed = true });
                modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetOutSlabSideVertex()) { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true });
            }
            DrawRebars(modelBase, origin, syveniaWall.StraightRebars, x => x.TransformToLeft(), XYZ.BasisX, "-SideWidthHook", "-Front",
                x => System.Math.Abs(x.Normal.X) > 0.99 ? x.GetSideRotation() : Angle(x.Normal.TransformToLeft()));
            modelBase.AddEntity(origin, syveniaWall.Sleeves.Select(x => new DxfInsert(modelBase.GetBlock(x.GetBlockName() + "-Side"), x.Location.TransformToLeft()) { Layer = modelBase.GetLayer("PC 套筒") }).ToList());
            // The left view is mirrored (depth towards -X), so its dimensions are drawn about -Width.
            modelBase.AddEntity(origin + new Vector2D(-syveniaWall.Width, 0), syveniaWall.GetLeftViewDims(modelBase));
            DrawTitle(modelBase, "左视图", origin + new Vector2D(-syveniaWall.Width * 0.5, -900));
        }

        /// <summary>
        /// 俯视图：墙体平面，有外叶板时加外叶板与保温层
        /// </summary>
        private void DrawTopView(SYVENIAWall syveniaWall, ModelBase modelBase, Point2D origin)
        {
            var outline = new DxfLwPolyline { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true };
            outline.Vertices.AddRange(syveniaWall.GetTopViewVertex());
            modelBase.AddEntity(origin, outline);
            if (syveniaWall.OutSlab != null)
            {
                modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetOutSlabTopTotalVertex()) { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true });
                // Insulation vertices are measured from the slab's left end, so the insulation is
                // shifted by −DisToInnerSlabLeft to sit in wall coordinates.
                modelBase.AddEntity(origin + new Vector2D(-syveniaWall.OutSlab.DisToInnerSlabLeft, 0), new DxfLwPolyline(syveniaWall.GetInsulationTopVertex()) { Layer = modelBase.GetLayer(XBConfig.PCHeatPreserve), Closed = true });
            }
            modelBase.AddEntity(origin, syveniaWall.GetBcutViewDims(modelBase));
            DrawTitle(modelBase, "俯视图", origin + new Vector2D(syveniaWall.Length * 0.5, -900));
        }

        /// <summary>
        /// 视图标题与下划线
        /// </summary>
        private void DrawTitle(ModelBase modelBase, string title, Point2D point)
        {
            // The text is built at zero and placed at point, so the underline derived from it
            // receives the same offset.
            var text = DrawEx.Addtext(title, Point2D.Zero, ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
            var underline = new DxfLwPolyline(text.GetUnderline()) { Layer = modelBase.GetLayer(XBConfig.PCText), ConstantWidth = 10 };
            modelBase.AddEntity(point, text);
            modelBase.AddEntity(point, underline);
        }
    }
}
