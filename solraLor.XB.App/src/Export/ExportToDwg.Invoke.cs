/*
 * Asks for a level, exports every view on it to a DWG file chosen by the user, then reads that
 * file back, reworks it and writes it over the same path. The rework runs in a fixed order. Layers
 * are remapped from the Revit element behind each entity, and block contents are adjusted. Lines,
 * arcs and ellipses are simplified or turned into polylines, and viewports may be merged into
 * model space. Text then switches to SHX fonts, and unused layers are purged last.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using solraLor.XB.App.Base;
using solraLor.XB.App.PCLevel;
using solraLor.XB.App.PCLevel.View;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using Color = WW.Cad.Model.Color;
using View = Autodesk.Revit.DB.View;

namespace solraLor.XB.App.Export
{
    public partial class ExportToDwg : BaseCommand
    {
        /// <summary>
        /// 导出设置（代码中没有设置窗口，取默认值）
        /// </summary>
        public SettingsViewModel settings = new SettingsViewModel();

        /// <summary>
        /// Level ids are sorted by integer value, and the first is preselected, so the document
        /// needs at least one level; First() throws on an empty list.
        /// </summary>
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
            // Export writes into the chosen folder under the chosen base name, while the read-back
            // opens the full chosen path. The exported file must therefore land under exactly that
            // name.
            ActiveDocument.Export(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path), views.Select(a => a.Id).ToList(), new DWGExportOptions());
            DxfModel dxfModel;
            using (FileStream stream = File.OpenRead(path))
            {
                dxfModel = new DwgReader(stream).Read();
            }

            //按设置映射图层：按图元类型、族名称关键字，管道、风管、桥架按其命名规则；管件、配件、图框的图层不变
            List<Element> linkInstances = new FilteredElementCollector(ActiveDocument).OfClass(typeof(RevitLinkInstance)).ToElements().ToList();
            // Matching element ids are worked out once per keyword mapping, so each entity needs
            // only a Contains check.
            Dictionary<KeywordMappingModel, List<int>> keywordIds = settings.KeywordMappingCollection.ToDictionary(a => a, a => IdFamilyNameContainsStr(ActiveDocument, a.Keyword));
            // This throws if no MajorPrefixCollection entry has the given major.
            string Prefix(string major) => settings.MajorPrefixCollection.First(a => a.Major == major).Prefix + "-";
            foreach (EntityData entityData in GetAllEntityDataList(dxfModel, ActiveDocument, linkInstances).Where(a => a.revitElement != null && !FaCaNameNoChangeList().Contains(a.revitElement.Category?.Name)))
            {
                // Without a category name, the entity's current layer name is used as the type.
                string typeName = entityData.revitElement is FamilyInstance instance ? KeywordOfFamilyInstance(instance) : entityData.revitElement.Category?.Name ?? entityData.layerName;
                entityData.entity.Layer = GetOrNewLayerByType(dxfModel, settings.ElementTypeLayerCollection, settings.MajorPrefixCollection, typeName);
                // Later assignments win: the type layer comes first, a matching keyword layer
                // replaces it, and for MEP curves a matching pipe, duct or tray rule replaces
                // both.
                KeywordMappingModel keyword = keywordIds.Keys.FirstOrDefault(a => keywordIds[a].Contains(entityData.revitIdInt));
                if (keyword != null)
                    entityData.entity.Layer = GetOrNewLayerByName(dxfModel, keyword.LayerName, Color.CreateFromColorIndex((short)keyword.LayerColor));
                if (!(entityData.revitElement is MEPCurve curve))
                    continue;
                Element curveType = ActiveDocument.GetElement(curve.GetTypeId());
                // A curve without a system gets a null systemType and an empty system name. Tray
                // rules match on the curve type's name, where == true turns a missing type into no
                // match.
                MEPSystemType systemType = curve.MEPSystem == null ? null : ActiveDocument.GetElement(curve.MEPSystem.GetTypeId()) as MEPSystemType;
                string systemName = GetRealSystemTypeName(systemType?.Name ?? "");
                PipeMappingModel pipe = settings.PipeMappingCollection.FirstOrDefault(a => systemName.Contains(a.SystemKeyword));
                DuctMappingModel duct = settings.DuctMappingCollection.FirstOrDefault(a => systemName.Contains(a.SystemKeyword));
                CableTrayMappingModel tray = settings.CableTrayMappingCollection.FirstOrDefault(a => curveType?.Name.Contains(a.TypeKeyword) == true);
                // Only the first entry of each name helper's result becomes the layer name. Ducts
                // take their prefix from a fixed major key rather than duct.Major.
                if (curve is Pipe && pipe != null)
                    entityData.entity.Layer = GetOrNewLayerByName(dxfModel, PipeLayerNameByField(settings.PipeLayer.SelectedPipeLayer, Prefix(pipe.Major), systemName, systemType.Abbreviation)[0], Color.CreateFromColorIndex((short)pipe.PipeLineColor));
                if (curve is Duct && duct != null)
                    entityData.entity.Layer = GetOrNewLayerByName(dxfModel, DuctLayerNameByField(settings.DuctLayer.SelectedDuctLayer, Prefix("暖通空调"), systemName, systemType.Abbreviation)[0], Color.CreateFromColorIndex((short)duct.SideLineColor));
                if (curve is CableTray && tray != null)
                    entityData.entity.Layer = GetOrNewLayerByName(dxfModel, CableTrayNameByField(settings.CableTrayLayer.SelectedCableTrayLayer, Prefix(tray.Major), tray.TypeKeyword, curveType.LookupParameter("类型注释")?.AsString())[0], Color.CreateFromColorIndex((short)tray.SideLineColor));
            }
            //图块内容随层（0图层）
            foreach (DxfBlock block in dxfModel.Entities.OfType<DxfInsert>().Select(a => a.Block).Distinct().ToList())
            {
                ApplyLayerColorInBlock(block);
            }

            //优化线条、多段线，弧线合并成圆，其余弧线、椭圆转多段线，多段线转角填充
            List<DxfLine> lines = dxfModel.Entities.OfType<DxfLine>().ToList();
            // ToList snapshots the entities, so later changes to dxfModel.Entities do not alter
            // the lists handed to these steps.
            SimplifyLines(dxfModel, lines);
            List<DxfLwPolyline> polylines = dxfModel.Entities.OfType<DxfLwPolyline>().ToList();
            if (settings.IsCheckedAsPline)
            {
                polylines.AddRange(ConvertLinesToPolylines(dxfModel, lines, settings.PlineWidth));
            }
            // The returned list replaces the old one, so polylines made from lines are simplified
            // too. Those converted from arcs and ellipses below are not.
            polylines = SimplifyPolylines(dxfModel, polylines);
            List<DxfArc> arcs = dxfModel.Entities.OfType<DxfArc>().ToList();
            MergeArcsIntoCircles(dxfModel, arcs);
            if (settings.IsCheckedAsPline)
            {
                polylines.AddRange(ConvertArcsToPolylines(dxfModel, arcs, settings.PlineWidth));
                polylines.AddRange(ConvertEllipsesToPolylines(dxfModel, dxfModel.Entities.OfType<DxfEllipse>().ToList(), settings.PlineWidth));
            }
            AddPolylineCornerHatches(dxfModel, polylines);

            //图纸空间的视口合并到模型空间
            List<DxfEntity> paperSpaceTexts = new List<DxfEntity>();
            if (settings.IsMergedInModelSpace)
            {
                foreach (DxfLayout layout in dxfModel.Layouts.Where(a => a.Viewports.Count > 0))
                {
                    // Every layout uses the scale of the first selected view; views is non-empty
                    // after the check above. The texts each layout returns let the text loop tell
                    // paper-space text from model-space text.
                    MergeViewPort(dxfModel, layout, views.First().Scale, out List<DxfEntity> layoutTexts, out _, out _);
                    paperSpaceTexts.AddRange(layoutTexts);
                }
            }
            //模型空间、图纸空间文字转为SHX字体（模板兴邦文字的simplex.shx、gbcbig.shx），宽度修正；带圈数字不转
            foreach (DxfMText mText in dxfModel.Entities.OfType<DxfMText>().Where(a => (paperSpaceTexts.Contains(a) ? settings.IsPaperSpaceTextTransSHX : settings.IsModelSpaceTextTransSHX) && !IsSpecialCharacter(a.Text)).ToList())
            {
                // The width factor is taken from the original text, with spaces removed, before
                // SpecialCharReplace changes it. The new SHX style keeps the old style's name.
                double widthFactor = WidthFactor(mText, mText.Text.Replace(" ", ""));
                mText.Text = SpecialCharReplace(mText.Text, mText.Style, true);
                mText.Style = GetTxtStyle(dxfModel, new DxfTextStyle(mText.Style.Name, "simplex.shx") { BigFontFilename = "gbcbig.shx" }, widthFactor);
            }
            //点标记（轴网）图层关闭
            if (settings.IsDoteLayerOff && dxfModel.GetLayerWithName(GetNameByType(settings.ElementTypeLayerCollection, settings.MajorPrefixCollection, "轴网")) is DxfLayer doteLayer)
            {
                // If no layer carries the name mapped for that type, the pattern match fails and
                // nothing is switched off.
                doteLayer.Enabled = false;
            }
            // Purging runs after every remap, so layers emptied by remapping count as unused. The
            // write then overwrites the exported file.
            PurgeUnusedLayers(dxfModel);
            DwgWriter.Write(path, dxfModel);
            return Result.Succeeded;
        }
    }
}
