using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using solraLor.XB.App.Base;
using solraLor.XB.App.Drawing;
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
                return Result.Failed;
            }

            if (reference == null)
            {
                TaskDialog.Show("预制设计", "请选择预制剪力墙实例");
                return Result.Failed;
            }

            var familyInstance = ActiveDocument.GetElement(reference.ElementId) as FamilyInstance;
            var syveniaWall = familyInstance.Symbol.Family.GetData<SYVENIAWall>(Resources.PcqWallGuid, "pcWallData");

            var modelBase = new ModelBase();
            syveniaWall.Init(modelBase);

            // 内视图在原点，左视图在其右侧，俯视图在其上方，材料表在左视图右侧
            var frontOrigin = Point2D.Zero;
            var leftOrigin = new Point2D(syveniaWall.Length + syveniaWall.HRebar_RightExtendedLength + 2000 + syveniaWall.Width, 0);
            var topOrigin = new Point2D(0, syveniaWall.LevelHeight + 1500);

            DrawFrontView(syveniaWall, modelBase, frontOrigin);
            DrawLeftView(syveniaWall, modelBase, leftOrigin);
            DrawTopView(syveniaWall, modelBase, topOrigin);
            DrawMaterials(syveniaWall, modelBase, new Vector2D(0, -300), leftOrigin + new Vector2D(5000, syveniaWall.LevelHeight));
            modelBase.AddEntity(leftOrigin + new Vector2D(3000, -1000), DrawEx.Addtext(familyInstance.Name, Point2D.Zero, ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle));

            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "CAD图纸 (*.dwg)|*.dwg";
            saveFileDialog.DefaultExt = ".dwg";
            saveFileDialog.Title = "剪力墙出图";
            saveFileDialog.FileName = familyInstance.Name;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                modelBase.Save(saveFileDialog.FileName);
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// 内视图：墙体轮廓、钢筋、套筒、预埋件（外侧面上的除外）、尺寸与标高
        /// </summary>
        private void DrawFrontView(SYVENIAWall syveniaWall, ModelBase modelBase, Point2D origin)
        {
            modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetFront()[0]) { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true });

            foreach (var rebar in syveniaWall.StraightRebars.Where(x => x.Center != null && x.Normal != null))
            {
                // Bars along Y show as their section, the others lengthwise at their direction.
                var alongY = System.Math.Abs(rebar.Normal.Y) > 0.99;
                var block = modelBase.GetBlock(rebar.GetBlockName() + (alongY ? "-Side" : "-Front"));
                var direction = rebar.Normal.TransformToFront();
                modelBase.AddEntity(origin, new DxfInsert(block, rebar.Center.TransformToFront())
                {
                    Layer = modelBase.GetLayer(System.Math.Abs(rebar.Normal.Z) > 0.99 ? "PC 墙 柱主筋" : XBConfig.PCRebarX),
                    Rotation = alongY ? 0 : System.Math.Atan2(direction.Y, direction.X)
                });
            }

            foreach (var sleeve in syveniaWall.Sleeves.Where(x => x.Location != null))
            {
                modelBase.AddEntity(origin, new DxfInsert(modelBase.GetBlock(sleeve.GetBlockName() + "-Front"), sleeve.Location.TransformToFront()) { Layer = modelBase.GetLayer("PC 套筒") });
            }

            foreach (var box in syveniaWall.ElectricalBoxs.Where(x => x.HostfaceNormal != null && x.HostfaceNormal.Y < 0.99))
            {
                var location = box.Location.TransformToFront();
                if (BoxBlocks.TryGetValue(box.Name, out string blockName))
                {
                    modelBase.AddEntity(origin, new DxfInsert(modelBase.GetBlock(blockName), location) { Layer = modelBase.GetLayer(XBConfig.PCElectricalBox) });
                }
                else
                {
                    modelBase.AddEntity(origin, new DxfCircle(location, 10) { Layer = modelBase.GetLayer(XBConfig.PCElectricalBox) });
                }
            }

            modelBase.AddEntity(origin, syveniaWall.GetFrontDims(modelBase));
            modelBase.AddEntity(origin, DrawEx.AlignedDimension(new Point2D(0, 0), new Point2D(syveniaWall.Length, 0), -450, modelBase.DimStyle, modelBase.GetLayer(XBConfig.PCDim)));
            DrawLevel(syveniaWall, modelBase, origin, origin.X - syveniaWall.HRebar_LeftExtendedLength - 500, origin.X + syveniaWall.Length + syveniaWall.HRebar_RightExtendedLength + 500);
            DrawTitle(modelBase, "内视图", origin + new Vector2D(syveniaWall.Length * 0.5, -900));
        }

        /// <summary>
        /// 左视图：墙体截面，有外叶板时加保温层与外叶板
        /// </summary>
        private void DrawLeftView(SYVENIAWall syveniaWall, ModelBase modelBase, Point2D origin)
        {
            modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetLeftViewVertex()) { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true });
            if (syveniaWall.OutSlab != null)
            {
                modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetInsulationVertex()) { Layer = modelBase.GetLayer(XBConfig.PCHeatPreserve), Closed = true });
                modelBase.AddEntity(origin, new DxfLwPolyline(syveniaWall.GetOutSlabSideVertex()) { Layer = modelBase.GetLayer(XBConfig.PCBoundary), Closed = true });
            }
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
            var text = DrawEx.Addtext(title, Point2D.Zero, ModelBase.TitleText, modelBase.GetLayer(XBConfig.PCText), modelBase.TitleStyle);
            var underline = new DxfLwPolyline(text.GetUnderline()) { Layer = modelBase.GetLayer(XBConfig.PCText), ConstantWidth = 10 };
            modelBase.AddEntity(point, text);
            modelBase.AddEntity(point, underline);
        }
    }
}
