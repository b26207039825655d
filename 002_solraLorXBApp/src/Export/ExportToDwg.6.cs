using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCLevel;
using solraLor.XB.App.PCLevel.View;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using View = Autodesk.Revit.DB.View;

namespace solraLor.XB.App.Export
{
    public partial class ExportToDwg : BaseCommand
    {
        protected override Result Invoke(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            CommandData = commandData;
            //弹出选择楼层的窗口
            List<ElementId> levelIds = new FilteredElementCollector(ActiveDocument).OfClass(typeof(Level))
                .ToElementIds().OrderBy(a => a.IntegerValue).ToList();
            viewModel = new LevelViewModel();
            foreach (ElementId id in levelIds)
            {
                viewModel.LevelList.Add(id.IntegerValue, ActiveDocument.GetElement(id).Name);
            }
            viewModel.SelectedLevelId = levelIds.First().IntegerValue;
            new LevelView(viewModel).ShowDialog();
            if (!viewModel.IsConfirm)
                return Result.Cancelled;
            return ExportLevelViews();
        }

        /// <summary>
        /// 导出所选楼层的视图，读回图纸整理后保存
        /// </summary>
        private Result ExportLevelViews()
        {
            List<View> views = new FilteredElementCollector(ActiveDocument).OfClass(typeof(View)).Cast<View>()
                .Where(a => a.LevelId.IntegerValue == viewModel.SelectedLevelId).ToList();
            if (views.Count == 0)
            {
                TaskDialog.Show("DWG导出", "所选楼层没有视图");
                return Result.Cancelled;
            }
            var saveDialog = new SaveFileDialog { Title = "DWG导出", Filter = "CAD图纸 (*.dwg)|*.dwg", DefaultExt = ".dwg" };
            if (saveDialog.ShowDialog() != DialogResult.OK)
                return Result.Cancelled;
            string path = saveDialog.FileName;
            ActiveDocument.Export(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path), views.Select(a => a.Id).ToList(), new DWGExportOptions());
            DxfModel dxfModel;
            using (FileStream stream = File.OpenRead(path))
            {
                dxfModel = new DwgReader(stream).Read();
            }

            //按设置映射图层
            var settings = new SettingsViewModel();
            List<Element> linkInstances = new FilteredElementCollector(ActiveDocument).OfClass(typeof(RevitLinkInstance)).ToElements().ToList();
            foreach (EntityData entityData in GetAllEntityDataList(dxfModel, ActiveDocument, linkInstances).Where(a => a.revitElement != null))
            {
                string typeName = entityData.revitElement is FamilyInstance instance ? KeywordOfFamilyInstance(instance) : entityData.revitElement.Category?.Name ?? entityData.layerName;
                entityData.entity.Layer = GetOrNewLayerByType(dxfModel, settings.ElementTypeLayerCollection, settings.MajorPrefixCollection, typeName);
            }

            //优化线条、多段线，弧线合并成圆，多段线转角填充
            List<DxfLine> lines = dxfModel.Entities.OfType<DxfLine>().ToList();
            SimplifyLines(dxfModel, lines);
            List<DxfLwPolyline> polylines = dxfModel.Entities.OfType<DxfLwPolyline>().ToList();
            if (settings.IsCheckedAsPline)
            {
                polylines.AddRange(ConvertLinesToPolylines(dxfModel, lines, settings.PlineWidth));
            }
            polylines = SimplifyPolylines(dxfModel, polylines);
            MergeArcsIntoCircles(dxfModel, dxfModel.Entities.OfType<DxfArc>().ToList());
            AddPolylineCornerHatches(dxfModel, polylines);

            //图纸空间的视口合并到模型空间
            if (settings.IsMergedInModelSpace)
            {
                foreach (DxfLayout layout in dxfModel.Layouts.Where(a => a.Viewports.Count > 0))
                {
                    MergeViewPort(dxfModel, layout, views.First().Scale, out _, out _, out _);
                }
            }
            PurgeUnusedLayers(dxfModel);
            DwgWriter.Write(path, dxfModel);
            return Result.Succeeded;
        }
    }
}
